/*
 * Stroke that draws the three vertices built by IsoscelesTriangleInkImp through
 * DrawCore.DrawIsoscelesTriangle, with the incircle and circumcircle added when the owner's flags
 * ask for them.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.IsoscelesTriangle {
    /// <summary>
    ///     主要用于进行图形的绘制
    /// </summary>
    internal class IsoscelesTriangleStroke : ShapeStrokeBase {
        public IsoscelesTriangleStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints,
            @object) {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes) {
            CreateBrush();
            // The owner must be a ShapeInkImpBase or this cast throws. Both flags are read on each
            // draw, so toggling them shows on the next redraw.
            bool fillGlory = ((ShapeInkImpBase) m_ObjectInk).DrawIncircle;
            bool fillGloryOut = ((ShapeInkImpBase) m_ObjectInk).DrawCircumcircle;
            // The circumcircle flag is passed before the incircle flag in this call.
            Utils.DrawCore.DrawIsoscelesTriangle(new MyInkData {
                    InkBrush = m_Brush,
                    InkPen = m_Pen
                }, drawingContext, StylusPoints, ref m_BoundsRect, fillGloryOut,
                fillGlory);
        }
    }
}
