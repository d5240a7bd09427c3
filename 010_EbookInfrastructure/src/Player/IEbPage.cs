using Ebook.Infrastructure.Player.Entity;
using System.Collections.Generic;


namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 页接口
    /// </summary>
    public interface IEbPage
    {
        /// <summary>
        /// 页对象唯一标识
        /// </summary>
        string Id { set; get; }
        /// <summary>
        /// 页面背景对象
        /// </summary>
        IEbCover Cover { set; get; }
        /// <summary>
        /// Raw numeric list; its meaning is not stated here.
        /// </summary>
        List<int> Origin { set; get; }
        /// <summary>
        /// 页码
        /// </summary>
        int Pageno { set; get; }
        /// <summary>
        /// 当前页包含的内容
        /// </summary>
        List<IEbContent> Content { set; get; }
        /// <summary>
        /// 当前页包含的内容序列的最小值
        /// </summary>
        int MinContentSeq { set; get; }
        /// <summary>
        /// 当前页包含的内容序列的最大值
        /// </summary>
        int MaxContentSeq { set; get; }
        /// <summary>
        /// 当前页在列表中的对象
        /// </summary>
        int Index { get; }
        /// <summary>
        /// 页的类型
        /// </summary>
        PageType PageType { get; set; }
    }
}
