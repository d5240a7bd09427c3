/*
 * Draws a regular pentagon in two steps: DrawCore turns the inherited stylus points into a
 * pentagon point set, then draws it with the current brush and pen, with the bounds rectangle
 * passed by ref for update.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows;

namespace GalvaTor.Common.ObjectPlug.Shape.RegularPentagon
{
    internal class RegularPentagonRender : ShapeRendererBase
    {
        public RegularPentagonRender(IObjectInkInfo inkInfo)
            : base(inkInfo, true)
        {
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, System.Windows.Media.Geometry geometry, Brush fillBrush)
        {
            // Runs before m_Brush and m_Pen are read into the ink data.
            CreateBrushAndPen();

            MyInkData itme = new MyInkData();
            itme.InkBrush = this.m_Brush;
            itme.InkPen = this.m_Pen;
            StylusPointCollection stylus = DrawCore.GetPentagon(m_StylusPoints);
            DrawCore.DrawRegularPentagon(itme, drawingContext, stylus, ref m_BoundsRect);
        }
    }
}
