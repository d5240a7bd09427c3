using Ebook.Infrastructure.Player;
using System.Collections.Generic;


namespace Ebook.Infrastructure.Communicator
{
    /// <summary>
    /// Requests pages and their resources; the async overloads return nothing, so results must come
    /// back some other way.
    /// </summary>
    public interface IPlayerDataProvider
    {
        /// <summary>
        /// 获取多页
        /// </summary>
        /// <param name="start">起始索引</param>
        /// <param name="end">截止索引</param>
        void GetPages(int start, int end);

        /// <summary>
        /// 获取多页资源（异步）
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="onwerPages"></param>
        void GetResource(
            int start, int end, List<IEbPage> onwerPages);

        /// <summary>
        /// 获取单页（异步）
        /// </summary>
        /// <param name="index"></param>
        /// <param name="onwerPage"></param>
        /// <param name="onwerContent"></param>
        void GetResource(int index, IEbPage onwerPage, IEbContent onwerContent);

        /// <summary>
        /// 获取多页资源（同步）
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="onwerPages"></param>
        void GetResourceBySyn(int start, int end, List<IEbPage> onwerPages);

        /// <summary>
        /// 获取单页资源（同步）
        /// </summary>
        /// <param name="index"></param>
        /// <param name="onwerPage"></param>
        /// <param name="onwerContent"></param>
        void GetResourceBySyn(int index, IEbPage onwerPage, IEbContent onwerContent);


        /// <summary>
        /// 获取多页封面图片（同步）
        /// </summary>
        void GetImageResource(int start, int end, List<IEbPage> onwerPages);

        /// <summary>
        /// 生成缓存数据
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="onwerPages"></param>
        void CreateCacheResource(int start, int end, List<IEbPage> onwerPages);


    }
}
