using System.Windows.Controls;
using System.Windows.Media;
using ManageLiteAV;

namespace CourseToolBar.Live
{
    /// <summary>
    /// The area a user's video is shown in. It registers the user's stream with the cloud object;
    /// the frames themselves come from the TRTC renderer, which the stand-in SDK does not have, so
    /// the area stays black.
    /// </summary>
    public class TXLiteAVVideoView : Border
    {
        public string UserId { get; private set; }
        public TRTCVideoFillMode RenderMode { get; private set; } = TRTCVideoFillMode.TRTCVideoFillMode_Fit;

        public TXLiteAVVideoView()
        {
            Background = Brushes.Black;
        }

        public bool RegEngine(string userId, TRTCVideoStreamType streamType, ITRTCCloud engine, bool local = false)
        {
            UserId = userId;
            return engine != null;
        }

        public void RemoveEngine(ITRTCCloud engine)
        {
            UserId = null;
        }

        public void SetRenderMode(TRTCVideoFillMode renderMode)
        {
            RenderMode = renderMode;
        }
    }
}
