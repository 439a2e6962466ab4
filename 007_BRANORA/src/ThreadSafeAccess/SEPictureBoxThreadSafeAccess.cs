/*
 * Adds typed access to a PictureBox's Image, ImageLocation and SizeMode, sending each member name
 * through TSControl to Get or Set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEPictureBoxThreadSafeAccess : SEControlThreadSafeAccess
    {
        public SEPictureBoxThreadSafeAccess(PictureBox pictureBox)
            : base(pictureBox)
        {
            // Constructor 
        }

        #region Data
        /// <summary>
        /// Hides the base TSControl with a protected property of its own. While _tsControl is null,
        /// the getter falls back to the base instance, so the properties below use the wrapper the
        /// base constructor built.
        /// </summary>
        protected new ThreadSafeControl TSControl
        {
            get { return _tsControl ?? base.TSControl; }
            set { _tsControl = value; }
        }

        private ThreadSafeControl _tsControl = null;
        #endregion

        #region Properties
        public Image Image
        {
            get { return (Image)TSControl.Get("Image"); }
            set { TSControl.Set("Image", value); }
        }

        public string ImageLocation
        {
            get { return (string)TSControl.Get("ImageLocation"); }
            set { TSControl.Set("ImageLocation", value); }
        }

        public PictureBoxSizeMode SizeMode
        {
            get { return (PictureBoxSizeMode)TSControl.Get("SizeMode"); }
            set { TSControl.Set("SizeMode", value); }
        }
        #endregion
    }
}
