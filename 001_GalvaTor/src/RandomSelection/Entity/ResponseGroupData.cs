using System.Collections.Generic;
using GalvaTor.Common;

namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// One group as the web answers it.
    /// </summary>
    class ResponseGroupData
    {
        public string id { get; set; }
        public string leader { get; set; }
        public string leaderName { get; set; }
        public string name { get; set; }
        public List<StudentInfo> students { get; set; }
    }
}
