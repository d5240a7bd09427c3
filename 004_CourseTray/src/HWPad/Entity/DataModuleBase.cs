/*
 * Collects a pen card's strokes and turns them, once per answering round, into a PNG handwriting
 * image. Subclasses fill m_itemList through AddPenData. ProcessHandwriting then renders the
 * strokes with GenerateHandwrtingImage and saves the file in the temp image folder under the
 * device's MAC. It raises OnAddToAnswerList with that path and clears the strokes. The
 * m_bIsGenerateSubjectiveAnswer flag lets only the first ProcessHandwriting call of a round
 * produce an image, and ResetBaseData clears the flag and the strokes for the next round. An
 * online flag, true by default, is kept for callers to set and query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Windows;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// 绘画线条
    /// </summary>
    public struct CanvasItem
    {
        /// <summary>
        /// 构造起始点
        /// </summary>
        private PointF ptBegin_;
        public PointF ptBegin
        {
            get { return ptBegin_; }
            set { ptBegin_ = value; }
        }

        /// <summary>
        /// 绘制点集合
        /// </summary>
        public List<PointF> pointList;
    }

    public abstract class DataModuleBase
    {
        /// <summary>
        /// 是否上线
        /// </summary>
        private bool m_bIsOnline = true;

        /// <summary>
        /// Strokes in drawing order; each one becomes a single polyline that starts at its ptBegin.
        /// Subclasses add to it, and it is emptied after an image is produced or by ResetBaseData.
        /// </summary>
        protected List<CanvasItem> m_itemList;

        /// <summary>
        /// 画板的图片宽度
        /// </summary>
        private int m_nImageWidth { get; set; }

        /// <summary>
        /// 画板的图片高度
        /// </summary>
        private int m_nImageHeight { get; set; }

        /// <summary>
        /// 画板的图片名称
        /// </summary>
        private string m_strMac { get; set; }

        /// <summary>
        /// Set by the first ProcessHandwriting call of a round and cleared only by ResetBaseData;
        /// while it is true, further requests return without rendering.
        /// </summary>
        public bool m_bIsGenerateSubjectiveAnswer = false;

        public event Action<string, string, PadAnswerContent> OnAddToAnswerList;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="width">图片宽</param>
        /// <param name="height">图片高</param>
        public DataModuleBase(string mac, int width, int height)
        {
            m_itemList = new List<CanvasItem>();
            m_strMac = mac;
            m_nImageWidth = width;
            m_nImageHeight = height;
        }

        public void SetIsOnline(bool isOnline)
        {
            this.m_bIsOnline = isOnline;
        }

        public bool IsDeviceOnline()
        {
            return m_bIsOnline;
        }

        /// <summary>
        /// 添加笔卡数据
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        public abstract void AddPenData(int x, int y, PenStatusEnum penStatus);

        /// <summary>
        /// For subclasses to call when a new round starts; without it, every later
        /// ProcessHandwriting call would be ignored.
        /// </summary>
        protected void ResetBaseData()
        {
            m_itemList.Clear();
            m_bIsGenerateSubjectiveAnswer = false;
        }

        /// <summary>
        /// 处理主观题应答数据
        /// </summary>
        public void ProcessHandwriting(PadAnswerContent padAnswerContent)
        {
            HWUtils.DebugLog("ProcessHandwriting: get padAnswerContent");
            if (padAnswerContent == null)
            {
                HWUtils.DebugLog("ProcessHandwriting: padAnswerContent is null");
                return;
            }

            // The flag is set before rendering, so a render that fails also blocks further
            // attempts until ResetBaseData runs.
            if (m_bIsGenerateSubjectiveAnswer)
            {
                HWUtils.DebugLog("ProcessHandwriting: IsGenerateSubjectiveAnswer is true");
                return;
            }
            m_bIsGenerateSubjectiveAnswer = true;
            string tempImagePath = GenerateHandwrtingImage();
            if (!string.IsNullOrEmpty(tempImagePath))
            {
                HWUtils.DebugLog("ProcessHandwriting: image path:" + tempImagePath);
                // Subscribers receive the image path, the MAC and the request. The strokes are
                // cleared only on this branch; if no path comes back, they are kept.
                OnAddToAnswerList?.Invoke(tempImagePath, m_strMac, padAnswerContent);
                //清空原先的笔卡内存数据
                m_itemList.Clear();
            }
            else
            {
                HWUtils.DebugLog("ProcessHandwriting: image path is null");
            }
        }

        /// <summary>
        /// 获取图片临时路径
        /// </summary>
        /// <param name="strMac">笔卡MAC地址</param>
        /// <returns>图片临时路径</returns>
        public static string GetTempImgPath(string strMac)
        {
            // For MAC "AB" the result is the base directory followed by Temp\image\AB.png; the
            // folder is created on first use.
            string path = AppDomain.CurrentDomain.BaseDirectory + "Temp\\image\\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path + strMac + ".png";
        }


        /// <summary>
        /// 生成笔卡的手写板图片
        /// </summary>
        protected string GenerateHandwrtingImage()
        {
            try
            {
                // A zero width or height makes the Bitmap constructor throw, and the catch below
                // then returns an empty string.
                Bitmap canvasImage = new Bitmap(this.m_nImageWidth, this.m_nImageHeight);

                Graphics g = Graphics.FromImage(canvasImage);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.Clear(System.Drawing.Color.White);

                foreach (CanvasItem canvasItem in m_itemList)
                {
                    if (canvasItem.pointList != null && canvasItem.pointList.Count > 0)
                    {
                        // The array holds the start point followed by every listed point, e.g.
                        // ptBegin (0,0) with [(1,1),(2,3)] gives three points drawn as two joined
                        // segments; strokes with a null or empty list are skipped.
                        PointF[] points = new PointF[canvasItem.pointList.Count + 1];
                        points[0] = canvasItem.ptBegin;

                        for (int i = 0; i < canvasItem.pointList.Count; i++)
                        {
                            points[i + 1] = canvasItem.pointList[i];
                        }
                        g.DrawLines(new Pen(System.Drawing.Color.Black, 1), points);
                    }
                }
                g.Dispose();

                //获取笔卡临时图片路径
                string path = GetTempImgPath(m_strMac);

                // The drawing is copied to a 4-bits-per-pixel indexed format before it is saved.
                // The path depends only on the MAC, so each device's newest image takes the place
                // of its previous one.
                Bitmap canvasImageTmp = canvasImage.Clone(new Rectangle(0, 0, this.m_nImageWidth, this.m_nImageHeight), PixelFormat.Format4bppIndexed);
                canvasImageTmp.Save(path, ImageFormat.Png);
                canvasImageTmp.Dispose();

                canvasImage.Dispose();

                return path;
            }
            catch (Exception e)
            {
                HWUtils.ErrorLog("DataModuleBase::GenerateHandwrtingImage exception: " + e.Message);
            }

            // An empty string is what ProcessHandwriting treats as failure.
            return string.Empty;
        }
    }
}
