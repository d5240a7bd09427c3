/*
 * Holds a service reply made of a status code, a message and a list of strings. IsSuccess is true
 * only for status 1 with the message "ok" in any letter case.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalvaTor.Common.Entitys
{
    class BlackboardResponseData
    {
        public int status { get; set; }
        public String msg { get; set; }
        public List<string> recordset { get; set; }

        public bool IsSuccess
        {
            get
            {
                return this.status == 1 && this.msg.ToLower() == "ok";
            }
        }
    }

}
