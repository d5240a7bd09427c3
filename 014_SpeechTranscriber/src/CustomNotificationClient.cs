using System;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace SpeechTranscriber
{
    /// <summary>
    /// Receives the audio endpoint notifications and raises the added and removed ones with the
    /// endpoint id. They arrive on a thread of the audio service, not the UI thread.
    /// </summary>
    public class CustomNotificationClient : IMMNotificationClient
    {
        public event Action<string> DeviceAdded;

        public event Action<string> DeviceRemoved;

        public void OnDeviceAdded(string pwstrDeviceId)
        {
            DeviceAdded?.Invoke(pwstrDeviceId);
        }

        public void OnDeviceRemoved(string deviceId)
        {
            DeviceRemoved?.Invoke(deviceId);
        }

        /// <summary>
        /// Plugging a known microphone in or out changes its state rather than adding or removing
        /// the endpoint, so the change is raised the same way.
        /// </summary>
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            if (newState == DeviceState.Active)
            {
                DeviceAdded?.Invoke(deviceId);
            }
            else
            {
                DeviceRemoved?.Invoke(deviceId);
            }
        }

        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
        }

        public void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key)
        {
        }
    }
}
