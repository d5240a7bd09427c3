using System;
using GalvaTor.Common.IPlug.Interfaces;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 图形操作接口
    /// </summary>
    public interface IObjectOperate<out T> where T : IObjectOperateElement
    {
        /// <summary>
        /// 操作信息
        /// </summary>
        IInfo Info { get; }

        /// <summary>
        /// 对应图形
        /// </summary>
        IObject Object { get; }

        /// <summary>
        /// 是否已经选择了此操作？选择了此操作并且Object不为空则IsDoIndependent应该为true
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// 点击后是否可以立即选中并激活
        /// </summary>
        bool IsClickSelect { get; }

        /// <summary>
        /// 是否可以脱离操作所属对象进行单独操作
        /// </summary>
        bool IsDoIndependent { get; }

        /// <summary>
        /// 操作元素类型
        /// </summary>
        Type ElementType { get; }

        /// <summary>
        /// 旧参数值
        /// </summary>
        object OldParam { get; }

        /// <summary>
        /// 操作
        /// </summary>
        void Operate();
        /// <summary>
        /// 操作
        /// </summary>
        void Operate(object param);
        /// <summary>
        /// 撤销操作
        /// </summary>
        void UnOperate();
        /// <summary>
        /// 撤销操作
        /// </summary>
        void UnOperate(object param);
    }
}
