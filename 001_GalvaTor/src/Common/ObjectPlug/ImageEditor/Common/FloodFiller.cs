/*
 * Flood-fills a bitmap region whose colour is close to a seed pixel, producing a preview bitmap
 * and an edited copy of the pixels. The constructor copies the source pixels into OriginalPixels
 * and ResultPixels. FloodFill seeds from a point, and LinearFill paints one horizontal run and
 * queues it. The main loop then dequeues runs and scans the rows directly above and below each
 * one. Filled pixels get the inverted seed colour at full alpha in _tempPixels and alpha zero in
 * ResultPixels. ExpandCorrode can afterwards clear more alpha, and FloodFillResult wraps
 * ResultPixels as a bitmap.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    public class FloodFiller
    {
        #region 字段属性

        /// <summary>
        /// 栅格区域
        /// </summary>
        public Rect FloodFillRegion
        {
            get { return _floodFillRegion; }
            // Clamps the rectangle to the bitmap and truncates to whole pixels. Example: on an
            // 80-wide image, Left -5 with width 100 gives Left 0, Right min(95, 80) = 80, width
            // 80.
            set
            {
                double dleft = value.Left < 0 ? 0 : value.Left;
                double dop = value.Top < 0 ? 0 : value.Top;

                double dright = value.Right > _width ? _width : value.Right;
                double dbottom = value.Bottom > _height ? _height : value.Bottom;

                _floodFillRegion = new Rect((int)dleft, (int)dop, (int)(dright - dleft), (int)(dbottom - dop));
            }
        }

        /// <summary>
        /// 原始像素
        /// </summary>
        public byte[] OriginalPixels { get; set; }

        /// <summary>
        /// 最终像素
        /// </summary>
        public byte[] ResultPixels { get; set; }

        //精度
        private byte _tolerance;
        //上一次精度
        private byte _preTolerance;
        //上一次起始点
        private System.Drawing.Point _prePoint;
        //画布dpi
        private readonly double _dpiX;
        private readonly double _dpiY;
        //画布宽高
        private readonly int _width;
        private readonly int _height;
        //步长
        private readonly int _stride;
        //临时像素用于绘制栅格化结果
        private byte[] _tempPixels;
        //初始点像素
        private byte[] _startColor;
        //填充像素
        private byte[] _fillColor;
        //排除已判断的点
        private bool[] _pixelsChecked;
        //每一个像素的大小
        private readonly byte _bitmapPixelFormatSize; 
        //栅格化画布
        private BitmapSource _temBitmapSource;
        //栅格化区域
        private Rect _floodFillRegion;
        /// <summary>
        /// Holds filled runs still waiting to have their neighbouring rows scanned; each FloodFill
        /// call drains it to empty.
        /// </summary>
        private readonly FloodFillRangeQueue _ranges = new FloodFillRangeQueue();

        #endregion

        #region 构造

        public FloodFiller(BitmapSource bitmapSource)
        {
            int pixelMasterDepth = bitmapSource.Format.BitsPerPixel;

            _dpiX = bitmapSource.DpiX;
            _dpiY = bitmapSource.DpiY;

            _width = bitmapSource.PixelWidth;
            _height = bitmapSource.PixelHeight;
            // Bytes per row, rounded up to whole bytes. Example: 100 pixels at 32 bits gives (3200
            // + 7) / 8 = 400.
            _stride = (_width * pixelMasterDepth + 7) / 8;
            // The alpha writes at offset +3 and the Bgra32 output rely on this being at least four
            // bytes per pixel.
            _bitmapPixelFormatSize = (byte)(pixelMasterDepth / 8);

            _pixelsChecked = new bool[_width * _height];

            _tempPixels = new byte[_stride * _height];
            ResultPixels = new byte[_stride * _height];
            OriginalPixels = new byte[_stride * _height];

            // Int32Rect.Empty copies the whole bitmap, so both buffers start as identical copies
            // of the source.
            bitmapSource.CopyPixels(Int32Rect.Empty, OriginalPixels, _stride, 0);
            bitmapSource.CopyPixels(Int32Rect.Empty, ResultPixels, _stride, 0);

            // Must follow the _width and _height assignments, because the setter clamps against
            // them.
            FloodFillRegion = new Rect(0, 0, _width, _height);
        }
        #endregion

        #region 方法
        /// <summary>
        /// Tolerance is a per-byte allowed difference from the seed colour, applied to each of the
        /// first three bytes.
        /// </summary>
        public BitmapSource FloodFill(System.Drawing.Point pt, byte tolerance)
        {
            var x = pt.X;
            var y = pt.Y;
            _tolerance = tolerance;

            // The refill is skipped only when a preview exists for the same point and the tolerance test allows it.
            if (_temBitmapSource != null && pt == _prePoint && !IsNeedFloodFill()) return _temBitmapSource;

            // A fresh preview buffer, cleared visit flags and ResultPixels restored from the
            // original make each fill start from the unedited image.
            _tempPixels = new byte[_stride * _height];
            _pixelsChecked = new bool[_width * _height];
            Array.Copy(OriginalPixels, ResultPixels, OriginalPixels.Length);

            // Clamps the seed into the bitmap through ref, so x and y may change before LinearFill
            // uses them.
            InitColor(PointToByteIndex(ref x, ref y));

            LinearFill(ref x, ref y);

            while (_ranges.Count > 0)
            {
                FloodFillRange range = _ranges.Dequeue();

                ///下一排像素起始位置
                int downPxIdx = _width * (range.Y + 1) + range.StartX;
                // When range.Y is 0 this index is negative, but the range.Y > Top test below
                // short-circuits before it is read.
                int upPxIdx = _width * (range.Y - 1) + range.StartX;

                var upY = range.Y - 1;
                var downY = range.Y + 1;

                // The inner for loop walks every column of the dequeued run and tries to start a
                // new run in the row above and the row below.
                for (int i = range.StartX; i <= range.EndX; i++)
                {
                    int pixelIdx = PointToByteIndex(ref i, ref upY);
                    // Starts a run above only if that row is inside the region, the pixel is
                    // unvisited and its colour is within tolerance. The order of these tests keeps
                    // out-of-range indices from being read.
                    if (range.Y > FloodFillRegion.Top && !_pixelsChecked[upPxIdx] && CheckPixel(ref pixelIdx))
                        LinearFill(ref i, ref upY);

                    pixelIdx = PointToByteIndex(ref i, ref downY);

                    if (range.Y < (FloodFillRegion.Bottom - 1) && !_pixelsChecked[downPxIdx] && CheckPixel(ref pixelIdx))
                        LinearFill(ref i, ref downY);

                    // Both flat indices advance in step with i so they keep pointing at column i.
                    downPxIdx++;
                    upPxIdx++;
                }
            }
            // Remembered so IsNeedFloodFill can decide whether the next call at the same point may
            // reuse the preview.
            _preTolerance = tolerance;
            _prePoint = pt;

            // Pixels the fill never reached stay all zero in _tempPixels, so they appear
            // transparent in the preview.
            _temBitmapSource = BitmapSource.Create(_width, _height, _dpiX, _dpiY, PixelFormats.Bgra32, null, _tempPixels, _stride);

            return _temBitmapSource;
        }

        /// <summary>
        /// 返回栅格化像素数据
        /// </summary>
        /// <returns></returns>
        public BitmapSource FloodFillResult()
        {
            // Reflects the last FloodFill and any later ExpandCorrode, since both write
            // ResultPixels.
            var floodFillBitmap = BitmapSource.Create(_width, _height, _dpiX, _dpiY, PixelFormats.Bgra32, null, ResultPixels, _stride);

            return floodFillBitmap;
        }

        /// <summary>
        /// 线性填充算法实现(详情搜索算法)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void LinearFill(ref int x, ref int y)
        {
            // The leftward walk paints the starting pixel unconditionally, since callers have
            // already tested it, then extends left while pixels match.
            int lFillLoc = x; 

            int pxIdx = PointToByteIndex(ref x, ref y); 

            int curPxIdx = _width * y + x; 

            do
            {
                _tempPixels[pxIdx] = _fillColor[0];
                _tempPixels[pxIdx + 1] = _fillColor[1];
                _tempPixels[pxIdx + 2] = _fillColor[2];
                _tempPixels[pxIdx + 3] = 255;

                // Filled pixels become transparent in the result while their colour bytes are
                // kept.
                ResultPixels[pxIdx + 3] = 0; 

                _pixelsChecked[curPxIdx] = true;

                lFillLoc--;
                curPxIdx--;
                pxIdx -= _bitmapPixelFormatSize;
            } while (lFillLoc >= FloodFillRegion.Left && !_pixelsChecked[curPxIdx] && CheckPixel(ref pxIdx));

            // Steps back to the last painted column. Example: seed 5, columns 3 to 5 match and
            // column 2 does not; the walk ends at 2, and this gives 3.
            lFillLoc += 1;

            int rFillLoc = x; 

            pxIdx = PointToByteIndex(ref x, ref y);

            curPxIdx = _width * y + x;

            // The rightward walk repaints the seed pixel and then extends right.
            do
            {
                _tempPixels[pxIdx] = _fillColor[0];
                _tempPixels[pxIdx + 1] = _fillColor[1];
                _tempPixels[pxIdx + 2] = _fillColor[2];
                _tempPixels[pxIdx + 3] = 255;

                ResultPixels[pxIdx + 3] = 0; 

                _pixelsChecked[curPxIdx] = true;

                rFillLoc++;
                curPxIdx++;
                pxIdx += _bitmapPixelFormatSize;
            } while (rFillLoc < FloodFillRegion.Right && !_pixelsChecked[curPxIdx] && CheckPixel(ref pxIdx));
            // Example: painting 5, 6 and 7 and stopping at 8 leaves rFillLoc 8, and this gives 7,
            // so the queued run is 3..7 on row y.
            rFillLoc--;

            var r = new FloodFillRange(lFillLoc, rFillLoc, y);
            _ranges.Enqueue(ref r);
        }

        /// <summary>
        ///  判断像文件像素是否和要填充的像素差值在容差范围之内
        /// </summary>
        /// <param name="px"></param>
        /// <returns></returns>
        protected bool CheckPixel(ref int px)
        {
            // Arithmetic is done in int, so a seed byte of 250 with tolerance 10 accepts 240..260,
            // which in practice means 240..255. With tolerance 0 only an exact match passes.
            return (OriginalPixels[px + 0] >= (_startColor[0] - _tolerance)) && (OriginalPixels[px + 0] <= (_startColor[0] + _tolerance)) &&
                   (OriginalPixels[px + 1] >= (_startColor[1] - _tolerance)) && (OriginalPixels[px + 1] <= (_startColor[1] + _tolerance)) &&
                    (OriginalPixels[px + 2] >= (_startColor[2] - _tolerance)) && (OriginalPixels[px + 2] <= (_startColor[2] + _tolerance));
        }


        /// <summary>
        /// 坐标转换像素编号
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        protected int PointToByteIndex(ref int x, ref int y)
        {
            // Clamps x to 0.._width - 1 and y to 0.._height - 1 and writes the result back through ref.
            // Example: stride 400 at 4 bytes per pixel maps (10, 2) to 800 + 40 = 840.
            if (x < 0) x = 0;
            if (x > _width - 1) x = _width - 1;

            if (y < 0) y = 0;
            if (y > _height - 1) y = _height - 1;

            return _stride * y + x * _bitmapPixelFormatSize;
        }


        /// <summary>
        /// 是否需要栅格化
        /// </summary>
        /// <returns></returns>
        private bool IsNeedFloodFill()
        {
            // Because both values are bytes, this is true on any change of tolerance, and also
            // whenever tolerance is 1. Example: 20 followed by 20 reuses the preview, and 20
            // followed by 21 refills.
            if (Math.Abs(_preTolerance - _tolerance) >= 1 || _tolerance == 1)
                return true;
            return false;
        }


        /// <summary>
        /// 初始化颜色
        /// </summary>
        /// <param name="idx"></param>
        private void InitColor(int idx)
        {
            // The seed colour is the first three bytes at the seed index, whatever their channel
            // order.
            var r = OriginalPixels[idx + 0];
            var g = OriginalPixels[idx + 1];
            var b = OriginalPixels[idx + 2];
            _startColor = new byte[] { r, g, b };

            // The fill colour is each byte's complement, so 0, 128, 255 becomes 255, 127, 0.
            var rf = (byte)(255 - r);
            var gf = (byte)(255 - g);
            var bf = (byte)(255 - b);
            _fillColor = new byte[] { rf, gf, bf };
        }

        /// <summary>
        /// 边缘平滑
        /// </summary>
        public void ExpandCorrode()
        {
            // Snapshot of ResultPixels so neighbour tests read stable data while the parallel
            // loops write ResultPixels. Afterwards _tempPixels no longer holds the preview.
            Array.Copy(ResultPixels, _tempPixels, ResultPixels.Length);

            // The loops skip a one-pixel border. Parallel.For upper bounds are exclusive, so a
            // full 100 by 80 region visits columns 1..98 and rows 1..78.
            var startWidth = (int)(FloodFillRegion.Left < 1 ? 1 : FloodFillRegion.Left);
            var startHeight = (int)(FloodFillRegion.Top < 1 ? 1 : FloodFillRegion.Top);

            var w = (int)(FloodFillRegion.Right - 1);
            var h = (int)(FloodFillRegion.Bottom - 1);

            Parallel.For(startWidth, w, i =>
            {
                Parallel.For(startHeight, h, j =>
                {
                    int x = i;
                    int y = j;

                    var pixelIndex = PointToByteIndex(ref x, ref y);

                    // Only pixels fully opaque in the snapshot are candidates.
                    if (_tempPixels[pixelIndex + 3] != 255) return;


                    // A pixel with more than two filled, transparent neighbours also becomes
                    // transparent. Each iteration writes only its own alpha byte and reads the
                    // snapshot.
                    var r = GetRoundPixel(ref _tempPixels, i, j);
                    var a = r.Count(t => t);
                    if (a > 2)
                        ResultPixels[PointToByteIndex(ref x, ref y) + 3] = 0;
                });
            });
        }

        /// <summary>
        /// 获取周围像素
        /// </summary>
        /// <param name="pixels"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool[] GetRoundPixel(ref byte[] pixels, int x, int y)
        {
            // Slots fill in the order x-offset -1, 0, 1 and within each the y-offset -1, 0, 1,
            // skipping the centre, so every one of the 8 slots is set.
            bool[] roundPX = new bool[8];
            int c = 0;

            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    if (i == 0 && j == 0) continue;

                    int xT = x + i;
                    int yT = y + j;

                    // Clamping means a neighbour off the edge maps back onto the edge pixel. It
                    // also keeps the _pixelsChecked index below in range.
                    var pixelIndex = PointToByteIndex(ref xT, ref yT);

                    if (pixels[pixelIndex + 3] == 0 && _pixelsChecked[_width * yT + xT])
                    {
                        roundPX[c] = true;
                        c++;
                    }
                    else
                    {
                        roundPX[c] = false;
                        c++;
                    }
                }
            }

            return roundPX;
        }

        #endregion
    }
}
