/*
 * Runs a modal audio check window where the user picks a microphone and a speaker, tests each, and
 * sets their volumes. On load it lists the active capture and render endpoints, keys them by ID in
 * one dictionary, and selects the system defaults. The microphone test captures from the chosen
 * endpoint into a buffer that a player plays back at once, and each capture callback sends the
 * endpoint's peak level to the view model. The speaker test plays a bundled clip on the matching
 * output device, and a timer polls that endpoint's peak level. Each button press toggles its test,
 * and the Reset methods undo all setup.
 */
using CourseCommon.Helper;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using ScreenRecorder.Log;
using ScreenRecorder.Model;
using ScreenRecorder.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;

namespace ScreenRecorder
{
    /// <summary>
    /// TestAudioWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TestAudioWindow : Window
    {
        /// <summary>
        /// Live capture from the selected microphone; it is non-null only while the microphone test
        /// runs.
        /// </summary>
        private WasapiCapture _capture;
        /// <summary>
        /// Bridges the capture callbacks and the player: capture writes bytes in, and the player
        /// reads them out.
        /// </summary>
        private BufferedWaveProvider _bufferedWaveProvider;
        /// <summary>
        /// Plays captured microphone audio back so the user can hear the input.
        /// </summary>
        private WaveOut _player;
        /// <summary>
        /// Plays the test clip during the speaker test.
        /// </summary>
        private WaveOutEvent _waveOutEvent;
        /// <summary>
        /// Polls the speaker's peak meter while the speaker test runs.
        /// </summary>
        private System.Windows.Forms.Timer _playSpeakerTimer = null;
        private TestAudioViewModel _viewModel = new TestAudioViewModel();
        /// <summary>
        /// Holds both capture and render endpoints keyed by device ID. Placeholder IDs are never
        /// added, so every ContainsKey check fails for them.
        /// </summary>
        private Dictionary<string, MMDevice> _dictAVDevice = new Dictionary<string, MMDevice>();
        public TestAudioWindow()
        {
            InitializeComponent();
            // The view model holds the device lists, selections, volumes, test flags and meter
            // values the XAML binds to.
            this.DataContext = _viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //获取麦克风设备
            List<MMDevice> microphoneDeviceList = GetDeviceList(DataFlow.Capture);
            //获取扬声器设备
            List<MMDevice> speakerDeviceList = GetDeviceList(DataFlow.Render);
            foreach (MMDevice device in microphoneDeviceList)
            {
                _viewModel.MicrophoneDevices.Add(new DeviceInfo(device.ID, device.FriendlyName));
                // Dictionary.Add throws on a repeated ID, which would stop the rest of loading.
                _dictAVDevice.Add(device.ID, device);
            }

            foreach (MMDevice device in speakerDeviceList)
            {
                _viewModel.SpeakerDevices.Add(new DeviceInfo(device.ID, device.FriendlyName));
                _dictAVDevice.Add(device.ID, device);
            }
            //没有麦克风设备
            if (_viewModel.MicrophoneDevices.Count == 0)
            {
                // The placeholder's ID is not in the dictionary, so the microphone test and the
                // volume slider do nothing while it is selected.
                DeviceInfo deviceInfo = new DeviceInfo("noMicrophoneDevice", "没有麦克风设备");
                _viewModel.MicrophoneDevices.Add(deviceInfo);
                _viewModel.SelectedMicrophone = deviceInfo;
            }

            //没有扬声器设备
            if (_viewModel.SpeakerDevices.Count == 0)
            {
                DeviceInfo deviceInfo = new DeviceInfo("noSpeakerDevice", "没有扬声器设备");
                _viewModel.SpeakerDevices.Add(deviceInfo);
                _viewModel.SelectedSpeaker = deviceInfo;
            }

            // Either call returns null if no default endpoint can be read.
            MMDevice defaultMicrophone = GetDefaultDevice(DataFlow.Capture, Role.Multimedia);
            MMDevice defaultSpeaker = GetDefaultDevice(DataFlow.Render, Role.Multimedia);
            if (defaultMicrophone != null)
            {
                // The default is selected only if it is among the listed active endpoints.
                // Otherwise the selection stays as it was.
                DeviceInfo info = _viewModel.MicrophoneDevices.FirstOrDefault(x => x.DeviceId == defaultMicrophone.ID);
                if (info != null)
                {
                    _viewModel.SelectedMicrophone = info;
                }
            }
            if (defaultSpeaker != null)
            {
                DeviceInfo info = _viewModel.SpeakerDevices.FirstOrDefault(s => s.DeviceId == defaultSpeaker.ID);
                if (info != null)
                {
                    _viewModel.SelectedSpeaker = info;
                }
            }
        }

        /// <summary>
        /// Clears the flag and meter, then stops and disposes the player and the timer. Each field
        /// is null-checked, so the method also works after a partial setup, as in the catch path,
        /// and when it is called twice.
        /// </summary>
        private void ResetSpeakerTest()
        {
            _viewModel.IsSpeakerTest = false;
            _viewModel.SpeakerTestValue = 0;
            if (_waveOutEvent != null)
            {
                _waveOutEvent.Stop();
                _waveOutEvent.Dispose();
                _waveOutEvent = null;
            }
            if (_playSpeakerTimer != null)
            {
                _playSpeakerTimer.Stop();
                _playSpeakerTimer.Dispose();
                _playSpeakerTimer = null;
            }
        }

        /// <summary>
        /// Stops playback first, then stops capture and drops the reference so the next test
        /// creates a fresh capture.
        /// </summary>
        private void ResetMicrophoneTest()
        {
            _viewModel.IsMicrophoneTest = false;
            if (_player != null)
            {
                _player.Stop();
                _player.Dispose();
                _player = null;
            }
            if (_capture != null)
            {
                _capture.StopRecording();
                _capture = null;
            }
        }

        /// <summary>
        /// Stops any running test so no device stays open after the window closes.
        /// </summary>
        private void CloseWindow()
        {
            if (_viewModel.IsSpeakerTest)
            {
                ResetSpeakerTest();
            }
            if (_viewModel.IsMicrophoneTest)
            {
                ResetMicrophoneTest();
            }
            // Setting DialogResult closes a window shown with ShowDialog and hands true back to
            // the caller.
            DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Runs on mouse-up only, so the volume changes once the drag ends. The 0–100 slider value
        /// becomes a 0–1 gain: 40 gives 0.4.
        /// </summary>
        private void btnSpeakerSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = e.Source as Slider;
            _viewModel.SpeakerVolume = (int)(slider.Value);
            if (_waveOutEvent != null)
            {
                _waveOutEvent.Volume = _viewModel.SpeakerVolume * 0.01f;
            }
        }

        /// <summary>
        /// Sets the endpoint's system input level and the local playback gain to the same fraction.
        /// For example, 75 sets both to 0.75.
        /// </summary>
        private void BtnMicrophoneSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = e.Source as Slider;
            int v = (int)(slider.Value);
            _viewModel.MicrophoneVolume = v;
            string currentDeviceId = _viewModel.SelectedMicrophone?.DeviceId;
            if (currentDeviceId != null && _dictAVDevice.ContainsKey(currentDeviceId))
            {
                _dictAVDevice[currentDeviceId].AudioEndpointVolume.MasterVolumeLevelScalar = v / 100.0f;
            }
            if (_player != null)
            {
                _player.Volume = _viewModel.MicrophoneVolume * 0.01f;
            }
        }

