/*
 * Stroke that draws the parallelogram from the points produced by DrawCore.GetParallelogram.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.Parallelogram {
    /// <summary>
    ///     主要用于进行图形的绘制
    /// </summary>
    internal class ParallelogramStroke : ShapeStrokeBase {
        public ParallelogramStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object) {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes) {
            // Sets m_Brush and m_Pen before they are copied into MyInkData.
            CreateBrush();
            // Qualified as Utils.DrawCore because, inside this class, DrawCore names the
            // overriding method. m_BoundsRect is passed by ref so the bounds are written back.
            Utils.DrawCore.DrawParallelogram(new MyInkData {
                InkBrush = m_Brush,
                InkPen = m_Pen
            }, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
