/*
 * Carries the path of an e-book resource to reopen, fixed at construction. EVENT_ID is the
 * constant string that names this notification.
 */
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 重新打开电子书通知
    /// </summary>
    public class ReloadEbookEventArgs : EventArgs
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        public string ResPath { get; private set; }
        /// <summary>
        /// 重新打开电子书通知
        /// </summary>
        public ReloadEbookEventArgs(string resPath)
        {
            ResPath = resPath;
        }

        public const string EVENT_ID = "05f57157-59b1-4379-a66a-103fssdfa3cf89";
    }
}
