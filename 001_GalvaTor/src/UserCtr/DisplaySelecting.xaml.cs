using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GalvaTor.Common;
using GalvaTor.RandomSelection;
using GalvaTor.RandomSelection.Entity;

namespace GalvaTor.UserCtr
{
    /// <summary>
    /// The draw of the random pick: names run by with the drawing sound for two seconds, then the
    /// picked students or groups go to the callback and the window closes. Those not in the
    /// picked history are drawn first.
    /// </summary>
    public partial class DisplaySelecting : Window
    {
        private static readonly Random m_Random = new Random();
        private readonly List<string> m_Names;
        private readonly object m_Picked;
        private readonly Action<object> m_OnDone;
        private readonly DispatcherTimer m_Timer;
        private DateTime m_End;

        public DisplaySelecting(List<StudentData> source, List<string> pickedIds, int count, Action<object> onDone)
            : this(source.Select(s => s.name).ToList(), Pick(source, pickedIds, count), onDone)
        {
        }

        public DisplaySelecting(List<GroupData> source, List<string> pickedIds, int count, Action<object> onDone)
            : this(source.Select(g => g.name).ToList(), Pick(source, pickedIds, count), onDone)
        {
        }

        private DisplaySelecting(List<string> names, object picked, Action<object> onDone)
        {
            InitializeComponent();
            m_Names = names;
            m_Picked = picked;
            m_OnDone = onDone;
            m_Timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(80) };
            m_Timer.Tick += Timer_Tick;
            Loaded += (s, e) =>
            {
                m_End = DateTime.Now.AddSeconds(2);
                SoundManager.Instance.PlayRandomingSound();
                m_Timer.Start();
            };
        }

        /// <summary>
        /// count items at random, those not in pickedIds first.
        /// </summary>
        internal static List<T> Pick<T>(List<T> source, List<string> pickedIds, int count) where T : DataBase
        {
            var shuffled = source.OrderBy(x => m_Random.Next()).ToList();
            return shuffled.Where(x => pickedIds == null || !pickedIds.Contains(x.GetId()))
                .Concat(shuffled.Where(x => pickedIds != null && pickedIds.Contains(x.GetId())))
                .Take(count).ToList();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (m_Names.Count > 0)
            {
                tbName.Text = m_Names[m_Random.Next(m_Names.Count)];
            }
            if (DateTime.Now >= m_End)
            {
                CloseWindow();
                SoundManager.Instance.PlayRandomedSound();
                m_OnDone(m_Picked);
            }
        }

        public void CloseWindow()
        {
            m_Timer.Stop();
            SoundManager.Instance.Stop();
            Close();
        }
    }
}
