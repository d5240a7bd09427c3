/*
 * Color palette control that applies a picked color and opacity to every object in ObjectOperates
 * and records each change for undo. Palette buttons keep their Color in Tag. A palette click, a
 * color captured through CaptureColorWindow, or a slider change updates m_CurrentColor or
 * m_CurrentOpacity and then calls DoEvent. DoEvent applies one ChangeColorEntity to all targets
 * and pushes a single ChangeColorOperateCommand. A separate slot at row 1, column 13 moves the
 * opacity slider to its transparent end, and captured colors land in the slot at row 3, column 13.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Operate;
using GalvaTor.Common.UI.CustomButton;
using GalvaTor.Common.UI.Windows;

namespace GalvaTor.Common.IPlug.Controls
{
    /// <summary>
    /// ChangeColorControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeColorControl : UserControl, IObjectOperateElement
    {
        /// <summary>
        /// Image marking the selected color; clearing ImagePath to null takes the mark off the
        /// previous button.
        /// </summary>
        private const string SelectImagePath = "pack://application:,,,/GalvaTor;component/Common/IPlug/Image/select.png";
        /// <summary>
        /// Button that currently shows the select image, or null before the first selection.
        /// </summary>
        private CustomImgButton m_LastColorButton;
        /// <summary>
        /// Palette slot that takes each color captured in CaptureColorWindow; it starts white with
        /// no border.
        /// </summary>
        private CustomImgButton m_CaptureColorButton;
        /// <summary>
        /// This slot sets the slider instead of choosing a color, and its Click goes to
        /// Button_Click, so it never takes the select image.
        /// </summary>
        private CustomImgButton m_ResetOpacityButton;

        /// <summary>
        /// Hiding the opacity area zeroes the second grid column and narrows the control from 522
        /// to 342, a drop of exactly the 180 that column takes when shown.
        /// </summary>
        public void ShowOpacityController(bool isShow)
        {
            if (!isShow)
            {
                m_OpacityController.Visibility = Visibility.Collapsed;
                Width = 342;
                m_MainGrid.ColumnDefinitions[1].Width = new GridLength(0);
            }
            else
            {
                m_OpacityController.Visibility = Visibility.Visible;
                Width = 522;
                m_MainGrid.ColumnDefinitions[1].Width = new GridLength(180);
            }
        }

        /// <summary>
        /// State sent by DoEvent, starting as red at full opacity; each handler updates one of the
        /// two, and the other keeps its last value.
        /// </summary>
        private Color m_CurrentColor = Colors.Red;
        private double m_CurrentOpacity = 1;

        /// <summary>
        /// ShowOpacityController is not called here, so Width stays 522 and the opacity area keeps
        /// whatever visibility the markup gives it.
        /// </summary>
        public ChangeColorControl()
        {
            InitializeComponent();
            Width = 522;
            Height = 102;
            LoadColorButton();
        }

        /// <summary>
        /// The slider measures transparency: 40 shows "40%" and gives opacity 1 - 40/100 = 0.6. The
        /// label truncates, so 40.5 shows "40%" while opacity is 0.595. Each change calls DoEvent,
        /// so a drag pushes one command per change event.
        /// </summary>
        private void SliderControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int value = (int)e.NewValue;
            m_Label_Percent.Content = value + "%";
            m_CurrentOpacity = 1 - e.NewValue / 100;
            DoEvent(sender);
        }

        /// <summary>
        /// Buttons go only into odd columns 1 to 13 of rows 1 and 3 in m_ChildColorGrid: six colors
        /// and the transparency slot in row 1, and five colors, the picker and the capture slot in
        /// row 3.
        /// </summary>
        private void LoadColorButton()
        {
            #region 颜色
            CustomImgButton m_BtnColor = CreateColorButton("#FF0200");
            Grid.SetColumn(m_BtnColor, 1);
            Grid.SetRow(m_BtnColor, 1);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#FE8500");
            Grid.SetColumn(m_BtnColor, 3);
            Grid.SetRow(m_BtnColor, 1);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#FBFF00");
            Grid.SetColumn(m_BtnColor, 5);
            Grid.SetRow(m_BtnColor, 1);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#0BFF00");
            Grid.SetColumn(m_BtnColor, 7);
            Grid.SetRow(m_BtnColor, 1);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#00F8FF");
            Grid.SetColumn(m_BtnColor, 9);
            Grid.SetRow(m_BtnColor, 1);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#0049FF");
            Grid.SetColumn(m_BtnColor, 11);
            Grid.SetRow(m_BtnColor, 1);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            // The two-argument overload with isBindClick false leaves BtnColor_OnClick unattached.
            // Its Tag holds the parsed "#01FFFFFF" that Color.ToString produces, and the gradient
            // set next replaces the plain background.
            m_ResetOpacityButton = CreateColorButton(Color.FromArgb(0x01, 0xFF, 0xFF, 0xFF).ToString(), false);
            m_ResetOpacityButton.BorderThickness = new Thickness(1);
            m_ResetOpacityButton.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170));
            // The white fill runs from the top-right corner to the bottom-left, and the narrow red
            // band between stops 0.48 and 0.52 draws a line across the middle along the other
            // diagonal.
            m_ResetOpacityButton.Background = new LinearGradientBrush
            {
                StartPoint = new Point(1, 0),
                EndPoint = new Point(0, 1),
                GradientStops = new GradientStopCollection
                {
                    new GradientStop(Colors.White, 0),
                    new GradientStop(Colors.White, 0.48),
                    new GradientStop(Colors.Red, 0.50),
                    new GradientStop(Colors.White, 0.52),
                    new GradientStop(Colors.White, 1)
                }
            };
            m_ResetOpacityButton.Click += Button_Click;
            Grid.SetColumn(m_ResetOpacityButton, 13);
            Grid.SetRow(m_ResetOpacityButton, 1);
            m_ChildColorGrid.Children.Add(m_ResetOpacityButton);

            m_BtnColor = CreateColorButton("#FB01FE");
            Grid.SetColumn(m_BtnColor, 1);
            Grid.SetRow(m_BtnColor, 3);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#FE75B4");
            Grid.SetColumn(m_BtnColor, 3);
            Grid.SetRow(m_BtnColor, 3);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#999999");
            Grid.SetColumn(m_BtnColor, 5);
            Grid.SetRow(m_BtnColor, 3);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            m_BtnColor = CreateColorButton("#000000");
            Grid.SetColumn(m_BtnColor, 7);
            Grid.SetRow(m_BtnColor, 3);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            // White gets a gray 1-pixel border so it stays visible against a light background.
            m_BtnColor = CreateColorButton("#FFFFFF");
            m_BtnColor.BorderThickness = new Thickness(1);
            m_BtnColor.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170));
            Grid.SetColumn(m_BtnColor, 9);
            Grid.SetRow(m_BtnColor, 3);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            // The picker carries no Tag and opens CaptureColorWindow through CustomImgButton_Click
            // instead of sending a color itself.
            CustomImgButton m_CaptureColor = new CustomImgButton()
            {
                Width = 26,
                Height = 26,
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170)),
                CornerRadius = new CornerRadius(3),
                Padding = new Thickness(0),
                ImagePath = "pack://application:,,,/GalvaTor;component/Common/IPlug/Image/c-absorption.png"
            };
            m_CaptureColor.Click += CustomImgButton_Click;
            Grid.SetColumn(m_CaptureColor, 11);
            Grid.SetRow(m_CaptureColor, 3);
            m_ChildColorGrid.Children.Add(m_CaptureColor);

            // This is the slot at row 3, column 13 that CustomImgButton_Click recolors; as an
            // ordinary palette button it reapplies its Tag color when clicked.
            m_CaptureColorButton = CreateColorButton("#FFFFFF");
            m_CaptureColorButton.BorderThickness = new Thickness(0);
            m_CaptureColorButton.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170));
            Grid.SetColumn(m_CaptureColorButton, 13);
            Grid.SetRow(m_CaptureColorButton, 3);
            m_ChildColorGrid.Children.Add(m_CaptureColorButton);
            #endregion
        }


        /// <summary>
        /// A cancelled dialog or an empty CaptureColor changes nothing. Otherwise DoEvent applies
        /// the new color first, then the capture slot takes it as Background and Tag, and the
        /// select image moves onto that slot.
        /// </summary>
        private void CustomImgButton_Click(object sender, RoutedEventArgs e)
        {
            CaptureColorWindow captureColorWindow = new CaptureColorWindow();
            bool? dialogResult = captureColorWindow.ShowDialog();
            if (dialogResult == true)
            {
                if (captureColorWindow.CaptureColor.HasValue)
                {
                    m_CurrentColor = captureColorWindow.CaptureColor.Value;
                    DoEvent(sender);

                    m_CaptureColorButton.Background = new SolidColorBrush(m_CurrentColor);
                    m_CaptureColorButton.Tag = m_CurrentColor;
                    // The object cast makes this a reference comparison that ignores any ==
                    // overload on the button type.
                    if ((object)m_LastColorButton != null)
                    {
                        if (m_LastColorButton != m_CaptureColorButton)
                        {
                            m_LastColorButton.ImagePath = null;
                            m_LastColorButton = null;
                        }
                    }
                    m_CaptureColorButton.ImagePath = SelectImagePath;
                    m_LastColorButton = m_CaptureColorButton;
                }
            }
            e.Handled = true;
        }



        /// <summary>
        /// The single-argument calls in LoadColorButton bind to this overload, because it matches
        /// without an optional parameter, so those buttons always get BtnColor_OnClick.
        /// </summary>
        private CustomImgButton CreateColorButton(string color)
        {
            CustomImgButton button = new CustomImgButton()
            {
                Width = 26,
                Height = 26,
                Padding = new Thickness(0),
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)),
                CornerRadius = new CornerRadius(3),
                Tag = (Color)ColorConverter.ConvertFromString(color)
            };
            button.Click += BtnColor_OnClick;
            return button;
        }

        /// <summary>
        /// Moving m_Slider to 100 is the transparent end of the scale SliderControl_ValueChanged
        /// uses, opacity 1 - 100/100 = 0. A Slider raises ValueChanged only when its value actually
        /// changes, so clicking while it already reads 100 sends nothing.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            m_Slider.Value = 100;
            e.Handled = true;
        }

        /// <summary>
        /// With isBindClick false the button gets no click handler, leaving the caller to attach
        /// its own; each color string is still parsed twice, for the brush and for Tag.
        /// </summary>
        private CustomImgButton CreateColorButton(string color, bool isBindClick = true)
        {
            CustomImgButton button = new CustomImgButton()
            {
                Width = 26,
                Height = 26,
                Padding = new Thickness(0),
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)),
                CornerRadius = new CornerRadius(3),
                Tag = (Color)ColorConverter.ConvertFromString(color)
            };
            if (isBindClick)
            {
                button.Click += BtnColor_OnClick;
            }
            return button;
        }

        /// <summary>
        /// The sender must be a CustomImgButton whose Tag holds a Color; otherwise img is null or
        /// the unboxing cast throws.
        /// </summary>
        private void BtnColor_OnClick(object sender, RoutedEventArgs e)
        {
            CustomImgButton img = sender as CustomImgButton;

            // Clicking the button that is already selected keeps its mark and just sends its color
            // again.
            if (m_LastColorButton != null)
            {
                if (m_LastColorButton != img)
                {
                    m_LastColorButton.ImagePath = null;
                    m_LastColorButton = null;
                }
            }

            img.ImagePath = SelectImagePath;
            m_LastColorButton = img;
            m_CurrentColor = (Color)img.Tag;
            DoEvent(sender);
            e.Handled = true;
        }


        /// <summary>
        /// Targets set from outside; while this is null or empty, every change only updates local
        /// fields and no command is pushed.
        /// </summary>
        public System.Collections.Generic.List<IObjectOperate<IObjectOperateElement>> ObjectOperates
        {
            get;
            set;
        }

        private void DoEvent(object sender)
        {
            if (ObjectOperates == null || ObjectOperates.Count == 0)
            {
                return;
            }

            System.Collections.Generic.List<ChangeColorCommandEntity> changeColorDataList = new System.Collections.Generic.List<ChangeColorCommandEntity>();
            // The same ChangeColorEntity instance goes to every target and becomes the new value
            // of every entry in the command.
            ChangeColorEntity data = new ChangeColorEntity(m_CurrentColor, m_CurrentOpacity);

            foreach (IObjectOperate<IObjectOperateElement> operate in ObjectOperates)
            {
                // OldParam is captured before Operate runs, so the stored old value is the one
                // reported before this change. The cast throws InvalidCastException if OldParam
                // holds another type.
                changeColorDataList.Add(new ChangeColorCommandEntity(operate, (ChangeColorEntity)operate.OldParam, data));
                operate.Operate(data);
            }

            // One command covers every target of this interaction, so a single Undo restores them
            // all at once.
            CommandManager.Instance.Push(new ChangeColorOperateCommand(changeColorDataList));
        }
    }
}
