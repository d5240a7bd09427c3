/*
 * Holds a reply's status, message and StudentInfo records. IsSuccess is true only when status is 1
 * and msg lowercases to "ok".
 */
using System.Collections.Generic;
using GalvaTor.Common;

namespace GalvaTor.Responder
{
    class ResponseData
    {
        public int status { get; set; }
        public string msg { get; set; }
        public List<StudentInfo> recordset { get; set; }

        public bool IsSuccess
        {
            get
            {
                return status == 1 && msg.ToLower() == "ok";
            }
        }
    }
}
