using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GalvaTor.Common.Utils.Communicate
{  
    /// <summary>
    /// 事件池，暂定进程内使用
    /// </summary>
    public class EventPool
    {
        /// <summary>
        /// This lock only guards creation of the instance; the pool itself is a
        /// ConcurrentDictionary.
        /// </summary>
        private static object m_Locker = new object();
        private static EventPool m_Instance = null;

        private EventPool()
        {
            m_Pool = new ConcurrentDictionary<string, Event>();
        }

        /// <summary>
        /// 单例
        /// </summary>
        public static EventPool Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new EventPool();
                    }
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// 事件对象池
        /// </summary>
        private ConcurrentDictionary<string, Event> m_Pool;

        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventHandler"></param>
        public void RegisterEvent(string eventID, EventHandler eventHandler)
        {
            // For an existing ID the handler is added again, so registering the same handler twice
            // makes it run twice.
            if (m_Pool.ContainsKey(eventID))
            {
                if(m_Pool.TryGetValue(eventID,out Event e))
                {
                    e.Events += eventHandler;
                }
            }
            else
            {
                // The first registration for an ID creates its entry. Entries are never removed,
                // even after the last handler is unregistered.
                var eve = new Event();
                eve.Events += eventHandler;
                m_Pool.TryAdd(eventID, eve);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventHandler"></param>
        public void UnregisterEvent(string eventID, EventHandler eventHandler)
        {
            // An unknown ID, or a handler that was never added, is ignored.
            if (m_Pool.ContainsKey(eventID))
            {
                if (m_Pool.TryGetValue(eventID, out Event e))
                {
                    e.Events -= eventHandler;
                }
            }
        }

        /// <summary>
        /// 处理事件
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void DoEvent(string eventID, object sender, EventArgs args)
        {
            // Nothing happens if the ID was never registered. Handlers run on the caller's thread
            // in the order they were added. An exception from one stops the rest and reaches the
            // caller.
            if (m_Pool.ContainsKey(eventID))
            {
                if (m_Pool.TryGetValue(eventID, out Event e))
                {
                    e.DoEvent(sender, args);
                }
            }
        }
    }

    /// <summary>
    /// 事件对象
    /// </summary>
    class Event
    {
        /// <summary>
        /// Outside code can only add or remove handlers; raising the event goes through DoEvent.
        /// </summary>
        private event EventHandler m_Event;
        public event EventHandler Events
        {
            add
            {
                m_Event += value;
            }
            remove
            {
                m_Event -= value;
            }
        }

        public void DoEvent(object sender, EventArgs args)
        {
            // m_Event is null once no handlers remain.
            if (m_Event != null)
            {
                m_Event(sender, args);
            }
        }
    }
}
