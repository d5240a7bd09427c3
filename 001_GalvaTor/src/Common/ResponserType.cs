namespace GalvaTor.Common
{
    /// <summary>
    /// 答题器类型
    /// </summary>
    public enum ResponserType
    {
        /// <summary>
        /// 准备（1-进入应答器模式）
        /// </summary>
        Ready = 1,
        /// <summary>
        /// 开始（2-开始应答）
        /// </summary>
        Start = 2,
        /// <summary>
        /// 结束（3-结束应答）
        /// </summary>
        End = 3,
        /// <summary>
        /// 成功（4-接受应答器成功）
        /// </summary>
        Success = 4
    }
}
