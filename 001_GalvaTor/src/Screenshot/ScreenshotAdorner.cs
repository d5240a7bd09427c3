/*
 * Draws a screen-capture selection over a window: a dimming mask with a clear hole, a movable and
 * resizable selection box with eight edge and corner handles, and a floating menu next to the box.
 * Dragging any handle turns mouse movement into a new rectangle in CalculateRect. ShowScreenshot
 * then pushes that rectangle to the hole, to every handle and, once enabled, to the menu. The menu
 * picks a question type and can open an ink layer for drawing on the selection. It finishes either
 * by uploading the clipped image as Base64 JPEG or by saving it as PNG for the board, then closes
 * the host window. The parts share the current rectangle, the last mouse point of a drag, and the
 * mask, ink page and pen, which are each created on first use.
 */
using GalvaTor.Common;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Pen.Standrad;
using GalvaTor.Common.PagePlug;
using GalvaTor.Common.Utils;
using GalvaTor.Common.Utils.Communicate;
using GalvaTor.Common.UI.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Drawing = System.Drawing;
using Media = System.Windows.Media;
using Shapes = System.Windows.Shapes;

namespace GalvaTor.Screenshot
{
    /// <summary>
    /// Keeps its own VisualCollection of children. The order is: the mask path once created, then
    /// the selection thumb, then the eight handles, then the ink canvas once the brush is opened,
    /// and the menu last so it paints on top. The rectangle in adorner coordinates drives every
    /// layout call, and a screen-coordinate copy is kept for full-screen menu placement.
    /// </summary>
    class ScreenshotAdorner : Adorner
    {
        /// <summary>
        /// Identifies the dragged handle; CalculateRect uses it to choose which edges of the
        /// rectangle follow the mouse, and Drag moves the whole box instead.
        /// </summary>
        private enum DragType
        {
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
            LeftTop = 4,
            LeftBottom = 5,
            RightTop = 6,
            RightBottom = 7,
            Drag = 8
        }

        /// <summary>
        /// Pen colours offered in the brush popup; DoColor maps each one to a fixed RGB value and
        /// marks the matching button as selected.
        /// </summary>
        private enum ColorType
        {
            Purple = 0,//紫色
            Black = 1,
            Red = 2,
            Yellow = 3,
            Blue = 4,
            Green = 5,//绿色
        }

        /// <summary>
        /// Stroke widths offered in the brush popup; DoSize maps them to pen widths 2, 8 and 18.
        /// </summary>
        private enum SizeType
        {
            Size1 = 0,
            Size2 = 1,
            Size3 = 2
        }

        /// <summary>
        /// 题目类型
        /// </summary>
        private enum QType
        {
            /// <summary>
            /// These numeric values are sent as a string, e.g. "3" for JudgeProblem, as the
            /// question type in BtnSend_Click, so renumbering them changes what is uploaded.
            /// </summary>
            SingleOption = 1,
            Mcq = 2,
            JudgeProblem = 3,
            EssayQuestions = 4,
            SubjectiveQuestions = 5
        }

        /// <summary>
        /// 对象集合
        /// </summary>
        private readonly VisualCollection _mVisualChildren;

        /// <summary>
        /// 选中对象
        /// </summary>
        private Thumb _mSelectionThumb;

        /// <summary>
        /// 中间左
        /// </summary>
        private Thumb _mDragLeftThumb;

        /// <summary>
        /// 左上角
        /// </summary>
        private Thumb _mDragTopLeftThumb;

        /// <summary>
        /// 中间上
        /// </summary>
        private Thumb _mDragTopThumb;

        /// <summary>	
        /// 右上角
        /// </summary>
        private Thumb _mDragTopRightThumb;

        /// <summary>
        /// 中间右
        /// </summary>
        private Thumb _mDragRightThumb;

        /// <summary>
        /// 右下角
        /// </summary>
        private Thumb _mDragBottomRightThumb;

        /// <summary>
        /// 中间下
        /// </summary>
        private Thumb _mDragBottomThumb;

        /// <summary>
        /// 左下角
        /// </summary>
        private Thumb _mDragBottomLeftThumb;

        /// <summary>
        /// 遮罩
        /// </summary>
        private Media.RectangleGeometry _mMaskTransRect;

        /// <summary>
        /// 遮罩
        /// </summary>
        private Shapes.Path _path;

        /// <summary>
        /// 当前截图柜
        /// </summary>
        private Rect _currentRect;

        /// <summary>
        /// 最大高度
        /// </summary>
        private double _maxInternal;

        /// <summary>
        /// 最小高度
        /// </summary>
        private double _minInternal = 10;

        /// <summary>
        /// 上一个鼠标移动点
        /// </summary>
        private Point _mLastMovePoint = new Point(double.NaN, double.NaN);

        /// <summary>
        /// 父容器
        /// </summary>
        private readonly ScreenshotWindow _host;

        /// <summary>
        /// 是否已生成了遮罩
        /// </summary>
        private bool _initMask;

        /// <summary>
        /// 获取或设置 截图框矩形
        /// </summary>
        private System.Windows.Rect ScreenshotRect
        {
            // Written only in ShowSelectionThumb from the selection thumb's screen position and
            // size, and read by ShowMenuPanel when the menu must sit inside the selection.
            get;
            set;
        }

        /// <summary>
        /// 保存是否已经显示过截图Menu
        /// </summary>
        private bool _isShowMenuPanel;

        /// <summary>
        /// Menu操作面板
        /// </summary>
        private ScreenshotMenu _menuPanel;

        /// <summary>
        /// 按钮被选中的颜色
        /// </summary>
        private readonly Color _btnSelectColor = Color.FromArgb(255, 254, 170, 0);

        /// <summary>
        /// 画布
        /// </summary>
        private Canvas _pageCanvas;

        /// <summary>
        /// 当前活动页
        /// </summary>
        private IPage _currentPage;

        /// <summary>
        /// 当前笔
        /// </summary>
        private IObjectInk _currentObjectInk;

        /// <summary>
        /// 是否生成了画笔
        /// </summary>
        private bool _initBrush;

        /// <summary>
        /// 上一个按钮背景色
        /// </summary>
        private Brush _btnOldBrush;

        /// <summary>
        /// 适用类型 ，默认主观题
        /// </summary>
        private QType _currentQType;

        /// <summary>
        /// 广播数据
        /// </summary>
        private BroadcastData _broadcastData;

        /// <summary>
        /// 截屏图
        /// </summary>
        private Drawing.Bitmap _screenshotBitmap;

        /// <summary>
        /// Adorns the host's MainBorder. _host must be assigned before InitMenuPanel runs, because
        /// that method subscribes to the host's Closed event. The thumbs are added before the menu
        /// so the menu ends up last in the visual collection and draws above them.
        /// </summary>
        public ScreenshotAdorner(ScreenshotWindow host) : base(host.MainBorder)
        {
            _host = host;
            _mVisualChildren = new VisualCollection(this);
            //初始化拖动选择对象
            InitDragThumb();
            //初始化菜单
            InitMenuPanel();
        }

