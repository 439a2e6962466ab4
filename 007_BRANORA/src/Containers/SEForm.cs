using System.Windows.Forms;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Containers
{
    /// <summary>
    /// Form whose members can be reached from a worker thread through TSAccess.
    /// </summary>
    public class SEForm : Form
    {
        #region Thread Safe Access
        private SEFormThreadSafeAccess _tsAccess = null;
        /// <summary>
        /// Created on first read and then reused, so every caller shares one wrapper.
        /// </summary>
        public SEFormThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SEFormThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }
        #endregion
    }
}
