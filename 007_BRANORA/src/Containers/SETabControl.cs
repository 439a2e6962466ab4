/*
 * Adds display flags and a lazily built SETabControlThreadSafeAccess wrapper to a Windows Forms
 * tab control, implementing ISEUIContainer. SetUI records the flags, and IsAddColon and
 * IsUbraviLia return them. The constructor runs InitializeComponent to create a component
 * container. Dispose releases that container when disposing is true before calling the base class.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Containers
{
    public class SETabControl : TabControl, ISEUIContainer
    {
        #region Member Variables
        private bool _displayWithColon = false;
        /// <summary>
        /// Starts true, so a new tab control reports IsUbraviLia false until SetUI passes true.
        /// </summary>
        private bool _ignoreDictionaryText = true;
        #endregion

        #region Thread Safe Access
        /// <summary>
        /// Created on the first read of TSAccess and reused after that, so every caller works
        /// through the same SETabControlThreadSafeAccess instance for this tab control.
        /// </summary>
        private SETabControlThreadSafeAccess _tsAccess = null;
        public SETabControlThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SETabControlThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }
        #endregion

        #region Timer Component
        private IContainer components = null;

        public SETabControl()
        {
            InitializeComponent();
        }
        #endregion

        #region ISEUIContainer Members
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
