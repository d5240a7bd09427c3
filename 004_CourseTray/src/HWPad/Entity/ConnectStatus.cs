using System.Windows;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// Pad connection states raised through OnConnectStatus.
    /// </summary>
    public enum ConnectStatus
    {
        /// <summary>
        /// 连接
        /// </summary>
        Connect = 0,
        /// <summary>
        /// 断开
        /// </summary>
        Disconnect = 1
    }
}
