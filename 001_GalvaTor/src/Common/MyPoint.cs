using System.Runtime.InteropServices;

namespace GalvaTor.Common
{
    /// <summary>
    /// The mouse position on the screen, in pixels (user32).
    /// </summary>
    public static class MyPoint
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT pt);
    }
}
