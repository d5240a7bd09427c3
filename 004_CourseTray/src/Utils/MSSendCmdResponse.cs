namespace CourseTray.Utils
{
    /// <summary>
    /// Reply of the local message service to a sent action; status 1 is success.
    /// </summary>
    public class MSSendCmdResponse
    {
        public int status { get; set; }

        public string msg { get; set; }
    }
}
