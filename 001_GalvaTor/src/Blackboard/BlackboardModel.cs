/*
 * Runs a multi-page blackboard window. On load it fetches session data over HTTP, rebuilds pages
 * from images cached on the server or from a pending screenshot, and restores the saved pen colour
 * and size. Toolbar clicks pick pen size, colour, shape, eraser or move mode; each choice replaces
 * or edits the shared current ink object and announces it through EventPool events tagged with the
 * app token. Only one page at a time sits on the page canvas, and CreateNewPage, ChangePage and
 * DeletePage keep the page list, the page-number map and the page label in step. On close, changed
 * pages are rendered to PNG and uploaded on a background worker before the window shuts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalvaTor.Common;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Utils;
using GalvaTor.Common.ObjectPlug.Media.ImageEditor;
using GalvaTor.Common.ObjectPlug.Pen.Standrad;
using GalvaTor.Common.ObjectPlug.Shape.Circle;
using GalvaTor.Common.ObjectPlug.Shape.EnglishLines;
using GalvaTor.Common.ObjectPlug.Shape.Matts;
using GalvaTor.Common.ObjectPlug.Shape.Pentagram;
using GalvaTor.Common.ObjectPlug.Shape.RegularHexagon;
using GalvaTor.Common.ObjectPlug.Shape.RegularPentagon;
using GalvaTor.Common.ObjectPlug.Shape.Rhombus;
using GalvaTor.Common.PagePlug;
using GalvaTor.Common.Shape.IsoscelesTriangle;
using GalvaTor.Common.Shape.Parallelogram;
using GalvaTor.Common.Shape.RightTriangle;
using GalvaTor.Common.Shape.Rectangle;
using GalvaTor.Common.Shape.Trapezoid;
using GalvaTor.Common.Utils;
using GalvaTor.Common.Utils.Communicate;
using GalvaTor.Common.Utils.Log;
using GalvaTor.Screenshot;
using Color = System.Windows.Media.Color;

namespace GalvaTor.Blackboard
{
    /// <summary>
    /// Holds all blackboard state for one BlackboardWindow and wires its menu buttons. Nothing is
    /// built in the constructor; setup waits for the window's Loaded event, because page sizes come
    /// from MainImage.ActualWidth and ActualHeight, which are only known after layout.
    /// </summary>
    class BlackboardModel
    {
        /// <summary>
        /// Pages in display order. The page label, next/previous navigation and the choice of which
        /// page to show after a delete all use positions in this list.
        /// </summary>
        private readonly List<IPage> _pageList = new List<IPage>();
        /// <summary>
        /// Parent for the visible page. Only the current page's UIElement is a child at any time;
        /// switching pages removes the old element and adds the new one.
        /// </summary>
        private Canvas _pageCanvas;
        private readonly BlackboardWindow _blackboardWindow;
        /// <summary>
        /// The ink every page draws with. DoSize replaces it with a fresh StandradInkImp, and
        /// DoShape replaces it with a shape ink. Each replacement carries over the stroke colour,
        /// and DoShape also keeps the stroke width, so the pen settings survive tool changes.
        /// </summary>
        private IObjectInk _currentObjectInk;
        private IPage _currentPage;
        private SizeType _currentSizeType;
        private InkMode _currentMode;
        private ColorType _currentColorType;
        private ShapeType _currentShapeType;
        private EraserType _currentEraserType = EraserType.Point;
        /// <summary>
        /// Becomes true after the first screenshot is loaded. Later screenshots then open on an
        /// extra page after the current one instead of reusing the first-page path.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Maps page.GetHashCode() to the page number used on the server. Uploads on close and
        /// deletes look the number up here, so a page missing from this map has no server slot.
        /// </summary>
        private readonly Dictionary<int, int> _pagesDictionary = new Dictionary<int, int>();
        /// <summary>
        /// Maps page.GetHashCode() to the page's JSON taken just after a server image was added. On
        /// close, a page whose JSON still matches this snapshot is not uploaded again.
        /// </summary>
        private readonly Dictionary<int, string> _pagesCache = new Dictionary<int, string>();
        /// <summary>
        /// Session data from HttpHelper. Its cache_addr and course_hour_publish_id address the
        /// server cache for loading, uploading and deleting page images.
        /// </summary>
        private BroadcastData _broadcastData;

        /// <summary>
        /// Pen settings written to and read from blackboardcach.ca in the application's base
        /// directory, so colour and size persist between openings.
        /// </summary>
        internal class BlackboardCachEntity
        {
            public ColorType CurrentColorType { get; set; }
            public SizeType CurrentSizeType { get; set; }
        }

        /// <summary>
        /// Shapes offered in the shape popup. Each value has one button and one ink class in
        /// DoShape.
        /// </summary>
        private enum ShapeType
        {
            Circle, Rectangle, IsoscelesTriangle, RightTriangle, RegularPentagon, RegularHexagon, IsoscelesTrapezoid, Parallelogram, Rhombus, Pentagram, Matts, EnglishLines
        }

        internal enum ColorType
        {
            Purple,White,Red,Yellow,Blue,Green
        }

        private enum EraserType
        {
            Region,Point
        }

        public enum SizeType
        {
            Size1,Size2,Size3
        }

        /// <summary>
        /// The four toolbar tools that DoSelect highlights one at a time.
        /// </summary>
        private enum SelectType
        {
            BrushSize, MoveTool, ShapeTool, Eraser
        }

        /// <summary>
        /// Set by DoClose once the window is closing, so callers can tell the blackboard has
        /// finished.
        /// </summary>
        public bool IsClosed { get; private set; }


        public BlackboardModel(BlackboardWindow blackboardWindow)
        {
            _blackboardWindow = blackboardWindow;
            // All setup runs in the handler, once the window has real layout sizes.
            _blackboardWindow.Loaded += _blackboardWindow_Loaded;
        }

        /// <summary>
        /// Public entry for opening a screenshot after load. It passes false, so it never attaches
        /// the page canvas to the window a second time.
        /// </summary>
        public void LoadScreenshootImage()
        {
            LoadScreenshootImage(false);
        }

        /// <summary>
        /// Opens the screenshot file on a page and returns true only if the file existed and no
        /// exception was thrown. isFirstPage is forwarded only on the first load, where it decides
        /// whether CreateNewPage attaches _pageCanvas to MainCanvas.
        /// </summary>
        private bool LoadScreenshootImage(bool isFirstPage)
        {
            try
            {
                if (File.Exists(CommonConst.ScreenshootImagPath))
                {
                    // The first screenshot may reuse the first-page path. When the web cache
                    // already built pages, the caller passes false, so the canvas is not added
                    // twice.
                    if (!_isLoaded)
                    {
                        CreateNewPage(isFirstPage);
                        _isLoaded = true;
                    }
                    else
                    {
                        // Later screenshots get a new page after the current one. ChangePage then
                        // only raises the focus-cleared event, because the new page is already
                        // current and the method returns early.
                        CreateNewPage(false);
                        ChangePage(_currentPage);
                    }
                    // The screenshot image stays selectable. BeginAdd's callback deletes the
                    // screenshot file after adding, so the next check in this method finds no file
                    // until a new screenshot is taken.
                    CreateImageEditorControlImp(_currentPage, CommonConst.ScreenshootImagPath, true);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, $"LoadScreenshootImage: err ={e}");
                return false;
            }
        }

        /// <summary>
        /// Places an image file centred on a page, shrunk to fit. If the page is null or the file
        /// is missing it does nothing. canSelected false marks images loaded from the server cache,
        /// which also get a JSON snapshot for change detection on close.
        /// </summary>
        private void CreateImageEditorControlImp(IPage page, string filePath, bool canSelected)
        {
            if (page == null || !File.Exists(filePath))
            {
                return;
            }
            // The image may use up to the page size minus 200 horizontally and 80 vertically. For
            // a 1920x1080 page that is 1720x1000.
            double width = page.PageInfo.Width - 200d;
            double height = page.PageInfo.Height - 80d;
            // The bitmap is opened only to read its pixel size and is disposed straight away, so
            // the file is not left locked when the callback deletes it.
            var bitmap = new Bitmap(filePath);

            // Smaller images keep their own size, larger ones are clamped to the limit. An 800x600
            // image on a 1920x1080 page stays 800x600 and gets Left (1920-800)/2=560 and Top
            // (1080-600)/2=240. Width and height are clamped separately, so the aspect ratio can
            // change.
            if (bitmap.Width < width) width = bitmap.Width;
            if (bitmap.Height < height) height = bitmap.Height;
            bitmap.Dispose();

            var imageEditorControlImp = new ImageEditorControlImp();
            imageEditorControlImp.Draggable.CanSelected = canSelected;
            imageEditorControlImp.ControlInfo.ResSourcePath = filePath;
            imageEditorControlImp.Draggable.Left = (page.PageInfo.Width - width) / 2;
            imageEditorControlImp.Draggable.Top = (page.PageInfo.Height - height) / 2;
            imageEditorControlImp.Draggable.Height = height;
            imageEditorControlImp.Draggable.Width = width;
            // The callback runs after the control has been added. Only server images (canSelected
            // false) record a snapshot, and a page that already has one keeps the first.
            page.BeginAdd(imageEditorControlImp, canSelected, () =>
            {
                // The key comes from _currentPage when the callback runs, not from the page
                // argument.
                if (!canSelected && !_pagesCache.ContainsKey(_currentPage.GetHashCode()))
                {
                    _pagesCache.Add(_currentPage.GetHashCode(), PlugFactory.ConvertIPageToJson(_currentPage));
                }
                // The source file is removed once it is on the page, whether it came from the web
                // cache or from a screenshot.
                File.Delete(filePath);
            }, false);
        }

        /// <summary>
        /// Order matters here. Session data is fetched before LoadCaheFromWeb, which reads it.
        /// Pages are built before LoadConfig, and LoadConfig's DoSize raises the ink event so the
        /// first page gets a pen.
        /// </summary>
        private void _blackboardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // MainImage's actual size is only valid after load. The canvas takes it so that
                // pages created later match the image.
                _blackboardWindow.MainCanvas.Width = _blackboardWindow.MainImage.ActualWidth;
                _blackboardWindow.MainCanvas.Height = _blackboardWindow.MainImage.ActualHeight;

                // Offsets the canvas by half the difference between the window size and the
                // primary screen size. With a 1920-wide window on a 1920-wide screen, left is 0.
                double left = (_blackboardWindow.ActualWidth - SystemParameters.PrimaryScreenWidth) / 2;
                double top = (_blackboardWindow.ActualHeight - SystemParameters.PrimaryScreenHeight) / 2;
                _blackboardWindow.MainCanvas.Margin = new Thickness(left,top, 0, 0);
                _blackboardWindow.MainCanvas.Width = _blackboardWindow.MainImage.ActualWidth;
                _blackboardWindow.MainCanvas.Height = _blackboardWindow.MainImage.ActualHeight;

                // A white brush with alpha 1 of 255, nearly invisible.
                _blackboardWindow.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 255, 255, 255));

                // The page host is sized like MainImage. It is only put into MainCanvas by the
                // first CreateNewPage call made with isFirstPage true.
                _pageCanvas = new Canvas()
                {
                    Width = _blackboardWindow.MainImage.ActualWidth,
                    Height = _blackboardWindow.MainImage.ActualHeight,
                };

               _broadcastData= HttpHelper.Instance.GetBroadcastData();
               // The reply is only logged; the result of loading does not depend on it.
               string str= HttpHelper.Instance.SendCmd("1", "16","5","3");
               BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, $"打开黑板: cmd = {str}");

                var isLoaded = LoadCaheFromWeb();

                // If web pages were created, the canvas is already attached, so the screenshot
                // must not take the first-page path. Hence !isLoaded.
                var isLoadScreenshootImage = LoadScreenshootImage(!isLoaded);

                //如果没有上次的缓存，而且也没有截屏的图，则打开一个默认黑板
                if (!isLoaded && !isLoadScreenshootImage)
                {
                    CreateNewPage(true);
                }
                
                LoadConfig();
            }
            catch (Exception exp)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, $"_blackboardWindow_Loaded: err ={exp}");
            }
            finally
            {
                // Runs in finally, so the toolbar is wired even if loading threw.
                RegistBlackboardMenuEvents();
            }
        }

        /// <summary>
        /// Restores colour and size from the settings file and falls back to White and Size1 when
        /// the file yields null or reading throws. The finally block then builds the pen and the
        /// toolbar images either way.
        /// </summary>
        private void LoadConfig()
        {
            try
            {
                var cacheCacheEntity = JsonHelper.DeserializeFromFile<BlackboardCachEntity>(AppDomain.CurrentDomain.BaseDirectory + "blackboardcach.ca");
                if (cacheCacheEntity != null)
                {
                    _currentColorType = cacheCacheEntity.CurrentColorType;
                    _currentSizeType = cacheCacheEntity.CurrentSizeType;
                }
                else
                {
                    _currentColorType = ColorType.White;
                    _currentSizeType = SizeType.Size1;
                }
                
            }
            catch (Exception exp)
            {
                _currentColorType = ColorType.White;
                _currentSizeType = SizeType.Size1;
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, $"LoadConfig: err ={exp}");
            }
            finally
            {
                // DoColor below writes to _currentObjectInk, so an ink must exist first.
                if (_currentObjectInk == null)
                {
                    _currentObjectInk = new StandradInkImp();
                }
                // Shape type always starts as Rectangle; it is not part of the saved settings.
                _currentShapeType = ShapeType.Rectangle;

                // DoColor runs before DoSize on purpose. DoSize swaps in a new StandradInkImp but
                // copies the old ink's colour, so the restored colour survives. With isSelect true
                // it also sets Ink mode and raises the ink events.
                DoColor(_currentColorType);
                DoSize(_currentSizeType, true, true);

                _blackboardWindow.BlackboardMenu.BtnShapeTool.UnSelectImgPath = "/GalvaTor;component/Blackboard/Res/shapetool.png";
                _blackboardWindow.BlackboardMenu.BtnShapeTool.SelectImgPath = "/GalvaTor;component/Blackboard/Res/shapetool_select.png";

                _blackboardWindow.BlackboardMenu.BtnEraser.UnSelectImgPath = "/GalvaTor;component/Blackboard/Res/eraser.png";
                _blackboardWindow.BlackboardMenu.BtnEraser.SelectImgPath = "/GalvaTor;component/Blackboard/Res/eraser_select.png";


                _blackboardWindow.BlackboardMenu.BtnMoveTool.UnSelectImgPath= "/GalvaTor;component/Blackboard/Res/movetool.png";
                _blackboardWindow.BlackboardMenu.BtnMoveTool.SelectImgPath= "/GalvaTor;component/Blackboard/Res/movetool_select.png";

            }
        }

        /// <summary>
        /// Writes only colour and size. Shape and eraser choices are not kept. Errors are logged
        /// and do not stop the close.
        /// </summary>
        private void SaveConfig()
        {
            try
            {
                var config = new BlackboardCachEntity() { CurrentColorType = _currentColorType, CurrentSizeType = _currentSizeType };
                JsonHelper.SerializerToFile(config, AppDomain.CurrentDomain.BaseDirectory,"blackboardcach.ca");
            }
            catch (Exception exp)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, $"SaveConfig: err ={exp}");
            }
        }

        /// <summary>
        /// Rebuilds pages from images the server has cached for this session. The dictionary maps a
        /// local file path to its server page number. Without both session fields, or with an empty
        /// result, it creates no pages and returns false.
        /// </summary>
        private bool LoadCaheFromWeb()
        {
            try
            {
                if (String.IsNullOrEmpty(_broadcastData?.cache_addr)||String.IsNullOrEmpty(_broadcastData?.course_hour_publish_id))
                {
                    return false;
                }
                Dictionary<string, int> dictionary = HttpHelper.Instance.GetBlackbordImagePath(_broadcastData.cache_addr, _broadcastData.course_hour_publish_id);

                if (dictionary == null || dictionary.Count == 0)
                {
                    return false;
                }
                // flag is true only for the first file found. That page takes the first-page path,
                // which attaches _pageCanvas. Each file found makes a page carrying the server's
                // number, and missing files are skipped without taking a number.
                bool flag = true;
                foreach (var key in dictionary.Keys)
                {
                    if (!File.Exists(key))
                    {
                        continue;
                    }
                    CreateNewPage(flag, dictionary[key]);
                    CreateImageEditorControlImp(_currentPage, key, false);
                    flag = false;
                }
                // Returns true only when at least one listed file was found and loaded.
                return !flag;
            }
            catch (Exception exp)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, $"LoadCaheFromWeb: err ={exp}");
                return false;
            }
        }

        /// <summary>
        /// Builds an empty page of the given size. The fixed AppToken marks it as this
        /// application's page, and the same token is sent with every ink and mode event here.
        /// </summary>
        private IPage CreateDefaultPage(double width, double height)
        {
            var page = new StandardPageImp();
            page.PageInfo.Width = width;
            page.PageInfo.Height = height;
            page.PageInfo.AppToken = "C9E01D79-68C5-44B5-A419-CC28F28ADF7A"; //特殊的token，表示这个IPage为当前应用程序;
            return page;
        }

        /// <summary>
        /// Tells listeners about the current pen, but only in Ink mode with an ink set. It sends
        /// the mode change first and the ink second, so the receiver is in Ink mode before it takes
        /// the new ink. Eraser and move modes raise their own events instead.
        /// </summary>
        private void DoEvent(object sender)
        {
            if (_currentObjectInk == null || _currentMode != InkMode.Ink)
            {
                return;
            }
            EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, sender, new InkModeChangeEventArgs(InkMode.Ink, "C9E01D79-68C5-44B5-A419-CC28F28ADF7A"));
            EventPool.Instance.DoEvent(InkChangeEventArgs.EVENT_ID, sender, new InkChangeEventArgs(_currentObjectInk, "C9E01D79-68C5-44B5-A419-CC28F28ADF7A"));
        }

        /// <summary>
        /// Hooks every toolbar, popup and external event. It is called once, from the Loaded
        /// handler's finally block; a second call would attach each handler again.
        /// </summary>
        private void RegistBlackboardMenuEvents()
        {
            _blackboardWindow.BlackboardMenu.BtnPrePage.Click += BtnPrePage_Click;
            _blackboardWindow.BlackboardMenu.BtnNextPage.Click += BtnNextPage_Click;
            _blackboardWindow.BlackboardMenu.BtnNew.Click += BtnNew_Click;
            _blackboardWindow.BlackboardMenu.BtnDelete.Click += BtnDelete_Click;
            _blackboardWindow.BlackboardMenu.BtnMoveTool.Click += BtnMoveTool_Click;
            _blackboardWindow.BlackboardMenu.BtnBrushSize.Click += BtnBrushSize_Click;
            _blackboardWindow.BlackboardMenu.BtnBrushColor.Click += BtnBrushColor_Click;
            _blackboardWindow.BlackboardMenu.BtnShapeTool.Click += BtnShapeTool_Click;
            _blackboardWindow.BlackboardMenu.BtnEraser.Click += BtnEraser_Click;
            _blackboardWindow.BlackboardMenu.BtnScreenshotSend.Click += BtnScreenshotSend_Click;
            _blackboardWindow.BlackboardMenu.BtnClearScreen.Click += BtnClearScreen_Click;
            _blackboardWindow.BlackboardMenu.BtnClose.Click += BtnClose_Click;

            _blackboardWindow.BlackboardMenu.BtnSize1.Click += BtnSize1_Click;
            _blackboardWindow.BlackboardMenu.BtnSize2.Click += BtnSize2_Click;
            _blackboardWindow.BlackboardMenu.BtnSize3.Click += BtnSize3_Click;

            _blackboardWindow.BlackboardMenu.BtnPurple.Click += BtnPurple_Click;
            _blackboardWindow.BlackboardMenu.BtnGreen.Click += BtnGreen_Click;
            _blackboardWindow.BlackboardMenu.BtnBlue.Click += BtnBlue_Click;
            _blackboardWindow.BlackboardMenu.BtnYellow.Click += BtnYellow_Click;
            _blackboardWindow.BlackboardMenu.BtnRed.Click += BtnRed_Click;
            _blackboardWindow.BlackboardMenu.BtnWhite.Click += BtnWhite_Click;

            _blackboardWindow.BlackboardMenu.BtnEraserPoint.Click += BtnEraserPoint_Click;
            _blackboardWindow.BlackboardMenu.BtnEraserRegion.Click += BtnEraserRegion_Click;



            _blackboardWindow.BlackboardMenu.BtnCircle.Click += BtnCircle_Click;
            _blackboardWindow.BlackboardMenu.BtnRectangle.Click += BtnRectangle_Click;
            _blackboardWindow.BlackboardMenu.BtnIsoscelesTriangle.Click += BtnIsoscelesTriangle_Click;
            _blackboardWindow.BlackboardMenu.BtnRightTriangle.Click += BtnRightTriangle_Click;
            _blackboardWindow.BlackboardMenu.BtnRegularPentagon.Click += BtnRegularPentagon_Click;
            _blackboardWindow.BlackboardMenu.BtnRegularHexagon.Click += BtnRegularHexagon_Click;
            _blackboardWindow.BlackboardMenu.BtnIsoscelesTrapezoid.Click += BtnIsoscelesTrapezoid_Click;
            _blackboardWindow.BlackboardMenu.BtnParallelogram.Click += BtnParallelogram_Click;
            _blackboardWindow.BlackboardMenu.BtnRhombus.Click += BtnRhombus_Click;
            _blackboardWindow.BlackboardMenu.BtnPentagram.Click += BtnPentagram_Click;
            _blackboardWindow.BlackboardMenu.BtnMatts.Click += BtnMatts_Click;
            _blackboardWindow.BlackboardMenu.BtnEnglishLines.Click += BtnEnglishLines_Click;


            // Lets other components switch the blackboard into select mode.
            EventPool.Instance.RegisterEvent(OutInkModeChangeEventArgs.EVENT_ID, OutInkModeChangeEvent);
        }


        /// <summary>
        /// When an outside component reports Select mode, the move-tool click logic runs with a
        /// null sender, so the toolbar highlight follows the outside change.
        /// </summary>
        private void OutInkModeChangeEvent(object sender, EventArgs args)
        {
            var mode = (args as OutInkModeChangeEventArgs)?.InkMode;
            if (mode == InkMode.Select)
            {
                BtnMoveTool_Click(null,null);
            }
        }

        #region //形状
        private void BtnEnglishLines_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.EnglishLines, true);
        }

        private void BtnMatts_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.Matts, true);
        }

        private void BtnPentagram_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.Pentagram, true);
        }

        private void BtnRhombus_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.Rhombus, true);
        }

        private void BtnParallelogram_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.Parallelogram, true);
        }

        private void BtnIsoscelesTrapezoid_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.IsoscelesTrapezoid, true);
        }

        private void BtnRegularHexagon_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.RegularHexagon, true);
        }

        private void BtnRegularPentagon_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.RegularPentagon, true);
        }

        private void BtnRightTriangle_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.RightTriangle, true);
        }

        private void BtnIsoscelesTriangle_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.IsoscelesTriangle, true);
        }

        private void BtnRectangle_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.Rectangle, true);
        }

        private void BtnCircle_Click(object sender, RoutedEventArgs e)
        {
            DoShape(ShapeType.Circle, true);
        }

        /// <summary>
        /// Switches the pen to the chosen shape and marks only that shape's button. The new shape
        /// ink keeps the previous ink's colour and stroke width: after picking Size2 (width 8) and
        /// then Circle, circles are drawn 8 wide. hidePopup is false when the shape tool button
        /// reopens the popup, so it stays open.
        /// </summary>
        private void DoShape(ShapeType type, bool hidePopup = true)
        {
            _blackboardWindow.BlackboardMenu.BtnCircle.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnRectangle.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnIsoscelesTriangle.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnRightTriangle.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnRegularPentagon.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnRegularHexagon.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnIsoscelesTrapezoid.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnParallelogram.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnRhombus.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnPentagram.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnMatts.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnEnglishLines.IsSelectedVisibility = Visibility.Hidden;

            // Read before the switch, because the switch replaces _currentObjectInk and the old
            // settings would be lost.
            var tempColor = _currentObjectInk.InkInfo.BoderColor;
            var width = _currentObjectInk.InkInfo.StrokeWidth;

            switch (type)
            {
                case ShapeType.Circle:
                    _currentObjectInk = new CircleInkImp();
                    _blackboardWindow.BlackboardMenu.BtnCircle.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.Rectangle:
                    _currentObjectInk = new RectangleInkImp();
                    _blackboardWindow.BlackboardMenu.BtnRectangle.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.IsoscelesTriangle:
                    _currentObjectInk = new IsoscelesTriangleInkImp();
                    _blackboardWindow.BlackboardMenu.BtnIsoscelesTriangle.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.RightTriangle:
                    _currentObjectInk = new RightTriangleInkImp();
                    _blackboardWindow.BlackboardMenu.BtnRightTriangle.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.RegularPentagon:
                    _currentObjectInk = new RegularPentagonInkImp();
                    _blackboardWindow.BlackboardMenu.BtnRegularPentagon.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.RegularHexagon:
                    _currentObjectInk = new RegularHexagonInkImp();
                    _blackboardWindow.BlackboardMenu.BtnRegularHexagon.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.IsoscelesTrapezoid:
                    _currentObjectInk = new TrapezoidInkImp();
                    _blackboardWindow.BlackboardMenu.BtnIsoscelesTrapezoid.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.Parallelogram:
                    _currentObjectInk = new ParallelogramInkImp();
                    _blackboardWindow.BlackboardMenu.BtnParallelogram.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.Rhombus:
                    _currentObjectInk = new RhombusInkImp();
                    _blackboardWindow.BlackboardMenu.BtnRhombus.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.Pentagram:
                    _currentObjectInk = new PentagramInkImp();
                    _blackboardWindow.BlackboardMenu.BtnPentagram.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.Matts:
                    _currentObjectInk = new MattsInkImp();
                    _blackboardWindow.BlackboardMenu.BtnMatts.IsSelectedVisibility = Visibility.Visible;
                    break;
                case ShapeType.EnglishLines:
                    _currentObjectInk = new EnglishLinesInkImp();
                    _blackboardWindow.BlackboardMenu.BtnEnglishLines.IsSelectedVisibility = Visibility.Visible;
                    break;
            }

            _currentShapeType = type;
            // Shapes draw in Ink mode, so DoEvent below actually sends the new ink.
            _currentMode = InkMode.Ink;
            _currentObjectInk.InkInfo.StrokeWidth = width;
            _currentObjectInk.InkInfo.BoderColor = tempColor;
            // Shapes drawn with this ink can be selected and moved afterwards.
            _currentObjectInk.Draggable.CanSelected = true;


            if (hidePopup)
            {
                _blackboardWindow.BlackboardMenu.PopupShapeTool.IsOpen = false;
            }
            DoEvent(this);
        }
        #endregion

        #region //橡皮



        /// <summary>
        /// Each eraser choice also closes its popup, which BtnEraser_Click opened.
        /// </summary>
        private void BtnEraserPoint_Click(object sender, RoutedEventArgs e)
        {
            DoEraser(EraserType.Point);
            _blackboardWindow.BlackboardMenu.PopupEraser.IsOpen = false;
        }

        private void BtnEraserRegion_Click(object sender, RoutedEventArgs e)
        {
            DoEraser(EraserType.Region);
            _blackboardWindow.BlackboardMenu.PopupEraser.IsOpen = false;
        }

        /// <summary>
        /// Sets the eraser mode and marks its popup button. It swaps the main eraser button's
        /// images so the toolbar shows which eraser is active, then selects that button.
        /// </summary>
        private void DoEraser(EraserType type)
        {
            _currentEraserType = type;
            _blackboardWindow.BlackboardMenu.BtnEraserRegion.IsSelectedVisibility = Visibility.Hidden;
            _blackboardWindow.BlackboardMenu.BtnEraserPoint.IsSelectedVisibility = Visibility.Hidden;
            switch (type)
            {
                case EraserType.Region:
                    _currentMode = InkMode.EraserRegion;
                    _blackboardWindow.BlackboardMenu.BtnEraserRegion.IsSelectedVisibility = Visibility.Visible;
                    _blackboardWindow.BlackboardMenu.BtnEraser.UnSelectImgPath = "/GalvaTor;component/Blackboard/Res/eraser_region.png";
                    _blackboardWindow.BlackboardMenu.BtnEraser.SelectImgPath = "/GalvaTor;component/Blackboard/Res/eraser_region_select.png";
                    break;
                case EraserType.Point:
                    _currentMode = InkMode.EraserPoint;
                    _blackboardWindow.BlackboardMenu.BtnEraserPoint.IsSelectedVisibility = Visibility.Visible;
                    _blackboardWindow.BlackboardMenu.BtnEraser.UnSelectImgPath = "/GalvaTor;component/Blackboard/Res/eraser.png";
                    _blackboardWindow.BlackboardMenu.BtnEraser.SelectImgPath = "/GalvaTor;component/Blackboard/Res/eraser_select.png";
                    break;
            }

            _blackboardWindow.BlackboardMenu.BtnEraser.Select();
            // Raised directly, because DoEvent returns early outside Ink mode. The pen object is
            // left unchanged, so going back to the brush or shapes keeps the colour.
            EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this, new InkModeChangeEventArgs(_currentMode, "C9E01D79-68C5-44B5-A419-CC28F28ADF7A"));
        }
        #endregion

        #region //颜色
        private void BtnPurple_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.Purple);
        }

        private void BtnWhite_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.White);
        }

        private void BtnRed_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.Red);
        }

        private void BtnYellow_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.Yellow);
        }

        private void BtnBlue_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.Blue);
        }

        private void BtnGreen_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.Green);
        }

        /// <summary>
        /// Builds an opaque WPF colour from a 0xRRGGBB integer. System.Drawing.Color.FromArgb(int)
        /// reads the top byte as alpha, which is 0 for a six-digit value, so only R, G and B are
        /// kept and FromRgb makes it fully opaque. For 0xFE0100 that is R 0xFE, G 0x01, B 0x00.
        /// </summary>
        private Color GetColor(int colorInt)
        {
            var curColor = System.Drawing.Color.FromArgb(colorInt);
            return Color.FromRgb(curColor.R, curColor.G, curColor.B);
        }
        /// <summary>
        /// Clears every colour mark, sets the chosen colour on the current ink, and shows the
        /// matching swatch on the colour button. It changes only the stroke colour and keeps the
        /// ink object, so a selected shape stays a shape.
        /// </summary>
        private void DoColor(ColorType type)
        {
            _blackboardWindow.BlackboardMenu.BtnPurple.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnWhite.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnRed.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnYellow.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnBlue.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnGreen.IsSelected = false;
            switch (type)
            {
                case ColorType.Purple:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0xCB01FE);
                    _blackboardWindow.BlackboardMenu.BtnPurple.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Blackboard/Res/purple.png";
                    break;
                case ColorType.White:
                    _currentObjectInk.InkInfo.BoderColor = Colors.White;
                    _blackboardWindow.BlackboardMenu.BtnWhite.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Blackboard/Res/white.png";
                    break;
                case ColorType.Red:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0xFE0100);
                    _blackboardWindow.BlackboardMenu.BtnRed.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Blackboard/Res/red.png";
                    break;
                case ColorType.Yellow:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0xFFFF00);
                    _blackboardWindow.BlackboardMenu.BtnYellow.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Blackboard/Res/yellow.png";
                    break;
                case ColorType.Blue:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0x00BAFB);
                    _blackboardWindow.BlackboardMenu.BtnBlue.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Blackboard/Res/blue.png";
                    break;
                case ColorType.Green:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0x009A00);
                    _blackboardWindow.BlackboardMenu.BtnGreen.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Blackboard/Res/green.png";
                    break;
            }

            _blackboardWindow.BlackboardMenu.PopupBrushColor.IsOpen = false;
            // Stored so SaveConfig can persist it and LoadConfig can restore it.
            _currentColorType = type;
            // Only reaches pages in Ink mode. In eraser or move mode the new colour waits in the
            // ink until the pen is used again.
            DoEvent(this);
        }
        #endregion

        #region //尺寸
        private void BtnSize3_Click(object sender, RoutedEventArgs e)
        {
            DoSize(SizeType.Size3, true, true);
        }

        private void BtnSize2_Click(object sender, RoutedEventArgs e)
        {
            DoSize(SizeType.Size2, true, true);
        }

        private void BtnSize1_Click(object sender, RoutedEventArgs e)
        {
            DoSize(SizeType.Size1, true, true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isSelect">是否操作选中状态</param>
        private void DoSize(SizeType type, bool isSelect, bool hidePopup = true)
        {
            _blackboardWindow.BlackboardMenu.BtnSize1.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnSize2.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnSize3.IsSelected = false;
            _blackboardWindow.BlackboardMenu.BtnBrushSize.UnSelectImgPath = "/GalvaTor;component/Blackboard/Res/brush.png";
            // Stays at its default only when no ink exists yet; otherwise the previous stroke
            // colour is carried into the new pen.
            Color color = new Color();
            if (_currentObjectInk != null)
            {
                color = _currentObjectInk.InkInfo.BoderColor;
            }
            _currentObjectInk = new StandradInkImp();

            switch (type)
            {
                case SizeType.Size1:
                    _currentObjectInk.InkInfo.StrokeWidth = 2;
                    _blackboardWindow.BlackboardMenu.BtnSize1.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushSize.SelectImgPath = "/GalvaTor;component/Blackboard/Res/size1_select.png";
                    break;
                case SizeType.Size2:
                    _currentObjectInk.InkInfo.StrokeWidth = 8;
                    _blackboardWindow.BlackboardMenu.BtnSize2.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushSize.SelectImgPath = "/GalvaTor;component/Blackboard/Res/size2_select.png";
                    break;
                case SizeType.Size3:
                    _currentObjectInk.InkInfo.StrokeWidth = 18;
                    _blackboardWindow.BlackboardMenu.BtnSize3.IsSelected = true;
                    _blackboardWindow.BlackboardMenu.BtnBrushSize.SelectImgPath = "/GalvaTor;component/Blackboard/Res/size3_select.png";
                    break;
            }

            if (_currentObjectInk != null)
            {
                _currentObjectInk.InkInfo.BoderColor = color;
            }
            if (hidePopup)
            {
                _blackboardWindow.BlackboardMenu.PopupBrushSize.IsOpen = false;
            }

            // The selecting path sets Ink mode and raises the ink events, so the page starts
            // drawing with the new pen at once.
            if (isSelect)
            {
                _currentMode = InkMode.Ink;
                _blackboardWindow.BlackboardMenu.BtnBrushSize.Select();
                DoEvent(this);
            }
            else
            {
                _blackboardWindow.BlackboardMenu.BtnBrushSize.UnSelect();
            }
            // Saved last; BtnNew, ChangePage and BtnClearScreen reapply this size through DoSize.
            _currentSizeType = type;
        }
        #endregion

        #region //菜单事件，按顺序

        /// <summary>
        /// Moves one position forward in _pageList. With no current page the index starts at -1, so
        /// the first page is shown. On the last page nothing happens: with 3 pages and index 2,
        /// nextIndex 3 is not below 3.
        /// </summary>
        private void BtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            var index = -1;
            if (_currentPage != null)
            {
                index = _pageList.IndexOf(_currentPage);
            }
            var nextIndex = index + 1; ;
            if (nextIndex < _pageList.Count)
            {
                ChangePage(_pageList[nextIndex]);
            }
        }

        /// <summary>
        /// Moves one position back. On the first page preIndex is -1 and nothing happens.
        /// </summary>
        private void BtnPrePage_Click(object sender, RoutedEventArgs e)
        {
            var index = -1;
            if (_currentPage != null)
            {
                index = _pageList.IndexOf(_currentPage);
            }
            var preIndex = index - 1;
            if (preIndex >= 0)
            {
                ChangePage(_pageList[preIndex]);
            }
        }

        /// <summary>
        /// Clears focus, inserts a new page right after the current one, and puts the user back on
        /// the brush with the current size.
        /// </summary>
        private void BtnNew_Click(object sender, RoutedEventArgs e)
        {
            EventPool.Instance.DoEvent(FocusChangeEventArgs.EVENT_ID, this, new FocusChangeEventArgs(null));
            CreateNewPage(false);
            DoSelect(SelectType.BrushSize);
            DoSize(_currentSizeType, true,true);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeletePage(_currentPage);
        }

        /// <summary>
        /// Sends Select mode with the app token and highlights the move tool. _currentMode is not
        /// changed here.
        /// </summary>
        private void BtnMoveTool_Click(object sender, RoutedEventArgs e)
        {
            EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, sender, new InkModeChangeEventArgs(InkMode.Select, "C9E01D79-68C5-44B5-A419-CC28F28ADF7A"));
            DoSelect(SelectType.MoveTool);
        }


        /// <summary>
        /// Opens the size popup and keeps it open (hidePopup false) while returning to the brush at
        /// the current size.
        /// </summary>
        private void BtnBrushSize_Click(object sender, RoutedEventArgs e)
        {
            _blackboardWindow.BlackboardMenu.PopupBrushSize.IsOpen = true;
            DoSelect(SelectType.BrushSize);
            DoSize(_currentSizeType, true,false);
        }

        private void BtnBrushColor_Click(object sender, RoutedEventArgs e)
        {
            _blackboardWindow.BlackboardMenu.PopupBrushColor.IsOpen = true;
        }

        /// <summary>
        /// Reopens the popup and reapplies the last chosen shape, so pressing the shape button
        /// draws the previous shape straight away.
        /// </summary>
        private void BtnShapeTool_Click(object sender, RoutedEventArgs e)
        {
            _blackboardWindow.BlackboardMenu.PopupShapeTool.IsOpen = true;
            DoSelect(SelectType.ShapeTool);
            DoShape(_currentShapeType, false);
        }

        /// <summary>
        /// DoEraser selects the eraser button itself; DoSelect then clears the other three tool
        /// highlights.
        /// </summary>
        private void BtnEraser_Click(object sender, RoutedEventArgs e)
        {
            _blackboardWindow.BlackboardMenu.PopupEraser.IsOpen = true;
            DoEraser(_currentEraserType);
            DoSelect(SelectType.Eraser);
        }

        /// <summary>
        /// 截屏发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScreenshotSend_Click(object sender, RoutedEventArgs e)
        {
            // The screenshot window is owned by the blackboard, so it stays above it and closes
            // with it.
            ScreenshotWindow screenshootWindow = new ScreenshotWindow { Owner = _blackboardWindow };
            screenshootWindow.Show();
        }

        /// <summary>
        /// Empties only the current page and returns to the brush.
        /// </summary>
        private void BtnClearScreen_Click(object sender, RoutedEventArgs e)
        {
            _currentPage?.Clear();
            DoSelect(SelectType.BrushSize);
            DoSize(_currentSizeType, true, true);
        }

        /// <summary>
        /// Shows the upload overlay, saves pen settings, then uploads pages on a BackgroundWorker.
        /// Success closes the window. On failure or exception an error window appears, and closing
        /// it also calls DoClose, so the blackboard closes either way once that window is
        /// dismissed.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            EventPool.Instance.DoEvent(FocusChangeEventArgs.EVENT_ID, this, new FocusChangeEventArgs(null));

            _blackboardWindow.Uploading.Visibility = Visibility.Visible; //先显示正在上传的提示
            SaveConfig();
            // Shared between the worker and the completion handler; the last upload's result
            // decides which path runs.
            bool isSucess = true;

            BackgroundWorker backgroundWork = new BackgroundWorker();
            backgroundWork.RunWorkerCompleted += (o, ea) =>
            {
                // ea.Error is set when DoWork threw, for example when a page has no entry in
                // _pagesDictionary.
                if (isSucess && ea.Error == null)
                {
                    DoClose();
                }
                else
                {
                    var errWindow = new ErrWindow() { Owner = _blackboardWindow };
                    errWindow.OnClose += ErrWindow_OnClose;
                    errWindow.Show();
                   
                }
                backgroundWork.Dispose();
            };

            backgroundWork.DoWork += (o, ea) =>
            {
                // Runs off the UI thread. A page whose JSON still equals its load-time snapshot is
                // skipped. Changed server pages and pages made here are uploaded, and the loop
                // stops at the first failure.
                foreach (var page in _pageList)
                {
                    var hashCode = page.GetHashCode();
                    if (_pagesCache.ContainsKey(hashCode))
                    {
                        if (_pagesCache[hashCode].Equals(PlugFactory.ConvertIPageToJson(page)))
                        {
                            continue;
                        }
                        else
                        {
                            // Rendering a WPF element must happen on its owning thread, so the
                            // upload is marshalled to the window's Dispatcher, which blocks the
                            // worker until it returns.
                            _blackboardWindow.Dispatcher.Invoke(new Action(() =>
                            {
                                isSucess = UploadImage(page, _pagesDictionary[hashCode]);
                            }));
                            if (isSucess)
                            {
                                continue;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    // Reached by pages with no snapshot, meaning pages made here or from a
                    // screenshot. They are always uploaded.
                    _blackboardWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        isSucess = UploadImage(page, _pagesDictionary[hashCode]);
                    }));

                    if (isSucess)
                    {
                        continue;
                    }
                    else
                    {
                        return;
                    }
                   
                }
            };
            backgroundWork.RunWorkerAsync();
        }

        private void ErrWindow_OnClose(object sender, EventArgs e)
        {
            DoClose();
        }

        /// <summary>
        /// Stops the current page, reports the close to the server, sets IsClosed, and closes the
        /// window. It is reached from both the success path and the error window.
        /// </summary>
        private void DoClose()
        {
            _currentPage?.StopWork();
            string str = HttpHelper.Instance.SendCmd("1", "14", "5", "3");
            BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, $"关闭黑板: cmd = {str}");
            IsClosed = true;
            _blackboardWindow.Uploading.Visibility = Visibility.Collapsed;
            _blackboardWindow?.Close();
        }

        /// <summary>
        /// Renders the page at MainCanvas's current size to a PNG, sends it as Base64 under the
        /// given page number, logs the server message, and returns the server's success flag.
        /// </summary>
        private bool UploadImage(IPage page, int pageNo)
        {
            double dh1 = _blackboardWindow.MainCanvas.ActualHeight;
            double dw1 = _blackboardWindow.MainCanvas.ActualWidth;
            var base64String = HttpHelper.ToBase64String(ImageHelper.UiToBitmap(page.UIElement, (int)dw1, (int)dh1), ImageFormat.Png);

            var result = HttpHelper.Instance.UpLoadImagToBlackboard(_broadcastData.cache_addr, base64String,_broadcastData.course_hour_publish_id, pageNo);
            BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, $"UpLoadImagToBlackboard: Info ={result.Item2}");
            return result.Item1;
        }


        /// <summary>
        /// Keeps exactly one of the four tool buttons highlighted: all are unselected first, then
        /// the requested one is selected.
        /// </summary>
        private void DoSelect(SelectType selectType)
        {
            _blackboardWindow.BlackboardMenu.BtnBrushSize.UnSelect();
            _blackboardWindow.BlackboardMenu.BtnMoveTool.UnSelect();
            _blackboardWindow.BlackboardMenu.BtnShapeTool.UnSelect();
            _blackboardWindow.BlackboardMenu.BtnEraser.UnSelect();
            switch (selectType)
            {
                case SelectType.BrushSize:
                    _blackboardWindow.BlackboardMenu.BtnBrushSize.Select();
                    break;
                case SelectType.MoveTool:
                    _blackboardWindow.BlackboardMenu.BtnMoveTool.Select();
                    break;
                case SelectType.ShapeTool:
                    _blackboardWindow.BlackboardMenu.BtnShapeTool.Select();
                    break;
                case SelectType.Eraser:
                    _blackboardWindow.BlackboardMenu.BtnEraser.Select();
                    break;
            }
        }

        /// <summary>
        /// Creates a page after the current one and makes it current. The old page is stopped and
        /// taken off the canvas but stays in _pageList. With no current page, the new one goes to
        /// index 0. Only isFirstPage true attaches _pageCanvas to MainCanvas, so that must happen
        /// exactly once.
        /// </summary>
        private void CreateNewPage(bool isFirstPage, int pageNo = -1)
        {
            var currentIndex = -1;
            if (_currentPage != null)
            {
                _currentPage.StopWork();
                _pageCanvas.Children.Remove(_currentPage.UIElement);
                currentIndex = _pageList.IndexOf(_currentPage);
            }

            var page = CreateDefaultPage(_blackboardWindow.MainImage.ActualWidth, _blackboardWindow.MainImage.ActualHeight);

            _pageCanvas.Children.Add(page.UIElement);
            _currentPage = page;
            // List position and server page number are separate: with pages 0 and 1 and page 0
            // current, a new page is inserted at position 1 but gets number 2.
            _pageList.Insert(currentIndex == -1 ? 0 : currentIndex + 1, page);
            if (isFirstPage)
            {
                _blackboardWindow.MainCanvas.Children.Add(_pageCanvas);
            }

            page.StartWork();

            SetPageNo(_currentPage);

            // Deleting is only allowed while more than one page exists.
            _blackboardWindow.BlackboardMenu.BtnDelete.IsEnabled = _pageList?.Count > 1;

            // During load the ink is still null, so the first pen event comes from LoadConfig
            // instead.
            if (_currentObjectInk != null)
            {
                DoEvent(this);
            }

            // Pages from the server keep the number the server gave them, so later uploads and
            // deletes hit the same slot. A page made here gets the highest number in use plus
            // one: after server pages 0, 1 and 2, a new page is 3.
            if (pageNo == -1)
            {
                if (!_pagesDictionary.ContainsKey(_currentPage.GetHashCode()))
                {
                    _pagesDictionary.Add(_currentPage.GetHashCode(), _pagesDictionary.Count == 0 ? 0 : _pagesDictionary.Values.Max() + 1);
                }
            }
            else
            {
                if (!_pagesDictionary.ContainsKey(_currentPage.GetHashCode()))
                {
                    _pagesDictionary.Add(_currentPage.GetHashCode(),pageNo);
                }
            }
        }

        /// <summary>
        /// Shows position and count; the third of five pages reads "3/5".
        /// </summary>
        private void SetPageNo(IPage page)
        {
            var index = _pageList.IndexOf(page);
            _blackboardWindow.BlackboardMenu.TbPageNo.Text = (index + 1).ToString() + "/" + _pageList.Count;
        }

        /// <summary>
        /// Shows another page. The focus-cleared event is raised before the checks, so passing null
        /// or the current page still clears focus but changes nothing else. Otherwise the old page
        /// is stopped and detached, the new one started and attached, and the brush reapplied at
        /// the current size.
        /// </summary>
        private void ChangePage(IPage page)
        {
            EventPool.Instance.DoEvent(FocusChangeEventArgs.EVENT_ID, this, new FocusChangeEventArgs(null));
            if (page == null || page == _currentPage)
            {
                return;
            }
            if (_currentPage != null)
            {
                _currentPage.StopWork();
                _pageCanvas.Children.Remove(_currentPage.UIElement);
            }
            page.StartWork();
            _pageCanvas.Children.Add(page.UIElement);
            _currentPage = page;
            SetPageNo(_currentPage);
            DoSelect(SelectType.BrushSize);
            DoSize(_currentSizeType, true,true);
        }

        /// <summary>
        /// Removes the page from the server when it has a number and session data exists, then from
        /// the cache, the canvas and the list. If the list becomes empty a new page is created. If
        /// the deleted page was current, the page now at the same position is shown, or the
        /// previous one when the last was deleted: with 3 pages, deleting index 2 leaves 2 pages,
        /// so index 1 is shown.
        /// </summary>
        private void DeletePage(IPage page)
        {
            if (page == null)
            {
                return;
            }
            if (_pagesDictionary.ContainsKey(page.GetHashCode()))
            {
                if (_broadcastData != null)
                {
                    // The server reply is only logged; local removal goes ahead even if the server
                    // delete fails.
                    var result = HttpHelper.Instance.DeleteImageFromBlackboard(_broadcastData.cache_addr, _broadcastData.course_hour_publish_id, _pagesDictionary[page.GetHashCode()]);
                    BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, $"DeleteImageFromBlackboard: Info ={result.Item2}");
                }

                _pagesDictionary.Remove(page.GetHashCode());
            }
            if(_pagesCache.ContainsKey(page.GetHashCode()))
            {
                _pagesCache.Remove(page.GetHashCode());
            }

            // The index is taken before removal so the next page to show can be chosen from the
            // same position.
            var index = _pageList.IndexOf(page);
            page.StopWork();

            if (_pageCanvas.Children.Contains(page.UIElement))
            {
                _pageCanvas.Children.Remove(page.UIElement);
            }

            _pageList.Remove(page);

            if (_pageList.Count == 0)//如果为0，则新建一页
            {
                CreateNewPage(true);
            }
            else
            {
                if (page == _currentPage)
                {
                    ChangePage(index < _pageList.Count ? _pageList[index] : _pageList[index - 1]);
                }
            }

            // Covers the case where a delete leaves one page, since the button is otherwise only
            // updated in CreateNewPage.
            if (_pageList.Count == 1)
            {
                _blackboardWindow.BlackboardMenu.BtnDelete.IsEnabled = false;
            }
        }
        #endregion
    }
}
