/*
 * Runs a WPF window in front of an updater. When the window loads, it exits if
 * `Global.UpdateManager` is missing; otherwise it prepares the install buttons, shows the checking
 * state and passes itself to the manager's `Init`. From then on the manager drives the window
 * through the `IMainWindowUI` callbacks and `SetUIStatus`. Each of these runs its work through a
 * synchronous `Dispatcher.Invoke`, so callers on other threads block until the UI is updated. The
 * button handlers only forward to the manager. `SetUIStatus` is the one place that decides which
 * panel is visible, and when `Global.Hidden` is set it either ends the process or reveals the
 * window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using soltalio.Entity;

namespace soltalio
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : IMainWindowUI
    {
        public MainWindow()
        {
            InitializeComponent();

            // The setup waits for `Loaded` so the named elements exist. `SetUIStatus(UpdateCheck)`
            // comes before `Init`, so any status that `Init` reports replaces the checking state
            // rather than being overwritten by it.
            this.Loaded += (sender, e) =>
            {
                if (Global.UpdateManager == null)
                {
                    // `Environment.Exit` ends the process at once, so the `return` after it is
                    // never reached.
                    Environment.Exit(0);
                    return;
                }

                InitBtnInstall();
                SetUIStatus(UIStatus.UpdateCheck);
                Global.UpdateManager.Init(this);
            };
        }

        private void BtnUpdate_OnClick(object sender, RoutedEventArgs e)
        {
            Global.UpdateManager.VersionSetting.Download(this);
        }

        private void BtnInstall_OnClick(object sender, RoutedEventArgs e)
        {
            Global.UpdateManager.Install(this);
        }

        private void BtnRun_OnClick(object sender, RoutedEventArgs e)
        {
            Global.UpdateManager.Run();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnDownloadPack_OnClick(object sender, RoutedEventArgs e)
        {
            Global.UpdateManager.DownloadPack();
        }

        private void BtnNextClose_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void GridTitle_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// When the process is not elevated, both install buttons get the system shield image. When
        /// it is elevated, those images are collapsed instead.
        /// </summary>
        private void InitBtnInstall()
        {
            if (!Util.IsAdmin())
            {
                BitmapSource icon;
                // Major version 6 or later gets the shield from `SHGetStockIconInfo`. Older
                // systems fall back to `System.Drawing`'s `SystemIcons.Shield`.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    Util.SHSTOCKICONINFO iconInfo = new Util.SHSTOCKICONINFO();
                    // The shell function reads `cbSize` to learn the structure size, so it must be
                    // set before the call.
                    iconInfo.cbSize = (UInt32)Marshal.SizeOf(typeof(Util.SHSTOCKICONINFO));
                    // `ThrowExceptionForHR` raises an exception only for a failure `HRESULT`. A
                    // success code falls through to the conversion.
                    Marshal.ThrowExceptionForHR(Util.SHGetStockIconInfo(Util.SHSTOCKICONID.SIID_SHIELD, Util.SHGSI.SHGSI_ICON | Util.SHGSI.SHGSI_SMALLICON, ref iconInfo));
                    icon = Imaging.CreateBitmapSourceFromHIcon(iconInfo.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // The icon handle filled in by `SHGetStockIconInfo` belongs to the caller, so
                    // it is released once the bitmap has been built from it.
                    Util.DestroyIcon(iconInfo.hIcon);
                }
                else
                {
                    icon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Shield.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }

                this.ImageBtnInstall.Source = icon;
                this.ImageBtnReInstall.Source = icon;
            }
            else
            {
                this.ImageBtnInstall.Visibility = Visibility.Collapsed;
                this.ImageBtnReInstall.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the overall bar's range to the number of files to fetch and shows its text as
        /// value/maximum. For example, 5 files gives "0/5".
        /// </summary>
        void IMainWindowUI.InitTotalProgress(int needDownloadCount)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.PBTotal.Maximum = needDownloadCount;
                this.PBTotal.Value = 0;
                this.PBTotal.Text = this.PBTotal.Value + "/" + this.PBTotal.Maximum;
            }));
        }

        /// <summary>
        /// `status` is an int compared with `DownloadStatus` values. `Start` resets the file bar to
        /// a `totalBytes` range and shows the file name. `ICING` moves the bar and shows
        /// downloaded/total as formatted by `Util.GetStorageText`. `End` advances the overall bar
        /// by one, so the third `End` out of 5 shows "3/5".
        /// </summary>
        void IMainWindowUI.SetFileProgress(FileItem fileItem, long totalBytes, long downloadBytes, int status)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (status == (int)DownloadStatus.Start)
                {
                    this.PBFile.Maximum = totalBytes;
                    this.PBFile.Value = 0;
                    this.PBFile.Text = "";

                    this.TBDownloadItemName.Text = fileItem.Name;
                }

                if (status == (int)DownloadStatus.ICING)
                {
                    this.PBFile.Value = downloadBytes;
                    this.PBFile.Text = Util.GetStorageText(downloadBytes) + "/" + Util.GetStorageText(totalBytes);
                }

                if (status == (int)DownloadStatus.End)
                {
                    // The overall count goes up only on `End`. A file that never reports `End`
                    // leaves the total short of its maximum.
                    this.PBTotal.Value += 1;
                    this.PBTotal.Text = this.PBTotal.Value + "/" + this.PBTotal.Maximum;

                    this.PBFile.Text = "下载完成";
                }
            }));
        }

        public enum UIStatus
        {
            UpdateCheck,
            UpdateHide,
            UpdateLog,
            UpdateNo,
            UpdateDownload,
            UpdateDownloadError,
            UpdatePreInstall,
            UpdateInstall,
            UpdateInstallError,
            UpdateSelfError,
            UpdateCompleted,
        }

        /// <summary>
        /// Message text is chosen first. While `Global.IsToInstall` is true, the installing message
        /// wins whatever the status. The other statuses without their own message clear the text.
        /// </summary>
        public void SetUIStatus(UIStatus status)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (Global.IsToInstall)
                {
                    TBMessage.Text = "正在安装:校验更新文件";
                }
                else if (status.Equals(UIStatus.UpdateNo))
                {
                    TBMessage.Text = "没有发现新版本";
                }
                else if (status.Equals(UIStatus.UpdateCheck))
                {
                    TBMessage.Text = "检查更新中";
                }
                else if (status.Equals(UIStatus.UpdateDownloadError))
                {
                    TBMessage.Text = "下载出错,请尝试重启更新";
                }
                else if (status.Equals(UIStatus.UpdateSelfError))
                {
                    TBMessage.Text = "更新程序发生错误,请下载最新安装包进行安装";
                }
                else
                {
                    TBMessage.Text = String.Empty;
                }

                //按需窗口显示
                if (Global.Hidden)
                {
                    // In hidden mode, `UpdateNo` ends the process right here, so none of the panel
                    // changes below happen. `UpdateLog` and `UpdatePreInstall` make the window
                    // appear, since those states need the user. The remaining statuses leave it
                    // hidden.
                    if (UIStatus.UpdateNo.Equals(status))
                    {
                        Environment.Exit(0);
                    }
                    else if (UIStatus.UpdateLog.Equals(status) || UIStatus.UpdatePreInstall.Equals(status))
                    {
                        this.ShowVisible();
                    }
                }

                // The message grid is shown for the same four statuses that have their own text.
                // Every other panel is shown only for its single matching status, so exactly one
                // panel is visible per status.
                this.GridMessage.Visibility = status.Equals(UIStatus.UpdateNo) || status.Equals(UIStatus.UpdateCheck) || status.Equals(UIStatus.UpdateDownloadError) || status.Equals(UIStatus.UpdateSelfError) ? Visibility.Visible : Visibility.Collapsed;
                this.GridUpdateLog.Visibility = !status.Equals(UIStatus.UpdateLog) ? Visibility.Collapsed : Visibility.Visible;
                this.GridUpdateDownload.Visibility = !status.Equals(UIStatus.UpdateDownload) ? Visibility.Collapsed : Visibility.Visible;

                if (status.Equals(UIStatus.UpdatePreInstall))
                {
                    // The install button is enabled each time the pre-install panel appears, and
                    // likewise the reinstall button for the install-error panel.
                    SetInstallButtonEnable(true);
                    this.GridUpdatePreInstall.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridUpdatePreInstall.Visibility = Visibility.Collapsed;
                }

                if (status.Equals(UIStatus.UpdateInstallError))
                {
                    SetReInstallButtonEnable(true);
                    this.GridUpdateReInstall.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridUpdateReInstall.Visibility = Visibility.Collapsed;
                }

                this.GridUpdateInstall.Visibility = !status.Equals(UIStatus.UpdateInstall) ? Visibility.Collapsed : Visibility.Visible;
                this.GridUpdateCompleted.Visibility = !status.Equals(UIStatus.UpdateCompleted) ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        /// <summary>
        /// Replaces any earlier log with one paragraph: a heading line followed by the text passed
        /// in.
        /// </summary>
        void IMainWindowUI.SetUpdateLog(string text)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.RTBUpdateLog.Document.Blocks.Clear();
                Paragraph paragraph = new Paragraph();
                paragraph.Inlines.Add(new Run("更新日志:\n" + text));
                this.RTBUpdateLog.Document.Blocks.Add(paragraph);
            }));
        }

        void IMainWindowUI.SetInstallStatus(string text)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.TBInstallStatus.Text = text;
            }));
        }

        /// <summary>
        /// `Visibility` is set before `Show`, so a window that was kept hidden actually becomes
        /// visible when shown.
        /// </summary>
        public void ShowVisible()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.Visibility = Visibility.Visible;
                this.Show();
            }));
        }

        /// <summary>
        /// Both enable setters go through the dispatcher, so the manager can call them from any
        /// thread.
        /// </summary>
        public void SetInstallButtonEnable(bool enable)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.BtnInstall.IsEnabled = enable; }));
        }

        public void SetReInstallButtonEnable(bool enable)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.BtnReInstall.IsEnabled = enable; }));
        }
    }
}
