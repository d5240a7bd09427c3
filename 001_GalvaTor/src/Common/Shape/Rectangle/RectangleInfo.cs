/*
 * Describes the rectangle shape entry: a fixed identifier, a display name, normal and clicked
 * icons given as WPF pack URIs into the GalvaTor assembly, a state that starts inactive but
 * enabled, and TargetType, which names RectangleInkImp as the class that builds rectangle strokes.
 */
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using GalvaTor.Common.Utils;
using System;
using System.Windows;

namespace GalvaTor.Common.Shape.Rectangle
{
    public class RectangleInfo : ShapeInfoBase
    {
        public RectangleInfo()
        {
            this.m_Guid = "85845631-630E-4B1D-B07F-FSDFSSD6E0E933";
            this.m_Name = "矩形";
            this.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/rectangle.png";
            this.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/rectangle-2.png";
            this.m_IsActive = false;
            this.m_IsEnable = true;
        }
        public override Type TargetType
        {
            get
            {
                return typeof(RectangleInkImp);
            }
        }
    }
}
