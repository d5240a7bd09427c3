/*
 * Holds the position, size, rotation and permission flags of an object that can be dragged, scaled
 * and rotated on screen. Each permission flag and minimum size is a virtual getter over a
 * protected field, so a subclass can either assign the field or override the getter. Width, Height
 * and Angle raise PropertyChanged on every set so that bound views refresh. Top, Left, CenterPoint
 * and CanSelected are plain auto-properties that raise no notification.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.ComponentModel;
using System.Windows;

namespace GalvaTor.Common.IPlug.Bases
{
    /// <summary>
    /// Base type for draggable objects: it implements IObjectDraggable for the manipulation flags
    /// and INotifyPropertyChanged for the size and angle properties.
    /// </summary>
    public class DraggableBase : IObjectDraggable, INotifyPropertyChanged
    {
        /// <summary>
        /// 是否能够缩放
        /// </summary>
        public virtual bool CanScale
        {
            get { return m_CanScale; }
        }

        /// <summary>
        /// 是否能够旋转
        /// </summary>
        public virtual bool CanRotate
        {
            get { return m_CanRotate; }
        }

        /// <summary>
        /// 是否能够拖动
        /// </summary>
        public virtual bool CanDrag
        {
            get { return m_CanDrag; }
        }

        /// <summary>
        /// 是否能够几何缩放
        /// </summary>
        public virtual bool CanGeometricScale
        {
            get { return m_CanGeometricScale; }
        }

        /// <summary>
        /// 是否能够向左缩放
        /// </summary>
        public virtual bool CanScaleLeft
        {
            get { return m_CanScaleLeft; }
        }

        /// <summary>
        /// 是否能够向上缩放
        /// </summary>
        public virtual bool CanScaleTop
        {
            get { return m_CanScaleTop; }
        }

        /// <summary>
        /// 是否能够向右缩放
        /// </summary>
        public virtual bool CanScaleRight
        {
            get { return m_CanScaleRight; }
        }

        /// <summary>
        /// 是否能够向下缩放
        /// </summary>
        public virtual bool CanScaleBottom
        {
            get { return m_CanScaleBottom; }
        }

        /// <summary>
        /// 最小宽度
        /// </summary>
        public virtual double ScaleMinWidth
        {
            // The minimum is only reported here; this class itself does not stop Width from being
            // set below it.
            get { return m_ScaleMinWidth; }
        }

        /// <summary>
        /// 最小高度
        /// </summary>
        public virtual double ScaleMinHeight
        {
            get { return m_ScaleMinHeight; }
        }

        /// <summary>
        /// 上坐标
        /// </summary>
        public virtual double Top { get; set; } = 80;

        /// <summary>
        /// 左坐标
        /// </summary>
        public virtual double Left { get; set; } = 80;

        /// <summary>
        /// 宽度
        /// </summary>
        public virtual double Width
        {
            get { return m_Width; }
            set
            {
                // The setter has no equality check, so assigning the current value still raises
                // PropertyChanged.
                m_Width = value;

                // 通知属性值改变
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Width"));
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public virtual double Height
        {
            get { return m_Height; }
            set
            {
                m_Height = value;

                // 通知属性值改变
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Height"));
            }
        }

        /// <summary>
        /// 角度
        /// </summary>
        public virtual double Angle
        {
            get { return m_Angle; }
            set
            {
                // The angle is stored exactly as given, with no wrapping into a fixed range, so
                // setting 400 keeps 400.
                m_Angle = value;

                // 通知属性值改变
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Angle"));
            }
        }

        /// <summary>
        /// 中心点坐标
        /// </summary>
        public virtual Point CenterPoint { get; set; }



        /// <summary>
        /// Every capability starts enabled; a subclass turns one off by assigning false, for
        /// example in its constructor.
        /// </summary>
        protected bool m_CanScale = true;
        protected bool m_CanRotate = true;
        protected bool m_CanDrag = true;
        protected bool m_CanGeometricScale = true;
        protected bool m_CanScaleLeft = true;
        protected bool m_CanScaleTop = true;
        protected bool m_CanScaleRight = true;
        protected bool m_CanScaleBottom = true;
        protected double m_ScaleMinWidth = 5;
        protected double m_ScaleMinHeight = 5;
        /// <summary>
        /// NaN marks a size that has not been assigned yet, and any arithmetic with it stays NaN:
        /// for example, NaN minus 10 is still NaN.
        /// </summary>
        protected double m_Width = double.NaN;
        protected double m_Height = double.NaN;
        protected double m_Angle = 0;

        /// <summary>
        /// 是否能够选中
        /// </summary>
        public bool CanSelected { get; set; } = true;

        /// <summary>
        /// The event is null until someone subscribes, which is why the setters invoke it with the
        /// null-conditional operator.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
