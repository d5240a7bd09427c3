using System;
using Ebook.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ebook.Client.Util
{
    /// <summary>
    /// 启动参数: 托盘传入课本的JSON, 其中的双引号写作%
    /// </summary>
    public static class StartupArgs
    {
        /// <summary>
        /// Fills GlobalParams and HttpHelper.Domain from the command line (argss[0] is the program).
        /// Returns false when there is nothing to open.
        /// </summary>
        public static bool Load(string[] argss)
        {
            if (argss.Length <= 1)
            {
                return false;
            }
            // The caller's indented JSON arrives split at its spaces; joining the pieces with a
            // space keeps spaces inside values. The caller writes % for each double quote, so
            // {%guid%:%a%} becomes {"guid":"a"}.
            var jsonObj = JsonConvert.DeserializeObject<JObject>(string.Join(" ", argss, 1, argss.Length - 1).Replace("%", "\""));
            if (jsonObj == null)
            {
                return false;
            }
            LogHelper.Debug("OnStartup：\r\n" + jsonObj);

            // guid, current_pageno and resource_id are required. A missing key throws
            // here, outside the try.
            GlobalParams.Instance.Guid = jsonObj["guid"].ToString();
            GlobalParams.Instance.CurrentPageno = jsonObj["current_pageno"].ToObject<int>();
            GlobalParams.Instance.ResourceId = jsonObj["resource_id"].ToString();
            GlobalParams.Instance.IsStartuping = true;

            try
            { //兼容老版本LearntMarket程序
                // A missing domain throws, and the exception is swallowed. Domain and
                // IsSyningEbook then keep their previous values.
                GlobalParams.Instance.Domain = jsonObj["domain"].ToString();

                if (GlobalParams.Instance.Domain != null)
                {
                    HttpHelper.Domain = GlobalParams.Instance.Domain;
                    // True only when is_syning equals 1.
                    GlobalParams.Instance.IsSyningEbook = jsonObj["is_syning"]?.ToObject<int>() == 1;
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
    }
}
