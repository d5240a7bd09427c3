namespace Ebook.Utils
{
    /// <summary>
    /// The reader's launch parameters, filled by App.OnStartup from its JSON argument.
    /// </summary>
    public class GlobalParams
    {
        public static GlobalParams Instance { get; } = new GlobalParams();

        public string Guid { get; set; }
        public int CurrentPageno { get; set; }
        public string ResourceId { get; set; }
        public bool IsStartuping { get; set; }
        public string Domain { get; set; }
        public bool IsSyningEbook { get; set; }
    }
}
