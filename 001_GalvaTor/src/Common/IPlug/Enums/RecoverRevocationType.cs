using GalvaTor.Common.IPlug.Interfaces;

namespace GalvaTor.Common.IPlug.Enums
{
    /// <summary>
    /// 保存类型
    /// </summary>
    public enum RecoverRevocationType
    {
        /// <summary>
        /// 重置对象操作
        /// </summary>
        RedoObjectOperate,
        /// <summary>
        /// 撤销对象操作
        /// </summary>
        UndoObjectOperate,
        /// <summary>
        /// 重置对象
        /// </summary>
        RedoObject,
        /// <summary>
        /// 撤销对象
        /// </summary>
        UndoObject,
        /// <summary>
        /// 重置页面
        /// </summary>
        RedoPage,
        /// <summary>
        /// 撤销页面
        /// </summary>
        UndoPage,
    }
}
