/*
 * Wraps a DataGridView so a worker thread can read and change its colour, data source, current and
 * selected cells and scroll position, sort it, and reach its columns and rows. Scalar members go
 * by property name through the inherited ThreadSafeControl. The column and row collections get
 * their own ThreadSafeControl instances built over the same grid.
 */
using System.ComponentModel;

namespace BRANORA.ThreadSafeAccess
{
    public class SEDataGridViewThreadSafeAccess : SEControlThreadSafeAccess
    {
        #region Private Fields
        private SEColumnCollectionThreadSafeAccess _tsColumnCollection = null;
        private SERowCollectionThreadSafeAccess _tsRowCollection = null;
        #endregion

        #region Public Properties
        public System.Drawing.Color BackgroundColor
        {
            get { return (System.Drawing.Color)TSControl.Get("BackgroundColor"); }
            set { TSControl.Set("BackgroundColor", value); }
        }

        public SEColumnCollectionThreadSafeAccess Columns
        {
            get
            {
                // Built once on first use and then reused. The grid comes from the invoker of this
                // wrapper's ThreadSafeControl, so the collection marshals its calls to the same
                // thread.
                if (_tsColumnCollection == null)
                {
                    _tsColumnCollection = new SEColumnCollectionThreadSafeAccess((System.Windows.Forms.DataGridView)TSControl.Invoker);
                }
                return _tsColumnCollection;
            }
        }

        public SERowCollectionThreadSafeAccess Rows
        {
            get
            {
                // Cached in the same way as Columns.
                if (_tsRowCollection == null)
                {
                    _tsRowCollection = new SERowCollectionThreadSafeAccess((System.Windows.Forms.DataGridView)TSControl.Invoker);
                }
                return _tsRowCollection;
            }
        }

        public object DataSource
        {
            get { return TSControl.Get("DataSource"); }
            // Null is accepted here, since ThreadSafeControl only rejects null for value-type
            // properties and DataSource is declared as object.
            set { TSControl.Set("DataSource", value); }
        }

        public System.Windows.Forms.DataGridViewCell CurrentCell
        {
            get { return (System.Windows.Forms.DataGridViewCell)TSControl.Get("CurrentCell"); }
            set { TSControl.Set("CurrentCell", value); }
        }

        public System.Windows.Forms.DataGridViewSelectedCellCollection SelectedCells
        {
            get { return (System.Windows.Forms.DataGridViewSelectedCellCollection)TSControl.Get("SelectedCells"); }
            set { TSControl.Set("SelectedCells", value); }
        }

        public int FirstDisplayedScrollingRowIndex
        {
            get { return (int)TSControl.Get("FirstDisplayedScrollingRowIndex"); }
            set { TSControl.Set("FirstDisplayedScrollingRowIndex", value); }
        }
        #endregion

        public SEDataGridViewThreadSafeAccess(System.Windows.Forms.DataGridView dgv)
            : base(dgv)
        {
        }

        #region Public Methods
        public void Sort(System.Windows.Forms.DataGridViewColumn dgvCol, System.ComponentModel.ListSortDirection direction)
        {
            // The lookup uses the runtime types of both arguments, column first and direction
            // second, to find the grid's two-argument Sort.
            TSControl.InvokeMethod("Sort", new object[] { dgvCol, direction });
        }
        #endregion
    }
}
