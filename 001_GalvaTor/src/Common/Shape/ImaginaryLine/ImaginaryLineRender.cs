/*
 * Draws a dashed-style "imaginary" line from the anchor PreviousPoint to the collected stylus
 * points through DrawCore.DrawImaginaryLine, rebuilding the pen first so current ink settings
 * apply.
 */
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Input;
using System.Windows.Media;
using SWM = System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.Shape.ImaginaryLine
{
    class ImaginaryLineRender : ShapeRendererBase
    {
        public ImaginaryLineRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, SWM.Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            // Unlike the filled shapes, the brush is a new solid brush in the border color rather
            // than m_Brush, and the stroke width is passed explicitly.
            MyInkData data = new MyInkData
            {
                InkBrush = new SolidColorBrush(m_IInkInfo.BoderColor),
                InkPen = m_Pen,
                StrokeWidth = m_IInkInfo.StrokeWidth
            };

            DrawCore.DrawImaginaryLine(PreviousPoint, data, drawingContext, m_StylusPoints, ref m_BoundsRect);
        }
    }
}
