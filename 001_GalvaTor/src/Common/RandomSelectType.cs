namespace GalvaTor.Common
{
    /// <summary>
    /// 随机选模式
    /// </summary>
    public enum RandomSelectType
    {
        /// <summary>
        /// 学生
        /// </summary>
        Student = 1,
        /// <summary>
        /// 小组
        /// </summary>
        Group = 2
    }
}
