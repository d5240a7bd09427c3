using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;

namespace Ebook.Player.Controls
{
    /// <summary>
    /// 页面上的热区: 按内容区域(Space)绘制, 点击播放其音频
    /// </summary>
    public class UiHotSpace : Shape, IContentUi
    {
        private static readonly Brush BorderBrush = new SolidColorBrush(Color.FromArgb(0xC0, 0x1E, 0x90, 0xFF));
        private static readonly Brush SelectBrush = new SolidColorBrush(Color.FromArgb(0x50, 0x1E, 0x90, 0xFF));

        private readonly Geometry _geometry;
        private bool _locked;

        public UiHotSpace(IEbContent content, PageType pageType, bool borderVisible)
        {
            EbContent = content;
            PageType = pageType;
            _geometry = CreateGeometry(content.Region?.Space);
            Fill = Brushes.Transparent;
            StrokeThickness = 2;
            Cursor = Cursors.Hand;
            BorderVisible = borderVisible;
        }

        public IEbContent EbContent { get; }

        public PageType PageType { get; }

        /// <summary>
        /// 显示热区边框(显示全部热区)
        /// </summary>
        public bool BorderVisible
        {
            set { Stroke = value ? BorderBrush : null; }
        }

        protected override Geometry DefiningGeometry => _geometry;

        /// <summary>
        /// 省略点参数(4个值: 左,上,宽,高)为矩形, 否则为依次连接的点(x,y)构成的多边形
        /// </summary>
        private static Geometry CreateGeometry(List<double> space)
        {
            if (space == null || space.Count < 4)
                return Geometry.Empty;
            if (space.Count == 4)
                return new RectangleGeometry(new Rect(space[0], space[1], space[2], space[3]));
            var figure = new PathFigure { StartPoint = new Point(space[0], space[1]), IsClosed = true };
            for (var i = 2; i + 1 < space.Count; i += 2)
                figure.Segments.Add(new LineSegment(new Point(space[i], space[i + 1]), true));
            return new PathGeometry(new[] { figure });
        }

        public void Select(bool bSelect, bool bLock)
        {
            // 锁定状态下不改变选中状态, 直到再次以锁定方式调用
            if (_locked && !bLock)
                return;
            _locked = bSelect && bLock;
            Fill = bSelect ? SelectBrush : Brushes.Transparent;
        }
    }
}
