/*
 * Carries the IObject that a minimize notification applies to, fixed at construction. EVENT_ID is
 * the constant string that names the notification.
 */
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 对象状态通知
    /// </summary>
    public class ObjectMinimizeEventArgs : EventArgs
    {
        /// <summary>
        /// 要执行的对象
        /// </summary>
        public IObject Object { get; private set; }
        /// <summary>
        /// 对象状态通知
        /// </summary>
        public ObjectMinimizeEventArgs(IObject obj)
        {
            Object = obj;
        }

        public const string EVENT_ID = "7BEDB095-CE29-4B53-83F2-232552716998";
    }
}
