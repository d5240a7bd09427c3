/*
 * Describes the wavy-line shape tool. The constructor sets its identifier, display name, normal
 * and clicked toolbar images and its state flags, and TargetType names WavyLineInkImp as the ink
 * type paired with this description.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;
using System.Windows;
using System.Windows.Ink;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.WavyLine
{
    public class WavyLineInfo : ShapeInfoBase
    {
        public WavyLineInfo()
        {
            m_Guid = "653AF81A-C973-49CF-BFD8-D5SDFEE2ERFGGSS5D5";
            m_Name = "波浪线";
            // These pack URIs resolve to image resources inside the GalvaTor assembly.
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/w-line.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/w-line-2.png";
            // The tool starts inactive but enabled.
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType
        {
            get { return typeof (WavyLineInkImp); }
        }
    }
}
