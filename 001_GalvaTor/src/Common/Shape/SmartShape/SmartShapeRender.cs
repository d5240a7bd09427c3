/*
 * Draws the supplied geometry with one brush built from the ink info's border colour, used for
 * both fill and outline, and a pen whose width is the ink info's stroke width.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.Shape.SmartShape
{
  internal class SmartShapeRender : ShapeRendererBase
  {
    public SmartShapeRender(IObjectInkInfo inkInfo) : base(inkInfo, false) { }

    protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry,
      Brush fillBrush)
    {
      Brush _Brush = new SolidColorBrush(this.m_IInkInfo.BoderColor);
      Pen _Pen = new Pen(_Brush, this.m_IInkInfo.StrokeWidth);
      drawingContext.DrawGeometry(_Brush, _Pen, geometry);
    }
  }
}
