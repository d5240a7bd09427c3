using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalvaTor.Common;
using GalvaTor.Common.Utils.Log;
using GalvaTor.Log;
using GalvaTor.RandomSelection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalvaTor.Responder
{
    /// <summary>
    /// The responder (answer race): starts a round on the web, shows the students who answered
    /// once the web names the round (command 33), and sends praise for the students selected.
    /// </summary>
    public partial class ResponderWindow : Window
    {
        private const int AnswerNum = 3;
        private readonly List<string> m_SelectedIds = new List<string>();
        private readonly DispatcherTimer m_PollTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        private ResponderStatus m_Status = ResponderStatus.Ready;
        private BroadcastData m_BroadcastData;
        private string m_InstructionId;

        public ResponderWindow()
        {
            InitializeComponent();
            m_PollTimer.Tick += PollTimer_Tick;
            praiseGoodAnswer.OnSendPraise += () => SendPraise(PraiseType.GoodAnswer);
            praiseBeProactive.OnSendPraise += () => SendPraise(PraiseType.BeProactive);
            praiseTeamWork.OnSendPraise += () => SendPraise(PraiseType.TeamWork);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_BroadcastData = HttpHelper.Instance.GetBroadcastData();
            HttpHelper.Instance.SendStartupAppSuccess(ResourceType.Responder);
            HttpHelper.Instance.SendResponderCommand(ResponserType.Ready);
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            StudentPanel.Children.Clear();
            m_SelectedIds.Clear();
            m_Status = ResponderStatus.Start;
            btnStart.IsEnabled = false;
            btnEnd.IsEnabled = true;
            SoundManager.Instance.PlayAnswerSound();
            HttpHelper.Instance.SendResponderCommand(ResponserType.Start, AnswerNum);
        }

        /// <summary>
        /// The web names the round (instruction_id): its answers are fetched every 2 seconds until
        /// AnswerNum students have answered or the round ends.
        /// </summary>
        internal void StartPolling(JObject content)
        {
            m_InstructionId = (string)content?["instruction_id"];
            if (m_Status == ResponderStatus.Start && m_InstructionId != null && m_BroadcastData != null)
            {
                m_PollTimer.Start();
            }
        }

        private void PollTimer_Tick(object sender, EventArgs e)
        {
            m_PollTimer.Stop();
            var broadcast = m_BroadcastData;
            var instructionId = m_InstructionId;
            Task.Run(() => HttpHelper.Instance.GetResponderResult(broadcast.cache_addr, broadcast.course_hour_publish_id, instructionId))
                .ContinueWith(t => ShowResult(broadcast, t.Result), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ShowResult(BroadcastData broadcast, Tuple<bool, string> result)
        {
            if (m_Status != ResponderStatus.Start && m_Status != ResponderStatus.RecvResponder)
            {
                return;
            }
            ResponseData data = null;
            try
            {
                data = result.Item1 ? JsonConvert.DeserializeObject<ResponseData>(result.Item2) : null;
            }
            catch (Exception ex)
            {
                ResponderLogger.Instance.WriteLog(LogLevel.Error, "GetResponderResult parse error: " + ex);
            }
            if (data != null && data.IsSuccess && data.recordset != null)
            {
                foreach (var student in data.recordset.Skip(StudentPanel.Children.Count))
                {
                    var avatar = student.avatar ?? "";
                    var tile = new HeadPortraitControl
                    {
                        EllipseRadius = 40,
                        CurrentUserData = new StudentData
                        {
                            id = student.userid,
                            name = student.real_name,
                            image = avatar.StartsWith("http") ? avatar : "http://" + broadcast.cache_addr + avatar
                        }
                    };
                    tile.OnSelectChanged += Tile_OnSelectChanged;
                    StudentPanel.Children.Add(tile);
                    m_Status = ResponderStatus.RecvResponder;
                }
            }
            if (StudentPanel.Children.Count < AnswerNum)
            {
                m_PollTimer.Start();
            }
        }

        private void Tile_OnSelectChanged(bool isSelected, string id)
        {
            m_SelectedIds.Remove(id);
            if (isSelected)
            {
                m_SelectedIds.Add(id);
            }
        }

        private void SendPraise(PraiseType type)
        {
            if (m_SelectedIds.Count == 0)
            {
                return;
            }
            var users = string.Join(",", m_SelectedIds.Select(id => "\"" + id + "\""));
            var result = HttpHelper.Instance.SendPraiseContent(type, "1", "", users);
            ResponderLogger.Instance.WriteLog(LogLevel.Info, "SendPraiseContent: " + result.Item2);
        }

        private void EndRound()
        {
            m_PollTimer.Stop();
            if (m_Status == ResponderStatus.Start || m_Status == ResponderStatus.RecvResponder)
            {
                HttpHelper.Instance.SendResponderCommand(ResponserType.End);
            }
            m_Status = ResponderStatus.End;
            btnStart.IsEnabled = true;
            btnEnd.IsEnabled = false;
        }

        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            EndRound();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            EndRound();
            HttpHelper.Instance.SendShutdownAppSuccess(ResourceType.Responder);
            base.OnClosed(e);
        }
    }
}
