/*
 * Wraps a grid's column collection for use from worker threads: indexing by position or name,
 * counting, and adding, inserting, finding and removing columns. All members share one
 * ThreadSafeControl built over the grid's Columns, with the grid as invoker. Each call names a
 * collection member and passes its arguments, and the runtime types of those arguments decide
 * which overload reflection finds.
 */
using System;

namespace BRANORA.ThreadSafeAccess
{
    public class SEColumnCollectionThreadSafeAccess
    {
        #region Private Properties
        protected ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }
        #endregion

        #region Public Properties
        public int Count
        {
            get { return (int)TSControl.Get("Count"); }
            set { TSControl.Set("Count", value); }
        }

        public SEColumnThreadSafeAccess this[int index]
        {
            get
            {
                SEColumnThreadSafeAccess retVal = null;
                // A failed lookup or wrapper construction is swallowed, so the indexer returns
                // null instead of throwing.
                try
                {
                    retVal = new SEColumnThreadSafeAccess((System.Windows.Forms.DataGridViewColumn)TSControl.Get("Item", new object[] { index }));
                }
                catch (Exception) { }

                return retVal;
            }
        }

        public SEColumnThreadSafeAccess this[string columnName]
        {
            get
            {
                SEColumnThreadSafeAccess retVal = null;
                try
                {
                    retVal = new SEColumnThreadSafeAccess((System.Windows.Forms.DataGridViewColumn)TSControl.Get("Item", new object[] { columnName }));
                }
                catch (Exception) { }

                return retVal;
            }
        }
        #endregion

        #region Private Fields
        private ThreadSafeControl _tsControl = null;
        #endregion

        public SEColumnCollectionThreadSafeAccess(System.Windows.Forms.DataGridView dgv)
        {
            TSControl = new ThreadSafeControl(dgv.Columns, dgv);
        }

        #region Public Methods
        public void Add(System.Windows.Forms.DataGridViewColumn dataGridViewColumn)
        {
            // The collection's Add returns the new column's index; this wrapper discards it.
            TSControl.InvokeMethod("Add", new object[] { dataGridViewColumn });
        }

        public void Add(string columnName, string headerText)
        {
            // The two strings give the lookup types String and String, which select the
            // collection's Add(string, string) overload rather than Add(DataGridViewColumn).
            TSControl.InvokeMethod("Add", new object[] { columnName, headerText });
        }

        public void Clear()
        {
            TSControl.InvokeMethod("Clear", null);
        }

        public bool Contains(System.Windows.Forms.DataGridViewColumn dataGridViewColumn)
        {
            return (bool)TSControl.InvokeMethod("Contains", new object[] { dataGridViewColumn });
        }

        public bool Contains(string columnName)
        {
            // With a string argument, reflection picks the name-based Contains. A null name puts a
            // null in the lookup types, so the method is not found, and the bool cast of the
            // returned null throws.
            return (bool)TSControl.InvokeMethod("Contains", new object[] { columnName });
        }

        public int IndexOf(System.Windows.Forms.DataGridViewColumn dataGridViewColumn)
        {
            return (int)TSControl.InvokeMethod("IndexOf", new object[] { dataGridViewColumn });
        }

        public void Insert(int columnIndex, System.Windows.Forms.DataGridViewColumn dataGridViewColumn)
        {
            // The argument order must match the collection's Insert(int, DataGridViewColumn),
            // because the lookup types are taken from the array in order.
            TSControl.InvokeMethod("Insert", new object[] { columnIndex, dataGridViewColumn });
        }

        public void Remove(System.Windows.Forms.DataGridViewColumn dataGridViewColumn)
        {
            TSControl.InvokeMethod("Remove", new object[] { dataGridViewColumn });
        }

        public void Remove(string columnName)
        {
            TSControl.InvokeMethod("Remove", new object[] { columnName });
        }

        public void RemoveAt(int index)
        {
            TSControl.InvokeMethod("RemoveAt", new object[] { index });
        }
        #endregion
    }
}
