namespace soltalio
{
    /// <summary>
    /// 下载状态: Util.DownloadFile 回调的 state 值
    /// </summary>
    enum DownloadStatus
    {
        /// <summary>
        /// 下载中: 每收到一块数据
        /// </summary>
        ICING = 0,
        /// <summary>
        /// 下载完成
        /// </summary>
        End = 1,
        /// <summary>
        /// 开始下载: 已知文件大小, 尚未写入
        /// </summary>
        Start = 9,
    }
}
