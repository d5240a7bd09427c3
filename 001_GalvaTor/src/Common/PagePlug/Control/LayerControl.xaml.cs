/*
 * Builds a fixed 88×160 menu of four 88×40 layer-order buttons stacked in rows 0–3 of m_MainGrid,
 * where 4 × 40 fills the 160 height exactly. Each button's Click is wired to one of the
 * constructor's handlers, in the order topEvent, bottomEvent, preEvent, nextEvent, so the caller
 * decides what each button does.
 */
using GalvaTor.Common.UI.CustomButton;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalvaTor.Common.PagePlug.Control
{
    /// <summary>
    /// LayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class LayerControl : UserControl
    {
        public LayerControl(RoutedEventHandler topEvent, RoutedEventHandler bottomEvent, RoutedEventHandler preEvent, RoutedEventHandler nextEvent)
        {
            this.InitializeComponent();
            this.Width = 88;
            this.Height = 160;

            // One local is reused for all four buttons; each button is already owned by the grid
            // before the next one replaces it in the variable.
            CustomImgTextButton imgTextButton = CreateButton("图层置顶");
            Grid.SetRow(imgTextButton, 0);
            imgTextButton.Click += topEvent;
            this.m_MainGrid.Children.Add(imgTextButton);

            imgTextButton = CreateButton("图层置底");
            Grid.SetRow(imgTextButton, 1);
            imgTextButton.Click += bottomEvent;
            this.m_MainGrid.Children.Add(imgTextButton);

            imgTextButton = CreateButton("上移一层");
            Grid.SetRow(imgTextButton, 2);
            imgTextButton.Click += preEvent;
            this.m_MainGrid.Children.Add(imgTextButton);

            imgTextButton = CreateButton("下移一层");
            Grid.SetRow(imgTextButton, 3);
            imgTextButton.Click += nextEvent;
            this.m_MainGrid.Children.Add(imgTextButton);
        }

        /// <summary>
        /// Shared styling for every button: the LayerPanel type, a white background, grey text at
        /// ARGB 255,51,51,51, and a TextHeight equal to the button height.
        /// </summary>
        private CustomImgTextButton CreateButton(string text)
        {
            return new CustomImgTextButton(ImgTextButtonType.LayerPanel)
            {
                Width = 88,
                Text = text,
                Height = 40,
                Background = Brushes.White,
                TextHeight = 40,
                TextForeground = new SolidColorBrush(Color.FromArgb(255, 51, 51, 51))
            };
        }
    }
}
