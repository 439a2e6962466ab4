/*
 * Extends the Windows Forms text box with the shared display flags, a lazily created
 * SETextBoxThreadSafeAccess wrapper, and IsDataValid, which judges a key code against a validation
 * type. The validation types nest. HEX accepts every DECIMAL key plus A to F. DECIMAL accepts
 * every IGNORE key plus both rows of digit keys.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BRANORA;
using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Common
{
    public class SETextBox : TextBox, ISEUICommon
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
        private SETextBoxThreadSafeAccess _tsAccess = null;
        public SETextBoxThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SETextBoxThreadSafeAccess(this);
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
        private bool _displayWithColon = false;
        /// <summary>
        /// Starts true, so IsUbraviLia returns false until SetUI passes true.
        /// </summary>
        private bool _ignoreDictionaryText = true;
        #endregion

        #region Public Functions
        public SETextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false only when a handled validation type rejects the key; any type the switch
        /// does not handle leaves rslt true. Digits are matched on the Keys ranges D0 to D9 (48 to
        /// 57) and NumPad0 to NumPad9 (96 to 105). Example: key code 67 (Keys.C) fails DECIMAL, but
        /// under HEX it passes, because it lies in A to F (65 to 70).
        /// </summary>
        public bool IsDataValid(DataValidationType validationType, int keyValue)
        {
            bool rslt = true;

            switch (validationType)
            {
                case DataValidationType.IGNORE:
                    // Only Backspace (8), Delete (46) and the Shift key (16) pass, so under IGNORE
                    // every printable key is rejected.
                    rslt = (keyValue == (int)System.Windows.Forms.Keys.Back || keyValue == (int)System.Windows.Forms.Keys.Delete || keyValue == (int)System.Windows.Forms.Keys.ShiftKey);
                    break;
                case DataValidationType.DECIMAL:
                    rslt = (IsDataValid(DataValidationType.IGNORE, keyValue) ||
                            (keyValue >= (int)System.Windows.Forms.Keys.NumPad0 && keyValue <= (int)System.Windows.Forms.Keys.NumPad9) ||
                            (keyValue >= (int)System.Windows.Forms.Keys.D0 && keyValue <= (int)System.Windows.Forms.Keys.D9));
                    break;
                case DataValidationType.HEX:
                    rslt = (IsDataValid(DataValidationType.DECIMAL, keyValue) ||
                            (keyValue >= (int)System.Windows.Forms.Keys.A && keyValue <= (int)System.Windows.Forms.Keys.F));
                    break;
            }

            return rslt;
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
