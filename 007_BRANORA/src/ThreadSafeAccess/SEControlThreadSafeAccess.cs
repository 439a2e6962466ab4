/*
 * Gives typed access to a Control's common properties and a few of its methods by routing each one
 * through a ThreadSafeControl, naming the member as a string. Getters cast the returned object to
 * the property's type, and setters hand the value over unchanged. Subclasses for specific control
 * types inherit TSControl and add their own members the same way. Controls hands out an
 * SEControlCollectionThreadSafeAccess built lazily from TSControl.Invoker.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BRANORA.ThreadSafeAccess
{
    public class SEControlThreadSafeAccess
    {
        public SEControlThreadSafeAccess(Control control)
        {
            // The same control is passed as both arguments here, whereas the collection wrapper
            // passes the collection first and the owner second.
            TSControl = new ThreadSafeControl(control, control);
        }

        #region Data
        /// <summary>
        /// Public with a setter, so callers or subclasses can replace the ThreadSafeControl after
        /// construction; every property below reads the current value at call time.
        /// </summary>
        public ThreadSafeControl TSControl
        {
            get { return _tsControl; }
            set { _tsControl = value; }
        }

        private ThreadSafeControl _tsControl = null;
        private SEControlCollectionThreadSafeAccess _tsCollection = null;
        #endregion

        #region Properties
        public string Name
        {
            // A cast throws InvalidCastException if Get returns an object of another type. A null
            // result casts to null for reference types such as string, Font and Image, but throws
            // NullReferenceException when unboxed to a struct such as Point or bool.
            get { return (string)TSControl.Get("Name"); }
            set { TSControl.Set("Name", value); }
        }

        public string Text
        {
            get { return (string)TSControl.Get("Text"); }
            set { TSControl.Set("Text", value); }
        }

        public Font Font
        {
            get { return (Font)TSControl.Get("Font"); }
            set { TSControl.Set("Font", value); }
        }

        public Point Location
        {
            get { return (Point)TSControl.Get("Location"); }
            set { TSControl.Set("Location", value); }
        }

        public Size Size
        {
            get { return (Size)TSControl.Get("Size"); }
            set { TSControl.Set("Size", value); }
        }

        public Color ForeColor
        {
            get { return (Color)TSControl.Get("ForeColor"); }
            set { TSControl.Set("ForeColor", value); }
        }

        public Color BackColor
        {
            get { return (Color)TSControl.Get("BackColor"); }
            set { TSControl.Set("BackColor", value); }
        }

        public bool Enabled
        {
            get { return (bool)TSControl.Get("Enabled"); }
            set { TSControl.Set("Enabled", value); }
        }

        public bool Visible
        {
            get { return (bool)TSControl.Get("Visible"); }
            set { TSControl.Set("Visible", value); }
        }

        public bool Focused
        {
            get { return (bool)TSControl.Get("Focused"); }
            set { TSControl.Set("Focused", value); }
        }

        public Image BackgroundImage
        {
            get { return (Image)TSControl.Get("BackgroundImage"); }
            set { TSControl.Set("BackgroundImage", value); }
        }

        public ImageLayout BackgroundImageLayout
        {
            get { return (ImageLayout)TSControl.Get("BackgroundImageLayout"); }
            set { TSControl.Set("BackgroundImageLayout", value); }
        }

        /// <summary>
        /// Returned without a cast, so any object stored in Tag passes through as is.
        /// </summary>
        public object Tag
        {
            get { return TSControl.Get("Tag"); }
            set { TSControl.Set("Tag", value); }
        }

        public Control Parent
        {
            get { return (Control)TSControl.Get("Parent"); }
            set { TSControl.Set("Parent", value); }
        }

        public Rectangle Bounds
        {
            get { return (Rectangle)TSControl.Get("Bounds"); }
            set { TSControl.Set("Bounds", value); }
        }

        public Padding Margin
        {
            get { return (Padding)TSControl.Get("Margin"); }
            set { TSControl.Set("Margin", value); }
        }

        public Padding Padding
        {
            get { return (Padding)TSControl.Get("Padding"); }
            set { TSControl.Set("Padding", value); }
        }

        public SEControlCollectionThreadSafeAccess Controls
        {
            get
            {
                // Built on first use from TSControl.Invoker and then cached, so replacing
                // TSControl later does not rebuild the collection wrapper.
                if (_tsCollection == null)
                {
                    _tsCollection = new SEControlCollectionThreadSafeAccess(TSControl.Invoker);
                }

                return _tsCollection;
            }
        }

        public Cursor Cursor
        {
            get { return (Cursor)TSControl.Get("Cursor"); }
            set { TSControl.Set("Cursor", value); }
        }
        #endregion

        #region Functions
        public void Refresh()
        {
            TSControl.InvokeMethod("Refresh", null);
        }

        public void Focus()
        {
            TSControl.InvokeMethod("Focus", null);
        }
        #endregion
    }
}
