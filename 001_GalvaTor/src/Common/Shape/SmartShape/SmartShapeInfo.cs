/*
 * Describes the smart-recognition shape entry: a fixed identifier, a display name, normal and
 * clicked icons as WPF pack URIs into the GalvaTor assembly, a state that starts inactive but
 * enabled, and TargetType, which names SmartShapeInkImp as the class that recognizes and builds
 * strokes.
 */
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using GalvaTor.Common.Utils;
using System;
using System.Windows;
using System.Windows.Ink;

namespace GalvaTor.Common.Shape.SmartShape
{
    public class SmartShapeInfo: ShapeInfoBase
    {
        public SmartShapeInfo()
        {
            this.m_Guid = "E168DFB9-9D13-419B-9375-C57E1F150680";
            this.m_Name = "智能识别";
            this.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/intelligence.png";
            this.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/intelligence-2.png";
            this.m_IsActive = false;
            this.m_IsEnable = true;
        }
        public override Type TargetType
        {
            get
            {
                return typeof(SmartShapeInkImp);
            }
        }
    }
}
