/*
 * Image button variants: Default is zero, followed by InkPlug.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace GalvaTor.Common.UI.CustomButton
{
    /// <summary>
    /// 图像按钮类型
    /// </summary>
    public enum ImgButtonType
    {
        Default = 0,
        InkPlug
    }
}
