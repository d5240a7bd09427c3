/*
 * Draws a wavy line shape: each OnDraw call builds a brush from the ink info's border color, packs
 * it with the pen and stroke width, and hands these, the stored stylus points and the previous
 * point to a shared wavy-line drawing routine.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.Shape.WavyLine
{
    class WavyLineRender : ShapeRendererBase
    {
        public WavyLineRender(IObjectInkInfo inkInfo)
             : base(inkInfo, true)
        {

        }
        protected override void OnDraw(System.Windows.Media.DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();

            MyInkData data = new MyInkData
            {
                InkBrush = new SolidColorBrush(m_IInkInfo.BoderColor),
                InkPen = m_Pen,
                StrokeWidth = m_IInkInfo.StrokeWidth
            };

            // m_BoundsRect is passed by ref, so the drawing routine can change the stored bounds
            // in place.
            DrawCore.DrawWavyLine(PreviousPoint, data, drawingContext, m_StylusPoints, ref m_BoundsRect);

        }

    }
}
