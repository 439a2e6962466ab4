/*
 * Extends GroupBox as an ISEUIContainer. It stores colon and dictionary flags that SetUI sets and
 * IsAddColon and IsUbraviLia return, and it hands out a lazily created SEControlThreadSafeAccess
 * wrapper for itself.
 */
using System.Windows.Forms;

using BRANORA.Base;

namespace BRANORA.Containers
{
    public partial class SEGroupBox : GroupBox, ISEUIContainer
    {
        private bool _displayWithColon = false;
        private bool _ignoreDictionaryText = false;

        private ThreadSafeAccess.SEControlThreadSafeAccess _tsAccess = null;

        public SEGroupBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper is created on first access and reused afterwards, so every caller shares one
        /// wrapper for this group box.
        /// </summary>
        public ThreadSafeAccess.SEControlThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new ThreadSafeAccess.SEControlThreadSafeAccess(this);
                }

                return _tsAccess;
            }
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
            // The dictionary flag is stored negated, so IsUbraviLia returns exactly the value
            // passed here.
            _ignoreDictionaryText = !isUbraviLia;
        }
    }
}
