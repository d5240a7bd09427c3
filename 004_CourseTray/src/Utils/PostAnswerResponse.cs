namespace CourseTray.Utils
{
    /// <summary>
    /// Reply of the answer upload APIs; status 1 is success.
    /// </summary>
    public class PostAnswerResponse
    {
        public int status { get; set; }

        public string msg { get; set; }
    }
}
