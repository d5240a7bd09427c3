/*
 * Holds a service reply whose recordset is a single object of three string ids. IsSuccess is true
 * only for status 1 with the message "ok" in any letter case.
 */
using System;
using Newtonsoft.Json;

namespace GalvaTor.Common.Entitys
{
    class InteractiveBoardResponseData
    {
        public int status { get; set; }
        public String msg { get; set; }
        public recordset recordset { get; set; }

        public bool IsSuccess
        {
            get
            {
                return this.status == 1 && this.msg.ToLower() == "ok";
            }
        }
    }

    class recordset
    {
        public string dcomId { get; set; }
        public string icom_id { get; set; }
        public string resourceId { get; set; }
    }
}
