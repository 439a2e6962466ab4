/*
 * Adds display flags and a lazily built general SEControlThreadSafeAccess wrapper to a Windows
 * Forms tab page, implementing ISEUIContainer. SetUI records the flags that IsAddColon and
 * IsUbraviLia return. InitializeComponent, run by the constructor, creates a component container.
 * Dispose frees that container when disposing is true, then calls the base Dispose.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BRANORA.Base;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Containers
{
    public class SETabPage : TabPage, ISEUIContainer
    {
        #region Member Variables
        private bool _displayWithColon = false;
        /// <summary>
        /// Starts false, unlike the panel and tab control, so a new tab page reports IsUbraviLia
        /// true before any SetUI call.
        /// </summary>
        private bool _ignoreDictionaryText = false;
        #endregion

        #region Thread Safe Access
        /// <summary>
        /// Built on the first TSAccess read and cached, so all callers share one general wrapper
        /// for this tab page.
        /// </summary>
        private SEControlThreadSafeAccess _tsAccess = null;
        public SEControlThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SEControlThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }
        #endregion

        #region Timer Component
        private IContainer components = null;

        public SETabPage()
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
