/*
 * Draws a straight line from the anchor PreviousPoint to the collected stylus points through
 * DrawCore.DrawLine.
 */
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Input;
using System.Windows.Media;
using SWM = System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.Shape.Line
{
    class LineRender : ShapeRendererBase
    {
        public LineRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, SWM.Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            // The brush is built from the border color and the stroke width is passed explicitly,
            // rather than relying on m_Brush.
            MyInkData data = new MyInkData
            {
                InkBrush = new SolidColorBrush(m_IInkInfo.BoderColor),
                InkPen = m_Pen,
                StrokeWidth = m_IInkInfo.StrokeWidth
            };

            DrawCore.DrawLine(PreviousPoint, data, drawingContext, m_StylusPoints, ref m_BoundsRect);
        }
    }
}
