/*
 * Loads the roster data that random selection picks from. Every value comes from HTTP calls whose
 * JSON replies are parsed into local lists. InitData must run first: it fetches the broadcast
 * data, whose cache address, class, teacher, subject and MQTT URL fields feed every later request.
 * It then builds the full student list, resolves online students against that list, and queues
 * their images for caching. InitGroupUser reads the same broadcast data, so it belongs after
 * InitData. SendRandomResultToWeb reports a finished pick.
 */
using GalvaTor.Common.Utils;
using GalvaTor.Log;
using GalvaTor.RandomSelection.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using GalvaTor.Common;
using GalvaTor.Common.Utils.Log;


namespace GalvaTor.RandomSelection
{
    /// <summary>
    /// Holds three lists that the init methods rebuild from scratch on each call and that callers
    /// read through the properties.
    /// </summary>
    class RandomDataManager
    {
        // 在线学生名列表
        private List<StudentData> _onlineStudentList = null;
        // 所有学生名列表
        private List<StudentData> _allStudentList = null;
        // 组列表
        private List<GroupData> _groupList = null;
        // 广播数据
        private BroadcastData _broadcastData = new BroadcastData();

        /// <summary>
        /// 在线学生列表
        /// </summary>
        public List<StudentData> OnlineStudentList
        {
            get { return _onlineStudentList; }
            set { _onlineStudentList = value; }
        }

        /// <summary>
        /// 全部学生列表
        /// </summary>
        public List<StudentData> AllStudentList
        {
            get { return _allStudentList; }
            set { _allStudentList = value; }
        }

        public List<GroupData> GroupList
        {
            get { return _groupList; }
            set { _groupList = value; }
        }

        /// <summary>
        /// Returns false if the broadcast data is null or if InitAllStudent fails, which includes
        /// the online lookup. Images are queued only after both lists have been built.
        /// </summary>
        public bool InitData()
        {
            _broadcastData = HttpHelper.Instance.GetBroadcastData();
            if (_broadcastData == null)
            {
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "GetBroadcastData failed.");
                return false;
            }

            if (!InitAllStudent())
            {
                return false;
            }

            AddImageListToQueue();
            return true;
        }

        /// <summary>
        /// Collects distinct image URLs, online students first and then the full roster. For
        /// example, two students sharing one avatar URL enqueue it once. Both lists must already
        /// exist, and on InitData's success path they do.
        /// </summary>
        private void AddImageListToQueue()
        {
            List<string> imgList = new List<string>();
            foreach (StudentData temp in _onlineStudentList)
            {
                if(!imgList.Contains(temp.image))
                {
                    imgList.Add(temp.image);
                }
            }

            foreach (StudentData temp in _allStudentList)
            {
                if (!imgList.Contains(temp.image))
                {
                    imgList.Add(temp.image);
                }
            }
            ImageCacheManager.Instance.Enqueue(imgList);
        }

        /// <summary>
        /// The list is reset first, so a failed request leaves it empty rather than stale. A reply
        /// that is not successful, or that has a null recordset, also leaves it empty but still
        /// continues to the online step. The final result is the online step's result.
        /// </summary>
        private bool InitAllStudent()
        {
            _allStudentList = new List<StudentData>();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var result = HttpHelper.Instance.GetUserListByClassId(_broadcastData.cache_addr, _broadcastData.class_id);
            sw.Stop();
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, string.Format("GetUserListByClassId cast {0}ms", sw.ElapsedMilliseconds));
            if (!result.Item1)
            {
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetUserListByClassId failed: " + result.Item2);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "GetUserListByClassId failed: " + result.Item2);
                return false;
            }
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetUserListByClassId result OK");
            AllStudentResponseData temp = JsonConvert.DeserializeObject<AllStudentResponseData>(result.Item2);
            if (temp != null && temp.IsSuccess)
            {
                if (temp.recordset != null)
                {
                    foreach (StudentInfo item in temp.recordset)
                    {
                        // Only the scheme test ignores case; the address itself is kept as it is.
                        string imgUrl = item.avatar;
                        if (!imgUrl.ToLower().StartsWith("http") && !imgUrl.ToLower().StartsWith("https"))
                        {
                            imgUrl = "http://" + _broadcastData.cache_addr + item.avatar;
                        }
                        StudentData data = new StudentData()
                        {
                            id = item.userid,
                            image = imgUrl,
                            name = item.real_name,
                        };
                        _allStudentList.Add(data);
                    }
                }
            }

