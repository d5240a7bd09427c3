using GalvaTor.Common.IPlug.Enums;
using System;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 模式改变通知
    /// </summary>
    public class InkModeChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 墨迹模式
        /// </summary>
        public InkMode InkMode { get; private set; }
        /// <summary>
        /// 是否是同步数据
        /// </summary>
        public bool IsSynData { get; set; }
        /// <summary>
        /// 擦除笔宽
        /// </summary>
        public double EraserWidth { get; set; }
        /// <summary>
        /// 调用该事件的应用程序标识Id
        /// </summary>
        public string AppToken { get; private set; }
        /// <summary>
        /// 墨迹模式改变
        /// </summary>
        /// <param name="inkMode">墨迹模式</param>
        /// <param name="appToken">调用该事件的应用程序标识Id</param>
        public InkModeChangeEventArgs(InkMode inkMode, string appToken)
        {
            InkMode = inkMode;
            // IsSynData starts false and EraserWidth at 0; senders set them after construction.
            // Only the mode and token are read-only.
            IsSynData = false;
            AppToken = appToken;
        }

        public const string EVENT_ID = "37d998d5-2628-4723-9f41-e78fdb8243eb";
    }
}
