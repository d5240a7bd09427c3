namespace ScreenRecorder.Model
{
    /// <summary>
    /// An audio endpoint as the test dialog lists it: the endpoint ID and its friendly name.
    /// </summary>
    public class DeviceInfo
    {
        public string DeviceId { get; }
        public string DeviceName { get; }

        public DeviceInfo(string id, string name)
        {
            DeviceId = id;
            DeviceName = name;
        }
    }
}
