/*
 * Draws a right triangle from the previous point to the latest recorded stylus point, using the
 * base class's brush and pen. The right-angle corner sits vertically in line with the first point
 * and horizontally in line with the last.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.Shape.RightTriangle
{
  internal class RightTriangleRender : ShapeRendererBase
  {
    public RightTriangleRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

    protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry,
      Brush fillBrush)
    {
      // m_Brush and m_Pen are read right after this call.
      CreateBrushAndPen();
      var inkData = new MyInkData();
      inkData.InkBrush = this.m_Brush;
      inkData.InkPen = this.m_Pen;
      var p1 = PreviousPoint;
      var p3 = (Point)this.m_StylusPoints.Last();
      // The corner takes p1's X and p3's Y, so both legs are axis-aligned. For example, p1 (10,20)
      // and p3 (50,80) give p2 (10,80).
      var p2 = new Point(p1.X, p3.Y);
      var vStylusPoints = new StylusPointCollection();
      vStylusPoints.Add(new StylusPoint(p1.X, p1.Y));
      vStylusPoints.Add(new StylusPoint(p2.X, p2.Y));
      vStylusPoints.Add(new StylusPoint(p3.X, p3.Y));
      DrawCore.DrawRightTriangle(inkData, drawingContext, vStylusPoints, ref this.m_BoundsRect, false, false);
    }
  }
}
