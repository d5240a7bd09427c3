using System;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Player.Controls;

namespace Ebook.Player.Interface
{
    /// <summary>
    /// 音频播放器接口
    /// </summary>
    public interface IAudioPlayer : IDisposable
    {
        AudioType AudioType { get; set; }
        PlayerState PlayerState { get; }
        void PlayHotSpace(UiHotSpace hs);
        void LoadList(IEbPage page, PageType pt);
        void ClearList();
        void StartPlayList();
        void Pause();
        void Resume();
        void Stop(bool bCloseTimer = false);
        void StartReadThrough();
        void StopReadThrough();
        void StartReadAfter();
        void StopReadAfter();
    }
}
