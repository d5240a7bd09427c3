/*
 * Sizes a spotlight window and its hosted control to the primary screen at its top-left corner,
 * and closes the window when the inner spot control raises its close event. After loading, it
 * stores half of the amount by which the actual size exceeds the screen size as offsets.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalvaTor.SpotLight
{
    /// <summary>
    /// SpotlightWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpotlightWindow : Window
    {
        public SpotLightScreenControl SpotLightScreenControl { get; private set; }
        public SpotlightWindow()
        {
            InitializeComponent();

            this.Top = 0;
            this.Left = 0;

            m_SpotLightScreenControl.SpotLightSpotControl.CloseEvent += new Action(CloseEvent);

            m_MainGrid.Width = SystemParameters.PrimaryScreenWidth;
            m_MainGrid.Height = SystemParameters.PrimaryScreenHeight;

            m_SpotLightScreenControl.Width = SystemParameters.PrimaryScreenWidth;
            m_SpotLightScreenControl.Height = SystemParameters.PrimaryScreenHeight;

            this.Loaded += new RoutedEventHandler(SpotlightWindow_Loaded);

            SpotLightScreenControl = m_SpotLightScreenControl;
        }

        public double OffX { get; private set; }
        public double OffY { get; private set; }
        void SpotlightWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Example: an ActualWidth of 1940 on a 1920-wide screen gives an OffX of 10, and
            // matching sizes give 0.
            OffX = (this.ActualWidth - SystemParameters.PrimaryScreenWidth) / 2;
            OffY = (this.ActualHeight - SystemParameters.PrimaryScreenHeight) / 2;
        }

        public bool IsRemoteStart { get; set; }
        internal void CloseEvent()
        {
            // Invoke runs the close on the window's dispatcher thread, whichever thread raises the
            // event.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Close();
                }));
        }
    }
}
