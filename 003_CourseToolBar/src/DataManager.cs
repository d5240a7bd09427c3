using ManageLiteAV;

namespace CourseToolBar
{
    /// <summary>
    /// Holds the one TRTC cloud object the live windows share, and how videos fill their views.
    /// </summary>
    public class DataManager
    {
        private static readonly DataManager _instance = new DataManager();

        public ITRTCCloud trtcCloud;
        public TRTCVideoFillMode videoFillMode = TRTCVideoFillMode.TRTCVideoFillMode_Fit;

        private DataManager()
        {
            trtcCloud = ITRTCCloud.getTRTCShareInstance();
        }

        public static DataManager GetInstance()
        {
            return _instance;
        }
    }
}
