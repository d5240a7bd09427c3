/*
 * Abstract base ink object for shape tools. Like the pen base, it keeps the renderer, info, ink
 * info, draggable and editable parts, which a subclass constructor must assign, and returns them
 * through the overridden properties. It supplies ShapeStrokeBase as the default stroke type. It
 * adds a shape type and four drawing flags (center, radius, circumcircle and incircle) as plain
 * read-write properties. Strokes may read these flags at draw time, as CircleStroke does with
 * DrawCenter and DrawRadius. Start, stop and dispose do nothing here.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace GalvaTor.Common.ObjectPlug.Shape.Base
{
    public abstract class ShapeInkImpBase : ObjectInkBase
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
        /// 形状类型
        /// </summary>
        protected ShapeType m_shapeType;
        /// <summary>
        /// 是否绘制圆心
        /// </summary>
        protected bool m_DrawCenter;
        /// <summary>
        /// 是否绘制半径
        /// </summary>
        protected bool m_DrawRadius;
        /// <summary>
        /// 是否绘制外接圆
        /// </summary>
        protected bool m_DrawCircumcircle;
        /// <summary>
        /// 是否绘制内接圆
        /// </summary>
        protected bool m_DrawIncircle;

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
        /// Default factory. Subclasses override it to return their own stroke type, and may reshape
        /// the points first, as the Matts and pentagon objects do.
        /// </summary>
        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new ShapeStrokeBase(stylusPoints, this);
        }

        /// <summary>
        /// 形状类型
        /// </summary>
        public ShapeType ShapeType
        {
            // The setters only store the value and raise no change notice or redraw request, so a
            // refresh has to be triggered elsewhere.
            get => m_shapeType;
            set => m_shapeType = value;
        }
        /// <summary>
        /// 是否绘制圆心
        /// </summary>
        public bool DrawCenter
        {
            get => m_DrawCenter;
            set => m_DrawCenter=value;
        }
        /// <summary>
        /// 是否绘制半径
        /// </summary>
        public bool DrawRadius
        {
            get => m_DrawRadius;
            set => m_DrawRadius = value;
        }
        /// <summary>
        /// 是否绘制外接圆
        /// </summary>
        public bool DrawCircumcircle
        {
            get => m_DrawCircumcircle;
            set => m_DrawCircumcircle = value;
        }
        /// <summary>
        /// 是否绘制内接圆
        /// </summary>
        public bool DrawIncircle
        {
            get => m_DrawIncircle;
            set => m_DrawIncircle=value;
        }
    }
}
