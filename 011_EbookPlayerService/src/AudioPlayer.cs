/*
 * Plays the audio attached to ebook page contents through one of two backends: a local source
 * decoded by NAudioPlayer, or a URL streamed by a WPF MediaPlayer when the file has no local path.
 * LoadList turns a page's contents into a left or right playlist keyed by file URL, and entries
 * are found again by their content, link and file indexes. Play stops the old player, builds the
 * new one and reports to the controller. When a clip ends, OnAudioStop picks the next entry and
 * PlayListNext starts it on the UI thread, either at once or, in read-after mode, after a timer as
 * long as the clip. In Normal mode a hotspot click plays one link of one content, while
 * ReadThrough and ReadAfter walk the playlists and turn pages at the end.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Player.Controls;
using Ebook.Player.Entitys;
using Ebook.Player.Interface;
using Ebook.Utils;
using Timer = System.Timers.Timer;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Media;

namespace Ebook.Player.Service
{
    /// <summary>
    /// 音频播放器
    /// </summary>
    internal class AudioPlayer : IAudioPlayer
    {
        /// <summary>
        /// Receives the state changes, hotspot highlighting, page turns and errors this player
        /// reports; it is set to null on Dispose.
        /// </summary>
        private IPlayController _playController; 
        /// <summary>
        /// Local player; Stop disposes it and sets it to null.
        /// </summary>
        private NAudioPlayer _player;
        /// <summary>
        /// Streaming player for items whose file has no local path; Stop closes it and sets it to
        /// null.
        /// </summary>
        private MediaPlayer _onLinePlayer;
        /// <summary>
        /// Chooses which of the two backends Pause, Resume, Stop and PlayerState act on; Play sets
        /// it for each item.
        /// </summary>
        private bool _isOnlinePlay;
        /// <summary>
        /// WPF MediaPlayer exposes no playback state, so the online state is tracked here by hand:
        /// Playing on start, Paused on pause, Stopped on stop or end.
        /// </summary>
        private PlayerState _onlinePlayState; 
        /// <summary>
        /// In read-after mode, waits as long as the clip just played before the next clip starts;
        /// Pause, a hotspot click and ResetPlayList close it so the pending clip does not start.
        /// </summary>
        private Timer _delayTimer;
        /// <summary>
        /// Item chosen to follow the current one, by OnAudioStop or by Play's error path;
        /// PlayListNext and the delay timer read it.
        /// </summary>
        private PlayListItem _nextPlayItem;

        /// <summary>
        /// 左页播放列表
        /// </summary>
        private SortedDictionary<string, PlayListItem> _leftPlayList = new SortedDictionary<string, PlayListItem>();

        /// <summary>
        /// 右页播放列表
        /// </summary>
        private SortedDictionary<string, PlayListItem> _rightPlayList = new SortedDictionary<string,PlayListItem>();

        /// <summary>
        /// 当前音频信息
        /// </summary>
        public PlayListItem CurrentPlayItem { get; private set; }

        /// <summary>
        /// 当前音频文件时长
        /// </summary>
        public TimeSpan CurrentPlayItemTime { get; private set; }

        /// <summary>
        /// 当前播放器播放的音频类型
        /// </summary>
        public AudioType AudioType { get; set; }

        /// <summary>
        /// The controller is kept for the player's whole life and most methods use it without a
        /// null check, so it must not be null.
        /// </summary>
        public AudioPlayer(IPlayController playController)
        {
            _playController = playController;
        }

        #region IDispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;
        protected void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // After this the playlists are null, so no list method may be called on a disposed
                // player.
                CurrentPlayItem = null;
                _nextPlayItem = null;
                _leftPlayList = null;
                _rightPlayList = null;

                // The local player is disposed and the streaming one closed before both references
                // are cleared.
                if (_player != null)
                    _player.Dispose();
                if (_onLinePlayer != null)
                    _onLinePlayer.Close();

                _player = null;
                _onLinePlayer = null;
                _playController = null;
            }
            _disposed = true;
        }
        #endregion

        #region 播放 Start
        /// <summary>
        /// 播放指定的资源
        /// </summary>
        /// <param name="item"></param>
        public void Play(PlayListItem item)
        {
            // The current item is set first, so a null item clears it and returns without stopping
            // the clip already playing.
            try
            {
                CurrentPlayItem = item;

                if (CurrentPlayItem == null)
                    return;

                // A file with no local path is treated as online and streamed from its URL.
                if (item.File.AudioPath == null)
                {
                    _isOnlinePlay = true;
                    // The previous player of the chosen kind is stopped and released before a new
                    // one is built.
                    Stop();

                    _onLinePlayer = new MediaPlayer();
                    // Open loads asynchronously; the length arrives later in MediaOpened, and the
                    // buffering events show or hide the loading indicator.
                    _onLinePlayer.Open(new Uri(item.File.Url));

                    _onLinePlayer.MediaEnded += _onLinePlayer_MediaEnded;
                    _onLinePlayer.MediaOpened += _onLinePlayer_MediaOpened;
                    _onLinePlayer.BufferingStarted += new EventHandler(_onLinePlayer_BufferingStarted);
                    _onLinePlayer.BufferingEnded += new EventHandler(_onLinePlayer_BufferingEnded);


                    // Marked Playing before Play is called, so a Pause right after the start can
                    // pause it.
                    _onlinePlayState = PlayerState.Playing;

                    // Highlighting and the Playing report happen before playback starts.
                    OnAudioStartPlay();
                    if (_onLinePlayer != null)
                        _onLinePlayer.Play();
                }
                else
                {
                    _isOnlinePlay = false;
                    Stop();

                    // The audio path is turned into a source by EncryptHelper and decoded as mp3.
                    var source = EncryptHelper.GetAudioSource(item.File.AudioPath);
                    _player = new NAudioPlayer(source, "mp3");
              
                    // The end of playback is routed to OnAudioStop, which chooses what plays next.
                    _player.PlaybackStop += _player_PlaybackStop;

                    // A local clip's length is known at once; it sets the read-after pause.
                    CurrentPlayItemTime = _player.TotalDuration;

                    OnAudioStartPlay();
                    if (_player != null)
                        _player.Play();
                }
            }
            catch(Exception ex)
            {
                // Only EbookPlayerException counts as a bad audio file; any other exception is
                // reported as a device error.
                if (ex is EbookPlayerException)
                {
                    // In Normal mode the error is shown; in the continuous modes the bad clip is
                    // skipped with the same next-item rules as OnAudioStop, so reading goes on.
                    if (AudioType.Equals(AudioType.Normal))
                        _playController?.ErrorOccurred(ErrorType.AudioFileErr, ex, Const.MsgErr001);
                    else
                    {
                        // After the last item, single view and the right page hand over to
                        // TurnNextPage, while the left page goes on with the first item of the
                        // right list, or ends the reading when that list is empty.
                        if (item.IsLast)
                        {
                            if (ViewMode.Single.Equals(_playController.ViewMode))
                            {
                                _playController.TurnNextPage();
                                return;
                            }
                            else
                            {
                                if (item.PageType.Equals(PageType.Left))
                                {
                                    _nextPlayItem = GetItem(0, 0, 0, _rightPlayList);
                                    if (_nextPlayItem == null)
                                    {
                                        if (CheckAndStop())
                                            return;
                                    }
                                }
                                else if (item.PageType.Equals(PageType.Right))
                                {
                                    _playController.TurnNextPage();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Not the last item: next file of the same link, otherwise the next
                            // content.
                            _nextPlayItem = GetNextItem(item);
                        }

                        // With no next item, nothing more plays.
                        if (_nextPlayItem != null)
                        {
                            PlayListNext();
                        }
                    }
                }
                else
                    _playController?.ErrorOccurred(ErrorType.AudioDeviceErr, ex, Const.MsgErr002);
            }
        }

        private void _onLinePlayer_BufferingEnded(object sender, EventArgs e)
        {
            // The loading indicator is a UI element, so hiding it goes through the application
            // dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _playController.EbookPlayer.AudioLoading.Visibility = Visibility.Collapsed;
            }));
            
        }

        void _onLinePlayer_BufferingStarted(object sender, EventArgs e)
        {
            // Shown through the dispatcher while the stream buffers.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _playController.EbookPlayer.AudioLoading.Visibility = Visibility.Visible;
              
            }));
           
        }

        private void _onLinePlayer_MediaOpened(object sender, EventArgs e)
        {
            // A stream whose length is not known gives zero, which makes the read-after pause the
            // 1 ms minimum.
            CurrentPlayItemTime = _onLinePlayer.NaturalDuration.HasTimeSpan ? _onLinePlayer.NaturalDuration.TimeSpan : TimeSpan.FromMilliseconds(0);
        }

        private void _onLinePlayer_MediaEnded(object sender, EventArgs e)
        {
            // Both backends end in OnAudioStop.
            OnAudioStop();
        }

        private void _player_PlaybackStop(EventArgs e)
        {
            OnAudioStop();
        }

        /// <summary>
        /// 点击热点播放
        /// </summary>
        /// <param name="hs"></param>
        public void PlayHotSpace(UiHotSpace hs)
        {
            // The content the hotspot refers to is the one whose id is looked up in the playlist.
            IEbContent cont = hs.EbContent.ReferContent;


            //朗读时，直接根据点击顺序播放
            //原因：抬起时，音频已播放完成，PlayLis已经变成下一页的列表
            //     造成顺序混乱
            //     为了确保顺序和在朗读中点击热点播放时保存内容一致
            //     需读取以下内容做完善：1、点击的内容是否在当前页
            //                       2、左右页是否同时朗读
            if (!AudioType.Equals(AudioType.Normal))
            {
                // While reading, a click cancels the pending repeat pause and plays the clicked
                // content's first link and file.
                if (_delayTimer != null)
                    _delayTimer.Close();

                cont.PlayingVol = 0;
                // Single view searches only the left list; the two-page view uses the list of the
                // clicked page.
                PlayListItem item = GetItem(cont.Id, 0, 0, ViewMode.Single.Equals(_playController.ViewMode) ? _leftPlayList : GetTargetPlayList(hs.PageType));
                if (item != null)
                {
                    Play(item);
                }
            }
            else
            {
                //1、正常听读，保存每个热点播放的音量、左右声道
                //2、热点播放过单音量、单声道文件
                //3、连续点击热点时，直接播放第二个音量、左声道
                //4、连续点击到右页时，直接播放第二个音量、右声道
                //5、连续点击到最后一个声音时从第一个音频播放
                int vol = cont.PlayingVol;
                // PlayingVol selects which link of the content to play, so repeated clicks step
                // through its links. Example: with links 0 and 1, clicks play 0, then 1, then 0
                // again, because link 2 is not found and the lookup falls back to 0.
                PlayListItem item = GetItem(cont.Id, vol, 0, ViewMode.Single.Equals(_playController.ViewMode) ? _leftPlayList : GetTargetPlayList(hs.PageType));

                //没有找到指定音量、左右声道，0、0开始播放第一个
                if (item == null)
                {
                    item = GetItem(cont.Id, 0, 0, ViewMode.Single.Equals(_playController.ViewMode) ? _leftPlayList : GetTargetPlayList(hs.PageType));
                    cont.PlayingVol = 0;
                }

                if (item != null)
                {
                    Play(item);
                    // Advanced only after a clip was found and played.
                    cont.PlayingVol++;
                }
                _playController.ResetOtherHotspaceVol(cont);
            }
        }
        #endregion 播放 End

        /// <summary>
        /// 加载指定页播放列表
        /// </summary>
        /// <param name="page"></param>
        public void LoadList(IEbPage page, PageType pt)
        {
            // A null page leaves both lists unchanged.
            if (page == null)
                return;

            ViewMode vm = ViewMode.Single;
            // With no controller the comparison is false and the two-page branch runs.
            if (vm.Equals(_playController?.ViewMode))
            {
                // Single view keeps everything in the left list and tags the items Left, whatever
                // pt is.
                _leftPlayList.Clear();
                AddPlayList(page.Content, ref _leftPlayList,PageType.Left);
            }
            else
            {
                // Two-page view: the list cleared is chosen by pt, the list filled by the page's
                // own PageType, and the new items are tagged with pt.
                if (pt.Equals(PageType.Left))
                    _leftPlayList.Clear();
                else if (pt.Equals(PageType.Right))
                    _rightPlayList.Clear();

                if (page.PageType.Equals(PageType.Left))
                {
                    AddPlayList(page.Content, ref _leftPlayList,pt);
                }
                else if (page.PageType.Equals(PageType.Right))
                {
                    AddPlayList(page.Content, ref _rightPlayList,pt);
                }
            }
        }

        /// <summary>
        /// 清空左右页的播放列表 (显示的页没有内容时, 不留上一页的音频)
        /// </summary>
        public void ClearList()
        {
            _leftPlayList.Clear();
            _rightPlayList.Clear();
        }

        /// <summary>
        /// 当前页播放
        /// </summary>
        public void StartPlayList()
        {
            // When only the right page is to be read, reading starts at the first item of the
            // right list, otherwise at the first item of the left list; an empty list gives null,
            // and Play then does nothing.
            if (_playController.IsOnlyPlayRightPage)//单页模式下，播放最后一个页面
            {
                Play(GetItem(0, 0, 0, _rightPlayList));
            }
            else
            {
                var cont = FirstItemInPage;
                Play(cont);
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // Pauses only a player that is playing; in any other state it still closes the delay
            // timer and reports through OnAudioPause.
            if (_isOnlinePlay)
            {
                if (_onLinePlayer != null && PlayerState.Playing.Equals(_onlinePlayState))
                {
                    // If CanPause is false nothing is paused and the tracked state stays Playing.
                    if(_onLinePlayer != null && _onLinePlayer.CanPause)
                    {
                        _onlinePlayState = PlayerState.Paused;
                        _onLinePlayer.Pause();
                    }
                }
                else if (_onLinePlayer == null)
                {
                    if (AudioType.ReadAfter.Equals(AudioType))
                    {
                        _onlinePlayState = PlayerState.Stopped;
                        if(_onLinePlayer != null)
                            _onLinePlayer.Close();
                    }
                }
            }
            else
            {
                if (_player != null && NAudioPlayer.PlayBackState.Playing.Equals(_player.State))
                {
                    _player.Pause();
                }
                else if (_player == null)
                {
                    // Closing the timer keeps a pending next clip from starting.
                    if (AudioType.ReadAfter.Equals(AudioType))
                    {
                        if (_delayTimer != null)
                            _delayTimer.Close();
                    }
                }
            }
            OnAudioPause();
        }

        /// <summary>
        /// 恢复播放
        /// </summary>
        public void Resume()
        {
            // A paused player is resumed; in read-after mode, a missing or stopped player means
            // the repeat pause is ended by starting _nextPlayItem at once.
            if (_isOnlinePlay)
            {
                if (_onLinePlayer != null && PlayerState.Paused.Equals(_onlinePlayState))
                {
                    _onlinePlayState = PlayerState.Playing;
                    _onLinePlayer.Play();
                }
                else if (_onLinePlayer == null && AudioType.ReadAfter.Equals(AudioType))
                {
                    PlayListNext();
                }
                else if (_onLinePlayer != null && AudioType.ReadAfter.Equals(AudioType) && PlayerState.Stopped.Equals(_onlinePlayState))
                {
                    PlayListNext();
                }


                // Online state is reported from the tracked field, local state from PlayerState.
                _playController.AudioStateChange(AudioType, _onlinePlayState);
            }
            else
            {
                if (_player != null && NAudioPlayer.PlayBackState.Paused.Equals(_player.State))
                {
                    _player.Play();
                }
                else if (_player == null && AudioType.ReadAfter.Equals(AudioType))
                {
                    PlayListNext();
                }
                else if (_player != null && AudioType.ReadAfter.Equals(AudioType) && NAudioPlayer.PlayBackState.Stopped.Equals(_player.State))
                {
                    PlayListNext();
                }


                _playController.AudioStateChange(AudioType, PlayerState);
            }
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop(bool bCloseTimer = false)
        {
            // Acts only on the backend selected by _isOnlinePlay; bCloseTimer also closes the
            // delay timer and drops it.
            if (_isOnlinePlay)
            {
                if(_onLinePlayer != null)
                {
                    _onlinePlayState = PlayerState.Stopped;

                    // Detached so this player can no longer reach OnAudioStop.
                    _onLinePlayer.MediaEnded -= _onLinePlayer_MediaEnded;
                    _onLinePlayer.MediaOpened -= new EventHandler(_onLinePlayer_MediaOpened);


                    _onLinePlayer.Stop();
                    _onLinePlayer.Close();

                    _onLinePlayer = null;
                    _playController.AudioStateChange(AudioType, PlayerState.Stopped);
                }
                
            }
            else
            {
                if (_player != null)
                {
                    // Detached before Stop so a stop event raised by this call does not reach
                    // OnAudioStop and start the next clip.
                    _player.PlaybackStop -= _player_PlaybackStop;

                    _player.Stop();
                    _player.Dispose();
                    _player = null;

                    // _player is null by now, so PlayerState reports Stopped, or Paused in
                    // read-after mode.
                    _playController.AudioStateChange(AudioType, PlayerState);
                }
            }

            if (bCloseTimer)
            {
                if (_delayTimer != null)
                {
                    _delayTimer.Close();
                    _delayTimer = null;
                }
            }
        }

        #region 听读 Start
        /// <summary>
        /// 全文听读
        /// </summary>
        public void StartReadThrough()
        {
            // The mode is set before the first clip starts, so OnAudioStop keeps going through the
            // list.
            AudioType = AudioType.ReadThrough;

            ResetPlayList();
            StartPlayList();

            // The online start is reported as Playing without checking; local playback reports
            // PlayerState.
            if (_isOnlinePlay)
                _playController.AudioStateChange(AudioType, PlayerState.Playing);
            else
                _playController.AudioStateChange(AudioType, PlayerState);
        }

        /// <summary>
        /// 停止全文听读
        /// </summary>
        public void StopReadThrough()
        {
            // The mode goes to Normal before Stop, so the stop is reported under Normal.
            AudioType = AudioType.Normal;
            ResetPlayList();
            Stop();

            

            if (_isOnlinePlay)
                _playController.AudioStateChange(AudioType, PlayerState.Stopped);
            else
                _playController.AudioStateChange(AudioType, PlayerState);
        }

        /// <summary>
        /// 跟读开始
        /// </summary>
        public void StartReadAfter()
        {
            // ReadAfter makes OnAudioStop wait a clip-length pause before each next clip.
            AudioType = AudioType.ReadAfter;

            ResetPlayList();
            StartPlayList();

            if (_isOnlinePlay)
                _playController.AudioStateChange(AudioType, PlayerState.Playing);
            else
                _playController.AudioStateChange(AudioType, PlayerState);
        }

        /// <summary>
        /// 跟读停止
        /// </summary>
        public void StopReadAfter()
        {
            AudioType = AudioType.Normal;
            ResetPlayList();
            Stop();

            if (_isOnlinePlay)
                _playController.AudioStateChange(AudioType, PlayerState.Stopped);
            else
                _playController.AudioStateChange(AudioType, PlayerState);
        }
        #endregion 听读 End

        public PlayerState PlayerState
        {
            get
            {
                // Playing or Paused when the active backend says so, Stopped otherwise; in
                // read-after mode a missing player also counts as Paused.
                if (_isOnlinePlay)
                {
                    if (AudioType.ReadAfter.Equals(AudioType))
                    {
                        if (_onLinePlayer == null || PlayerState.Paused.Equals(_onlinePlayState))
                        {
                            return PlayerState.Paused;
                        }
                    }
                    else if (_onLinePlayer != null)
                    {
                        if (PlayerState.Paused.Equals(_onlinePlayState))
                        {
                            return PlayerState.Paused;
                        }
                    }

                    if (_onLinePlayer != null)
                    {
                        if (PlayerState.Playing.Equals(_onlinePlayState))
                        {
                            return PlayerState.Playing;
                        }
                    }
                }
                else
                {
                    if (AudioType.ReadAfter.Equals(AudioType))
                    {
                        if (_player == null || NAudioPlayer.PlayBackState.Paused.Equals(_player.State))
                        {
                            return PlayerState.Paused;
                        }
                    }
                    else if (_player != null)
                    {
                        if (NAudioPlayer.PlayBackState.Paused.Equals(_player.State))
                        {
                            return PlayerState.Paused;
                        }
                    }
                    if (_player != null)
                    {
                        if (NAudioPlayer.PlayBackState.Playing.Equals(_player.State))
                        {
                            return PlayerState.Playing;
                        }
                    }
                }

                return PlayerState.Stopped;
            }
        }

        /// <summary>
        /// 添加参数列表
        /// </summary>
        /// <param name="conts"></param>
        /// <param name="targetList"></param>
        /// <param name="pt"></param>
        private void AddPlayList(List<IEbContent> conts, ref SortedDictionary<string,PlayListItem> targetList, PageType pt)
        {
            // Each new file URL becomes one item; a URL already listed only gains the content's
            // id, so a file shared by several contents plays once and highlights all of them.
            PlayListItem lastItem = null;
            // Numbering starts at the number of items already in the list, so a list that was not
            // cleared gets indexes after the existing ones.
            int idx = targetList.Count;
            foreach (IEbContent cont in conts)
            {
                bool isAddOne = false;
                // Contents that refer to another content are skipped.
                if (!cont.HasRefer)
                {
                    foreach (IEbLink link in cont.Link)
                    {
                        foreach (IEbFile file in link.Files)
                        {
                            if (targetList.ContainsKey(file.Url))
                            {
                                targetList[file.Url].ContentIds.Add(cont.Id);
                            }
                            else
                            {
                                lastItem = new PlayListItem()
                                {
                                    File = file,
                                    ContentIndex = idx,
                                    FileIndex = file.Index,
                                    LinkIndex = link.Index,
                                    PageType = pt
                                };
                                lastItem.ContentIds.Add(cont.Id);
                                targetList.Add(file.Url, lastItem);

                                isAddOne = true;
                            }
                        }
                    }
                    // A content index is used up only when the content added a new item. Example:
                    // A adds f1 and f2 as (0,0,0) and (0,0,1); B only reuses f1, so idx stays 1; C
                    // adds f3 as (1,0,0).
                    if (isAddOne)
                        idx++;
                }
            }
            // Only the last newly created item is marked last; a page that adds no new item marks
            // nothing.
            if (lastItem != null)
                lastItem.IsLast = true;
        }

        /// <summary>
        /// 根据内容Id查找
        /// </summary>
        /// <param name="contentId"></param>
        /// <returns></returns>
        private PlayListItem GetItem(string contentId, int vol, int volIndex, SortedDictionary<string, PlayListItem> targetList)
        {
            // Keys are URLs, so the sorted order says nothing about play order; the first item
            // whose ids include the content id and whose link and file indexes match is returned,
            // or null.
            foreach (KeyValuePair<string, PlayListItem> kp in targetList)
            {
                PlayListItem item = kp.Value;
                if (item.ContentIds.Contains(contentId) && vol.Equals(item.LinkIndex)
                    && volIndex.Equals(item.FileIndex))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据内容的索引查找
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="vol"></param>
        /// <param name="volIndex"></param>
        /// <returns></returns>
        private PlayListItem GetItem(int pIndex, int vol, int volIndex, SortedDictionary<string, PlayListItem> targetList)
        {
            // Same scan, matching the content index instead of a content id.
            foreach (KeyValuePair<string, PlayListItem> kp in targetList)
            {
                PlayListItem item = kp.Value;
                if (pIndex.Equals(item.ContentIndex) && vol.Equals(item.LinkIndex)
                    && volIndex.Equals(item.FileIndex))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取下一个同音量索引值的音频对象
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        private PlayListItem GetNextVolIndexItem(PlayListItem ci)
        {
            var list = GetTargetPlayList(ci.PageType);
            // Next file of the same link and content; null when the link has no more files.
            int volIndex = ci.FileIndex + 1;
            var item = GetItem(ci.ContentIndex, ci.LinkIndex, volIndex, list);
            return item;
        }

        /// <summary>
        /// 获取下一个音频对象
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        private PlayListItem GetNextItem(PlayListItem ci)
        {
            var list = GetTargetPlayList(ci.PageType);
            PlayListItem ret = GetNextVolIndexItem(ci);
            if (ret != null) return ret;

            // The next content starts at link 0 file 0, so continuous reading plays only link 0 of
            // each content. One missing index is bridged by also trying the one after it; a larger
            // gap returns null and reading stops there.
            int curIdx = ci.ContentIndex + 1;

            ret = GetItem(curIdx, 0, 0, list);
            if (ret != null) return ret;

            ret = GetItem(curIdx + 1, 0, 0, list);
            return ret;
        }

        /// <summary>
        /// 获取指定页的音频播放列表
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private SortedDictionary<string,PlayListItem> GetTargetPlayList(PageType pt)
        {
            // Any page type other than Left maps to the right list.
            if (pt.Equals(PageType.Left))
                return _leftPlayList;
            else
                return _rightPlayList;
        }

        /// <summary>
        /// 当前页第一个要播放的音频
        /// </summary>
        private PlayListItem FirstItemInPage
        {
            get
            {
                // Reading starts at content 0, link 0, file 0 of the left list.
                return GetItem(0, 0, 0, _leftPlayList);
            }
        }

        /// <summary>
        /// 音频播放开始
        /// </summary>
        private void OnAudioStartPlay()
        {
            // Highlights the hotspots of every content sharing the clip and reports Playing; with
            // no current item nothing is reported.
            if (CurrentPlayItem == null)
                return;

            if (_playController != null)
            {
                _playController.SelectHotSpaces(CurrentPlayItem.ContentIds,true);

                _playController.AudioStateChange(AudioType, PlayerState.Playing);
            }
        }

        /// <summary>
        /// 音频播放暂停
        /// </summary>
        private void OnAudioPause()
        {
            // Closing the timer stops a pending read-after clip.
            if(_delayTimer != null)
                _delayTimer.Close();

            if (_isOnlinePlay)
            {
                _playController.AudioStateChange(AudioType, PlayerState.Paused);
            }
            else
                _playController.AudioStateChange(AudioType, PlayerState);
        }

        /// <summary>
        /// 是否完全听读或者跟读结束
        /// </summary>
        /// <returns></returns>
        private bool CheckAndStop()
        {
            // Returns true when a continuous reading was ended, and the caller must then not
            // advance; the finished clip's hotspots are unhighlighted.
            bool b = false;

            if (AudioType.ReadAfter.Equals(AudioType))
            {
                StopReadAfter();
                b = true;
            }
            // StopReadAfter sets the mode to Normal, so after a ReadAfter stop this check does not
            // match and only one stop runs.
            if (AudioType.ReadThrough.Equals(AudioType))
            {
                StopReadThrough();
                b = true;
            }
            if (b && CurrentPlayItem != null)
            {
                _playController.SelectHotSpaces(CurrentPlayItem.ContentIds,false);
            }
            return b;
        }

        /// <summary>
        /// 音频播放停止
        /// </summary>
        private void  OnAudioStop()
        {
            // Runs when a clip ends on either backend.
            if (CurrentPlayItem == null)
                return;

            if (_isOnlinePlay)
            {
                _onlinePlayState = PlayerState.Stopped;
                _playController.AudioStateChange(AudioType, PlayerState.Stopped);
            }
            else
                _playController.AudioStateChange(AudioType, PlayerState);

            // In read-after mode the highlight stays on during the repeat pause; PlayListNext
            // clears it before the next clip.
            if (!AudioType.ReadAfter.Equals(AudioType))
            {
                _playController.SelectHotSpaces(CurrentPlayItem.ContentIds,false);
            }

            //非单音播放
            if (!AudioType.Normal.Equals(AudioType))
            {
                // End-of-list rules are the same as in Play's error path.
                if (CurrentPlayItem.IsLast)
                {
                    if (ViewMode.Single.Equals(_playController.ViewMode))
                    {
                        _playController.TurnNextPage();
                        return;
                    }
                    else
                    {
                        //左页朗读完，播放右页
                        if (PageType.Left.Equals(CurrentPlayItem.PageType))
                        {
                            _nextPlayItem = GetItem(0, 0, 0, _rightPlayList);
                            if (_nextPlayItem == null)
                            {
                                if (CheckAndStop())
                                    return;
                            }
                        }
                        //右页朗读完，播放下一页左页
                        else if (PageType.Right.Equals(CurrentPlayItem.PageType))
                        {
                            _playController.TurnNextPage();
                            return;
                        }
                    }
                }
                //播放下一段
                else
                {
                    _nextPlayItem = GetNextItem(CurrentPlayItem);
                }
            }
            //单音播放
            else
            {
                // Normal mode plays the remaining files of the same link in turn, then stops.
                _nextPlayItem = GetNextVolIndexItem(CurrentPlayItem);
            }

            //播放下一段音频
            if (_nextPlayItem != null)
            {

                //跟读，Playlist第一个内容等待
                if (AudioType.ReadAfter.Equals(AudioType))
                {
                    // A new timer is created for each pause; its Elapsed handler runs on a worker
                    // thread, hence the dispatcher in PlayListNext.
                    _delayTimer = new Timer();
                    _delayTimer.Elapsed += _delayTimer_Elapsed;
                    // The repeat-aloud pause lasts as long as the clip just heard. For example, a
                    // 3.5 s clip gives an Interval of 3500 ms before the next clip starts. A stream
                    // of unknown length (0) gives the shortest Interval the timer takes, 1 ms.
                    _delayTimer.Interval = Math.Max(1, CurrentPlayItemTime.TotalMilliseconds);
                    _delayTimer.Start();
                }
                else
                    PlayListNext();
            }
        }

        /// <summary>
        /// 时间已到，播放下一段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _delayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer repeats by default, so it is closed after the first tick to play the next
            // clip only once.
            if (_nextPlayItem != null)
                PlayListNext();
            
            if(_delayTimer != null)
                _delayTimer.Close();
        }

        /// <summary>
        /// 播放下一段音频
        /// </summary>
        private void PlayListNext()
        {
            //强制回到UI线程
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    // Clears the old highlight, then Play starts _nextPlayItem and highlights it;
                    // Invoke blocks until the UI thread has done both.
                    if (_playController != null)
                    {
                        _playController.SelectHotSpaces(CurrentPlayItem?.ContentIds, false);
                    }
                    Play(_nextPlayItem);
                }));
        }

        /// <summary>
        /// 清空所有列表
        /// </summary>
        public void ResetPlayList()
        {
            // Only the read-after delay timer is closed; the playlists are left unchanged.
            if(_delayTimer != null)
                _delayTimer.Close();
        }
    }
}
