using System.Collections.Generic;
using System.Linq;
using GalvaTor.RandomSelection.Entity;

namespace GalvaTor.RandomSelection
{
    static class Utils
    {
        /// <summary>
        /// The name to show; empty for none.
        /// </summary>
        public static string ParseUserName(string name)
        {
            return string.IsNullOrEmpty(name) ? string.Empty : name.Trim();
        }

        /// <summary>
        /// The picked students' or groups' ids as JSON strings separated by commas, to go inside
        /// a JSON array.
        /// </summary>
        public static string GetUidsFromDataList(object list)
        {
            var items = list as IEnumerable<DataBase> ?? Enumerable.Empty<DataBase>();
            return string.Join(",", items.Select(item => "\"" + item.GetId() + "\""));
        }
    }
}
