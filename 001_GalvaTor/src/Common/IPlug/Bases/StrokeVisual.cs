/*
 * Renders one StrokeBase into this DrawingVisual and then notifies listeners. Draw, both ReDraw
 * overloads and TransformStroke each replace the visual's whole content through RenderOpen, draw
 * the stroke and close the context. Each then raises DrawCompeleteEvent on a thread-pool thread,
 * so handlers run after the call returns and not on the UI thread.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using System;
using System.Threading;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.IPlug.Bases
{
    /// <summary>
    /// 绘制墨迹笔画（带矢量图像）
    /// </summary>
    public class StrokeVisual: DrawingVisual
    {
        /// <summary>
        /// 笔迹通知
        /// </summary>
        public event DrawCompelete DrawCompeleteEvent;

        /// <summary>
        /// 墨迹笔迹
        /// </summary>
        public StrokeBase Stroke { get; private set; }
        public IObject Object { get; private set; }

        /// <summary>
        /// 墨迹笔画
        /// </summary>
        /// <param name="strokeBase">笔迹</param>
        /// <param name="object">笔迹所属对象</param>
        public StrokeVisual(StrokeBase strokeBase, IObject @object)
        {
            Stroke = strokeBase;
            Object = @object;
        }
        /// <summary>
        /// 绘制（调用一次）
        /// </summary>
        public void Draw()
        {
            // RenderOpen discards the previous content, and nothing drawn appears until Close
            // commits it.
            DrawingContext drawingContext = RenderOpen();
            Stroke.Draw(drawingContext);
            drawingContext.Close();
            OnDrawCompelete();
        }
        /// <summary>
        /// 绘制完成后事件通知
        /// </summary>
        private void OnDrawCompelete()
        {
            // The handler is copied first so an unsubscribe on another thread cannot null it
            // between the check and the call. Handlers run on the thread pool, so any that touch
            // WPF objects must go through their dispatcher.
            DrawCompelete handler = DrawCompeleteEvent;
            if (handler != null)
                ThreadPool.QueueUserWorkItem(new WaitCallback(obj => { handler(obj as StrokeVisual); }), this);
        }
        public void ReDraw(StylusPointCollection points)
        {
            DrawingContext drawingContext = RenderOpen();
            // The points are replaced before drawing, so the new shape is what gets rendered.
            Stroke.StylusPoints = points;
            Stroke.Draw(drawingContext);
            drawingContext.Close();
            OnDrawCompelete();
        }
        public void ReDraw()
        {
            DrawingContext drawingContext = RenderOpen();
            Stroke.Draw(drawingContext);
            drawingContext.Close();
            OnDrawCompelete();
        }
        /// <summary>
        /// 图像转换
        /// </summary>
        /// <param name="matrix"></param>
        public void TransformStroke(Matrix matrix)
        {
            // The matrix is applied to the stroke's points and, because of true, to its stylus tip
            // as well; ReDraw then shows the result.
            Stroke.Transform(matrix,true);
            ReDraw();
        }
    }
}
