/*
 * Runs a full-screen, topmost, nearly transparent drawing overlay with a floating tool menu, and
 * mirrors strokes and erasing that arrive from a pad as JSON. The constructor only styles the
 * window; real setup waits for its Loaded event, which builds the page and shows the menu, whose
 * own Loaded wires every button and restores the saved color, size and line type. Menu handlers
 * keep one template ink object and a current mode, and raise events through EventPool so the page
 * draws with them. DrawInk builds one pad stroke across several calls in a shared field that is
 * cleared when an up point arrives. Closing saves the style to a cache file, sends shutdown
 * commands and closes the window, optionally after uploading a screenshot in the background.
 */
using GalvaTor.Common;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Pen.Standrad;
using GalvaTor.Common.PagePlug;
using GalvaTor.Common.UI.Control;
using GalvaTor.Common.Utils;
using GalvaTor.Common.Utils.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.Utils.Communicate;
using GalvaTor.Common.Shape.WavyLine;
using GalvaTor.Common.Shape.Line;
using GalvaTor.Common.Shape.ImaginaryLine;

namespace GalvaTor.ScreenBrush
{
    /// <summary>
    /// Drives the BrushWindow it is given and a BrushMenu it creates, so one instance serves one
    /// window for its whole lifetime.
    /// </summary>
    internal class BrushModel
    {
        /// <summary>
        /// Built in the window's Loaded handler, so this and the canvas below are null until then.
        /// </summary>
        private Grid _container;
        private Canvas _pageCanvas;
        private readonly BrushWindow _buBrushContainer;

        /// <summary>
        /// Set to true only in DoClose, before the pad commands are sent and the window is closed.
        /// </summary>
        public bool IsClosed { get; private set; }


        private BrushMenu _brushMenu;
        /// <summary>
        /// Template ink whose InkInfo holds the current color and width; it stays null until the
        /// first DoLine call, and DoColor and DoSize write into it without a null check, so DoLine
        /// must run before them.
        /// </summary>
        private IObjectInk _currentObjectInk;
        private IPage _currentPage;
        private ColorType _currentColorType;
        private LineType _currentLineType;
        private SizeType _currentSizeType;
        /// <summary>
        /// Decides whether DoEvent broadcasts anything, and is the mode DrawInk restores after
        /// handling pad data.
        /// </summary>
        private InkMode _currentMode;
        /// <summary>
        /// Fetched once on load; its course_hour_publish_id decides whether saving uploads a
        /// screenshot before closing.
        /// </summary>
        private BroadcastData _broadcastData;



        /// <summary>
        /// Holds a pad stroke that is still in progress: it is created by a chunk carrying a down
        /// point and set back to null by a chunk carrying an up point, by ClearScreen, or by any
        /// error in DrawInk.
        /// </summary>
        private StandradInkImp _padInk;//接收pad的笔迹数据
        /// <summary>
        /// Overlay shown only while an upload runs; it is added to the grid after the page canvas
        /// so it is drawn on top of the page.
        /// </summary>
        private readonly Uploading _uploading = new Uploading
        {
            Visibility = Visibility.Hidden,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
        };

        public BrushModel(BrushWindow buBrushContainer)
        {
            _buBrushContainer = buBrushContainer;
            // Subscribed first because ActualWidth and ActualHeight, which the offsets need, are
            // only meaningful once the window has loaded.
            _buBrushContainer.Loaded += _buBrushContainer_Loaded;

            // WindowStyle must be None before AllowsTransparency is set to true, because WPF
            // rejects a transparent window with any other style.
            _buBrushContainer.WindowStyle = System.Windows.WindowStyle.None;
            _buBrushContainer.WindowState = System.Windows.WindowState.Maximized;
            _buBrushContainer.AllowsTransparency = true;
            // Alpha 1 instead of 0 keeps the overlay visually clear while the layered window still
            // takes mouse and pen input instead of letting clicks fall through.
            _buBrushContainer.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            _buBrushContainer.ShowInTaskbar = false;
            _buBrushContainer.Topmost = true; // 是否最前端显示
        }

