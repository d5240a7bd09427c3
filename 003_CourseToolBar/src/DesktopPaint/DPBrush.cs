/*
 * Holds a GDI+ Pen with round joins and caps, starting at width 5 in Global.BRUSH_COLOR_RED; the
 * color and size setters write through to the pen.
 */
using CourseCommon.Utils;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CourseToolBar.DesktopPaint
{
    public class DPBrush
    {
        private Color _color;
        private int _size;

        /// <summary>
        /// Replacing this pen keeps _color and _size, so the getters can then disagree with the
        /// pen.
        /// </summary>
        public Pen pen { get; set; }
        
        public Color color
        {
            get { return _color; }
            set
            {
                _color = value;
                pen.Color = value;
            }
        }

        public int size
        {
            get { return _size; }
            set
            {
                _size = value;
                pen.Width = (float)value;
            }
        }

        public DPBrush()
        {
            _size = 5;
            _color = Global.BRUSH_COLOR_RED;
            pen = new Pen(_color, (float)_size);
            pen.LineJoin = LineJoin.Round;
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;
        }
    }
}
