namespace GalvaTor.Common
{
    /// <summary>
    /// 表扬类型
    /// </summary>
    public enum PraiseType
    {
        /// <summary>
        /// 回答很正确
        /// </summary>
        GoodAnswer = 1,
        /// <summary>
        /// 表现积极
        /// </summary>
        BeProactive = 2,
        /// <summary>
        /// 富有合作精神
        /// </summary>
        TeamWork = 3
    }
}
