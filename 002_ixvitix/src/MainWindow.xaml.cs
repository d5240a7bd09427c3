using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ixvitix
{
    /// <summary>
    /// 修复工具主界面: 显示检测项与界面日志, 执行各项修复
    /// </summary>
    public partial class MainWindow : Window, IMessageListener
    {
        private readonly ObservableCollection<UILogLine> _logLines = new ObservableCollection<UILogLine>();

        public MainWindow()
        {
            InitializeComponent();
            ListLog.ItemsSource = _logLines;
            NotificationCenter.RegisterListener(Const.UILogMessage, this, true);
            Loaded += (s, e) => CheckClient();
            Closed += (s, e) => NotificationCenter.RemoveListener(this);
        }

        public void HandleMessage(object message, object messageParameter)
        {
            if (messageParameter is UILogLine line)
                Dispatcher.BeginInvoke(new Action(() => _logLines.Add(line)));
        }

        private void CheckClient()
        {
            var items = Global.FixitManager["Client"]?.Check();
            ListItems.ItemsSource = items?.Collection.Values.ToList();
        }

        private void BtnFix_OnClick(object sender, RoutedEventArgs e)
        {
            Global.FixitManager.Fix();
            CheckClient();
        }

        private void BtnFixNginx_OnClick(object sender, RoutedEventArgs e)
        {
            FixitCommon.FixNginx();
        }

        private void BtnFixPrintService_OnClick(object sender, RoutedEventArgs e)
        {
            FixitCommon.FixPrintService();
        }

        private void BtnHelpNginx_OnClick(object sender, RoutedEventArgs e)
        {
            new HelpWindow { Owner = this }.ShowDialog(HelpWindow.HelpStatus.Nginx);
        }

        private void BtnHelpPrintService_OnClick(object sender, RoutedEventArgs e)
        {
            new HelpWindow { Owner = this }.ShowDialog(HelpWindow.HelpStatus.PrintService);
        }
    }
}
