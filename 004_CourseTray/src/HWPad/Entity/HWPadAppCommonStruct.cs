namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// 手写板类型
    /// </summary>
    public enum HWPadType
    {
        Robotpen = 1,
        PenDo = 2
    }

    /// <summary>
    /// 题目类型
    /// </summary>
    public enum TopicType
    {
        /// <summary>
        /// None is what GetTopicType returns for an unknown code.
        /// </summary>
        None = 0,
        Subjective = 1,
        TrueOrFalse = 2,
        SingleChoice = 3,
        MultipleChoices = 4,
        Responder = 5
    }

    /// <summary>
    /// The pen state of each pen data point.
    /// </summary>
    public enum PenStatusEnum
    {
        None = 0,
        /// <summary>
        /// 抬笔点
        /// </summary>
        OffFromBoard = 1,
        /// <summary>
        /// 落笔点
        /// </summary>
        OnTheBoard = 2
    }
}
