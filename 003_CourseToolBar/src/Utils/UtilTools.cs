using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CourseToolBar.Utils
{
    /// <summary>
    /// Win32 calls, process helpers and image conversions the toolbar's windows share.
    /// </summary>
    public static class UtilTools
    {
        public const int WM_SYSCOMMAND = 0x112;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool IsZoomed(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Windows 7 is version 6.1.
        /// </summary>
        public static bool IsOrUpWin7()
        {
            Version v = Environment.OSVersion.Version;
            return Environment.OSVersion.Platform == PlatformID.Win32NT && (v.Major > 6 || (v.Major == 6 && v.Minor >= 1));
        }

        /// <summary>
        /// Kills the children first (found through WMI by parent id), then the process itself.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
                    }
                }
            }
            catch (Exception)
            {
            }
            try
            {
                Process.GetProcessById(pid).Kill();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Minimises every window, as the shell's "show desktop" does.
        /// </summary>
        public static void ReturnToDesk()
        {
            // 419 is the tray's "minimise all" command.
            SendMessage(FindWindow("Shell_TrayWnd", null), 0x111, (IntPtr)419, IntPtr.Zero);
        }

        /// <summary>
        /// Brings a window forward, restoring it first when it is minimised.
        /// </summary>
        public static void ActivateWindow(IntPtr hWnd)
        {
            ShowWindow(hWnd, 9);
            SetForegroundWindow(hWnd);
        }

        public static ImageSource BitmapToImageSource(this Bitmap bitmap)
        {
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// A cursor that shows the element as it looks on screen, hot spot in the middle.
        /// </summary>
        public static Cursor CreateCursor(UIElement element)
        {
            element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
            int width = Math.Max(1, (int)element.DesiredSize.Width);
            int height = Math.Max(1, (int)element.DesiredSize.Height);
            using (var bmp = GalvaTor.Common.ImageHelper.UiToBitmap(element, width, height))
            {
                // An icon made from the bitmap becomes a cursor with the hot spot at its centre.
                var icon = System.Drawing.Icon.FromHandle(bmp.GetHicon());
                var cursorStream = new MemoryStream();
                icon.Save(cursorStream);
                byte[] bytes = cursorStream.ToArray();
                bytes[2] = 2; // type: cursor
                bytes[10] = (byte)(width / 2);
                bytes[12] = (byte)(height / 2);
                return new Cursor(new MemoryStream(bytes));
            }
        }
    }
}
