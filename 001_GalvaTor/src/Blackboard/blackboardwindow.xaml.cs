using System.Windows;
using System.Windows.Input;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.Utils.Communicate;


namespace GalvaTor.Blackboard
{
    /// <summary>
    /// BlackboardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BlackboardWindow : Window
    {
        #region Variables

        internal BlackboardModel Model { get; }

        #endregion


        #region Constructor
        public BlackboardWindow()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the named XAML elements exist before the model
            // receives this window.
            this.Model = new BlackboardModel(this);
            this.KeyDown += BlackboardWindow_KeyDown;
        }
        #endregion

        #region Event

        /// <summary>
        /// Keys pressed on the blackboard are raised as the hot key event, which the working
        /// page's InkPanel handles (delete, select all, copy, paste).
        /// </summary>
        private void BlackboardWindow_KeyDown(object sender, KeyEventArgs e)
        {
            EventPool.Instance.DoEvent(HotKeyEventArgs.EVENT_ID, this, new HotKeyEventArgs(e));
        }
        #endregion

    }
}
