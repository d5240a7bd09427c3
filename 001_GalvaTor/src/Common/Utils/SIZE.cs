using System.Runtime.InteropServices;

namespace GalvaTor.Common.Utils
{
    /// <summary>
    /// Sequential layout keeps cx before cy, the order of the Win32 SIZE struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
        /// <summary>
        /// 宽
        /// </summary>
        public int cx;

        /// <summary>
        /// 高
        /// </summary>
        public int cy;
    }
}
