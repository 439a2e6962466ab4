/*
 * Adds the shared pair of display flags and a lazily built SECheckBoxThreadSafeAccess wrapper to
 * the Windows Forms check box. SetUI writes the flags, and IsAddColon and IsUbraviLia read them.
 * The constructor builds a component container through InitializeComponent. Dispose releases that
 * container only when disposing is true, then hands off to the base class.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BRANORA;
using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Common
{
    public class SECheckBox : CheckBox, ISEUICommon
    {
        #region Thread Safe Access
        /// <summary>
        /// Built on the first TSAccess read and then reused, so all callers share one
        /// SECheckBoxThreadSafeAccess for this check box.
        /// </summary>
        private SECheckBoxThreadSafeAccess _tsAccess = null;
        public SECheckBoxThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SECheckBoxThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }
        #endregion

        #region Timer Component
        private IContainer components = null;

        #endregion

        #region Member Variables
        private bool _displayWithColon = false;
        /// <summary>
        /// Starts false, so IsUbraviLia returns true until SetUI is called with false.
        /// </summary>
        private bool _ignoreDictionaryText = false;
        #endregion

        #region Public Functions
        public SECheckBox()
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

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
