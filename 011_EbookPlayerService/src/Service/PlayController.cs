using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ebook.Infrastructure.Communicator;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Player.Controls;
using Ebook.Player.Interface;
using Ebook.Utils;

namespace Ebook.Player.Service
{
    /// <summary>
    /// 播放控制: 翻页、单双页、听读跟读, 从数据提供方取页面与资源, 通知界面
    /// </summary>
    public class PlayController : IPlayController, IPlayerDataReceiver, IDisposable
    {
        private readonly IPlayerDataProvider _dataProvider;
        private readonly IAudioPlayer _audioPlayer;
        /// <summary>
        /// 数据提供方的调用逐个进行
        /// </summary>
        private readonly object _loadLock = new object();
        private List<IEbPage> _pages = new List<IEbPage>();
        private int _startIndex;
        private bool _hotspotVisible;
        private bool _playOnLoaded;

        public event EventHandler<EbookPlayerViewModeChanged> ViewModeChanged;
        public event EventHandler<EbookPlayerAudioStateChanged> AudioStateChanged;
        public event EventHandler<EbookPlayerPagenoChanged> PagenoChanged;
        public event EventHandler<EbookPlayerAllHotspotVisibleChanged> AllHotspotVisibleChanged;
        public event EventHandler<EbookPlayerErrorEvent> Error;

        public PlayController(EbookPlayer ebookPlayer, IPlayerDataProvider dataProvider)
        {
            EbookPlayer = ebookPlayer;
            _dataProvider = dataProvider;
            _audioPlayer = new AudioPlayer(this);
            EbookPlayer.HotSpaceClick += hs => _audioPlayer.PlayHotSpace(hs);
        }

        public EbookPlayer EbookPlayer { get; }

        public ViewMode ViewMode { get; private set; } = ViewMode.Double;

        public TurnPageType TurnPageType => ViewMode.Single.Equals(ViewMode) ? TurnPageType.SinglePage : TurnPageType.DoublePage;

        public bool IsOnlyPlayRightPage => ViewMode.Double.Equals(ViewMode) && !(LeftPage?.Content?.Count > 0) && RightPage?.Content?.Count > 0;

        private IEbPage PageAt(int index) => index >= 0 && index < _pages.Count ? _pages[index] : null;

        private IEbPage LeftPage => PageAt(_startIndex);

        private IEbPage RightPage => ViewMode.Double.Equals(ViewMode) ? PageAt(_startIndex + 1) : null;

        private int EndIndex => ViewMode.Double.Equals(ViewMode) ? _startIndex + 1 : _startIndex;

        /// <summary>
        /// 当前显示的(第一)页的页码
        /// </summary>
        public int CurrentPageno => LeftPage?.Pageno ?? RightPage?.Pageno ?? 0;

        /// <summary>
        /// 载入课本的页面骨架
        /// </summary>
        public void Load(List<IEbPage> pages)
        {
            _pages = pages ?? new List<IEbPage>();
        }

        /// <summary>
        /// 跳到指定页码
        /// </summary>
        public EPResult TurnToPageno(int pageno)
        {
            var index = _pages.FindIndex(p => p.Pageno == pageno);
            if (index < 0)
                return EPResult.ChapterError;
            ShowIndex(index);
            return EPResult.Success;
        }

        public void TurnPrevPage()
        {
            if (_startIndex > 0)
                ShowIndex(_startIndex - (int)TurnPageType - 1);
        }

        /// <summary>
        /// 下一页; 已是最后一页时结束听读或跟读
        /// </summary>
        public void TurnNextPage()
        {
            var next = EndIndex + 1;
            if (next < _pages.Count)
            {
                ShowIndex(next);
                return;
            }
            if (AudioType.Normal.Equals(_audioPlayer.AudioType))
                return;
            // 读到最后一页: 跟读的最后一段仍是选中状态, 取消选中
            foreach (var hs in EbookPlayer.HotSpaces)
                hs.Select(false, false);
            if (AudioType.ReadThrough.Equals(_audioPlayer.AudioType))
                _audioPlayer.StopReadThrough();
            else if (AudioType.ReadAfter.Equals(_audioPlayer.AudioType))
                _audioPlayer.StopReadAfter();
        }

        public void SetViewMode(ViewMode viewMode)
        {
            ViewMode = viewMode;
            ViewModeChanged?.Invoke(this, new EbookPlayerViewModeChanged(viewMode));
            ShowIndex(_startIndex);
        }

        public void SetAllHotspotVisible(bool visible)
        {
            _hotspotVisible = visible;
            EbookPlayer.SetHotspotVisible(visible);
            AllHotspotVisibleChanged?.Invoke(this, new EbookPlayerAllHotspotVisibleChanged(visible));
        }

