/*
 * Redraw contract fed with the event arguments from an InkCanvas stroke-collected event.
 */
using System.Windows.Controls;

namespace GalvaTor.Common.IPlug.Interfaces
{
    /// <summary>
    /// 绘制接口
    /// </summary>
    public interface IDraw
    {
        void ReDraw(InkCanvasStrokeCollectedEventArgs e);
    }
}
