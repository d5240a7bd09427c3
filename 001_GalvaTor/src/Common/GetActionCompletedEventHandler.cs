using System;

namespace GalvaTor.Common
{
    /// <summary>
    /// 当获取动作完成时触发的委托
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void GetActionCompletedEventHandler(Object sender, GetActionCompletedEventArgs e);
}
