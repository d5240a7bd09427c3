namespace GalvaTor.Common
{
    /// <summary>
    /// One student of a roster or group as the web answers it.
    /// </summary>
    public class StudentInfo
    {
        public string userid { get; set; }
        public string real_name { get; set; }
        public string avatar { get; set; }
    }
}
