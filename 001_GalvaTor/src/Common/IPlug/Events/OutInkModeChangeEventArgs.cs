/*
 * Carries the InkMode of a mode change, fixed at construction. Unlike InkModeChangeEventArgs, it
 * has no app token, eraser width or sync flag.
 */
using GalvaTor.Common.IPlug.Enums;
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 模式改变通知
    /// </summary>
    public class OutInkModeChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 墨迹模式
        /// </summary>
        public InkMode InkMode { get; private set; }
        /// <summary>
        /// 模式改变通知
        /// </summary>
        /// <param name="inkMode">模式</param>
        public OutInkModeChangeEventArgs(InkMode inkMode)
        {
            InkMode = inkMode;
        }

        public const string EVENT_ID = "54FA4382-9F77-434D-AFA9-1094D869F9FD";
    }
}
