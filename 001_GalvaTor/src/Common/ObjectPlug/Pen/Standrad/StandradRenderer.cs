/*
 * Live pencil rendering: each OnDraw rebuilds the brush and pen from the ink info, then fills and
 * outlines the geometry the base supplies, ignoring the fillBrush argument.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Pen.Base;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Pen.Standrad
{
    public class StandradRenderer : PenRendererBase
    {
        public StandradRenderer(IObjectInkInfo inkInfo) : base(inkInfo) { }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            drawingContext.DrawGeometry(m_Brush, m_Pen, geometry);
        }
    }
}
