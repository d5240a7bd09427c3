namespace GalvaTor.Common.IPlug.Enums
{
    /// <summary>
    /// 对象类型
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow,
        /// <summary>
        /// 笔迹
        /// </summary>
        Ink,
        /// <summary>
        /// 元素
        /// </summary>
        Element,
    }
}
