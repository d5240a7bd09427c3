namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    /// <summary>
    /// 图像范围选择取消委托
    /// </summary>
    /// <param name="args"></param>
    public delegate void ImageCropCanceledEventHandler(ImageCropCompletedEventArgs args);
}
