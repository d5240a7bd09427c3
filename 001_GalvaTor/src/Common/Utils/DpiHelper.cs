/*
 * Reads screen sizes from the GDI device context of the whole screen and turns them into scale
 * ratios. Each property opens a fresh device context with GetDC, queries GetDeviceCaps and
 * releases it, so nothing is cached. The Scal properties call those properties again on every
 * read. ScalXX and ScalYY compare the size this class treats as the real resolution with the size
 * WPF reports; ScalX and ScalY compare it with the HORZRES/VERTRES size.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Point = System.Windows.Point;

namespace GalvaTor.Common.Utils {
    internal class DpiHelper {
        // Pinvoke.net definitions
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr ptr);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll")]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);


        // GetDeviceCaps constanst
        private const int HORZRES = 8;
        private const int VERTRES = 10;

        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        /// <summary>
        /// These two indexes are what RealResolutionWidth, RealResolutionHeight and PhysicalArea
        /// read as the real screen size.
        /// </summary>
        private const int DESKTOPVERTRES = 117;
        private const int DESKTOPHORZRES = 118;


        public static double ScalXX {
            // Example: a real width of 3840 against a PrimaryScreenWidth of 1920 gives 2.0.
            get { return RealResolutionWidth / SystemParameters.PrimaryScreenWidth; }
        }

        public static double ScalYY {
            get { return RealResolutionHeight / SystemParameters.PrimaryScreenHeight; }
        }

        public static double ScalX {
            // Example: a real width of 2560 against a HORZRES of 1280 gives 2.0; when both report
            // the same size, the ratio is 1.
            get { return RealResolutionWidth / WorkingArea.Width; }
        }

        public static double ScalY {
            get { return RealResolutionHeight / WorkingArea.Height; }
        }

        /// <summary>
        ///     获取主显示器的真实分辨率宽度
        /// </summary>
        public static int RealResolutionWidth {
            get {
                //屏幕设备上下文
                IntPtr hdc = GetDC(IntPtr.Zero);
                //获取真实宽度
                int realResolutionWidth = GetDeviceCaps(hdc, DESKTOPHORZRES);
                // ReleaseDC gets the same null window handle that was passed to GetDC, pairing
                // each acquired context with one release.
                ReleaseDC(IntPtr.Zero, hdc);

                return realResolutionWidth;
            }
        }

        /// <summary>
        ///     获取主显示器的真实分辨率高度
        /// </summary>
        public static int RealResolutionHeight {
            get {
                //屏幕设备上下文
                IntPtr hdc = GetDC(IntPtr.Zero);
                //获取真实高度
                int realResolutionheight = GetDeviceCaps(hdc, DESKTOPVERTRES);
                ReleaseDC(IntPtr.Zero, hdc);
                return realResolutionheight;
            }
        }

        /// <summary>
        ///     获取主显示器的物理分辨率
        /// </summary>
        public static Size PhysicalArea {
            get {
                //屏幕设备上下文
                IntPtr hdc = GetDC(IntPtr.Zero);

                Size physicalArea = new Size {
                    //获取真实宽度
                    Width = GetDeviceCaps(hdc, DESKTOPHORZRES),
                    //获取真实高度
                    Height = GetDeviceCaps(hdc, DESKTOPVERTRES)
                };
                ReleaseDC(IntPtr.Zero, hdc);

                return physicalArea;
            }
        }

        public static Size WorkingArea {
            // Despite its name, this is the full HORZRES/VERTRES screen size, not the area left
            // after the taskbar.
            get {
                //屏幕设备上下文
                IntPtr hdc = GetDC(IntPtr.Zero);

                Size workingArea = new Size {
                    //获取宽度
                    Width = GetDeviceCaps(hdc, HORZRES),
                    //获取高度
                    Height = GetDeviceCaps(hdc, VERTRES)
                };


                ReleaseDC(IntPtr.Zero, hdc);

                return workingArea;
            }
        }
    }
}
