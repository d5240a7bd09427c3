/*
 * Draws an isosceles triangle whose apex is the anchor PreviousPoint and whose base runs through
 * the latest stylus point. The third vertex mirrors that point across the apex's vertical line, so
 * the base is horizontal and centered under the apex. The three vertices are then passed to
 * DrawCore.DrawIsoscelesTriangle, which updates m_BoundsRect by reference.
 */
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SWM = System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.Shape.IsoscelesTriangle
{
    class IsoscelesTriangleRender : ShapeRendererBase
    {
        public IsoscelesTriangleRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

        // 绘制等腰三角形
        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, SWM.Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            MyInkData data = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };


            // Only the last collected point matters; it sets the base height and half-width.
            Point excursion = (Point)m_StylusPoints.Last();//偏移点
            Point origin = PreviousPoint;//原点

            // X偏移计算
            double excursionX = excursion.X - origin.X;

            // Both branches order the vertices as apex, left base corner, right base corner,
            // whichever side the pointer is on. Example: origin (100,50) and pointer (130,120)
            // give excursionX 30 and mirror point (70,120), so the mirror comes first.
            if (excursionX >= 0)
            {
                Point pt2 = excursion;

                // 计算出点3, X与OriginPoint对称
                Point pt3 = new Point(origin.X - excursionX, pt2.Y);

                StylusPointCollection stylusPoint = new StylusPointCollection();
                stylusPoint.Add(new StylusPoint(origin.X, origin.Y));
                stylusPoint.Add(new StylusPoint(pt3.X, pt3.Y));
                stylusPoint.Add(new StylusPoint(pt2.X, pt2.Y));

                DrawCore.DrawIsoscelesTriangle(data, drawingContext, stylusPoint, ref m_BoundsRect, false, false);
            }
            else
            {
                Point pt2 = excursion;

                // 计算出点3, X与OriginPoint对称
                Point pt3 = new Point(origin.X - excursionX, pt2.Y);

                // Example: pointer (80,120) gives excursionX -20 and mirror point (120,120), so
                // here the pointer vertex is the left one and goes second.
                StylusPointCollection stylusPoint = new StylusPointCollection();
                stylusPoint.Add(new StylusPoint(origin.X, origin.Y));
                stylusPoint.Add(new StylusPoint(pt2.X, pt2.Y));
                stylusPoint.Add(new StylusPoint(pt3.X, pt3.Y));

                DrawCore.DrawIsoscelesTriangle(data, drawingContext, stylusPoint, ref m_BoundsRect, false, false);
            }
        }
    }
}
