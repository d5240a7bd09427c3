/*
 * Carries a media control and its DoStatus for a media playback notification. Both are set only by
 * the constructor, which takes the status first and the control second. EVENT_ID names the
 * notification.
 */
using GalvaTor.Common.IPlug.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 媒体播放事件
    /// </summary>
    public class MediaPlayEventArgs : EventArgs
    {
        /// <summary>
        /// 播放的控件
        /// </summary>
        public FrameworkElement Control { get; private set; }
        /// <summary>
        ///执行状态 
        /// </summary>
        public DoStatus DoStatus { get; private set; }
        /// <summary>
        /// 媒体播放事件
        /// </summary>
        /// <param name="control"></param>
        public MediaPlayEventArgs(DoStatus status, FrameworkElement control)
        {
            DoStatus = status;
            Control = control;
        }

        public const string EVENT_ID = "f78bbbc7-e78f-4790-8de6-9be4c2ad9021";
    }
}
