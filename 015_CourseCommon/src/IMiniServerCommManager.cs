namespace CourseCommon
{
    /// <summary>
    /// What shared code needs of a program's MiniServerCommManager: sending an action to a target.
    /// </summary>
    public interface IMiniServerCommManager
    {
        void sendAction(int cmd_id, string content, int type);
    }
}
