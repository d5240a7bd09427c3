/*
 * Announces a mode switch as a single flag, IsMainMode, fixed at construction. EVENT_ID is the
 * constant string that names the notification.
 */
using GalvaTor.Common.IPlug.Enums;
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 模式改变通知
    /// </summary>
    public class ModeChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 模式
        /// </summary>
        public bool IsMainMode { get; private set; }
        /// <summary>
        /// 模式改变通知
        /// </summary>
        /// <param name="isMainMode">模式</param>
        public ModeChangeEventArgs(bool isMainMode)
        {
            IsMainMode = isMainMode;
        }

        public const string EVENT_ID = "0057DDB8-3383-47C1-B70D-D952437E4693";
    }
}
