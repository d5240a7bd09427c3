/*
 * Draws a rhombus. It rebuilds the brush and pen, gets the rhombus corners from the stored stylus
 * points, and draws them through DrawCore, which updates the bounds.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.Rhombus
{
    class RhombusRender : ShapeRendererBase
    {
        public RhombusRender(IObjectInkInfo inkInfo): base(inkInfo, true)
        {
        }
        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            // No StrokeWidth is given, so MyInkData keeps its default for that field.
            var cacheData = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };
            var pointCollection = DrawCore.GetRhombus(m_StylusPoints);
            // Passing m_BoundsRect by ref lets DrawCore update the renderer's bounds after drawing
            // the corners.
            DrawCore.DrawRhombus(cacheData, drawingContext, pointCollection, ref m_BoundsRect);
        }
    }
}
