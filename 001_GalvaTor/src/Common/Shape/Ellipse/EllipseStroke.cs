/*
 * Stroke that redraws an ellipse from its stylus points, handing the geometry to the shared
 * DrawCore.DrawEllipse helper.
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

namespace GalvaTor.Common.Shape.Ellipse {
    /// <summary>
    ///     主要用于进行图形的绘制
    /// </summary>
    internal class EllipseStroke : ShapeStrokeBase {
        public EllipseStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object) {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes) {
            // Must run before MyInkData is built, because it fills the m_Brush and m_Pen read
            // below.
            CreateBrush();
            // The first point is passed as the anchor; First() throws on an empty point
            // collection.
            Point objLefUpPnt = (Point) StylusPoints.First();
            MyInkData shapeInk = new MyInkData {
                InkBrush = m_Brush,
                InkPen = m_Pen
            };
            // Passed by ref so the helper can write the computed bounds back into m_BoundsRect.
            Utils.DrawCore.DrawEllipse(objLefUpPnt, shapeInk, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
