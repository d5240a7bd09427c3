namespace GalvaTor.Common
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// 画笔
        /// </summary>
        Brush = 1,
        /// <summary>
        /// 截屏审批
        /// </summary>
        ScreenshotsAndSend = 2,
        /// <summary>
        /// 黑板 
        /// </summary>
        Blackboard = 3,
        /// <summary>
        /// 应答器
        /// </summary>
        Responder = 4,
        /// <summary>
        /// 随机选
        /// </summary>
        RandomSelection = 5,
        /// <summary>
        /// 结束上课
        /// </summary>
        EndClass = 6,
        /// <summary>
        /// 聚光灯
        /// </summary>
        Spotlight = 7
    }

}
