/*
 * Metadata for the dashed-line tool: a fixed identifier, a display name, and normal and clicked
 * icon URIs. It starts inactive but enabled, and TargetType names ImaginaryLineInkImp as the class
 * to create for it.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.Shape.ImaginaryLine {
    /// <summary>
    ///虚线对象信息
    /// </summary>
    public class ImaginaryLineInfo : ShapeInfoBase {
        public ImaginaryLineInfo() {
            m_Guid = "67C257C9-31A8-42C2-8493-8EDF20210075";
            m_Name = "虚线";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/d-line.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/d-line-2.png";

            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType {
            get {return typeof(ImaginaryLineInkImp);}
        }
    }
}
