namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 内容文件接口
    /// </summary>
    public interface IEbFile
    {
        /// <summary>
        /// ./media/*.mp3 /*.png /*.json
        /// </summary>
        string Url { set; get; }
        /// <summary>
        /// 序列
        /// </summary>
        int Index { get; }
        /// <summary>
        /// 已缓存的音频文件路径
        /// </summary>
        string AudioPath { set; get; }
        /// <summary>
        /// 是否为最后一个文件
        /// </summary>
        bool IsLast { get; }
    }
}
