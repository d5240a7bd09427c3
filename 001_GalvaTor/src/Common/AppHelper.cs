using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace GalvaTor.Common
{
    public static class AppHelper
    {
        /// <summary>
        /// Loads an image file whole into memory, so the file stays free; null when it is missing
        /// or no image.
        /// </summary>
        public static BitmapImage GetBitmapImage(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            try
            {
                var image = new BitmapImage();
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
