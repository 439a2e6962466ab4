/*
 * Wraps a grid row's cell collection so that a worker thread can index, count, add to, clear and
 * search its cells. Every member goes through one ThreadSafeControl whose accessor is the row's
 * Cells collection and whose invoker is the row's grid, so each reflected call runs on the thread
 * that owns that grid.
 */
using System;

namespace BRANORA.ThreadSafeAccess
{
    public class SECellCollectionThreadSafeAccess
    {
        #region Private Properties
        protected ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }
        #endregion

        #region Public Properties
        public SECellThreadSafeAccess this[int columnIndex]
        {
            get
            {
                SECellThreadSafeAccess retVal = null;
                // Any exception thrown while the cell is fetched or its wrapper is built is
                // swallowed here, and the indexer then returns null.
                try
                {
                    retVal = new SECellThreadSafeAccess((System.Windows.Forms.DataGridViewCell)TSControl.Get("Item", new object[] { columnIndex }));
                }
                catch (Exception) { }
                return retVal;
            }
        }

        public SECellThreadSafeAccess this[string columnName]
        {
            get
            {
                SECellThreadSafeAccess retVal = null;
                try
                {
                    retVal = new SECellThreadSafeAccess((System.Windows.Forms.DataGridViewCell)TSControl.Get("Item", new object[] { columnName }));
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

        public SECellCollectionThreadSafeAccess(System.Windows.Forms.DataGridViewRow dgvRow)
        {
            // A row not yet added to a grid has a null DataGridView, which ThreadSafeControl's
            // constructor rejects with NullReferenceException.
            TSControl = new ThreadSafeControl(dgvRow.Cells, dgvRow.DataGridView);
        }

        #region Public Methods
        public void Add(System.Windows.Forms.DataGridViewCell dataGridViewCell)
        {
            TSControl.InvokeMethod("Add", new object[] { dataGridViewCell });

        }

        public void Clear()
        {
            TSControl.InvokeMethod("Clear", null);
        }

        public bool Contains(System.Windows.Forms.DataGridViewCell dataGridViewCell)
        {
            // If the reflected call fails, InvokeMethod hands back null and the bool cast then
            // throws NullReferenceException.
            return (bool)TSControl.InvokeMethod("Contains", new object[] { dataGridViewCell });
        }
        #endregion
    }
}
