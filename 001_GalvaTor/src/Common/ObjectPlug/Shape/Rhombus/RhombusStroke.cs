/*
 * Stroke that draws a rhombus. Each render rebuilds the brush and pen with CreateBrush, then
 * passes them and the points to the shared DrawRhombus routine, which also writes the drawn area
 * into m_BoundsRect.
 */
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.Rhombus
{
    internal class RhombusStroke : ShapeStrokeBase
    {
        public RhombusStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();

            // The full name is needed because, inside this class, DrawCore names this overriding
            // method; only the brush and pen are put into the ink data.
            GalvaTor.Common.Shape.Utils.DrawCore.DrawRhombus(new MyInkData()
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            }, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
