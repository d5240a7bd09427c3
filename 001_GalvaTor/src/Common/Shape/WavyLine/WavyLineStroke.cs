/*
 * Draws a wavy-line stroke. DrawCore packs the border color, pen and stroke width from the owning
 * ink object into a MyInkData, then hands it to DrawCore.DrawWavyLine with the first stylus point
 * and all the points.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.Shape.WavyLine
{
    internal class WavyLineStroke : ShapeStrokeBase
    {
        public WavyLineStroke(StylusPointCollection stylusPoints, IObjectInk @object)
            : base(stylusPoints, @object)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // Runs before the data object below reads m_Pen.
            CreateBrush();
            // First() throws InvalidOperationException if the stroke has no stylus points.
            var point1 = (Point) StylusPoints.First();
            MyInkData data = new MyInkData()
            {
                InkBrush = new SolidColorBrush(m_ObjectInk.InkInfo.BoderColor),
                InkPen = m_Pen,
                StrokeWidth = m_ObjectInk.InkInfo.StrokeWidth
            };
           
            // m_BoundsRect is passed by ref, so the helper can write the drawn bounds back into
            // the field.
            Utils.DrawCore.DrawWavyLine(point1, data, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
