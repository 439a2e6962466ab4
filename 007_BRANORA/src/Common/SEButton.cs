/*
 * Extends the Windows Forms button with two display flags and a lazily created
 * SEButtonThreadSafeAccess wrapper exposed as TSAccess. SetUI stores the flags, and IsAddColon and
 * IsUbraviLia read them back. The constructor creates a component container through
 * InitializeComponent, and Dispose frees it only when disposing is true.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BRANORA;
using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Common
{
    public class SEButton : Button, ISEUICommon
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Thread Safe Access
        /// <summary>
        /// Created on the first TSAccess read and kept for the control's lifetime, so every later
        /// read returns the same wrapper.
        /// </summary>
        private SEButtonThreadSafeAccess _tsAccess = null;
        public SEButtonThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SEButtonThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }
        #endregion

        #region Timer Component
        private IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new Container();
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Both flags start false here, so a new button reports IsAddColon false and IsUbraviLia
        /// true until SetUI runs.
        /// </summary>
        private bool _displayWithColon = false;
        private bool _ignoreDictionaryText = false;
        #endregion

        #region Public Functions
        public SEButton()
        {
            InitializeComponent();
        }

        #region ISEUICommon Members
        public bool IsUbraviLia()
        {
            return !_ignoreDictionaryText;
        }

        public bool IsAddColon()
        {
            return _displayWithColon;
        }

        public void SetUI(bool isAddColon, bool isUbraviLia)
        {
            _displayWithColon = isAddColon;
            // The flag is stored inverted, so passing true here makes IsUbraviLia return true.
            _ignoreDictionaryText = !isUbraviLia;
        }
        #endregion
        #endregion
    }
}
