/*
 * Color palette control that applies a picked color and opacity to every object in ObjectOperates
 * and records each change for undo. Palette buttons are built in code and carry their Color in
 * Tag. A palette click, a color picked through CaptureColorWindow, or a slider change updates the
 * shared m_CurrentColor or m_CurrentOpacity field and then calls DoEvent. DoEvent applies one
 * ChangeColorEntity to all targets and pushes a single ChangeColorOperateCommand, so each
 * interaction becomes one undo step. m_LastColorButton tracks which button shows the select image.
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
    /// BorderColorControl.xaml 的交互逻辑
    /// </summary>
    public partial class BorderColorControl : UserControl, IObjectOperateElement
    {
        /// <summary>
        /// Image marking the selected button; setting ImagePath back to null removes the mark.
        /// </summary>
        private const string SelectImagePath = "pack://application:,,,/GalvaTor;component/Common/IPlug/Image/select.png";
        /// <summary>
        /// Button currently showing the select image, or null before any selection; each handler
        /// clears the previous mark before setting a new one.
        /// </summary>
        private CustomImgButton m_LastColorButton;
        /// <summary>
        /// Palette slot recolored by each color picked in CaptureColorWindow; it starts white with
        /// no border.
        /// </summary>
        private CustomImgButton m_CaptureColorButton;

        /// <summary>
        /// Hiding the opacity area also zeroes the second grid column and narrows the control from
        /// 522 to 342, exactly the 180 that column takes when shown.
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
        /// Values sent by DoEvent, starting as red at full opacity; each handler changes only one
        /// of them, so the other keeps its last value.
        /// </summary>
        private Color m_CurrentColor = Colors.Red;
        private double m_CurrentOpacity = 1;

        /// <summary>
        /// Width is set to 522 first, then ShowOpacityController(false) narrows it to 342, so the
        /// control starts with the opacity area hidden.
        /// </summary>
        public BorderColorControl()
        {
            InitializeComponent();
            Width = 522;
            Height = 102;
            LoadColorButton();
            ShowOpacityController(false);
        }

        /// <summary>
        /// The slider counts transparency: a value of 30 shows "30%" and gives opacity 1 - 30/100 =
        /// 0.7. The label truncates, so 30.7 shows "30%" while opacity is about 0.693. Every value
        /// change calls DoEvent, so dragging pushes one undo command per change event.
        /// </summary>
        private void SliderControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int value = (int)e.NewValue;
            m_Label_Percent.Content = value + "%";
            m_CurrentOpacity = 1 - e.NewValue / 100;
            DoEvent(sender);
        }

        /// <summary>
        /// Only odd columns 1 to 13 and rows 1 and 3 of m_ChildColorGrid are used: six colors plus
        /// the capture slot in row 1, and five colors plus the picker button in row 3.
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

            // The capture slot is an ordinary palette button, so clicking it reapplies whatever
            // Color its Tag holds, which is white until a color is captured.
            m_CaptureColorButton = CreateColorButton("#FFFFFF");
            m_CaptureColorButton.BorderThickness = new Thickness(0);
            m_CaptureColorButton.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170));
            Grid.SetColumn(m_CaptureColorButton, 13);
            Grid.SetRow(m_CaptureColorButton, 1);
            m_ChildColorGrid.Children.Add(m_CaptureColorButton);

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

            m_BtnColor = CreateColorButton("#FFFFFF");
            m_BtnColor.BorderThickness = new Thickness(1);
            m_BtnColor.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170));
            Grid.SetColumn(m_BtnColor, 9);
            Grid.SetRow(m_BtnColor, 3);
            m_ChildColorGrid.Children.Add(m_BtnColor);

            // The picker has no Tag, and its Click goes to CustomImgButton_Click rather than
            // BtnColor_OnClick, so it never becomes the selected button.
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
            #endregion
        }


        /// <summary>
        /// Nothing changes if the dialog is cancelled or returns no color. Otherwise the color is
        /// applied through DoEvent first, then stored on the capture slot's Background and Tag, and
        /// the select image moves to that slot.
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
                    // Casting to object forces a plain reference comparison, bypassing any ==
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
        /// The hex string is parsed twice, once for the brush and once for Tag; a string
        /// ColorConverter cannot parse makes it throw.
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
            button.Click += BtnColor_OnClick; ;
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
        /// Targets set from outside; while this is null or empty, changes only update local state
        /// and nothing is recorded.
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
            // A single ChangeColorEntity instance is shared by all targets and stored as the new
            // value of every entry in the command.
            ChangeColorEntity data = new ChangeColorEntity(m_CurrentColor, m_CurrentOpacity);

            foreach (IObjectOperate<IObjectOperateElement> operate in ObjectOperates)
            {
                // OldParam is read before Operate runs, so the recorded old value is the one
                // reported before this change. The cast throws InvalidCastException if OldParam
                // holds another type.
                changeColorDataList.Add(new ChangeColorCommandEntity(operate, (ChangeColorEntity)operate.OldParam, data));
                operate.Operate(data);
            }

            // All targets of one interaction go into one command, so a single Undo reverts them
            // together.
            CommandManager.Instance.Push(new ChangeColorOperateCommand(changeColorDataList));
        }
    }
}
