/*
 * Download callback: byte totals are passed by ref, alongside the streams, response, file
 * information and an integer state.
 */
namespace GalvaTor.Common.Utils
{
    public interface IDownload
    {
        void callback(ref long totalBytes, ref long totalDownloadBytes, System.IO.Stream netStream, System.IO.Stream fileStream, System.Net.HttpWebResponse httpWebResponse, System.IO.FileInfo fileInfo, int state);
    }
}
