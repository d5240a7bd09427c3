using System;
using System.IO;

namespace Ebook.Utils
{
    /// <summary>
    /// Where the cache lives: the three database files, the encrypted media (DataPath), partial
    /// downloads (TempPath) and staged updates (UpdatePath). DataPath and TempPath end with a
    /// separator because the callers append file names directly.
    /// </summary>
    public static class PathConst
    {
        public static string Root { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ebook");

        public static string BookDB => Path.Combine(Root, "db", "BookDB.db");
        public static string PageDB => Path.Combine(Root, "db", "PageDB.db");
        public static string ResourceDB => Path.Combine(Root, "db", "ResourceDB.db");
        public static string DataPath => Path.Combine(Root, "data") + Path.DirectorySeparatorChar;
        public static string TempPath => Path.Combine(Root, "temp") + Path.DirectorySeparatorChar;
        public static string UpdatePath => Path.Combine(Root, "update");
    }
}
