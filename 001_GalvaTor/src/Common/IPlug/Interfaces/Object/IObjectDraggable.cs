using System.Windows;
using System.ComponentModel;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 图形可拖动操作接口
    /// </summary>
    public interface IObjectDraggable : INotifyPropertyChanged
    {
        /// <summary>
        /// 是否允许进行缩放操作
        /// </summary>
        bool CanScale { get; }

        /// <summary>
        /// 是否允许进行旋转操作
        /// </summary>
        bool CanRotate { get; }

        /// <summary>
        /// 是否允许进行拖动
        /// </summary>
        bool CanDrag { get; }

        /// <summary>
        /// 是否允许几何缩放
        /// </summary>
        bool CanGeometricScale { get; }

        /// <summary>
        /// 是否允许左边缩放
        /// </summary>
        bool CanScaleLeft { get; }

        /// <summary>
        /// 是否允许上边缩放
        /// </summary>
        bool CanScaleTop { get; }

        /// <summary>
        /// 是否允许右边缩放
        /// </summary>
        bool CanScaleRight { get; }

        /// <summary>
        /// 是否允许底部缩放
        /// </summary>
        bool CanScaleBottom { get; }

        /// <summary>
        /// 缩放后最小图形宽度
        /// </summary>
        double ScaleMinWidth { get; }

        /// <summary>
        /// 缩放后最小图形高度
        /// </summary>
        double ScaleMinHeight { get; }

        /// <summary>
        /// 图形顶部
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// 图形左边
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// 图形宽度
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// 图形高度
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// 图形角度
        /// </summary>
        double Angle { get; set; }

        /// <summary>
        /// 图形中心点
        /// </summary>
        Point CenterPoint { get; set; }

        /// <summary>
        /// Unlike the read-only Can flags above, this flag is settable, so selection can be
        /// switched on or off at run time. Top, Left, Width, Height, Angle and CenterPoint are also
        /// settable, and INotifyPropertyChanged lets bindings follow them.
        /// </summary>
        bool CanSelected { get; set; }
    }
}
