/*
 * Defines an operation that sets an ink object's border colour and then redraws its stroke visual,
 * along with the parameter type it takes and a descriptor that names it. OldParam wraps the
 * current colour in the same ChangeColorEntity type that Operate accepts, so a captured value can
 * later be passed back to restore the colour. The descriptor points to the operation's closed
 * generic type.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System;

namespace GalvaTor.Common.IPlug.Operate
{
    /// <summary>
    /// 修改颜色的操作
    /// </summary>
    public class ChangeColorOperate<T> : ObjectOperateBase<T> where T : IObjectOperateElement
    {
        protected IInfo m_Info;
        public ChangeColorOperate(IObjectInk @object) : base(@object)
        {
            m_Info = new ChangeColorOperateInfo();
        }

        public override IInfo Info
        {
            get { return m_Info; }
        }

        public override object OldParam
        {
            // A new entity is built on each read, so the snapshot stays fixed after the colour
            // later changes.
            get { return new ChangeColorEntity(((IObjectInk)m_OperateObject).InkInfo.BoderColor); }
        }
        public override void Operate(object param)
        {
            // A null argument or an argument of any other type returns quietly and changes
            // nothing.
            if (param == null) return;
            if (!(param is ChangeColorEntity)) return;
            ChangeColorEntity colorParam = param as ChangeColorEntity;
            ((IObjectInk)m_OperateObject).InkInfo.BoderColor = colorParam.Color;
            ((IObjectInk)m_OperateObject).StrokeVisual.ReDraw();
        }
    }

    public class ChangeColorEntity
    {
        public ChangeColorEntity(System.Windows.Media.Color color)
        {
            Color = color;
        }

        public ChangeColorEntity(System.Windows.Media.Color color, double opacity)
        {
            Color = color;
            Opacity = opacity;
        }

        public System.Windows.Media.Color Color { get; private set; }

        /// <summary>
        /// Stays 1 when the colour-only constructor is used.
        /// </summary>
        public double Opacity { get; private set; } = 1;
    }

    /// <summary>
    /// 修改颜色的操作
    /// </summary>
    public class ChangeColorOperateInfo : InfoBase
    {
        public ChangeColorOperateInfo()
        {
            m_Name = "线条色";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/IPlug/Image/frame.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/IPlug/Image/frame-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override int? Version
        {
            // GetVersion is called on every read while m_Version still has no value.
            get { if (!m_Version.HasValue) GetVersion(); return m_Version;
                }
        }
        public override Type TargetType
        {
            get { return typeof(ChangeColorOperate<ChangeColorControl>); }
        }
    }
}
