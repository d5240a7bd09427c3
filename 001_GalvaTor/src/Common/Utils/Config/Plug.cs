namespace GalvaTor.Common.Utils.Config
{
    /// <summary>
    /// One plug-in entry. Path is used exactly as written in the XML config.
    /// </summary>
    public class Plug
    {
        public string Path { get; set; }
    }
}
