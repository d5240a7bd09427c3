using Ebook.Infrastructure.Player;
using System.Collections.Generic;


namespace Ebook.Infrastructure.Communicator
{
    /// <summary>
    /// Callback side of IPlayerDataProvider.
    /// </summary>
    public interface IPlayerDataReceiver
    {
        /// <summary>
        /// 接收多页
        /// </summary>
        /// <param name="start">起始index</param>
        /// <param name="end">截止index</param>
        /// <param name="pages">页对象集合</param>
        void SetPages(int start, int end, List<IEbPage> pages);


        /// <summary>
        /// Signals that a resource request failed; no details are given.
        /// </summary>
        void GetResourceErr();
    }
}
