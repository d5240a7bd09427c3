/*
 * Ink implementation for the isosceles triangle, registering fill color, incircle and circumcircle
 * operations. CreateStroke replaces the raw stylus path with three vertices. The first point
 * becomes the apex, and the last point is mirrored across the apex's X to give a horizontal base.
 * An empty point collection makes First and Last throw.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.IsoscelesTriangle {
    /// <summary>
    ///     等腰三角形，等腰的
    /// </summary>
    public class IsoscelesTriangleInkImp : ShapeInkImpBase {
        public IsoscelesTriangleInkImp() {
            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
            m_ObjectOperates.Add(new IncircleOperate<IObjectOperateElement>(this));
            m_ObjectOperates.Add(new CircumcircleOperate<IObjectOperateElement>(this));

            m_Info = new IsoscelesTriangleInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new IsoscelesTriangleRender(m_InkInfo);
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints) {
            var start = (Point) stylusPoints.Last();
            var end = (Point) stylusPoints.First();
            // The sign of width tells whether the drag ended right or left of the apex. With apex
            // (100,50) and last point (160,120), width is 60, so three is (160,120) and second is
            // (40,120). With last point (70,120), width is -30, so second is (70,120) and three is
            // (130,120). A width of 0 collapses the base to one point.
            double width = start.X - end.X;

            //1 第二点，右垂直点
            Point second;
            //2 第三点，左垂直点
            Point three;
            if (width >= 0) {
                three = start;
                second = new Point(end.X - width, three.Y);
            } else {
                second = start;
                three = new Point(end.X - width, second.Y);
            }

            StylusPointCollection newpoints = new StylusPointCollection();
            newpoints.Add(new StylusPoint(end.X, end.Y));
            newpoints.Add(new StylusPoint(second.X, second.Y));
            newpoints.Add(new StylusPoint(three.X, three.Y));
            return new IsoscelesTriangleStroke(newpoints, this);
        }
    }
}
