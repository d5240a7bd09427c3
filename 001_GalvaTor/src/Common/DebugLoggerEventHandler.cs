namespace GalvaTor.Common
{
    /// <summary>
    /// 记录输出信息事件器
    /// </summary>
    /// <param name="msg">需记录的信息</param>
    public delegate void DebugLoggerEventHandler(string msg);
}
