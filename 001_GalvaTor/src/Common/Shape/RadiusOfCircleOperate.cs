/*
 * Switches drawing of a shape's radius on and off. Operate sets Selected and DrawRadius to true,
 * UnOperate sets both to false, and each redraws the stroke afterwards. Both casts require
 * m_OperateObject to be a ShapeInkImpBase and an IObjectInk. RadiusOfCircleOperateInfo provides
 * the toolbar entry, whose TargetType names this operation closed over IObjectOperateElement.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;
using GalvaTor.Common.IPlug.Interfaces;

namespace GalvaTor.Common.Shape
{
    /// <summary>
    /// 绘制半径
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RadiusOfCircleOperate<T> : ObjectOperateBase<T> where T : IObjectOperateElement
    {
        /// <summary>
        /// Assigned once in the constructor and returned by Info.
        /// </summary>
        protected IInfo m_Info;
        public RadiusOfCircleOperate(IObjectInk @object)
            : base(@object)
        {
            m_Info = new RadiusOfCircleOperateInfo();
        }

        public override IInfo Info
        {
            get { return m_Info; }
        }

        public override void Operate()
        {
            // The flag takes its value from Selected, so the two stay in step after Operate or
            // UnOperate.
            Selected = true;
            (m_OperateObject as ShapeInkImpBase).DrawRadius = Selected;

            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }

        public override void UnOperate()
        {
            // Clears the flag and redraws, which removes the radius again.
            Selected = false;
            (m_OperateObject as ShapeInkImpBase).DrawRadius = Selected;

            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }
    }

    /// <summary>
    /// Toolbar entry: display name, plus normal and clicked icons as pack URIs in
    /// GalvaTor.Common.Shape. It starts inactive but enabled.
    /// </summary>
    public class RadiusOfCircleOperateInfo : ShapeInfoBase
    {
        public RadiusOfCircleOperateInfo()
        {
            base.m_Name = "半径";
            base.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/radius.png";
            base.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/radius-2.png";

            base.m_IsActive = false;
            base.m_IsEnable = true;
        }

        public override Type TargetType
        {
            get { return typeof(RadiusOfCircleOperate<IObjectOperateElement>); }
        }
    }
}
