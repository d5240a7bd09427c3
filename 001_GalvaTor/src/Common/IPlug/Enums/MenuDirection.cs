namespace GalvaTor.Common.IPlug.Enums
{
    /// <summary>
    /// 菜单排列方向
    /// </summary>
    public enum MenuDirection
    {
        /// <summary>
        /// 从左到右
        /// </summary>
        LeftRight = 0,
        /// <summary>
        /// 从右到左
        /// </summary>
        RightLeft,
        /// <summary>
        /// 从上到下
        /// </summary>
        TopBottom,
        /// <summary>
        /// 从下到上
        /// </summary>
        BottomTop,
    }
}
