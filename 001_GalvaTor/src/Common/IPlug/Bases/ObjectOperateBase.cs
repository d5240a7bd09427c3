using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System;

namespace GalvaTor.Common.IPlug.Bases
{
    /// <summary>
    /// 操作对象基类
    /// </summary>
    /// <typeparam name="T">操作元素类型</typeparam>
    public abstract class ObjectOperateBase<T> : IObjectOperate<T> where T : IObjectOperateElement
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="object">操作的墨迹对象</param>
        public ObjectOperateBase(IObject @object)
        {
            // Object exposes this read-only, but subclasses can still reassign the protected
            // field.
            m_OperateObject = @object;
        }
        /// <summary>
        /// 操作对象
        /// </summary>
        public IObject Object { get { return m_OperateObject; } }
        /// <summary>
        /// 是否已经被选中
        /// </summary>
        public bool Selected { get; set; }
        /// <summary>
        /// 是否单击选中
        /// </summary>
        public virtual bool IsClickSelect { get { return true; } }
        /// <summary>
        /// 是否独立操作
        /// </summary>
        public virtual bool IsDoIndependent { get { return false; } }
        /// <summary>
        /// 元素类型
        /// </summary>
        public Type ElementType
        {
            get
            {
                // Null for an interface or abstract T, since no concrete element can be created
                // from it; callers must handle null.
                var type = typeof(T);
                if (type.IsInterface || type.IsAbstract)
                    return null;
                else
                    return type;
            }
        }
        /// <summary>
        /// 操作对象
        /// </summary>
        protected IObject m_OperateObject;
        /// <summary>
        /// 对象信息继承接口
        /// </summary>
        public abstract IInfo Info { get; }
        /// <summary>
        /// 旧值
        /// </summary>
        public virtual object OldParam { get; }
        /// <summary>
        /// 执行操作
        /// </summary>
        public virtual void Operate() { }
        /// <summary>
        /// All Operate and UnOperate overloads do nothing by default; subclasses override only the
        /// forms they use.
        /// </summary>
        public virtual void Operate(object param) { }
        /// <summary>
        /// 取消操作
        /// </summary>
        public virtual void UnOperate() { }
        public virtual void UnOperate(object param) { }
    }
}
