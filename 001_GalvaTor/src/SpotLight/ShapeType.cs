namespace GalvaTor.SpotLight
{
    /// <summary>
    /// 形状类型
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// 圆形
        /// </summary>
        Circle = 0,
        /// <summary>
        /// 矩形
        /// </summary>
        Rect = 1
    }
}
