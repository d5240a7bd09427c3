namespace ixvitix
{
    /// <summary>
    /// 通知中心的监听器
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="message">监听对象</param>
        /// <param name="messageParameter">消息参数</param>
        void HandleMessage(object message, object messageParameter);
    }
}
