using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GalvaTor.Common
{
    /// <summary>
    /// Bitmaps of WPF elements and of parts of the screen.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Renders element at 96 dpi into a width x height bitmap.
        /// </summary>
        public static Bitmap UiToBitmap(UIElement element, int width, int height)
        {
            var target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            target.Render(element);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(target));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return new Bitmap(new MemoryStream(stream.ToArray()));
            }
        }

        /// <summary>
        /// The part of bitmap inside rect (pixels), as a new bitmap.
        /// </summary>
        public static Bitmap ClipBitmap(Bitmap bitmap, Rect rect)
        {
            var area = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            area.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap.Clone(area, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// top drawn over background, both from the top left corner, into a new bitmap.
        /// </summary>
        public static Bitmap MergeBitmap(Bitmap background, Bitmap top)
        {
            var result = new Bitmap(background.Width, background.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(result))
            {
                g.DrawImage(background, 0, 0, background.Width, background.Height);
                g.DrawImage(top, 0, 0, top.Width, top.Height);
            }
            return result;
        }
    }
}
