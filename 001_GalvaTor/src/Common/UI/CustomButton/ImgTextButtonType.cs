/*
 * Image-and-text button variants: Default is zero, followed by Plug, MainMenu, MainPanel,
 * Controller, LayerPanel and InkColorButton.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace GalvaTor.Common.UI.CustomButton
{
    /// <summary>
    /// 图像文字按钮类型
    /// </summary>
    public enum ImgTextButtonType
    {
        Default = 0,
        Plug,
        MainMenu,
        MainPanel,
        Controller,
        LayerPanel,
        InkColorButton
    }
}
