/*
 * Drives a running PowerPoint from JSON commands whose integer action means play (1), previous
 * (2), next (3) or stop (4). PPTControl first tries the PowerPoint Automation object obtained
 * through COM. When that object cannot be obtained, or a call on it throws at the outer level, it
 * falls back to KeyControll, which brings a PowerPoint window forward with user32 calls and sends
 * it a keystroke. switchToPpt uses getPptProcess to check that a POWERPNT process exists before
 * picking a window, and sendKey relies on that window already having focus. No state is kept
 * between commands, and each action looks up the application object again.
 */
using log4net;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Window = System.Windows.Window;

namespace CourseToolBar
{
    /// <summary>
    /// All members are static, so callers use the class without creating an instance.
    /// </summary>
    public class PPTController
    {

        // 查找窗口的API函数，根据类名或窗体名，如果为NULL则匹配所有
        // 如果目标窗口没有找到则返回0
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private extern static IntPtr FindWindow(string lpClassName, string lpWindowName);

        // 激活窗口的API函数
        [DllImport("user32.dll", EntryPoint = "SetFocus")]
        public extern static IntPtr SetFocus(IntPtr hWnd);

        // 切换到指定窗口的API函数
        [DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        /// <summary>
        /// Any action other than 1 to 4 falls to the default branch and does nothing. A payload
        /// that fails to parse is only logged; no keystroke is sent, because the action is unknown.
        /// </summary>
        public static void PPTControl(JObject jsonobj, ILog debugLogger, ILog errorLogger)
        {
            debugLogger.Debug("PPTController:PPTControl");
            try
            {
                // The JObject is turned back into text and deserialized into the typed command; a
                // malformed payload throws here and lands in the outermost catch.
                Utils.CMDContentPPTControl pptControlInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Utils.CMDContentPPTControl>(jsonobj.ToString());
                debugLogger.Debug("PPTController:pptControl action:" + pptControlInfo.action);
                switch (pptControlInfo.action)
                {
                    case 1:  //play
                        debugLogger.Debug("PPTController:PPTControl action play");
                        //使用COM接口控制
                        try
                        {
#pragma warning disable CA1416 // 验证平台兼容性
                            // Marshal.GetActiveObject throws when no PowerPoint instance is
                            // registered as running, which leads to the catch below and the
                            // Shift+F5 keystroke fallback.
                            object _object = Marshal.GetActiveObject("PowerPoint.Application");
                            debugLogger.Debug("PPTController:Application Object:" + _object);
                            if (_object != null)
                            {
                                debugLogger.Debug("PPTController:Application ObjectType:" + _object.GetType());
                            }
                            // The `as` cast gives null instead of throwing when the object is not
                            // the interop Application, and that case is handled just below.
                            Microsoft.Office.Interop.PowerPoint.Application pptApp = _object as Microsoft.Office.Interop.PowerPoint.Application;
                            if (pptApp == null)
                            {
                                debugLogger.Debug("PPTController:Application is null");
                                debugLogger.Error("PPTController:Application is null");
                                //po innterface failed,use key control
                                KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                                // The return keeps the null pptApp from being used further down
                                // after the keystroke fallback has run.
                                return;
                            }
                            // This throws when no presentation is open, which sends control to the
                            // key fallback.
                            Presentation ppt = pptApp.ActivePresentation;
                            bool isPlaying = false;
                            // During a full-screen show, reading ActiveWindow throws, and the
                            // catch reads that as playing; when it succeeds, only ppViewSlide sets
                            // isPlaying, and every other view starts a new show.
                            try
                            {
                                DocumentWindow docWin = pptApp.ActiveWindow;
                                debugLogger.Debug("PPTController:Get ActiveWindow,PPT is not playing,ViewType:" + docWin.ViewType);
                                isPlaying = docWin.ViewType == PpViewType.ppViewSlide;
                            }
                            catch (Exception)
                            {
                                debugLogger.Debug("PPTController:Can't get ActiveWidnow, PPT is playing");
                                isPlaying = true;
                            }

                            if (isPlaying)   //正在播放
                            {
                                // If the presentation has no running show, reading SlideShowWindow
                                // throws, and the catch below sends Shift+F5 instead.
                                debugLogger.Debug("PPTController:PPT is playing,to active,State:" + ppt.SlideShowWindow.View.State);
                                ppt.SlideShowWindow.Activate();
                            }
                            else     //尚未播放
                            {
                                debugLogger.Debug("PPTController:PPT is not playing,to play");
                                SlideShowSettings showSettings = ppt.SlideShowSettings;
                                // The slide number is read before Run(), while the editing window
                                // is still active. If the selection holds no slide range, this
                                // throws and the key fallback runs.
                                int currentSlideNum = pptApp.ActiveWindow.Selection.SlideRange.SlideNumber;
                                SlideShowWindow showInfo = showSettings.Run();
                                // For example, with slide 5 selected, Run() opens the show and
                                // GotoSlide(5) jumps to it.
                                showInfo.View.GotoSlide(currentSlideNum);//设置当前页是鼠标选中页，否则从头放映
                                // Top is the show window's vertical position, so setting it to 0
                                // moves the window to the top edge.
                                showInfo.Top = 0;//演示窗口置顶
                                showInfo.Activate();
                            }
#pragma warning restore CA1416 // 验证平台兼容性
                        }
                        catch (Exception e)
                        {
                            debugLogger.Error("PPTController:pptControl action play error:" + e);
                            errorLogger.Error("PPTController:pptControl action play error:" + e);
                            //po innterface failed,use key control
                            KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                        }
                        break;
                    case 2:  //prev
                        debugLogger.Debug("PPTController:PPTControl action previous");
#pragma warning disable CA1416 // 验证平台兼容性
                        try
                        {
                            // The previous action repeats the lookup. Here a null result goes
                            // straight to the key fallback, without extra logging.
                            Microsoft.Office.Interop.PowerPoint.Application pptApp = Marshal.GetActiveObject("PowerPoint.Application") as Microsoft.Office.Interop.PowerPoint.Application;
                            if (pptApp != null)
                            {
                                try
                                {
                                    // While a show runs, the show window is moved and activated
                                    // and then steps back once. With no show, these calls throw,
                                    // and the inner catch moves the selection in the editing view
                                    // instead.
                                    pptApp.ActivePresentation.SlideShowWindow.Top = 0;//演示窗口置顶
                                    pptApp.ActivePresentation.SlideShowWindow.Activate();
                                    pptApp.ActivePresentation.SlideShowWindow.View.Previous();
                                }
                                catch
                                {
                                    try
                                    {
                                        // Slides are numbered from 1, so the result is clamped.
                                        // With slide 1 selected, cur becomes 0 and is reset to 1,
                                        // so the selection stays on the first slide.
                                        int cur = pptApp.ActiveWindow.Selection.SlideRange.SlideNumber - 1;
                                        if (cur <= 0)
                                        {
                                            cur = 1;
                                        }
                                        // Failures in this editing-view path are swallowed by the
                                        // empty catch. No key fallback is tried from here.
                                        pptApp.ActivePresentation.Slides[cur].Select();
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                //po innterface failed,use key control
                                KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                            }
                        }
                        catch (Exception e)
                        {
                            debugLogger.Error("PPTController:pptControl action previous error:" + e);
                            errorLogger.Error("PPTController:pptControl action previous error:" + e);
                            //po innterface failed,use key control
                            KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                        }
#pragma warning restore CA1416 // 验证平台兼容性
                        break;

                    case 3:  //nxt
                        debugLogger.Debug("PPTController:PPTControl action next");
#pragma warning disable CA1416 // 验证平台兼容性
                        try
                        {
                            // The next action follows the same order as previous: show window
                            // first, then the editing-view selection, and the keystroke only if
                            // the COM object is missing or throws.
                            Microsoft.Office.Interop.PowerPoint.Application pptApp = Marshal.GetActiveObject("PowerPoint.Application") as Microsoft.Office.Interop.PowerPoint.Application;
                            if (pptApp != null)
                            {
                                try
                                {
                                    pptApp.ActivePresentation.SlideShowWindow.Top = 0;//演示窗口置顶
                                    pptApp.ActivePresentation.SlideShowWindow.Activate();
                                    pptApp.ActivePresentation.SlideShowWindow.View.Next();
                                }
                                catch
                                {
                                    try
                                    {
                                        int total = pptApp.ActivePresentation.Slides.Count;
                                        // Unlike previous, next wraps around. With 10 slides and
                                        // slide 10 selected, cur becomes 11, which is more than
                                        // 10, so it is reset to 1.
                                        int cur = pptApp.ActiveWindow.Selection.SlideRange.SlideNumber + 1;
                                        if (cur > total)
                                        {
                                            cur = 1;
                                        }
                                        pptApp.ActivePresentation.Slides[cur].Select();
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                //po innterface failed,use key control
                                KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                            }
                        }
                        catch (Exception e)
                        {
                            debugLogger.Error("PPTController:pptControl action next error:" + e);
                            errorLogger.Error("PPTController:pptControl action next error:" + e);
                            //po innterface failed,use key control
                            KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                        }

#pragma warning restore CA1416 // 验证平台兼容性
                        break;
                    case 4:  //stop
                        debugLogger.Debug("PPTController:PPTControl action stop");
#pragma warning disable CA1416 // 验证平台兼容性
                        try
                        {
                            Microsoft.Office.Interop.PowerPoint.Application pptApp = Marshal.GetActiveObject("PowerPoint.Application") as Microsoft.Office.Interop.PowerPoint.Application;
                            if (pptApp != null)
                            {
                                try
                                {
                                    // Exit ends a running show. With no show running, the
                                    // exception is swallowed and nothing else happens, not even
                                    // the Esc keystroke.
                                    pptApp.ActivePresentation.SlideShowWindow.View.Exit();
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                //po innterface failed,use key control
                                KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                            }
                        }
                        catch (Exception e)
                        {
                            debugLogger.Error("PPTController:pptControl action stop error:" + e);
                            errorLogger.Error("PPTController:pptControl action stop error:" + e);
                            //po innterface failed,use key control
                            KeyControll(pptControlInfo.action, debugLogger, errorLogger);
                        }
#pragma warning restore CA1416 // 验证平台兼容性
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // This also catches anything thrown by a KeyControll call made from one of the
                // inner catch blocks.
                debugLogger.Error("PPTController:pptControl parse content failed:" + e);
                errorLogger.Error("PPTController:pptControl parse content failed:" + e);
            }
        }

        /// <summary>
        /// key控制ppt
        /// </summary>
        /// <param name="action"></param>
        /// <param name="debugLogger"></param>
        /// <param name="errorLogger"></param>
        private static void KeyControll(int action, ILog debugLogger, ILog errorLogger)
        {
            debugLogger.Debug("PPTController:use KeyControll");
            // Shift+F5 starts a show from the current slide, Up and Down move in both the show and
            // the editing view, and Esc leaves the show. In every case the key is sent only when
            // switchToPpt returns true.
            switch (action)
            {
                case 1:  //play
                    if (switchToPpt(debugLogger, errorLogger))
                    {
                        sendKey("+{F5}", debugLogger);
                    }
                    break;
                case 2:  //prev
                    if (switchToPpt(debugLogger, errorLogger))
                    {
                        sendKey("{UP}", debugLogger);
                    }
                    break;

                case 3:  //nxt
                    if (switchToPpt(debugLogger, errorLogger))
                    {
                        sendKey("{DOWN}", debugLogger);
                    }
                    break;

                case 4:  //stop
                    if (switchToPpt(debugLogger, errorLogger))
                    {
                        sendKey("{ESC}", debugLogger);
                    }
                    break;

                default:
                    break;
            }
        }


        private static System.Diagnostics.Process getPptProcess(ILog debugLogger, ILog errorLogger)
        {
            try
            {
                // When several PowerPoint processes run, the first one in the returned array is
                // used. Which one that is depends on enumeration order.
                System.Diagnostics.Process[] pptAllProcess = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
                if (pptAllProcess.Length > 0)
                {
                    return pptAllProcess[0];
                }
                else
                {
                    debugLogger.Debug("PPTController:PPT Process is null");
                    // A null result here, or from the catch, makes switchToPpt return false, so no
                    // key is sent.
                    return null;
                }
            }
            catch (Exception e)
            {
                debugLogger.Error("PPTController:getPptProcess failed:" + e);
                errorLogger.Error("PPTController:getPptProcess failed:" + e);
                return null;
            }
        }
        /// <summary>
        /// 切换到ppt窗口
        /// </summary>
        /// <param name="debugLogger">debug logger</param>
        /// <param name="errorLogger">error logger</param>
        /// <returns>if true , ppt process is not null</returns>
        private static bool switchToPpt(ILog debugLogger, ILog errorLogger)
        {
            // The process serves only as a presence check and as the source of the fallback window
            // handle.
            System.Diagnostics.Process pptProcess = getPptProcess(debugLogger, errorLogger);
            if (pptProcess != null)
            {
                try
                {
                    // A null window title makes FindWindow match any top-level window of class
                    // ScreenClass. That window is tried first, so it wins over the process's main
                    // window.
                    IntPtr pptHanle = FindWindow("ScreenClass", null);
                    if (pptHanle != IntPtr.Zero)
                    {
                        debugLogger.Debug("PPTController:switchToPpt find window");
                        // SwitchToThisWindow with fAltTab true and then SetFocus are called in
                        // this order. Their return values are ignored.
                        SwitchToThisWindow(pptHanle, true);
                        SetFocus(pptHanle);
                    }
                    else
                    {
                        debugLogger.Debug("PPTController:switchToPpt process mainwindow");
                        // MainWindowHandle is IntPtr.Zero when the process has no main window. The
                        // value is passed on as it is, and true is still returned.
                        pptHanle = pptProcess.MainWindowHandle;
                        SwitchToThisWindow(pptHanle, true);
                        SetFocus(pptHanle);
                    }
                    // True means only that a PowerPoint process was found and the user32 calls did
                    // not throw. It does not confirm that the window gained focus.
                    return true;
                }
                catch (Exception e)
                {
                    debugLogger.Error("PPTController:switchToPpt failed:" + e);
                    errorLogger.Error("PPTController:switchToPpt failed:" + e);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 给当前窗口发送键值
        /// </summary>
        /// <param name="key">键值</param>
        private static void sendKey(string key, ILog debugLogger)
        {
            debugLogger.Debug("PPTController:sendKey:" + key);
            // The pause gives the window switch time to take effect before the keystroke. SendKeys
            // targets whatever window is in the foreground at that moment.
            System.Threading.Thread.Sleep(100);
            // SendWait blocks until the target has processed the keystroke, and the pause that
            // follows adds further settling time.
            System.Windows.Forms.SendKeys.SendWait(key);
            System.Threading.Thread.Sleep(100);
            // Flush processes any messages still queued, so the keystroke is fully handled before
            // control returns to the caller.
            System.Windows.Forms.SendKeys.Flush();
        }
    }
}
