namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// The status part of every answer the random pick reads: success is status 1 with msg "ok".
    /// </summary>
    class GroupResponseDataObj
    {
        public int status { get; set; }
        public string msg { get; set; }

        public bool IsSuccess
        {
            get { return status == 1 && msg.ToLower() == "ok"; }
        }
    }
}
