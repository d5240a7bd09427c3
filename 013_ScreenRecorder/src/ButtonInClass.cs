using System.Windows.Controls;

namespace ScreenRecorder
{
    /// <summary>
    /// The close button in the corner of the recorder's dialogs: a Button that shows "×" unless
    /// the XAML gives it other content.
    /// </summary>
    public class ButtonInClass : Button
    {
        public ButtonInClass()
        {
            Content = "×";
        }
    }
}