        /// <summary>
        /// 隐藏装饰对象
        /// </summary>
        private void HideAdorner()
        {
            // Hides the selection thumb, all eight handles and the mask before a capture; the menu
            // panel is left as it is.
            _mSelectionThumb.Visibility = Visibility.Hidden;
            _mDragLeftThumb.Visibility = Visibility.Hidden;
            _mDragTopLeftThumb.Visibility = Visibility.Hidden;
            _mDragTopThumb.Visibility = Visibility.Hidden;
            _mDragTopRightThumb.Visibility = Visibility.Hidden;
            _mDragRightThumb.Visibility = Visibility.Hidden;
            _mDragBottomRightThumb.Visibility = Visibility.Hidden;
            _mDragBottomThumb.Visibility = Visibility.Hidden;
            _mDragBottomLeftThumb.Visibility = Visibility.Hidden;
            _path.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 显示截图
        /// </summary>
        /// <param name="rect">截图区域</param>
        /// <param name="isMouseUp">是否鼠标抬起</param>
        public void ShowScreenshot(Rect rect, bool isMouseUp = false)
        {
            //遮罩
            if (!_initMask)
            {
                // The mask is built on the first call only; later calls just move its transparent
                // hole.
                InitMask();
                _initMask = true;
            }

            // Stored before any layout call because CalculateRect, the IsShowMenuPanel setter and
            // GetScreenshotBitmap all read this field rather than a parameter.
            _currentRect = rect;

            // All four edge handles are requested every time. Each edge handle still collapses
            // itself when the box is smaller than the handle in both directions.
            ShowDrag(rect, true, true, true, true);
            // Moving the inner geometry re-cuts the hole in the dimmed overlay to match the new
            // selection.
            _mMaskTransRect.Rect = rect;
        }

        /// <summary>
        /// 初始化遮罩
        /// </summary>
        private void InitMask()
        {
            _path = new Shapes.Path();
            // Black at alpha 128 dims the area outside the selection to roughly half brightness.
            _path.Fill = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
            // A GeometryGroup uses the EvenOdd fill rule by default, so where the selection
            // rectangle overlaps the full-screen rectangle nothing is filled, and that leaves a
            // clear hole over the selection.
            var maskGeometryGroup = new GeometryGroup();
            var maskRectangleGeometry =
                new Media.RectangleGeometry(
                    new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight));
            // Starts from whatever _currentRect holds at this point; ShowScreenshot sets the hole
            // to the real selection right after this method returns.
            _mMaskTransRect = new Media.RectangleGeometry(_currentRect);
            maskGeometryGroup.Children.Add(_mMaskTransRect);
            maskGeometryGroup.Children.Add(maskRectangleGeometry);
            _path.Data = maskGeometryGroup;
            // Inserted at index 0 so the mask is the bottom-most child and the thumbs and menu
            // draw over it.
            _mVisualChildren.Insert(0, _path);
            // Arranged once at primary-screen size. After this the path is not re-arranged; only
            // its inner geometry changes.
            _path.Arrange(new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight));
        }

        /// <summary>
        /// 初始化拖动选择对象
        /// </summary>
        private void InitDragThumb()
        {
            //中间覆盖式
            _mSelectionThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "SelectThumb", Cursors.SizeAll);
            // An alpha of 1 keeps the selection fill practically invisible, so the captured screen
            // shows through the box while the thumb still has a brush.
            _mSelectionThumb.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            // Added before the eight handles, so the handles sit above it and take the mouse where
            // they overlap its border.
            _mVisualChildren.Add(_mSelectionThumb);

