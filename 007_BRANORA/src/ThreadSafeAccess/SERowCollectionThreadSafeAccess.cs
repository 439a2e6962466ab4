/*
 * Wraps a grid's row collection for worker threads: indexing, counting, and adding, inserting,
 * finding and removing rows. One ThreadSafeControl over the grid's Rows, with the grid as invoker,
 * carries every call. The runtime types of the arguments passed pick which collection overload
 * reflection calls.
 */
using System;

namespace BRANORA.ThreadSafeAccess
{
    public class SERowCollectionThreadSafeAccess
    {
        #region Private Properties
        protected ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }
        #endregion

        #region Public Properties
        public SERowThreadSafeAccess this[int rowIndex]
        {
            get
            {
                SERowThreadSafeAccess retVal = null;
                try
                {
                    retVal = new SERowThreadSafeAccess((System.Windows.Forms.DataGridViewRow)TSControl.Get("Item", new object[] { rowIndex }));
                }
                catch (Exception) { }
                return retVal;
            }
        }

        public int Count
        {
            get { return (int)TSControl.Get("Count"); }
            set { TSControl.Set("Count", value); }
        }
        #endregion

        #region Private Fields
        private ThreadSafeControl _tsControl = null;
        #endregion

        public SERowCollectionThreadSafeAccess(System.Windows.Forms.DataGridView dgv)
        {
            TSControl = new ThreadSafeControl(dgv.Rows, dgv);
        }

        #region Public Methods
        public int Add()
        {
            // With null parameters the lookup asks for an Add with no arguments. The collection's
            // answer, the new row's index, is unboxed to int.
            return (int)TSControl.InvokeMethod("Add", null);
        }

        public int Add(System.Windows.Forms.DataGridViewRow dataGridViewRow)
        {
            return (int)TSControl.InvokeMethod("Add", new object[] { dataGridViewRow });
        }

        public int Add(int count)
        {
            return (int)TSControl.InvokeMethod("Add", new object[] { count });
        }

        /// <summary>
        /// The values array is wrapped as one element, so the lookup sees a single object[]
        /// parameter and reaches the collection's Add(params object[]); unwrapped, each value would
        /// count as a separate argument. A single int binds to Add(int count) at compile time, so
        /// adding one row holding 5 needs Add(new object[] { 5 }).
        /// </summary>
        public int Add(params object[] values)
        {
            return (int)TSControl.InvokeMethod("Add", new object[] { values });
        }

        public void Clear()
        {
            TSControl.InvokeMethod("Clear", null);
        }

        public bool Contains(System.Windows.Forms.DataGridViewRow dataGridViewRow)
        {
            return (bool)TSControl.InvokeMethod("Contains", new object[] { dataGridViewRow });
        }

        public int IndexOf(System.Windows.Forms.DataGridViewRow dataGridViewRow)
        {
            // When the call fails, the null result cannot unbox to int and the cast throws
            // NullReferenceException.
            return (int)TSControl.InvokeMethod("IndexOf", new object[] { dataGridViewRow });
        }

        public void Insert(int rowIndex, System.Windows.Forms.DataGridViewRow dataGridViewRow)
        {
            TSControl.InvokeMethod("Insert", new object[] { rowIndex, dataGridViewRow });
        }

        public void Insert(int rowIndex, int count)
        {
            TSControl.InvokeMethod("Insert", new object[] { rowIndex, count });
        }

        public void Insert(int rowIndex, params object[] values)
        {
            // The values array is wrapped the same way, giving the lookup types Int32 and
            // Object[]. Insert(rowIndex, 3) binds to the count overload above instead.
            TSControl.InvokeMethod("Insert", new object[] { rowIndex, values });
        }

        public void Remove(System.Windows.Forms.DataGridViewRow dataGridViewRow)
        {
            TSControl.InvokeMethod("Remove", new object[] { dataGridViewRow });
        }

        public void RemoveAt(int index)
        {
            TSControl.InvokeMethod("RemoveAt", new object[] { index });
        }
        #endregion
    }
}