        /// <summary>
        /// Half the difference between the loaded window size and the primary screen size; it
        /// shifts the menu position when the maximized window is larger than the screen.
        /// </summary>
        private double OffsetX { get; set; }
        private double OffsetY { get; set; }
        private void _buBrushContainer_Loaded(object sender, RoutedEventArgs e)
        {
            // Example: a window 1940 wide on a 1920-wide primary screen gives OffsetX = (1940 -
            // 1920) / 2 = 10.
            OffsetX = (_buBrushContainer.ActualWidth - System.Windows.SystemParameters.PrimaryScreenWidth) / 2;
            OffsetY = (_buBrushContainer.ActualHeight - System.Windows.SystemParameters.PrimaryScreenHeight) / 2;

            _pageCanvas = new Canvas();

            _container = new Grid();
            // The page is sized to the primary screen and placed in the canvas before StartWork is
            // called, so it is already in the visual tree when it starts.
            _currentPage = CreateDefaultPage();
            _pageCanvas.Children.Add(_currentPage.UIElement);
            _container.Children.Add(_pageCanvas);

            _container.Children.Add(_uploading);

            _buBrushContainer.Content = _container;

            _currentPage.StartWork();



            // Making the overlay window the owner keeps the menu in front of it and closes the
            // menu when the overlay closes.
            _brushMenu = new BrushMenu { Owner = _buBrushContainer };
            // Button wiring and cache loading wait for the menu's Loaded event, because
            // positioning needs the menu's ActualWidth and ActualHeight.
            _brushMenu.Loaded += _brushMenu_Loaded;
            _brushMenu.Show();

            // Must run before any save, since BtnSaveAndClose_OnClick reads the publish id and
            // cache address from this data.
            _broadcastData = HttpHelper.Instance.GetBroadcastData();
            var cmd = HttpHelper.Instance.SendCmd("1", "16", "5", "1");
            BrushLogHelper.Instance.WriteLog(LogLevel.Info, "打开画笔: cmd = " + cmd);

            // Clears the pad's strokes on open so the pad starts out matching the empty page.
            SendCmdClearScreen(); // 发送cmd：16.53.5 清除Pad的笔迹

        }

        /// <summary>
        /// 加载缓存控件
        /// </summary>
        private void LoadCach()
        {
            // A missing cache file, a null result or any exception all fall back to Green, Size1
            // and Standrad; the finally block then applies whichever values were chosen.
            try
            {
                var cach = JsonHelper.DeserializeFromFile<BrushCachEntity>(AppDomain.CurrentDomain.BaseDirectory + "brushcach.ca");
                if (cach == null)
                {
                    _currentColorType = ColorType.Green;
                    _currentSizeType = SizeType.Size1;
                    _currentLineType = LineType.Standrad;

                    return;
                }
                _currentColorType = cach.CurrentColorType;
                _currentSizeType = cach.CurrentSizeType;
                _currentLineType = cach.CurrentLineType;
            }
            catch (Exception ex)
            {
                _currentColorType = ColorType.Green;
                _currentSizeType = SizeType.Size1;
                _currentLineType = LineType.Standrad;
                BrushLogHelper.Instance.WriteLog(LogLevel.Error, "LoadCach: err =" + ex);
            }
            finally
            {
                // Order matters: DoLine creates _currentObjectInk, which DoColor and DoSize then
                // write into. On this first call the ink gets a default color and width 0 until
                // DoColor and DoSize overwrite them, and DoColor raises the events again with the
                // color set. DoSize receives isSelect false, so the size button starts unselected
                // while the line-style button is selected and the mode is Ink.
                DoLine(_currentLineType, true, true);
                DoColor(_currentColorType);
                DoSize(_currentSizeType, false, true);

                _brushMenu.BtnEraser.UnSelectImgPath = "/GalvaTor;component/Brush/Res/eraser.png";
                _brushMenu.BtnEraser.SelectImgPath = "/GalvaTor;component/Brush/Res/eraser_select.png";
            }
        }



        /// <summary>
        /// 保存笔迹样式
        /// </summary>
        private void SaveCach()
        {
            try
            {
                // Writes the three enum values to brushcach.ca in the application base directory,
                // the same path LoadCach reads; a failed write is only logged, so closing
                // continues.
                JsonHelper.SerializerToFile(new BrushCachEntity
                {
                    CurrentColorType = _currentColorType,
                    CurrentLineType = _currentLineType,
                    CurrentSizeType = _currentSizeType,

                }, AppDomain.CurrentDomain.BaseDirectory, "brushcach.ca");
            }
            catch (Exception ex)
            {
                BrushLogHelper.Instance.WriteLog(LogLevel.Error, "SaveCach: err =" + ex);
            }
        }

        /// <summary>
        /// 创建默认页
        /// </summary>
        private IPage CreateDefaultPage()
        {
            IPage page = new StandardPageImp();
            // Pages created here are not selectable, and their size matches the primary screen,
            // which is also the basis for OffsetX and OffsetY.
            page.CanSelected = false;
            page.PageInfo.Width = SystemParameters.PrimaryScreenWidth;
            page.PageInfo.Height = SystemParameters.PrimaryScreenHeight;
            // This token is repeated in every InkModeChangeEventArgs and InkChangeEventArgs this
            // class raises, so any change has to be made in all of those places together.
            page.PageInfo.AppToken = "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1";
            return page;
        }

