/*
 * Exposes one tab page's Name to worker threads. Reads and writes go through a ThreadSafeControl
 * whose accessor is the page and whose invoker is its TabControl, so they run on the thread that
 * owns that control. A null page or control makes the constructor throw NullReferenceException.
 */
namespace BRANORA.ThreadSafeAccess
{
    public class SETabPageThreadSafeAccess
    {
        #region Private Properties
        protected ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }
        #endregion

        #region Public Properties
        public string Name
        {
            get { return (string)TSControl.Get("Name"); }
            set { TSControl.Set("Name", value); }
        }
        #endregion

        #region Private Fields
        private ThreadSafeControl _tsControl = null;
        #endregion

        public SETabPageThreadSafeAccess(System.Windows.Forms.TabPage page, System.Windows.Forms.TabControl tbc)
        {
            TSControl = new ThreadSafeControl(page, tbc);
        }
    }
}
