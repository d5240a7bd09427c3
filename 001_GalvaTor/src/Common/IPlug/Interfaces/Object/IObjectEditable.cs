namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 对象可编辑
    /// </summary>
    public interface IObjectEditable
    {
        /// <summary>
        /// 是否允许删除
        /// </summary>
        bool CanDelete { get; }

        /// <summary>
        /// 是否允许切换层次
        /// </summary>
        bool CanChangeLayer { get; }

        /// <summary>
        /// 是否允许锁定
        /// </summary>
        bool CanLock { get; }

        /// <summary>
        /// 是否允许添加源
        /// </summary>
        bool CanAddSource { get; }

        /// <summary>
        /// 是否允许复制
        /// </summary>
        bool CanCopy { get; }

        /// <summary>
        /// 是否允许缩小
        /// </summary>
        bool CanMinimize { get; }

        /// <summary>
        /// 是否允许拖动
        /// </summary>
        bool CanDrag { get; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        bool IsLock { get; set; }

        /// <summary>
        /// 是否缩小
        /// </summary>
        bool IsMinimize { get; set; }

        /// <summary>
        /// Z排序
        /// </summary>
        int ZIndex { get; set; }

        /// <summary>
        /// 画布图片
        /// </summary>
        Litimg Litimg { get; set; }
    }
}
