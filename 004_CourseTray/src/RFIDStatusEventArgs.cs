/*
 * Carries an RFID status report as event data: a status value, an error code and a message, all
 * set once by the constructor and read-only afterward.
 */
using CourseCommon;
using CourseCommon.Utils;
using System;
using System.Windows.Interop;
using System.Windows;

namespace CourseTray
{
    /*
        RFID功能
     */
    public class RFIDStatusEventArgs : EventArgs
    {
        public readonly int rfid_status;
        public readonly int error_code;
        public readonly string msg;

        public RFIDStatusEventArgs(int status, int errorcode, string msg_str)
        {
            this.rfid_status = status;
            this.error_code = errorcode;
            this.msg = msg_str;
        }
    }
}
