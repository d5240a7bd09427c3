/*
 * Declares handler signatures that report download progress as a double, and speed and status as
 * integers.
 */
namespace CourseTray
{
    public delegate void DownloadProgressEvent(object sender, double progress);

    public delegate void DownloadSpeedEvent(object sender, int speed);

    public delegate void DownloadStatusChangeEvent(object sender, int status);
}
