/*
 * A two-section button holder whose size follows its contents. It starts at 60×3, and each button
 * added to m_Panel1 or m_Panel2 adds its Height to both the control and that panel. Adding a
 * button that is already present, or removing one that is absent, returns early, so the heights
 * stay in step with the children. Only the second section supports removal.
 */
using GalvaTor.Common.UI.CustomButton;
using System.Windows;
using System.Windows.Controls;

namespace GalvaTor.Common.PagePlug.Control
{
    /// <summary>
    /// EditorControl.xaml 的交互逻辑
    /// </summary>
    public partial class EditorControl : UserControl
    {
        public EditorControl()
        {
            this.InitializeComponent();
            this.Width = 60;
            this.Height = 3;
        }

        internal void AddCommonButton(Button button)
        {
            if (m_Panel1.Children.Contains(button))
                return;
            m_Panel1.Children.Add(button);
            this.Height += button.Height;
            m_Panel1.Height += button.Height;
        }

        internal void AddSpecialButton(Button button)
        {
            if (m_Panel2.Children.Contains(button))
                return;
            m_Panel2.Children.Add(button);
            this.Height += button.Height;
            m_Panel2.Height += button.Height;
        }

        internal void RemoveSpecialButton(Button button)
        {
            if (!m_Panel2.Children.Contains(button))
                return;
            m_Panel2.Children.Remove(button);
            this.Height -= button.Height;
            m_Panel2.Height -= button.Height;
        }
    }
}
