/*
 * Draws an arrow head for a plug-in shape by passing the inherited stylus points, the previous
 * point and the bounds rectangle to DrawCore, which may update the bounds through its ref
 * parameter.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows;

namespace GalvaTor.Common.ObjectPlug.Shape.ArrowArrowHead
{
    internal class ArrowHeadRender : ShapeRendererBase
    {
        public ArrowHeadRender(IObjectInkInfo inkInfo)
            : base(inkInfo, true)
        {
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, System.Windows.Media.Geometry geometry, Brush fillBrush)
        {
            // Runs before m_Pen is read into the ink data below.
            CreateBrushAndPen();

            // The brush is built anew from the border colour on each draw, so the head is filled
            // with the outline colour rather than m_Brush.
            MyInkData item = new MyInkData() { InkBrush = new SolidColorBrush(this.m_IInkInfo.BoderColor), InkPen = this.m_Pen, StrokeWidth = this.m_IInkInfo.StrokeWidth };
            DrawCore.DrawArrowHead(PreviousPoint, item, drawingContext, m_StylusPoints, ref m_BoundsRect);
        }
    }
}
