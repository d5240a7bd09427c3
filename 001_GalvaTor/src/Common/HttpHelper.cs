/*
 * Builds the HTTP requests the teacher-side client exchanges with a class cache server and a local
 * mini server: answer-device results, group and student lists, broadcasts, classroom commands,
 * blackboard page images and screenshot uploads. Almost every method formats a JSON "info" string
 * by hand, logs the URL to a feature logger and hands it to HttpUtil, passing back its (success,
 * body) tuple or a value parsed from the URL-decoded body. Commands to the mini server go through
 * HttpCommon.GetSendCommandString or a "sendopcmd" URL on HttpCommon.MiniServerHost. The
 * screen-capture helpers fetch a PNG from a capture endpoint and turn the bytes into Bitmaps or
 * base64 text. The only shared state is the lazily created singleton instance.
 */
using GalvaTor.Blackboard;
using GalvaTor.ScreenBrush;
using GalvaTor.Common;
using GalvaTor.Common.Entitys;
using GalvaTor.Common.Utils.Log;
using GalvaTor.Log;
using GalvaTor.Screenshot;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;

namespace GalvaTor.Common
{
    /// <summary>
    /// http请求帮助类
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// The private constructor means every caller goes through Instance, so the whole program
        /// shares one object.
        /// </summary>
        private HttpHelper() { }

        /// <summary>
        /// Lock object that stops two threads from creating the singleton at the same moment.
        /// </summary>
        private static readonly object _locker = new object();
        private static HttpHelper _instance;
        public static HttpHelper Instance
        {
            get
            {
                // The first null check skips the lock once the instance exists. The second check,
                // inside the lock, stops a thread that waited on the lock from creating a second
                // instance after another thread already made one.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null) //单例模式
                        {
                            _instance = new HttpHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        #region 答题器数据相关

        /// <summary>
        /// 请求互动课堂数据
        /// </summary>
        /// <param name="cacheAddr"></param>
        /// <param name="publishId"></param>
        /// <param name="instructionId"></param>
        /// <returns></returns>
        public Tuple<bool, string> GetResponderResult(string cacheAddr, string publishId, string instructionId)
        {
            // publishId is written as a quoted JSON string, but instructionId goes in without
            // quotes, so it must already be numeric text or the JSON will be malformed.
            var info = $"{{\"course_hour_publish_id\":\"{publishId}\",\"instruction_id\":{instructionId}}}";
            // The JSON is appended to the query string exactly as built, with no URL encoding.
            var getUrl =
                $"http://{cacheAddr}/api_dist/?q=json/ebag/Iclass/Responder/getResult&info={info}";
            ResponderLogger.Instance.WriteLog(LogLevel.Info, "GetResponderResult url=: " + getUrl);
            return HttpUtil.GetResponse(getUrl);
        }
        #endregion

        #region 随机抽人数据相关

        /// <summary>
        /// 获取分组人员列表
        /// </summary>
        /// <param name="cacheAddr"></param>
        /// <param name="userId"></param>
        /// <param name="subjectId"></param>
        /// <param name="classId"></param>
        /// <param name="inClass"></param>
        /// <returns></returns>
        public Tuple<bool, string> GetGroupUserInfo(string cacheAddr, string userId, string subjectId, string classId,
            int inClass = 1)
        {
            // Unlike the other lookups, the info string is given to HttpUtil.GetResponse as a
            // separate argument instead of being appended to this URL.
            var url = $"http://{cacheAddr}/api_cache/?q=json/ebag/mutual/getGroupUserInfo";
            // inClass defaults to 1 and is written as a bare number, while the three ids are
            // written as quoted strings.
            var param = $"info={{\"inclass\":{inClass},\"userid\":\"{userId}\",\"edu_subject_id\":\"{subjectId}\",\"class_id\":\"{classId}\"}}";
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "Get group info: " + url + "  param: " + param);
            return HttpUtil.GetResponse(url, param);
        }

        /// <summary>
        /// 根据班级id获取当前在线学生列表
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        public Tuple<bool, string> GetOnlineUserListByClassId(string classId, string serverUrl)
        {
            // serverUrl is joined straight onto "activeUserList/", so it must already end with a
            // path separator. classId is written unquoted.
            var url =
                $"{serverUrl}activeUserList/?info={{\"class_id\":{classId}}}";
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "Get online student list: " + url);
            return HttpUtil.GetResponse(url);
        }

        /// <summary>
        /// 根据地址获取当前在线学生列表
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, string> GetOnlineUserListByMqttUrl(string mqttUrl)
        {
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "Get 4G online student list: " + mqttUrl);
            // The address is requested exactly as given, through HttpUtil.CreateGetHttpResponse
            // instead of GetResponse.
            return HttpUtil.CreateGetHttpResponse(mqttUrl);
        }

