using System.Windows.Media;

namespace GalvaTor.Common.Shape.SmartShape
{
    /// <summary>
    /// The fill brush, outline pen and stroke width one shape is drawn with (see Utils.DrawCore).
    /// </summary>
    public class MyInkData
    {
        public Brush InkBrush { get; set; }

        public Pen InkPen { get; set; }

        public double StrokeWidth { get; set; }
    }
}
