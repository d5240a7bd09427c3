/*
 * Live renderer for shapes that tracks one stylus at a time and gathers the current stroke's
 * points in m_StylusPoints: the down packet, then each move, then the up packet. The first device
 * to touch down is recorded, and other devices are ignored until it lifts. With m_IsMoveReset
 * false, moves go to the base renderer as usual. With it true, each move batch comes back after
 * the UI thread processes it, and the live drawing is reset to that batch. CreateBrushAndPen
 * builds a border-colored outline pen and a fill brush at the ink info's opacity.
 */
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.ObjectPlug.Shape.Base
{
    using Pen = System.Windows.Media.Pen;

    public class ShapeRendererBase : DynamicRenderer
    {
        /// <summary>
        /// 前一个点
        /// </summary>
        protected Point PreviousPoint;
        /// <summary>
        /// 笔点集合
        /// </summary>
        protected StylusPointCollection m_StylusPoints;
        /// <summary>
        /// 移动时是否重置渲染
        /// </summary>
        protected bool m_IsMoveReset;

        /// <summary>
        /// 墨迹对象
        /// </summary>
        protected IObjectInkInfo m_IInkInfo;


        /// <summary>
        /// 背景画刷
        /// </summary>
        protected Brush m_Brush;
        /// <summary>
        /// 背景画笔
        /// </summary>
        protected Pen m_Pen;


        /// <summary>
        /// 0 when no stylus is tracked, 1 while _stylusDeviceId names the active device.
        /// </summary>
        private int _isSingleFingerFlag = 0;
        //stylus设备
        private int _stylusDeviceId;
        
        /// <summary>
        /// 区域矩形
        /// </summary>
        protected Rect m_BoundsRect = Rect.Empty;

        public ShapeRendererBase(IObjectInkInfo inkInfo, bool isMoveReset)
        {
            m_IInkInfo = inkInfo;
            m_IsMoveReset = isMoveReset;
        }

        /// <summary>
        /// 执行当触笔接触触摸屏时引发的操作。
        /// </summary>
        /// <param name="rawStylusInput"></param>
        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            if (_isSingleFingerFlag == 0)
            {
                _stylusDeviceId = rawStylusInput.StylusDeviceId;
                _isSingleFingerFlag = 1;
            }else return;
         
            // Starting point of the stroke; First() assumes the down packet holds at least one
            // point.
            PreviousPoint = (Point)rawStylusInput.GetStylusPoints().First();
            // A new collection is made per stroke, using the incoming description so the Add below
            // has matching properties.
            m_StylusPoints = new StylusPointCollection(rawStylusInput.GetStylusPoints().Description);
            m_StylusPoints.Add(rawStylusInput.GetStylusPoints());
            
            base.OnStylusDown(rawStylusInput);
        }

        /// <summary>
        /// 执行触笔在数字化仪上引发的操作
        /// </summary>
        /// <param name="rawStylusInput"></param>
        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            if (rawStylusInput.StylusDeviceId != _stylusDeviceId) return;
            
            // Creates the collection when a move from the tracked id arrives before any down has
            // built it.
            if(m_StylusPoints==null) m_StylusPoints= new StylusPointCollection(rawStylusInput.GetStylusPoints().Description);

            StylusPointCollection cachePoints = rawStylusInput.GetStylusPoints();
            m_StylusPoints.Add(rawStylusInput.GetStylusPoints());

            // In reset mode the base move is skipped. NotifyWhenProcessed makes WPF call
            // OnStylusMoveProcessed with cachePoints once the UI thread has handled the input.
            if (m_IsMoveReset)
                rawStylusInput.NotifyWhenProcessed(cachePoints);
            else
                base.OnStylusMove(rawStylusInput);
        }

        /// <summary>
        /// 如果目标 UI（用户界面）已处理笔输入事件，则调用此处理机。
        /// </summary>
        /// <param name="callbackData"></param>
        /// <param name="targetVerified"></param>
        protected override void OnStylusMoveProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusMoveProcessed(callbackData, targetVerified);
            // Only a verified target with a non-null batch triggers Reset, which restarts the live
            // drawing with that batch alone. For example, after move batches of 3 and then 4
            // points, the display is reset to the 4-point batch, while m_StylusPoints holds all 7
            // plus the down points.
            if (targetVerified == true && callbackData != null)
            {
                this.Reset(Stylus.CurrentStylusDevice, (StylusPointCollection)callbackData);
            }
        }

        /// <summary>
        /// 执行当触笔提升离开接触数字化仪时引发的操作(多指抬起只响应第一根手指抬起)
        /// </summary>
        /// <param name="rawStylusInput"></param>
        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            if (rawStylusInput.StylusDeviceId != _stylusDeviceId) return;
            m_StylusPoints.Add(rawStylusInput.GetStylusPoints());
          
            _isSingleFingerFlag = 0;
            base.OnStylusUp(rawStylusInput);
        }

        /// <summary>
        /// 创建画刷与画笔
        /// </summary>
        protected void CreateBrushAndPen()
        {
            Brush brush = new SolidColorBrush(m_IInkInfo.BoderColor);
            m_Pen = new Pen(brush, m_IInkInfo.StrokeWidth);

            // Opacity applies only to the fill; for example, 0.5 gives a half-transparent interior
            // inside a fully opaque outline.
            m_Brush = new SolidColorBrush(m_IInkInfo.FillColor) { Opacity = m_IInkInfo.Opacity };
        }
    }
}
