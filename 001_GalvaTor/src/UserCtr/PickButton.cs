using System.Windows;
using System.Windows.Controls;

namespace GalvaTor.UserCtr
{
    /// <summary>
    /// A button of the random pick showing DisplayName (a count, or "全班"/"在线"); the selected
    /// one is shown bold.
    /// </summary>
    public class PickButton : Button
    {
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register(
            "DisplayName", typeof(string), typeof(PickButton),
            new PropertyMetadata("", (d, e) => ((PickButton)d).Content = e.NewValue));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(PickButton),
            new PropertyMetadata(false, (d, e) => ((PickButton)d).FontWeight = (bool)e.NewValue ? FontWeights.Bold : FontWeights.Normal));

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
