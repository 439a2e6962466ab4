/*
 * Wraps a TabControl's page collection for worker threads: lookup by index or key, counting, and
 * adding, inserting, searching and removing pages. Every member names a collection member for one
 * ThreadSafeControl, whose accessor is the TabPages collection and whose invoker is the
 * TabControl. The runtime types of the arguments pick among the collection's overloads. Pages
 * handed out by the indexers are wrapped with the same TabControl as invoker.
 */
using System;

namespace BRANORA.ThreadSafeAccess
{
    public class SETabPageCollectionThreadSafeAccess
    {
        #region Private Properties
        protected ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }
        #endregion

        #region Public Properties

        public bool IsReadOnly
        {
            get { return (bool)TSControl.Get("IsReadOnly"); }
            set { TSControl.Set("IsReadOnly", value); }
        }

        public int Count
        {
            get { return (int)TSControl.Get("Count"); }
            set { TSControl.Set("Count", value); }
        }

        public SETabPageThreadSafeAccess this[int index]
        {
            get
            {
                SETabPageThreadSafeAccess retVal = null;
                // For an index out of range, Get swallows the failure and gives null. The page
                // wrapper's ThreadSafeControl then rejects the null page, and that exception is
                // swallowed here, so the indexer returns null.
                try
                {
                    retVal = new SETabPageThreadSafeAccess((System.Windows.Forms.TabPage)TSControl.Get("Item", new object[] { index }), (System.Windows.Forms.TabControl)TSControl.Invoker);
                }
                catch (Exception) { }
                return retVal;
            }
        }

        public SETabPageThreadSafeAccess this[string key]
        {
            get
            {
                SETabPageThreadSafeAccess retVal = null;
                try
                {
                    // Lookup by key uses the collection's string indexer. Whether that indexer
                    // returns null or throws for an unknown key, the result here is null by the
                    // same path as above.
                    retVal = new SETabPageThreadSafeAccess((System.Windows.Forms.TabPage)TSControl.Get("Item", new object[] { key }), (System.Windows.Forms.TabControl)TSControl.Invoker);
                }
                catch (Exception) { }
                return retVal;
            }
        }
        #endregion

        #region Private Fields
        private ThreadSafeControl _tsControl = null;
        #endregion

        public SETabPageCollectionThreadSafeAccess(System.Windows.Forms.TabControl tbc)
        {
            TSControl = new ThreadSafeControl(tbc.TabPages, tbc);
        }

        #region Public Methods
        public void Add(string text)
        {
            // A null text leaves a null in the lookup types, so the method is not found and
            // nothing is added; InvokeMethod swallows that failure.
            TSControl.InvokeMethod("Add", new object[] { text });
        }

        public void Add(System.Windows.Forms.TabPage value)
        {
            TSControl.InvokeMethod("Add", new object[] { value });
        }

        public void Add(string key, string text)
        {
            TSControl.InvokeMethod("Add", new object[] { key, text });
        }

        public void Add(string key, string text, int imageIndex)
        {
            // The third argument's runtime type chooses the overload. For ("k", "Page", 2) the
            // lookup types are String, String, Int32, which find Add(string, string, int), while
            // ("k", "Page", "icon") finds the imageKey version.
            TSControl.InvokeMethod("Add", new object[] { key, text, imageIndex });
        }

        public void Add(string key, string text, string imageKey)
        {
            TSControl.InvokeMethod("Add", new object[] { key, text, imageKey });
        }

        public void AddRange(System.Windows.Forms.TabPage[] tabPages)
        {
            // The array is wrapped as one argument, so the lookup sees a single TabPage[]
            // parameter.
            TSControl.InvokeMethod("AddRange", new object[] { tabPages });
        }

        public void Clear()
        {
            TSControl.InvokeMethod("Clear", null);
        }

        public bool Contains(System.Windows.Forms.TabPage page)
        {
            return (bool)TSControl.InvokeMethod("Contains", new object[] { page });
        }

        public bool ContainsKey(string key)
        {
            return (bool)TSControl.InvokeMethod("ContainsKey", new object[] { key });
        }

        public int IndexOf(System.Windows.Forms.TabPage page)
        {
            return (int)TSControl.InvokeMethod("IndexOf", new object[] { page });
        }

        public int IndexOfKey(string key)
        {
            return (int)TSControl.InvokeMethod("IndexOfKey", new object[] { key });
        }

        public void Insert(int index, string text)
        {
            TSControl.InvokeMethod("Insert", new object[] { index, text });
        }

        public void Insert(int index, System.Windows.Forms.TabPage tabPage)
        {
            TSControl.InvokeMethod("Insert", new object[] { index, tabPage });
        }

        public void Insert(int index, string key, string text)
        {
            TSControl.InvokeMethod("Insert", new object[] { index, key, text });
        }

        public void Insert(int index, string key, string text, int imageIndex)
        {
            // The index comes first in every Insert call, matching the collection's parameter
            // order. The last argument's type then selects the imageIndex or imageKey overload, as
            // in Add.
            TSControl.InvokeMethod("Insert", new object[] { index, key, text, imageIndex });
        }

        public void Insert(int index, string key, string text, string imageKey)
        {
            TSControl.InvokeMethod("Insert", new object[] { index, key, text, imageKey });
        }

        public void Remove(System.Windows.Forms.TabPage value)
        {
            TSControl.InvokeMethod("Remove", new object[] { value });
        }

        public void RemoveAt(int index)
        {
            TSControl.InvokeMethod("RemoveAt", new object[] { index });
        }

        public void RemoveByKey(string key)
        {
            TSControl.InvokeMethod("RemoveByKey", new object[] { key });
        }
        #endregion
    }
}
