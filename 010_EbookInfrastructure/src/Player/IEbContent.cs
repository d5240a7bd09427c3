using Newtonsoft.Json.Linq;
using System.Collections.Generic;


namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 区域内容接口
    /// </summary>
    public interface IEbContent
    {
        /// <summary>
        /// 内容ID
        /// </summary>
        string Id { set; get; }
        /// <summary>
        /// 父对象
        /// </summary>
        List<IEbLink> Link { set; get; }
        /// <summary>
        /// 属性
        /// </summary>
        JObject Props { set; get; }
        /// <summary>
        /// 引用内容标识
        /// </summary>
        List<string> Refer { set; get; }
        /// <summary>
        /// 内容区域位置及形状
        /// </summary>
        IEbRegion Region { set; get; }
        /// <summary>
        /// 类型（如：Audio，Hotspot等）
        /// </summary>
        string Type { set; get; }
        /// <summary>
        /// 是否被指向
        /// </summary>
        bool HasRefer { get; }
        /// <summary>
        /// 获取被指向的内容
        /// </summary>
        IEbContent ReferContent { get; }
        /// <summary>
        /// 当前正在播放的音频序列
        /// </summary>
        int PlayingVol { set; get; }
        /// <summary>
        /// 拥有的页
        /// </summary>
        IEbPage OnwerPage { get; }
    }
}
