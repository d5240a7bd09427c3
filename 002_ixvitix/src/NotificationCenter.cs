using System;
using System.Collections;

namespace ixvitix
{
    /// <summary>
    /// 通知中心
    /// </summary>
    public class NotificationCenter
    {
        private NotificationCenter() { }

        /// <summary>
        /// 键是通知对象
        /// 值是个ArrayList实例，该ArrayList实例的元素是IMessageListener实例
        /// </summary>
        static readonly Hashtable RegisteredListeners = new Hashtable();

        /// <summary>
        /// 注册监听器
        /// </summary>
        /// <param name="messageListened">监听对象</param>
        /// <param name="messageListener">监听器</param>
        public static void RegisterListener(object messageListened, IMessageListener messageListener)
        {
            RegisterListener(messageListened, messageListener, false);
        }

        /// <summary>
        /// 注册监听器
        /// </summary>
        /// <param name="messageListened">监听对象</param>
        /// <param name="messageListener">监听器</param>
        /// <param name="mutiable">是否为多播</param>
        public static void RegisterListener(object messageListened, IMessageListener messageListener, bool mutiable)
        {
            if (messageListened == null)
                throw new Exception("messageListener is null ....");
            var typeSubscriber = (ArrayList)RegisteredListeners[messageListened];
            if (RegisteredListeners.Contains(messageListened))
                RemoveListener(messageListened);
            if (typeSubscriber == null)
                typeSubscriber = new ArrayList();
            if (!mutiable)
                typeSubscriber.Clear();
            typeSubscriber.Add(messageListener);
            RegisteredListeners.Add(messageListened, typeSubscriber);
        }

        /// <summary>
        /// 通知监听
        /// </summary>
        /// <param name="messageListened">监听对象</param>
        /// <param name="messageParameter">携带数据</param>
        public static void NotifyListener(object messageListened, object messageParameter)
        {
            var typeSubscriber = (ArrayList)RegisteredListeners[messageListened];
            if (typeSubscriber != null && typeSubscriber.Count > 0)
            {
                foreach (object ostmp in typeSubscriber)
                {
                    var messageListener = (IMessageListener)ostmp;
                    messageListener.HandleMessage(messageListened, messageParameter);
                }
            }
        }

        /// <summary>
        /// 通过监听对象移除监听
        /// </summary>
        /// <param name="messageListened">监听对象</param>
        public static void RemoveListener(object messageListened)
        {
            RegisteredListeners.Remove(messageListened);
        }

        /// <summary>
        /// 通过监听器移除监听
        /// </summary>
        /// <param name="messageListener"></param>
        public static void RemoveListener(IMessageListener messageListener)
        {
            if (messageListener != null)
            {
                var keyList = new ArrayList(RegisteredListeners.Keys);
                keyList.Sort();
                foreach (string key in keyList)
                {
                    ((ArrayList)RegisteredListeners[key]).Remove(messageListener);
                }
            }
        }

    }
}
