namespace GalvaTor.Common.PagePlug.InkPanel
{
    /// <summary>
    /// None is 0, the default before any of the states below applies.
    /// </summary>
    public enum ControllerType
    {
        None,
        /// <summary>
        /// 已选择对象
        /// </summary>
        Ready,
        /// <summary>
        /// 处于范围内
        /// </summary>
        Region,
        /// <summary>
        /// 操作控制器
        /// </summary>
        Controller,
    }
}
