namespace GalvaTor.Common
{
    /// <summary>
    /// cmd_id of the commands HttpHelper sends to the web page (the values of CommandIdType).
    /// </summary>
    public enum CommandType
    {
        Quit = CommandIdType.EndClass,
        ShutdownAppSuccess = CommandIdType.ShutdownSuccess,
        Praise = CommandIdType.SendPraise,
        StartupAppSuccess = CommandIdType.StartupSuccess,
        Responder = CommandIdType.ResponderCommand,
        RandomSelection = CommandIdType.RandomSelectResult,
        QuitAndAssignHomework = CommandIdType.EndClassAndPublishHomework
    }
}
