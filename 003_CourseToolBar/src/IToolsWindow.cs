using System.Collections.Generic;
using System.Windows;
using CourseCommon.Utils;
using CourseToolBar.TBControl;

namespace CourseToolBar
{
    /// <summary>
    /// What HandleCenter and HandleButton ask of the toolbar window.
    /// </summary>
    public interface IToolsWindow
    {
        HandleButton GetHandleButton();
        HandleCenter GetHandleCenter();
        bool SyncScreenIsEnable();
        bool IsSpeechTransEnabled();
        bool IsScreenRecorderEnabled();
        void Free();
        void SetIsDrag(bool isDrag);
        void Side();
        void CmdSide();
        void SetSyncScreenButton(bool started);
        void SetSyncScreenButtonEnable(bool enable);
        void ShowMoreTools();
        void CloseMoreTools();
        void ApplyImageButtons(MSAction action);
        void ApplyImageButtons(Dictionary<string, TBImageButton> buttons);
        void SetLiveButton(bool started);
        void SetSpeechTransButton(bool started);
        void SetScreenRecorderButton(bool started);
        void SetSpeechTransButtonEnable(bool enable);
        void SetScreenRecorderButtonEnable(bool enable);
        TBImageButton GetFirstEmptyButton(string category);
        Dictionary<string, TBImageButton> GetUIButtons(bool containEmpty);
        void SetBtnSwitchDropVisible(Visibility visibility);
    }
}
