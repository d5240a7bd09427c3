using System;
using System.Collections.Generic;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Player.Controls;

namespace Ebook.Player.Interface
{
    /// <summary>
    /// 播放控制接口: 音频播放器通过它通知界面
    /// </summary>
    public interface IPlayController
    {
        ViewMode ViewMode { get; }
        /// <summary>
        /// 双页模式下只有右页可播放
        /// </summary>
        bool IsOnlyPlayRightPage { get; }
        EbookPlayer EbookPlayer { get; }
        void ErrorOccurred(ErrorType errorType, Exception exception, string message);
        void TurnNextPage();
        void ResetOtherHotspaceVol(IEbContent content);
        void AudioStateChange(AudioType audioType, PlayerState playerState);
        void SelectHotSpaces(List<string> contentIds, bool select);
    }
}
