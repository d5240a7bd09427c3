using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using NAudio.Wave;

namespace CourseCommon.Helper
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Opens an MP3 embedded in the calling program as "&lt;assembly&gt;.Resources.&lt;file&gt;" for
        /// playback, or returns null when it is missing or cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WaveStream CreateInputStream(string resourceFileName)
        {
            Assembly asm = Assembly.GetCallingAssembly();
            try
            {
                if (resourceFileName.EndsWith(".mp3"))
                {
                    Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + ".Resources." + resourceFileName);
                    return new WaveChannel32(new Mp3FileReader(stream));
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
