/*
 * Defines the callbacks the update flow uses to drive the main window: progress, status, log and
 * install texts, visibility and button states.
 */
using System.Windows;
using System.Windows.Controls;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace soltalio
{
    interface IMainWindowUI
    {
        void InitTotalProgress(int needDownloadCount);

        /// <summary>
        /// The status argument carries FileItem's raw download state, where -1 marks an error.
        /// </summary>
        void SetFileProgress(Entity.FileItem fileItem, long totalBytes, long downloadBytes, int status);

        void SetUIStatus(MainWindow.UIStatus status);

        void SetUpdateLog(string text);

        void SetInstallStatus(string text);

        void ShowVisible();

        void SetInstallButtonEnable(bool enable);

        void SetReInstallButtonEnable(bool enable);
    }
}