            //左边
            _mDragLeftThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeWE);
            // Each handle is a 10 by 10 thumb with the shared drag handlers; only its cursor and
            // the field holding it tell the handles apart.
            _mVisualChildren.Add(_mDragLeftThumb);

            //左上角
            _mDragTopLeftThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeNWSE);
            _mVisualChildren.Add(_mDragTopLeftThumb);

            //顶边
            _mDragTopThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeNS);
            _mVisualChildren.Add(_mDragTopThumb);

            //右上角
            _mDragTopRightThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeNESW);
            _mVisualChildren.Add(_mDragTopRightThumb);

            //右边
            _mDragRightThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeWE);
            _mVisualChildren.Add(_mDragRightThumb);

            //右下角
            _mDragBottomRightThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeNWSE);
            _mVisualChildren.Add(_mDragBottomRightThumb);

            //下边
            _mDragBottomThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeNS);
            _mVisualChildren.Add(_mDragBottomThumb);

            //左下角
            _mDragBottomLeftThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/ScreenshootStyle.xaml",
                "DragThumb",
                Cursors.SizeNESW);
            _mVisualChildren.Add(_mDragBottomLeftThumb);
        }

        /// <summary>
        /// 生成拖动对象
        /// </summary>
        /// <returns>拖动对象</returns>
        private Thumb CreateThumb(string uri, string key, Cursor cursor)
        {
            // Loads a new ResourceDictionary from the pack URI on every call, once per thumb. If
            // the key is missing, the as-cast gives null and the thumb keeps its default style.
            var rd = new ResourceDictionary()
            {
                Source = new Uri(uri),
            };
            // The 10 by 10 size is halved by the placement methods to centre each handle on a
            // corner or on the midpoint of an edge.
            Thumb thumb = new Thumb()
            {
                Width = 10,
                Height = 10,
                Style = rd[key] as Style,
            };
            //拖动事件
            thumb.DragStarted += Thumb_DragStarted;
            // All nine thumbs share these handlers; Thumb_DragDelta and Thumb_DragCompleted tell
            // them apart by comparing the sender with each field.
            thumb.DragDelta += Thumb_DragDelta;
            thumb.DragCompleted += Thumb_DragCompleted;
            //鼠标样式
            thumb.Cursor = cursor;

            return thumb;
        }

        /// <summary>
        /// 子对象数
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                // WPF walks the adorner's children through this count and GetVisualChild, so
                // anything added to _mVisualChildren is rendered and hit-tested.
                return _mVisualChildren.Count;
            }
        }

        /// <summary>
        /// 获取指定对象
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            // The index follows insertion order in _mVisualChildren, which is also the drawing
            // order: index 0 is painted first and lowest.
            return _mVisualChildren[index];
        }

        /// <summary>
        /// 是否已显示菜单
        /// </summary>
        public bool IsShowMenuPanel
        {
            get { return _isShowMenuPanel; }
            set
            {
                // Setting true places the menu next to _currentRect at once and makes ShowDrag
                // reposition it on every later update. Setting false only stops that
                // repositioning; it neither hides nor moves the menu.
                _isShowMenuPanel = value;
                if (_isShowMenuPanel)
                {
                    ShowMenuPanel(_currentRect);
                }
            }
        }

        /// <summary>
        /// 显示菜单
        /// </summary>
        /// <param name="rect">截图区域</param>
        public void ShowMenuPanel(Rect rect)
        {
            // An empty or all-zero rectangle collapses the menu to a zero-size arrange instead of
            // computing a position.
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _menuPanel.Arrange(FormatRect(rect));
                return;
            }

            // Width and height are capped to the primary screen, but the position is not, so only
            // an oversized selection is trimmed before the offsets below are worked out.
            if (rect.Width > SystemParameters.PrimaryScreenWidth)
            {
                rect.Width = SystemParameters.PrimaryScreenWidth;
            }

            if (rect.Height > SystemParameters.PrimaryScreenHeight)
            {
                rect.Height = SystemParameters.PrimaryScreenHeight;
            }

            // By default the menu's right edge lines up with the selection's right edge, and its
            // top sits 8 plus one handle height (10) below the selection. Example: selection
            // (100,100,400,300) has its bottom at 400, so the menu top is 400+8+10 = 418.
            // menubottomy adds the menu height and the popup height to that to test whether both
            // fit. menutopy is the matching top for a position above the box.
            double space = 8; //菜单和截图框的距离
            bool isShowInside = false; //是否显示在截图里面
            double menuX = rect.BottomRight.X - _menuPanel.Width;
            double menuY = rect.BottomRight.Y + space + _mDragBottomLeftThumb.Height; //菜单按钮
            double menubottomy = (rect.BottomRight.Y + space + _mDragBottomLeftThumb.Height) + _menuPanel.Height + _menuPanel.PopupBrushColor.Height; //菜单按钮底部位置Y轴坐标
            double menutopy = (rect.TopRight.Y - _mDragBottomLeftThumb.Height - _menuPanel.Height - _menuPanel.PopupBrushColor.Height); //菜单按钮顶部位置Y轴坐标
            //菜单在截图框底部是否看不到了
            if (menubottomy >= SystemParameters.PrimaryScreenHeight)
            {
                // When the menu plus popup would reach or pass the screen bottom, the menu moves
                // above the selection, right-aligned to its top-right corner. The popup is then
                // set below to open upward.
                menuY = rect.TopRight.Y - _mDragBottomLeftThumb.Height - _menuPanel.Height;
                menuX = rect.TopRight.X - _menuPanel.Width;
                isShowInside = true;
            }

            // Stops a menu that is wider than the space left of the selection's right edge from
            // starting off screen.
            if (menuX <= 0)
            {
                menuX = 0;
            }

            //截图区域为全屏
            if (Math.Abs(rect.Location.X) < double.Epsilon)
            {
                // These nested checks match a selection at (0,0) whose size equals the work area.
                // Such a box leaves no outside spot, so the menu goes inside the bottom-right
                // corner of ScreenshotRect. The size is compared with the work area, not the full
                // primary screen, so a box that also covers the area outside the work area does
                // not match here.
                if (Math.Abs(rect.Location.Y) < double.Epsilon)
                {
                    if (Math.Abs(rect.Width - SystemParameters.WorkArea.Width) < double.Epsilon)
                    {
                        if (Math.Abs(rect.Height - SystemParameters.WorkArea.Height) < double.Epsilon)
                        {
                            //全屏
                            menuX = ScreenshotRect.BottomRight.X - _menuPanel.Width;
                            menuY = ScreenshotRect.BottomRight.Y - _menuPanel.Height;
                            isShowInside = true;
                        }
                    }
                }
            }

            //菜单看不到了
            if (menubottomy > SystemParameters.PrimaryScreenHeight && menutopy < 0)
            {
                // When the menu fits neither below (past the screen bottom) nor above (negative
                // top), it goes inside the selection's bottom-right corner, taken from the
                // screen-coordinate ScreenshotRect, and is clamped at the left edge.
                menuX = ScreenshotRect.BottomRight.X - _menuPanel.Width;
                menuY = ScreenshotRect.BottomRight.Y - _menuPanel.Height;

                if (menuX <= 0)
                {
                    menuX = 0;
                }
                isShowInside = true;
            }

            //画笔菜单
            if (isShowInside)
            {
                // The inside and above placements open the brush popup upward, 8 away from the
                // menu; the default below placement opens it downward.
                _menuPanel.PopupBrushColor.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
                _menuPanel.PopupBrushColor.VerticalOffset = -space;
            }
            else
            {
                _menuPanel.PopupBrushColor.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                _menuPanel.PopupBrushColor.VerticalOffset = +space;
            }

            // Only the position is computed here; the menu keeps its own Width and Height.
            rect = new Rect(menuX, menuY, _menuPanel.Width, _menuPanel.Height);
            _menuPanel.Arrange(rect);
        }

        /// <summary>
        /// 显示截图中间区域
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowSelectionThumb(Rect rect)
        {
            // Same guard as every placement method: collapse the thumb instead of arranging an
            // empty rectangle.
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mSelectionThumb.Arrange(FormatRect(rect));
                return;
            }
            // Width and Height are set, not just arranged, because GetScreenshotBitmap reads them
            // as the crop size.
            _mSelectionThumb.Width = rect.Width;
            _mSelectionThumb.Height = rect.Height;
            _mSelectionThumb.Arrange(rect);

            // Converts the thumb's top-left corner to screen coordinates after it is arranged, so
            // ScreenshotRect follows each update of the selection.
            Point point = _mSelectionThumb.PointToScreen(new Point(0, 0));
            ScreenshotRect = new Rect(point.X, point.Y, _mSelectionThumb.Width, _mSelectionThumb.Height);
        }

        /// <summary>
        /// 绘制左边中间拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragLeftThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragLeftThumb.Arrange(FormatRect(rect));
                return;
            }
            // Collapsed only when the selection is both narrower and shorter than the handle; a
            // box that is small in one direction only keeps its side handle.
            if (rect.Width < _mDragLeftThumb.Width && rect.Height < _mDragLeftThumb.Height)
            {
                _mDragLeftThumb.Arrange(new Rect(0, 0, 0, 0));
                return;
            }

            // Centres the handle on the midpoint of the left edge. Example with a 10 by 10 handle
            // on (100,100,400,300): x = 100-5 = 95 and y = 400-0.5*(300+10) = 245, so the handle
            // spans 245 to 255 around the midpoint 250.
            rect = new Rect(rect.X - 0.5 * _mDragLeftThumb.Width,
                rect.BottomLeft.Y - 0.5 * (rect.Height + _mDragLeftThumb.Height),
                _mDragLeftThumb.Width, _mDragLeftThumb.Height);

            _mDragLeftThumb.Arrange(rect);
        }

        /// <summary>
        /// 显示左上角拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragTopLeftThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragTopLeftThumb.Arrange(FormatRect(rect));
                return;
            }
            // Centres the handle on the top-left corner, e.g. at (95,95) for a box at (100,100).
            // Corner handles have no size check and stay visible even on tiny boxes.
            rect = new Rect(rect.X - 0.5 * _mDragTopLeftThumb.Width, rect.Y - 0.5 * _mDragTopLeftThumb.Height,
                _mDragTopLeftThumb.Width, _mDragTopLeftThumb.Height);

            _mDragTopLeftThumb.Arrange(rect);
        }

        /// <summary>
        /// 绘制上边中间拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragTopThumb(Rect rect)
        {

            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragTopThumb.Arrange(FormatRect(rect));
                return;
            }

            if (rect.Width < _mDragTopThumb.Width && rect.Height < _mDragTopThumb.Height)
            {
                _mDragTopThumb.Arrange(new Rect(0, 0, 0, 0));
                return;
            }


            // Horizontal centring: for the example box x = 100+0.5*(400-10) = 295, so the handle
            // covers 295 to 305 around 300, and its y straddles the top edge.
            rect = new Rect(rect.X + 0.5 * (rect.Width - _mDragTopThumb.Width), rect.Y - 0.5 * _mDragTopThumb.Height,
                _mDragTopThumb.Width, _mDragTopThumb.Height);

            _mDragTopThumb.Arrange(rect);
        }

        /// <summary>
        /// 绘制右上角拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragTopRightThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragTopRightThumb.Arrange(FormatRect(rect));
                return;
            }

            // Straddles the top-right corner by half the handle size in each direction.
            rect = new Rect(rect.TopRight.X - 0.5 * _mDragTopRightThumb.Width,
                rect.TopRight.Y - 0.5 * _mDragTopRightThumb.Height, _mDragTopRightThumb.Width,
                _mDragTopRightThumb.Height);

            _mDragTopRightThumb.Arrange(rect);
        }

        /// <summary>
        /// 绘制右边中间拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragRightThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragRightThumb.Arrange(FormatRect(rect));
                return;
            }

            if (rect.Width < _mDragRightThumb.Width && rect.Height < _mDragRightThumb.Height)
            {
                _mDragRightThumb.Arrange(new Rect(0, 0, 0, 0));
                return;
            }

            // Uses the same vertical centring as the left handle but straddles the right edge; for
            // the example box x = 500-5 = 495.
            rect = new Rect(rect.TopRight.X - 0.5 * _mDragRightThumb.Width,
                rect.BottomLeft.Y - 0.5 * (rect.Height + _mDragRightThumb.Height),
                _mDragRightThumb.Width, _mDragRightThumb.Height);

            _mDragRightThumb.Arrange(rect);
        }

        /// <summary>
        /// 显示右下角拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragBottomRightThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragBottomRightThumb.Arrange(FormatRect(rect));
                return;
            }
            // Straddles the bottom-right corner by half the handle size in each direction.
            rect = new Rect(rect.BottomRight.X - 0.5 * _mDragBottomRightThumb.Width,
                rect.BottomRight.Y - 0.5 * _mDragBottomRightThumb.Height, _mDragBottomRightThumb.Width,
                _mDragBottomRightThumb.Height);

            _mDragBottomRightThumb.Arrange(rect);
        }

        /// <summary>
        /// 绘制下边中间拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragBottomThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragBottomThumb.Arrange(FormatRect(rect));
                return;
            }

            if (rect.Width < _mDragBottomThumb.Width && rect.Height < _mDragBottomThumb.Height)
            {
                _mDragBottomThumb.Arrange(new Rect(0, 0, 0, 0));
                return;
            }


            // Straddles the bottom edge at its horizontal midpoint, mirroring the top handle.
            rect = new Rect(rect.X + 0.5 * (rect.Width - _mDragBottomThumb.Width),
                rect.BottomLeft.Y - 0.5 * _mDragBottomThumb.Height,
                _mDragBottomThumb.Width, _mDragBottomThumb.Height);

            _mDragBottomThumb.Arrange(rect);
        }

        /// <summary>
        /// 显示左下角拖动
        /// </summary>
        /// <param name="rect">截图区域</param>
        private void ShowDragBottomLeftThumb(Rect rect)
        {
            if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
            {
                _mDragBottomLeftThumb.Arrange(FormatRect(rect));
                return;
            }
            // Straddles the bottom-left corner by half the handle size in each direction.
            rect = new Rect(rect.BottomLeft.X - 0.5 * _mDragBottomLeftThumb.Width,
                rect.BottomLeft.Y - 0.5 * _mDragBottomLeftThumb.Height, _mDragBottomLeftThumb.Width,
                _mDragBottomLeftThumb.Height);

            _mDragBottomLeftThumb.Arrange(rect);
        }


        /// <summary>
        /// 显示拖动对象
        /// </summary>
        /// <param name="rect">截图区域</param>
        /// <param name="dragLeft">是否显示左边拖动</param>
        /// <param name="dragTop">是否显示上边拖动</param>
        /// <param name="dragRight">是否显示右边拖动</param>
        /// <param name="dragBottom">是否显示下边拖动</param>
        private void ShowDrag(Rect rect, bool dragLeft, bool dragTop, bool dragRight, bool dragBottom)
        {
            // The selection thumb is arranged first so that ScreenshotRect is current before
            // ShowMenuPanel may read it at the end. Corner handles are always placed; edge handles
            // are placed only when their flag is set.
            ShowSelectionThumb(rect);
            if (dragLeft)
            {
                ShowDragLeftThumb(rect);
            }
            ShowDragTopLeftThumb(rect);
            if (dragTop)
            {
                ShowDragTopThumb(rect);
            }
            ShowDragTopRightThumb(rect);
            if (dragRight)
            {
                ShowDragRightThumb(rect);
            }
            ShowDragBottomRightThumb(rect);
            if (dragBottom)
            {
                ShowDragBottomThumb(rect);
            }
            ShowDragBottomLeftThumb(rect);
            // The menu follows the selection only after IsShowMenuPanel has been set to true.
            if (_isShowMenuPanel)
            {
                ShowMenuPanel(rect);
            }
        }

        /// <summary>
        /// 格式化区域信息
        /// </summary>
        /// <param name="rect">截图区域</param>
        /// <returns>格式后的截图区域</returns>
        private Rect FormatRect(Rect rect)
        {
            // Rect.Empty has an infinite position and a negative infinite size, so it is turned
            // into a zero rectangle with finite values for Arrange. Every other rectangle,
            // including ones with negative positions, passes through unchanged.
            if (rect.IsEmpty)
            {
                return new System.Windows.Rect(0, 0, 0, 0);
            }

            return rect;
        }

        #region 拖动事件

        /// <summary>
        /// 按下鼠标
        /// </summary>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Records the starting mouse point in adorner coordinates; each later delta is
            // measured from the last processed point, not from this start.
            _mLastMovePoint = Mouse.GetPosition(this);
        }

        /// <summary>
        /// 拖动
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            // Reads the mouse position directly rather than the event's change values, so movement
            // is measured in the adorner's own coordinates against _mLastMovePoint.
            Point point = Mouse.GetPosition(this);
            // The sender is matched by reference against each thumb field to pick the drag type. A
            // sender that matches none leaves the rectangle unchanged.
            if (Equals(thumb, _mSelectionThumb))
            {
                CalculateRect(DragType.Drag, point);
            }
            else if (Equals(thumb, _mDragLeftThumb))
            {
                CalculateRect(DragType.Left, point);
            }
            else if (Equals(thumb, _mDragTopLeftThumb))
            {
                CalculateRect(DragType.LeftTop, point);
            }
            else if (Equals(thumb, _mDragTopThumb))
            {
                CalculateRect(DragType.Top, point);
            }
            else if (Equals(thumb, _mDragTopRightThumb))
            {
                CalculateRect(DragType.RightTop, point);
            }
            else if (Equals(thumb, _mDragRightThumb))
            {
                CalculateRect(DragType.Right, point);
            }
            else if (Equals(thumb, _mDragBottomRightThumb))
            {
                CalculateRect(DragType.RightBottom, point);
            }
            else if (Equals(thumb, _mDragBottomThumb))
            {
                CalculateRect(DragType.Bottom, point);
            }
            else if (Equals(thumb, _mDragBottomLeftThumb))
            {
                CalculateRect(DragType.LeftBottom, point);
            }
            // Advanced after every step so the next delta is incremental; without it, each event
            // would re-apply the whole movement since the drag began.
            _mLastMovePoint = point;
            // Pushes the possibly unchanged rectangle to the mask, the handles and, if enabled,
            // the menu.
            ShowScreenshot(_currentRect);
        }

        /// <summary>
        /// 拖动完成
        /// </summary>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            Point point = Mouse.GetPosition(this);
            // Repeats the DragDelta step once more at release, so movement since the last delta
            // event is applied too; if the mouse has not moved, the delta is zero and the box
            // stays as it is.
            if (Equals(thumb, _mSelectionThumb))
            {
                CalculateRect(DragType.Drag, point);
            }
            else if (Equals(thumb, _mDragLeftThumb))
            {
                CalculateRect(DragType.Left, point);
            }
            else if (Equals(thumb, _mDragTopLeftThumb))
            {
                CalculateRect(DragType.LeftTop, point);
            }
            else if (Equals(thumb, _mDragTopThumb))
            {
                CalculateRect(DragType.Top, point);
            }
            else if (Equals(thumb, _mDragTopRightThumb))
            {
                CalculateRect(DragType.RightTop, point);
            }
            else if (Equals(thumb, _mDragRightThumb))
            {
                CalculateRect(DragType.Right, point);
            }
            else if (Equals(thumb, _mDragBottomRightThumb))
            {
                CalculateRect(DragType.RightBottom, point);
            }
            else if (Equals(thumb, _mDragBottomThumb))
            {
                CalculateRect(DragType.Bottom, point);
            }
            else if (Equals(thumb, _mDragBottomLeftThumb))
            {
                CalculateRect(DragType.LeftBottom, point);
            }

            _mLastMovePoint = point;
            // The final rectangle is laid out first. Then the last point is reset to NaN, marking
            // that no drag is in progress until DragStarted records a new one, and the adorner is
            // asked to re-render.
            ShowScreenshot(_currentRect);
            //移动指针的变量初始化
            _mLastMovePoint = new Point(double.NaN, double.NaN);
            //重绘
            this.InvalidateVisual();
        }

        /// <summary>
        /// 计算截图区域
        /// </summary>
        /// <param name="dragType">拖动方向</param>
        /// <param name="point">当前移动点</param>
        private void CalculateRect(DragType dragType, Point point)
        {
            // Movement since the previous event; for example, the mouse going from (300,200) to
            // (280,205) gives v = (-20,5).
            Vector v = point - _mLastMovePoint;
            double left = double.NaN;
            double top = double.NaN;
            double width = double.NaN;
            double height = double.NaN;
            switch (dragType)
            {
                //向左方向
                case DragType.Left:
                    // The left edge follows the mouse while the right edge stays put: on
                    // (100,100,400,300) with v.X = -20 the box becomes left 80, width 420.
                    left = _currentRect.Location.X + v.X;
                    top = _currentRect.Location.Y;
                    width = _currentRect.Width - v.X;
                    height = _currentRect.Height;
                    break;
                //向上方向
                case DragType.Top:
                    // The top edge follows the mouse, so height shrinks by exactly what top gains.
                    left = _currentRect.Location.X;
                    top = _currentRect.Location.Y + v.Y;
                    width = _currentRect.Width;
                    height = _currentRect.Height - v.Y;
                    break;
                //向右方向
                case DragType.Right:
                    left = _currentRect.Location.X;
                    top = _currentRect.Location.Y;
                    // The right edge moves while the position stays fixed; v.X = -20 gives a width
                    // of 380.
                    width = _currentRect.Width + v.X;
                    height = _currentRect.Height;
                    break;
                //向下方向
                case DragType.Bottom:
                    left = _currentRect.Location.X;
                    top = _currentRect.Location.Y;
                    width = _currentRect.Width;
                    // The bottom edge moves while the position stays fixed; v.Y = 5 turns a height
                    // of 300 into 305.
                    height = _currentRect.Height + v.Y;
                    break;
                //左下角
                case DragType.LeftBottom:
                    // Corner cases combine one horizontal and one vertical edge rule; here the
                    // left and bottom edges move.
                    left = _currentRect.Location.X + v.X;
                    top = _currentRect.Location.Y;
                    width = _currentRect.Width - v.X;
                    height = _currentRect.Height + v.Y;
                    break;
                //左上角
                case DragType.LeftTop:
                    // Left and top both move, so width and height each shrink by what the position
                    // gains.
                    left = _currentRect.Location.X + v.X;
                    top = _currentRect.Location.Y + v.Y;
                    width = _currentRect.Width - v.X;
                    height = _currentRect.Height - v.Y;
                    break;
                //右上角
                case DragType.RightTop:
                    left = _currentRect.Location.X;
                    top = _currentRect.Location.Y + v.Y;
                    width = _currentRect.Width + v.X;
                    height = _currentRect.Height - v.Y;
                    break;
                //右下角
                case DragType.RightBottom:
                    left = _currentRect.Location.X;
                    top = _currentRect.Location.Y;
                    width = _currentRect.Width + v.X;
                    height = _currentRect.Height + v.Y;
                    break;
                //拖动
                case DragType.Drag:
                    // Moves the whole box: the size is kept and the position is shifted by v.
                    width = _currentRect.Width;
                    height = _currentRect.Height;
                    left = _currentRect.Location.X + v.X;
                    top = _currentRect.Location.Y + v.Y;
                    break;
            }


            //判断宽高是否大于最小宽高
            if (width > _minInternal && height > _maxInternal)
            {
                //判断是否到达边界，到达左右，上下边界
                if (left < 0)
                {
                    // Clamping changes only the position, never the width. Dragging the left edge
                    // of (0,100,500,300) by -10 gives left -10 and width 510; left is reset to 0
                    // while the width stays 510, so the right edge moves out to 510 instead.
                    left = 0;
                }
                else if (left + width > SystemParameters.PrimaryScreenWidth)
                {
                    // Pulls the box back so its right edge lies on the screen's right edge.
                    // Example on a 1920-wide screen: moving a 400-wide box at x 1500 by +50 gives
                    // 1550+400 = 1950, so left becomes 1520.
                    left = SystemParameters.PrimaryScreenWidth - width;
                }
                //判断是否到达边界，到达上下边界
                if (top < 0)
                {
                    top = 0;
                }
                else if (top + height > SystemParameters.PrimaryScreenHeight)
                {
                    // Same rule applied vertically against the primary screen height, again
                    // keeping the height and moving only top.
                    top = SystemParameters.PrimaryScreenHeight - height;
                }

                // The rectangle is replaced only when width exceeds _minInternal (10) and height
                // exceeds _maxInternal. Otherwise the movement is dropped and _currentRect keeps
                // its last accepted value; a width of exactly 10, for example, is rejected.
                _currentRect = new Rect(left, top, width, height);
            }
        }

        #endregion 拖动事件


        #region 菜单事件

        /// <summary>
        /// 生成菜单
        /// </summary>
        private void InitMenuPanel()
        {
            // The menu is created once. Its button handlers, the default question type, the
            // broadcast data and the host close hook are all set up in this method.
            _menuPanel = new ScreenshotMenu();
            //添加事件
            /////////==========操作菜单按钮===========////////////
            _menuPanel.BtnSingleChoice.Click += BtnSingleChoice_Click;
            _menuPanel.BtnMultipleChoices.Click += BtnMultipleChoices_Click;
            _menuPanel.BtnChecking.Click += BtnChecking_Click;
            _menuPanel.BtnInteractive.Click += BtnInteractive_Click;
            _menuPanel.BtnQuestion.Click += BtnQuestion_Click;
            _menuPanel.BtnBrush.Click += BtnBrush_Click;
            _menuPanel.BtnCancle.Click += BtnCancle_Click;
            _menuPanel.BtnSend.Click += BtnSend_Click;

            /////////==========操作画笔菜单按钮===========////////////
            _menuPanel.BtnSize1.Click += BtnSize1_Click;
            _menuPanel.BtnSize2.Click += BtnSize2_Click;
            _menuPanel.BtnSize3.Click += BtnSize3_Click;
            _menuPanel.BtnBlack.Click += BtnBlack_Click;
            _menuPanel.BtnGreen.Click += BtnGreen_Click;
            _menuPanel.BtnYellow.Click += BtnYellow_Click;
            _menuPanel.BtnRed.Click += BtnRed_Click;
            _menuPanel.BtnPurple.Click += BtnPurple_Click;
            _menuPanel.BtnBlue.Click += BtnBlue_Click;
            _menuPanel.BtnCopyToBoard.Click += BtnCopyToBoard_Click;
            //添加到可见节点
            _mVisualChildren.Add(_menuPanel);

            // Captures the unselected background of the first type button; the type handlers
            // restore this brush on the buttons that are not picked.
            _btnOldBrush = _menuPanel.BtnSingleChoice.Background;
            // The starting type is SubjectiveQuestions, the same one BtnInteractive_Click selects,
            // although no button is highlighted yet.
            _currentQType = QType.SubjectiveQuestions;

            // Fetched once when the menu is built. BtnSend_Click uploads to its cache_addr with
            // its teacher_id and sends nothing when teacher_id is empty.
            _broadcastData = HttpHelper.Instance.GetBroadcastData();

            // Lets an ink page started by the brush button be stopped when the window closes.
            _host.Closed += _host_Closed;

        }

        /// <summary>
        /// _currentPage exists only after the first brush click; before that, closing leaves
        /// nothing to stop here.
        /// </summary>
        private void _host_Closed(object sender, EventArgs e)
        {
            //停止白板截屏
            _currentPage?.StopWork();
        }

        /// <summary>
        /// Each colour button forwards to DoColor with its own ColorType.
        /// </summary>
        void BtnPurple_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoColor(ColorType.Purple);
        }

        void BtnBlack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoColor(ColorType.Black);
        }

        void BtnRed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoColor(ColorType.Red);
        }

        void BtnYellow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoColor(ColorType.Yellow);
        }

        void BtnBlue_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoColor(ColorType.Blue);
        }

        void BtnGreen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoColor(ColorType.Green);
        }

        private Color GetColor(int colorInt)
        {
            // Drawing.Color.FromArgb(int) reads the value as 0xAARRGGBB. The constants in DoColor
            // carry no alpha byte, so only R, G and B are kept, and FromRgb makes the colour fully
            // opaque; e.g. 0x000000 gives opaque black rather than a transparent colour.
            var dcol = Drawing.Color.FromArgb(colorInt);

            return Color.FromRgb(dcol.R, dcol.G, dcol.B);
        }

        /// <summary>
        /// 执行颜色
        /// </summary>
        private void DoColor(ColorType type)
        {
            // Clears the selected state of every colour first, so after the switch only the picked
            // colour stays marked.
            _menuPanel.BtnPurple.IsSelected = false;
            _menuPanel.BtnBlack.IsSelected = false;
            _menuPanel.BtnRed.IsSelected = false;
            _menuPanel.BtnYellow.IsSelected = false;
            _menuPanel.BtnBlue.IsSelected = false;
            _menuPanel.BtnGreen.IsSelected = false;
            switch (type)
            {
                case ColorType.Purple:
                    // Expects _currentObjectInk to exist. It is created by the first brush-button
                    // click, which is also the click that opens the popup holding these colour
                    // buttons.
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0xCB01FE);
                    _menuPanel.BtnPurple.IsSelected = true;
                    // The colour preview button takes the normal image of the picked colour, so it
                    // always shows the pen's current colour.
                    _menuPanel.BtnColorShow.SelectedImage = _menuPanel.BtnPurple.NormalImage;
                    break;
                case ColorType.Black:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0x000000);
                    _menuPanel.BtnBlack.IsSelected = true;
                    _menuPanel.BtnColorShow.SelectedImage = _menuPanel.BtnBlack.NormalImage;
                    break;
                case ColorType.Red:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0xFE0100);
                    _menuPanel.BtnRed.IsSelected = true;
                    _menuPanel.BtnColorShow.SelectedImage = _menuPanel.BtnRed.NormalImage;
                    break;
                case ColorType.Yellow:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0xFFFF00);
                    _menuPanel.BtnYellow.IsSelected = true;
                    _menuPanel.BtnColorShow.SelectedImage = _menuPanel.BtnYellow.NormalImage;
                    break;
                case ColorType.Blue:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0x00BAFB);
                    _menuPanel.BtnBlue.IsSelected = true;
                    _menuPanel.BtnColorShow.SelectedImage = _menuPanel.BtnBlue.NormalImage;
                    break;
                case ColorType.Green:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0x009A00);
                    _menuPanel.BtnGreen.IsSelected = true;
                    _menuPanel.BtnColorShow.SelectedImage = _menuPanel.BtnGreen.NormalImage;
                    break;
            }

            // Re-broadcasts the pen so the drawing page picks up the new colour.
            DoEvent(this);
        }

        void BtnSize3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoSize(SizeType.Size3);
        }

        void BtnSize2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DoSize(SizeType.Size2);
        }

        void BtnSize1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _menuPanel.BtnSize1.Select();
            DoSize(SizeType.Size1);
        }

        private void DoSize(SizeType type)
        {
            // All three selection borders are cleared; then only the chosen size gets the border
            // image, so that size is the only one marked.
            _menuPanel.BtnSize1.SelectedImage = null;
            _menuPanel.BtnSize2.SelectedImage = null;
            _menuPanel.BtnSize3.SelectedImage = null;
            switch (type)
            {
                case SizeType.Size1:
                    // Widths 2, 8 and 18 are written to the shared pen; 2 matches the default set
                    // in BtnBrush_Click.
                    _currentObjectInk.InkInfo.StrokeWidth = 2;
                    _menuPanel.BtnSize1.SelectedImage = @"/GalvaTor;component/Screenshot/Res/sizeselect_border.png";
                    break;
                case SizeType.Size2:
                    _currentObjectInk.InkInfo.StrokeWidth = 8;
                    _menuPanel.BtnSize2.SelectedImage = @"/GalvaTor;component/Screenshot/Res/sizeselect_border.png";
                    break;
                case SizeType.Size3:
                    _currentObjectInk.InkInfo.StrokeWidth = 18;
                    _menuPanel.BtnSize3.SelectedImage = @"/GalvaTor;component/Screenshot/Res/sizeselect_border.png";
                    break;
            }

            // Broadcasts the new width in the same way DoColor broadcasts a colour.
            DoEvent(this);
        }

        void BtnCancle_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closing the host also raises Closed, so _host_Closed stops an active ink page.
            _host?.Close();
        }

        void BtnSend_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Thumbs and mask are hidden, and then the upload is queued on the host's dispatcher
            // to run after this click handler returns.
            HideAdorner();
            _host.Dispatcher?.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Nothing is captured or uploaded without a teacher id, but the window is
                    // still closed at the end.
                    if (!string.IsNullOrEmpty(_broadcastData?.teacher_id))
                    {
                        // Reuses a bitmap kept from an earlier failed send; a new one is cut only
                        // when none is stored.
                        if (_screenshotBitmap == null)
                        {
                            _screenshotBitmap = GetScreenshotBitmap();
                        }

                        if (_screenshotBitmap != null)
                        {
                            // The selection is sent as Base64 JPEG, with the question type as its
                            // numeric string, e.g. "2" for Mcq.
                            var imageBase64 = HttpHelper.ToBase64String(_screenshotBitmap, Drawing.Imaging.ImageFormat.Jpeg);
                            bool isGiveAnswer;
                            //交互题API不一样
                            if (_currentQType == QType.SubjectiveQuestions)
                            {
                                // Subjective questions use the interactive-board upload; every
                                // other type uses the plain screenshot upload with the same
                                // arguments.
                                isGiveAnswer = HttpHelper.Instance.ScreenshotUploadInteractiveBoardImage(_broadcastData.cache_addr, imageBase64, ((int)_currentQType).ToString(), _broadcastData.teacher_id);
                            }
                            else
                            {
                                isGiveAnswer = HttpHelper.Instance.ScreenshotUploadImage(_broadcastData.cache_addr, imageBase64, ((int)_currentQType).ToString(), _broadcastData.teacher_id);
                            }

                            // The bitmap is released only on success. After a failure it stays in
                            // _screenshotBitmap and a message asks the user to send again.
                            if (isGiveAnswer)
                            {
                                _screenshotBitmap.Dispose();
                                _screenshotBitmap = null;
                            }
                            else
                            {
                                PrintMessage.Print("发送失败，请尝试重新发送", 1); 
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged and caught here, so the close below still runs.
                    ScreenshotLogHelper.Instance.WriteLog(Common.Utils.Log.LogLevel.Error, "BtnSend_Click: err =" + ex);
                }
                // The host is closed after every attempt, whether or not the upload succeeded.
                _host.Close();
            }));
        }

        void BtnCopyToBoard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            HideAdorner();
            _host.Dispatcher?.BeginInvoke(new Action(() =>
            {
                // Runs on the dispatcher after the thumbs and mask are hidden. A null result skips
                // the save, but the board is still opened and the window closed.
                var bitMap = GetScreenshotBitmap();
                // Saved as PNG to the fixed path in CommonConst before the board is opened.
                bitMap?.Save(CommonConst.ScreenshootImagPath, Drawing.Imaging.ImageFormat.Png);
                HttpHelper.Instance.OpenBlackbord();
                _host?.Close();
            }));
        }

        /// <summary>
        /// 截图，返回BITMAP
        /// </summary>
        private Drawing.Bitmap GetScreenshotBitmap()
        {
            try
            {
                // The crop starts at the selection's adorner position, shifted by half of the
                // host's offsets rounded up; e.g. an OffsetX of 7 adds Ceiling(3.5) = 4. Its size
                // comes from the selection thumb, which ShowSelectionThumb sized to the selection.
                Rect rect = new Rect(_currentRect.X + Math.Ceiling(_host.OffsetX / 2),
                    _currentRect.Y + Math.Ceiling(_host.OffsetY / 2),
                    _mSelectionThumb.Width, _mSelectionThumb.Height);

                // The base image is cut from the full-screen bitmap the host already holds, not
                // from a new screen capture.
                var rectBitMap = ImageHelper.ClipBitmap(_host.FullScreenBitmap, rect);
                Drawing.Bitmap pageBitmap = null;
                //如果有涂鸦层，添加涂鸦层
                if (_currentPage != null)
                {
                    // With an ink page present, the host's MainGrid is rendered at primary-screen
                    // size, clipped to the same rectangle and merged with the base image. Without
                    // a page, the plain crop is returned.
                    pageBitmap = ImageHelper.ClipBitmap(ImageHelper.UiToBitmap(_host.MainGrid,
                        (int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight), rect);
                }
                return pageBitmap != null ? ImageHelper.MergeBitmap(rectBitMap, pageBitmap) : rectBitMap;
            }
            catch (Exception ex)
            {
                // Failures are logged and returned as null, and both callers check for null before
                // using the bitmap.
                ScreenshotLogHelper.Instance.WriteLog(Common.Utils.Log.LogLevel.Error, "GetScreenshotBitmap: err =" + ex);
                return null;
            }
        }

        /// <summary>
        /// 问答题
        /// </summary>
        private void BtnQuestion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Every type button follows one pattern: highlight the clicked button with the select
            // colour, restore the saved brush on the other four, and store the matching QType.
            // This one selects EssayQuestions.
            _menuPanel.BtnQuestion.Background = new SolidColorBrush(_btnSelectColor);
            _menuPanel.BtnSingleChoice.Background = _btnOldBrush;
            _menuPanel.BtnMultipleChoices.Background = _btnOldBrush;
            _menuPanel.BtnChecking.Background = _btnOldBrush;
            _menuPanel.BtnInteractive.Background = _btnOldBrush;
            _currentQType = QType.EssayQuestions;
        }

        /// <summary>
        /// 互动习题
        /// </summary>
        private void BtnInteractive_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _menuPanel.BtnQuestion.Background = _btnOldBrush;
            _menuPanel.BtnSingleChoice.Background = _btnOldBrush;
            _menuPanel.BtnMultipleChoices.Background = _btnOldBrush;
            _menuPanel.BtnChecking.Background = _btnOldBrush;
            _menuPanel.BtnInteractive.Background = new SolidColorBrush(_btnSelectColor);
            // Interactive maps to SubjectiveQuestions, which BtnSend_Click routes to the
            // interactive-board upload.
            _currentQType = QType.SubjectiveQuestions;
        }

        /// <summary>
        /// 判断题
        /// </summary>
        private void BtnChecking_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _menuPanel.BtnQuestion.Background = _btnOldBrush;
            _menuPanel.BtnSingleChoice.Background = _btnOldBrush;
            _menuPanel.BtnMultipleChoices.Background = _btnOldBrush;
            _menuPanel.BtnChecking.Background = new SolidColorBrush(_btnSelectColor);
            _menuPanel.BtnInteractive.Background = _btnOldBrush;
            // Selects JudgeProblem, sent as type "3".
            _currentQType = QType.JudgeProblem;
        }

        /// <summary>
        /// 多选题
        /// </summary>
        private void BtnMultipleChoices_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _menuPanel.BtnQuestion.Background = _btnOldBrush;
            _menuPanel.BtnSingleChoice.Background = _btnOldBrush;
            _menuPanel.BtnMultipleChoices.Background = new SolidColorBrush(_btnSelectColor);
            _menuPanel.BtnChecking.Background = _btnOldBrush;
            _menuPanel.BtnInteractive.Background = _btnOldBrush;
            // Selects Mcq, sent as type "2".
            _currentQType = QType.Mcq;
        }

        /// <summary>
        /// 单选题
        /// </summary>
        private void BtnSingleChoice_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _menuPanel.BtnQuestion.Background = _btnOldBrush;
            _menuPanel.BtnSingleChoice.Background = new SolidColorBrush(_btnSelectColor);
            _menuPanel.BtnMultipleChoices.Background = _btnOldBrush;
            _menuPanel.BtnChecking.Background = _btnOldBrush;
            _menuPanel.BtnInteractive.Background = _btnOldBrush;
            // Selects SingleOption, sent as type "1".
            _currentQType = QType.SingleOption;
        }

        /// <summary>
        /// 画笔
        /// </summary>
        private void BtnBrush_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Every click toggles the colour popup; the setup below runs only on the first click.
            _menuPanel.PopupBrushColor.IsOpen = !_menuPanel.PopupBrushColor.IsOpen;
            if (!_initBrush)
            {
                // Turning off hit testing on the selection and on every handle freezes the box so
                // mouse input goes to the drawing page. No later code turns it back on, so the box
                // stays fixed from then on.
                _mSelectionThumb.IsHitTestVisible = false;
                _mDragTopLeftThumb.IsHitTestVisible = false;
                _mDragTopThumb.IsHitTestVisible = false;
                _mDragTopRightThumb.IsHitTestVisible = false;
                _mDragLeftThumb.IsHitTestVisible = false;
                _mDragRightThumb.IsHitTestVisible = false;
                _mDragBottomLeftThumb.IsHitTestVisible = false;
                _mDragBottomThumb.IsHitTestVisible = false;
                _mDragBottomRightThumb.IsHitTestVisible = false;

                // ClipToBounds keeps ink from showing outside the selection.
                _pageCanvas = new System.Windows.Controls.Canvas { ClipToBounds = true };
                // Inserted just before the last child, the menu, so ink draws over the handles but
                // under the menu.
                _mVisualChildren.Insert(_mVisualChildren.Count - 1, _pageCanvas);
                // Placed at the selection as it is now; the box can no longer be dragged, so the
                // canvas stays aligned with it.
                _pageCanvas.Arrange(_currentRect);

                _currentPage = CreateDefaultPage();
                _pageCanvas.Children.Add(_currentPage.UIElement);
                // The page is started and then sized to the selection; _host_Closed stops it when
                // the window closes.
                _currentPage.StartWork();
                _currentPage.UIElement.Width = _currentRect.Width;
                _currentPage.UIElement.Height = _currentRect.Height;

                // The pen starts black at width 2 and is broadcast at once, and the black button
                // is marked to match.
                _currentObjectInk = new StandradInkImp();
                _currentObjectInk.InkInfo.BoderColor = System.Windows.Media.Colors.Black;
                _currentObjectInk.InkInfo.StrokeWidth = 2;
                DoEvent(this);

                _menuPanel.BtnBlack.IsSelected = true;
                _initBrush = true;
            }
        }

        private IPage CreateDefaultPage()
        {
            // The page is sized to the primary screen, while BtnBrush_Click resizes its element to
            // the selection.
            IPage newPage = new StandardPageImp();
            newPage.PageInfo.Width = SystemParameters.PrimaryScreenWidth;
            newPage.PageInfo.Height = SystemParameters.PrimaryScreenHeight;
            // The same token string is passed with both events in DoEvent, so the two must stay
            // identical.
            newPage.PageInfo.AppToken = "A7FD383C-2311-49A6-B4FD-BBBCE0C46E95";

            return newPage;
        }
        private void DoEvent(object sender)
        {
            // Returns early until the first brush click has created a pen.
            if (_currentObjectInk == null)
            {
                return;
            }
            // Switches to ink mode first and then publishes the current pen, both through the
            // shared EventPool with this adorner as sender.
            EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, sender, new InkModeChangeEventArgs(InkMode.Ink, "A7FD383C-2311-49A6-B4FD-BBBCE0C46E95"));
            EventPool.Instance.DoEvent(InkChangeEventArgs.EVENT_ID, sender, new InkChangeEventArgs(_currentObjectInk, "A7FD383C-2311-49A6-B4FD-BBBCE0C46E95"));
        }
        #endregion 菜单事件
    }
}
