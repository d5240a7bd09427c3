/*
 * Carries the FrameworkElement involved in a focus change, set once by the constructor, plus the
 * constant EVENT_ID that names the notification.
 */
using System;
using System.Windows;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 焦点切换
    /// </summary>
    public class FocusChangeEventArgs : EventArgs
    {
        public FrameworkElement Ele { get; private set; }

        public FocusChangeEventArgs(FrameworkElement ele)
        {
            Ele = ele;
        }

        public const string EVENT_ID = "D1FB3278-7567-4219-BBDA-D2AD21AA4883";
    }
}