            Stopwatch onlineSw = new Stopwatch();
            onlineSw.Start();
            bool onlineResult = InitOnlineStudent();
            onlineSw.Stop();
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, string.Format("GetOnlineUserListByClassId cast {0}ms", onlineSw.ElapsedMilliseconds));
            return onlineResult;
        }

        /// <summary>
        /// The source depends on whether broadcast data carries an MQTT online URL. Online entries
        /// are the same StudentData objects held in _allStudentList, matched by id, and ids missing
        /// from the roster are dropped. Must run after the roster is built.
        /// </summary>
        private bool InitOnlineStudent()
        {
            bool success = false;
            _onlineStudentList = new List<StudentData>();
            Tuple<bool, string> result = null;
            if (string.IsNullOrEmpty(_broadcastData.mqtt_online_url))
            {
                result = HttpHelper.Instance.GetOnlineUserListByClassId(_broadcastData.class_id, HttpCommon.MiniServerHost + "");
                // In this branch success depends only on the request. A reply that is not
                // successful or has a null recordset still returns true, with an empty online
                // list.
                if(result.Item1)
                {
                    RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetOnlineUserListByClassId: " + result.Item2);
                    OnlineStudentResponseData temp = JsonConvert.DeserializeObject<OnlineStudentResponseData>(result.Item2);
                    if (temp != null && temp.IsSuccess)
                    {
                        if (temp.recordset != null)
                        {
                            foreach (string item in temp.recordset.users)
                            {
                                StudentData data = _allStudentList.Find(s => s.id == item);
                                if (data != null)
                                {
                                    _onlineStudentList.Add(data);
                                }
                            }
                        }

                    }
                    success = true;
                }
                else
                {
                    RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetOnlineUserListByClassId failed: " + result.Item2);
                    RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "GetOnlineUserListByClassId failed: " + result.Item2);
                }
            }
            else
            {
                result = HttpHelper.Instance.GetOnlineUserListByMqttUrl(_broadcastData.mqtt_online_url);
                // Here a failed request returns false at once. A request that succeeds returns
                // true only when the parsed reply reports success.
                if (!result.Item1)
                {
                    RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetOnlineUserListByMqttUrl failed: " + result.Item2);
                    RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "GetOnlineUserListByMqttUrl failed: " + result.Item2);
                    return false;
                }

                RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetOnlineUserListByMqttUrl: " + result.Item2);
                Online4GStudentResponseData temp = JsonConvert.DeserializeObject<Online4GStudentResponseData>(result.Item2);
                if (temp != null && temp.IsSuccess)
                {
                    string content = temp.recordset;
                    if (!string.IsNullOrEmpty(content))
                    {
                        string[] userArr = content.Split('|');
                        if (userArr.Length > 0)
                        {
                            // The regex runs over the whole recordset string, not over each split
                            // piece, and captures the text between a leading "s" and the next
                            // underscore. For example, "sabc123_x|s42_" yields the ids "abc123"
                            // and "42".
                            Regex re = new Regex("s(?<id>[A-Za-z0-9]+)_\\w*");
                            List<string> idList = new List<string>();
                            foreach (Match match in re.Matches(content))
                            {
                                idList.Add(match.Groups["id"].ToString());
                            }

                            foreach (string item in idList)
                            {
                                StudentData data = _allStudentList.Find(s => s.id == item);
                                if (data != null)
                                {
                                    _onlineStudentList.Add(data);
                                }
                            }
                        }
                    }
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Uses the broadcast data set by InitData. The list is reset first. It returns false only
        /// when the request fails, and a reply that is not successful still returns true with no
        /// groups.
        /// </summary>
        public bool InitGroupUser()
        {
            _groupList = new List<GroupData>();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Tuple<bool, string> result = HttpHelper.Instance.GetGroupUserInfo(_broadcastData.cache_addr, _broadcastData.teacher_id,
                _broadcastData.subject_id, _broadcastData.class_id, 1);
            sw.Stop();
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, string.Format("GetGroupUserInfo cast {0}ms", sw.ElapsedMilliseconds));
            if (!result.Item1)
            {
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetGroupUserInfo failed: " + result.Item2);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "GetGroupUserInfo failed: " + result.Item2);
                return false;
            }

            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "GetGroupUserInfo OK");
            // The reply is parsed twice: first into a lighter object only to check success, then
            // into the full group shape.
            GroupResponseDataObj jsonData = JsonConvert.DeserializeObject<GroupResponseDataObj>(result.Item2);
            //是否获取成功
            if (jsonData != null && jsonData.IsSuccess)
            {
                GroupResponseData temp = JsonConvert.DeserializeObject<GroupResponseData>(result.Item2);
                if (temp.recordset != null)
                {
                    foreach (ResponseGroupData item in temp.recordset.groups)
                    {
                        // ParseUserName runs even when the leader name is empty; in that case its
                        // result is discarded for the "not set" label.
                        string leaderName = "组长: " + Utils.ParseUserName(item.leaderName);
                        if (string.IsNullOrEmpty(item.leaderName))
                        {
                            leaderName = "组长：未设定";
                        }
                        GroupData group = new GroupData()
                        {
                            id = item.id,
                            leader = item.leader,
                            leaderName = leaderName,
                            name = item.name,
                            students = new List<StudentData>()
                        };

                        foreach (StudentInfo info in item.students)
                        {
                            group.students.Add(new StudentData()
                            {
                                id = info.userid,
                                image = "http://" + _broadcastData.cache_addr + info.avatar,
                                name = info.real_name,
                            });
                        }
                        _groupList.Add(group);
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Returns nothing. A failed send is only logged, so callers cannot tell it failed.
        /// </summary>
        public void SendRandomResultToWeb(RandomSelectType rtype, string uids)
        {
            var result = HttpHelper.Instance.SendRandomResultToWeb(rtype, uids);
            if (!result.Item1)
            {
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "SendRandomResultToWeb error: " + result.Item2);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "SendRandomResultToWeb error: " + result.Item2);
                return;
            }
            RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "SendRandomResultToWeb result: " + result.Item2);
        }
    }
}
