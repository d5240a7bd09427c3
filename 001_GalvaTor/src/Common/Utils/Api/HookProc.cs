namespace GalvaTor.Common.Utils.Api
{
    /// <summary>
    /// 钩子过滤函数
    /// </summary>
    /// <param name="nCode"></param>
    /// <param name="wParam"></param>
    /// <param name="lParam"></param>
    /// <returns></returns>
    public delegate int HookProc(int nCode, int wParam, nint lParam);
}
