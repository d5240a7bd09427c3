/*
 * Hosts an image in a WPF user control. The Source setter stores the new value, then shows it
 * either through WpfAnimatedGif's animated source or through the plain Image source. A private
 * helper turns a BitmapSource into a System.Drawing bitmap. The three controller events are
 * declared here but never raised in this code.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drawing = System.Drawing;
using System.Runtime.InteropServices;
using WpfAnimatedGif;

namespace GalvaTor.Common.ObjectPlug.ImageEditor
{
    /// <summary>
    /// UCImageContainer.xaml 的交互逻辑
    /// </summary>
    public partial class UCImageContainer : UserControl
    {
        Point _location;
        ImageSource _source;

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        public event Action HideContollerEvent;
        public event Action ShowContollerEvent;
        public event Action<string> RefreshContollerEvent;
        public UCImageContainer()
        {
            InitializeComponent();
        }

        #region ImageSourceToBitmap

        /// <summary>
        /// Encodes the source as a single BMP frame into memory and loads it with GDI+. The source
        /// must be a BitmapSource, or the cast throws. The temporary bitmap is copied into a new
        /// Bitmap before the stream closes, because GDI+ needs a stream-loaded bitmap's stream to
        /// stay open.
        /// </summary>
        private Drawing.Bitmap ImageSourceToBitmap(ImageSource source)
        {
            MemoryStream ms = new MemoryStream();
            var encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)source));
            encoder.Save(ms);
            Drawing.Bitmap bitmap;
            using (Drawing.Bitmap temp = new Drawing.Bitmap(ms))
            {
                bitmap = new Drawing.Bitmap(temp);
            }
            ms.Close();
            return bitmap;
        }

        #endregion

        #region 属性

        public ImageSource Source
        {
            get { return _source; }
            set
            {
                // Any exception from either branch is caught and dropped, so _source holds the new
                // value even when the display was not updated.
                try
                {
                    _source = value;
                    // A source whose string form contains ".gif" (for example, one loaded from
                    // "a.gif") is animated. Every other source, including null, goes straight to
                    // ImageSrc.Source.
                    if (_source != null && _source.ToString().Contains(".gif"))
                    {
                        ImageBehavior.SetAnimatedSource(ImageSrc, _source);
                    }
                    else
                    {
                        ImageSrc.Source = _source;
                    }

                }
                catch (Exception e)
                {

                }
            }
        }

        public string FillPath { get; set; }

        #endregion

    }
}
