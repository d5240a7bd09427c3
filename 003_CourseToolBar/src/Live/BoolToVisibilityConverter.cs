/*
 * Maps a bool binding value to Visibility: true gives Visible, and false or null gives Collapsed.
 * ConvertBack returns true only for Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CourseToolBar.Live
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {


            // A null value counts as false, so a missing binding value collapses the element
            // instead of failing on the cast.
            if (value != null && (bool)value == true)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            return value != null && (Visibility)value == Visibility.Visible;
        }

    }


}
