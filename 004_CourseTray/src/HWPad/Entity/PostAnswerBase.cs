/*
 * Queues student answers and posts them to the teacher machine's domain from one background
 * thread. AddPostAnswer enqueues and signals. The thread started by StartPostAnswerThread
 * dequeues, takes one of four posting slots and hands the work to a task. Subjective answers
 * upload their PNG image, responder answers go to the responder endpoint, and other answers are
 * batched by command id. Each task makes at most five attempts, stops at the first reply with
 * status 1, then frees its slot. m_strDomain must be set before anything is posted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CourseTray.Utils;
using System.IO;
using System.Net;

namespace CourseTray.HWPad.Entity
{
    public abstract class PostAnswerBase
    {
        /// <summary>
        /// Log4net日志
        /// </summary>
        public static ILog DebugLogger = LogManager.GetLogger("DebugLog");

        /// <summary>
        /// 教师机地址
        /// </summary>
        public string m_strDomain { get; set; }

        /// <summary>
        /// 提交学生应答线程事件，通知线程提交学生应答信息
        /// </summary>
        public Semaphore AnswerDataEvent { get; set; } = new Semaphore(0, int.MaxValue);

        /// <summary>
        /// 提交学生应答线程
        /// </summary>
        private Semaphore m_postAnswerThreadPool = new Semaphore(4, 4);

        /// <summary>
        /// 需要提交的学生应答集合
        /// </summary>
        public ConcurrentQueue<HWAnswer> m_cqAnswerList { get; set; } = new ConcurrentQueue<HWAnswer>();

        /// <summary>
        /// Controls the posting loop: set to true when the thread starts and to false by
        /// StopPostAnswerThread.
        /// </summary>
        public bool m_bPostAnswer = false;
        public bool m_bStartCollectingSubjectiveAnswers = false;

        /// <summary>
        /// 添加学生应答
        /// </summary>
        /// <param name="answer">学生应答</param>
        public void AddPostAnswer(HWAnswer answer)
        {
            // Enqueue comes before Release so the woken thread finds the item. Each answer adds one
            // count, so answers that arrive before the thread wakes are all signalled.
            m_cqAnswerList.Enqueue(answer);
            AnswerDataEvent.Release();
        }

        /// <summary>
        /// 开启提交学生应答线程
        /// </summary>
        protected void StartPostAnswerThread()
        {
            DebugLogger.Debug("StartPostAnswerThread");
            Thread postAnswerThread = new Thread(new ThreadStart(delegate
            {
                //准备提交
                m_bPostAnswer = true;
                // A signal, or at most one second, starts each pass, so answers whose signal was
                // spent while the domain was empty or the pool busy are still posted. The
                // conditions are evaluated in order, so a slot in the four-way pool is only taken
                // once queued data and a domain are present; a slot is released by the posting
                // task or by the branch below.
                while (m_bPostAnswer)
                {
                    //收到提交学生应答通知，老师机域名信息不为空，线程池空闲
                    AnswerDataEvent.WaitOne(1000);
                    // If no slot frees within two seconds, the condition fails and the answer
                    // stays queued for the next pass.
                    if (m_cqAnswerList != null && m_cqAnswerList.Count() > 0 && !string.IsNullOrEmpty(m_strDomain) && m_postAnswerThreadPool.WaitOne(2000))
                    {
                        HWAnswer answer;
                        // If the queue has emptied since the count check, the else branch hands
                        // the slot back.
                        if (m_cqAnswerList.TryDequeue(out answer))
                        {
                            //主观题
                            if (answer.Type == TopicType.Subjective)
                            {
                                PostSubjectAnswer(answer);
                            }//抢答器
                            else if(answer.Type == TopicType.Responder)
                            {
                                PostResponderAnswer(answer);
                            }//选择、判断
                            else
                            {
                                // Only answers at the head of the queue with the same CommandId
                                // join the batch. For a queue [a1 cmd 7, a2 cmd 7, a3 cmd 9], a1
                                // and a2 are posted together and a3 waits for the next pass.
                                List<HWAnswer> answerList = new List<HWAnswer>() { answer };
                                HWAnswer firstInList;
                                while (m_cqAnswerList.TryPeek(out firstInList))
                                {
                                    if (firstInList.CommandId != answer.CommandId)
                                    {
                                        break;
                                    }
                                    HWAnswer tempAwser;
                                    if (m_cqAnswerList.TryDequeue(out tempAwser))
                                    {
                                        answerList.Add(tempAwser);
                                    }
                                }

                                //批量提交学生应答
                                PostAnswer(answerList);
                            }
                        }
                        else
                        {
                            m_postAnswerThreadPool.Release();
                        }
                    }
                }
                DebugLogger.Debug("StartPostAnswerThread exit");
            }));
            // As a background thread it does not keep the process alive on exit.
            postAnswerThread.IsBackground = true;
            postAnswerThread.Start();
        }

        /// <summary>
        /// 提交选择判断应答
        /// </summary>
        /// <param name="answers">学生应答信息</param>
        private void PostAnswer(List<HWAnswer> answers)
        {
            // Runs as a task so the loop can carry on; the slot is released only after all
            // attempts have finished.
            Task.Factory.StartNew(() =>
            {
                //构造学生应答信息
                JArray userContent = new JArray();
                foreach (HWAnswer answer in answers)
                {
                    JObject user = new JObject();
                    user.Add("userid", answer.Userid);
                    user.Add("answer", answer.Answer);
                    user.Add("timelength", answer.Timelength);
                    userContent.Add(user);
                }

                //提交学生应答
                for (int i = 0; i < 5; i++)
                {
                    // The first answer's Type and QtiContent stand for the whole batch. The
                    // attempts follow each other with no delay, and after five failures the batch
                    // is not queued again.
                    if (PostAnwser(answers[0].Type, userContent, answers[0].QtiContent, m_strDomain))
                    {
                        break;
                    }
                }

                //释放提交线程池
                m_postAnswerThreadPool.Release();
            });
        }

        /// <summary>
        /// 提交抢答器应答
        /// </summary>
        /// <param name="answer">学生应答信息</param>
        private void PostResponderAnswer(HWAnswer answer)
        {
            Task.Factory.StartNew(() =>
            {
                //构造学生应答信息
                JArray userContent = new JArray();
                JObject user = new JObject();
                user.Add("userid", answer.Userid);
                user.Add("answer", answer.Answer);
                user.Add("timelength", answer.Timelength);
                userContent.Add(user);

                //提交学生应答
                for (int i = 0; i < 5; i++)
                {
                    // The same five-attempt rule applies to a single responder answer, which
                    // GetPostAnswerUrl sends to the responder endpoint.
                    if (PostAnwser(answer.Type, userContent, answer.QtiContent, m_strDomain))
                    {
                        break;
                    }
                }
                //释放提交线程池
                m_postAnswerThreadPool.Release();
            });
        }

        /// <summary>
        /// 提交主观题应答
        /// </summary>
        /// <param name="answer">学生应答信息</param>
        private void PostSubjectAnswer(HWAnswer answer)
        {
            Task.Factory.StartNew(() =>
            {
                //构造学生应答信息
                JArray userContent = new JArray();
                JObject user = new JObject();
                user.Add("userid", answer.Userid);
                // The answer text is left empty because the uploaded image carries the answer.
                user.Add("answer", "");
                user.Add("timelength", answer.Timelength);
                userContent.Add(user);

                //提交学生应答
                for (int i = 0; i < 5; i++)
                {
                    // For subjective answers, Answer holds the PNG file path written by the
                    // handwriting code.
                    if (PostSubjectiveAnwser(answer.Answer, userContent, answer.QtiContent, m_strDomain))
                    {
                        break;
                    }
                }
                //释放提交线程池
                m_postAnswerThreadPool.Release();
            });
        }

        /// <summary>
        /// 停止提交学生应答线程
        /// </summary>
        protected void StopPostAnswerThread()
        {
            DebugLogger.Debug("StopPostAnswerThread");
            // The loop sees this at its next check, after up to one second of waiting plus any
            // two-second slot wait; tasks already started still run.
            m_bPostAnswer = false;
        }

        /// <summary>
        /// 获取选择判断提交地址
        /// </summary>
        /// <param name="domain">教师机域名</param>
        /// <returns>返回选择判断提交url</returns>
        private string GetPostAnswerUrl(TopicType type, JArray userContent, JObject qtiContent, string domain)
        {
            // %22 is the URL-encoded double quote; the JSON bodies are escaped into the query
            // string as the receiver's saveRecord does.
            string info = "{%22userContent%22:" + Uri.EscapeDataString(userContent.ToString()) + ",%22qtiContent%22:" + Uri.EscapeDataString(qtiContent.ToString()) + "}";
            // The domain is joined directly, so it must end with its own slash. Choice and
            // true-or-false answers use this default endpoint.
            string url = domain + "api_dist/?q=json/ebag/datiqi/saveRecord&info=" + info;
            if (type == TopicType.Subjective)
            {
                url = domain + "api_dist/?q=json/ebag/writingboard/saveRecord&info=" + info;
            }
            else if (type == TopicType.Responder && userContent.Count() > 0)
            {
                //抢答器
                string userid = "";
                string course_hour_publish_id = "";
                Int64 instruction_id = 0;
                // If a field is missing or instruction_id is not a number, the catch leaves the
                // defaults: an empty string and 0.
                try
                {
                    userid = (string)userContent[0]["userid"];
                    course_hour_publish_id = (string)qtiContent["course_hour_publish_id"];
                    instruction_id = Int64.Parse((string)qtiContent["instruction_id"]);
                }
                catch (Exception exp)
                {

                }
                // The doubled brace in the format closes the object: user u1, publish p1 and
                // instruction 5 give
                // {"userid":"u1","course_hour_publish_id":"p1","instruction_id":5}, sent without
                // escaping.
                info = "{\"userid\":\"" + userid + "\",\"course_hour_publish_id\":\"" + course_hour_publish_id + "\"," + string.Format("\"instruction_id\":{0}" + "}}", instruction_id);
                url = domain + "api_dist/?q=json/ebag/Iclass/Responder/studentRequest" + "&info=" + info;
            }
            return url;
        }

        /// <summary>
        /// 提交主观题答案
        /// </summary>
        /// <param name="filePath">主观题图片路径</param>
        /// <param name="userContent">学生信息</param>
        /// <param name="qtiContent">题目信息</param>
        /// <param name="domain">教师机域名</param>
        /// <returns>是否成功</returns>
        private bool PostSubjectiveAnwser(string filePath, JArray userContent, JObject qtiContent, string domain)
        {
            // These checks return false before any network use, so each of the five attempts fails
            // at once for a bad path.
            if (string.IsNullOrEmpty(filePath))
            {
                DebugLogger.Error("PostSubjectiveAnwser: file path is null or empty");
                return false;
            }
            if (!filePath.ToLower().EndsWith(".png"))
            {
                DebugLogger.Error("PostSubjectiveAnwser: is not png image");
                return false;
            }
            if (userContent == null || qtiContent == null)
            {
                DebugLogger.Error("PostSubjectiveAnwser: userContent or questionContent is null");
                return false;
            }

            string strResponse = string.Empty;

            try
            {
                // The whole image is read into memory so that it can be sent as the multipart
                // field userfile.
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                Dictionary<string, object> postParameters = new Dictionary<string, object>();
                //上传板书图片,fileName:文件名  mimeType:上传文件类型 file:文件path
                postParameters.Add("userfile", new HttpUploadFile.FileParameter(bytes, Path.GetFileName(filePath), "image/png"));
                // The question and user data travel in the query string of the same URL that
                // receives the file upload.
                HttpWebResponse webResponse = HttpUploadFile.PostFormData(GetPostAnswerUrl(TopicType.Subjective, userContent, qtiContent, domain), postParameters);
                Stream s = webResponse.GetResponseStream();
                StreamReader sr = new StreamReader(s);
                string txt = sr.ReadToEnd();
                Console.WriteLine(txt);
                sr.Close();
                s.Close();
                webResponse.Close();
                strResponse = txt;
                DebugLogger.Debug("PostSubjectiveAnwser: strResponse=" + strResponse);
            }
            catch (Exception e)
            {
                strResponse = string.Empty;
                DebugLogger.Error("PostSubjectiveAnwser: error=" + e?.ToString());
            }

            if (!string.IsNullOrEmpty(strResponse))
            {
                try
                {
                    PostAnswerResponse response = JsonConvert.DeserializeObject<PostAnswerResponse>(strResponse);
                    if (response != null)
                    {
                        // Only status 1 counts as success; any other value, a null parse result or
                        // invalid JSON makes the caller try again.
                        return response.status == 1;
                    }
                    else
                    {
                        DebugLogger.Error("PostSubjectiveAnwser: DeserializeObject strResponse return null");
                    }
                }
                catch (Exception e)
                {
                    DebugLogger.Error("PostSubjectiveAnwser: parse json error:" + e?.ToString());
                }
            }
            return false;
        }

        /// <summary>
        /// 提交选择、判断答案和抢答器
        /// </summary>
        /// <param name="type">提交类型</param>
        /// <param name="userContent">用户信息</param>
        /// <param name="qtiContent">题目内容</param>
        /// <param name="domain">教师机域名</param>
        /// <returns>是否成功</returns>
        private bool PostAnwser(TopicType type, JArray userContent, JObject qtiContent, string domain)
        {
            // Missing content fails at once without a request.
            if (userContent == null || qtiContent == null)
            {
                DebugLogger.Debug("PostAnwser: userContent or questionContent is null");
                return false;
            }

            string strResponse = string.Empty;
            try
            {
                string url = GetPostAnswerUrl(type, userContent, qtiContent, domain);
                DebugLogger.Debug("PostAnwser: url=" + url);

                WebRequest request = WebRequest.Create(url);
                // The request waits at most five seconds; a timeout throws and is treated as a
                // failed attempt.
                request.Timeout = 5000;
                HttpWebResponse result = (HttpWebResponse)request.GetResponse();
                Console.WriteLine(result.StatusDescription);
                Stream s = result.GetResponseStream();
                StreamReader sr = new StreamReader(s);
                String txt = sr.ReadToEnd();
                Console.WriteLine(txt);
                sr.Close();
                s.Close();
                result.Close();
                strResponse = txt;
                DebugLogger.Debug("PostAnswer: strResponse=" + strResponse);
            }
            catch (Exception e)
            {
                strResponse = string.Empty;
                DebugLogger.Error("PostAnswer: error=" + e?.ToString());
            }
            if (!string.IsNullOrEmpty(strResponse))
            {
                try
                {
                    PostAnswerResponse response = JsonConvert.DeserializeObject<PostAnswerResponse>(strResponse);
                    if (response != null)
                    {
                        // As for the image upload, only status 1 counts as success.
                        return response.status == 1;
                    }
                    else
                    {
                        DebugLogger.Debug("PostAnswer: DeserializeObject strResponse return null");
                    }
                }
                catch (Exception e)
                {
                    DebugLogger.Error("PostAnswer: parse json error:" + e?.ToString());
                }
            }
            return false;
        }

    }
}
