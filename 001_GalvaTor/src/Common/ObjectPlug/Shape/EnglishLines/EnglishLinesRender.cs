/*
 * Draws the English-lines shape. On each draw it rebuilds the brush and pen and bundles them with
 * the stroke width. DrawCore then works the line points out from the stored stylus points and
 * draws them.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;

using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.EnglishLines
{
    class EnglishLinesRender : ShapeRendererBase
    {
        public EnglishLinesRender(IObjectInkInfo inkInfo): base(inkInfo, true)
        {
        }
        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            var myInkData = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
                StrokeWidth = m_IInkInfo.StrokeWidth,
            };
            // Points come from the m_StylusPoints field, not the stylusPoints parameter.
            var pointCollection = DrawCore.GetEnglishLines(m_StylusPoints);
            // The bounds rectangle is passed by ref, so DrawCore updates the renderer's stored
            // bounds while drawing.
            DrawCore.DrawEnglishLines(myInkData, drawingContext, pointCollection, ref m_BoundsRect);
        }
    }
}
