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
    /// Downloads the students' pictures ahead, in the background, and keeps them by URL.
    /// </summary>
    public class ImageCacheManager
    {
        private static readonly object m_Locker = new object();
        private static ImageCacheManager m_Instance;
        private readonly ConcurrentDictionary<string, ImageSource> m_Images = new ConcurrentDictionary<string, ImageSource>();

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
                            var image = new BitmapImage();
                            image.BeginInit();
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.StreamSource = new MemoryStream(client.DownloadData(url));
                            image.EndInit();
                            image.Freeze();
                            m_Images[url] = image;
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
            ImageSource image;
            return url != null && m_Images.TryGetValue(url, out image) ? image : null;
        }
    }
}
