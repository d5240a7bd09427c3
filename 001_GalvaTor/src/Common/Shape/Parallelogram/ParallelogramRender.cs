/*
 * Draws a parallelogram stroke by rebuilding the brush and pen, deriving the four vertices from
 * the collected stylus points, and drawing them through DrawCore.
 */
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SWM = System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.Shape.Parallelogram
{
    class ParallelogramRender : ShapeRendererBase
    {
        public ParallelogramRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, SWM.Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            GalvaTor.Common.Shape.SmartShape.MyInkData data = new GalvaTor.Common.Shape.SmartShape.MyInkData()
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };


            // The vertices come only from m_StylusPoints via DrawCore.GetParallelogram;
            // PreviousPoint is not used in this shape.
            StylusPointCollection stylusPoint = DrawCore.GetParallelogram(m_StylusPoints);
            DrawCore.DrawParallelogram(data, drawingContext, stylusPoint, ref m_BoundsRect);
        }
    }
}
