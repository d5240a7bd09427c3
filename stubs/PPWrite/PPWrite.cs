// Stand-in for the pen-pad SDK wrapper ppwrite_dll_wrapper (PPWrite): a device SDK that can't be had.
// It holds only the members RobotpenPad calls. There is no pad receiver here: the service starts,
// no device ever reports, and commands to pads reach none.
using System;

namespace ppwrite_dll_wrapper
{
    public struct Init_Param
    {
        public bool optimize;
    }

    /// <summary>
    /// Key codes a pad reports in an answer result, one byte per key.
    /// </summary>
    public enum keyPressEnum
    {
        keyPressA = 1,
        keyPressB,
        keyPressC,
        keyPressD,
        keyPressE,
        keyPressF,
        keyPressTrue,
        keyPressFalse,
        keyPressCancel,
        keyPressOk
    }

    public delegate void DeviceMacEvent(IntPtr ctx, string mac);
    public delegate void DeviceNameEvent(IntPtr ctx, string mac, string name);
    public delegate void DeviceNameResultEvent(IntPtr ctx, string mac, int res, string name);
    public delegate void DeviceDisconnectEvent(IntPtr ctx, IntPtr mac);
    public delegate void DeviceOriginDataEvent(IntPtr ctx, IntPtr mac, ushort status, ushort x, ushort y, ushort pressure);
    public delegate void DeviceOptimizeDataEvent(IntPtr ctx, IntPtr mac, ushort status, ushort x, ushort y, float width, float speed);
    public delegate void DeviceKeyPressEvent(IntPtr ctx, IntPtr mac, int key);
    public delegate void DeviceAnswerResultEvent(IntPtr ctx, IntPtr mac, int resID, IntPtr result, int size);
    public delegate void DeviceErrorEvent(IntPtr ctx, string mac, int cmd, string msg);

    public class PPWrite
    {
#pragma warning disable CS0067 // no pad ever reports here
        public event DeviceMacEvent deviceMacEvt_;
        public event DeviceNameEvent deviceNameEvt_;
        public event DeviceNameResultEvent deviceNameResult_;
        public event DeviceDisconnectEvent deviceDisconnectEvt_;
        public event DeviceOriginDataEvent deviceOriginDataEvt_;
        public event DeviceOptimizeDataEvent deviceOptimizeDataEvt_;
        public event DeviceKeyPressEvent deviceKeyPressEvt_;
        public event DeviceAnswerResultEvent deviceAnswerResultEvt_;
        public event DeviceErrorEvent deviceError_;
#pragma warning restore CS0067

        private bool m_bStarted;

        public bool init(ref Init_Param param, bool b)
        {
            return true;
        }

        public bool start()
        {
            m_bStarted = true;
            return true;
        }

        public void stop()
        {
            m_bStarted = false;
        }

        public bool configNet(string ip, int port, bool b1, bool b2, string s)
        {
            return m_bStarted;
        }

        /// <summary>
        /// No pad is connected, so a command to a pad reaches none.
        /// </summary>
        public bool sendStartAnswer(int type, int size, IntPtr data, string mac)
        {
            return false;
        }

        public bool sendStopAnswer(string mac)
        {
            return false;
        }

        public bool sendEndAnswer(string mac)
        {
            return false;
        }
    }
}
