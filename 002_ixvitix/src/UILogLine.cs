using System.Windows.Media;

namespace ixvitix
{
    /// <summary>
    /// 界面日志打印单元
    /// </summary>
    internal class UILogLine
    {
        /// <summary>
        /// 显示的日志
        /// </summary>
        public string Log { get; set; } = string.Empty;
        /// <summary>
        /// 日志显示的颜色
        /// </summary>
        public Brush Foreground { get; set; } = Brushes.Black;
    }
}