        private void btnOkButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// A second press while the test runs stops it instead of starting another.
        /// </summary>
        private void btnMicrophoneTest_Click(object sender, RoutedEventArgs e)
        {
            #region test
            if (_viewModel.IsMicrophoneTest)
            {
                ResetMicrophoneTest();
                return;
            }

            //选择的麦克风地址和GUID
            string currentDeviceId = _viewModel.SelectedMicrophone?.DeviceId;
            //无可用麦克风设备
            if (currentDeviceId == null || !_dictAVDevice.ContainsKey(currentDeviceId))
            {
                return;
            }
            // The flag is set before setup so that the catch path's reset also clears it.
            _viewModel.IsMicrophoneTest = true;
            try
            {
                // Shared mode with 48 kHz, 32-bit, two-channel audio yields 48000 × 4 × 2 =
                // 384,000 bytes per second into the buffer.
                _capture = new WasapiCapture(_dictAVDevice[currentDeviceId])
                {
                    ShareMode = AudioClientShareMode.Shared,
                    WaveFormat = new WaveFormat(48000, 32, 2),
                };
                _capture.DataAvailable += CaptureOnDataAvailable;

                // The buffer takes the capture's format so the player reads the bytes exactly as
                // they were recorded.
                _bufferedWaveProvider = new BufferedWaveProvider(_capture.WaveFormat);
                _player = new WaveOut();
                _player.Volume = _viewModel.MicrophoneVolume * 0.01f;

                _player.Init(_bufferedWaveProvider);
                _player.Play();
                // Started last, once the buffer and handler its callbacks use exist.
                _capture.StartRecording();
            }
            catch (Exception ex)
            {
                // Undoes whatever part of the setup succeeded before the exception.
                ResetMicrophoneTest();
                Singleton<ScreenRecorderLog>.Instance.Error($"TestAudioWindow::btnMicrophoneTest_Click exception:{ex}",null);
            }
            #endregion
        }

