using System.Collections.Generic;

namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// The groups of the class.
    /// </summary>
    class GroupResponseData : GroupResponseDataObj
    {
        public GroupList recordset { get; set; }

        public class GroupList
        {
            public List<ResponseGroupData> groups { get; set; }
        }
    }
}
