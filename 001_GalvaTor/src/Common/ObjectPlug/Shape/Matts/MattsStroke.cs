/*
 * Stored Matts stroke: each draw refreshes the brush and pen and passes them, the stroke width and
 * the stroke's points to DrawCore.DrawMatts, which also updates the bounds by reference.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Shape.Matts
{
    class MattsStroke : ShapeStrokeBase
    {
        public MattsStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {

        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // Rebuilt on every draw, so changes to color, opacity or width in the ink info show on
            // the next redraw.
            CreateBrush();

            MyInkData myInkData = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
                StrokeWidth = m_ObjectInk.InkInfo.StrokeWidth,
            };
            GalvaTor.Common.Shape.Utils.DrawCore.DrawMatts(myInkData, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
