using System.Windows.Controls;

namespace soltalio
{
    /// <summary>
    /// 带文字的进度条
    /// </summary>
    public partial class UCProgressBar : UserControl
    {
        public UCProgressBar()
        {
            InitializeComponent();
        }

        public double Maximum
        {
            get => Bar.Maximum;
            set => Bar.Maximum = value;
        }

        public double Value
        {
            get => Bar.Value;
            set => Bar.Value = value;
        }

        public string Text
        {
            get => TBText.Text;
            set => TBText.Text = value;
        }
    }
}
