using System.IO;
using Newtonsoft.Json;

namespace GalvaTor.Common
{
    /// <summary>
    /// Reads and writes an object as a JSON file (the blackboard's and the brush's settings).
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// Null when the file is not there.
        /// </summary>
        public static T DeserializeFromFile<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        /// <summary>
        /// Writes obj to dir/fileName, creating dir, replacing the file.
        /// </summary>
        public static void SerializerToFile(object obj, string dir, string fileName)
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, fileName), JsonConvert.SerializeObject(obj));
        }
    }
}
