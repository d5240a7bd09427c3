/*
 * Draws an ellipse stroke by rebuilding the brush and pen from the ink settings, wrapping them in
 * a MyInkData, and handing the anchor PreviousPoint and the collected m_StylusPoints to
 * DrawCore.DrawEllipse.
 */
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Input;
using System.Windows.Media;
using SWM = System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.Shape.Ellipse
{
    class EllipseRender : ShapeRendererBase
    {
        public EllipseRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, SWM.Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            MyInkData data = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };

            // m_BoundsRect is passed by reference, so DrawEllipse can update the stored bounds on
            // every redraw.
            DrawCore.DrawEllipse(PreviousPoint, data, drawingContext, m_StylusPoints, ref m_BoundsRect);
        }

    }
}
