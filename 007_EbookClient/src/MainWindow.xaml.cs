using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using CourseCommon.Utils;
using Ebook.Client.Controls;
using Ebook.Infrastructure;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Player.Service;
using Ebook.Utils;
using Newtonsoft.Json;

namespace Ebook.Client
{
    /// <summary>
    /// 电子课本主界面: 目录、页面播放器、翻页与听读控制; 最小化为浮动窗口; 响应工具栏的指令65
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly PlayController _controller;
        private readonly MiniServerCommManager _miniServer = new MiniServerCommManager();
        private MinimizeWindow _minimizeWindow;

        public MainWindow()
        {
            InitializeComponent();
            _controller = new PlayController(Player, Adapter.Adapter.Instance);
            Adapter.Adapter.Instance.CreateReceiver(_controller);
            _controller.PagenoChanged += (s, e) => TbPageno.Text = e.CurrentPageno.ToString();
            _controller.ViewModeChanged += (s, e) => BtnViewMode.Content = ViewMode.Double.Equals(e.ViewMode) ? "单页" : "双页";
            _controller.AllHotspotVisibleChanged += (s, e) => BtnHotspot.IsChecked = e.Visible;
            _controller.AudioStateChanged += Controller_AudioStateChanged;
            _controller.Error += (s, e) => MessageBox.Show(this, e.Message, Title);
            Loaded += MainWindow_Loaded;
            Closed += MainWindow_Closed;
            _miniServer.OnGetActionCompleted += MiniServer_OnGetActionCompleted;
            _miniServer.startGetAction();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var bookId = GlobalParams.Instance.ResourceId;
            Task.Run(() =>
            {
                var chapters = Adapter.Adapter.Instance.GetEbChapterPages(bookId);
                var pages = Adapter.Adapter.Instance.GetEbPages(bookId);
                Dispatcher.BeginInvoke(new Action(() => ShowBook(chapters, pages)));
            });
        }

        private void ShowBook(List<IEbChapterPage> chapters, List<IEbPage> pages)
        {
            TbLoading.Visibility = Visibility.Collapsed;
            GlobalParams.Instance.IsStartuping = false;
            if (chapters == null || pages == null || pages.Count == 0)
            {
                MessageBox.Show(this, Const.MsgErr004, Title);
                return;
            }
            foreach (var chapter in chapters)
            {
                var uc = new UcChapter { EbChapterPage = chapter };
                uc.OnChapterClick += UcChapter_OnChapterClick;
                ChapterPanel.Children.Add(uc);
            }
            _controller.Load(pages);
            if (_controller.TurnToPageno(GlobalParams.Instance.CurrentPageno) != EPResult.Success)
                _controller.TurnToPageno(pages[0].Pageno);
        }

        private void TurnToPageno(int pageno)
        {
            if (_controller.TurnToPageno(pageno) != EPResult.Success)
                MessageBox.Show(this, Const.MsgErr003, Title);
        }

        private void UcChapter_OnChapterClick(object sender, object obj)
        {
            TurnToPageno(((UcChapter)sender).EbChapterPage.Start);
        }

        private void Controller_AudioStateChanged(object sender, EbookPlayerAudioStateChanged e)
        {
            BtnReadThrough.Content = AudioType.ReadThrough.Equals(e.CurrentAudioType) ? "停止听读" : "全文听读";
            BtnReadAfter.Content = AudioType.ReadAfter.Equals(e.CurrentAudioType) ? "停止跟读" : "跟读";
            BtnPause.Content = PlayerState.Paused.Equals(e.CurrentPlayerState) ? "继续" : "暂停";
        }

        #region 按钮
        private void BtnChapter_Click(object sender, RoutedEventArgs e)
        {
            ChapterList.Visibility = BtnChapter.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BtnViewMode_Click(object sender, RoutedEventArgs e)
        {
            _controller.SetViewMode(ViewMode.Double.Equals(_controller.ViewMode) ? ViewMode.Single : ViewMode.Double);
        }

        private void BtnPrev_Click(object sender, RoutedEventArgs e)
        {
            _controller.TurnPrevPage();
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            _controller.TurnNextPage();
        }

        private void BtnGo_Click(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(TbPageno.Text.Trim(), out var pageno))
                TurnToPageno(pageno);
            else
                MessageBox.Show(this, Const.MsgErr003, Title);
        }

        private void TbPageno_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                BtnGo_Click(sender, e);
        }

        private void BtnReadThrough_Click(object sender, RoutedEventArgs e)
        {
            if (AudioType.ReadThrough.Equals(_controller.AudioType))
            {
                _controller.StopReadThrough();
                return;
            }
            if (AudioType.ReadAfter.Equals(_controller.AudioType))
                _controller.StopReadAfter();
            _controller.StartReadThrough();
        }

        private void BtnReadAfter_Click(object sender, RoutedEventArgs e)
        {
            if (AudioType.ReadAfter.Equals(_controller.AudioType))
            {
                _controller.StopReadAfter();
                return;
            }
            if (AudioType.ReadThrough.Equals(_controller.AudioType))
                _controller.StopReadThrough();
            _controller.StartReadAfter();
        }

        private void BtnPause_Click(object sender, RoutedEventArgs e)
        {
            if (PlayerState.Paused.Equals(_controller.PlayerState))
                _controller.Resume();
            else
                _controller.Pause();
        }

        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            if (AudioType.ReadThrough.Equals(_controller.AudioType))
                _controller.StopReadThrough();
            else if (AudioType.ReadAfter.Equals(_controller.AudioType))
                _controller.StopReadAfter();
            else
                _controller.Stop();
        }

        private void BtnHotspot_Click(object sender, RoutedEventArgs e)
        {
            _controller.SetAllHotspotVisible(BtnHotspot.IsChecked == true);
        }

        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            SetMinimize();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// 隐藏主界面, 显示浮动窗口
        /// </summary>
        public void SetMinimize()
        {
            if (_minimizeWindow == null)
            {
                _minimizeWindow = new MinimizeWindow(this);
                _minimizeWindow.InitUI();
            }
            _minimizeWindow.Show();
            Hide();
        }

        /// <summary>
        /// 从浮动窗口恢复主界面(最大化并置前)
        /// </summary>
        public void SetMaximize()
        {
            _minimizeWindow?.Hide();
            Show();
            WindowState = WindowState.Maximized;
            Activate();
        }

        /// <summary>
        /// 工具栏的指令65: switch 在最小化与最大化之间切换, topmost 置前
        /// </summary>
        private void MiniServer_OnGetActionCompleted(object sender, GetActionCompletedEventArgs e)
        {
            var action = JsonConvert.DeserializeObject<MSAction>(e._result);
            if (action == null || action.cmd_id != 65)
                return;
            var type = action.content?["type"]?.ToString();
            LogHelper.Debug("action 65:" + type);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if ("switch".Equals(type))
                {
                    if (IsVisible && WindowState != WindowState.Minimized)
                        SetMinimize();
                    else
                        SetMaximize();
                }
                else if ("topmost".Equals(type))
                {
                    SetMaximize();
                    Topmost = true;
                    Topmost = false;
                }
            }));
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            _miniServer.stopGetAction();
            _controller.Dispose();
            if (_minimizeWindow != null)
            {
                _minimizeWindow.Dispose();
                _minimizeWindow.Close();
            }
            Adapter.Adapter.Instance.Dispose();
        }
    }
}
