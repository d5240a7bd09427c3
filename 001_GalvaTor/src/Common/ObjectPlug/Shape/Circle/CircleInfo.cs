/*
 * Registers the circle shape tool with its identifier, display name, and normal and clicked icons.
 * It starts inactive but enabled, with CircleInkImp as the TargetType to create.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.ObjectPlug.Shape.Circle
{
    public class CircleInfo : ShapeInfoBase
    {
        public CircleInfo()
        {
            m_Guid = "3E99B55E-DEF1-40AD-9334-321BA83BE9E0";
            m_Name = "圆";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/circular.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/circular-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType
        {
            get => typeof(CircleInkImp);
        }
    }
}
