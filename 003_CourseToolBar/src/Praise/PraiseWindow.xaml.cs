/*
 * Shows a praise popup centred in the desktop work area. The praise type chooses the background
 * image and the sound, and the mode and count choose the message. The constructor sets everything
 * up and starts the sound. After the window loads, a three-second timer closes it, and a left
 * click on the praise area closes it sooner. The timer fires on a thread-pool thread, so the close
 * is sent back through the window's Dispatcher.
 */
using System.Media;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CourseToolBar.Utils;
using Timer = System.Timers.Timer;

namespace CourseToolBar.Praise
{
    /// <summary>
    /// PraiseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PraiseWindow : Window
    {
        /// <summary>
        /// The interval is in milliseconds, so the popup closes itself about three seconds after it
        /// loads.
        /// </summary>
        private Timer _timer = new Timer(3000);
        private int _praiseMode;
        private int _praiseType;
        private int _praiseNum;
        private string _praiseAlert;
        /// <summary>
        /// mode picks student or group wording, where 1 and 2 are explicit and any other value is
        /// treated like 1. type is compared with PraiseType values, and num is the count put into
        /// the message.
        /// </summary>
        public PraiseWindow(int mode, int type, int num)
        {
            InitializeComponent();
            double deskWidth = SystemParameters.WorkArea.Width;
            double deskHeight = SystemParameters.WorkArea.Height;
            //窗口左、上边距离
            Left = (deskWidth - this.Width) / 2;
            // Centring uses the work area, which leaves out the taskbar. For example, a 1920-wide
            // area and a 400-wide window give Left = 760.
            Top = (deskHeight - this.Height) / 2;
            _praiseMode = mode;
            _praiseType = type;
            _praiseNum = num;

            SoundPlayer soundPlayer = new SoundPlayer();
            soundPlayer.Stream = Properties.Resources.good;

            // An unknown type value falls back to the good-answer image and sound, the same as
            // PraiseType.GoodAnswer.
            switch (_praiseType)
            {
                case (int)PraiseType.GoodAnswer:
                    grid_type.Background = new ImageBrush(Properties.Resources.praise_good.BitmapToImageSource());
                    soundPlayer.Stream = Properties.Resources.good;
                    break;
                case (int)PraiseType.BeProactive:
                    grid_type.Background = new ImageBrush(Properties.Resources.praise_positive.BitmapToImageSource());
                    soundPlayer.Stream = Properties.Resources.positive;
                    break;
                case (int)PraiseType.TeamWork:
                    grid_type.Background = new ImageBrush(Properties.Resources.praise_cooperate.BitmapToImageSource());
                    soundPlayer.Stream = Properties.Resources.cooperate;
                    break;
                default:
                    grid_type.Background = new ImageBrush(Properties.Resources.praise_good.BitmapToImageSource());
                    soundPlayer.Stream = Properties.Resources.good;
                    break;
            }
            //表扬文字
            if (_praiseNum <= 0)
            {
                _praiseAlert = "获得了老师表扬";
            }
            else
            {
                switch (_praiseMode)
                {
                    case 1:
                        _praiseAlert = num + "个学生获得了表扬";
                        break;
                    case 2:
                        _praiseAlert = num + "个小组获得了表扬";
                        break;
                    default:
                        _praiseAlert = num + "个学生获得了表扬";
                        break;
                }
            }

            praise_text.Text = _praiseAlert;
            // Play starts the sound asynchronously, so the constructor returns without waiting for
            // it to finish.
            soundPlayer.Play();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached here and not in the constructor, so the countdown starts
            // only once the window has loaded.
            _timer.Elapsed += timer_Elapsed;
            _timer.Start();
        }

        private void praise_type_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _timer.Stop();
            Close();
        }
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped first so it cannot fire again. Invoke blocks the timer thread
            // until Close has run on the UI thread.
            _timer.Stop();
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
            {
                this.Close();
            }));
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