        /// <summary>
        /// Toggles the speaker test in the same way as the microphone button.
        /// </summary>
        private void btnSpeakerTest_Click(object sender, RoutedEventArgs e)
        {
            #region 新方案
            if (_viewModel.IsSpeakerTest)
            {
                ResetSpeakerTest();
                return;
            }
            if (_viewModel.SelectedSpeaker == null)
            {
                return;
            }
            _viewModel.IsSpeakerTest = true;
            try
            {
                _waveOutEvent = new WaveOutEvent();
                //选择输出设备
                string deviceName = _viewModel.SelectedSpeaker.DeviceName;
                if (deviceName != null && !deviceName.Equals(""))
                {
                    // WaveOut devices are indexed by number and report only a product name. The
                    // first device whose product name appears within the selected friendly name is
                    // used. If none matches, DeviceNumber keeps its default.
                    for (int n = 0; n < WaveOut.DeviceCount; n++)
                    {
                        var caps = WaveOut.GetCapabilities(n);
                        if (deviceName.Contains(caps.ProductName))
                        {
                            _waveOutEvent.DeviceNumber = n;
                            break;
                        }
                    }
                }
                // Opens the bundled test clip. If it cannot be opened, the error is logged and the
                // method returns without starting playback.
                WaveStream waveProvider = ResourceHelper.CreateInputStream("test_bgm.mp3");
                if (waveProvider == null)
                {
                    Singleton<ScreenRecorderLog>.Instance.Error("TestAudioWindow::btnSpeakerTest_Click waveProvider is null", null);
                    return;
                }
                _waveOutEvent.Init(waveProvider);
                _waveOutEvent.Play();
                //调整音量
                _waveOutEvent.Volume = _viewModel.SpeakerVolume * 0.01f;
                // Fires when the clip ends or playback is stopped, and ends the tests from there.
                _waveOutEvent.PlaybackStopped += WaveOutEvent_PlaybackStopped;

                //指定间隔获取扬声器测试值(10毫秒)
                _playSpeakerTimer = new System.Windows.Forms.Timer();
                // A WinForms timer ticks on the UI thread, so the handler can write to the view
                // model directly.
                _playSpeakerTimer.Interval = 10;
                _playSpeakerTimer.Tick += OnSpeakerTimerTick;
                _playSpeakerTimer.Start();
            }
            catch (Exception ex)
            {
                ResetSpeakerTest();
                Singleton<ScreenRecorderLog>.Instance.Error($"TestAudioWindow::btnSpeakerTest_Click exception:{ex}", null);
            }
            #endregion
        }