        /// <summary>
        /// Broadcasts the template ink only while drawing: with no ink yet, or in any mode other
        /// than Ink, nothing is raised. The mode event goes first and the ink event second, so
        /// receivers switch to Ink before getting the new style.
        /// </summary>
        private void DoEvent(object sender)
        {
            if (_currentObjectInk == null || _currentMode != InkMode.Ink)
                return;

            EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, sender,
                               new InkModeChangeEventArgs(InkMode.Ink, "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1") { IsSynData = true });
            EventPool.Instance.DoEvent(InkChangeEventArgs.EVENT_ID, sender, new InkChangeEventArgs(_currentObjectInk, "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1"));
        }

        /// <summary>
        /// Clears all three tool buttons and then selects only the requested one, so at most one
        /// tool looks active at a time.
        /// </summary>
        private void DoSelect(SelectType selectType)
        {
            _brushMenu.BtnBrushSize.UnSelect();
            _brushMenu.BtnLineStyle.UnSelect();
            _brushMenu.BtnEraser.UnSelect();
            switch (selectType)
            {
                case SelectType.BrushSize:
                    _brushMenu.BtnBrushSize.Select();
                    break;
                case SelectType.LineStyle:
                    _brushMenu.BtnLineStyle.Select();
                    break;
                case SelectType.Eraser:
                    _brushMenu.BtnEraser.Select();
                    break;
            }
        }

        /// <summary>
        /// 转化颜色
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string GetRgb(string data)
        {
            // Replaces six exact input strings with the same numbers DoColor passes to GetColor,
            // so a pad color matching one of them lands on one of the menu colors; any other
            // string passes through unchanged and must still parse as an int in DrawInk.
            switch (data)
            {
                case "4278190080":
                    data = 0.ToString();
                    break;
                case "4279605272":
                    data = 39424.ToString();
                    break;
                case "4280335352":
                    data = 47867.ToString();
                    break;
                case "4294966584":
                    data = 16776960.ToString();
                    break;
                case "4294643227":
                    data = 16646400.ToString();
                    break;
                case "4291373050":
                    data = 13304318.ToString();
                    break;
                default:
                    break;
            }

            return data;
        }

