using System.Collections.Generic;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;

namespace Ebook.Player.Entitys
{
    /// <summary>
    /// 播放列表中的一段音频
    /// </summary>
    public class PlayListItem
    {
        /// <summary>
        /// 音频文件
        /// </summary>
        public IEbFile File { get; set; }

        /// <summary>
        /// 内容在本页播放列表中的序号
        /// </summary>
        public int ContentIndex { get; set; }

        /// <summary>
        /// 文件在链接中的序号
        /// </summary>
        public int FileIndex { get; set; }

        /// <summary>
        /// 链接在内容中的序号
        /// </summary>
        public int LinkIndex { get; set; }

        /// <summary>
        /// 所在的页（左页或右页）
        /// </summary>
        public PageType PageType { get; set; }

        /// <summary>
        /// 使用此音频的所有内容ID
        /// </summary>
        public List<string> ContentIds { get; } = new List<string>();

        /// <summary>
        /// 是否为本页最后一段音频
        /// </summary>
        public bool IsLast { get; set; }
    }
}
