/*
 * A horizontal counterpart of EditorControl that starts 0 wide and 60 high. AddButton and
 * RemoveButton grow or shrink both the control and m_Panel by each button's Width, and they ignore
 * duplicate and absent buttons. ClearButton hides and detaches the child of each image button
 * before it empties the panel and sets both widths back to zero. Reset deselects each selected
 * text button that has a child and a non-empty operation list in its Tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using GalvaTor.Common.UI.CustomButton;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.PagePlug.Control
{
    /// <summary>
    /// OperateControl.xaml 的交互逻辑
    /// </summary>
    public partial class OperateControl : UserControl
    {
        public OperateControl()
        {
            this.InitializeComponent();
            this.Width = 0;
            this.Height = 60;
        }

        internal void AddButton(Button button)
        {
            if (m_Panel.Children.Contains(button))
                return;
            m_Panel.Children.Add(button);
            this.Width += button.Width;
            m_Panel.Width += button.Width;
        }

        internal void RemoveButton(Button button)
        {
            if (!m_Panel.Children.Contains(button))
                return;
            m_Panel.Children.Remove(button);
            this.Width -= button.Width;
            m_Panel.Width -= button.Width;
        }

        internal void ClearButton()
        {
            // Children are only read inside this loop, and Clear runs after it, so the collection
            // is never changed while it is being indexed.
            for (int i = 0; i < m_Panel.Children.Count; i++)
            {
                CustomImgButton imgButton = m_Panel.Children[i] as CustomImgButton;
                if (imgButton == null || imgButton.Child == null)
                    continue;
                imgButton.HideChild();
                imgButton.Child = null;
            }

            m_Panel.Children.Clear();
            this.Width = 0;
            m_Panel.Width = 0;
        }

        internal void Reset()
        {
            foreach (var item in m_Panel.Children)
            {
                CustomImgTextButton imgTextButton = item as CustomImgTextButton;
                // Skips anything that is not a selected CustomImgTextButton with a child, so
                // unselected buttons are left untouched.
                if (imgTextButton == null || !imgTextButton.IsSelected || imgTextButton.Child == null)
                    continue;
                List<IObjectOperate<IObjectOperateElement>> list =
                    imgTextButton.Tag as List<IObjectOperate<IObjectOperateElement>>;
                if (list == null || list.Count == 0)
                    continue;
                // The restored icon comes from the first operation in the Tag list, so the order
                // of that list decides which image the button shows.
                imgTextButton.UnSelect(new SolidColorBrush(Color.FromArgb(255, 51, 51, 51)), Brushes.White, ((List<IObjectOperate<IObjectOperateElement>>)(imgTextButton.Tag)).First().Info.ImagePath);
                imgTextButton.HideChild();
            }
        }
    }
}
