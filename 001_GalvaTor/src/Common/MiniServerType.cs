namespace GalvaTor.Common
{
    /// <summary>
    /// 简易服务器类型标识
    /// </summary>
    public enum MiniServerType
    {
        /// <summary>
        /// 网页
        /// </summary>
        Webpage = 1,
        /// <summary>
        /// 遥控器
        /// </summary>
        RemoteControl = 2,
        /// <summary>
        /// 工具栏
        /// </summary>
        Toolbar = 4,
        /// <summary>
        /// 应用
        /// </summary>
        AirApp = 5,
        /// <summary>
        /// 画笔
        /// </summary>
        TeacherBrush = 16
    }
}
