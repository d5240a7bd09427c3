/*
 * Holds fixed Chinese user-facing messages for audio file, audio device, missing page and
 * book-load errors.
 */
namespace Ebook.Infrastructure.Player.Entity
{
    public class Const
    {

        public const string MsgErr001 = "音频文件播放错误";

        public const string MsgErr002 = "音频播放设备错误";

        public const string MsgErr003 = "您输入的页码不存在";

        public const string MsgErr004 = "课本加载错误";
    }
}
