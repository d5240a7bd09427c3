namespace GalvaTor.Common
{
    /// <summary>
    /// 问题类型
    /// </summary>
    public enum QuestionType
    {
        /// <summary>
        /// 互动题(4692)
        /// </summary>
        HDTBQuestion = 4692,
        /// <summary>
        /// 作文题(4629)
        /// </summary>
        EssayQuestion = 4629,
        /// <summary>
        /// 其它题(5005)
        /// </summary>
        Other = 5005,
    }
}
