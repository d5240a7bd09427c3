namespace soltalio.Entity
{
    enum UpdateStatus
    {
        /// <summary>
        /// 初始值
        /// </summary>
        None,
        /// <summary>
        /// 需要更新
        /// </summary>
        NeedUpdate,
        /// <summary>
        /// 已经下载
        /// </summary>
        Downloaded,
        /// <summary>
        /// 自身需要更新
        /// </summary>
        UpdateSelf
    }
}
