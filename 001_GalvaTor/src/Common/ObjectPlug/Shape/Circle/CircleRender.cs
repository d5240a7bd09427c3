/*
 * Draws a circle by passing the inherited stylus points, the previous point and the bounds
 * rectangle (by ref, so DrawCore may update it) to DrawCore with the current brush and pen.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows;

namespace GalvaTor.Common.ObjectPlug.Shape.Circle
{
    internal class CircleRender : ShapeRendererBase
    {
        public CircleRender(IObjectInkInfo inkInfo)
            : base(inkInfo, true)
        {
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, System.Windows.Media.Geometry geometry, Brush fillBrush)
        {
            // Must run before m_Brush and m_Pen are copied into the ink data below.
            CreateBrushAndPen();

            // StrokeWidth is not set here, unlike in the arrow head and matts renderers.
            MyInkData item = new MyInkData() { InkBrush = this.m_Brush, InkPen = this.m_Pen };
            DrawCore.DrawCircle(PreviousPoint, item, drawingContext, m_StylusPoints, ref m_BoundsRect, false, false);
        }

    }
}
