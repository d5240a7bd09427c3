/*
 * Button variant that sets NormalImage to SelectImgPath or UnSelectImgPath on Select and UnSelect;
 * its IsSelected override keeps a plain field, not the dependency property.
 */
namespace GalvaTor.Common.UI.CustomButton
{
    class ImgTextButton : ImgButton
    {
        public string SelectImgPath { get; set; }
        public string UnSelectImgPath { get; set; }

        public void Select()
        {
            IsSelected = true;
            NormalImage = SelectImgPath;
        }
        public void UnSelect()
        {
            IsSelected = false;
            NormalImage = UnSelectImgPath;
        }

        public override bool IsSelected { get; internal set; }
    }
}
