/*
 * Draws a regular hexagon from PreviousPoint and the stored stylus points. Unlike the other
 * shapes, there is no separate step to compute points first.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.RegularHexagon
{
    class RegularHexagonRender : ShapeRendererBase
    {
        public RegularHexagonRender(IObjectInkInfo inkInfo) : base(inkInfo, true)
        {
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            // StrokeWidth is not set here, unlike the English-lines and pentagram renderers.
            var cacheData = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };
            // The raw m_StylusPoints and PreviousPoint go straight to DrawCore, which works out
            // the hexagon and updates m_BoundsRect through ref.
            DrawCore.DrawRegularHexagon(PreviousPoint, cacheData, drawingContext, m_StylusPoints, ref m_BoundsRect);
        }
    }
}
