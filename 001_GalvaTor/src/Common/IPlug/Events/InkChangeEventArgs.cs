using GalvaTor.Common.IPlug.Interfaces.Object;
using System;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 墨迹改变通知
    /// </summary>
    public class InkChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 墨迹
        /// </summary>
        public IObjectInk ObjectInk { get; private set; }
        /// <summary>
        /// 调用该事件的应用程序标识Id
        /// </summary>
        public string AppToken { get; private set; }
        /// <summary>
        /// 墨迹笔迹改变
        /// </summary>
        /// <param name="ink">墨迹</param>
        /// <param name="appToken">调用该事件的应用程序标识Id</param>
        public InkChangeEventArgs(IObjectInk ink, string appToken)
        {
            // AppToken tells a handler which application raised the change, for example to skip
            // changes it raised itself.
            ObjectInk = ink;
            AppToken = appToken;
        }

        public const string EVENT_ID = "06FD5212-F932-45B7-9270-A83A102FFA14";
    }
}
