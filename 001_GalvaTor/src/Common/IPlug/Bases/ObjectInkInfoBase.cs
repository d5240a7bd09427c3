/*
 * Gives overridable defaults for an ink object's info: its stylus points, border and fill colors,
 * stroke width, opacity and image. CanEraserPoint has no setter and stays true unless a subclass
 * changes m_CanEraserPoint.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.IPlug.Bases
{
    /// <summary>
    /// 墨迹对象Info基类
    /// </summary>
    public class ObjectInkInfoBase : IObjectInkInfo
    {
        public virtual StylusPointCollection StylusPointCollection { get; set; }
        public virtual bool CanEraserPoint { get { return m_CanEraserPoint; } }
        public virtual Color BoderColor { get; set; }
        public virtual Color FillColor { get; set; }
        public virtual double StrokeWidth { get; set; }
        public virtual double Opacity { get; set; }
        public virtual ImageSource ImageSource { get; set; }
        protected bool m_CanEraserPoint = true;
    }
}
