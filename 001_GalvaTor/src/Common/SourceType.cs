namespace GalvaTor.Common
{
    /// <summary>
    /// The source a command names: the teacher's air app (the number MiniServerCommManager sends).
    /// </summary>
    public enum SourceType
    {
        Teacher = MiniServerType.AirApp
    }
}
