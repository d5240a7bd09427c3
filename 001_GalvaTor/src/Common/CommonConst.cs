using System;
using System.IO;

namespace GalvaTor.Common
{
    /// <summary>
    /// Files the blackboard and the screenshot share, under the program's folder.
    /// </summary>
    public static class CommonConst
    {
        /// <summary>
        /// Folder (ending with a separator) the downloaded blackboard pages are kept in.
        /// </summary>
        public static string BlackboardImagCachPath
        {
            get
            {
                var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BlackboardCach") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The screenshot the blackboard opens as a page.
        /// </summary>
        public static string ScreenshootImagPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "screenshoot.png"); }
        }
    }
}
