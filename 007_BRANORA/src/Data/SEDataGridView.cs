/*
 * Extends DataGridView as an ISEUIData control that starts with no rows or columns and can report
 * which columns are visible. Its colon and dictionary flags are only stored and returned; the
 * dictionary flag starts true, so IsUbraviLia returns false until SetUI is called.
 */
using System.Windows.Forms;
using System.Collections.Generic;

using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Data
{
    public partial class SEDataGridView : DataGridView, ISEUIData
    {
        private bool _displayWithColon = false;
        private bool _ignoreDictionaryText = true;

        private SEDataGridViewThreadSafeAccess _tsAccess = null;
        
        /// <summary>
        /// The wrapper is built on first use and then reused for every later caller.
        /// </summary>
        public SEDataGridViewThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SEDataGridViewThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }


        public SEDataGridView()
        {
            InitializeComponent();

            Rows.Clear();
            Columns.Clear();
        }


        /// <summary>
        /// Returns positions in the Columns collection, not display order. With columns 0 to 3
        /// where column 2 is hidden, the result is [0, 1, 3]; a grid with no columns gives an empty
        /// list.
        /// </summary>
        public List<int> GetIndicesOfVisibleColumns()
        {
            List<int> returnIndices = new List<int>(0);

            if (Columns != null)
            {
                for (int i = 0, j = Columns.Count; i < j; i++)
                {
                    if (Columns[i].Visible)
                    {
                        returnIndices.Add(i);
                    }
                }
            }

            return returnIndices;
        }
        

        /// <summary>
        /// 사전 존재 여부를 반환하는 메서드
        /// </summary>
        public bool IsUbraviLia()
        {
            return !_ignoreDictionaryText;
        }

        /// <summary>
        /// 콜론 여부를 반환하는 메서드
        /// </summary>
        public bool IsAddColon()
        {
            return _displayWithColon;
        }

        /// <summary>
        /// 콜론 유무, Dictionary 사용 여부를 다시 설정하는 메서드
        /// </summary>
        public void SetUI(bool isAddColon, bool isUbraviLia)
        {
            _displayWithColon = isAddColon;
            _ignoreDictionaryText = !isUbraviLia;
        }
    }
}
