using System.Windows;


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
        }
        #endregion

    }
}
