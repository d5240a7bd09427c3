namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    /// <summary>
    /// 图像范围选择完成委托
    /// </summary>
    /// <param name="args"></param>
    public delegate void ImageCropCompletedEventHandler(ImageCropCompletedEventArgs args);
}
