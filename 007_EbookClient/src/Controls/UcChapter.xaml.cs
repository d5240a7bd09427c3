/*
 * A chapter list item that raises OnChapterClick only when a left-button press and its release
 * both happen over the control. The _isDown flag is set on press and cleared on release or when
 * the mouse leaves, so the three mouse handlers share that one piece of state. Assigning
 * EbChapterPage fills in the title, tooltip and page number, and indents the item by chapter
 * level.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Ebook.Infrastructure;

namespace Ebook.Client.Controls
{
    /// <summary>
    /// 章节项
    /// </summary>
    internal partial class UcChapter : UserControl
    {
        public delegate void UcChapterClickEvent(object sender, object obj);

        private bool _isDown = false;

        private IEbChapterPage _ebChapterPage;

        public UcChapter()
        {
            InitializeComponent();
            this.MouseLeave += UcChapter_MouseLeave;
            this.MouseLeftButtonDown += UcChapter_MouseLeftButtonDown;
            this.MouseLeftButtonUp += UcChapter_MouseLeftButtonUp;
        }

        /// <summary>
        /// 章节项的左键释放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UcChapter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The click fires only if the press started on this item and the pointer has not left
            // since, so a release that ends a drag from elsewhere is ignored; the
            // MouseButtonEventArgs is passed on as the obj argument.
            if (OnChapterClick != null && _isDown)
            {
                OnChapterClick(sender, e);
            }
            // Cleared after every release, so a later release without a fresh press does not fire.
            _isDown = false;
        }

        /// <summary>
        /// 章节项的左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UcChapter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDown = true;
        }

        /// <summary>
        /// 鼠标离开章节项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UcChapter_MouseLeave(object sender, MouseEventArgs e)
        {
            // Dragging out and back in, then releasing, does not count as a click, because the
            // flag is already false.
            _isDown = false;
        }

        /// <summary>
        /// 章节项的事件delegate
        /// </summary>
        public event UcChapterClickEvent OnChapterClick;

        /// <summary>
        /// 标题
        /// </summary>
        public string Text 
        {
            get { return this.m_Text.Text; }
            set 
            { 
                this.m_Text.Text = value;
                // The tooltip repeats the full title.
                this.m_Text.ToolTip = value;
            } 
        }

        /// <summary>
        /// 章节项对象
        /// </summary>
        public IEbChapterPage EbChapterPage 
        {
            get
            {
                return _ebChapterPage;
            }
            set
            {
                _ebChapterPage = value;

                // Level 1 chapters are bold with a left margin of 10; every other level is
                // indented to 33. Both branches keep a right margin of 70.
                if (_ebChapterPage.Level == 1)
                {
                    this.m_Text.FontWeight = FontWeights.Bold;
                    this.m_Text.Margin = new Thickness(10, 0, 70, 0);
                }
                else
                {
                    this.m_Text.Margin = new Thickness(33, 0, 70, 0);
                }

                // Goes through the Text setter, so the tooltip is updated as well.
                this.Text = _ebChapterPage.Name;
                // The chapter's Start value is shown as its page number.
                this.PageNo.Text = _ebChapterPage.Start.ToString();
            } 
        }
    }
}
