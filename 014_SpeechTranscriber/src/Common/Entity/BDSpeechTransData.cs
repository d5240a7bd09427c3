/*
 * Holds one message from a speech transcription service and classifies it. IsOK treats error
 * number zero as success, IsNeedRestart flags other errors, and GetDataType maps the type text to
 * an enum.
 */
using System;
using SpeechTranscriber.Common.Enums;

namespace SpeechTranscriber.Common.Entity
{
    public class BDSpeechTransData
    {
        public string err_msg { get; set; }
        public Int32 err_no { get; set; }
        public Int64 log_id { get; set; }
        public string result { get; set; }
        public string sn { get; set; }
        public string type { get; set; }
        public bool IsOK()
        {
            return err_no == 0;
        }

        public bool IsNeedRestart()
        {
            // Codes -3003, -3005 and -3013 are non-zero, so they fail IsOK, but they do not ask
            // for a restart.
            return err_no!=0 && err_no != -3003 && err_no !=-3005 && err_no != -3013;
        }
        public BDSpeechTransDataType GetDataType()
        {
            BDSpeechTransDataType type = BDSpeechTransDataType.None;
            // Type text that matches none of the three exact, case-sensitive strings, null
            // included, leaves the result as None.
            switch (this.type)
            {
                case "MID_TEXT":
                    type = BDSpeechTransDataType.MidText;
                    break;
                case "FIN_TEXT":
                    type = BDSpeechTransDataType.FinText;
                    break;
                case "HEARTBEAT":
                    type = BDSpeechTransDataType.Heartbeat;
                    break;
            }
            return type;
        }

    }
}
