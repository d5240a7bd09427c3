/*
 * Draws a matts shape in two steps: DrawCore first turns the inherited stylus points into a
 * separate matts point set, then draws that set with the current brush, pen and stroke width,
 * updating the bounds through the ref rectangle.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows;

namespace GalvaTor.Common.ObjectPlug.Shape.Matts
{
    internal class MattsRender : ShapeRendererBase
    {
        public MattsRender(IObjectInkInfo inkInfo)
            : base(inkInfo, true)
        {
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, System.Windows.Media.Geometry geometry, Brush fillBrush)
        {
            // Runs before m_Brush and m_Pen are copied below.
            CreateBrushAndPen();

            MyInkData item = new MyInkData();
            item.InkBrush = this.m_Brush;
            item.InkPen = this.m_Pen;
            item.StrokeWidth = this.m_IInkInfo.StrokeWidth;

            StylusPointCollection mattsPoints = DrawCore.GetMatts(m_StylusPoints);
            DrawCore.DrawMatts(item, drawingContext, mattsPoints, ref m_BoundsRect);
        }
    }
}
