using System.Windows.Forms;

using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Common
{
    public partial class SELabel : Label, ISEUICommon
    {
        private bool _displayWithColon = false;
        /// <summary>
        /// Unlike the picture box and grid, the label uses the dictionary by default.
        /// </summary>
        private bool _ignoreDictionaryText = false;

        private SELabelThreadSafeAccess _tsAccess = null;

        
        public SELabelThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SELabelThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }

        public SELabel()
        {
            InitializeComponent();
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
            // The second argument is stored negated, so IsUbraviLia returns exactly what was
            // passed.
            _displayWithColon = isAddColon;
            _ignoreDictionaryText = !isUbraviLia;
        }

    }
}
