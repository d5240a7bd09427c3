namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 内容背景接口
    /// </summary>
    public interface IEbCover
    {
        /// <summary>
        /// ID
        /// </summary>
        string Id { set; get; }
        /// <summary>
        /// URL
        /// </summary>
        string Url { set; get; }
        /// <summary>
        /// 所用图片在原图的宽度
        /// </summary>
        int Width { set; get; }
        /// <summary>
        /// 所用图片在原图的高度
        /// </summary>
        int Height { set; get; }
        /// <summary>
        /// 缩略图
        /// </summary>
        string UrlThumb { set; get; }
        /// <summary>
        /// 已缓存的图片的路径
        /// </summary>
        string ImagePath { set; get; }
    }
}
