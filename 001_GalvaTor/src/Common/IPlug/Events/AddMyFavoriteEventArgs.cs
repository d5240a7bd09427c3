/*
 * Carries the path of a resource to add to favorites, fixed at construction. EVENT_ID is the
 * constant string that names this notification.
 */
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 添加我的收藏通知
    /// </summary>
    public class AddMyFavoriteEventArgs : EventArgs
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        public string ResPath { get; private set; }
        /// <summary>
        /// 添加我的收藏通知
        /// </summary>
        public AddMyFavoriteEventArgs(string resPath)
        {
            ResPath = resPath;
        }

        public const string EVENT_ID = "05f55654-59b1-4379-a66a-1affasdfa3cf89";
    }
}
