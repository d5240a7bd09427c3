using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 笔迹信息
    /// </summary>
    public interface IObjectInkInfo
    {
        /// <summary>
        /// 笔迹点
        /// </summary>
        StylusPointCollection StylusPointCollection { get; set; }

        /// <summary>
        /// 是否可以点橡皮
        /// </summary>
        bool CanEraserPoint { get; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        Color BoderColor { get; set; }

        /// <summary>
        /// 填充颜色
        /// </summary>
        Color FillColor { get; set; }

        /// <summary>
        /// 笔迹宽度
        /// </summary>
        double StrokeWidth { get; set; }

        /// <summary>
        /// 透明度
        /// </summary>
        double Opacity { get; set; }

        /// <summary>
        /// 图片数据
        /// </summary>
        ImageSource ImageSource { get; set; }
    }
}
