/*
 * Undo/redo record for swapping an image element's picture. It keeps the image path from before
 * and after the change and reapplies one of them through RefreshImage. Undo and Redo both do
 * nothing and return false unless the element's page is the current page.
 */
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.ObjectPlug.Media.ImageEditor;

namespace GalvaTor.Common.ObjectPlug.Media.Command
{
    /// <summary>
    /// 裁剪图片命令
    /// </summary>
    internal class ImageCropMattingCommand : CommandBase, ICommand
    {
        private ImageEditorControlImp m_ImageEditorControlImp;
        private string m_OldValue;
        private string m_NewValue;

        public ImageCropMattingCommand(ImageEditorControlImp imageEditorControlImp, string oldValue, string newValue)
        {
            m_ImageEditorControlImp = imageEditorControlImp;
            m_OldValue = oldValue;
            m_NewValue = newValue;
        }

        public new bool Undo()
        {
            if (!IsCurrentPage(m_ImageEditorControlImp.CurrentPage))
            {
                return false;
            }

            // RefreshImage also resets the size to the old picture's pixel size, so a resize made
            // before the change is not restored.
            m_ImageEditorControlImp.RefreshImage(m_OldValue);
            return true;
        }

        public new bool Redo()
        {
            if (!IsCurrentPage(m_ImageEditorControlImp.CurrentPage))
            {
                return false;
            }

            m_ImageEditorControlImp.RefreshImage(m_NewValue);
            return true;
        }
    }
}
