/*
 * Changes a shape's fill colour and opacity together. Operate(param) accepts only a
 * ChangeColorEntity, writing its Color and Opacity into the ink's InkInfo and then redrawing; any
 * other argument, including null, is ignored. OldParam snapshots the current pair in the same
 * ChangeColorEntity form, so passing it back to Operate restores the earlier colour and opacity.
 * FillColorOperateInfo supplies the toolbar entry and names this operation type.
 */
using System;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Operate;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Media;

namespace GalvaTor.Common.Shape
{
    /// <summary>
    /// 填充色
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FillColorOperate<T>:ObjectOperateBase<T> where T:IObjectOperateElement
    {
        /// <summary>
        /// Set once in the constructor and returned by Info.
        /// </summary>
        protected IInfo m_Info;
        public FillColorOperate(IObjectInk @object)
            : base(@object)
        {
            m_Info = new FillColorOperateInfo();
        }

        void ValueChangedEvent(Color color, double opacity)
        {
            (m_OperateObject as IObjectInk).InkInfo.FillColor = color;
            (m_OperateObject as IObjectInk).InkInfo.Opacity = opacity;
            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }

        public override IInfo Info
        {
            get { return m_Info; }
        }

        public override object OldParam
        {
            get
            {
                // Built afresh on each read, so it holds the values at that moment; read it before
                // calling Operate to keep the earlier state.
                return new ChangeColorEntity((m_OperateObject as IObjectInk).InkInfo.FillColor,
                    (m_OperateObject as IObjectInk).InkInfo.Opacity);
            }
        }

        public override void Operate(object param)
        {
            // Null and non-ChangeColorEntity arguments return without changing or redrawing
            // anything.
            if(param==null)
                return;
            if (!(param is ChangeColorEntity))
                return;

            // Colour and opacity are both written before the single redraw, so the shape is never
            // shown with only one of them changed.
            ChangeColorEntity entity = param as ChangeColorEntity;
            (m_OperateObject as IObjectInk).InkInfo.FillColor = entity.Color;
            (m_OperateObject as IObjectInk).InkInfo.Opacity = entity.Opacity;
            (m_OperateObject as IObjectInk).StrokeVisual.ReDraw();
        }
    }

    /// <summary>
    /// Toolbar entry: display name, plus normal and clicked icons as pack URIs in
    /// GalvaTor.Common.Shape. It starts inactive but enabled.
    /// </summary>
    public class FillColorOperateInfo : ShapeInfoBase
    {
        public FillColorOperateInfo()
        {
            base.m_Name = "填充色";
            base.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/fill.png";
            base.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/fill-2.png";

            base.m_IsActive = false;
            base.m_IsEnable = true;
        }

        public override Type TargetType
        {
            // Uses the closed type with IObjectOperateElement, matching the other shape entries.
            get { return typeof (FillColorOperate<IObjectOperateElement>); }
        }
    }
}
