/*
 * Shows the progress of a download run by an UpgradeManager and reacts to its status, speed and
 * progress events. Each event's number is turned into label text and into the visibility of three
 * buttons: Cancel while work is running, Reload after an error or cancel, and Install once
 * unzipping is done. When unzipping finishes, the window opens the extracted folder in Explorer
 * and starts its setup.exe. It then closes itself about two seconds later. Every handler marshals
 * its UI work onto the application dispatcher, because the events may arrive on other threads.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
namespace CourseTray
{
    /// <summary>
    /// Interaction logic for DownloadWindow.xaml
    /// </summary>
    public partial class DownloadWindow : Window
    {
        /// <summary>
        /// The constructor and the button handlers accept a null manager and then do nothing.
        /// </summary>
        private UpgradeManager upgradeManager;
        /// <summary>
        /// The three delegate instances are kept in fields so that Window_Closing can remove
        /// exactly the ones that were added.
        /// </summary>
        private DownloadStatusChangeEvent downloadStatusChangeEvent;
        private DownloadSpeedEvent downloadSpeedEvent;
        private DownloadProgressEvent downloadProgressEvent;
        public DownloadWindow(UpgradeManager manager)
        {
            InitializeComponent();
            upgradeManager = manager;
            if(upgradeManager!=null)
            {
                downloadStatusChangeEvent = new DownloadStatusChangeEvent(upgradeManager_OnDownloadStatusChange);
                downloadSpeedEvent = new DownloadSpeedEvent(upgradeManager_OnDownloadSpeed);
                downloadProgressEvent = new DownloadProgressEvent(upgradeManager_OnDownloadProgress);


                upgradeManager.OnDownloadStatusChange += downloadStatusChangeEvent;
                upgradeManager.OnDownloadSpeed += downloadSpeedEvent;
                upgradeManager.OnDownloadProgress += downloadProgressEvent;
            }
        }
        /// <summary>
        /// Centres the window in the desktop work area. For example, a 1920×1040 work area and a
        /// 400×200 window give Left 760 and Top 420.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //document the width and height of the current workbench
            double windowsWidth = SystemParameters.WorkArea.Width;

            double windowsHeight = SystemParameters.WorkArea.Height;

            //the coordinates of the window to the desktop
            this.Left = (windowsWidth - this.Width) / 2;
            this.Top = (windowsHeight - this.Height) / 2;

            btn_Cancel.Visibility = Visibility.Visible;
            btn_Reload.Visibility = Visibility.Hidden;
            btn_Install.Visibility = Visibility.Hidden;
            // Replays the manager's current status, so a window opened in the middle of a download
            // shows the real state instead of the button defaults set above.
            upgradeManager_OnDownloadStatusChange(this, upgradeManager.DownloadStatus);
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if(upgradeManager!=null)
            {
                this.upgradeManager.cancelDownload();
            }
        }

        private void btn_Reload_Click(object sender, RoutedEventArgs e)
        {           
            if (upgradeManager != null)
            {
                this.upgradeManager.startDownload();
            }
        }
        /// <summary>
        /// Installs a dispatcher-bound context on the calling thread, so that
        /// SynchronizationContext.Current is non-null. Send then runs each delegate on the UI
        /// thread and blocks until it finishes.
        /// </summary>
        void upgradeManager_OnDownloadStatusChange(object sender, int status)
        {
            
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(App.Current.Dispatcher));

            // Cases that only change the label leave the buttons as the previous status set them.
            // An unknown status changes nothing.
            switch (status)
            {
                case UpgradeManager.DOWNLOAD_GET_REMOTE_FILE_SIZE:
                    {
                        SynchronizationContext.Current.Send(delegate
                        {
                            
                            label_downloadstatus.Content = "读取远程文件大小...";
                            btn_Cancel.Visibility = Visibility.Visible;
                            btn_Reload.Visibility = Visibility.Hidden;
                            btn_Install.Visibility = Visibility.Hidden;
                        }, null);
                       
                        break;
                    }
                case UpgradeManager.DOWNLOAD_START:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "正在下载数据....";
                            
                        }, null);
                        
                        break;
                    }
                case UpgradeManager.DOWNLOAD_COMPLETE:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "文件下载完毕!";

                        }, null);
                        break;
                    }
                // Every failure status hides Cancel and shows Reload, which calls startDownload
                // again.
                case UpgradeManager.DOWNLOAD_ERROR:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "下载出错";
                            btn_Cancel.Visibility = Visibility.Hidden;
                            btn_Reload.Visibility = Visibility.Visible;
                            btn_Install.Visibility = Visibility.Hidden;
                        }, null);
                        break;
                    }
                case UpgradeManager.DOWNLOAD_VALIDATE_IN_PROGRESS:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "正在校验文件....";
                        }, null);
                        

                        break;
                    }
                case UpgradeManager.DOWNLOAD_VALIDATE_ERROR:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "校验文件失败!";
                            btn_Cancel.Visibility = Visibility.Hidden;
                            btn_Reload.Visibility = Visibility.Visible;
                            btn_Install.Visibility = Visibility.Hidden;
                        }, null);
                        break;
                    }
                case UpgradeManager.DOWNLOAD_VALIDATE_COMPLETE:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "校验文件完成";
                        }, null);
                        
                        break;
                    }
                case UpgradeManager.DOWNLOAD_FILE_CREATE_ERROR:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "下载文件创建失败";
                            btn_Cancel.Visibility = Visibility.Hidden;
                            btn_Reload.Visibility = Visibility.Visible;
                            btn_Install.Visibility = Visibility.Hidden;
                        }, null);

                         break;
                    }
                case UpgradeManager.DOWNLOAD_UNZIPPING_FILE:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "正在解压文件";
                        }, null);
                        
                        break;
                    }
                case UpgradeManager.DOWNLOAD_UNZIPPING_FILE_COMPLETE:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "解压文件完成";
                        }, null);

                        // The launch runs on the UI thread as well. This keeps the button changes
                        // and the timer setup in the same synchronous step as the label update.
                        SynchronizationContext.Current.Send(delegate {
                            try
                            {
                                btn_Cancel.Visibility = Visibility.Hidden;
                                btn_Reload.Visibility = Visibility.Hidden;
                                btn_Install.Visibility = Visibility.Visible;

                                String path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                                Console.WriteLine(path);

                                Process.Start("Explorer.exe", path + "\\ebag\\upgrade\\" + upgradeManager.StrUrlFileName.Replace(".zip", ""));
                                Process.Start(path + "/ebag/upgrade/" + upgradeManager.StrUrlFileName.Replace(".zip", "") + "/setup.exe");

                                // One-shot timer, because AutoReset is false. Elapsed fires on a
                                // thread-pool thread, so theout has to marshal Close back to the
                                // dispatcher.
                                System.Timers.Timer aTimer = new System.Timers.Timer(2000);
                                
                                aTimer.Elapsed += new ElapsedEventHandler(theout);
                               
                                aTimer.AutoReset = false;
                                aTimer.Enabled = true;

                            }
                            catch (Exception err)
                            {
                                Console.WriteLine(err);
                            }
                        }, null);
                        break;
                    }
                case UpgradeManager.DOWNLOAD_UNZIPPING_FILE_ERROR:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "解压文件失败";
                            btn_Cancel.Visibility = Visibility.Hidden;
                            btn_Reload.Visibility = Visibility.Visible;
                            btn_Install.Visibility = Visibility.Hidden;
                        }, null);

                        break;
                    }
                case UpgradeManager.DOWNLOAD_CANCEL:
                    {
                        SynchronizationContext.Current.Send(delegate{
                            label_downloadstatus.Content = "下载已取消";
                            // Cancel also blanks the speed label, so a stale rate is not left on
                            // screen.
                            label_downloadspeed.Content = "";
                            btn_Cancel.Visibility = Visibility.Hidden;
                            btn_Reload.Visibility = Visibility.Visible;
                            btn_Install.Visibility = Visibility.Hidden;
                        }, null);
                        break;
                    }
            }
        }

        /// <summary>
        /// The speed is an integer in KB per second. For example, 512 becomes "512KB/秒".
        /// </summary>
        void upgradeManager_OnDownloadSpeed(object sender, int speed)
        {
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(App.Current.Dispatcher));

            SynchronizationContext.Current.Send(delegate{
                label_downloadspeed.Content = String.Format("{0}KB/秒", speed);
            }, null);
        }

        /// <summary>
        /// The progress value is treated as a percentage. The bar gets the truncated integer and
        /// the label gets two decimals. For example, 37.456 gives a bar value of 37 and the label
        /// "37.46%".
        /// </summary>
        void upgradeManager_OnDownloadProgress(object sender, double progress)
        {
            Console.WriteLine(progress);
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(App.Current.Dispatcher));

            SynchronizationContext.Current.Send(delegate {
                progressBar.Value = (int)progress;
                lable_progress.Content = Math.Round(progress,2).ToString()+"%";
            }, null);
        }

        /// <summary>
        /// Detaches from the manager so that it stops calling into this window once the window
        /// closes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            upgradeManager.OnDownloadStatusChange -= downloadStatusChangeEvent;
            upgradeManager.OnDownloadSpeed -= downloadSpeedEvent;
            upgradeManager.OnDownloadProgress -= downloadProgressEvent;
        }

        /// <summary>
        /// Timer callback that closes the window through the dispatcher, since it runs off the UI
        /// thread.
        /// </summary>
        public void theout(System.Object source,ElapsedEventArgs e)
        {
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(App.Current.Dispatcher));

            SynchronizationContext.Current.Send(delegate {
                this.Close();
            }, null);
        }

        /// <summary>
        /// Runs the same open-folder, run-setup and close-after-two-seconds sequence as the
        /// unzip-complete case, for a manual retry.
        /// </summary>
        private void btn_Install_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                Process.Start("Explorer.exe", path + "\\ebag\\upgrade\\" + upgradeManager.StrUrlFileName.Replace(".zip", ""));
                Process.Start(path + "/ebag/upgrade/" + upgradeManager.StrUrlFileName.Replace(".zip", "") + "/setup.exe");

                System.Timers.Timer aTimer = new System.Timers.Timer(2000);

                aTimer.Elapsed += new ElapsedEventHandler(theout);

                aTimer.AutoReset = false;
                aTimer.Enabled = true;

            }
            catch (Exception err)
            {
                Console.WriteLine(err);
            }
        }
    }
}
