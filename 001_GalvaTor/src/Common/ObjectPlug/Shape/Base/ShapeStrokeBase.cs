/*
 * Base stored shape stroke. It keeps its owner and, in the constructor and whenever a subclass
 * calls CreateBrush, builds an outline pen from the border color and stroke width and a fill brush
 * from the fill color at the ink info's opacity.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Shape.Base
{
    using Pen = System.Windows.Media.Pen;

    public class ShapeStrokeBase : StrokeBase
    {
        /// <summary>
        /// 墨迹对象
        /// </summary>
        protected IObjectInk m_ObjectInk;
        /// <summary>
        /// 背景画刷
        /// </summary>
        protected Brush m_Brush;
        /// <summary>
        /// 背景画笔
        /// </summary>
        protected Pen m_Pen;

        public ShapeStrokeBase(StylusPointCollection stylusPoints,IObjectInk @object) : base(stylusPoints, @object)
        {
            m_ObjectInk = @object;
            // Needs the owner's InkInfo to be set already, or construction throws.
            CreateBrush();
        }

        protected void CreateBrush()
        {
            //内部边框用来渲染
            Brush brush = new SolidColorBrush(m_ObjectInk.InkInfo.BoderColor);
            m_Pen = new Pen(brush, m_ObjectInk.InkInfo.StrokeWidth);
            m_Brush = new SolidColorBrush(m_ObjectInk.InkInfo.FillColor) { Opacity = m_ObjectInk.InkInfo.Opacity };
        }
    }
}
