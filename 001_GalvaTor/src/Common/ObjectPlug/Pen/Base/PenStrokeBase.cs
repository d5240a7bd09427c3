/*
 * Base stored pen stroke. It keeps its owning ink object and builds a brush and a pen from the
 * owner's ink info, both in the border color and with the ink info's stroke width.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Pen.Base
{
    public class PenStrokeBase : StrokeBase
    {
        /// <summary>
        /// 墨迹对象
        /// </summary>
        protected IObjectInk m_ObjectInk;
        /// <summary>
        /// 背景画刷
        /// </summary>
        protected Brush m_Brush;
        /// <summary>
        /// 背景画笔
        /// </summary>
        protected System.Windows.Media.Pen m_Pen;

        public PenStrokeBase(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {
            m_ObjectInk = @object;
            // Runs in the constructor, so the owner's InkInfo must be non-null when the stroke is
            // created.
            InitDrawParam();
        }

        /// <summary>
        /// 初始化渲染参数
        /// </summary>
        protected void InitDrawParam()
        {
            //内部边框用来渲染
            m_Brush = new SolidColorBrush(m_ObjectInk.InkInfo.BoderColor);
            m_Pen = new System.Windows.Media.Pen(m_Brush, m_ObjectInk.InkInfo.StrokeWidth);
        }
    }
}
