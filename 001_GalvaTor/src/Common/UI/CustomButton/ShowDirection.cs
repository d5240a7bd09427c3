namespace GalvaTor.Common.UI.CustomButton
{
    /// <summary>
    /// 展示方向
    /// </summary>
    public enum ShowDirection
    {
        /// <summary>
        /// 左边到右边
        /// </summary>
        LeftRight = 0,
        /// <summary>
        /// 右边到左边
        /// </summary>
        RightLeft,
        /// <summary>
        /// 上边到下边
        /// </summary>
        TopBottom,
        /// <summary>
        /// 下边到上边
        /// </summary>
        BottomTop,
    }
}
