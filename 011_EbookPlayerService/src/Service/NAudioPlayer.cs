using System;
using System.IO;
using Ebook.Infrastructure.Player.Entity;
using NAudio.Wave;

namespace Ebook.Player.Service
{
    /// <summary>
    /// 本地音频播放(NAudio): 读取解密后的音频流并播放
    /// </summary>
    public class NAudioPlayer : IDisposable
    {
        public enum PlayBackState
        {
            Stopped,
            Playing,
            Paused
        }

        private readonly WaveStream _reader;
        private IWavePlayer _output;

        /// <summary>
        /// 播放结束(播放到结尾或被停止)
        /// </summary>
        public event Action<EventArgs> PlaybackStop;

        /// <param name="source">音频数据</param>
        /// <param name="format">"mp3" 或 "wav"</param>
        /// <exception cref="EbookPlayerException">音频文件无法读取</exception>
        public NAudioPlayer(Stream source, string format)
        {
            try
            {
                _reader = "wav".Equals(format, StringComparison.OrdinalIgnoreCase)
                    ? (WaveStream)new WaveFileReader(source)
                    : new Mp3FileReader(source);
            }
            catch (Exception ex)
            {
                throw new EbookPlayerException(Const.MsgErr001, ex);
            }
        }

        public TimeSpan TotalDuration => _reader.TotalTime;

        public PlayBackState State
        {
            get
            {
                switch (_output?.PlaybackState)
                {
                    case PlaybackState.Playing:
                        return PlayBackState.Playing;
                    case PlaybackState.Paused:
                        return PlayBackState.Paused;
                    default:
                        return PlayBackState.Stopped;
                }
            }
        }

        public void Play()
        {
            if (_output == null)
            {
                _output = new WaveOutEvent();
                _output.PlaybackStopped += (s, e) => PlaybackStop?.Invoke(e);
                _output.Init(_reader);
            }
            _output.Play();
        }

        public void Pause()
        {
            _output?.Pause();
        }

        public void Stop()
        {
            _output?.Stop();
        }

        public void Dispose()
        {
            _output?.Dispose();
            _output = null;
            _reader.Dispose();
        }
    }
}
