using System.Collections.Generic;


namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 内容形状接口
    /// </summary>
    public interface IEbRegion
    {
        /// <summary>
        /// 形状的类型
        /// </summary>
        string Type { set; get; }
        /// <summary>
        /// 在控件层级关系中的位置
        /// </summary>
        int Seq { set; get; }
        /// <summary>
        /// 定义形状 （省略点参数即认定为该形状为矩形）
        /// </summary>
        List<double> Space { set; get; }
    }
}
