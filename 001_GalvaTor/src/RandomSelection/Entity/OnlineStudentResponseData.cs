using System.Collections.Generic;

namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// The local service's online list: the ids of the students online.
    /// </summary>
    class OnlineStudentResponseData : GroupResponseDataObj
    {
        public OnlineUsers recordset { get; set; }

        public class OnlineUsers
        {
            public List<string> users { get; set; }
        }
    }
}
