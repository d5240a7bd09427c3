/*
 * Stroke that draws a rectangle from its stylus points through DrawCore.DrawRectangle, adding the
 * owner's incircle and circumcircle when those flags are set.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.Rectangle {
    internal class RectangleStroke : ShapeStrokeBase {
        public RectangleStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object) {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes) {
            CreateBrush();
            // Casting the owner to ShapeInkImpBase throws if it is another kind. The flags are
            // re-read on every draw.
            bool fillGlory = ((ShapeInkImpBase) m_ObjectInk).DrawIncircle;
            bool fillGloryOut = ((ShapeInkImpBase) m_ObjectInk).DrawCircumcircle;
            // The circumcircle flag is passed before the incircle flag.
            Utils.DrawCore.DrawRectangle(new MyInkData {
                InkBrush = m_Brush,
                InkPen = m_Pen
            }, drawingContext, StylusPoints, ref m_BoundsRect, fillGloryOut, fillGlory);
        }
    }
}
