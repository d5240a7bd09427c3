namespace GalvaTor.Common
{
    /// <summary>
    /// The local service's answer to /getBroadcast.
    /// </summary>
    public class BroadcastResponse
    {
        public int status { get; set; }
        public string msg { get; set; }
        public BroadcastData broadcast { get; set; }

        public bool IsSuccess
        {
            get
            {
                // Success needs status 1 and a msg of "ok" in any letter case, like the other
                // responses.
                return status == 1 && string.Equals(msg, "ok", System.StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
