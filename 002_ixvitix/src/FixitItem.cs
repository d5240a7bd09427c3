namespace ixvitix
{
    /// <summary>
    /// 用于表示修复项
    /// </summary>
    class FixitItem
    {
        /// <summary>
        /// 是否有此文件(true说明存在此文件)
        /// </summary>
        public bool CheckReuslt { get; set; }

        /// <summary>
        /// 标识修复项
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
