namespace GalvaTor.Common
{
    /// <summary>
    /// 与简易服务器Rest接口通讯接口
    /// </summary>
    public interface IMiniServerCommManager
    {
        /// <summary>
        /// 发送动作
        /// </summary>
        /// <param name="cmd_id">命令</param>
        /// <param name="content">内容</param>
        /// <param name="type">值可以是：1、2、4、5(如果是工具栏则为：4)</param>
        void SendAction(int cmd_id, string content, MiniServerType type);
    }
}
