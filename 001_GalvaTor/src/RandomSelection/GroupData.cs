using System;
using System.Collections.Generic;
using GalvaTor.RandomSelection.Entity;

namespace GalvaTor.RandomSelection
{
    /// <summary>
    /// One group of the class with its leader and students.
    /// </summary>
    [Serializable]
    public class GroupData : DataBase
    {
        public string id { get; set; }
        public string leader { get; set; }
        public string leaderName { get; set; }
        public string name { get; set; }
        public List<StudentData> students { get; set; }

        public override string GetId()
        {
            return id;
        }
    }
}
