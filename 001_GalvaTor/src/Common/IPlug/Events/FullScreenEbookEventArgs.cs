/*
 * Signals entering full-screen e-book view. It carries no data besides the constant EVENT_ID that
 * names it.
 */
using System;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 全屏电子书
    /// </summary>
    public class FullScreenEbookEventArgs : EventArgs
    {
        /// <summary>
        /// 全屏电子书
        /// </summary>
        public FullScreenEbookEventArgs()
        {
        }

        public const string EVENT_ID = "0AD35268-CA6E-42C1-A8F2-0F9EAC1679AE";
    }
}
