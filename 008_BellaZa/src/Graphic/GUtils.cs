using System.Drawing;
using System.Drawing.Imaging;

namespace BellaZa.Graphic
{
    /// <summary>
    /// Helpful utilities to use with GDI+ graphics
    /// </summary>
    public class GUtils
    {
        /// <summary>
        /// Gets the transparent pixel color of a given graphic
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static Color GetTransparentColor(Bitmap img)
        {
            // The top-left pixel is used as the key colour.
            return (GetTransparentColor(img, 0, 0));
        }

        /// <summary>
        /// Gets the transparent pixel color of a given graphic
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static Color GetTransparentColor(Bitmap img, int x, int y)
        {
            // A null image or a point outside the bitmap gives Color.Empty rather than throwing.
            if ((img == null) || (x < 0) || (x >= img.Width) || (y < 0) || (y >= img.Height))
                return (Color.Empty);
            else
                return (img.GetPixel(x, y));
        }

        /// <summary>
        /// Gets the Image attributes auto configured to a transparent color
        /// </summary>
        /// <param name="transparentColor"></param>
        /// <returns></returns>
        public static ImageAttributes GetTransparentAttributes(Color transparentColor)
        {
            ImageAttributes retVal = new ImageAttributes();
            // The low and high keys are equal, so only pixels of exactly this colour become
            // transparent when the image is drawn with these attributes.
            retVal.SetColorKey(transparentColor, transparentColor);
            return (retVal);
        }

        /// <summary>
        /// Gets the Image attributes auto configured to a transparent color
        /// </summary>
        /// <param name="img"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static ImageAttributes GetTransparentAttributes(Bitmap img, int x, int y)
        {
            // An invalid point gives Color.Empty as the key colour.
            return (GetTransparentAttributes(GetTransparentColor(img, x, y)));
        }

        /// <summary>
        /// Gets the Image attributes auto configured to a transparent color
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static ImageAttributes GetTransparentAttributes(Bitmap img)
        {
            return (GetTransparentAttributes(img, 0, 0));
        }
    }
}
