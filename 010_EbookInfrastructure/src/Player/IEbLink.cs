using System.Collections.Generic;


namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 内容父对象接口
    /// </summary>
    public interface IEbLink
    {
        /// <summary>
        /// 执行行为类型（如：autoplay，show，click）
        /// </summary>
        string Type { set; get; }
        /// <summary>
        /// 行为发生后 要实现的效果列表
        /// </summary>
        List<IEbFile> Files { set; get; }
        /// <summary>
        /// 序列
        /// </summary>
        int Index { set; get; }
    }

}
