/*
 * Switches drawing of a shape's centre mark on and off. Operate sets Selected and the shape's
 * DrawCenter flag to true, UnOperate sets both to false, and each then redraws the stroke. The
 * operated object must be both a ShapeInkImpBase and an IObjectInk for the casts to work.
 * CenterOfCircleOperateInfo supplies the toolbar entry and names this operation type through
 * TargetType.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.Shape
{
    /// <summary>
    /// 绘制中心
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CenterOfCircleOperate<T> : ObjectOperateBase<T> where T : IObjectOperateElement
    {
        /// <summary>
        /// Created once in the constructor and returned unchanged by Info.
        /// </summary>
        protected IInfo m_Info;
        public CenterOfCircleOperate(IObjectInk @object)
            : base(@object)
        {
            m_Info = new CenterOfCircleOperateInfo();
        }

        public override IInfo Info
        {
            get { return m_Info; }
        }

        public override void Operate()
        {
            // Selected is set first and then copied into the flag, so the two agree after Operate
            // or UnOperate.
            Selected = true;
            (m_OperateObject as ShapeInkImpBase).DrawCenter = Selected;

            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }

        public override void UnOperate()
        {
            Selected = false;
            (m_OperateObject as ShapeInkImpBase).DrawCenter = Selected;

            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }
    }

    /// <summary>
    /// Toolbar entry: display name, plus normal and clicked icons as pack URIs in
    /// GalvaTor.Common.Shape. It starts inactive but enabled.
    /// </summary>
    public class CenterOfCircleOperateInfo : ShapeInfoBase
    {
        public CenterOfCircleOperateInfo()
        {
            base.m_Name = "圆心";
            base.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/circle.png";
            base.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/circle-2.png";

            base.m_IsActive = false;
            base.m_IsEnable = true;
        }

        /// <summary>
        /// Closed over IObjectOperateElement, the constraint type itself, so it names a concrete
        /// type.
        /// </summary>
        public override Type TargetType
        {
            get { return typeof(CenterOfCircleOperate<IObjectOperateElement>); }
        }
    }
}
