/*
 * Wraps a TabControl so a worker thread can read and change its look, tab sizing, selection and
 * tool-tip settings, and reach its tab pages. Each property forwards by name to the inherited
 * ThreadSafeControl, which runs the read or write on the control's thread. Padding goes through
 * its accessor methods instead, and the page collection has its own ThreadSafeControl over the
 * same control.
 */
namespace BRANORA.ThreadSafeAccess
{
    public class SETabControlThreadSafeAccess : SEControlThreadSafeAccess
    {
        #region Private Fields
        private SETabPageCollectionThreadSafeAccess _tsTabPageCollection = null;
        #endregion
        public System.Windows.Forms.TabAppearance TabAppearance
        {
            // The wrapper's name differs from the one it forwards: TabControl calls this property
            // Appearance.
            get { return (System.Windows.Forms.TabAppearance)TSControl.Get("Appearance"); }
            set { TSControl.Set("Appearance", value); }
        }

        public System.Windows.Forms.TabDrawMode DrawMode
        {
            get { return (System.Windows.Forms.TabDrawMode)TSControl.Get("DrawMode"); }
            set { TSControl.Set("DrawMode", value); }
        }

        public bool HotTrack
        {
            get { return (bool)TSControl.Get("HotTrack"); }
            set { TSControl.Set("HotTrack", value); }
        }

        public System.Windows.Forms.ImageList ImageList
        {
            get { return (System.Windows.Forms.ImageList)TSControl.Get("ImageList"); }
            // ImageList is a reference type, so null passes ThreadSafeControl's null check and the
            // assignment is made.
            set { TSControl.Set("ImageList", value); }
        }

        public System.Drawing.Size ItemSize
        {
            get { return (System.Drawing.Size)TSControl.Get("ItemSize"); }
            set { TSControl.Set("ItemSize", value); }
        }

        public bool Multiline
        {
            get { return (bool)TSControl.Get("Multiline"); }
            set { TSControl.Set("Multiline", value); }
        }

        /// <summary>
        /// TabControl's own Padding hides the control's; the name alone matches both, so its
        /// accessors are called.
        /// </summary>
        public new System.Drawing.Point Padding
        {
            // A failed call returns null, which the Point cast turns into a
            // NullReferenceException.
            get { return (System.Drawing.Point)TSControl.InvokeMethod("get_Padding", null); }
            // The boxed Point becomes the single params argument, so the lookup asks for
            // set_Padding with one Point parameter.
            set { TSControl.InvokeMethod("set_Padding", value); }
        }

        public int RowCount
        {
            get { return (int)TSControl.Get("RowCount"); }
            set { TSControl.Set("RowCount", value); }
        }

        public int SelectedIndex
        {
            get { return (int)TSControl.Get("SelectedIndex"); }
            set { TSControl.Set("SelectedIndex", value); }
        }

        public System.Windows.Forms.TabPage SelectedTab
        {
            get { return (System.Windows.Forms.TabPage)TSControl.Get("SelectedTab"); }
            set { TSControl.Set("SelectedTab", value); }
        }

        public bool ShowToolTips
        {
            get { return (bool)TSControl.Get("ShowToolTips"); }
            set { TSControl.Set("ShowToolTips", value); }
        }

        public System.Windows.Forms.TabSizeMode SizeMode
        {
            get { return (System.Windows.Forms.TabSizeMode)TSControl.Get("SizeMode"); }
            set { TSControl.Set("SizeMode", value); }
        }

        public int TabCount
        {
            get { return (int)TSControl.Get("TabCount"); }
            set { TSControl.Set("TabCount", value); }
        }

        public SETabPageCollectionThreadSafeAccess TabPages
        {
            get
            {
                // Created once on first use and cached. The TabControl is taken back from the
                // invoker of this wrapper's ThreadSafeControl, so page calls marshal to the same
                // thread.
                if (_tsTabPageCollection == null)
                {
                    _tsTabPageCollection = new SETabPageCollectionThreadSafeAccess((System.Windows.Forms.TabControl)TSControl.Invoker);
                }

                return _tsTabPageCollection;
            }
        }

        public SETabControlThreadSafeAccess(System.Windows.Forms.TabControl tbc)
            : base(tbc)
        {

        }
    }
}
