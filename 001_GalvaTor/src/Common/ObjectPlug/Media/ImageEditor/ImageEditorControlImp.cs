/*
 * A page element that shows a picture loaded from the path in its control info. The control
 * element is built on first read; it takes its size from the picture while the draggable size is
 * still NaN and hooks the container's hide, show and refresh events. A refresh from the container
 * loads the new picture through RefreshImage and pushes an ImageCropMattingCommand holding the old
 * and new paths; undo and redo call RefreshImage again. SetBackground makes the current picture
 * the page background, also as an undoable command.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.ObjectPlug.Media.Command;
using GalvaTor.Common.ObjectPlug.Media.Base;
using System.Windows;
using System.Windows.Media.Imaging;
using GalvaTor.Common.ObjectPlug.ImageEditor;
using GalvaTor.Common.Utils;
using Newtonsoft.Json;
using System.IO;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Entitys;
using GalvaTor.Common.IPlug.Command;

namespace GalvaTor.Common.ObjectPlug.Media.ImageEditor
{
    public class ImageEditorControlImp : MediaBaseImp
    {
        /// <summary>
        /// Left out of JSON output; ControlElement rebuilds it from ResSourcePath.
        /// </summary>
        [JsonIgnore]
        public UCImageContainer UCImageContainer { get; private set; }

        public ImageEditorControlImp() : base()
        {
            // These fill the four fields that MediaBaseImp exposes through its overrides.
            m_Info = new ImageEditorInfo();
            m_IControlInfo = new ObjectControlInfoBase();
            m_Editable = new EditableBase();
            m_Draggable = new DraggableBase();
        }

        public override FrameworkElement ControlElement
        {
            get
            {
                if (UCImageContainer == null)
                {
                    // When the file is missing, null is returned and nothing is cached, so a later
                    // read tries again.
                    if (!File.Exists(m_IControlInfo.ResSourcePath))
                    {
                        return null;
                    }

                    UCImageContainer = new UCImageContainer();
                    BitmapImage image = AppHelper.GetBitmapImage(m_IControlInfo.ResSourcePath);

                    // NaN means no size has been set yet, so the picture's pixel size is used; an
                    // 800 by 600 image gives Width 800 and Height 600. A size that is already set
                    // is kept.
                    if (double.IsNaN(m_Draggable.Width))
                    {
                        m_Draggable.Width = image.PixelWidth;
                    }

                    if (double.IsNaN(m_Draggable.Height))
                    {
                        m_Draggable.Height = image.PixelHeight;
                    }

                    UCImageContainer.Source = image;
                    UCImageContainer.Width = m_Draggable.Width;
                    UCImageContainer.Height = m_Draggable.Height;
                    UCImageContainer.FillPath = m_IControlInfo.ResSourcePath;
                    // These handlers are attached only here, inside the one-time creation branch,
                    // so each one is attached once per container.
                    UCImageContainer.HideContollerEvent += UCImageContainer_HideContollerEvent;
                    UCImageContainer.ShowContollerEvent += UCImageContainer_ShowContollerEvent;
                    UCImageContainer.RefreshContollerEvent += UCImageContainer_RefreshContollerEvent;
                }

                return UCImageContainer;
            }
        }

        /// <summary>
        /// 设置页面为此图片背景
        /// </summary>
        public void SetBackground()
        {
            // This reads UCImageContainer directly, so ControlElement must already have created
            // it.
            var newValBackgroundEntity = new BackgroundEntity()
            {
                Type = BackgroundType.Image,
                ImagePath = UCImageContainer.FillPath
            };
            // The command is pushed before the assignment below, so it captures the page's old
            // background alongside the new one.
            CommandManager.Instance.Push(new ChangeBackgroundCommand(CurrentPage, CurrentPage.PageInfo.BackgroundData.Clone(), newValBackgroundEntity.Clone()));

            CurrentPage.PageInfo.BackgroundData = newValBackgroundEntity;
        }

        /// <summary>
        /// The old path is read before RefreshImage overwrites it. The command is pushed after the
        /// change is applied, so it records a change that has already been made.
        /// </summary>
        private void UCImageContainer_RefreshContollerEvent(string obj)
        {
            var oldValue = m_IControlInfo.ResSourcePath;
            RefreshImage(obj);
            CommandManager.Instance.Push(new ImageCropMattingCommand(this, oldValue, obj));
        }

        internal void RefreshImage(string imgPath)
        {
            // The size is always reset to the new picture's pixel size, replacing any earlier
            // resize.
            m_IControlInfo.ResSourcePath = imgPath;

            // 需要刷新页面，是因为刷新之后修改了控件的长宽值，需要重新调整 IsMini
            BitmapImage image = AppHelper.GetBitmapImage(m_IControlInfo.ResSourcePath);
            m_Draggable.Width = image.PixelWidth;
            m_Draggable.Height = image.PixelHeight;

            UCImageContainer.Source = image;
            UCImageContainer.Width = m_Draggable.Width;
            UCImageContainer.Height = m_Draggable.Height;
            UCImageContainer.FillPath = m_IControlInfo.ResSourcePath;

            // 刷新 + 重新显控制器，需要等一段时间
            System.Threading.ThreadPool.QueueUserWorkItem((obj) =>
            {
                if (obj is System.Windows.Threading.Dispatcher dispatcher)
                {
                    dispatcher.Invoke(() =>
                    {
                        CurrentPage.InvalidateMeasure();
                    });
                    System.Threading.Thread.Sleep(100);
                    dispatcher.Invoke(() =>
                    {
                        // Skipped when no controller is attached.
                        if (Controller == null)
                        {
                            return;
                        }

                        Controller.ShowController();
                        Controller.RefreshController();
                    });
                }
            }, System.Windows.Threading.Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Hide and show requests from the container go to the selection controller and are ignored
        /// when there is none.
        /// </summary>
        private void UCImageContainer_HideContollerEvent()
        {
            if (Controller == null)
            {
                return;
            }

            Controller.HideController();
        }

        private void UCImageContainer_ShowContollerEvent()
        {
            if (Controller == null)
            {
                return;
            }

            Controller.ShowController();
        }
    }
}
