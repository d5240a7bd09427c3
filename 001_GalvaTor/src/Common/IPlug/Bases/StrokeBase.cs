/*
 * A WPF Stroke that records the IObjectInk it belongs to and lets subclasses fix its reported
 * bounds through m_BoundsRect.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;

namespace GalvaTor.Common.IPlug.Bases
{
    public class StrokeBase: Stroke
    {
        /// <summary>
        /// 墨迹对象
        /// </summary>
        public IObjectInk ObjectInk { get; private set; }

        protected Rect m_BoundsRect = Rect.Empty;

        public StrokeBase(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints)
        {
            ObjectInk = @object;
        }
        public override Rect GetBounds()
        {
            // Rect.Empty means no bounds were set, so the bounds computed from the stylus points
            // are used; any other value is returned unchanged.
            if (m_BoundsRect==Rect.Empty)
                return base.GetBounds();
            else
                return m_BoundsRect;
        }
    }
}
