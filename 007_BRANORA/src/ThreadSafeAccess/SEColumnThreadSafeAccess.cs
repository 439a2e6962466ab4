/*
 * Wrappers for DataGridView columns, rows and cells, plus image variants of columns and cells.
 * Each wrapper holds a ThreadSafeControl built from the element and the DataGridView that owns it.
 * Most properties read or write the element's member of the same name by passing that name as a
 * string to TSControl.Get or TSControl.Set, then cast the returned object to the declared type.
 * Rows also hand out a cell-collection wrapper and forward SetValues through InvokeMethod. Because
 * members are found by name, each property string must match a real member of the wrapped type.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEColumnThreadSafeAccess
    {
        /// <summary>
        /// Protected so that derived wrappers such as SEImageColumnThreadSafeAccess can add
        /// properties using the same accessor.
        /// </summary>
        protected ThreadSafeControl TSControl
        {
            get
            {
                return _tsControl;
            }

            set
            {
                _tsControl = value;
            }
        }

        /// <summary>
        /// The unboxing cast needs Get to return a boxed int; any other type raises
        /// InvalidCastException.
        /// </summary>
        public int DisplayIndex
        {
            get
            {
                return (int) TSControl.Get("DisplayIndex");
            }

            set
            {
                TSControl.Set("DisplayIndex", value);
            }
        }



        /// <summary>
        /// A reference cast returns a string value unchanged; a value of another type would throw
        /// InvalidCastException.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return (string)TSControl.Get("HeaderText");
            }

            set
            {
                TSControl.Set("HeaderText", value);
            }
        }


        public int Index
        {
            get
            {
                return (int)TSControl.Get("Index");
            }

            set
            {
                TSControl.Set("Index", value);
            }
        }
        

        public string Name
        {
            get
            {
                return (string)TSControl.Get("Name");
            }

            set
            {
                TSControl.Set("Name", value);
            }
        }


        public bool ReadOnly
        {
            get
            {
                return (bool)TSControl.Get("ReadOnly");
            }

            set
            {
                TSControl.Set("ReadOnly", value);
            }
        }


        /// <summary>
        /// Enum values come back boxed from Get and are cast back to DataGridViewTriState; Set
        /// passes the enum as an object.
        /// </summary>
        public DataGridViewTriState Resizable
        {
            get
            {
                return (DataGridViewTriState)TSControl.Get("Resizable");
            }

            set
            {
                TSControl.Set("Resizable", value);
            }            
        }


        /// <summary>
        /// Selected, Visible and ReadOnly all use a bool unboxing cast, so Get must return a boxed
        /// bool for each of them.
        /// </summary>
        public bool Selected
        {
            get
            {
                return (bool)TSControl.Get("Selected");
            }

            set
            {
                TSControl.Set("Selected", value);
            }
        }


        public DataGridViewColumnSortMode SortMode
        {
            get
            {
                return (DataGridViewColumnSortMode)TSControl.Get("SortMode");
            }

            set
            {
                TSControl.Set("SortMode", value);
            }
        }


        public string ToolTipText
        {
            get
            {
                return (string)TSControl.Get("ToolTipText");
            }

            set
            {
                TSControl.Set("ToolTipText", value);
            }
        }


        public System.Type ValueType
        {
            get
            {
                return (System.Type)TSControl.Get("ValueType");
            }

            set
            {
                TSControl.Set("ValueType", value);
            }
        }


        public bool Visible
        {
            get
            {
                return (bool)TSControl.Get("Visible");
            }

            set
            {
                TSControl.Set("Visible", value);
            }
        }


        /// <summary>
        /// Follows the same pattern as DisplayIndex: the int comes back boxed and the cast unboxes
        /// it.
        /// </summary>
        public int Width
        {
            get
            {
                return (int) TSControl.Get("Width");
            }

            set
            {
                TSControl.Set("Width", value);
            }
        }


        private SECellCollectionThreadSafeAccess _tsCellCollection = null;
        private ThreadSafeControl _tsControl = null;

        /// <summary>
        /// Passes the column together with its DataGridView; for a column not yet added to a grid,
        /// DataGridView is null.
        /// </summary>
        public SEColumnThreadSafeAccess(DataGridViewColumn dgvColumn)
        {
            TSControl = new ThreadSafeControl(dgvColumn, dgvColumn.DataGridView);
        }
    }

    /// <summary>
    /// Accepts any DataGridViewColumn, and ImageLayout is looked up by name on whatever column was
    /// passed.
    /// </summary>
    public class SEImageColumnThreadSafeAccess : SEColumnThreadSafeAccess
    {
        public DataGridViewImageCellLayout ImageLayout
        {
            get
            {
                return (DataGridViewImageCellLayout) TSControl.Get("ImageLayout");
            }

            set
            {
                TSControl.Set("ImageLayout", value);
            }
        }

        /// <summary>
        /// Passes the column unchanged to the base constructor, which creates the
        /// ThreadSafeControl.
        /// </summary>
        public SEImageColumnThreadSafeAccess(DataGridViewColumn dgvColumn) : base(dgvColumn)
        { }
    }

    /// <summary>
    /// Unlike the column wrapper, Index here has only a getter, and rows also expose Cells,
    /// DefaultCellStyle and SetValues.
    /// </summary>
    public class SERowThreadSafeAccess
    {
        protected ThreadSafeControl TSControl
        {
            get
            {
                return _tsControl;
            }

            set
            {
                _tsControl = value;
            }
        }


        /// <summary>
        /// Only a getter is offered, so the row's position cannot be set through this wrapper.
        /// </summary>
        public int Index
        {
            get
            {
                return (int)TSControl.Get("Index");
            }
        }


        public bool ReadOnly
        {
            get
            {
                return (bool)TSControl.Get("ReadOnly");
            }

            set
            {
                TSControl.Set("ReadOnly", value);
            }
        }


        public DataGridViewTriState Resizable
        {
            get
            {
                return (DataGridViewTriState)TSControl.Get("Resizable");
            }

            set
            {
                TSControl.Set("Resizable", value);
            }
        }


        public bool Selected
        {
            get
            {
                return (bool)TSControl.Get("Selected");
            }

            set
            {
                TSControl.Set("Selected", value);
            }
        }


        public bool Visible
        {
            get
            {
                return (bool)TSControl.Get("Visible");
            }

            set
            {
                TSControl.Set("Visible", value);
            }
        }


        /// <summary>
        /// Created on the first read from the row held in TSControl.Accessor and reused afterwards;
        /// the cast requires that accessor to be the DataGridViewRow passed to the constructor.
        /// </summary>
        public SECellCollectionThreadSafeAccess Cells
        {
            get
            {
                if (_tsCellCollection == null)
                {
                    _tsCellCollection = new SECellCollectionThreadSafeAccess((DataGridViewRow)TSControl.Accessor);
                }

                return _tsCellCollection;
            }
        }


        public DataGridViewCellStyle DefaultCellStyle
        {
            get
            {
                return (DataGridViewCellStyle)TSControl.Get("DefaultCellStyle");
            }

            set
            {
                TSControl.Set("DefaultCellStyle", value);
            }
        }


        /// <summary>
        /// Both backing fields start null. Cells fills the cell wrapper lazily, and the constructor
        /// fills the control wrapper.
        /// </summary>
        private SECellCollectionThreadSafeAccess _tsCellCollection = null;
        private ThreadSafeControl _tsControl = null;
        
        public SERowThreadSafeAccess(DataGridViewRow dgvRow)
        {
            // Assigns the field directly rather than through the TSControl setter; both reach the
            // same field.
            _tsControl = new ThreadSafeControl(dgvRow, dgvRow.DataGridView);
        }

        /// <summary>
        /// The values are wrapped in a single argument so that SetValues(params object[]) is matched
        /// by the object[] type; each value becomes one cell value in column order.
        /// </summary>
        public void SetValues(params object[] values)
        {
            TSControl.InvokeMethod("SetValues", new object[] { values });
        }
    }

    /// <summary>
    /// ColumnIndex and RowIndex are read-only, and Value returns the raw object without a cast.
    /// </summary>
    public class SECellThreadSafeAccess
    {
        protected ThreadSafeControl TSControl
        {
            get
            {
                return _tsControl;
            }

            set
            {
                _tsControl = value;
            }
        }


        public int ColumnIndex
        {
            get
            {
                return (int)TSControl.Get("ColumnIndex");
            }
        }


        public bool ReadOnly
        {
            get
            {
                return (bool)TSControl.Get("ReadOnly");
            }

            set
            {
                TSControl.Set("ReadOnly", value);
            }
        }


        public bool Resizable
        {
            get
            {
                return (bool)TSControl.Get("Resizable");
            }

            set
            {
                TSControl.Set("Resizable", value);
            }
        }


        public int RowIndex
        {
            get
            {
                return (int)TSControl.Get("RowIndex");
            }
        }


        public bool Selected
        {
            get
            {
                return (bool)TSControl.Get("Selected");
            }

            set
            {
                TSControl.Set("Selected", value);
            }
        }


        /// <summary>
        /// The style is passed as a whole object through Get and Set, as DefaultCellStyle is on
        /// rows.
        /// </summary>
        public DataGridViewCellStyle Style
        {
            get
            {
                return (DataGridViewCellStyle)TSControl.Get("Style");
            }

            set
            {
                TSControl.Set("Style", value);
            }
        }


        public string ToolTipText
        {
            get
            {
                return (string)TSControl.Get("ToolTipText");
            }

            set
            {
                TSControl.Set("ToolTipText", value);
            }
        }


        /// <summary>
        /// No cast is applied, so the caller gets whatever object Get returns and must check its
        /// type.
        /// </summary>
        public object Value
        {
            get
            {                
                return TSControl.Get("Value");
            }

            set
            {
                TSControl.Set("Value", value);
            }
        }


        public System.Type ValueType
        {
            get
            {
                return (System.Type)TSControl.Get("ValueType");
            }

            set
            {
                TSControl.Set("ValueType", value);
            }
        }


        public bool Visible
        {
            get
            {
                return (bool)TSControl.Get("Visible");
            }

            set
            {
                TSControl.Set("Visible", value);
            }
        }
        

        private ThreadSafeControl _tsControl = null;

        /// <summary>
        /// As with rows and columns, the cell's owning grid is passed with it; a cell that is not
        /// in a grid has a null DataGridView.
        /// </summary>
        public SECellThreadSafeAccess(DataGridViewCell dgvCell)
        {
            TSControl = new ThreadSafeControl(dgvCell, dgvCell.DataGridView);
        }
    }

    /// <summary>
    /// Unlike the image column wrapper, it takes a DataGridViewImageCell specifically, and it adds
    /// ImageLayout, read and written by name.
    /// </summary>
    public class SEImageCellThreadSafeAccess : SECellThreadSafeAccess
    {
        public DataGridViewImageCellLayout ImageLayout
        {
            get
            {
                return (DataGridViewImageCellLayout) TSControl.Get("ImageLayout");
            }

            set
            {
                TSControl.Set("ImageLayout", value);
            }
        }

        /// <summary>
        /// Passes the image cell on as a DataGridViewCell, so the base constructor builds the
        /// accessor the same way as for any cell.
        /// </summary>
        public SEImageCellThreadSafeAccess(DataGridViewImageCell dgvImageCell) : base(dgvImageCell)
        { }
    }
}
