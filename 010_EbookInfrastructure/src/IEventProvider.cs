namespace Ebook.Infrastructure
{
    /// <summary>
    /// 收发事件基类
    /// </summary>
    public interface IEventProvider
    {
        /// <summary>
        /// 注册事件
        /// </summary>
        void RegistEvent();
        /// <summary>
        /// 注销事件
        /// </summary>
        void UnRegistEvent();
    }
}
