namespace GalvaTor.Common
{
    /// <summary>
    /// 命令id类型
    /// </summary>
    public enum CommandIdType
    {
        /// <summary>
        /// 浏览器通知后台教师端结束上课
        /// </summary>
        EndClass = 2,
        /// <summary>
        /// 截屏并发送到浏览器display页面
        /// </summary>
        ScreenshotAndSend = 4,
        /// <summary>
        /// 关闭完成
        /// </summary>
        ShutdownSuccess = 14,
        /// <summary>
        /// 发送表扬
        /// </summary>
        SendPraise = 15,
        /// <summary>
        /// 启动完成
        /// </summary>
        StartupSuccess = 16,
        /// <summary>
        /// 打开应用
        /// </summary>
        StartApp = 18,
        /// <summary>
        /// 关闭应用
        /// </summary>
        StopApp = 19,
        /// <summary>
        /// 浏览器通知后台打开应用
        /// </summary>
        BrowserStartApp = 31,
        /// <summary>
        /// 应答器命令
        /// </summary>
        ResponderCommand = 32,
        /// <summary>
        /// 通知应答器的wfid
        /// </summary>
        NotifyResponderId = 33,
        /// <summary>
        /// 广播随机选中数据
        /// </summary>
        RandomSelectResult = 38,
        /// <summary>
        /// 聚光灯
        /// </summary>
        Spotlight = 44,
        /// <summary>
        /// 画笔命令
        /// </summary>
        BrushData = 53,
        /// <summary>
        /// 结束课堂并发送作业
        /// </summary>
        EndClassAndPublishHomework = 66,
        /// <summary>
        /// 是否可以布置作业
        /// </summary>
        IsEnableAssignHomework = 67
    }
}