        public void StartReadThrough() => _audioPlayer.StartReadThrough();
        public void StopReadThrough() => _audioPlayer.StopReadThrough();
        public void StartReadAfter() => _audioPlayer.StartReadAfter();
        public void StopReadAfter() => _audioPlayer.StopReadAfter();
        public void Pause() => _audioPlayer.Pause();
        public void Resume() => _audioPlayer.Resume();
        public void Stop() => _audioPlayer.Stop(true);
        public PlayerState PlayerState => _audioPlayer.PlayerState;
        public AudioType AudioType => _audioPlayer.AudioType;

        /// <summary>
        /// 显示从 index 开始的页(双页时左页为偶数序号), 并在后台取页面内容、封面和音频
        /// </summary>
        private void ShowIndex(int index)
        {
            if (_pages.Count == 0)
                return;
            index = Math.Max(0, Math.Min(index, _pages.Count - 1));
            if (ViewMode.Double.Equals(ViewMode))
                index -= index % 2;
            _audioPlayer.Stop(true);
            // 听读或跟读中翻页时, 新页面载入后继续
            _playOnLoaded = !AudioType.Normal.Equals(_audioPlayer.AudioType);
            _startIndex = index;
            Refresh();
            PagenoChanged?.Invoke(this, new EbookPlayerPagenoChanged(CurrentPageno));

            int start = _startIndex, end = Math.Min(EndIndex, _pages.Count - 1);
            Task.Run(() =>
            {
                lock (_loadLock)
                {
                    try
                    {
                        if (_pages.Skip(start).Take(end - start + 1).Any(p => p.Content == null))
                            _dataProvider.GetPages(start, end);
                        var shown = _pages.Skip(start).Take(end - start + 1).Where(p => p.Content != null).ToList();
                        if (shown.Count == 0)
                            return;
                        _dataProvider.GetImageResource(start, end, shown);
                        _dataProvider.GetResource(start, end, shown);

                        // 预取下一屏的资源
                        int nextStart = end + 1, nextEnd = Math.Min(end + 1 + (end - start), _pages.Count - 1);
                        if (nextStart <= nextEnd)
                        {
                            _dataProvider.GetPages(nextStart, nextEnd);
                            var next = _pages.Skip(nextStart).Take(nextEnd - nextStart + 1).Where(p => p.Content != null).ToList();
                            if (next.Count > 0)
                                _dataProvider.CreateCacheResource(nextStart, nextEnd, next);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("PlayController load pages error:" + ex);
                        ErrorOccurred(ErrorType.BookLoadErr, ex, Const.MsgErr004);
                    }
                }
            });
        }

        /// <summary>
        /// 重新显示当前页并载入其播放列表
        /// </summary>
        private void Refresh()
        {
            var left = LeftPage;
            var right = RightPage;
            EbookPlayer.ShowPages(left, right, _hotspotVisible);
            // 内容未取到的页没有播放列表
            _audioPlayer.ClearList();
            if (left?.Content != null)
                _audioPlayer.LoadList(left, PageType.Left);
            if (right?.Content != null)
                _audioPlayer.LoadList(right, PageType.Right);
            if (_playOnLoaded && (left?.Content != null || right?.Content != null))
            {
                _playOnLoaded = false;
                // 载入前已停止听读或跟读时不再播放
                if (!AudioType.Normal.Equals(_audioPlayer.AudioType))
                    _audioPlayer.StartPlayList();
            }
        }

        #region IPlayerDataReceiver
        public void SetPages(int start, int end, List<IEbPage> pages)
        {
            if (pages == null)
                return;
            for (var i = 0; i < pages.Count && start + i < _pages.Count; i++)
                _pages[start + i] = pages[i];
            if (start <= EndIndex && start + pages.Count - 1 >= _startIndex)
                EbookPlayer.Dispatcher.BeginInvoke(new Action(Refresh));
        }

        public void GetResourceErr()
        {
            // 资源下载失败: 页面仍可从网络地址显示和播放
            LogHelper.Error("PlayController: resource download failed");
        }
        #endregion

        #region IPlayController
        public void ErrorOccurred(ErrorType errorType, Exception exception, string message)
        {
            EbookPlayer.Dispatcher.BeginInvoke(new Action(() =>
                Error?.Invoke(this, new EbookPlayerErrorEvent(errorType, exception, message))));
        }

        public void ResetOtherHotspaceVol(IEbContent content)
        {
            foreach (var hs in EbookPlayer.HotSpaces)
            {
                if (hs.EbContent != content)
                    hs.EbContent.PlayingVol = 0;
            }
        }

        public void AudioStateChange(AudioType audioType, PlayerState playerState)
        {
            EbookPlayer.Dispatcher.BeginInvoke(new Action(() =>
                AudioStateChanged?.Invoke(this, new EbookPlayerAudioStateChanged(audioType, playerState))));
        }

        public void SelectHotSpaces(List<string> contentIds, bool select)
        {
            if (contentIds == null)
                return;
            foreach (var hs in EbookPlayer.HotSpaces)
            {
                if (contentIds.Contains(hs.EbContent.Id))
                    hs.Select(select, false);
            }
        }
        #endregion

        public void Dispose()
        {
            _audioPlayer.Dispose();
        }
    }
}
