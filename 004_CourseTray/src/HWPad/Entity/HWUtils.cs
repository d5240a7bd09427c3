/*
 * Wraps the HTTP requests the pad code makes: five go to a local service on the loopback host, and
 * one goes to the web API host for a class's device list. The local calls cover device connection
 * state, removing a student's seat entry, submit status, the network card list and the last
 * selected MAC. They put a JSON info value into the query string, parse the reply with Json.NET
 * and count as successful only when status is "1" and msg is "ok". The request methods catch their
 * exceptions and report failure as false, an empty value or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using CourseCommon.Utils;
using CourseTray.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using log4net;

namespace CourseTray.HWPad.Entity
{
    public class HWUtils
    {
        /// <summary>
        /// 打印log
        /// </summary>
        /// <param name="msg">打印信息</param>
        public static void DebugLog(object msg)
        {
            DebugLogger.Debug(msg);
        }

        /// <summary>
        /// 错误log
        /// </summary>
        /// <param name="msg">打印信息</param>
        public static void ErrorLog(object msg)
        {
            DebugLogger.Error(msg);
        }

        /// <summary>
        /// 更新手写板链接状态
        /// </summary>
        /// <param name="type">操作类型 type == 2时为全部课堂离线  type == 1时为该课堂全部笔卡在线  type == 0时为某个网卡下设备更新后状态</param>
        /// <param name="deviceInfo">笔卡信息</param>
        /// <returns>是否成功</returns>
        public static bool UpdateHWDeviceConnection(int type, HWDeviceInfo deviceInfo)
        {
            try
            {
                string infoJson = string.Empty;
                // Type 2 sends only the type, so deviceInfo may be null there; any other type
                // reads deviceInfo, and a null one throws inside the try and yields false.
                if (type == 2)
                {
                    // Doubled braces are format escapes, and the type is sent as a string: type 2
                    // gives {"type":"2"}.
                    infoJson = string.Format("{{\"type\":\"{0}\"}}", type);
                }
                else
                {
                    // Values are inserted as they are: type 0, user u1, class c1 gives
                    // {"type":"0","user_id":"u1","class_id":"c1"}.
                    infoJson = string.Format("{{\"type\":\"{0}\",\"user_id\":\"{1}\",\"class_id\":\"{2}\"}}", type, deviceInfo.UserId, deviceInfo.ClassId);
                }
                string url = "http://127.0.0.1:40080//updatePadDevices?info=" + infoJson;
                DebugLogger.Debug("HWUtils::UpdateHWDeviceConnection url=" + url);
                string jsonContent = HttpHelper.GetResponseString(url);
                JObject response = JObject.Parse(jsonContent);
                // If the reply has no status or msg key, the indexer returns null and ToString
                // throws; the catch then turns this into false.
                if (response["status"].ToString() == "1" && response["msg"].ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Failures here are written to the console only, not to the log.
                Console.WriteLine(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 删除学生座位信息
        /// </summary>
        /// <param name="classid"></param>
        /// <param name="userid"></param>
        /// <returns>是否成功</returns>
        public static bool RemoveStudentSPS(string classid, string userid)
        {
            try
            {
                // Class c1 and user u1 give {"class_id":"c1","user_id":"u1"}.
                string infoJson = "{\"class_id\":\"" + classid + "\",\"user_id\":\"" + userid + "\"}";
                string url = "http://127.0.0.1:40080//removeStudentSPS?info=" + infoJson;
                DebugLogger.Debug("HWUtils::removeStudentSPS url=" + url);
                string jsonContent = HttpHelper.GetResponseString(url);
                JObject response = JObject.Parse(jsonContent);
                if (response["status"].ToString() == "1" && response["msg"].ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 更新学生提交状态
        /// </summary>
        /// <param name="type">更新类型（2--全部，1--部分）</param>
        /// <param name="userList">用户列表</param>
        /// <returns>是否成功</returns>
        public static bool UpdateSentStatus(int type, List<UserStatusInfo> userList = null)
        {
            try
            {
                string infoJson = string.Empty;
                // Only type 2 means all users; every other value takes the list branch and needs
                // userList.
                if (type == 2)
                {
                    infoJson = string.Format("{{\"type\":\"{0}\"}}", type);
                }
                else
                {
                    if (userList == null)
                    {
                        DebugLogger.Error("UpdateSentStatus: failed, userList is null");
                        return false;
                    }

                    // Json.NET uses the property names, e.g. [{"user_id":"u1","command_id":5}],
                    // which the list key then carries.
                    string userListJson = JsonConvert.SerializeObject(userList);

                    infoJson = string.Format("{{\"type\":\"{0}\",\"list\":{1}}}", type, userListJson);
                }
                string url = "http://127.0.0.1:40080//updatePadStatus?info=" + infoJson;
                DebugLogger.Debug("UpdateSentStatus: url=" + url);
                string jsonContent = HttpHelper.GetResponseString(url);
                JObject response = JObject.Parse(jsonContent);
                if (response["status"].ToString() == "1" && response["msg"].ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugLogger.Error("UpdateSentStatus: exception:" + ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// 获取网卡信息列表
        /// </summary>
        /// <returns>返回网卡信息列表</returns>
        public static List<NetCardInfo> GetNetCardInfoList()
        {
            // Created before the try, so the caller always gets a list, and it is empty when the
            // request or parsing fails.
            List<NetCardInfo> netCardInfoList = new List<NetCardInfo>();

            try
            {
                string jsonContent = HttpHelper.GetResponseString("http://127.0.0.1:40080//getMoreNetCardInfo");
                JObject response = JObject.Parse(jsonContent);
                if (response["status"].ToString() == "1" && response["msg"].ToString() == "ok")
                {
                    JArray recordeset = (JArray)response["recordset"];
                    if (recordeset != null && recordeset.Count > 0)
                    {
                        // A record missing "mac", "IP Address" or "weight" throws and ends the
                        // loop; records added before it are still returned.
                        foreach (JToken item in recordeset)
                        {
                            NetCardInfo netCardInfo = new NetCardInfo();
                            netCardInfo.Mac = item["mac"].ToString();
                            netCardInfo.IP = item["IP Address"].ToString();
                            netCardInfo.Weight = item["weight"].ToString();
                            netCardInfoList.Add(netCardInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return netCardInfoList;
        }

        /// <summary>
        /// 获取上次选择的mac
        /// </summary>
        /// <returns>返回上次选择的mac</returns>
        public static string GetLastSelectMac()
        {
            string lastSelectedMac = string.Empty;
            try
            {
                // Asks the local file cache for the value stored under the key "mac".
                string jsonContent = HttpHelper.GetResponseString("http://127.0.0.1:40080//getFileCache?info={\"key\":\"mac\"}");
                JObject response = JObject.Parse(jsonContent);
                if (response["status"].ToString() == "1" && response["msg"].ToString() == "ok")
                {
                    // The recordset is returned as its string form; the result stays empty on any
                    // failure.
                    lastSelectedMac = response["recordset"].ToString();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return lastSelectedMac;
        }

        /// <summary>
        /// 获取课堂设备列表
        /// </summary>
        /// <returns>返回课堂设备列表</returns>
        public static List<StudentDeviceInfo> GetStudentDeviceList(string classid)
        {
            string strResponse = "";
            try
            {
                // With no web host configured, the method returns null before making any request.
                if (string.IsNullOrEmpty(Global.API_WEB_HOST))
                {
                    DebugLogger.Debug("Global.API_WEB_HOST is null or empty.");
                    return null;
                }
                // Installs the certificate check before this HTTPS-capable request is created.
                SetCertificatePolicy();

                WebRequest request = WebRequest.Create(Global.API_WEB_HOST + "/device/getDeviceListByClassId?classId=" + classid + "&deviceType=0");
                // A reply slower than five seconds throws, and the catch leaves the response
                // empty.
                request.Timeout = 5000;
                HttpWebResponse result = (HttpWebResponse)request.GetResponse();
                Console.WriteLine(result.StatusDescription);
                Stream s = result.GetResponseStream();
                StreamReader sr = new StreamReader(s);
                String txt = sr.ReadToEnd();
                sr.Close();
                s.Close();
                result.Close();
                strResponse = txt;
            }
            catch (Exception e)
            {
                strResponse = "";
                Console.WriteLine(e);
            }
            // An empty response from a failed request skips parsing, and the method returns null.
            if (strResponse != "")
            {
                try
                {
                    GetDeviceListResponse response = JsonConvert.DeserializeObject<GetDeviceListResponse>(strResponse);
                    if (response != null && response.data != null)
                    {
                        // This can still be null when the reply has no result list.
                        return response.data.result;
                    }
                }
                catch (Exception e)
                {
                    DebugLogger.Debug("GetStudentDeviceList: exception=" + e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// 设置运行ssl
        /// </summary>
        public static void SetCertificatePolicy()
        {
            // ServicePointManager's callback is process-wide, so the check also applies to later
            // requests made elsewhere in the process.
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidate;
        }

        private static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // A certificate is accepted only when there are no SSL policy errors; any error is
            // written to the console and the connection is refused.
            if (error == System.Net.Security.SslPolicyErrors.None)
            {
                return true;
            }
            System.Console.WriteLine("Warning, certificate validation failed: " + error);
            return false;
        }

        /// <summary>
        /// The log4net logger named DebugLog that both logging helpers write to.
        /// </summary>
        private static ILog DebugLogger = LogManager.GetLogger("DebugLog");
    }
}
