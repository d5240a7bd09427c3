/*
 * Stored pentagon stroke: each draw rebuilds the brush and pen from the ink info and passes them,
 * with the stroke's points, to DrawCore.DrawRegularPentagon, which writes the stroke's bounds
 * through the ref argument.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Shape.RegularPentagon
{
    class RegularPentagonStroke : ShapeStrokeBase
    {

        public RegularPentagonStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            //设置渲染颜色
            CreateBrush();
            // Unlike the Matts stroke, no StrokeWidth is set here; the width reaches the helper
            // only through the pen.
            MyInkData myInkData = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };
            GalvaTor.Common.Shape.Utils.DrawCore.DrawRegularPentagon(myInkData, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
