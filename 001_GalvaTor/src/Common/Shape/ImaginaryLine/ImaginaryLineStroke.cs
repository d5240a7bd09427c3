/*
 * Stroke that draws the dashed line through DrawCore.DrawImaginaryLine, anchored at its first
 * stylus point.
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

namespace GalvaTor.Common.Shape.ImaginaryLine {
    /// <summary>
    ///     主要用于进行图形的绘制
    /// </summary>
    internal class ImaginaryLineStroke : ShapeStrokeBase {
        public ImaginaryLineStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object) {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes) {
            // Still needed for m_Pen, even though the brush below does not use m_Brush.
            CreateBrush();
            Point objLefUpPnt = (Point) StylusPoints.First();
            MyInkData shapeInk = new MyInkData {
                InkBrush = new SolidColorBrush(m_ObjectInk.InkInfo.BoderColor),
                InkPen = m_Pen,
                StrokeWidth = m_ObjectInk.InkInfo.StrokeWidth
            };
            Utils.DrawCore.DrawImaginaryLine(objLefUpPnt, shapeInk, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
