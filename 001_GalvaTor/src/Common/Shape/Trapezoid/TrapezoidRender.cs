/*
 * Draws a trapezoid using the base class's brush and pen. The drawing helper converts the recorded
 * stylus points into trapezoid points, then renders them while updating the bounds rectangle,
 * which is passed by reference.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using GalvaTor.Common.Utils.Log;
using System;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.Shape.Trapezoid
{
  internal class TrapezoidRender : ShapeRendererBase
  {
    public TrapezoidRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

    protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry,
      Brush fillBrush)
    {
      CreateBrushAndPen();
      try
      {
        var inkData = new MyInkData();
        inkData.InkBrush = this.m_Brush;
        inkData.InkPen = this.m_Pen;
        var vStylusPoints = DrawCore.GetTrapezoid(this.m_StylusPoints);
        DrawCore.DrawTrapezoid(inkData, drawingContext, vStylusPoints, ref this.m_BoundsRect);
      }
      catch (Exception ex)
      {
        // An exception from building or drawing the trapezoid is logged at error level and
        // swallowed here, so it never propagates to the caller of OnDraw.
        ShapeLogHelper.Instance.WriteLog(LogLevel.Error, "[TrapezoidRender.OnDraw]", ex);
      }
    }
  }
}
