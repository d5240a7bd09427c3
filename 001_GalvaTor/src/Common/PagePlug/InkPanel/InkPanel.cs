/*
 * Hosts a page's object visuals, minimized thumbnails, adorners and live ink rendering in one WPF
 * element. It paints a background bound to the page data and turns stylus or mouse input into
 * inking, selecting and dragging, or erasing. The stylus and mouse handlers both feed
 * DoDeviceDown, DoDeviceMove and DoDeviceUp, which collect points in StylusPoints and branch on
 * the ink mode last received from EventPool. Mode and ink events are registered at construction
 * and accepted only when their AppToken matches the page's. Start must run before hotkeys,
 * bindings and the stylus plug-in take effect, and Stop undoes them. The layer methods rewrite
 * ZIndex values, push one ChangeObjectLayerCommand and re-sort the page.
 */
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Utils;
using GalvaTor.Common.PagePlug.Log;
using GalvaTor.Common.UI.CustomThumb;
using GalvaTor.Common.Utils.Communicate;
using GalvaTor.Common.Utils.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.PagePlug.InkPanel
{
    /// <summary>
    /// Derives from FrameworkElement rather than Panel, so it owns its children through
    /// VisualCollections and must supply child count, child lookup, measure and arrange itself.
    /// </summary>
    internal class InkPanel : FrameworkElement
    {
        #region Fields
        /// <summary>
        /// AffectsRender makes a new brush re-run OnRender. SubPropertiesDoNotAffectRender means
        /// changes inside the same brush instance do not invalidate rendering through this
        /// property. The null default draws no background rectangle.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof(Brush), typeof(InkPanel),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));


        /// <summary>
        /// Guards Bind so bindings are created only on the first Start; Start clears it after that
        /// call.
        /// </summary>
        private bool m_IsFirstWork = true;
        /// <summary>
        /// 工作状态
        /// </summary>
        private bool m_IsWorking = false;

        /// <summary>
        /// Receives hit-testing calls in all three eraser modes. It sits in m_AdornerVisuals after
        /// ControllerAdorner but, unlike it, is not added as a logical child.
        /// </summary>
        private EraserAdorner m_EraserAdorner;

        /// <summary>
        /// Holds ControllerAdorner then m_EraserAdorner, in that order, so both draw above object
        /// visuals and thumbnails.
        /// </summary>
        private VisualCollection m_AdornerVisuals;
        internal ControllerAdorner ControllerAdorner { get; private set; }

        /// <summary>
        /// Holds the current ink's DynamicRenderer.RootVisual only while an Ink-mode stroke is in
        /// progress. It is last in child order, so live strokes draw over everything, and the
        /// measure and arrange overrides skip it.
        /// </summary>
        private VisualCollection m_DynamicRendererVisual;
        #endregion

        #region Property

        /// <summary>
        /// Supplies PageInfo for DataContext and AppToken filtering, and ObjectList for arranged
        /// positions and layer order.
        /// </summary>
        internal StandardPageImp CurrentPage { get; private set; }

        /// <summary>
        /// Minimized thumbnails. ArrangeOverride treats every element here as a CustomImgThumb.
        /// </summary>
        internal VisualCollection MinimiziVisual { get; private set; }

        /// <summary>
        /// Page object visuals in child order, so a later entry draws above an earlier one. Changed
        /// only through AddObjectVisual, InsertObjectVisual and RemoveObjectVisual.
        /// </summary>
        internal VisualCollection ObjectVisuals { get; private set; }

        /// <summary>
        /// Points of the gesture in progress. It is non-null from a down to the matching up, and
        /// the move and up handlers treat null as "no gesture" and ignore the input.
        /// </summary>
        internal StylusPointCollection StylusPoints { get; private set; }

        /// <summary>
        /// Last accepted mode change. Until one arrives, DoDeviceDown, DoDeviceMove and DoDeviceUp
        /// return at once.
        /// </summary>
        internal InkModeChangeEventArgs InkModeChangeArgs { get; private set; }

        /// <summary>
        /// Last accepted ink change. Its ObjectInk provides the DynamicRenderer plug-in and the
        /// template that DrawStroke clones for each finished stroke.
        /// </summary>
        internal InkChangeEventArgs InkChangeArgs { get; private set; }

        #endregion


        #region Constructor

        /// <summary>
        /// Mode and ink events are registered here rather than in Start, so the panel already knows
        /// the mode and ink when it is first started. Hotkeys are registered only while working.
        /// </summary>
        public InkPanel(StandardPageImp page)
        {
            _dataSwitchingCenter = new DataSwitchingCenter();
            CurrentPage = page;

            // All four collections take this element as visual parent and must exist before WPF
            // queries VisualChildrenCount.
            ObjectVisuals = new VisualCollection(this);
            MinimiziVisual = new VisualCollection(this);

            m_AdornerVisuals = new VisualCollection(this);

            // Added first, so it is the first adorner child, and also made a logical child so it
            // joins the logical tree under this panel.
            ControllerAdorner = new ControllerAdorner(this);
            m_AdornerVisuals.Add(ControllerAdorner);
            AddLogicalChild(ControllerAdorner);

            m_EraserAdorner = new EraserAdorner(this);
            m_AdornerVisuals.Add(m_EraserAdorner);

            m_DynamicRendererVisual = new VisualCollection(this);

            EventPool.Instance.RegisterEvent(InkModeChangeEventArgs.EVENT_ID, InkModeChangeEvent);
            EventPool.Instance.RegisterEvent(InkChangeEventArgs.EVENT_ID, InkChangeEvent);
        }

        /// <summary>
        /// With PageInfo as DataContext, the paths BackgroundData, Width and Height resolve against
        /// it. Start calls this once.
        /// </summary>
        private void Bind()
        {
            this.DataContext = CurrentPage.PageInfo;

            #region 绑定属性

            // One-way through BackgroundConverter. A new converted brush triggers a repaint
            // because BackgroundProperty affects render.
            SetBinding(BackgroundProperty, new Binding("BackgroundData")
            {
                Mode = BindingMode.OneWay,
                Converter = new Common.PagePlug.Utils.BackgroundConverter()
            });

            // Two-way, so a size set on the panel is written back into PageInfo.Width, and
            // likewise for Height below.
            SetBinding(WidthProperty, new Binding("Width")
            {
                Mode = BindingMode.TwoWay
            });

            SetBinding(HeightProperty, new Binding("Height")
            {
                Mode = BindingMode.TwoWay
            });
            #endregion
        }

        #endregion

        #region Function

        #region Dependency Properties

        /// <summary>
        /// CLR wrapper over BackgroundProperty, read by OnRender.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        #endregion

        #region Overridden GetXXXHandler Methods

        /// <summary>
        /// Paints only the background over the full RenderSize; children render themselves above
        /// it. WPF hit-tests drawn content, so empty areas of the panel catch input only where this
        /// rectangle or a child is drawn.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush background = Background;
            if (background != null)
            {
                Size size = this.RenderSize;
                drawingContext.DrawRectangle(background, null, new Rect(0.0, 0.0, size.Width, size.Height));
            }
        }

        /// <summary>
        /// 负责路由视觉对象
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                // Child order is objects, thumbnails, adorners, then dynamic renderer visuals, and
                // GetVisualChild must split indexes in the same order.
                return ObjectVisuals.Count + MinimiziVisual.Count + m_AdornerVisuals.Count + m_DynamicRendererVisual.Count;
            }
        }
        
        /// <summary>
        /// 负责获取视觉对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            // Subtracts earlier collection sizes to find the local index. Example: with 3 objects,
            // 1 thumbnail, 2 adorners and 1 renderer visual, index 5 gives 5 - 3 - 1 = 1, which is
            // m_EraserAdorner, and index 6 gives the renderer root.
            if (index < ObjectVisuals.Count)
            {
                return ObjectVisuals[index];
            }
            else if (index < ObjectVisuals.Count + MinimiziVisual.Count)
            {
                return MinimiziVisual[index - ObjectVisuals.Count];
            }
            else if (index < ObjectVisuals.Count + MinimiziVisual.Count + m_AdornerVisuals.Count)
            {
                return m_AdornerVisuals[index - ObjectVisuals.Count - MinimiziVisual.Count];
            }
            else
            {
                return m_DynamicRendererVisual[index - ObjectVisuals.Count - MinimiziVisual.Count - m_AdornerVisuals.Count];
            }
        }

        /// <summary>
        /// 负责布局
        /// </summary>
        /// <param name="arrangeSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            //笔迹布局
            foreach (Visual tmpVisual in ObjectVisuals)
            {
                if (tmpVisual != null && tmpVisual is UIElement)
                {
                    UIElement element = tmpVisual as UIElement;
                    // Looks up the page object owning this visual and places it at its Draggable
                    // Left and Top. A visual with no owning object is placed at the origin. Each
                    // lookup scans ObjectList.
                    IObject obj = CurrentPage.ObjectList.Find(p => p.Visual.Equals(tmpVisual));
                    if (obj == null)
                    {
                        element.Arrange(new Rect(new Point(0, 0), element.DesiredSize));
                    }
                    else
                    {
                        element.Arrange(new Rect(new Point(obj.Draggable.Left, obj.Draggable.Top), element.DesiredSize));
                    }
                }
            }

            //缩放小窗布局
            int left = 30;
            // Thumbnails without their own position stack downward from (30, 50) with a gap of 30
            // and wrap to a new column when the next one would pass the panel's Height.
            int top = 50;
            int sub = 30;
            foreach (Visual tmpVisual in MinimiziVisual)
            {
                if (tmpVisual != null && tmpVisual is UIElement)
                {
                    UIElement element = tmpVisual as UIElement;
                    CustomImgThumb tmpThumb = element as CustomImgThumb;
                    // A thumbnail keeps its own position only when Left and Top are both nonzero.
                    // If either is zero, it joins the automatic stacking.
                    if (tmpThumb.Left != 0 && tmpThumb.Top != 0)
                    {
                        element.Arrange(new Rect(new Point(tmpThumb.Left, tmpThumb.Top), element.DesiredSize));
                    }
                    else
                    {
                        // Uses the bound Height property, not arrangeSize. Example: Height 400 and
                        // thumbs 100 tall and 120 wide give tops 50 and 180. The third would end
                        // at 410, so it moves to left 30 + 30 + 120 = 180 and top 50. If Height is
                        // NaN, the test is false and no column ever wraps.
                        if (top + (int)element.DesiredSize.Height > Height)
                        {
                            left += sub + (int)element.DesiredSize.Width;
                            top = 50;
                        }

                        element.Arrange(new Rect(new Point(left, top), element.DesiredSize));
                        top += sub + (int)element.DesiredSize.Height;
                    }
                }
            }

            // Adorners cover the panel from the origin at their desired size. Renderer visuals in
            // m_DynamicRendererVisual are not arranged here.
            foreach (Visual tmpVisual in m_AdornerVisuals)
            {
                if (tmpVisual != null && tmpVisual is UIElement)
                {
                    UIElement element = tmpVisual as UIElement;
                    element.Arrange(new Rect(new Point(0, 0), element.DesiredSize));
                }
            }
            // Returns the offered size unchanged; children do not change the panel's own size.
            return arrangeSize;
        }

        /// <summary>
        /// 负责度量大小
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Children are measured with infinite space so each reports its natural DesiredSize,
            // which ArrangeOverride then uses directly.
            var availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (Visual tmpVisual in ObjectVisuals)
            {
                if (tmpVisual != null && tmpVisual is UIElement)
                {
                    (tmpVisual as UIElement).Measure(availableSize);
                }
            }

            foreach (Visual tmpVisual in MinimiziVisual)
            {
                if (tmpVisual != null && tmpVisual is UIElement)
                {
                    (tmpVisual as UIElement).Measure(availableSize);
                }
            }

            foreach (Visual tmpVisual in m_AdornerVisuals)
            {
                if (tmpVisual != null && tmpVisual is UIElement)
                {
                    (tmpVisual as UIElement).Measure(availableSize);
                }
            }
            // The panel claims whatever it is offered, independent of its children. Its size in
            // practice comes from the bound Width and Height.
            return constraint;
        }

        #endregion

        #region Event Register/Unregister

        /// <summary>
        /// Called from Start and paired with UnRegisterEvent in Stop, so only a working panel
        /// reacts to hotkeys.
        /// </summary>
        public void RegisterEvent()
        {
            EventPool.Instance.RegisterEvent(HotKeyEventArgs.EVENT_ID, HotKeyEvent);

        }

        public void UnRegisterEvent()
        {
            EventPool.Instance.UnregisterEvent(HotKeyEventArgs.EVENT_ID, HotKeyEvent);
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Accepts only mode events whose AppToken equals the page's. string.Equals treats two
        /// nulls as equal, so a null token matches a page without one.
        /// </summary>
        private void InkModeChangeEvent(object sender, EventArgs args)
        {
            if (!(args is InkModeChangeEventArgs) || !string.Equals((args as InkModeChangeEventArgs).AppToken, CurrentPage?.PageInfo?.AppToken))
            {
                return;
            }

            InkModeChangeArgs = args as InkModeChangeEventArgs;
            // Updates the cursor for the new mode before the state below is acted on.
            IPlugHelper.SetCur(this, InkModeChangeArgs.InkMode);

            // Leaving Select mode drops the controller to None, so no selection handles remain
            // while inking or erasing.
            if (InkModeChangeArgs != null && InkModeChangeArgs.InkMode != InkMode.Select)
            {
                ControllerAdorner.DoController(ControllerType.None);
            }
        }
        /// <summary>
        /// 0 while no stylus is tracked and 1 while one is. Only the first device to go down drives
        /// the gesture.
        /// </summary>
        private int _isSingleFingerFlag;

        /// <summary>
        /// Device ids that went down while another stylus was tracked. A move from one of these
        /// never starts a recovered gesture, and its up removes it from this list.
        /// </summary>
        private readonly List<int> _removeList = new List<int>();
        /// <summary>
        /// Id of the tracked device. Moves and ups from any other id are ignored.
        /// </summary>
        private int _stylusDeviceId;
        /// <summary>
        /// Example: finger 10 down makes 10 the tracked device. Finger 11 down while 10 is tracked
        /// only adds 11 to _removeList and returns.
        /// </summary>
        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            PageLogHelper.Instance.WriteLog(LogLevel.Info, "进入OnStylusDown "+ string.Format("单指标志:{0}", _isSingleFingerFlag )+ string.Format("触笔设备id:{0}", e.StylusDevice.Id));
            if (_isSingleFingerFlag == 0)
            {
                _stylusDeviceId = e.StylusDevice.Id;
                _isSingleFingerFlag = 1;
            }
            else
            { 
                _removeList.Add(e.StylusDevice.Id);
                return;
            }

            PageLogHelper.Instance.WriteLog(LogLevel.Info, "触笔按下*****************************************************************************");

            // Capture keeps this device's moves and ups coming to the panel outside its bounds. A
            // failed capture is only logged and the gesture continues.
            if (!e.StylusDevice.Capture(this))
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Info, "触笔按下 未锁定元素");
            }

            // The collection is built with the description the points are requested in, so added
            // packets match it. Only the packet's first point goes to DoDeviceDown, while
            // StylusPoints keeps them all.
            StylusPoints = new StylusPointCollection();
            StylusPointCollection points = e.StylusDevice.GetStylusPoints(this, StylusPoints.Description);
            StylusPoints.Add(points);

            PageLogHelper.Instance.WriteLog(LogLevel.Info, string.Format("触笔按下:{0}", ((Point[])points).FirstOrDefault()) + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));
            DoDeviceDown(e.StylusDevice, ((Point[])points).First());
            PageLogHelper.Instance.WriteLog(LogLevel.Info, "触笔移动&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&");
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            PageLogHelper.Instance.WriteLog(LogLevel.Info, "进入OnStylusMove " + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));
            // No gesture in progress means the down for this device was not seen. Unless the
            // device is a rejected extra finger, this move is turned into a down that sets the
            // same state as OnStylusDown.
            if (StylusPoints is null)
            {
                if (_removeList.Contains(e.StylusDevice.Id))
                {
                    return;
                }
                _stylusDeviceId = e.StylusDevice.Id;
                _isSingleFingerFlag = 1;
                e.StylusDevice.Capture(this);
                StylusPoints = new StylusPointCollection();
                StylusPointCollection recoveredPoints = e.StylusDevice.GetStylusPoints(this, StylusPoints.Description);
                StylusPoints.Add(recoveredPoints);
                PageLogHelper.Instance.WriteLog(LogLevel.Info, string.Format("【丢失触笔按下，重新构造】:{0}", ((Point[])recoveredPoints).FirstOrDefault()) + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));
                DoDeviceDown(e.StylusDevice, ((Point[])recoveredPoints).First());
                // Returning here keeps the recovered packet from also being processed as a move.
                return;
            }

            if (e.StylusDevice.Id != _stylusDeviceId)
            {
                return;
            }

            // Appended before the move is handled, and only the packet's first point is passed on.
            // The eraser and sync calls therefore get one point per packet, while StylusPoints
            // keeps every point.
            StylusPointCollection points2 = e.StylusDevice.GetStylusPoints(this, StylusPoints.Description);
            StylusPoints.Add(points2);

            PageLogHelper.Instance.WriteLog(LogLevel.Info, string.Format("触笔移动:{0}", ((Point[])points2).FirstOrDefault()) + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));
            DoDeviceMove(((Point[])points2).First());
        }

        protected override void OnStylusUp(StylusEventArgs e)
        {
            PageLogHelper.Instance.WriteLog(LogLevel.Info, "进入OnStylusUp " + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));
            PageLogHelper.Instance.WriteLog(LogLevel.Info, "进入OnStylusUp " + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));
            // An up with no gesture in progress is ignored entirely.
            if (StylusPoints is null)
            {
                return;
            }
           
            // An up from an untracked device only clears that device from _removeList and leaves
            // the tracked gesture running.
            if (e.StylusDevice.Id != _stylusDeviceId)
            {
                if (_removeList.Contains(e.StylusDevice.Id))
                {
                    _removeList.Remove(e.StylusDevice.Id);
                }
                return;
            }
            StylusPointCollection points2 = e.StylusDevice.GetStylusPoints(this, StylusPoints.Description);
            StylusPoints.Add(points2);

            // DoDeviceUp runs before StylusPoints is cleared because it reads the collected
            // points, both for the finished stroke and for the gesture's start point.
            DoDeviceUp(((Point[])points2).First());
            e.StylusDevice.Capture(null);
            StylusPoints = null;
            _isSingleFingerFlag = 0;
            PageLogHelper.Instance.WriteLog(LogLevel.Info, "触笔弹起#############################################################################");
            PageLogHelper.Instance.WriteLog(LogLevel.Info, string.Format("触笔弹起:{0}", ((Point[])points2).FirstOrDefault()) + string.Format("单指标志:{0}", _isSingleFingerFlag) + string.Format("触笔设备id:{0}", e.StylusDevice.Id));

            PageLogHelper.Instance.WriteLog(LogLevel.Info, Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);

        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Mouse events promoted from stylus input carry a StylusDevice and are skipped, so a
            // pen stroke is not handled twice.
            base.OnMouseLeftButtonDown(e);

            if (e.StylusDevice != null)
            {
                return;
            }

            // Starts a one-point gesture. A null device is passed on, and DoDeviceDown forwards it
            // to DynamicRenderer.Reset.
            Mouse.Capture(this);

            Point point = e.GetPosition(this);
            StylusPoints = new StylusPointCollection();
            StylusPoints.Add(new StylusPoint(point.X, point.Y));

            DoDeviceDown(null, point);
        }
        

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);

            // A right click clears any selection by dropping the controller to None.
            if (ControllerAdorner.ControllerObjectList.Count > 0)
            {
                ControllerAdorner.DoController(ControllerType.None);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.StylusDevice != null)
            {
                return;
            }

            // A move counts only during a left-button gesture this panel started.
            if (StylusPoints is null)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point point = e.GetPosition(this);
            StylusPoints.Add(new StylusPoint(point.X, point.Y));

            DoDeviceMove(point);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (e.StylusDevice != null)
            {
                return;
            }

            if (StylusPoints is null)
            {
                return;
            }
            // Same order as the stylus up: record the final point, run DoDeviceUp, then release
            // capture and end the gesture.
            Point point = e.GetPosition(this);
            StylusPoints.Add(new StylusPoint(point.X, point.Y));

            DoDeviceUp(point);

            Mouse.Capture(null);
            StylusPoints = null;
        }
        /// <summary>
        /// Created in the constructor. StartWork runs on a qualifying ink change while IsSynData is
        /// set, and StopWork runs in Stop; _isStart records which state was last requested.
        /// </summary>
        private DataSwitchingCenter _dataSwitchingCenter;
        private void InkChangeEvent(object sender, EventArgs args)
        {
            if (args is InkChangeEventArgs && string.Equals((args as InkChangeEventArgs).AppToken, CurrentPage?.PageInfo?.AppToken))
            {
                // The start test checks InkChangeArgs as stored before this event, since the
                // assignment comes afterwards. The center therefore starts on an ink change that
                // follows a qualifying one. It qualifies with StandradInk, or in EraserPoint mode,
                // and with IsSynData.
                if (InkChangeArgs?.ObjectInk != null && InkModeChangeArgs != null)
                {
                    if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                    {

                        if (InkModeChangeArgs.IsSynData)
                        {
                            Focus();
                            if (!_isStart)
                            {
                                _dataSwitchingCenter.StartWork();
                                _isStart = true;
                            }
                        }

                    }
                }
                InkChangeArgs = args as InkChangeEventArgs;


                // While working, the plug-in list is cleared before the new DynamicRenderer is
                // added, so at most one renderer handles live stylus input.
                if (m_IsWorking && InkChangeArgs != null && !StylusPlugIns.Contains(InkChangeArgs.ObjectInk.DynamicRenderer))
                {
                    StylusPlugIns.Clear();
                    StylusPlugIns.Add(InkChangeArgs.ObjectInk.DynamicRenderer);
                }
            }
        }

        /// <summary>
        /// Acts only on key-down events and reads the live keyboard state, not the key in the
        /// event. Delete or Backspace is checked first and wins even when Ctrl is held.
        /// </summary>
        private void HotKeyEvent(object sender, EventArgs e)
        {
            if (!(e is HotKeyEventArgs))
            {
                return;
            }

            //Delete按下
            if ((e as HotKeyEventArgs).KeyEventArgs.IsDown)
            {
                //按下Delete键
                if (Keyboard.IsKeyDown(Key.Delete) || Keyboard.IsKeyDown(Key.Back))
                {
                    ControllerAdorner.Delete();
                    return;
                }

                //ctrl+a 全选
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.A))
                    {
                        ControllerAdorner.SelectAll();
                        return;
                    }

                }

                //ctrl+c 复制
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.C))
                    {
                        ControllerAdorner.CopyData();
                        return;
                    }

                }

                //ctrl+v 粘贴
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.V))
                    {
                        // Paste expects a MemoryStream in the clipboard's audio stream slot; any
                        // other content ends the paste silently.
                        if (!(Clipboard.GetAudioStream() is System.IO.MemoryStream objectStream))
                        {
                            return;
                        }
                        BinaryFormatter binFormat = new BinaryFormatter();
                        // The binder admits only List<string> and string. Any other type makes
                        // deserialization throw SerializationException, which the catch below
                        // turns into a silent return.
                        binFormat.Binder = new StringListBinder();
                        List<string> sList;
                        try
                        {
                            sList = binFormat.Deserialize(objectStream) as List<string>;
                        }
                        catch (SerializationException)
                        {
                            return;
                        }
                        // Each JSON entry is converted, and the pasted objects are added to the
                        // current page as one undoable step, replacing the selection.
                        var pastedObjects = new List<IObject>();
                        sList.ForEach(item =>
                        {
                            IObject objectItem = PlugFactory.ConvertJsonToIObject(item);
                            pastedObjects.Add(objectItem);
                        });
                        CurrentPage.AddRange(pastedObjects, true);
                    }

                }
            }
        }

        /// <summary>
        /// 仅允许反序列化字符串列表
        /// </summary>
        private sealed class StringListBinder : SerializationBinder
        {
            /// <summary>
            /// Matches by FullName text alone and ignores assemblyName. Any other name throws so
            /// deserialization stops.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(List<string>).FullName)
                {
                    return typeof(List<string>);
                }
                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }
                throw new SerializationException(typeName);
            }
        }

        #endregion

        #endregion

        #region Method
       
        /// <summary>
        /// 添加笔迹对象Visual
        /// </summary>
        /// <param name="visual"></param>
        public void AddObjectVisual(Visual visual)
        {
            // Null or already present visuals are ignored. The visual is appended, which puts it
            // above existing objects, and it becomes a logical child.
            if (visual == null || ObjectVisuals.Contains(visual))
            {
                return;
            }

            ObjectVisuals.Add(visual);
            AddLogicalChild(visual);
        }

        /// <summary>
        /// 插入笔迹对象Visual
        /// </summary>
        /// <param name="index"></param>
        /// <param name="visual"></param>
        public void InsertObjectVisual(int index, Visual visual)
        {
            // Like AddObjectVisual, but the position fixes its draw order. The index must lie
            // within 0 to the current count.
            if (visual == null || ObjectVisuals.Contains(visual))
            {
                return;
            }

            ObjectVisuals.Insert(index, visual);
            AddLogicalChild(visual);
        }

        /// <summary>
        /// 移除笔迹对象Visual
        /// </summary>
        /// <param name="visual"></param>
        public void RemoveObjectVisual(Visual visual)
        {
            // Ignores visuals not in ObjectVisuals, so the logical child is removed only for a
            // visual that was added here.
            if (visual == null || !ObjectVisuals.Contains(visual))
            {
                return;
            }

            ObjectVisuals.Remove(visual);
            RemoveLogicalChild(visual);
        }

        /// <summary>
        /// 置顶
        /// </summary>
        /// <param name="objects"></param>
        public void MoveTop(List<IObject> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            // Selected objects and the whole page are sorted with ZIndexCompare, and the selected
            // ones are removed from the page list and appended at its end. Example: page order
            // [A,B,C,D] with B and D selected gives [A,C,B,D].
            List<IObject> willMoveObjs = new List<IObject>();
            willMoveObjs.AddRange(objects);
            willMoveObjs.Sort(new Common.PagePlug.Utils.ZIndexCompare());

            List<IObject> tmpTotalObjects = new List<IObject>();
            tmpTotalObjects.AddRange(CurrentPage.ObjectList);
            tmpTotalObjects.Sort(new Common.PagePlug.Utils.ZIndexCompare());
            willMoveObjs.ForEach(item => { tmpTotalObjects.Remove(item); });

            List<IObject> tmpTotal1 = new List<IObject>();
            tmpTotal1.AddRange(tmpTotalObjects);
            tmpTotal1.AddRange(willMoveObjs);

            List<Common.PagePlug.Command.ObjectLayerEntity> list = new List<Common.PagePlug.Command.ObjectLayerEntity>();
            // Every object is renumbered 0 to n-1 in the new order, and each old and new pair is
            // recorded so one command covers the whole change. Sort then reorders the page by the
            // new values.
            for (int i = 0; i < tmpTotal1.Count; i++)
            {
                IObject item = tmpTotal1[i];
                list.Add(new Common.PagePlug.Command.ObjectLayerEntity(item.Editable.ZIndex, i, item));
                tmpTotal1[i].Editable.ZIndex = i;
            }
            IPlug.Command.CommandManager.Instance.Push(new Common.PagePlug.Command.ChangeObjectLayerCommand(CurrentPage, list));
            CurrentPage.Sort();
        }

        /// <summary>
        /// 置底
        /// </summary>
        /// <param name="objects"></param>
        public void MoveBottom(List<IObject> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            List<IObject> willMoveObjs = new List<IObject>();
            willMoveObjs.AddRange(objects);
            willMoveObjs.Sort(new Common.PagePlug.Utils.ZIndexCompare());

            List<IObject> tmpTotalObjects = new List<IObject>();
            tmpTotalObjects.AddRange(CurrentPage.ObjectList);
            tmpTotalObjects.Sort(new Common.PagePlug.Utils.ZIndexCompare());
            willMoveObjs.ForEach(item => { tmpTotalObjects.Remove(item); });

            // Same as MoveTop except the selected objects go first. Example: [A,B,C,D] with B and
            // D selected gives [B,D,A,C], numbered 0 to 3.
            List<IObject> tmpTotal1 = new List<IObject>();
            tmpTotal1.AddRange(willMoveObjs);
            tmpTotal1.AddRange(tmpTotalObjects);

            List<Common.PagePlug.Command.ObjectLayerEntity> list = new List<Common.PagePlug.Command.ObjectLayerEntity>();
            for (int i = 0; i < tmpTotal1.Count; i++)
            {
                IObject item = tmpTotal1[i];
                list.Add(new Common.PagePlug.Command.ObjectLayerEntity(item.Editable.ZIndex, i, item));
                tmpTotal1[i].Editable.ZIndex = i;
            }
            IPlug.Command.CommandManager.Instance.Push(new Common.PagePlug.Command.ChangeObjectLayerCommand(CurrentPage, list));
            CurrentPage.Sort();
        }

        /// <summary>
        /// 下移一层
        /// </summary>
        /// <param name="objects"></param>
        public void MoveDown(List<IObject> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            List<IObject> willMoveObjs = new List<IObject>();
            willMoveObjs.AddRange(objects);
            willMoveObjs.Sort(new Common.PagePlug.Utils.ZIndexCompare());

            List<IObject> tmpTotalObjects = new List<IObject>();
            tmpTotalObjects.AddRange(CurrentPage.ObjectList);
            tmpTotalObjects.Sort(new Common.PagePlug.Utils.ZIndexCompare());

            // Splits the sorted selection into runs of consecutive ZIndex values. Example: ZIndex
            // 2, 3 and 5 give runs [2,3] and [5]. The final item always closes the current run.
            List<List<IObject>> listList = new List<List<IObject>>();
            List<IObject> list = new List<IObject>();
            for (int i = 0; i < willMoveObjs.Count; i++)
            {
                IObject item = willMoveObjs[i];
                if (list.Count < 1)
                {
                    list.Add(item);
                    if (i == willMoveObjs.Count - 1)
                    {
                        listList.Add(list);
                    }
                }
                else
                {
                    if (item.Editable.ZIndex - list.Last().Editable.ZIndex == 1)
                    {
                        list.Add(item);
                        if (i == willMoveObjs.Count - 1)
                        {
                            listList.Add(list);
                        }
                    }
                    else
                    {
                        listList.Add(list);
                        list = new List<IObject>() { item };
                        if (i == willMoveObjs.Count - 1)
                        {
                            listList.Add(list);
                        }
                    }
                }
            }

            List<Common.PagePlug.Command.ObjectLayerEntity> objectLayerEntities = new List<Common.PagePlug.Command.ObjectLayerEntity>();
            foreach (List<IObject> itemList in listList)
            {
                // Works on positions in the sorted page list and assumes ZIndex values equal those
                // positions. Example: page A..F at 0..5, run C,D: D sits at 3, and 3 - 2 = 1
                // points at B. C and D become 1 and 2, and B becomes 3. A run already at the
                // bottom fails the test and stays.
                int firstIndex = tmpTotalObjects.IndexOf(itemList.Last());
                if (firstIndex - itemList.Count >= 0)
                {
                    int willMoveFirstIndex = firstIndex - itemList.Count;
                    foreach (IObject item in itemList)
                    {
                        objectLayerEntities.Add(new Common.PagePlug.Command.ObjectLayerEntity(item.Editable.ZIndex, item.Editable.ZIndex - 1, item));
                        item.Editable.ZIndex -= 1;
                    }
                    objectLayerEntities.Add(new Common.PagePlug.Command.ObjectLayerEntity(tmpTotalObjects[willMoveFirstIndex].Editable.ZIndex, tmpTotalObjects[willMoveFirstIndex].Editable.ZIndex + itemList.Count,
                        tmpTotalObjects[willMoveFirstIndex]));
                    tmpTotalObjects[willMoveFirstIndex].Editable.ZIndex += itemList.Count;
                }
            }
            IPlug.Command.CommandManager.Instance.Push(new Common.PagePlug.Command.ChangeObjectLayerCommand(CurrentPage, objectLayerEntities));
            CurrentPage.Sort();
        }

        /// <summary>
        /// 上移一层
        /// </summary>
        /// <param name="objects"></param>
        public void MoveUp(List<IObject> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            List<IObject> willMoveObjs = new List<IObject>();
            willMoveObjs.AddRange(objects);
            willMoveObjs.Sort(new Common.PagePlug.Utils.ZIndexCompare());

            List<IObject> tmpTotalObjects = new List<IObject>();
            tmpTotalObjects.AddRange(CurrentPage.ObjectList);
            tmpTotalObjects.Sort(new Common.PagePlug.Utils.ZIndexCompare());

            List<List<IObject>> listList = new List<List<IObject>>();
            List<IObject> list = new List<IObject>();
            for (int i = 0; i < willMoveObjs.Count; i++)
            {
                IObject item = willMoveObjs[i];
                if (list.Count < 1)
                {
                    list.Add(item);
                    if (i == willMoveObjs.Count - 1)
                    {
                        listList.Add(list);
                    }
                }
                else
                {
                    if (item.Editable.ZIndex - list.Last().Editable.ZIndex == 1)
                    {
                        list.Add(item);
                        if (i == willMoveObjs.Count - 1)
                        {
                            listList.Add(list);
                        }
                    }
                    else
                    {
                        listList.Add(list);
                        list = new List<IObject>() { item };
                        if (i == willMoveObjs.Count - 1)
                        {
                            listList.Add(list);
                        }
                    }
                }
            }

            List<Common.PagePlug.Command.ObjectLayerEntity> objectLayerEntities = new List<Common.PagePlug.Command.ObjectLayerEntity>();
            foreach (List<IObject> itemList in listList)
            {
                // Mirror of MoveDown using the run's first element. Example: page A..F at 0..5,
                // run C,D: C sits at 2, and 2 + 2 = 4 points at E. C and D become 3 and 4, and E
                // becomes 2. A run touching the top, such as E,F (4 + 2 = 6), stays.
                int firstIndex = tmpTotalObjects.IndexOf(itemList.First());
                if (firstIndex + itemList.Count < tmpTotalObjects.Count)
                {
                    int willMoveFirstIndex = firstIndex + itemList.Count;
                    foreach (IObject item in itemList)
                    {
                        objectLayerEntities.Add(new Common.PagePlug.Command.ObjectLayerEntity(item.Editable.ZIndex, item.Editable.ZIndex + 1, item));
                        item.Editable.ZIndex += 1;
                    }
                    objectLayerEntities.Add(new Common.PagePlug.Command.ObjectLayerEntity(tmpTotalObjects[willMoveFirstIndex].Editable.ZIndex, tmpTotalObjects[willMoveFirstIndex].Editable.ZIndex - itemList.Count,
                        tmpTotalObjects[willMoveFirstIndex]));
                    tmpTotalObjects[willMoveFirstIndex].Editable.ZIndex -= itemList.Count;
                }
            }
            IPlug.Command.CommandManager.Instance.Push(new Common.PagePlug.Command.ChangeObjectLayerCommand(CurrentPage, objectLayerEntities));
            CurrentPage.Sort();
        }

        #region Operation

        /// <summary>
        /// Hotkeys are registered each time, bindings only the first time. If an ink is already
        /// known, its DynamicRenderer becomes the only stylus plug-in.
        /// </summary>
        internal void Start()
        {
            RegisterEvent();
            if (m_IsFirstWork)
            {
                Bind();
            }

            if (InkChangeArgs != null && !StylusPlugIns.Contains(InkChangeArgs.ObjectInk.DynamicRenderer))
            {
                StylusPlugIns.Clear();
                StylusPlugIns.Add(InkChangeArgs.ObjectInk.DynamicRenderer);
            }
            m_IsFirstWork = false;
            m_IsWorking = true;
        }

        /// <summary>
        /// Clearing plug-ins stops live rendering. Resetting _isStart lets the next qualifying ink
        /// change call StartWork again.
        /// </summary>
        internal void Stop()
        {
            UnRegisterEvent();
            StylusPlugIns.Clear();
            m_IsWorking = false;
            _dataSwitchingCenter.StopWork();
            _isStart = false;
        }

        /// <summary>
        /// Calls the same eraser steps DoDeviceDown, DoDeviceMove and DoDeviceUp use, but logs and
        /// swallows any exception on its own.
        /// </summary>
        internal void DoEraserDown(Point point)
        {
            try
            {
                m_EraserAdorner.InitializeEraserHitTester(point);
            }
            catch (Exception ex)
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Error, "DoEraserDown", ex);
            }
        }

        internal void DoEraserMove(Point point)
        {
            try
            {
                m_EraserAdorner.AddPointsToEraserHitTester(point);
            }
            catch (Exception ex)
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Error, "DoEraserMove", ex);
            }
        }

        internal void DoEraserUp(Point point)
        {
            try
            {
                m_EraserAdorner.StopEraserHitTesting(point);
            }
            catch (Exception ex)
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Error, "DoEraserUp", ex);
            }
        }

        private bool _isStart;
        /// <summary>
        /// Last point whose movement has already been applied to the dragged objects. It is set on
        /// a Select-mode down and advanced on every move.
        /// </summary>
        private Point _dragPoint;
        private void DoDeviceDown(StylusDevice device, Point point)
        {
            try
            {
                if (InkModeChangeArgs == null)
                {
                    return;
                }

                // Announces this panel as the focus owner and takes keyboard focus before the
                // mode-specific handling, whatever the mode.
                EventPool.Instance.DoEvent(FocusChangeEventArgs.EVENT_ID, this, new FocusChangeEventArgs(this));
                Focus();

                switch (InkModeChangeArgs.InkMode)
                {
                    case InkMode.Ink:
                        // The renderer's root visual joins the visual tree only for the stroke's
                        // lifetime. Reset gets a new collection, so later points added to
                        // StylusPoints do not reach it through that argument.
                        if (!m_DynamicRendererVisual.Contains(InkChangeArgs.ObjectInk.DynamicRenderer.RootVisual))
                        {
                            m_DynamicRendererVisual.Add(InkChangeArgs.ObjectInk.DynamicRenderer.RootVisual);
                        }
                        InkChangeArgs.ObjectInk.DynamicRenderer.Reset(device, new StylusPointCollection(StylusPoints));

                    

                        if (InkChangeArgs?.ObjectInk != null)
                        {
                            // In Ink mode the EraserPoint test cannot hold, so only StandradInk
                            // sends points. The stroke width is truncated to int, for example 2.7
                            // to 2.
                            if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                            {

                                if (InkModeChangeArgs.IsSynData)
                                {
                                    _dataSwitchingCenter.AddPointFirst(point,InkModeChangeArgs.InkMode, InkChangeArgs.ObjectInk.InkInfo.BoderColor, (int) InkChangeArgs.ObjectInk.InkInfo.StrokeWidth);
                                }
                            }
                        }

                        break;
                    case InkMode.Select:
                        // Remembers the drag origin and puts the controller in Ready; DoDeviceMove
                        // moves a selection only in that state.
                        _dragPoint = point;
                        ControllerAdorner.DoController(ControllerType.Ready);
                        ControllerAdorner.SelectObject();
                        ControllerAdorner.RefreshController(false);
                        break;
                    case InkMode.EraserPoint:
                    case InkMode.EraserObject:
                    case InkMode.EraserRegion:
                        // All three eraser modes share one hit tester. Their points are sent only
                        // in EraserPoint mode or with a StandradInk, and only when IsSynData is
                        // set.
                        m_EraserAdorner.InitializeEraserHitTester(point);

                        if (InkChangeArgs?.ObjectInk != null)
                        {
                            if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                            {
                                if (InkModeChangeArgs.IsSynData)
                                {
                                    _dataSwitchingCenter.AddPointFirst(point,InkModeChangeArgs.InkMode, InkChangeArgs.ObjectInk.InkInfo.BoderColor, (int) InkChangeArgs.ObjectInk.InkInfo.StrokeWidth);
                                }
                            }
                        }
                        break;
                    case InkMode.Clear:
                        break;
                }
            }
            catch (Exception ex)
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Error, "DoDeviceDown", ex);
            }
        }

        private void DoDeviceMove(Point point)
        {
            try
            {
                if (InkModeChangeArgs == null)
                {
                    return;
                }

                switch (InkModeChangeArgs.InkMode)
                {
                    // Clear shares the Ink branch, so with a StandradInk and IsSynData its move
                    // points are still sent, though its down and up do nothing.
                    case InkMode.Clear:
                    case InkMode.Ink:
                        if (InkChangeArgs?.ObjectInk != null)
                        {
                            if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                            {
                                if (InkModeChangeArgs.IsSynData)
                                {
                                    _dataSwitchingCenter.AddPoint(point);
                                }
                            }
                        }
                        break;
                    case InkMode.Select:
                        if (ControllerAdorner.ControllerObjectList.Count > 0 && ControllerAdorner.ControllerType == ControllerType.Ready)
                        {
                            // A selection where every object is locked is not dragged. If any
                            // object is unlocked, Move is called on every object in the selection.
                            if (!ControllerAdorner.ControllerObjectList.TrueForAll(item=>item.Editable.IsLock))
                            {
                                // Example: previous point (10,10) and newest point (14,12) give a
                                // delta of (4,2), and the next move measures from (14,12).
                                Point current = StylusPoints[StylusPoints.Count - 1].ToPoint();
                                Vector delta = current - _dragPoint;
                                _dragPoint = current;
                                ControllerAdorner.ControllerObjectList.ForEach(item =>
                                {
                                    // The caller appends the new input to StylusPoints before this
                                    // runs. Each move applies only the increment from the last
                                    // position already applied to the newest collected point.
                                    item.Move(delta);
                                });
                                ControllerAdorner.RefreshController(false);
                            }
                        }
                        break;
                    case InkMode.EraserPoint:
                    case InkMode.EraserObject:
                    case InkMode.EraserRegion:
                        m_EraserAdorner.AddPointsToEraserHitTester(point);

                        if (InkChangeArgs?.ObjectInk != null)
                        {
                            if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                            {
                                if (InkModeChangeArgs.IsSynData)
                                {
                                    _dataSwitchingCenter.AddPoint(point);
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Error, "DoDeviceMove", ex);
            }
        }

        private void DoDeviceUp(Point point)
        {
            try
            {
                if (InkModeChangeArgs == null)
                {
                    return;
                }

                switch (InkModeChangeArgs.InkMode)
                {
                    case InkMode.Ink:
                        // The finished stroke is built from a copy of every collected point before
                        // the live renderer visual is removed.
                        DrawStroke(new StylusPointCollection(StylusPoints));
                        if (m_DynamicRendererVisual.Contains(InkChangeArgs.ObjectInk.DynamicRenderer.RootVisual))
                        {
                            m_DynamicRendererVisual.Remove(InkChangeArgs.ObjectInk.DynamicRenderer.RootVisual);
                        }

                        if (InkChangeArgs?.ObjectInk != null)
                        {
                            if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                            {
                                if (InkModeChangeArgs.IsSynData)
                                {
                                    _dataSwitchingCenter.AddPointLast(point);
                                }
                            }
                        }
                        break;
                    case InkMode.Select:
                        if (ControllerAdorner.ControllerObjectList.Count > 0 && ControllerAdorner.ControllerType == ControllerType.Ready)
                        {
                            if (ControllerAdorner.ControllerObjectList.TrueForAll(item=>item.Editable.IsLock))
                            {
                                break;
                            }
                            ControllerAdorner.ControllerObjectList.ForEach(item =>
                            {
                                // Applies the increment from the last position already applied,
                                // so objects end at the release point.
                                item.Move(point - _dragPoint);
                            });
                            ControllerAdorner.RefreshController(false);
                            // The total drag is measured from the gesture's first point to the
                            // release. Example: down at (10,10) and up at (25,10) give an offset
                            // of (15,0). A click with no movement records no command.
                            Vector offset = point - StylusPoints[0].ToPoint();
                            if (offset.X != 0 || offset.Y != 0)
                            {
                                IPlug.Command.CommandManager.Instance.Push(new IPlug.Command.ObjectMoveCommand(ControllerAdorner.ControllerObjectList, offset));
                            }
                        }

                        // Reached after any Select release except one where every selected object
                        // is locked; that case breaks out earlier and leaves the controller in
                        // Ready.
                        ControllerAdorner.DoController(ControllerType.Controller);
                        break;
                    case InkMode.EraserPoint:
                    case InkMode.EraserObject:
                    case InkMode.EraserRegion:
                        // Ends hit testing at the release point, then sends the final point under
                        // the same conditions used on down and move.
                        m_EraserAdorner.StopEraserHitTesting(point);

                        if (InkChangeArgs?.ObjectInk != null)
                        {
                            if (InkChangeArgs.ObjectInk.Info.Guid == PlugGuid.StandradInk || InkModeChangeArgs.InkMode == InkMode.EraserPoint)
                            {
                                if (InkModeChangeArgs.IsSynData)
                                {
                                    _dataSwitchingCenter.AddPointLast(point);
                                }
                            }
                        }
                        break;
                    case InkMode.Clear:
                        break;
                }
            }
            catch (Exception ex)
            {
                PageLogHelper.Instance.WriteLog(LogLevel.Error, "DoDeviceUp", ex);
            }
        }

        private void DrawStroke(StylusPointCollection points)
        {
            // Each stroke is a clone of the current ink template holding this gesture's points, so
            // later strokes do not share one object.
            IObjectInk tmpObject = PlugFactory.CloneObject(InkChangeArgs.ObjectInk);
            tmpObject.InkInfo.StylusPointCollection = points;

            // Only ShapeInkImpBase objects are recorded for selection, and they are selected only
            // when the page allows it. The non-short-circuit & gives the same result as && here.
            bool selected = tmpObject is Common.ObjectPlug.Shape.Base.ShapeInkImpBase & CurrentPage.CanSelected;
            bool recordSelect = tmpObject is Common.ObjectPlug.Shape.Base.ShapeInkImpBase;
            CurrentPage.Add(tmpObject, selected, recordSelect);

            // After a shape is selected, Select mode is announced through
            // OutInkModeChangeEventArgs.
            if (selected)
            {
                EventPool.Instance.DoEvent(OutInkModeChangeEventArgs.EVENT_ID, this, new OutInkModeChangeEventArgs(InkMode.Select));
            }
        }

        #endregion

        #endregion
    }
}
