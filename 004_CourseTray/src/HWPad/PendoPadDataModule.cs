using System.Collections.Generic;
using System.Drawing;
using CourseTray.HWPad.Entity;

namespace CourseTray.HWPad
{
    /// <summary>
    /// One pad's strokes: a pen-down point starts a stroke, the points that follow extend it, a
    /// pen-up point ends it.
    /// </summary>
    internal class PendoPadDataModule : DataModuleBase
    {
        public const int ImageWidth = 1000;
        public const int ImageHeight = 1400;

        private bool m_bInStroke;

        public PendoPadDataModule(string mac) : base(mac, ImageWidth, ImageHeight)
        {
        }

        public override void AddPenData(int x, int y, PenStatusEnum penStatus)
        {
            if (penStatus != PenStatusEnum.OnTheBoard)
            {
                m_bInStroke = false;
                return;
            }
            if (!m_bInStroke)
            {
                m_itemList.Add(new CanvasItem { ptBegin = new PointF(x, y), pointList = new List<PointF>() });
                m_bInStroke = true;
            }
            else
            {
                m_itemList[m_itemList.Count - 1].pointList.Add(new PointF(x, y));
            }
        }

        /// <summary>
        /// Clears the strokes for a new question.
        /// </summary>
        public void Reset()
        {
            m_bInStroke = false;
            ResetBaseData();
        }
    }
}
