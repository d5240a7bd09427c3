/*
 * Wraps a native screen-recording library for managed callers. ScreenRecorderSDK declares the
 * library's cdecl ANSI entry points, the record-parameter struct and the message callback type.
 * ScreenRecorderHelper exposes each entry point as a static call. If native code raises an access
 * violation, the helper logs it, shows a message box and returns a failure value.
 * CreateScreenRecorder yields an int handle that the start, stop, pause, resume and microphone
 * calls take back. Two event-argument classes that carry action results live alongside.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using ScreenRecorder.Log;

namespace ScreenRecorder.Model
{
    /// <summary>
    /// Event payload with one result string, assigned once in the constructor and readonly
    /// afterwards.
    /// </summary>
    public class GetActionCompletedEventArgs : EventArgs
    {
        public readonly string _result;
        public GetActionCompletedEventArgs(string result)
        {
            _result = result;
        }
    }

    /// <summary>
    /// Payload bundling a source string, a result, an error flag with its text, and an action. All
    /// five fields are readonly and set together by the one constructor.
    /// </summary>
    public class SendActionCompletedEventArgs : EventArgs
    {
        public readonly string src_url;
        public readonly string result;
        public readonly bool error;
        public readonly string erro_str;
        public readonly CourseCommon.Utils.MSAction action;

        public SendActionCompletedEventArgs(string src, string res, bool e, string e_str, CourseCommon.Utils.MSAction e_action)
        {
            src_url = src; result = res; error = e; erro_str = e_str; action = e_action;
        }
    }

    public class ScreenRecorderSDK
    {
        /// <summary>
        /// Sequential layout keeps the auto-properties' backing fields in declaration order, so the
        /// seven ints marshal as one by-value struct into StartScreenRecordTask.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct RecordParams
        {
            public int x { get; set; }
            public int y { get; set; }
            public int width { get; set; }
            public int height { get; set; }
            public int video_quality { get; set; }
            public int audio_type { get; set; }
            public int enable_microphone { get; set; }
        }

        /// <summary>
        /// Signature the native library invokes with a task handle, a message type and text. The
        /// delegate object passed to SetRecordMessageCallBack must stay referenced on the managed
        /// side, because the garbage collector does not track the pointer held by native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RecordMessageCallBack(int handle, int type, string data);

        /// <summary>
        /// Every import names the same library, which is loaded on the first call to any of them.
        /// Load failures such as DllNotFoundException are not AccessViolationException, so the
        /// helper wrappers let them propagate.
        /// </summary>
        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int InitScreenRecordSDK();

        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int CreateScreenRecordTask();

        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int StopScreenRecordTask(int handle);

        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int StartScreenRecordTask(int handle, RecordParams param);

        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int SetScreenRecordMicrophoneState(int handle, int isOpen);

        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int SetScreenRecordPauseState(int handle, int isPause);

        [DllImport("SDK\\ScreenRecorderSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static int SetRecordMessageCallBack(RecordMessageCallBack callBack);
    }

    public class ScreenRecorderHelper
    {
        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the catch below observe an
        /// AccessViolationException thrown from native code on .NET Framework. Any non-negative
        /// native return counts as success.
        /// </summary>
        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static bool Init()
        {
            try
            {
                return (ScreenRecorderSDK.InitScreenRecordSDK() >= 0);
            }
            catch (AccessViolationException ex)
            {
                // Every wrapper's failure path follows this shape: log, show a modal box with the
                // exception, then return false for bool wrappers or -1 for int ones.
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::Init exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return false;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static bool Release()
        {
            try
            {
                return true;
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::Release exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the native value unchanged as the task handle. The same -1 is produced when the
        /// call faults, so a fault and a native -1 look alike to the caller.
        /// </summary>
        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int CreateScreenRecorder()
        {
            try
            {
                return ScreenRecorderSDK.CreateScreenRecordTask();
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::CreateScreenRecorder exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return -1;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int StartRecord(int handle, ScreenRecorderSDK.RecordParams param)
        {
            try
            {
                return ScreenRecorderSDK.StartScreenRecordTask(handle, param);
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::StartRecord exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return -1;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int StopRecord(int handle)
        {
            try
            {
                return ScreenRecorderSDK.StopScreenRecordTask(handle);
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::StopRecord exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return -1;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int PauseRecord(int handle)
        {
            try
            {
                return ScreenRecorderSDK.SetScreenRecordPauseState(handle, 1);
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::PauseRecord exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return -1;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int ResumeRecord(int handle)
        {
            try
            {
                return ScreenRecorderSDK.SetScreenRecordPauseState(handle, 0);
            }
            catch (AccessViolationException ex) {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::ResumeRecord exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return -1;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int SetScreenRecordMicrophoneState(int handle, int isOpen)
        {
            try
            {
                return ScreenRecorderSDK.SetScreenRecordMicrophoneState(handle, isOpen);
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::SetMicrophoneState exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return -1;
            }
        }

        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static bool SetRecordMessageCallBack(ScreenRecorderSDK.RecordMessageCallBack callBack)
        {
            try
            {
                return (ScreenRecorderSDK.SetRecordMessageCallBack(callBack) >= 0);
            }
            catch (AccessViolationException ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error(string.Format("ScreenRecorderHelper::SetRecordMessageCallBack exception:{0}", ex), null);
                MessageBox.Show("发生异常：" + ex);
                return false;
            }
        }
    }

}
