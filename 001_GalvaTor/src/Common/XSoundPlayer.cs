/*
 * Plays one MP3 file embedded as a manifest resource, using NAudio. The constructor opens the
 * resource straight away and wraps it for playback. Play creates a WaveOut device and starts
 * output, and when PlaybackStopped fires, OnPlaybackStopped disposes both streams and sets them to
 * null. After that Play returns early, so the sound cannot be replayed from the same instance.
 * Failures while opening or starting are logged at Info level rather than thrown.
 */
using GalvaTor.Log;
using GalvaTor.Common.Utils.Log;
using NAudio.Wave;
using System;
using System.IO;
using System.Reflection;

namespace GalvaTor.Common
{
    /// <summary>
    /// 音频播放器
    /// </summary>
    public class XSoundPlayer
    {
        private WaveStream _inputStream;
        private IWavePlayer _wavePlayer;

        /// <summary>
        /// Kept apart from _inputStream so OnPlaybackStopped can also dispose the MP3 reader that
        /// the wrapper reads from.
        /// </summary>
        private WaveStream _mp3Reader;

        #region c'tor
        /// <summary>
        /// 根据资源文件名创建音频播放器
        /// </summary>
        /// <param name="fileName">资源文件名</param>
        public XSoundPlayer(string fileName)
        {
            _isPlaying = false;
            _inputStream = CreateInputStream(fileName);
        }
        #endregion

        #region Private fields and methods
        /// <summary>
        /// Set by Play and cleared by Stop and by OnPlaybackStopped.
        /// </summary>
        private bool _isPlaying
        {
            get;
            set;
        }

        /// <summary>
        /// 开始播放音频
        /// </summary>
        public void Play()
        {
            // Null when the resource could not be opened or after playback has stopped.
            if (_inputStream == null) return;

            try
            {
                // Each call creates a new output device for the same input stream.
                _wavePlayer = new WaveOut();
                _wavePlayer.Init(_inputStream);
                _wavePlayer.PlaybackStopped += OnPlaybackStopped;
                _wavePlayer.Play();

                _isPlaying = true;
            }
            catch (Exception ex)
            {
                AirServiceLogger.Instance.WriteLog(LogLevel.Info, "XSoundPlayer:Play " + ex.Message);
            }
        }

        /// <summary>
        /// 停止音频
        /// </summary>
        public void Stop()
        {
            // Disposes nothing itself; the streams are released in OnPlaybackStopped.
            if (_wavePlayer != null) _wavePlayer.Stop();
            _isPlaying = false;
        }

        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            if (_inputStream != null)
            {
                _inputStream.Dispose();
                _inputStream = null;
            }

            if (_mp3Reader != null)
            {
                _mp3Reader.Dispose();
                _mp3Reader = null;
            }

            _isPlaying = false;
        }

        #region 资源流

        /// <summary>
        /// 获取应用程序资源音频文件流
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>音频资源流</returns>
        private Stream GetResourceStream(string fileName)
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Resource names are the assembly name, ".Resources." and the file name, so assembly
            // "App" with "ding.mp3" gives "App.Resources.ding.mp3".
            string resourcePath = asm.GetName().Name + ".Resources." + fileName;
            // Returns null when no resource has that name.
            return asm.GetManifestResourceStream(resourcePath);
        }
        #endregion

        
        private WaveStream CreateInputStream(string fileName)
        {
            WaveChannel32 inputStream = null;
            try
            {
                // The check is case-sensitive, so "x.MP3" is rejected and null is returned.
                if (fileName.EndsWith(".mp3"))
                {
                    Stream stream = GetResourceStream(fileName);
                    _mp3Reader = new Mp3FileReader(stream);
                    inputStream = new WaveChannel32(_mp3Reader);
                }
                else
                {
                    AirServiceLogger.Instance.WriteLog(LogLevel.Info, "XSoundPlayer:CreateInputStream Unsupported extension");
                }
            }
            catch (Exception ex)
            {
                // Any exception while opening, such as from a null fileName, is logged and null is
                // returned, which makes Play do nothing.
                AirServiceLogger.Instance.WriteLog(LogLevel.Info, "XSoundPlayer:CreateInputStream " + ex.Message);
            }
            return inputStream;
        }
        #endregion
    }
}
