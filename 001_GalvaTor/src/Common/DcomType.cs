namespace GalvaTor.Common
{
    /// <summary>
    /// icom_id of the screenshot question sent to the students (the values of QuestionType).
    /// </summary>
    public enum DcomType
    {
        ShortAnswer = QuestionType.EssayQuestion,
        Blackboard = QuestionType.HDTBQuestion,
        OtherTypeScreenshot = QuestionType.Other
    }
}
