/*
 * Stroke that draws a regular hexagon as a shape through its stored points, using the brush and
 * pen CreateBrush rebuilds on each render, and writes the drawn area into m_BoundsRect.
 */
using System.Linq;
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
    internal class RegularHexagonStroke : ShapeStrokeBase
    {
        public RegularHexagonStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();
            // The full name is needed because DrawCore names this method; the stylus points are
            // converted to a Point array and then to a list for the helper.
            GalvaTor.Common.Shape.Utils.DrawCore.PolyLineTo(drawingContext, m_Brush, m_Pen, ((Point[])StylusPoints).ToList(), ref m_BoundsRect);
        }
    }
}
