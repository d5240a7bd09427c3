using System;
using System.Runtime.InteropServices;

namespace GalvaTor.Common
{
    /// <summary>
    /// The colour of one screen pixel (gdi32).
    /// </summary>
    public static class ScreenColor
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("gdi32.dll")]
        private static extern uint GetPixel(IntPtr hdc, int x, int y);

        public static System.Drawing.Color GetPixelColor(int x, int y)
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            uint pixel = GetPixel(hdc, x, y);
            ReleaseDC(IntPtr.Zero, hdc);
            // COLORREF is 0x00BBGGRR.
            return System.Drawing.Color.FromArgb((int)(pixel & 0xFF), (int)(pixel >> 8) & 0xFF, (int)(pixel >> 16) & 0xFF);
        }
    }
}
