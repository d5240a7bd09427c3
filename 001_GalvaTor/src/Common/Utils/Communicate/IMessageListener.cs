namespace GalvaTor.Common.Utils.Communicate
{
    /// <summary>
    /// Both arguments are untyped, so each listener must check what it receives.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="message"></param>
        /// <param name="messageParameter">消息参数</param>
        void HandleMessage(object message, object messageParameter);
    }
}
