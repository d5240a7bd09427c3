/*
 * Serializable student record of id, display name and image URL; GetId exposes the id as its
 * DataBase identifier.
 */
using System;
using GalvaTor.RandomSelection.Entity;

namespace GalvaTor.RandomSelection
{
    [Serializable]
    public class StudentData: DataBase
    {
        public string id { get; set; }
        public string name { get; set; }
        public string image { get; set; }

        public override string GetId()
        {
            return id;
        }
    }
}
