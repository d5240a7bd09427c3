namespace GalvaTor.SpotLight
{
    /// <summary>
    /// 方向类型
    /// </summary>
    public enum DirectionType
    {
        /// <summary>
        /// 左上
        /// </summary>
        LeftTop = 0,
        /// <summary>
        /// 左下
        /// </summary>
        LeftBottom = 1,
        /// <summary>
        /// 右上
        /// </summary>
        RightTop = 2,
        /// <summary>
        /// 右下
        /// </summary>
        RigthBottom = 3
    }

}
