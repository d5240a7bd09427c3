/*
 * Signals leaving full-screen e-book view. It carries no data, only the constant EVENT_ID that
 * names the notification.
 */
using System;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 退出全屏电子书
    /// </summary>
    public class ExitFullScreenEbookEventArgs : EventArgs
    {
        /// <summary>
        /// 退出全屏电子书
        /// </summary>
        public ExitFullScreenEbookEventArgs()
        {
        }

        public const string EVENT_ID = "2A09A45C-10B4-41AC-9E25-FBEFFC7E0A95";
    }
}
