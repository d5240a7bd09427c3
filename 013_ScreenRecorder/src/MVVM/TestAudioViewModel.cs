using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ScreenRecorder.Model;

namespace ScreenRecorder.MVVM
{
    /// <summary>
    /// State of the audio test dialog. The volumes run from 0 to 100 and the test values (the
    /// endpoints' peak meters) from 0 to 1. The volumes start at 50: the tests play at the volume
    /// times 0.01, so a start at 0 would leave both silent.
    /// </summary>
    public class TestAudioViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<DeviceInfo> MicrophoneDevices { get; } = new ObservableCollection<DeviceInfo>();
        public ObservableCollection<DeviceInfo> SpeakerDevices { get; } = new ObservableCollection<DeviceInfo>();

        private DeviceInfo _selectedMicrophone;
        public DeviceInfo SelectedMicrophone { get => _selectedMicrophone; set => Set(ref _selectedMicrophone, value); }

        private DeviceInfo _selectedSpeaker;
        public DeviceInfo SelectedSpeaker { get => _selectedSpeaker; set => Set(ref _selectedSpeaker, value); }

        private bool _isMicrophoneTest;
        public bool IsMicrophoneTest { get => _isMicrophoneTest; set => Set(ref _isMicrophoneTest, value); }

        private bool _isSpeakerTest;
        public bool IsSpeakerTest { get => _isSpeakerTest; set => Set(ref _isSpeakerTest, value); }

        private int _microphoneVolume = 50;
        public int MicrophoneVolume { get => _microphoneVolume; set => Set(ref _microphoneVolume, value); }

        private int _speakerVolume = 50;
        public int SpeakerVolume { get => _speakerVolume; set => Set(ref _speakerVolume, value); }

        private float _microphoneTestValue;
        public float MicrophoneTestValue { get => _microphoneTestValue; set => Set(ref _microphoneTestValue, value); }

        private float _speakerTestValue;
        public float SpeakerTestValue { get => _speakerTestValue; set => Set(ref _speakerTestValue, value); }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
