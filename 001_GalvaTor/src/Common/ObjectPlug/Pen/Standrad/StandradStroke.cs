/*
 * Stored pencil stroke that redraws its geometry in the ink info's current color and width and
 * records the rendered bounds.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Pen.Base;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Pen.Standrad
{
    public class StandradStroke : PenStrokeBase
    {
        public StandradStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {

        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            InitDrawParam();
            drawingContext.DrawGeometry(m_Brush, m_Pen, GetGeometry());
            // GetRenderBounds includes the pen's thickness, so the bounds also cover the outline.
            m_BoundsRect = GetGeometry().GetRenderBounds(m_Pen);
        }
    }
}
