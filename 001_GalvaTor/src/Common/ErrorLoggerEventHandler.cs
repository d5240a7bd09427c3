namespace GalvaTor.Common
{
    /// <summary>
    /// 记录错误信息事件器
    /// </summary>
    /// <param name="msg">需记录的错误信息</param>
    public delegate void ErrorLoggerEventHandler(string msg);
}
