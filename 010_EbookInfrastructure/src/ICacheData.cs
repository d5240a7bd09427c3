namespace Ebook.Infrastructure
{
    /// <summary>
    /// 缓存数据接口
    /// </summary>
    public interface ICacheData
    {
        /// <summary>
        /// 处理次数
        /// </summary>
        int DealCount { set; get; }
        /// <summary>
        /// 是否可以继续处理
        /// </summary>
        bool CanDeal { get; }
    }
}