        /// <summary>
        /// 接收pad的笔迹数据并显示
        /// </summary>
        /// <param name="data"></param>
        public void DrawInk(JToken data)
        {
            try
            {
                // app_data is read as text and parsed again, which works whether it arrives as a
                // nested object or as an embedded JSON string; down, move and up are each optional
                // and become null when absent.
                var appData = JsonConvert.DeserializeObject<JObject>(data["app_data"].ToString());
                var down = appData["down"]?.ToString();
                var move = appData["move"]?.ToString();
                var up = appData["up"]?.ToString();

                // Style "0" draws, style "1" erases, and any other style only triggers the mode
                // reset in the finally block.
                var style = data["style"]?.ToString();
                if (style == "0")
                {
                    // Collects the points from this call only; they are later appended to the
                    // stroke in progress or become the start of a new one.
                    StylusPointCollection stylusPointC = new StylusPointCollection();

                    // Only the first chunk of a stroke, the one carrying a down point, creates the
                    // ink and reads its color and width from rgb and strokeWidth.
                    if (_padInk == null) // 记录笔迹 _padInk
                    {
                        if (!string.IsNullOrEmpty(down))
                        {
                            String[] arr = down.Split(',');
                            // Pad coordinates are divided by the DPI scale. Example: down
                            // "300,150" with ScalXX and ScalYY both 1.5 gives the point (200,
                            // 100).
                            var startPointX = double.Parse(arr[0]) / DpiHelper.ScalXX;
                            var startPointY = double.Parse(arr[1]) / DpiHelper.ScalYY;

                            stylusPointC.Add(new StylusPoint(startPointX, startPointY));
                            _padInk = new StandradInkImp();
                            // rgb goes through GetRgb and is parsed as an int for
                            // System.Drawing.Color.FromArgb; only R, G and B are copied, so the
                            // stroke is always opaque whatever the alpha byte was.
                            var rgb = JsonConvert.DeserializeObject<int>(GetRgb(data["rgb"].ToString()));//读取cmd:16.53.5里面的颜色和宽度
                            var color = System.Drawing.Color.FromArgb(rgb);

                            _padInk.InkInfo.BoderColor = System.Windows.Media.Color.FromRgb(color.R, color.G, color.B);
                            _padInk.InkInfo.StrokeWidth = JsonConvert.DeserializeObject<double>(data["strokeWidth"].ToString());
                        }
                    }
                    if (!string.IsNullOrEmpty(move))
                    {
                        // move holds several "x,y" pairs separated by semicolons. Example:
                        // "30,60;45,90" with both scales 1.5 adds (20, 40) and then (30, 60).
                        String[] marr = move.Split(';');

                        foreach (var item in marr)
                        {
                            String[] moveArr = item.Split(',');

                            var moveX = double.Parse(moveArr[0]) / DpiHelper.ScalXX;
                            var moveY = double.Parse(moveArr[1]) / DpiHelper.ScalYY;
                            stylusPointC.Add(new StylusPoint(moveX, moveY));
                        }
                    }
                    if (!string.IsNullOrEmpty(up))
                    {
                        String[] uArr = up.Split(',');
                        var upx = double.Parse(uArr[0]) / DpiHelper.ScalXX;
                        var upy = double.Parse(uArr[1]) / DpiHelper.ScalYY;
                        stylusPointC.Add(new StylusPoint(upx, upy));
                    }

                    // Switches the page to Ink mode before the stroke is added; the finally block
                    // switches back to _currentMode afterwards.
                    EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this,
                               new InkModeChangeEventArgs(InkMode.Ink, "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1") { IsSynData = true });

                    // A stroke that already has points grows in place and is redrawn; a stroke
                    // with no points yet takes this call's collection and is added to the page
                    // once, so later chunks only append.
                    if (_padInk.InkInfo.StylusPointCollection != null)
                    {
                        _padInk.InkInfo.StylusPointCollection.Add(stylusPointC);
                        _padInk.StrokeVisual.ReDraw();
                    }
                    else
                    {
                        _padInk.InkInfo.StylusPointCollection = stylusPointC;
                        _currentPage.Add(_padInk, false, true);
                    }
                    // An up point ends the stroke, so the next down starts a new ink object.
                    if (!string.IsNullOrEmpty(up))
                    {
                        _padInk = null;
                    }
                }
                else if (style == "1")
                {
                    // Erasing puts the page in point-erase mode and forwards each down, move and
                    // up point to the InkPanel, which requires the page's UIElement to be an
                    // InkPanel.
                    EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this,
                               new InkModeChangeEventArgs(InkMode.EraserPoint, "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1") { IsSynData = true });
                    if (!string.IsNullOrEmpty(down))
                    {
                        String[] arr = down.Split(',');
                        var startPointX = double.Parse(arr[0]) / DpiHelper.ScalXX;
                        var startPointY = double.Parse(arr[1]) / DpiHelper.ScalYY;

                        ((GalvaTor.Common.PagePlug.InkPanel.InkPanel)_currentPage.UIElement).DoEraserDown(new Point(startPointX, startPointY));
                    }
                    if (!string.IsNullOrEmpty(move))
                    {
                        String[] marr = move.Split(';');

                        foreach (var item in marr)
                        {
                            String[] moveArr = item.Split(',');
                            var moveX = double.Parse(moveArr[0]) / DpiHelper.ScalXX;
                            var moveY = double.Parse(moveArr[1]) / DpiHelper.ScalYY;
                            ((GalvaTor.Common.PagePlug.InkPanel.InkPanel)_currentPage.UIElement).DoEraserMove(new Point(moveX, moveY));
                        }
                    }
                    if (!string.IsNullOrEmpty(up))
                    {
                        String[] uArr = up.Split(',');
                        var upx = double.Parse(uArr[0]) / DpiHelper.ScalXX;
                        var upy = double.Parse(uArr[1]) / DpiHelper.ScalYY;

                        ((GalvaTor.Common.PagePlug.InkPanel.InkPanel)_currentPage.UIElement).DoEraserUp(new Point(upx, upy));
                    }
                }
            }
            catch (Exception ex)
            {
                // Dropping the stroke in progress means a failed chunk cannot corrupt the next
                // stroke; the next one must begin with a down point.
                _padInk = null;
                BrushLogHelper.Instance.WriteLog(LogLevel.Error, "接收Pad消息处理 DrawInk: err =" + ex);
            }
            finally
            {
                // Runs after success and after failure, so the page always returns to the mode
                // chosen from the menu.
                EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this,
                               new InkModeChangeEventArgs(_currentMode, "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1") { IsSynData = true });
            }
        }

        /// <summary>
        /// 清屏
        /// </summary>
        public void ClearScreen()
        {
            // Clears only the local page and the pad stroke in progress; unlike the clear-screen
            // button, it sends nothing to the pad.
            _currentPage?.Clear();
            _padInk = null;
        }

        /// <summary>
        /// 保存并关闭
        /// </summary>
        public void SaveAndClose()
        {
            // Passes nulls because neither click handler reads its sender or event arguments.
            BtnSaveAndClose_OnClick(null, null);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            BtnClose_OnClick(null, null);
        }

        private void _brushMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // Anchors the menu to the bottom right of the work area, 60 units in from the right
            // edge. Example: work area right edge 1920, menu 400 wide, OffsetX 0 gives Left = 1920
            // - 400 - 60 = 1460.
            _brushMenu.Left = SystemParameters.WorkArea.BottomRight.X - _brushMenu.ActualWidth - 60 + OffsetX;
            _brushMenu.Top = SystemParameters.WorkArea.BottomRight.Y - _brushMenu.ActualHeight + OffsetY;
            _brushMenu.BtnLineStyle.Click += BtnLineStyle_OnClick;
            _brushMenu.BtnBrushSize.Click += BtnBrushSize_OnClick;
            _brushMenu.BtnBrushColor.Click += BtnBrushColor_OnClick;
            _brushMenu.BtnEraser.Click += BtnEraser_OnClick;
            _brushMenu.BtnClearScreen.Click += BtnClearScreen_OnClick;
            _brushMenu.BtnSaveAndClose.Click += BtnSaveAndClose_OnClick;
            _brushMenu.BtnClose.Click += BtnClose_OnClick;

            _brushMenu.BtnStandrad.Click += BtnStandrad_Click;
            _brushMenu.BtnLine.Click += BtnLine_Click;
            _brushMenu.BtnImaginaryLine.Click += BtnImaginaryLine_Click;
            _brushMenu.BtnWavyLine.Click += BtnWavyLine_Click;

            _brushMenu.BtnSize1.Click += BtnSize1_Click;
            _brushMenu.BtnSize2.Click += BtnSize2_Click;
            _brushMenu.BtnSize3.Click += BtnSize3_Click;

            _brushMenu.BtnPurple.Click += BtnPurple_Click;
            _brushMenu.BtnGreen.Click += BtnGreen_Click;
            _brushMenu.BtnBlue.Click += BtnBlue_Click;
            _brushMenu.BtnYellow.Click += BtnYellow_Click;
            _brushMenu.BtnRed.Click += BtnRed_Click;
            _brushMenu.BtnBlack.Click += BtnBlack_Click;

            _brushMenu.BtnEraserRegion.Click += BtnEraserRegion_Click;
            _brushMenu.BtnEraserRetangle.Click += BtnEraserRetangle_Click;
            _brushMenu.BtnSquare.Click += BtnSquare_Click;

            // Runs last, after every handler is wired, because LoadCach changes selection state on
            // the menu buttons.
            LoadCach();
        }

        private void BtnSquare_Click(object sender, RoutedEventArgs e)
        {
            DoEraser(EraserType.Square);
        }

        private void BtnEraserRetangle_Click(object sender, RoutedEventArgs e)
        {
            DoEraser(EraserType.Retangle);
        }

        private void BtnEraserRegion_Click(object sender, RoutedEventArgs e)
        {
            DoEraser(EraserType.Region);
        }

        private void DoEraser(EraserType type)
        {
            switch (type)
            {
                case EraserType.Retangle:
                    break;
                case EraserType.Region:
                    break;
                case EraserType.Square:
                    break;
            }

            // Closes the eraser popup and uses an event to switch the page to point erasing;
            // _currentMode itself is set by the caller.
            _brushMenu.PopupEraser.IsOpen = false;

            EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this,
                               new InkModeChangeEventArgs(InkMode.EraserPoint, "199FF2B2-F6D7-4F84-96EB-2B3EBC3C14B1") { IsSynData = true });
        }

        private void BtnPurple_Click(object sender, RoutedEventArgs e)
        {
            _brushMenu.BtnPurple.IsSelected = true;
            DoColor(ColorType.Purple);
        }
        private void BtnBlack_Click(object sender, RoutedEventArgs e)
        {
            DoColor(ColorType.Black);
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
        /// Clears all six color buttons, then sets the template ink color, the selected button and
        /// the color button image for the chosen type. Because DoEvent only broadcasts in Ink mode,
        /// picking a color while erasing updates the template silently, and the change reaches the
        /// page the next time DoEvent runs.
        /// </summary>
        private void DoColor(ColorType type)
        {
            _brushMenu.BtnPurple.IsSelected = false;
            _brushMenu.BtnBlack.IsSelected = false;
            _brushMenu.BtnRed.IsSelected = false;
            _brushMenu.BtnYellow.IsSelected = false;
            _brushMenu.BtnBlue.IsSelected = false;
            _brushMenu.BtnGreen.IsSelected = false;

            switch (type)
            {
                case ColorType.Purple:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(13304318);
                    _brushMenu.BtnPurple.IsSelected = true;
                    _brushMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Brush/Res/purple.png";
                    break;
                case ColorType.Black:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(0);
                    _brushMenu.BtnBlack.IsSelected = true;
                    _brushMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Brush/Res/black.png";
                    break;
                case ColorType.Red:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(16646400);
                    _brushMenu.BtnRed.IsSelected = true;
                    _brushMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Brush/Res/red.png";
                    break;
                case ColorType.Yellow:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(16776960);
                    _brushMenu.BtnYellow.IsSelected = true;
                    _brushMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Brush/Res/yellow.png";
                    break;
                case ColorType.Blue:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(47867);
                    _brushMenu.BtnBlue.IsSelected = true;
                    _brushMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Brush/Res/blue.png";
                    break;
                case ColorType.Green:
                    _currentObjectInk.InkInfo.BoderColor = GetColor(39424);
                    _brushMenu.BtnGreen.IsSelected = true;
                    _brushMenu.BtnBrushColor.SelectedImage = "/GalvaTor;component/Brush/Res/green.png";
                    break;
            }

            _brushMenu.PopupBrushColor.IsOpen = false;

            _currentColorType = type;

            DoEvent(this);
        }

        /// <summary>
        /// Only R, G and B are used, so the result is opaque even when the int's top byte is zero,
        /// which would give alpha 0 if the alpha were copied.
        /// </summary>
        public System.Windows.Media.Color GetColor(int colorInt)
        {
            var color = System.Drawing.Color.FromArgb(colorInt);
            return System.Windows.Media.Color.FromRgb(color.R, color.G, color.B);
        }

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
        /// Sets the template width to 2, 8 or 18 and updates the size button images. hidePopup
        /// closes the size popup, and isSelect true also switches the mode to Ink and broadcasts;
        /// with isSelect false the size button is unselected and nothing is raised.
        /// </summary>
        private void DoSize(SizeType type, bool isSelect, bool hidePopup = true)
        {
            _brushMenu.BtnSize1.IsSelected = false;
            _brushMenu.BtnSize2.IsSelected = false;
            _brushMenu.BtnSize3.IsSelected = false;


            switch (type)
            {
                case SizeType.Size1:
                    _currentObjectInk.InkInfo.StrokeWidth = 2;
                    _brushMenu.BtnSize1.IsSelected = true;
                    _brushMenu.BtnBrushSize.UnSelectImgPath = "/GalvaTor;component/Brush/Res/size1.png";
                    _brushMenu.BtnBrushSize.SelectImgPath = "/GalvaTor;component/Brush/Res/size1_select.png";
                    break;
                case SizeType.Size2:
                    _currentObjectInk.InkInfo.StrokeWidth = 8;
                    _brushMenu.BtnSize2.IsSelected = true;
                    _brushMenu.BtnBrushSize.UnSelectImgPath = "/GalvaTor;component/Brush/Res/size2.png";
                    _brushMenu.BtnBrushSize.SelectImgPath = "/GalvaTor;component/Brush/Res/size2_select.png";
                    break;
                case SizeType.Size3:
                    _currentObjectInk.InkInfo.StrokeWidth = 18;
                    _brushMenu.BtnSize3.IsSelected = true;
                    _brushMenu.BtnBrushSize.UnSelectImgPath = "/GalvaTor;component/Brush/Res/size3.png";
                    _brushMenu.BtnBrushSize.SelectImgPath = "/GalvaTor;component/Brush/Res/size3_select.png";
                    break;
            }

            if (hidePopup)
            {
                _brushMenu.PopupBrushSize.IsOpen = false;
            }

            if (isSelect)
            {
                _currentMode = InkMode.Ink;

                _brushMenu.BtnBrushSize.Select();

                DoEvent(this);
            }
            else
            {
                _brushMenu.BtnBrushSize.UnSelect();
            }

            // Stored after the UI update so SaveCach and BtnBrushSize_OnClick see the size that
            // was last applied.
            _currentSizeType = type;
        }

        private void BtnWavyLine_Click(object sender, RoutedEventArgs e)
        {
            DoLine(LineType.WavyLine, true, true);
        }

        private void BtnImaginaryLine_Click(object sender, RoutedEventArgs e)
        {
            DoLine(LineType.ImaginaryLine, true, true);
        }

        private void BtnLine_Click(object sender, RoutedEventArgs e)
        {
            DoLine(LineType.Line, true, true);
        }

        private void BtnStandrad_Click(object sender, RoutedEventArgs e)
        {
            DoLine(LineType.Standrad, true, true);
        }

        /// <summary>
        /// Every call creates a new ink object of the chosen type, so switching line type swaps
        /// implementations; the previous color and width are read first and copied onto the new
        /// object, which keeps the style across switches.
        /// </summary>
        private void DoLine(LineType type, bool isSelect, bool hidePopup = true)
        {
            _brushMenu.BtnStandrad.IsSelected = false;
            _brushMenu.BtnImaginaryLine.IsSelected = false;
            _brushMenu.BtnWavyLine.IsSelected = false;
            _brushMenu.BtnLine.IsSelected = false;

            Color boderColor = new Color();
            double strokeWidth = 0;
            if (_currentObjectInk != null)
            {
                boderColor = _currentObjectInk.InkInfo.BoderColor;
                strokeWidth = _currentObjectInk.InkInfo.StrokeWidth;
            }


            switch (type)
            {
                case LineType.Standrad:
                    _currentObjectInk = new StandradInkImp();
                    _brushMenu.BtnStandrad.IsSelected = true;
                    _brushMenu.BtnLineStyle.UnSelectImgPath = "/GalvaTor;component/Brush/Res/curve.png";
                    _brushMenu.BtnLineStyle.SelectImgPath = "/GalvaTor;component/Brush/Res/curve_select.png";
                    break;
                case LineType.WavyLine:
                    _currentObjectInk = new WavyLineInkImp();
                    _brushMenu.BtnWavyLine.IsSelected = true;
                    _brushMenu.BtnLineStyle.UnSelectImgPath = "/GalvaTor;component/Brush/Res/wavyline.png";
                    _brushMenu.BtnLineStyle.SelectImgPath = "/GalvaTor;component/Brush/Res/wavyline_select.png";
                    break;
                case LineType.ImaginaryLine:
                    _currentObjectInk = new ImaginaryLineInkImp();
                    _brushMenu.BtnImaginaryLine.IsSelected = true;
                    _brushMenu.BtnLineStyle.UnSelectImgPath = "/GalvaTor;component/Brush/Res/imaginaryline.png";
                    _brushMenu.BtnLineStyle.SelectImgPath = "/GalvaTor;component/Brush/Res/imaginaryline_select.png";
                    break;
                case LineType.Line:
                    _currentObjectInk = new LineInkImp();
                    _brushMenu.BtnLine.IsSelected = true;
                    _brushMenu.BtnLineStyle.UnSelectImgPath = "/GalvaTor;component/Brush/Res/line.png";
                    _brushMenu.BtnLineStyle.SelectImgPath = "/GalvaTor;component/Brush/Res/line_select.png";
                    break;
            }

            // The new object would only be null if type matched no case, which leaves
            // _currentObjectInk null.
            if (_currentObjectInk != null)
            {
                _currentObjectInk.InkInfo.StrokeWidth = strokeWidth;
                _currentObjectInk.InkInfo.BoderColor = boderColor;
            }

            if (hidePopup)
            {
                _brushMenu.PopupLineStyle.IsOpen = false;
            }

            if (isSelect)
            {
                _currentMode = InkMode.Ink;

                _brushMenu.BtnLineStyle.Select();

                DoEvent(this);
            }
            else
            {
                _brushMenu.BtnLineStyle.UnSelect();
            }

            _currentLineType = type;

        }

        private void BtnLineStyle_OnClick(object sender, RoutedEventArgs e)
        {

            // The popup is opened first and DoLine is called with hidePopup false, so reapplying
            // the current line type keeps the popup open while the mode goes back to Ink.
            _brushMenu.PopupLineStyle.IsOpen = true;

            DoSelect(SelectType.LineStyle);
            DoLine(_currentLineType, true, false);
        }

        private void BtnBrushSize_OnClick(object sender, RoutedEventArgs e)
        {
            _brushMenu.PopupBrushSize.IsOpen = true;
            DoSelect(SelectType.BrushSize);

            // Same pattern as the line-style button: the popup stays open, the current size is
            // reapplied and the mode returns to Ink.
            DoSize(_currentSizeType, true, false);
        }

        private void BtnBrushColor_OnClick(object sender, RoutedEventArgs e)
        {
            // Only opens the color popup; the active tool and mode stay as they are until a color
            // is picked.
            _brushMenu.PopupBrushColor.IsOpen = true;
        }

        private void BtnEraser_OnClick(object sender, RoutedEventArgs e)
        {
            // The mode is set before DoEraser, so later DoEvent calls stop broadcasting ink until
            // a line or size choice returns the mode to Ink.
            _currentMode = InkMode.EraserPoint;
            DoEraser(EraserType.Retangle);
            DoSelect(SelectType.Eraser);
        }

        private void BtnClearScreen_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears the local page, tells the pad to clear, and then reselects the line tool
            // through DoLine, which also creates a fresh template ink and restores Ink mode.
            _currentPage?.Clear();

            SendCmdClearScreen(); // 发送cmd：16.53.5 清除Pad的笔迹

            DoSelect(SelectType.LineStyle);

            DoLine(_currentLineType, true, true);
        }

        /// <summary>
        /// 向pad发送清除笔迹指令
        /// </summary>
        private void SendCmdClearScreen()
        {
            // A pre-built content fragment for the 16.53.5 common command; DoClose sends the same
            // shape with a different type value.
            const string content = "\"content\":[{\"type\":1,\"style\":0,\"strokeWidth\":2,\"app_data\":{},\"rgb\":0}]";//清除笔迹

            HttpHelper.Instance.SendCommonCmd("16", "53", "5", content);  // 16.53.5 通用指令
        }

        /// <summary>
        /// 保存并关闭
        /// </summary>
        private void BtnSaveAndClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Only when a publish id is present does this capture, upload and then close; without
            // one, the handler returns without closing the window.
            if (!string.IsNullOrEmpty(_broadcastData?.course_hour_publish_id))
            {
                // The screen is captured on the UI thread before the uploading overlay becomes
                // visible, so the capture comes before the overlay appears.
                var bitmap = HttpHelper.GetCaptureScreenBitmap();
                _uploading.Visibility = Visibility.Visible;
                var worker = new BackgroundWorker();
                // BackgroundWorker started from the UI thread raises this handler back on the UI
                // thread once DoWork ends, whether it succeeded or not, so hiding the overlay and
                // closing is safe here.
                worker.RunWorkerCompleted += (o, ea) =>
                {
                    _uploading.Visibility = Visibility.Hidden;
                    DoClose();
                    worker.Dispose();
                };
                worker.DoWork += (o, ea) =>
                {
                    // Errors are logged rather than rethrown, so the window still closes when
                    // encoding or upload fails.
                    try
                    {
                        var strBase64 = HttpHelper.ToBase64String(bitmap, ImageFormat.Png);
                        // The upload page number is fetched first and then passed to the upload
                        // for the same cache address and publish id.
                        var uploadPageNo = HttpHelper.Instance.GetUploadPageNo(_broadcastData.cache_addr, _broadcastData.course_hour_publish_id);
                        //上传图片到黑板

                        Tuple<bool, string> inf = HttpHelper.Instance.UpLoadImagToBlackboard(_broadcastData.cache_addr, strBase64, _broadcastData.course_hour_publish_id, uploadPageNo);

                        BrushLogHelper.Instance.WriteLog(LogLevel.Info, "UpLoadImagToBlackboard: Info =" + inf.Item2);
                    }
                    catch (Exception exception)
                    {
                        BrushLogHelper.Instance.WriteLog(LogLevel.Error, "BtnSaveAndClose_OnClick: err =" + exception);
                    }
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            DoClose();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void DoClose()
        {
            // The page stops before anything else, so no more drawing happens while the cache is
            // saved and the shutdown commands go out.
            _currentPage?.StopWork();

            SaveCach();
            IsClosed = true;
            // Same content shape as SendCmdClearScreen with type 11, sent through the same 16.53.5
            // common command.
            const string content = "\"content\":[{\"type\":11,\"style\":0,\"strokeWidth\":2,\"app_data\":{},\"rgb\":0}]";
            var cmd = HttpHelper.Instance.SendCommonCmd("16", "53", "5", content);
            BrushLogHelper.Instance.WriteLog(LogLevel.Info, "向pad发送关闭画笔: cmd = " + cmd);

            cmd = HttpHelper.Instance.SendCmd("1", "14", "5", "1");
            BrushLogHelper.Instance.WriteLog(LogLevel.Info, "关闭画笔: cmd = " + cmd);

            cmd = HttpHelper.Instance.SendCmd("4", "14", "5", "1");
            BrushLogHelper.Instance.WriteLog(LogLevel.Info, "关闭画笔: cmd = " + cmd);

            // Closing the overlay window also closes the menu, which it owns.
            _buBrushContainer?.Close();
        }

        /// <summary>
        /// Serialized shape of brushcach.ca; SaveCach writes it and LoadCach reads it.
        /// </summary>
        internal class BrushCachEntity
        {
            public ColorType CurrentColorType { get; set; }

            public LineType CurrentLineType { get; set; }

            public SizeType CurrentSizeType { get; set; }
        }

        private enum SelectType
        {
            BrushSize,
            LineStyle,
            Eraser
        }

        /// <summary>
        /// Saved in the cache file, so renaming or reordering these members can change how an
        /// existing cache file loads; LineType and SizeType are saved the same way.
        /// </summary>
        public enum ColorType
        {
            Purple,
            Black,
            Red,
            Yellow,
            Blue,
            Green
        }

        public enum LineType
        {
            Standrad,
            WavyLine,
            ImaginaryLine,
            Line
        }

        public enum SizeType
        {
            Size1,
            Size2,
            Size3
        }

        private enum EraserType
        {
            Retangle,
            Region,
            Square
        }

    }
}
