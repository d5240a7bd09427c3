/*
 * Carries the path of an e-book resource to open, fixed at construction. EVENT_ID is the constant
 * string that names this notification.
 */
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 打开电子书通知
    /// </summary>
    public class OpenEbookEventArgs : EventArgs
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        public string ResPath { get; private set; }
        /// <summary>
        /// 打开电子书通知
        /// </summary>
        public OpenEbookEventArgs(string resPath)
        {
            ResPath = resPath;
        }

        public const string EVENT_ID = "05f57157-59b1-4379-a66a-103gdaaggfa3cf89";
    }
}
