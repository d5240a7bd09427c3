/*
 * Streams pen strokes to AirService on a background thread. Callers open a stroke with
 * AddPointFirst, extend it with AddPoint and close it with AddPointLast; each call scales the
 * point, appends it to the newest queued PointData and releases the semaphore to wake the worker.
 * Work, started by StartWork, looks only at the oldest stroke and sends its points in batches of
 * at most MaxCount as a JSON-like string. It dequeues the stroke once the stroke has ended and is
 * empty. _lock guards the queue and the point lists shared by the callers and the worker.
 */
using GalvaTor.Common.IPlug.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace GalvaTor.Common.PagePlug.InkPanel
{
    class DataSwitchingCenter
    {
        Queue<PointData> _pointDatas = new Queue<PointData>();
        private readonly object _lock = new object();
        Thread _aynThread;
        /// <summary>
        /// Starts with a count of 1. Every added point releases it once, which lets a waiting
        /// WaitOne in Work return before its 2000 ms timeout.
        /// </summary>
        private Semaphore _semaphore = new Semaphore(1, Int32.MaxValue);
        /// <summary>
        /// A stroke is sent once it has 150 unsent points or has ended. For example, an ended
        /// stroke with 320 points goes out as 150, then 150, then 20.
        /// </summary>
        private const int MaxCount = 150;
        /// <summary>
        /// Set by StopWork and read by Work only when the queue is empty, so strokes already queued
        /// are still drained before the thread returns.
        /// </summary>
        bool _isStop = false;


        public void StartWork()
        {
            _isStop = false;
            _aynThread = new Thread(Work);
            // A background thread does not keep the process alive after the foreground threads
            // finish.
            _aynThread.IsBackground = true;
            _aynThread.Name = "SendPointToPadThread";
            _aynThread.Start();
        }

        /// <summary>
        /// 第一次添加笔画坐标（用于创建一个新的笔画）
        /// </summary>
        public void AddPointFirst(Point point, InkMode mode, Color color, int width)
        {
            var pointData = new PointData(mode, color, width);

            // The point is scaled by DpiHelper's factors before queuing; if both factors were 1.5,
            // the point (100, 40) would become (150, 60).
            var tmpX = point.X * Common.Utils.DpiHelper.ScalXX;
            var tmpY = point.Y * Common.Utils.DpiHelper.ScalYY;

            pointData.Points.Add(new Point(tmpX, tmpY));
            pointData.IsFirstSend = true;
            // Each call queues a new stroke, and AddPoint and AddPointLast extend whichever stroke
            // was queued last.
            lock (_lock) _pointDatas.Enqueue(pointData);
            _semaphore.Release();
           
        }

        /// <summary>
        /// 添加笔画坐标
        /// </summary>
        public void AddPoint(Point point)
        {
            PointData pointData;
            // The newest queued stroke receives the point; with nothing queued, the point is
            // dropped.
            lock (_lock) pointData = _pointDatas.LastOrDefault();
            if (pointData == null)
                return;

            var tmpX = point.X * Common.Utils.DpiHelper.ScalXX;
            var tmpY = point.Y * Common.Utils.DpiHelper.ScalYY;

            lock (_lock) pointData.Points.Add(new Point(tmpX, tmpY));
            _semaphore.Release();
        }

        public void AddPointLast(Point point)
        {
            PointData pointData;
            lock (_lock) pointData = _pointDatas.LastOrDefault();
            if (pointData == null)
                return;

            var tmpX = point.X * Common.Utils.DpiHelper.ScalXX;
            var tmpY = point.Y * Common.Utils.DpiHelper.ScalYY;

            lock (_lock)
            {
                pointData.Points.Add(new Point(tmpX, tmpY));
                // IsEnd lets Work send a final batch smaller than MaxCount and then dequeue the
                // stroke.
                pointData.IsEnd = true;
            }
            _semaphore.Release();
        }

        private void Work()
        {
            while (true)
            {
                // With nothing queued, the worker exits if StopWork was called; otherwise it waits
                // for a release or for 2000 ms.
                if (_pointDatas.Count == 0)
                {
                    if (_isStop) {
                        return;
                    }
                    _semaphore.WaitOne(2000);
                    continue;
                }
                try
                {
                    PointData pointData;
                    lock (_lock) pointData = _pointDatas.Peek();
                    // Only the oldest stroke is handled, so strokes go out in queue order. An open
                    // stroke with fewer than MaxCount points is held back until it fills up or
                    // ends.
                    if (pointData.IsEnd || (!pointData.IsEnd && pointData.Points.Count >= MaxCount)) {
                        var drawPoints = new List<Point>();
                        lock (_lock)
                        if (pointData.Points.Count >= MaxCount)
                        {
                            drawPoints.AddRange(pointData.Points.GetRange(0, MaxCount));
                            pointData.Points.RemoveRange(0, MaxCount);
                        }
                        else if (pointData.IsEnd && pointData.Points.Count < MaxCount)
                        {
                            drawPoints.AddRange(pointData.Points);
                            pointData.Points.Clear();
                        }

                        // An empty batch sends nothing and skips the dequeue check.
                        if (drawPoints.Count == 0)
                        {
                            continue;
                        }

                        string style = "";
                        string penWidth = "";
                        // Ink uses style 0 with the stroke's own width, and EraserPoint uses style
                        // 1 with a fixed width of 24. Any other mode leaves both strings empty.
                        switch (pointData.InkMode)
                        {
                            case InkMode.Ink:
                                style = "0";
                                penWidth = pointData.InkWidth.ToString();
                                break;
                            case InkMode.EraserPoint:
                                style = "1";
                                penWidth = "24";
                                break;
                        }
                        StringBuilder sb = new StringBuilder();
                        sb.Append("[{\"type\":0,");
                        sb.Append("\"app_data\":{");
                        sb.Append("\"move\":\"");
                        // Points are written in Point.ToString form, each followed by ';', and the
                        // next line removes the final ';'.
                        foreach (var drawPoint in drawPoints)
                        {
                            sb.Append(drawPoint.ToString() + ";");
                        }
                        sb.Remove(sb.Length - 1, 1);
                        // Only a stroke's first batch carries a "down" field holding its first
                        // point. Clearing IsFirstSend makes every later batch send only "move".
                        if (pointData.IsFirstSend) {
                            sb.Append("\",");
                            sb.Append("\"down\":\"" + drawPoints.First().ToString() + ";\"},");
                            pointData.IsFirstSend = false;
                        }
                        else
                        {
                            sb.Append("\"},");
                        }
                        sb.Append("\"style\":" + style + ",");
                        // The color is rebuilt from R, G and B, so alpha is 255 and ToArgb sends a
                        // signed int; pure red, for example, is sent as -65536.
                        var stokeColor = System.Drawing.Color.FromArgb(pointData.Color.R, pointData.Color.G, pointData.Color.B);
                        sb.Append("\"rgb\":" + stokeColor.ToArgb().ToString() + ",\"strokeWidth\":" + penWidth + "}]");
                        Console.WriteLine(sb.ToString());
                        AirService.Instance.SendAction((int)CommandIdType.BrushData, sb.ToString(), MiniServerType.TeacherBrush);
                        // The stroke leaves the queue only after it has ended and its last point
                        // has been sent; until then the loop keeps returning to it.
                        lock (_lock)
                        if (pointData.IsEnd && pointData.Points.Count == 0)
                        {
                            _pointDatas.Dequeue();
                        }
                    } else {
                        // An open stroke below MaxCount waits for more points or 2000 ms before it
                        // is checked again.
                        _semaphore.WaitOne(2000);
                    }
                }
                catch (Exception ex)
                {
                    // Errors, including any thrown by SendAction, are printed. The worker then
                    // pauses for up to 2000 ms before reading the queue again.
                    Console.WriteLine(ex);
                    _semaphore.WaitOne(2000);
                }
            }
        }

        public void StopWork()
        {
            _isStop = true;
        }

    }

    /// <summary>
    /// Holds one stroke's unsent points and its drawing settings. Work removes points from the
    /// front of Points as each batch is sent.
    /// </summary>
    public class PointData
    {
        public List<Point> Points { get; set; } = new List<Point>();
        public int InkWidth { get; set; } = 24;

        public bool IsFirstSend { get; set; } = true;

        public PointData(InkMode mode, Color color, int width)
        {
            InkMode = mode;
            Color = color;
            InkWidth = width;
        }
        public InkMode InkMode { get; set; }
        public Color Color { get; set; }
        public bool IsEnd { get; set; }

    }
}