        #region GetDevice
        /// <summary>
        /// 获取输入或输出音频设备列表
        /// </summary>
        /// <param name="dataFlow"></param>
        /// <returns></returns>
        public static List<MMDevice> GetDeviceList(DataFlow dataFlow)
        {
            // Returns an empty list when no active endpoint exists or enumeration throws. The
            // error is logged, not rethrown.
            var mics = new List<MMDevice>();
            try
            {
                using (var enumerator = new MMDeviceEnumerator())
                {
                    var devices = enumerator
                    .EnumerateAudioEndPoints(dataFlow, NAudio.CoreAudioApi.DeviceState.Active).ToList();

                    if (devices == null || devices.Count() <= 0)
                    {
                        return mics;
                    }

                    mics.AddRange(devices);
                }
            }
            catch (Exception ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error("TestAudioWindow::GetDeviceList exception: ", ex);
            }
            return mics;
        }

        /// <summary>
        /// 获取系统默认输入或者输出设备
        /// </summary>
        /// <param name="dataFlow"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public static MMDevice GetDefaultDevice(DataFlow dataFlow, Role role)
        {
            // Any exception is logged, and null is returned to mean that no default is known.
            MMDevice device = null;
            try
            {
                using (var enumerator = new MMDeviceEnumerator())
                {
                    device = enumerator.GetDefaultAudioEndpoint(dataFlow, role);
                }
            }
            catch (Exception ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error("TestAudioWindow::GetDefaultDevice exception: ", ex);
            }
            return device;
        }
        #endregion
        #region Microphone
        /// <summary>
        /// Runs on the capture thread for each block of recorded audio.
        /// </summary>
        private void CaptureOnDataAvailable(object sender, WaveInEventArgs waveInEventArgs)
        {
            try
            {
                // BytesRecorded is passed rather than the buffer length, because only that prefix
                // holds new audio.
                _bufferedWaveProvider.AddSamples(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
                               
                string currentDeviceId = _viewModel.SelectedMicrophone?.DeviceId;
                if (currentDeviceId != null && _dictAVDevice.ContainsKey(currentDeviceId))
                {
                    // Invoke blocks the capture thread until the UI thread has stored the peak, a
                    // value from 0 to 1.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        _viewModel.MicrophoneTestValue = _dictAVDevice[currentDeviceId].AudioMeterInformation.MasterPeakValue;
                    }));
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are only written to the console and are not logged.
                Console.WriteLine("CaptureOnDataAvailable exception: " + ex.Message);
            }
        }
        #endregion

        #region 扬声器
        /// <summary>
        /// Runs when the clip finishes or its playback stops, and ends both tests together.
        /// </summary>
        private void WaveOutEvent_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            ResetSpeakerTest();
            ResetMicrophoneTest();
        }

        /// <summary>
        /// Returns early when the selection is the placeholder or missing. Otherwise it copies the
        /// endpoint's peak level, from 0 to 1, which covers all audio on that device.
        /// </summary>
        private void OnSpeakerTimerTick(object sender, EventArgs e)
        {
            string currentDeviceId = _viewModel.SelectedSpeaker?.DeviceId;
            if (currentDeviceId == null || !_dictAVDevice.ContainsKey(currentDeviceId))
            {
                return;
            }
            if (_dictAVDevice[currentDeviceId]?.AudioMeterInformation != null)
            {
                _viewModel.SpeakerTestValue = _dictAVDevice[currentDeviceId].AudioMeterInformation.MasterPeakValue;
            }
        }
        #endregion
    }
}
