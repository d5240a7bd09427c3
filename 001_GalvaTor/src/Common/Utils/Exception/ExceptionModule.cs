namespace GalvaTor.Common.Utils.Exception
{
    /// <summary>
    /// 异常类型
    /// </summary>
    public enum ExceptionModule
    {
        /// <summary>
        /// 主线程(UI)出现的异常
        /// </summary>
        MainThread,
        /// <summary>
        /// 子线程出现的异常
        /// </summary>
        ChildThread,
        /// <summary>
        /// 任务线程出现的异常
        /// </summary>
        Task
    }
}
