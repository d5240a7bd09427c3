using GalvaTor.Common.IPlug.Entitys;
using System.ComponentModel;

namespace GalvaTor.Common.IPlug.Interfaces
{
    /// <summary>
    /// 页面信息接口
    /// </summary>
    public interface IPageInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 信息
        /// </summary>
        IInfo Info { get; }
        /// <summary>
        /// 页面编号
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// 页面宽度
        /// </summary>
        double Width { get; set; }
        /// <summary>
        /// 页面高度
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// 页面背景
        /// </summary>
        BackgroundEntity BackgroundData { get; set; }
        /// <summary>
        /// 应用Token
        /// </summary>
        string AppToken { get; set; }
    }
}
