/*
 * A TextBlock whose tooltip opens only when its text is judged to be trimmed. The line count is
 * estimated as the single-line text width divided by ActualWidth, rounded up, then multiplied by
 * OneLineHeight and compared with MaxHeight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;


namespace Ebook.Client.Styles
{
    class TooltipTextBlock : TextBlock
    {
        /// <summary>
        /// Defaults to 16.0 per line.
        /// </summary>
        public static readonly DependencyProperty OneLineHeightProperty = DependencyProperty.Register(
           "OneLineHeight", typeof(double), typeof(TooltipTextBlock),
           new FrameworkPropertyMetadata(16.0));

        protected override void OnToolTipOpening(ToolTipEventArgs e)
        {
            // With no trimming set, the tooltip always opens.
            if (this.TextTrimming == TextTrimming.None) return;
            // Marking the event handled cancels the tooltip.
            e.Handled = !IsTextTrimmed();
        }

        private bool IsTextTrimmed()
        {
            // measure if the text fits into the available space
            Typeface typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            FormattedText formattedText = new FormattedText(this.Text,
                System.Globalization.CultureInfo.CurrentCulture, this.FlowDirection, typeface, this.FontSize, this.Foreground);
            double Height = OneLineHeight;

            // For example, a width of 250 in an ActualWidth of 100 gives ceiling(2.5) = 3 lines;
            // at 16 each that is 48. With a MaxHeight of 32, the text counts as trimmed. With the
            // default infinite MaxHeight it never does.
            return ((int)Math.Ceiling(formattedText.Width / this.ActualWidth) * Height) > this.MaxHeight;
        }

        public double OneLineHeight
        {
            get { return (double)GetValue(OneLineHeightProperty); }
            set { SetValue(OneLineHeightProperty, value); }
        }
    }
}
