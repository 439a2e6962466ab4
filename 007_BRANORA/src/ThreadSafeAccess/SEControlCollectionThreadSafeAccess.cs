/*
 * Wraps a control's Controls collection so callers reach the collection's members by name through
 * a ThreadSafeControl built from the collection and its owning control. Each property and method
 * passes a member name string, with any arguments, to TSControl.Get, Set or InvokeMethod, and
 * casts the object that comes back. SEControlThreadSafeAccess.Controls creates one of these on
 * demand.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEControlCollectionThreadSafeAccess
    {
        public SEControlCollectionThreadSafeAccess(Control control)
        {
            TSControl = new ThreadSafeControl(control.Controls, control);
        }

        #region Data
        protected ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }

        private ThreadSafeControl _tsControl = null;
        #endregion

        #region Properties
        public Control Owner
        {
            get { return (Control)TSControl.Get("Owner"); }
            set { TSControl.Set("Owner", value); }
        }

        public int Count
        {
            get { return (int)TSControl.Get("Count"); }
        }

        /// <summary>
        /// Any exception from the lookup, the cast to Control or the wrapper constructor is
        /// swallowed and null is returned, so callers must check for null. Each read builds a new
        /// SEControlThreadSafeAccess instead of reusing one.
        /// </summary>
        public SEControlThreadSafeAccess this[int index]
        {
            get
            {
                SEControlThreadSafeAccess ctrl=null;
                try
                {
                    ctrl = new SEControlThreadSafeAccess((Control)TSControl.Get("Item", new object[] { index }));
                }
                catch (System.Exception)
                {
                    // do nothing
                }

                return ctrl;
            }
        }

        /// <summary>
        /// Same pattern, keyed by control name; a key whose lookup raises an exception gives null.
        /// </summary>
        public SEControlThreadSafeAccess this[string key]
        {
            get
            {
                SEControlThreadSafeAccess ctrl = null;
                try
                {
                    ctrl = new SEControlThreadSafeAccess((Control)TSControl.Get("Item", new object[] { key }));
                }
                catch(System.Exception)
                {
                    // do nothing
                }

                return ctrl;
            }
        }
        #endregion

        #region Functions
        public void Add(Control value)
        {
            TSControl.InvokeMethod("Add", value);
        }

        public void AddRange(Control[] controls)
        {
            // Control[] converts to object[] by array covariance. Wrapping it in a new object
            // array therefore keeps the whole array as a single argument, assuming InvokeMethod
            // takes its arguments as an object array.
            TSControl.InvokeMethod("AddRange", new object[] { controls });
        }

        public void Clear()
        {
            TSControl.InvokeMethod("Clear", null);
        }

        public bool Contains(Control control)
        {
            return (bool)TSControl.InvokeMethod("Contains", control);
        }

        public int IndexOf(Control control)
        {
            return (int)TSControl.InvokeMethod("IndexOf", control);
        }

        public void Remove(Control value)
        {
            TSControl.InvokeMethod("Remove", value);
        }

        public void RemoveAt(int index)
        {
            TSControl.InvokeMethod("RemoveAt", index);
        }
        #endregion
    }
}
