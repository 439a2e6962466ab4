using System.Collections.Generic;
using System.Windows.Forms;

using BRANORA.ThreadSafeAccess;
using BRANORA.Base;

namespace BRANORA.Common
{
    public partial class SEProgressBarBasic : ProgressBar, ISEUICommon
    {
        private bool _displayWithColon = false;
        /// <summary>
        /// Starts false, so the progress bar uses the dictionary until SetUI says otherwise.
        /// </summary>
        private bool _ignoreDictionaryText = false;

        private SEProgressBarBasicThreadSafeAccess _tsAccess = null;

        public SEProgressBarBasicThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SEProgressBarBasicThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }



        public SEProgressBarBasic()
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
            // isUbraviLia is kept as its negation in _ignoreDictionaryText.
            _displayWithColon = isAddColon;
            _ignoreDictionaryText = !isUbraviLia;
        }
    }
}
