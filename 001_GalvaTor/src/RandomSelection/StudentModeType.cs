namespace GalvaTor.RandomSelection
{
    /// <summary>
    /// 学生模式
    /// </summary>
    enum StudentModeType
    {
        /// <summary>
        /// 学生
        /// </summary>
        Student = 0,
        /// <summary>
        /// 上线
        /// </summary>
        Online = 1,
        /// <summary>
        /// 全体
        /// </summary>
        All = 2,
        /// <summary>
        /// 分组
        /// </summary>
        Group = 3
    }

}
