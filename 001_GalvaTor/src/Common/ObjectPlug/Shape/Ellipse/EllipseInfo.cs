using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.ObjectPlug.Shape.Ellipse
{
    /// <summary>
    /// Registers the ellipse tool. TargetType names the ellipse ink class in the
    /// GalvaTor.Common.Shape.Ellipse namespace.
    /// </summary>
    public class EllipseInfo : ShapeInfoBase
    {
        public EllipseInfo()
        {
            m_Guid = "027072CF-7F77-4BED-9D02-D9AEC4D39E60";
            m_Name = "椭圆";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/ellipse.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/ellipse-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType
        {
            get => typeof(GalvaTor.Common.Shape.Ellipse.EllipseInkImp);
        }
    }
}
