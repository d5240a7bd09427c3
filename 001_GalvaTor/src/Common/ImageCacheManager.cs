using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GalvaTor.Common
{
    /// <summary>
    /// Downloads the students' pictures ahead, in the background, and keeps them by URL; the
    /// image is made from the kept bytes when it is asked for.
    /// </summary>
    public class ImageCacheManager
    {
        private static readonly object m_Locker = new object();
        private static ImageCacheManager m_Instance;
        private readonly ConcurrentDictionary<string, byte[]> m_Images = new ConcurrentDictionary<string, byte[]>();

        public static ImageCacheManager Instance
        {
            get
            {
                lock (m_Locker)
                {
                    return m_Instance ?? (m_Instance = new ImageCacheManager());
                }
            }
        }

        private ImageCacheManager()
        {
        }

        /// <summary>
        /// Starts downloading the URLs not cached yet; a picture that fails stays out.
        /// </summary>
        public void Enqueue(List<string> urls)
        {
            var todo = urls.FindAll(u => !string.IsNullOrEmpty(u) && !m_Images.ContainsKey(u));
            Task.Run(() =>
            {
                using (var client = new WebClient())
                {
                    foreach (var url in todo)
                    {
                        try
                        {
                            m_Images[url] = client.DownloadData(url);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Null while the picture is not cached.
        /// </summary>
        public ImageSource GetCacheImageByURL(string url)
        {
            byte[] data;
            if (url == null || !m_Images.TryGetValue(url, out data))
            {
                return null;
            }
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(data);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                // The download was no picture.
                return null;
            }
        }
    }
}
