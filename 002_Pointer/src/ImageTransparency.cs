/*
 * Makes a copy of an image with its alpha scaled by a given factor, using a colour matrix applied
 * while redrawing it.
 */
namespace Pointer
{
    using System.Drawing;
    using System.Drawing.Imaging;

    internal class ImageTransparency
    {
        /// <summary>
        /// Matrix33 multiplies each pixel's alpha: 0.5 halves it and 1 keeps it. The input is not
        /// disposed, and the caller owns the returned bitmap.
        /// </summary>
        public static Bitmap ChangeOpacity(Image img, float opacityvalue)
        {
            Bitmap image = new Bitmap(img.Width, img.Height);
            Graphics graphics = Graphics.FromImage(image);
            ColorMatrix newColorMatrix = new ColorMatrix {
                Matrix33 = opacityvalue
            };
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            graphics.DrawImage(img, new Rectangle(0, 0, image.Width, image.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
            graphics.Dispose();
            imageAttributes.Dispose();
            return image;
        }
    }
}
