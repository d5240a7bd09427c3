/*
 * Stroke that draws a five-pointed star. Each render rebuilds the brush and pen with CreateBrush,
 * then passes them, the ink's stroke width and the points to the shared DrawPentagram routine,
 * which also writes the drawn area into m_BoundsRect.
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

namespace GalvaTor.Common.ObjectPlug.Shape.Pentagram
{
    internal class PentagramStroke : ShapeStrokeBase
    {
        public PentagramStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();

            // The full name is needed because, inside this class, DrawCore names this overriding
            // method.
            GalvaTor.Common.Shape.Utils.DrawCore.DrawPentagram(new MyInkData()
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
                StrokeWidth = m_ObjectInk.InkInfo.StrokeWidth,
            }, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
