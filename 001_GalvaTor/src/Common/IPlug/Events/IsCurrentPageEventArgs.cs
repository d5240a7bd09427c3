/*
 * Asks whether the given page is the current one. IsCurrentPage starts true and has a public
 * setter, so code that receives the notification can set it to false as its answer.
 */
using GalvaTor.Common.IPlug.Interfaces;
using System;

namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 当前页判断
    /// </summary>
    public class IsCurrentPageEventArgs : EventArgs
    {
        /// <summary>
        /// 是否是当前页
        /// </summary>
        public bool IsCurrentPage { get; set; } = true;
        /// <summary>
        /// 当前页判断
        /// </summary>
        public IsCurrentPageEventArgs(IPage page)
        {
            Page = page;
        }

        /// <summary>
        /// 判定页面
        /// </summary>
        public IPage Page { get; private set; }


        public const string EVENT_ID = "34E568ED-29BA-4A83-B6A1-6C994118EFC8";
    }
}
