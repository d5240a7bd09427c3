/*
 * Shared base for media elements placed on a page. Subclasses fill the protected info,
 * control-info, draggable and editable fields in their constructors, and the overrides here hand
 * those fields to the plug-in framework. StartWork runs its setup on the first call only. That
 * setup binds the control element's size two-way to the draggable object, applies its rotation,
 * and hooks Loaded so OnObjectLoadComplete runs once the element is in the visual tree. The other
 * lifecycle overrides and Dispose do nothing here.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Entitys;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.ObjectPlug.Media.Base
{
    /// <summary>
    /// 多媒体元素公共功能，如保存由该类完成
    /// </summary>
    public abstract class MediaBaseImp : ObjectControlBase
    {
        /// <summary>
        /// These stay null until a subclass constructor assigns them; the property overrides below
        /// return them as they are.
        /// </summary>
        protected IInfo m_Info;
        protected IObjectControlInfo m_IControlInfo;
        protected IObjectDraggable m_Draggable;
        protected IObjectEditable m_Editable;

        /// <summary>
        /// 面板操作集合
        /// </summary>
        protected List<IObjectOperate<IObjectOperateElement>> m_ObjectOperates;

        /// <summary>
        /// 记录第一次启动操作，后续启动重新加载数据
        /// </summary>
        protected bool m_IsFirstStart = true;

        public MediaBaseImp() : base()
        {
            // Created here so subclass constructors can add their panel operations to it;
            // CustomOperate returns this same list.
            m_ObjectOperates = new List<IObjectOperate<IObjectOperateElement>>();
        }

        #region IPlugObject

        /// <summary>
        /// 对象类型
        /// </summary>
        public override IPlug.Enums.ObjectType ObjectType => IPlug.Enums.ObjectType.Element;

        public override IInfo Info => m_Info;

        public override Visual Visual => ControlElement;

        public override IObjectDraggable Draggable => m_Draggable;

        public override IObjectEditable Editable => m_Editable;

        public override IObjectControlInfo ControlInfo => m_IControlInfo;

        public override List<IObjectOperate<IObjectOperateElement>> CustomOperate => m_ObjectOperates;

        /// <summary>
        /// 当前对象的边界值，相对于根节点
        /// </summary>
        /// <returns></returns>
        public override Rect GetBounds()
        {
            // ControlElement can be null, for example when the image subclass cannot find its
            // source file; an empty Rect is returned then.
            if (ControlElement == null)
            {
                return Rect.Empty;
            }

            // The element's parent is cast to FrameworkElement, so this expects the element to be
            // placed in a FrameworkElement.
            return DataConverter.GetEleRectToParent(ControlElement, (FrameworkElement)ControlElement.Parent);
        }
        #endregion

        #region 生命周期

        /// <summary>
        /// 启动工作对象
        /// </summary>
        public override void StartWork()
        {
            // Later calls skip the setup, so the bindings and the Loaded handler are never
            // attached twice.
            if (m_IsFirstStart)
            {
                // Reading ControlElement here can be what first creates the element in a subclass.
                if (ControlElement != null && Draggable != null)
                {
                    // With the draggable object as DataContext, the two bindings below read and
                    // write its Width and Height, so resizing either side updates the other.
                    ControlElement.DataContext = Draggable;
                    ControlElement.SetBinding(FrameworkElement.WidthProperty, new Binding("Width") { Mode = BindingMode.TwoWay });
                    ControlElement.SetBinding(FrameworkElement.HeightProperty, new Binding("Height") { Mode = BindingMode.TwoWay });
                    // The element itself takes no mouse hits.
                    ControlElement.IsHitTestVisible = false;
                    // The rotation is built from the draggable's angle at this moment, turning
                    // around its CenterPoint used as the relative render origin.
                    RotateTransform rotateTransform = new RotateTransform(Draggable.Angle);
                    ControlElement.RenderTransformOrigin = Draggable.CenterPoint;
                    ControlElement.RenderTransform = rotateTransform;
                    ControlElement.Loaded += ControlElement_Loaded;
                }

                // This is cleared even when the element or the draggable was null, so a later call
                // will not retry the setup.
                m_IsFirstStart = false;
            }
        }

        /// <summary>
        /// Virtual so subclasses can add work; the base version only reports that the object has
        /// finished loading.
        /// </summary>
        protected virtual void ControlElement_Loaded(object sender, RoutedEventArgs e)
        {
            OnObjectLoadComplete();
        }

        /// <summary>
        /// 启动工作对象
        /// </summary>
        /// <param name="workParam"></param>
        public override void StartWork(object workParam)
        {
        }

        /// <summary>
        /// 停止工作对象
        /// </summary>
        public override void StopWork()
        {
        }

        public override void StopWork(object workParam)
        {
        }
        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
