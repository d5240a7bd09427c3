/*
 * Metadata for the isosceles triangle tool: a fixed identifier, a display name, and normal and
 * clicked icon URIs. It is inactive but enabled by default, and TargetType points at
 * IsoscelesTriangleInkImp so that class is created for the tool.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.Shape.IsoscelesTriangle {
    /// <summary>
    ///     等腰三角形
    /// </summary>
    public class IsoscelesTriangleInfo : ShapeInfoBase {
        public IsoscelesTriangleInfo() {
            m_Guid = "653AF81A-C973-49CF-BFD8-D52BC281E5D5";
            m_Name = "等腰三角形";

            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/an-triangle.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/an-triangle-2.png";

            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType {
            get {return typeof(IsoscelesTriangleInkImp);}
        }
    }
}
