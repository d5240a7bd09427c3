/*
 * Erases ink from an InkPanel's current page in point, object or region mode, and draws the region
 * being dragged. A gesture starts with InitializeEraserHitTester, which gathers the page's ink
 * strokes and starts an incremental hit tester. AddPointsToEraserHitTester then takes each later
 * point, and StopEraserHitTesting ends the gesture; it must follow initialization because it uses
 * the tester directly. Object mode removes objects under each point as it arrives, and region mode
 * removes whatever overlaps the dragged rectangle at the end. Point mode splits hit strokes into
 * cloned pieces and commits them at the end as one replace command.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Utils;
using GalvaTor.Common.PagePlug.Command;
using GalvaTor.Common.PagePlug.Utils;
using CommandManager = GalvaTor.Common.IPlug.Command.CommandManager;
using GalvaTor.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.PagePlug.InkPanel
{
    class EraserAdorner : Adorner
    {
        private IncrementalStrokeHitTester m_EraserTester = null;
        private InkPanel m_InkPanel = null;
        private Rect m_RegionRect = new Rect(0, 0, 0, 0);
        /// <summary>
        /// Ink taken off the page and pieces added during one point-erase gesture; both lists are
        /// emptied when the gesture stops.
        /// </summary>
        private List<IObject> m_OldInk = new List<IObject>();
        private List<IObject> m_NewInk = new List<IObject>();
        /// <summary>
        /// Strokes the hit tester checks; it also lets StrokeHit skip result pieces that were
        /// already cloned.
        /// </summary>
        private StrokeCollection m_Strokes = null;

        public EraserAdorner(InkPanel panel)
            : base(panel)
        {
            m_InkPanel = panel;
            m_Strokes = new StrokeCollection();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Grey fill at alpha 150 of 255 with a one-pixel white border around the region.
            var fillBrush = new SolidColorBrush(Color.FromArgb(150, 103, 103, 103));
            var borderPen = new Pen(new SolidColorBrush(Global.WhiteColor), 1);
            drawingContext.DrawRectangle(fillBrush, borderPen, m_RegionRect);
        }

        public void InitializeEraserHitTester(Point point)
        {
            //过滤可擦除墨迹
            foreach (var obj in m_InkPanel.CurrentPage.ObjectList)
            {
                if (obj.ObjectType == ObjectType.Ink)
                {
                    var ink = DataConverter.FormatObj<IObjectInk>(obj);
                    // The check keeps a stroke from being added twice if initialization runs again
                    // before the collection is cleared.
                    if (!m_Strokes.Contains(ink.StrokeVisual.Stroke))
                    {
                        m_Strokes.Add(ink.StrokeVisual.Stroke);
                    }
                }
            }
            // 48x48 rectangular eraser tip for stroke hit testing; object mode uses its own
            // distance of 18 below.
            RectangleStylusShape shape = new RectangleStylusShape(48, 48);
            m_EraserTester = m_Strokes.GetIncrementalStrokeHitTester(shape);
            m_EraserTester.StrokeHit += EraserTester_StrokeHit;
            AddPointsToEraserHitTester(point);
        }

        #region AddPointsToEraseHitTester
        public void AddPointsToEraserHitTester(Point point)
        {
            // Points are ignored before initialization and after stopping, since stopping sets the
            // tester to null.
            if (m_EraserTester != null && m_EraserTester.IsValid)
            {
                m_EraserTester.AddPoint(point);
                switch (m_InkPanel.InkModeChangeArgs.InkMode)
                {
                    case InkMode.EraserObject:
                        // Whole objects within 18 of the point are removed immediately on each
                        // call, not at stop.
                        var iobjs = PlugFactory.GetObjectsByPoint(m_InkPanel.CurrentPage.ObjectList, point, 18);
                        if (iobjs == null || iobjs.Count == 0)
                            return;
                        m_InkPanel.CurrentPage.RemoveRange(iobjs);
                        break;
                    case InkMode.EraserRegion:
                        // The rectangle has the panel's first and last stylus points as corners,
                        // so (10,10) and (50,30) give a 40x20 region.
                        m_RegionRect = new Rect(m_InkPanel.StylusPoints.First().ToPoint(), m_InkPanel.StylusPoints.Last().ToPoint());
                        InvalidateVisual();
                        break;
                }
            }
        }
        #endregion

        #region StopEraserHitTesting
        public void StopEraserHitTesting(Point point)
        {
            AddPointsToEraserHitTester(point);
            m_EraserTester.StrokeHit -= EraserTester_StrokeHit;
            m_EraserTester.EndHitTesting();
            m_EraserTester = null;
            if (m_InkPanel.InkModeChangeArgs.InkMode == InkMode.EraserPoint)
            {
                // A piece created earlier in this gesture can be erased again and so sit in both
                // lists. Such a piece never reached the page, so it is dropped from both and its
                // visual removed. The reverse loop keeps RemoveAt indices valid.
                for (int i = m_NewInk.Count - 1; i >= 0; i--)
                {
                    var obj = m_NewInk[i];
                    if (m_OldInk.Contains(obj))
                    {
                        m_InkPanel.RemoveObjectVisual(obj.Visual);
                        m_OldInk.Remove(obj);
                        m_NewInk.RemoveAt(i);
                    }
                }
                // Internal add and remove, then the whole gesture is pushed to the CommandManager
                // as a single ReplaceObjectCommand.
                m_InkPanel.CurrentPage.AddRangeInternal(m_NewInk);
                m_InkPanel.CurrentPage.RemoveRangeInternal(m_OldInk);
                CommandManager.Instance.Push(new ReplaceObjectCommand(m_InkPanel.CurrentPage, m_OldInk, m_NewInk));
            }
            else if (m_InkPanel.InkModeChangeArgs.InkMode == InkMode.EraserRegion)
            {
                var objs = PlugFactory.GetObjectsOverlapByRange(m_InkPanel.CurrentPage.ObjectList, m_RegionRect);
                m_InkPanel.CurrentPage.RemoveRange(objs);
            }
            // Clear the shared state so the next gesture starts fresh.
            m_OldInk.Clear();
            m_NewInk.Clear();
            m_Strokes.Clear();
            m_RegionRect = new Rect(0, 0, 0, 0);
            InvalidateVisual();
        }
        #endregion

        #region EraserTester_StrokeHit
        private void EraserTester_StrokeHit(object sender, StrokeHitEventArgs args)
        {
            if (m_InkPanel.InkModeChangeArgs.InkMode == InkMode.EraserPoint)
            {
                var objInk = (args.HitStroke as StrokeBase).ObjectInk;
                // Ink whose info forbids point erasing is left untouched.
                if (m_InkPanel.InkModeChangeArgs != null && objInk.InkInfo.CanEraserPoint == false) return;
                // These are the parts of the hit stroke left outside the eraser; an empty result
                // means it was erased entirely, which the else branch handles.
                StrokeCollection sc = args.GetPointEraseResults();
                if (sc.Count > 0)
                {
                    foreach (Stroke s in sc)
                    {
                        if (!m_Strokes.Contains(s))
                        {
                            var newObj = PlugFactory.CloneObject<IObjectInk>(objInk);
                            newObj.InkInfo.StylusPointCollection = s.StylusPoints;
                            m_InkPanel.AddObjectVisual(newObj.StrokeVisual);
                            m_NewInk.Add(newObj);
                            m_Strokes.Add(newObj.StrokeVisual.Stroke);
                        }
                    }
                    // The original's visual leaves the panel, and its stroke leaves the tested set
                    // so it is not hit again. It is kept in m_OldInk for the replace at stop.
                    m_InkPanel.RemoveObjectVisual(objInk.StrokeVisual);
                    m_Strokes.Remove(objInk.StrokeVisual.Stroke);
                    m_OldInk.Add(objInk);
                }
                else
                {
                    m_InkPanel.RemoveObjectVisual(objInk.StrokeVisual);
                    m_Strokes.Remove(objInk.StrokeVisual.Stroke);
                    m_OldInk.Add(objInk);
                }
            }
        }
        #endregion
    }
}
