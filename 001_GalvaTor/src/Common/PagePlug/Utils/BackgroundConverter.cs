/*
 * Converts a BackgroundEntity bound in XAML into the brush that paints the page. Color entities
 * give a solid brush and Image entities give an ImageBrush, while null or any other type falls
 * back to Global.PageBackColor. The conversion is one-way: ConvertBack always returns
 * DependencyProperty.UnsetValue, which a binding treats as no value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Entitys;
using GalvaTor.Common.Utils;
using System.Windows.Media.Imaging;
using GalvaTor.Common.IPlug.Enums;

namespace GalvaTor.Common.PagePlug.Utils
{
    [ValueConversion(typeof(BackgroundEntity), typeof(Brush))]
    public class BackgroundConverter : IValueConverter
    {
        /// <summary>
        /// 转换阶段
        /// </summary>
        /// <param name="value">背景实体</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return new SolidColorBrush(Global.PageBackColor);

            // A non-null value must be a BackgroundEntity; anything else makes the cast yield
            // null, and reading Type then throws.
            BackgroundEntity backEntity = value as BackgroundEntity;
            switch (backEntity.Type)
            {
                case BackgroundType.Image:
                    BitmapSource image = AppHelper.GetBitmapImage(backEntity.ImagePath);
                    // Loads from the path directly when AppHelper returns no image for it.
                    image = image ?? DataConverter.LoadImage(backEntity.ImagePath);
                    // Stretch.None draws the image at its natural size without scaling, centred by
                    // the brush's default alignment.
                    return new ImageBrush(image) { Stretch = Stretch.None };
                case BackgroundType.Color:
                    return new SolidColorBrush(backEntity.Color);
            }

            return new SolidColorBrush(Global.PageBackColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
