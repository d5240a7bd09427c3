using System.Windows.Controls;
namespace SpeechTranscriber
{
    /// <summary>
    /// Interaction logic for FontSizeSettings.xaml
    /// </summary>
    public partial class FontSizeSettings : UserControl
    {
        public FontSizeSettings()
        {
            // Builds btnResetFont from the XAML. The field is null until this runs.
            InitializeComponent();
        }
    }
}
