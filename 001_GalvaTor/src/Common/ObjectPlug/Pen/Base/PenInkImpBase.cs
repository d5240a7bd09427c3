/*
 * Base ink object for pen tools. It stores the renderer, info, ink info, draggable and editable
 * parts, returns them through the overridden properties, and supplies PenStrokeBase as the default
 * stroke type. A subclass constructor must assign the protected fields, because each property
 * returns its field as is and stays null otherwise. The start, stop and dispose hooks do nothing
 * here.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace GalvaTor.Common.ObjectPlug.Pen.Base
{
    public class PenInkImpBase : ObjectInkBase
    {
        /// <summary>
        /// 动态渲染器
        /// </summary>
        protected DynamicRenderer m_Renderer;
        /// <summary>
        /// 对象信息
        /// </summary>
        protected IInfo m_Info;
        /// <summary>
        /// 墨迹信息
        /// </summary>
        protected IObjectInkInfo m_InkInfo;
        /// <summary>
        /// 可拖动性
        /// </summary>
        protected IObjectDraggable m_Draggable;
        /// <summary>
        /// 可编辑性
        /// </summary>
        protected IObjectEditable m_Editable;


        /// <summary>
        /// 对象的类型
        /// </summary>
        public override ObjectType ObjectType => ObjectType.Ink;
        /// <summary>
        /// 墨迹信息
        /// </summary>
        public override IObjectInkInfo InkInfo => m_InkInfo;
        /// <summary>
        /// 动态渲染器
        /// </summary>
        public override DynamicRenderer DynamicRenderer => m_Renderer;
        /// <summary>
        /// 对象信息
        /// </summary>
        public override IInfo Info => m_Info;
        /// <summary>
        /// 可拖动性
        /// </summary>
        public override IObjectDraggable Draggable => m_Draggable;
        /// <summary>
        /// 可编辑性
        /// </summary>
        public override IObjectEditable Editable => m_Editable;

        public override void StartWork()
        {

        }

        public override void StartWork(object workParam)
        {

        }

        public override void StopWork()
        {

        }

        public override void StopWork(object workParam)
        {

        }

        public override void Dispose()
        {

        }

        /// <summary>
        /// Stroke factory that passes this object as the owner, so the stroke reads color and width
        /// from InkInfo; InkInfo must already be set or the stroke constructor fails.
        /// </summary>
        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new PenStrokeBase(stylusPoints, this);
        }
    }
}
