/*
 * Switches drawing of a shape's inscribed circle on and off. Operate sets Selected and
 * DrawIncircle to true, UnOperate clears both, and each then redraws the stroke. m_OperateObject
 * has to be both a ShapeInkImpBase and an IObjectInk for the two casts. IncircleOperateInfo
 * provides the toolbar entry and refers back to this type through TargetType.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.Shape
{
    /// <summary>
    /// 绘制内切圆
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class IncircleOperate<T> : ObjectOperateBase<T> where T : IObjectOperateElement
    {
        /// <summary>
        /// Created in the constructor and handed out unchanged by Info.
        /// </summary>
        protected IInfo m_Info;
        public IncircleOperate(IObjectInk @object)
            : base(@object)
        {
            m_Info = new IncircleOperateInfo();
        }

        public override IInfo Info
        {
            get { return m_Info; }
        }

        public override void Operate()
        {
            // Selected is set before it is copied into DrawIncircle, and the redraw right after
            // makes the visual match the new flag.
            Selected = true;
            (m_OperateObject as ShapeInkImpBase).DrawIncircle = Selected;

            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }

        public override void UnOperate()
        {
            Selected = false;
            (m_OperateObject as ShapeInkImpBase).DrawIncircle = Selected;

            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }
    }

    /// <summary>
    /// Toolbar entry: display name, plus normal and clicked icons as pack URIs in
    /// GalvaTor.Common.Shape. It starts inactive but enabled.
    /// </summary>
    public class IncircleOperateInfo : ShapeInfoBase
    {
        public IncircleOperateInfo()
        {
            base.m_Name = "内切圆";
            base.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/i-circle.png";
            base.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/i-circle-2.png";

            base.m_IsActive = false;
            base.m_IsEnable = true;
        }

        public override Type TargetType
        {
            // Closed over IObjectOperateElement, so the entry refers to a concrete type.
            get { return typeof(IncircleOperate<IObjectOperateElement>); }
        }
    }
}
