using System;
using System.Collections.Generic;
using System.Windows;
using GalvaTor.Blackboard;
using GalvaTor.Common.Utils.Log;
using GalvaTor.EndClass;
using GalvaTor.Log;
using GalvaTor.Responder;
using GalvaTor.ScreenBrush;
using GalvaTor.Screenshot;
using GalvaTor.SpotLight;
using Newtonsoft.Json.Linq;

namespace GalvaTor.Common
{
    /// <summary>
    /// The air app inside the toolbar: polls the local service as target 5 (AirApp) and opens the
    /// window each command names (31 or 18 with {"type":n}, n a ResourceType), closes it on 19
    /// with the same type, and closes them all when the service stops. A type whose window is open
    /// brings it to the front (the blackboard also takes a new screenshot as a page). The pad's
    /// strokes (53) are drawn on the open screen pen. Its own sends (the pen strokes) go out
    /// through the same link.
    /// </summary>
    public class AirService
    {
        private static readonly object m_Locker = new object();
        private static AirService m_Instance;

        private readonly Dictionary<ResourceType, Window> m_Windows = new Dictionary<ResourceType, Window>();
        private MiniServerCommManager m_CommManager = new MiniServerCommManager();
        private bool m_IsStarted;

        /// <summary>
        /// Who was picked already, handed to the next random pick so others come first.
        /// </summary>
        private List<string> m_PickedStudentList;
        private List<string> m_PickedGroupList;

        public static AirService Instance
        {
            get
            {
                lock (m_Locker)
                {
                    return m_Instance ?? (m_Instance = new AirService());
                }
            }
        }

        private AirService()
        {
        }

        /// <summary>
        /// Starts polling; a second call while it runs does nothing.
        /// </summary>
        public void StartService()
        {
            lock (m_Locker)
            {
                if (m_IsStarted)
                {
                    return;
                }
                m_IsStarted = true;
                m_CommManager.OnGetActionCompleted += CommManager_OnGetActionCompleted;
                m_CommManager.StartGetAction();
            }
            AirServiceLogger.Instance.WriteLog(LogLevel.Info, "AirService started");
        }

        /// <summary>
        /// Stops polling and closes the windows it opened.
        /// </summary>
        public void StopService()
        {
            lock (m_Locker)
            {
                if (!m_IsStarted)
                {
                    return;
                }
                m_IsStarted = false;
                m_CommManager.OnGetActionCompleted -= CommManager_OnGetActionCompleted;
                m_CommManager.StopGetAction();
                // A stopped link cannot poll again, so a new one waits for the next start.
                m_CommManager = new MiniServerCommManager();
            }
            OnUiThread(() =>
            {
                foreach (var type in new List<ResourceType>(m_Windows.Keys))
                {
                    CloseWindow(type);
                }
            });
            AirServiceLogger.Instance.WriteLog(LogLevel.Info, "AirService stopped");
        }

        public void SendAction(int cmdId, string content, MiniServerType type)
        {
            m_CommManager.SendAction(cmdId, content, type);
        }

        private void CommManager_OnGetActionCompleted(object sender, GetActionCompletedEventArgs e)
        {
            JObject action;
            try
            {
                action = JObject.Parse(e._result);
            }
            catch (Exception)
            {
                // An empty queue answers with no action.
                return;
            }
            AirServiceLogger.Instance.WriteLog(LogLevel.Info, "AirService action: " + e._result);
            var cmdId = (int?)action["cmd_id"];
            var content = action["content"] as JObject;
            var type = (ResourceType?)(int?)content?["type"];
            if (cmdId == (int)CommandIdType.BrushData)
            {
                // Strokes of the teacher's pad, drawn on the open screen pen.
                var strokes = action["content"] as JArray ?? new JArray(action["content"]);
                OnUiThread(() =>
                {
                    var brush = GetWindow(ResourceType.Brush) as BrushWindow;
                    foreach (var stroke in strokes)
                    {
                        brush?.Model.DrawInk(stroke);
                    }
                });
                return;
            }
            switch (cmdId)
            {
                case (int)CommandIdType.BrowserStartApp:
                case (int)CommandIdType.StartApp:
                    if (type != null)
                    {
                        OnUiThread(() => OpenWindow(type.Value));
                    }
                    break;
                case (int)CommandIdType.StopApp:
                    if (type != null)
                    {
                        OnUiThread(() => CloseWindow(type.Value));
                    }
                    break;
                case (int)CommandIdType.NotifyResponderId:
                    OnUiThread(() => (GetWindow(ResourceType.Responder) as ResponderWindow)?.StartPolling(content));
                    break;
            }
        }

        private static void OnUiThread(Action action)
        {
            Application.Current?.Dispatcher.BeginInvoke(action);
        }

        private Window GetWindow(ResourceType type)
        {
            Window window;
            return m_Windows.TryGetValue(type, out window) ? window : null;
        }

        /// <summary>
        /// The window of type, made and shown; the random pick opens only when its roster loads.
        /// </summary>
        internal void OpenWindow(ResourceType type)
        {
            var window = GetWindow(type);
            if (window != null)
            {
                // The blackboard asked again (a screenshot copied to the board) takes the
                // screenshot as a new page.
                (window as BlackboardWindow)?.Model.LoadScreenshootImage();
                window.Activate();
                return;
            }
            try
            {
                switch (type)
                {
                    case ResourceType.Brush:
                        window = new BrushWindow();
                        break;
                    case ResourceType.ScreenshotsAndSend:
                        window = new ScreenshotWindow();
                        break;
                    case ResourceType.Blackboard:
                        window = new BlackboardWindow();
                        break;
                    case ResourceType.Responder:
                        window = new ResponderWindow();
                        break;
                    case ResourceType.RandomSelection:
                        var randomSelection = new RandomSelection.RandomSelection(m_PickedStudentList, m_PickedGroupList);
                        if (!randomSelection.InitData())
                        {
                            MessageBox.Show("获取学生信息失败，请重试！", "", MessageBoxButton.OK);
                            return;
                        }
                        randomSelection.OnStudentDataPickedCompleted += list => m_PickedStudentList = list;
                        randomSelection.OnGroupDataPickedCompleted += list => m_PickedGroupList = list;
                        window = randomSelection;
                        break;
                    case ResourceType.EndClass:
                        window = new EndClassWindow();
                        break;
                    case ResourceType.Spotlight:
                        window = new SpotlightWindow { IsRemoteStart = true };
                        break;
                    default:
                        return;
                }
            }
            catch (Exception ex)
            {
                AirServiceLogger.Instance.WriteLog(LogLevel.Error, "AirService open " + type + " failed: " + ex);
                return;
            }
            m_Windows[type] = window;
            window.Closed += (s, e) => m_Windows.Remove(type);
            window.Show();
        }

        /// <summary>
        /// Closes the window of type the way its own close button does.
        /// </summary>
        internal void CloseWindow(ResourceType type)
        {
            var window = GetWindow(type);
            if (window is BrushWindow)
            {
                ((BrushWindow)window).Model.Close();
            }
            else if (window is RandomSelection.RandomSelection)
            {
                ((RandomSelection.RandomSelection)window).CloseWindow();
            }
            else
            {
                window?.Close();
            }
        }
    }
}
