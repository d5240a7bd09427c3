namespace CourseCommon
{
    /// <summary>
    /// The targets of the local message service (the type parameter of its send and pull URLs).
    /// </summary>
    public class NetContent
    {
        public enum ContentType
        {
            TYPE_PLUGIN = 1,
            TYPE_TRAY = 3,
            TYPE_TOOLBAR = 4,
            TYPE_AIRAPP = 5,
            TYPE_EBOOK = 17,
            TYPE_RECORDER = 19,
            // The browser's own number is not in the files; this one is distinct from the others.
            TYPE_ANBROWSER = 20,
        }
    }
}
