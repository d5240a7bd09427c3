namespace GalvaTor.Common.IPlug.Enums
{
    /// <summary>
    /// 笔迹模式
    /// </summary>
    public enum InkMode
    {
        /// <summary>
        /// 清除
        /// </summary>
        Clear = 0,
        /// <summary>
        /// 无任何事件
        /// </summary>
        None = 0,
        /// <summary>
        /// 进行笔迹画
        /// </summary>
        Ink = 1,
        /// <summary>
        /// 选择
        /// </summary>
        Select = 2,
        /// <summary>
        /// 笔迹点橡皮擦
        /// </summary>
        EraserPoint = 3,
        /// <summary>
        /// 笔迹原子橡皮擦
        /// </summary>
        EraserObject = 4,
        /// <summary>
        /// 笔迹区域橡皮擦
        /// </summary>
        EraserRegion = 5,
    }
}
