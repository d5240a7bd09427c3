/*
 * Turns a drag gesture into a four-corner rectangle stroke. The constructor adds fill-color,
 * incircle and circumcircle operations and wires in the info, editing, dragging and rendering
 * parts, with the renderer sharing m_InkInfo.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace GalvaTor.Common.Shape.Rectangle
{
    public class RectangleInkImp : ShapeInkImpBase
    {
        public RectangleInkImp()
        {
            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
            m_ObjectOperates.Add(new IncircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
            m_ObjectOperates.Add(new CircumcircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
            m_Info = new RectangleInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new RectangleRender(m_InkInfo);
        }
        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            // Only the first and last input points count, as opposite corners. An empty collection
            // makes First throw, and a single point gives a zero-size rectangle.
            Point startPoint = (Point)stylusPoints.First();
            Point endPoint = (Point)stylusPoints.Last();
            Vector diagonalVector = endPoint - startPoint;
            // Rect normalizes a negative diagonal, so a drag from (100,50) to (40,80) gives X=40,
            // Y=50, width 60, height 30, with corners (40,50), (100,50), (100,80), (40,80)
            // whatever the drag direction.
            Rect rect = new Rect(startPoint, diagonalVector);
            StylusPointCollection stylusPoints2 = new StylusPointCollection();
            stylusPoints2.Add(new StylusPoint(rect.TopLeft.X, rect.TopLeft.Y));
            stylusPoints2.Add(new StylusPoint(rect.TopRight.X, rect.TopRight.Y));
            stylusPoints2.Add(new StylusPoint(rect.BottomRight.X, rect.BottomRight.Y));
            stylusPoints2.Add(new StylusPoint(rect.BottomLeft.X, rect.BottomLeft.Y));
            return new RectangleStroke(stylusPoints2, this);
        }
    }
}
