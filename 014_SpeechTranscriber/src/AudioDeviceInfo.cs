namespace SpeechTranscriber
{
    /// <summary>
    /// A microphone of the list. DeviceNumber is its WaveIn device number, which differs from the
    /// list index once devices are filtered out; -1 means no device to capture from.
    /// </summary>
    public class AudioDeviceInfo
    {
        public AudioDeviceInfo(string id, string name)
        {
            DeviceID = id;
            Name = name;
        }

        public string DeviceID { get; }

        public string Name { get; }

        public int DeviceNumber { get; set; } = -1;

        /// <summary>
        /// The combo box shows the item's text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
