namespace Ebook.Infrastructure
{
    /// <summary>
    /// 章接口
    /// </summary>
    public interface IEbChapterPage
    {
        /// <summary>
        /// 章ID
        /// </summary>
        string Id { set; get; }
        /// <summary>
        /// 章起始页码
        /// </summary>
        int Start { set; get; }
        /// <summary>
        /// 章截止页码
        /// </summary>
        int End { set; get; }
        /// <summary>
        /// 章名
        /// </summary>
        string Name { set; get; }
        /// <summary>
        /// 章父ID
        /// </summary>
        string Pid { set; get; }
        /// <summary>
        /// 章层级
        /// </summary>
        int Level { set; get; }
        /// <summary>
        /// 排序
        /// </summary>
        int? Sort { set; get; }
    }
}
