/*
 * Wraps a WPF KeyEventArgs as a hot key notification. BrushWindow passes EVENT_ID and a new
 * instance to the event pool on each key press.
 */
using System;
using System.Windows.Input;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 快捷键
    /// </summary>
    public class HotKeyEventArgs : EventArgs
    {
        public KeyEventArgs KeyEventArgs { get; private set; }
        /// <summary>
        /// 快捷键
        /// </summary>
        /// <param name="keyEvent"></param>
        public HotKeyEventArgs(KeyEventArgs keyEvent)
        {
            KeyEventArgs = keyEvent;
        }

        public const string EVENT_ID = "154ff693-eda6-4e9f-8b82-56b973fbfc03";
    }
}
