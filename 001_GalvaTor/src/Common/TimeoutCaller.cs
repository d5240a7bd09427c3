namespace GalvaTor.Common
{
    /// <summary>
    /// 超时调用者
    /// </summary>
    /// <param name="sender"></param>
    public delegate void TimeoutCaller(object sender);
}
