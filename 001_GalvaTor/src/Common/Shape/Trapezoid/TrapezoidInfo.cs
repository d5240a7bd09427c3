/*
 * Describes the trapezoid shape entry: a fixed identifier, a display name, normal and clicked
 * icons as WPF pack URIs into the GalvaTor assembly, a state that starts inactive but enabled, and
 * TargetType, which names TrapezoidInkImp as the class that builds trapezoid strokes.
 */
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using GalvaTor.Common.Utils;
using System;
using System.Windows;
using System.Windows.Ink;

namespace GalvaTor.Common.Shape.Trapezoid
{
    public class TrapezoidInfo : ShapeInfoBase
    {
        public TrapezoidInfo()
        {
            this.m_Guid = "4FEF8D63-E91B-4DF5-8064-3AA47B8EE058";
            this.m_Name = "梯形";
            this.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/trapezoid.png";
            this.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/trapezoid-2.png";
            this.m_IsActive = false;
            this.m_IsEnable = true;
        }
        public override Type TargetType
        {
            get
            {
                return typeof(TrapezoidInkImp);
            }
        }
    }
}
