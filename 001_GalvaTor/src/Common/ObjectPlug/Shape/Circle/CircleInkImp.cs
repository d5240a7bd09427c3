/*
 * Circle ink object: it registers fill-color, center and radius operations on itself, then wires
 * its parts with a CircleRender that shares the ink info. It turns off center and radius drawing
 * and makes CircleStroke its stroke type.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using System.Windows.Input;

namespace GalvaTor.Common.ObjectPlug.Shape.Circle
{
    public class CircleInkImp : ShapeInkImpBase
    {
        public CircleInkImp()
        {
            //添加自己需要的操作接口--改变颜色，改变圆心，改变半径
            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
            // These operations receive this object before m_InkInfo and the other parts are
            // assigned below.
            m_ObjectOperates.Add(new CenterOfCircleOperate<IObjectOperateElement>(this));
            m_ObjectOperates.Add(new RadiusOfCircleOperate<IObjectOperateElement>(this));

            m_Info = new CircleInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new CircleDragable();
            m_Renderer = new CircleRender(m_InkInfo);

            m_DrawCenter = false;
            m_DrawRadius = false;

        }


        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new CircleStroke(stylusPoints, this);
        }
    }
}
