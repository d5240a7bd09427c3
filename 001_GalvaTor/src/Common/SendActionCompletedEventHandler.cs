using System;

namespace GalvaTor.Common
{
    /// <summary>
    /// 当发送动作完成时触发委托
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SendActionCompletedEventHandler(Object sender, SendActionCompletedEventArgs e);
}
