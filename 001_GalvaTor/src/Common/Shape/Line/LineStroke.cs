/*
 * Stroke that draws a straight line from its stylus points via DrawCore.DrawLine.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.Line {
    /// <summary>
    ///     主要用于进行图形的绘制
    /// </summary>
    internal class LineStroke : ShapeStrokeBase {
        public LineStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object) {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes) {
            // Fills m_Brush and m_Pen, which the MyInkData below reads.
            CreateBrush();
            // The first point serves as the anchor; an empty collection makes First() throw.
            Point objLefUpPnt = (Point) StylusPoints.First();
            MyInkData shapeInk = new MyInkData {
                InkBrush = m_Brush,
                InkPen = m_Pen
            };
            // m_BoundsRect goes by ref so the helper can update the stroke's bounds.
            Utils.DrawCore.DrawLine(objLefUpPnt, shapeInk, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
