namespace GalvaTor.Responder
{
    /// <summary>
    /// 应答器状态
    /// </summary>
    enum ResponderStatus
    {
        /// <summary>
        /// 初始化
        /// </summary>
        Ready = 0,
        /// <summary>
        /// 开始
        /// </summary>
        Start = 1,
        /// <summary>
        /// 接受到应答器
        /// </summary>
        RecvResponder = 2,
        /// <summary>
        /// 结束
        /// </summary>
        End = 3
    }
}
