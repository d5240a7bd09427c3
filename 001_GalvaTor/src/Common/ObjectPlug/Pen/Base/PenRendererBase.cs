/*
 * Live pen renderer that follows only one stylus at a time. The first device to touch down is
 * recorded; downs from other devices, and moves or ups not from the recorded device, return before
 * the base renderer sees them. Lifting the recorded device clears the flag so the next touch can
 * start a stroke. Subclasses call CreateBrushAndPen to build a fill brush and an outline pen from
 * the shared ink info, both in the border color.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Pen.Base
{
    public class PenRendererBase : DynamicRenderer
    {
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
        protected System.Windows.Media.Pen m_Pen;
        /// <summary>
        /// 渲染笔点集合
        /// </summary>
        protected StylusPointCollection m_RenderStylusPoints;

        /// <summary>
        /// 0 while no stylus is tracked, 1 while _stylusDeviceId holds the active device.
        /// </summary>
        private int _isSingleFingerFlag = 0;
        private int _stylusDeviceId;

        public PenRendererBase(IObjectInkInfo inkInfo)
        {
            m_IInkInfo = inkInfo;
            m_RenderStylusPoints = new StylusPointCollection();
        }

        /// <summary>
        /// 创建画刷与画笔
        /// </summary>
        protected void CreateBrushAndPen()
        {
            // Fill and outline both use the border color, and the pen adds StrokeWidth around the
            // geometry's edge, so the shape appears in one solid color.
            m_Brush = new SolidColorBrush(m_IInkInfo.BoderColor);
            m_Pen = new System.Windows.Media.Pen(m_Brush, m_IInkInfo.StrokeWidth);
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
            }
            else return;

            // Each stroke starts with an empty point buffer; because of the early return above, a
            // second finger never clears the first finger's points.
            m_RenderStylusPoints.Clear();
            base.OnStylusDown(rawStylusInput);
        }

        /// <summary>
        /// 执行触笔在数字化仪上引发的操作
        /// </summary>
        /// <param name="rawStylusInput"></param>
        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            if (rawStylusInput.StylusDeviceId != _stylusDeviceId) return;
            base.OnStylusMove(rawStylusInput);
        }

        /// <summary>
        /// 执行当触笔提升离开接触数字化仪时引发的操作(多指抬起只响应第一根手指抬起)
        /// </summary>
        /// <param name="rawStylusInput"></param>
        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            if (rawStylusInput.StylusDeviceId != _stylusDeviceId) return;
            _isSingleFingerFlag = 0;
            base.OnStylusUp(rawStylusInput);
        }

        protected void Add(StylusPointCollection points)
        {
            // Reformatting to the properties both descriptions share lets points with a different
            // description be appended; any extra property the incoming points carry that the
            // buffer lacks is dropped.
            StylusPointDescription description = StylusPointDescription.GetCommonDescription(m_RenderStylusPoints.Description, points.Description);
            m_RenderStylusPoints.Add(points.Reformat(description));
        }
    }
}
