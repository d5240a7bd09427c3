namespace Ebook.DataBase
{
    /// <summary>
    /// Tells the write queue which statement to run for a queued resource record.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 插入
        /// </summary>
        Insert,
        /// <summary>
        /// 更新
        /// </summary>
        Update,
        /// <summary>
        /// 替换
        /// </summary>
        Replace
    }
}