        /// <summary>
        /// 根据班级id获取所有学生列表
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, string> GetUserListByClassId(string cacheAddr, string classId)
        {
            var url =
                $"http://{cacheAddr}/api_cache/?q=json/user/group/getUserListByClassId&info={{\"class_id\":{classId}}}";
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "Get all student list: " + url);
            return HttpUtil.GetResponse(url);
        }

        #endregion

        #region 广播相关

        /// <summary>
        /// 请求广播
        /// </summary>
        /// <returns></returns>
        public BroadcastData GetBroadcastData()
        {
            try
            {
                // Returns null in three cases: a failed request, a response that is not a success
                // or has no broadcast, and any exception thrown while decoding or deserializing.
                var res = HttpUtil.GetResponse(HttpCommon.MiniServerHost + "getBroadcast");
                if (res.Item1)
                {
                    // The body is URL-decoded before it is deserialized, the same order the
                    // blackboard lookups use.
                    var data = HttpUtility.UrlDecode(res.Item2);
                    AirServiceLogger.Instance.WriteLog(LogLevel.Info, "GetBroadcastData : " + data);
                    var broadcastResponse = JsonConvert.DeserializeObject<BroadcastResponse>(data);
                    if (broadcastResponse.IsSuccess && broadcastResponse.broadcast != null)
                    {
                        return broadcastResponse.broadcast;
                    }
                }
                else
                {
                    AirServiceLogger.Instance.WriteLog(LogLevel.Info, "GetBroadcastData error: " + res.Item2);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 发送下课且布置
        /// </summary>
        public Tuple<bool, string> SendQuitAndAssignHomeworkCommand()
        {
            // Sends an empty content string. SendQuitCommand below differs only in the cmd_id, so
            // the web page can tell "end class" apart from "end class and assign homework".
            var content = $"{{\"cmd_id\":{(int)CommandType.QuitAndAssignHomework},\"source\":{(int)SourceType.Teacher},\"content\":\"\"}}";
            var url = HttpCommon.GetSendCommandString(MiniServerType.Webpage, content);
            EndClassLogger.Instance.WriteLog(LogLevel.Info, "SendQuitAndAssignHomeworkCommand: " + url);
            return HttpUtil.GetResponse(url);
        }

        /// <summary>
        /// 发送下课指令
        /// </summary>
        public Tuple<bool, String> SendQuitCommand()
        {
            var content = $"{{\"cmd_id\":{(int)CommandType.Quit},\"source\":{(int)SourceType.Teacher},\"content\":\"\"}}";
            var url = HttpCommon.GetSendCommandString(MiniServerType.Webpage, content);
            EndClassLogger.Instance.WriteLog(LogLevel.Info, "SendQuitCommand: " + url);
            return HttpUtil.GetResponse(url);
        }

        /// <summary>
        /// 发送抢答器相关指令
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, String> SendResponderCommand(ResponserType type, int num = 3)
        {
            string content;
            // Only the Start type includes ansNum, which defaults to 3. Every other type sends
            // just the type field.
            if (type == ResponserType.Start)
            {
                content = $"{{\"type\":{(int)type},\"ansNum\":{num}}}";
            }
            else
            {
                content = $"{{\"type\":{(int)type}}}";
            }
            // The inner content is nested as a JSON object, not as a string, inside the outer
            // command envelope.
            var content1 = $"{{\"cmd_id\":{(int)CommandType.Responder},\"source\":{(int)SourceType.Teacher},\"content\":{content}}}";
            var url = HttpCommon.GetSendCommandString(MiniServerType.Webpage, content1);
            ResponderLogger.Instance.WriteLog(LogLevel.Info, "SendResponderCommand: url=" + url);
            return HttpUtil.GetResponse(url);
        }

        /// <summary>
        /// 发送表扬
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, String> SendPraiseContent(PraiseType type, string num, string groupId, string users)
        {
            string content;
            // A null or empty groupId means individual students are praised through "users".
            // Otherwise "groupid" is sent and users is ignored. Both values are placed between
            // brackets as given, so callers pass comma-separated JSON values. num is inserted
            // unquoted.
            if (string.IsNullOrEmpty(groupId))
            {
                content = $"{{\"type\":{(int)type},\"num\": {num},\"users\":[{users}]}}";
            }
            else
            {
                content = $"{{\"type\":{(int)type},\"num\": {num},\"groupid\":[{groupId}]}}";
            }
            var content1 = $"{{\"cmd_id\":{(int)CommandType.Praise},\"source\":{(int)SourceType.Teacher},\"content\":{content}}}";
            return HttpUtil.GetResponse(HttpCommon.GetSendCommandString(MiniServerType.Webpage, content1));
        }

        /// <summary>
        /// 启动成功
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Tuple<bool, String> SendStartupAppSuccess(ResourceType type)
        {
            // Startup and shutdown reports have the same shape and differ only in cmd_id. The
            // resource type is sent as its integer value.
            string content = $"{{\"type\":{(int)type}}}";
            var content1 = $"{{\"cmd_id\":{(int)CommandType.StartupAppSuccess},\"source\":{(int)SourceType.Teacher},\"content\":{content}}}";
            return HttpUtil.GetResponse(HttpCommon.GetSendCommandString(MiniServerType.Webpage, content1));
        }

        /// <summary>
        /// 关闭成功
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Tuple<bool, String> SendShutdownAppSuccess(ResourceType type)
        {
            string content = $"{{\"type\":{(int)type}}}";
            var content1 = $"{{\"cmd_id\":{(int)CommandType.ShutdownAppSuccess},\"source\":{(int)SourceType.Teacher},\"content\":{content}}}";
            return HttpUtil.GetResponse(HttpCommon.GetSendCommandString(MiniServerType.Webpage, content1));
        }

        /// <summary>
        /// Sends the chosen user ids, as comma-separated JSON values placed inside the brackets,
        /// together with the selection mode as an integer. The literal type 5 is part of the
        /// message format.
        /// </summary>
        public Tuple<bool, String> SendRandomResultToWeb(RandomSelectType rtype, string uids)
        {
            string content = $"{{\"type\":5,\"rtype\":{(int)rtype},\"uids\":[{uids}]}}";
            var content1 = $"{{\"cmd_id\":{(int)CommandType.RandomSelection},\"source\":{(int)SourceType.Teacher},\"content\":{content}}}";
            var url = HttpCommon.GetSendCommandString(MiniServerType.Webpage, content1);
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "SendRandomResultToWeb: " + url);
            return HttpUtil.GetResponse(url);
        }

        #region 上传截图相关

        #region 电子白板图片相关

        /// <summary>
        /// 获取黑板页数
        /// </summary>
        public int GetBlackbordPageCount(string cacheAddr, string courseHourPublishId)
        {
            // All three blackboard lookups call the same getScreenshot endpoint and read a
            // recordset of image URLs from the URL-decoded body.
            try
            {
                var tuple =
                    HttpUtil.GetResponse(
                        "http://" + cacheAddr +
                        "/api/?q=json/ebag/Iclass/BlackboardScreenshot/getScreenshot&info={\"course_hour_publish_id\":\"" +
                        courseHourPublishId + "\"}");
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, "GetBlackbordPageCount: info =" + tuple.Item2);
                if (tuple.Item1)
                {
                    var response = JsonConvert.DeserializeObject<BlackboardResponseData>(HttpUtility.UrlDecode(tuple.Item2));
                    if (response.IsSuccess && response.recordset != null)
                    {
                        // Returns the record count minus one. For example, three stored images
                        // give 2. An empty recordset gives -1, which is also the value returned on
                        // failure or exception.
                        return response.recordset.Count - 1;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, "GetBlackbordPageCount: err =" + ex);
                return -1;
            }
        }

        /// <summary>
        /// 获取已经上传的最大（电子白板）页码
        /// </summary>
        /// <param name="courseHourPublishId"></param>
        /// <returns></returns>
        public int GetUploadPageNo(string cacheAddr, string courseHourPublishId)
        {
            // Returns the page number the next upload should use: the highest page parsed from the
            // stored image URLs, plus one.
            try
            {
                var tuple =
                    HttpUtil.GetResponse(
                        "http://" + cacheAddr +
                        "/api/?q=json/ebag/Iclass/BlackboardScreenshot/getScreenshot&info={\"course_hour_publish_id\":\"" +
                        courseHourPublishId + "\"}");
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, "GetBlackbordPageCount: info =" + tuple.Item2);
                if (tuple.Item1)
                {
                    var response = JsonConvert.DeserializeObject<BlackboardResponseData>(HttpUtility.UrlDecode(tuple.Item2));
                    // Starts at 0. With pages 0, 2 and 5 the loop ends at 5 and the method returns
                    // 6. With an empty recordset it returns 1. A failed request or an unsuccessful
                    // response returns 0.
                    var maxPageNo = 0;
                    if (response.IsSuccess && response.recordset != null)
                    {
                        foreach (var imageUrl in response.recordset)
                        {
                            // If any URL has a non-numeric file name, ParsePageNo throws. The
                            // catch below then logs the error and returns 0.
                            var pageNo = ParsePageNo(imageUrl);
                            if (pageNo > maxPageNo)
                            {
                                maxPageNo = pageNo;
                            }
                        }
                        return maxPageNo + 1;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, "GetBlackbordPageCount: err =" + ex);
                return 0;
            }
        }

        /// <summary>
        /// 获取（黑板）URL中的页码值
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        private int ParsePageNo(string imageUrl)
        {
            return int.Parse(imageUrl.Substring(imageUrl.LastIndexOf("/", StringComparison.Ordinal) + 1).Split(new char[] { '.' })[0]);
        }

        /// <summary>
        /// 得到黑板图片URL
        /// </summary>
        /// <param name="courseHourPublishId"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetBlackbordImagePath(string cacheAddr, string courseHourPublishId)
        {
            // Downloads every stored page image to a local PNG and maps each local file path to
            // its page number. If any single download or parse fails, the exception is caught and
            // the whole result is null.
            try
            {
                var tuple =
                    HttpUtil.GetResponse(
                        "http://" + cacheAddr +
                        "/api/?q=json/ebag/Iclass/BlackboardScreenshot/getScreenshot&info={\"course_hour_publish_id\":\"" +
                        courseHourPublishId + "\"}");
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, "GetBlackbordImagePath: info =" + tuple.Item2);
                if (tuple.Item1)
                {
                    var response = JsonConvert.DeserializeObject<BlackboardResponseData>(HttpUtility.UrlDecode(tuple.Item2));
                    if (response.IsSuccess && response.recordset != null)
                    {
                        var dict = new Dictionary<string, int>();
                        foreach (var imgUrl in response.recordset)
                        {
                            var pageNo = ParsePageNo(imgUrl);
                            // Each download is saved under a new GUID file name, so the same URL
                            // listed twice produces two different paths.
                            var localPath = GetDownloadImage(imgUrl, ImageFormat.Png);
                            // Stops a repeated path from making Dictionary.Add throw.
                            if (!dict.ContainsKey(localPath))
                            {
                                dict.Add(localPath, pageNo);
                            }
                        }
                        // The dictionary is rebuilt from the entries sorted by ascending page
                        // number.
                        return dict.OrderBy(p => p.Value).ToDictionary(o => o.Key, o => o.Value);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Error, "GetBlackbordImagePath: err =" + ex);
                return null;
            }
        }

        /// <summary>
        /// Returns null for a null or empty URL. Otherwise the response is decoded as an image and
        /// written again in the requested format to a GUID-named file in the blackboard image cache
        /// folder, and the file path is returned.
        /// </summary>
        private string GetDownloadImage(string url, ImageFormat format)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            // Both the connect timeout and the read/write timeout are 5000 ms. A timeout throws
            // out of this method to the caller's catch.
            httpWebRequest.Timeout = 5000;
            httpWebRequest.ReadWriteTimeout = 5000;
            var httpWebResponse = httpWebRequest.GetResponse();
            var stream = httpWebResponse.GetResponseStream();
            if (stream != null)
            {
                var fileName = CommonConst.BlackboardImagCachPath + Guid.NewGuid() + ".png";
                // Image.FromStream reads from the response stream, so the stream is closed only
                // after the image has been saved to disk.
                using (var image = Image.FromStream(stream))
                {
                    image.Save(fileName, format);
                }
                stream.Close();
                stream.Dispose();
                return fileName;
            }
            httpWebResponse.Close();
            return null;
        }

        /// <summary>
        /// 上传图片（电子白板）
        /// </summary>
        /// <param name="imgBas64"></param>
        /// <param name="courseHourPublishId"></param>
        /// <param name="pageNo"></param>
        /// <returns></returns>
        public Tuple<bool, string> UpLoadImagToBlackboard(string cacheAddr, string imgBas64, string courseHourPublishId, int pageNo)
        {
            try
            {
                var httpUrl =
                    "http://" + cacheAddr + "/api/?q=json/ebag/Iclass/BlackboardScreenshot/saveScreenshot&";
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, "UpLoadImagToBlackboard: info =" + httpUrl);
                BrushLogHelper.Instance.WriteLog(LogLevel.Info, "UpLoadImagToBlackboard: info =" + httpUrl);
                // The base64 image goes into a PNG data URI inside the info JSON, together with
                // the lesson id and the page number.
                var paramInfo = "info={\"params\":[{\"content\":\"data:image/png;base64," + imgBas64 + "\",\"course_hour_publish_id\":\"" + courseHourPublishId + "\",\"page\":" + pageNo.ToString() + "}]}";
                // Base64 text can contain "+", which would be decoded as a space in form or query
                // data. Encoding it as %2B keeps the image bytes intact.
                paramInfo = paramInfo.Replace("+", "%2B");
                var response = HttpUtil.GetResponse(httpUrl, paramInfo);
                // Success requires both a successful transport and a body containing the text "OK"
                // and "true". Otherwise the tuple carries false with the raw body, or with the
                // exception text from the catch.
                return response.Item1 && response.Item2.Contains("OK") && response.Item2.Contains("true")
                    ? new Tuple<bool, string>(true, response.Item2)
                    : new Tuple<bool, string>(false, response.Item2);
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string>(false, ex.ToString());
            }
        }

        /// <summary>
        /// 删除图片（电子白板）
        /// </summary>
        /// <param name="courseHourPublishId">课时id</param>
        /// <param name="pageNo">页面替换Id</param>
        public Tuple<bool, string> DeleteImageFromBlackboard(string cacheAddr, string courseHourPublishId, int pageNo)
        {
            try
            {
                var httpUrl =
                    "http://" + cacheAddr + "/api/?q=json/ebag/Iclass/BlackboardScreenshot/saveScreenshot&";
                // Deleting uses the same save endpoint as uploading, with empty content for the
                // given page.
                var info = "info={\"params\":[{\"content\":\"\",\"course_hour_publish_id\":\"" + courseHourPublishId + "\",\"page\":" + pageNo.ToString() + "}]}";
                BlackboardLogHelper.Instance.WriteLog(LogLevel.Info, "DeleteImageFromBlackboard: info =" + httpUrl);
                return HttpUtil.GetResponse(httpUrl, info);
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string>(false, ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// 上传截图至互动题板
        /// </summary>
        /// <param name="cacheAddr"></param>
        /// <param name="imgBas64"></param>
        /// <param name="qtype"></param>
        /// <param name="teacherId"></param>
        public bool ScreenshotUploadInteractiveBoardImage(string cacheAddr, string imgBas64, string qtype, string teacherId)
        {
            // Stays false unless the upload succeeds, the response parses as a success with a
            // recordset, and the follow-up command to the students has been sent.
            var isSuccess = false;
            try
            {
                // Posts to the interactive-board endpoint. ScreenshotUploadImage below has the
                // same body and flow but posts to the screenshot-question endpoint.
                var httpUrl =
                   "http://" + cacheAddr + "/api/?q=json/apps/InteractiveBoard/autoCreateWidthImgCode&";
                // The image goes in as a JPEG data URI, and qtype and uid are written as quoted
                // strings.
                var paramInfo =
                    "info={\"param\":{\"code\":\"data:image/jpg;base64," + imgBas64 + "\",\"qtype\":\"" + qtype +
                    "\",\"uid\":\"" + teacherId + "\"}}";
                paramInfo = paramInfo.Replace("+", "%2B");
                ScreenshotLogHelper.Instance.WriteLog(LogLevel.Info, "ScreenshotUploadInteractiveBoardImage 互动题板: url =" + httpUrl);
                var response = HttpUtil.GetResponse(httpUrl, paramInfo);
                ScreenshotLogHelper.Instance.WriteLog(LogLevel.Error, "ScreenshotUploadInteractiveBoardImage: info =" + response.Item2);
                if (response.Item1)
                {
                    // Unlike the blackboard lookups, this body is deserialized without
                    // URL-decoding it first.
                    var msg = JsonConvert.DeserializeObject<InteractiveBoardResponseData>(response.Item2);
                    if (msg.IsSuccess && msg.recordset != null)
                    {
                        // SendPcCmd reads response.recordset, so it is only reached after the null
                        // check above.
                        SendPcCmd(msg, qtype);
                        isSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ScreenshotLogHelper.Instance.WriteLog(LogLevel.Error, "ScreenshotUploadInteractiveBoardImage: err =" + ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 上传截图
        /// </summary>
        /// <param name="cacheAddr"></param>
        /// <param name="imgBas64"></param>
        /// <param name="qtype"></param>
        /// <param name="teacherId"></param>
        public bool ScreenshotUploadImage(string cacheAddr, string imgBas64, string qtype, string teacherId)
        {
            var isSuccess = false;
            try
            {
                var httpUrl = "http://" + cacheAddr + "/api/?q=json/apps/ScreenshotQti/create&";
                var paramInfo =
                    "info={\"param\":{\"code\":\"data:image/jpg;base64," + imgBas64 + "\",\"qtype\":\"" + qtype +
                    "\",\"uid\":\"" + teacherId + "\"}}";
                paramInfo = paramInfo.Replace("+", "%2B");
                ScreenshotLogHelper.Instance.WriteLog(LogLevel.Info, "ScreenshotUploadImage 其他题型: url =" + httpUrl);
                var response = HttpUtil.GetResponse(httpUrl, paramInfo);
                ScreenshotLogHelper.Instance.WriteLog(LogLevel.Error, "ScreenshotUploadImage: info =" + response.Item2);
                if (response.Item1)
                {
                    var msg = JsonConvert.DeserializeObject<InteractiveBoardResponseData>(response.Item2);
                    if (msg.IsSuccess && msg.recordset != null)
                    {
                        SendPcCmd(msg, qtype);
                        isSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ScreenshotLogHelper.Instance.WriteLog(LogLevel.Error, "ScreenshotUploadImage: err =" + ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 发送“通知学生截屏”指令
        /// </summary>
        /// <param name="response"></param>
        /// <param name="qtype"></param>
        private void SendPcCmd(InteractiveBoardResponseData response, string qtype)
        {
            string dcomId;
            // Maps qtype "5" to short answer and "4" to blackboard. Every other value is sent as
            // the remaining screenshot type, as an integer icom_id.
            if (qtype == "5")
            {
                dcomId = ((int)DcomType.ShortAnswer).ToString(); //简答题,因为需要排除“大黑板”类型
            }
            else if (qtype == "4")
            {
                dcomId = ((int)DcomType.Blackboard).ToString(); //大黑板
            }
            else
            {
                dcomId = ((int)DcomType.OtherTypeScreenshot).ToString(); //除大黑板和简答题以外的其它题型
            }
            //向学生端发送用于截屏的PC的指令
            var pcCmdStr = HttpCommon.MiniServerHost + "sendopcmd?type=4&info={\"cmd_id\":4,\"source\":4,\"content\":{\"resourceId\":\"" + response.recordset.resourceId + "\",\"dcomId\":\"" + response.recordset.dcomId + "\",\"icom_id\":" + dcomId + "}}";
            ScreenshotLogHelper.Instance.WriteLog(LogLevel.Info, "SendPcCmd: info =" + pcCmdStr);
            HttpUtil.SendPost(pcCmdStr);
        }

        #endregion

        /// <summary>
        /// 打开白板
        /// </summary>
        public void OpenBlackbord()
        {
            // Sends a fixed command through the same sendopcmd route that SendCmd builds from
            // parameters.
            HttpUtil.SendPost(HttpCommon.MiniServerHost + "sendopcmd?type=5&info={\"cmd_id\":31,\"source\":5,\"content\":{\"type\":3}}");
        }

        public string SendCmd(string targetType, string cmd, string sourceType, string airtoolType)
        {
            // Every argument is inserted as raw text, and airtoolType is written unquoted inside
            // the content object. The built URL is returned so callers can log it.
            var url = HttpCommon.MiniServerHost + "sendopcmd?type=" + targetType + "&info={\"cmd_id\":" + cmd + ",\"source\":" + sourceType + ",\"content\":{\"type\":" + airtoolType + "}}";
            HttpUtil.SendPost(url);
            return url;
        }

        public string SendCommonCmd(string targetType, string cmd, string sourceType, string content)
        {
            // content is inserted after a comma inside the top-level object, so the caller must
            // supply a complete key and value, for example "\"content\":{...}", without a leading
            // comma.
            var url = HttpCommon.MiniServerHost + "sendopcmd?type=" + targetType + "&info={\"cmd_id\":" + cmd + ",\"source\":" + sourceType + "," + content + "}";
            HttpUtil.SendPost(url);
            return url;
        }

        #region 截图
        /// <summary>
        /// A null image gives an empty string. Otherwise the image is encoded in the given format
        /// into memory and returned as base64 text.
        /// </summary>
        public static string ToBase64String(Image img, ImageFormat format)
        {
            string re;
            if (img != null)
            {
                using (var stream = new MemoryStream())
                {
                    img.Save(stream, format);
                    re = Convert.ToBase64String(stream.ToArray());
                }
            }
            else
            {
                return string.Empty;
            }
            return re;
        }


        /// <summary>
        /// 截图比较保险
        /// </summary>
        /// <returns></returns>
        public static Bitmap GetCaptureScreenBitmap()
        {
            try
            {
                // The MemoryStream is left open because GDI+ needs a Bitmap's source stream to
                // stay open for the Bitmap's lifetime. The catch rethrows, so any capture or
                // decoding error reaches the caller unchanged.
                return new Bitmap(new MemoryStream(GetCaptureScreenImg()));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 根据矩形区域截图
        /// </summary>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        public static Bitmap GetCaptureScreenBitmapRect(Rectangle rectangle)
        {
            try
            {
                // Same as the full-screen version, except that only the given rectangle is
                // captured.
                return new Bitmap(new MemoryStream(GetCaptureScreenImgRect(rectangle)));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>  
        /// 生成等比例固定缩略图片,宽度，方向居中  
        /// 目标长，高，默认全屏宽高  
        /// </summary>  
        /// <param name="bitmap"></param>  
        /// <param name="destHeight">目标高度</param>  
        /// <param name="destWidth">目标宽度</param>  
        /// <returns></returns>  
        public static Bitmap ZoomPicture(Bitmap bitmap, int destHeight, int destWidth)
        {
            // Always returns a destWidth by destHeight canvas with a transparent background and
            // the image centred on it, keeping its aspect ratio. On success the input bitmap is
            // disposed, so callers must use only the returned one. On any exception the input is
            // returned unchanged.
            try
            {
                System.Drawing.Image image = bitmap;
                int width = 0, height = 0;
                int toWidth = image.Width;
                int toHeight = image.Height;
                // Only shrinks and never enlarges. An image that already fits keeps its own size
                // and is just centred.
                if (toHeight > destHeight || toWidth > destWidth) // 缩略图宽、高计算  
                {
                    // Cross-multiplying compares the two aspect ratios without division. For
                    // example, 1920x1080 into 800x600 gives 1920*600 = 1152000 > 1080*800 =
                    // 864000, so width is limited to 800 and height = 800*1080/1920 = 450, drawn
                    // at (0, 75).
                    if (toWidth * destHeight > toHeight * destWidth)
                    {
                        width = destWidth;
                        height = destWidth * toHeight / toWidth;
                    }
                    else
                    {
                        height = destHeight;
                        // Integer division truncates, so the scaled side can be one pixel short
                        // and the centring offset rounds down.
                        width = toWidth * destHeight / toHeight;
                    }
                }
                else
                {
                    width = toWidth;
                    height = toHeight;
                }
                var newBitmap = new Bitmap(destWidth, destHeight);//新建一个bmp图片
                Graphics g = System.Drawing.Graphics.FromImage(newBitmap);//新建一个画板  
                g.Clear(Color.Transparent);//清空画布并以透明背景色填充
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                //在指定位置并且按指定大小绘制原图片的指定部分
                //第一个System.Drawing.Rectangle对象代表即将要画到画布上的图片的范围（以画布的左上角为（0,0）坐标）
                g.DrawImage(image, new System.Drawing.Rectangle((destWidth - width) / 2, (destHeight - height) / 2, width, height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel);
                g.Dispose();

                System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
                long[] qy = new long[1];
                qy[0] = 100;//设置为最高品质
                System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
                ep.Param[0] = eParam;
                image.Dispose();
                return newBitmap;
            }
            catch
            {
                return bitmap;
            }
        }


        /// <summary>
        /// 发送http截图
        /// </summary>
        /// <returns></returns>
        public static byte[] GetCaptureScreenImg()
        {
            try
            {
                // Posts an empty body with content type "image/png" and a 30000 value passed to
                // SendPost. The HttpWebRequest it returns is then read to the end into a byte
                // array.
                return GetCaptureScreenByte(HttpUtil.SendPost(HttpCommon.CaptureScreen(), "", "image/png", 30000));
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static byte[] GetCaptureScreenImgRect(Rectangle rectangle)
        {
            try
            {
                // HttpCommon.CaptureScreen(rectangle) builds the URL for the given region. The
                // rest of the flow matches GetCaptureScreenImg.
                return GetCaptureScreenByte(HttpUtil.SendPost(HttpCommon.CaptureScreen(rectangle), "", "image/png", 30000));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 合成二进制图
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static byte[] GetCaptureScreenByte(HttpWebRequest request)
        {
            // The using blocks dispose both the response and its stream even when the read loop
            // throws.
            using (WebResponse webReponse = request.GetResponse())
            {
                using (Stream responseStream = webReponse.GetResponseStream())
                {
                    // The buffer is sized from the response's Content-Length, so the whole body is
                    // expected to be exactly that many bytes.
                    byte[] bufffer = new byte[webReponse.ContentLength];
                    int offset = 0;
                    // One Read call can return fewer bytes than requested, so the loop keeps
                    // reading from the current offset until the buffer is full.
                    while (offset != bufffer.Length)
                    {
                        int read = responseStream.Read(bufffer, offset, bufffer.Length - offset);//while循环读取 
                        // A read that returns 0 before the buffer is full means the body ended
                        // early. The method throws instead of returning a partly filled image.
                        if (read == 0)
                        {
                            throw new EndOfStreamException();
                        }
                        offset += read;
                    }
                    return bufffer;
                }
            }
        }

        #endregion
    }
}
