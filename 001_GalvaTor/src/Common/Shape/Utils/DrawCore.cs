/*
 * Turns ink stroke samples into WPF geometry, draws it on a DrawingContext with the MyInkData
 * brush and pen, and for most shapes writes the pen-inclusive render bounds back through a ref
 * Rect. Some draw methods build a shape straight from a freehand stroke, using its X/Y extents or
 * the direction turns that FindNode detects. Others draw vertex lists laid out by the Get* methods
 * from a stroke's first and last points, and read those points by position. Most drawing goes
 * through PolyLineTo, DrawLine or DrawCircle, which build the geometry, measure it and draw it.
 * Triangle and rectangle drawers can add inscribed and circumscribed circles computed by the
 * triangle formulas here, and most draw methods catch exceptions and log them through
 * ShapeLogHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Common.Shape.Utils
{
    /// <summary>
    /// 图形绘制
    /// </summary>
    internal static class DrawCore
    {
        #region Ellipse

        /// <summary>
        /// 绘制椭圆
        /// </summary>
        /// <param name="myInkData"></param>
        /// <param name="drawingContext"></param>
        /// <param name="points"></param>
        /// <param name="boundsRect"></param>
        /// <param name="rotateTransform"></param>
        internal static void DrawEllipse(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect, RotateTransform rotateTransform)
        {
            // Works only from the stroke's extents, so the ellipse fills the stroke's axis-aligned
            // box no matter where the stroke started or how it wandered inside that box.
            try
            {
                // Each extreme point comes from sorting the whole stroke on X or Y. An empty
                // collection makes First throw; the catch below logs it, nothing is drawn and
                // boundsRect keeps its incoming value.
                Point left = points.OrderBy(it => it.X).First().ToPoint();
                Point top = points.OrderBy(it => it.Y).First().ToPoint();
                Point right = points.OrderBy(it => it.X).LastOrDefault().ToPoint();
                Point bottom = points.OrderBy(it => it.Y).LastOrDefault().ToPoint();
                // Semi-axes and centre come from the extents: a stroke spanning X 10..110 and Y
                // 20..80 gives a = 50, b = 30 and centre (60, 50).
                double a = (right.X - left.X) / 2;
                double b = (bottom.Y - top.Y) / 2;
                Point center = new Point((right.X + left.X) / 2, (top.Y + bottom.Y) / 2);

                // A RotateTransform turns about (CenterX, CenterY), which default to the origin;
                // moving them to the ellipse centre makes the ellipse turn in place. This writes
                // into the caller's transform object. With no transform the ellipse stays
                // axis-aligned.
                if (rotateTransform != null)
                {
                    rotateTransform.CenterX = center.X;
                    rotateTransform.CenterY = center.Y;
                }

                // GetRenderBounds below applies this transform and the pen thickness, so
                // boundsRect covers the rotated outline as it is drawn.
                var geometry = new EllipseGeometry(center, a, b, rotateTransform);

                //存储当前Bounds
                boundsRect = geometry.GetRenderBounds(myInkData.InkPen);
                //Draw
                drawingContext.DrawGeometry(myInkData.InkBrush, myInkData.InkPen, geometry);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a bad stroke only skips this shape.
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Rectangle

        /// <summary>
        /// 绘制矩形
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="dc"></param>
        /// <param name="points"></param>
        /// <param name="boundsRect"></param>
        internal static void DrawRectangle(MyInkData tool, DrawingContext dc, StylusPointCollection points, ref Rect boundsRect)
        {
            // Snaps any stroke to its axis-aligned bounding box, ignoring where the drawn corners
            // actually were.
            try
            {
                // The box's corner and its size both come from the stroke's extents, so the
                // size is never negative.
                Point left = points.OrderBy(it => it.X).First().ToPoint();
                Point top = points.OrderBy(it => it.Y).First().ToPoint();
                Point right = points.OrderBy(it => it.X).LastOrDefault().ToPoint();
                Point bottom = points.OrderBy(it => it.Y).LastOrDefault().ToPoint();
                // For extents X 5..45 and Y 10..30 this builds Rect(5, 10, 40, 20).
                double w = (right.X - left.X);
                double h = (bottom.Y - top.Y);
                Rect boundBox = new Rect(left.X, top.Y, w, h);

                // Corners go clockwise on screen, where Y grows downward; PolyLineTo closes the
                // figure back to TopLeft and writes the pen-inclusive bounds into boundsRect.
                List<Point> pts = new List<Point>() { boundBox.TopLeft, boundBox.TopRight, boundBox.BottomRight, boundBox.BottomLeft };
                PolyLineTo(dc, tool.InkBrush, tool.InkPen, pts, ref boundsRect);
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Trapezoid

        /// <summary>
        /// 绘制梯形
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="dc"></param>
        /// <param name="points"></param>
        /// <param name="boundsRect"></param>
        internal static void DrawTrapezoidByNodes(MyInkData tool, DrawingContext dc, StylusPointCollection points, ref Rect boundsRect)
        {
            // Builds a four-vertex outline from the stroke's starting point plus the next three
            // turns FindNode detects, drawn as a closed polygon, so the result follows the drawn
            // corners rather than an ideal trapezoid.
            try
            {
                Point first = points.First().ToPoint();
                // index starts at 1 because FindNode reads points[i - 1]; each FindNode call moves
                // it past the corner it found, so the next search continues after that corner. A
                // search that finds no further turn returns (0, 0), and that point is used as a
                // vertex as it stands.
                int index = 1;
                Point second = FindNode(ref index, points);
                Point expect_third = FindNode(ref index, points);
                Point third = FindNode(ref index, points);

                var listPoints = new List<Point>() { first, second, expect_third, third };
                PolyLineTo(dc, tool.InkBrush, tool.InkPen, listPoints, ref boundsRect);
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Pentagon

        /// <summary>
        /// Same scheme as DrawTrapezoidByNodes with four detected turns after the start point,
        /// giving a closed five-vertex outline whose vertex order follows the stroke.
        /// </summary>
        internal static void DrawPentagon(MyInkData tool, DrawingContext dc, StylusPointCollection points, ref Rect boundsRect)
        {
            try
            {
                Point first = points.First().ToPoint();
                int index = 1;
                Point second = FindNode(ref index, points);
                Point third = FindNode(ref index, points);
                Point fourth = FindNode(ref index, points);
                Point fifth = FindNode(ref index, points);

                var listPoints = new List<Point>() { first, second, third, fourth, fifth };
                PolyLineTo(dc, tool.InkBrush, tool.InkPen, listPoints, ref boundsRect);
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Hexagon

        /// <summary>
        /// Same scheme with five detected turns, giving six vertices. The stroke needs enough
        /// samples after each corner for FindNode's nine-sample window, or the later vertices come
        /// back as (0, 0).
        /// </summary>
        internal static void DrawHexagon(MyInkData tool, DrawingContext dc, StylusPointCollection points, ref Rect boundsRect)
        {
            try
            {
                Point first = points.First().ToPoint();
                int index = 1;
                Point second = FindNode(ref index, points);
                Point third = FindNode(ref index, points);
                Point fourth = FindNode(ref index, points);
                Point fifth = FindNode(ref index, points);
                Point sixth = FindNode(ref index, points);

                var listPoints = new List<Point>() { first, second, third, fourth, fifth, sixth };
                PolyLineTo(dc, tool.InkBrush, tool.InkPen, listPoints, ref boundsRect);
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Triangle

        /// <summary>
        /// Same scheme with two detected turns. The stroke's own last point is not used: the
        /// closing edge runs from the second detected turn back to the start.
        /// </summary>
        internal static void DrawTriangle(MyInkData tool, DrawingContext dc, StylusPointCollection points, ref Rect boundsRect)
        {
            try
            {
                Point first = points.First().ToPoint();
                int index = 1;
                Point second = FindNode(ref index, points);
                Point end = FindNode(ref index, points);

                var listPoints = new List<Point>() { first, second, end };
                PolyLineTo(dc, tool.InkBrush, tool.InkPen, listPoints, ref boundsRect);
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Sorts an open stroke into an arrow, a bent line or a straight line by where its start,
        /// end and extreme points lie, and draws it. Unlike the other methods, top here is the
        /// point with the largest Y and bottom the one with the smallest. A stroke that matches no
        /// branch draws nothing and leaves boundsRect unchanged.
        /// </summary>
        internal static void DrawOther(MyInkData tool, DrawingContext dc, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                Point first = points.First().ToPoint();
                Point end = points.Last().ToPoint();
                Point left = points.OrderBy(it => it.X).First().ToPoint();
                Point top = points.OrderBy(it => it.Y).Last().ToPoint();
                Point right = points.OrderBy(it => it.X).Last().ToPoint();
                Point bottom = points.OrderBy(it => it.Y).First().ToPoint();

                // Writes the six points to standard output on every call.
                Console.WriteLine(string.Format(
                    "first:{0} last:{1} left:{2} top:{3} right:{4} bottom:{5}", first, end, left, top, right, bottom));

                // e is the minimum size, in drawing units, that a stroke's span or its
                // start-to-end gap must exceed to be drawn as a straight line in the last two
                // branches.
                double e = 10;
                // The stroke started at its largest X and its leftmost point lies past both ends,
                // so it went out to the left and came back; that leftmost point becomes the bend.
                // Example: first (100, 50), left (20, 60), end (90, 80).
                if (left.X < first.X && left.X < end.X && first.X >= right.X)
                {
                    DrawArrowHeadOrCorner(tool, dc, left, first, end, ref boundsRect);
                }
                else if (right.X > first.X && right.X > end.X && first.X <= left.X)
                {
                    DrawArrowHeadOrCorner(tool, dc, right, first, end, ref boundsRect);
                }
                else if (top.Y < first.Y && top.Y < end.Y && first.Y >= bottom.Y)
                {
                    DrawArrowHeadOrCorner(tool, dc, top, first, end, ref boundsRect);
                }
                else if (bottom.Y > first.Y && bottom.Y > end.Y && first.Y <= top.Y)
                {
                    DrawArrowHeadOrCorner(tool, dc, bottom, first, end, ref boundsRect);
                }
                else if (top.Y > first.Y && top.Y > end.Y)
                {
                    DrawArrowHeadOrCorner(tool, dc, top, first, end, ref boundsRect);
                }
                else if (bottom.Y < first.Y && bottom.Y < end.Y)
                {
                    DrawArrowHeadOrCorner(tool, dc, bottom, first, end, ref boundsRect);
                }
                else if (right.X > first.X && right.X > end.X)
                {
                    DrawArrowHeadOrCorner(tool, dc, right, first, end, ref boundsRect);
                }
                else if (left.X < first.X && left.X < end.X)
                {
                    DrawArrowHeadOrCorner(tool, dc, left, first, end, ref boundsRect);
                }
                else if (first == bottom && first == left && end == right && end == top)
                {
                    // FindNode looks for a turn inside the stroke and returns (0, 0) when it finds
                    // none, so a node with both coordinates positive counts as a real bend. A real
                    // bend at an X or Y of zero or less is therefore drawn as a straight line.
                    int index = 1;
                    Point node = FindNode(ref index, points);
                    if (node.X > 0 && node.Y > 0)
                    {
                        //箭头
                        DrawArrowHeadOrCorner(tool, dc, node, first, end, ref boundsRect);
                    }
                    else
                    {
                        //直线
                        DrawLine(dc, tool.InkBrush, tool.InkPen, new List<Point> { first, end }, ref boundsRect);
                    }
                }
                else if (first == right && first == bottom && end == top)
                {
                    int index = 1;
                    Point node = FindNode(ref index, points);
                    if (node.X > 0 && node.Y > 0)
                    {
                        //箭头
                        DrawArrowHeadOrCorner(tool, dc, node, first, end, ref boundsRect);
                    }
                    else
                    {
                        //直线
                        DrawLine(dc, tool.InkBrush, tool.InkPen, new List<Point> { first, end }, ref boundsRect);
                    }
                }
                else if (right == top && left == bottom)
                {
                    if (Math.Abs(first.X - end.X) > (e) || Math.Abs(first.Y - end.Y) > (e))
                    {
                        DrawLine(dc, tool.InkBrush, tool.InkPen, new List<Point> { first, end }, ref boundsRect);
                    }
                }
                else if (Math.Abs(left.X - right.X) > (e) || Math.Abs(top.Y - bottom.Y) > (e))
                {
                    if (Math.Abs(first.X - end.X) > (e) || Math.Abs(first.Y - end.Y) > (e))
                    {
                        DrawLine(dc, tool.InkBrush, tool.InkPen, new List<Point> { first, end }, ref boundsRect);
                    }
                }
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Polygon

        /// <summary>
        /// Draws the given points in order as one closed polygon; the explicit conversion to
        /// Point[] keeps only X and Y of each stylus point.
        /// </summary>
        internal static void DrawPolygon(MyInkData tool, DrawingContext dc, StylusPointCollection points, ref Rect boundsRect)
        {
            try
            {
                PolyLineTo(dc, tool.InkBrush, tool.InkPen, ((Point[])points).ToList(), ref boundsRect);
            }
            catch (Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        /// <summary>
        /// Chooses between an arrowhead and a bend at center. The angle at center between first and
        /// last, and the distance from center to last, are compared with fixed limits of 90 degrees
        /// and 100 units; both must be under their limit for an arrow. Example: center (0, 0),
        /// first (100, 0), last (30, 40) gives a distance of 50 and an angle of about 53.1, so an
        /// arrow is drawn.
        /// </summary>
        internal static void DrawArrowHeadOrCorner(MyInkData tool, DrawingContext dc, Point center, Point first, Point last, ref Rect boundsRect)
        {
            double h = Math.Abs(last.X - center.X);
            double v = Math.Abs(last.Y - center.Y);

            double distance = Math.Sqrt(h * h + v * v);
            double angle = GetAngle(center, first, last);

            double distance2 = 100;
            double angle2 = 90;

            if (angle < angle2 && distance < distance2)
            {
                // The arrow runs from first to center with its head at center; last is not drawn.
                // A NaN angle fails the comparison above, so that case goes to the bend branch.
                DrawArrowHead(first, tool, dc, new StylusPointCollection(new List<Point> { first, center }), ref boundsRect);
            }
            else
            {
                // Otherwise the stroke is drawn as two separate segments, first to center and
                // center to last.
                DrawLine(dc, tool.InkBrush, tool.InkPen, new List<Point> { first, center, last }, ref boundsRect);

            }
        }

        /// <summary>
        /// Returns the angle at cen between the rays to first and to second, in degrees from 0 to
        /// 180: the dot product divided by both lengths, passed through Acos. Example: cen (0, 0),
        /// first (1, 0), second (0, 1) gives a dot product of 0 and 90 degrees.
        /// </summary>
        internal static double GetAngle(Point cen, Point first, Point second)
        {
            //cen为原点，计算此时first 和second 坐标
            double x1 = first.X - cen.X;
            double y1 = first.Y - cen.Y;
            double x2 = second.X - cen.X;
            double y2 = second.Y - cen.Y;

            //向量的夹角公式，
            //以及三角形的勾股定理
            double cos = x1 * x2 + y1 * y2;
            double absDis1 = Math.Sqrt(x1 * x1 + y1 * y1);
            double absDis2 = Math.Sqrt(x2 * x2 + y2 * y2);

            // If first or second equals cen, a length and the dot product are both zero and the
            // division gives NaN. Rounding that pushes the ratio just past 1 or -1 also gives NaN
            // from Acos.
            return Math.Acos(cos / (absDis1 * absDis2)) * 180 / Math.PI;
        }
        #endregion

        #region    abtain node

        /// <summary>
        /// Scans the stroke from startIndex for the first sample where the direction of travel
        /// changes quadrant. For each i it compares the move from points[i - 1] to points[i + 4]
        /// with the move from points[i + 4] to points[i + 9]. When the first move is strictly
        /// diagonal and the second leaves that diagonal quadrant, points[i] is returned as the
        /// corner and startIndex becomes i + 4 for the next search.
        /// </summary>
        internal static Point FindNode(ref int startIndex, StylusPointCollection points)
        {
            // Stays (0, 0) when no corner is found; DrawOther tells this apart from a real corner
            // by testing for positive coordinates.
            Point point = new Point();
            // Offset of the middle sample in the nine-sample window.
            int s = 4;

            // startIndex must be at least 1, since points[i - 1] is read.
            for (int i = startIndex; i < points.Count; i++)
            {
                // The window needs points[i + 9]. Once it no longer fits, the search ends with
                // whatever point holds and startIndex unchanged. With 20 samples and startIndex 1,
                // only i = 1 to 10 are tested.
                if ((i + 9) >= points.Count)
                {
                    return point;
                }
                // Deltas are truncated to int, so a move of under one unit along an axis counts as
                // zero. A first move with a zero component matches none of the four quadrant tests
                // below and the scan moves on, so a purely horizontal or vertical run never yields
                // a corner by itself.
                int direction1_abscissa = (int)(points[i + s].X - points[i - 1].X);
                int direction1_ordinate = (int)(points[i + s].Y - points[i - 1].Y);
                int direction2_abscissa = (int)(points[i + 9].X - points[i + s].X);
                int direction2_ordinate = (int)(points[i + 9].Y - points[i + s].Y);

                //lefttop                 
                if (direction1_abscissa > 0 && direction1_ordinate > 0)
                {
                    // Both moves fall in the same quadrant, so the stroke is still heading the
                    // same way; keep scanning.
                    if (direction2_abscissa > 0 && direction2_ordinate > 0)
                    { continue; }
                    // The returned corner is the sample at the start of the window, not points[i +
                    // s].
                    point.X = points[i].X;
                    point.Y = points[i].Y;
                    // The next search starts s samples later, inside this window.
                    startIndex = i + s;
                    break;
                }
                //bottom left
                if (direction1_abscissa > 0 && direction1_ordinate < 0)
                {
                    if (direction2_abscissa > 0 && direction2_ordinate < 0)
                    { continue; }
                    point.X = points[i].X;
                    point.Y = points[i].Y;
                    startIndex = i + s;
                    break;
                }
                //right bottom
                if (direction1_abscissa < 0 && direction1_ordinate < 0)
                {
                    if (direction2_abscissa < 0 && direction2_ordinate < 0)
                    { continue; }
                    point.X = points[i].X;
                    point.Y = points[i].Y;
                    startIndex = i + s;
                    break;
                }
                //right top
                if (direction1_abscissa < 0 && direction1_ordinate > 0)
                {
                    if (direction2_abscissa < 0 && direction2_ordinate > 0)
                    {
                        continue;
                    }
                    point.X = points[i].X;
                    point.Y = points[i].Y;
                    startIndex = i + s;
                    break;
                }
            }

            return point;
        }

        #endregion

        #region Triangle Algorithm

        /// <summary>
        /// 三角形内切圆
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        internal static bool TriangleIncircle(Point p1, Point p2, Point p3, ref Point center, ref double radius)
        {
            // Collinear points have no incircle: the method returns false and leaves center and
            // radius as the caller passed them.
            if (IsThreePointsOnOneLine(p1, p2, p3))
            {
                return false;
            }

            double x1 = p1.X;
            double x2 = p2.X;
            double x3 = p3.X;

            double y1 = p1.Y;
            double y2 = p2.Y;
            double y3 = p3.Y;

            // From p2, (dx1, dy1) points to p1 and (dx2, dy2) points to p3. (a, b) is parallel to
            // the sum of the unit vectors along those two edges, so it runs along the bisector of
            // the angle at p2. That bisector is the line through p2 with slope b / a.
            double dx1 = x1 - x2;
            double dy1 = y1 - y2;
            double dx2 = x3 - x2;
            double dy2 = y3 - y2;
            double l1 = Math.Sqrt(dx1 * dx1 + dy1 * dy1);
            double l2 = Math.Sqrt(dx2 * dx2 + dy2 * dy2);
            double a = l2 * dy1 - l1 * dy2;
            double b = l1 * dx2 - l2 * dx1;

            // The same construction at p3 gives its bisector direction (c, d). The reassigned dx1
            // and dy1 now run from p3 to p1 and are reused below for the foot of the
            // perpendicular.
            dx1 = x1 - x3;
            dy1 = y1 - y3;
            dx2 = x2 - x3;
            dy2 = y2 - y3;
            l1 = Math.Sqrt(dx1 * dx1 + dy1 * dy1);
            l2 = Math.Sqrt(dx2 * dx2 + dy2 * dy2);
            double c = l2 * dy1 - l1 * dy2;
            double d = l1 * dx2 - l2 * dx1;
            //  求得x、y
            double x;
            double y;
            // Intersects the two bisectors to get the incentre. When a is zero the bisector at p2
            // is vertical, so x is x2 and y comes from p3's bisector. For p1 (0, 0), p2 (4, 0), p3
            // (0, 3): (a, b) = (-12, 4) and (c, d) = (-6, 12), giving x = 120 / 120 = 1 and y = 1.
            if (a != 0)
            {
                x = (c * b * x2 + y3 * a * c - y2 * a * c - a * d * x3) / (c * b - a * d);
                y = b * (x - x2) / a + y2;
            }
            else
            {
                x = x2;
                y = d * (x2 - x3) / c + y3;
            }

            double footX;
            double footY;
            // Foot of the perpendicular from the incentre onto side p1–p3; the radius is the
            // distance from the incentre to that foot. If the side is vertical (dx1 is zero) the
            // foot is (x3, y). In the example above the side is vertical, the foot is (0, 1) and
            // the radius is 1.
            if (dx1 != 0)
            {
                footX = (dy1 * dy1 * x3 - dy1 * dx1 * y3 + dy1 * dx1 * y + dx1 * dx1 * x) / (dx1 * dx1 + dy1 * dy1);
                footY = dy1 * (footX - x3) / dx1 + y3;
            }
            else
            {
                footX = x3;
                footY = dx1 * (footX - x) / -dy1 + y;
            }

            center.X = x;
            center.Y = y;

            radius = Math.Sqrt((footX - x) * (footX - x) + (footY - y) * (footY - y));
            return true;
        }

        /// <summary>
        /// 三角形外接圆
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        internal static bool TriangleCircumcircle(Point p1, Point p2, Point p3, ref Point center, ref double radius)
        {
            // Returns false for collinear points and leaves center and radius unchanged.
            if (IsThreePointsOnOneLine(p1, p2, p3))
            {
                return false;
            }

            double x1 = p1.X;
            double x2 = p2.X;
            double x3 = p3.X;

            double y1 = p1.Y;
            double y2 = p2.Y;
            double y3 = p3.Y;

            // The radius comes from the side lengths and Heron's area: R = l1 · l2 · l3 / (4 ·
            // area). For (0, 0), (4, 0), (0, 3) the sides are 4, 3 and 5, the area is 6 and R = 60
            // / 24 = 2.5.
            double l1 = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
            double l2 = Math.Sqrt((x1 - x3) * (x1 - x3) + (y1 - y3) * (y1 - y3));
            double l3 = Math.Sqrt((x2 - x3) * (x2 - x3) + (y2 - y3) * (y2 - y3));

            double cl = (l1 + l2 + l3) / 2;
            double m = Math.Sqrt(cl * (cl - l1) * (cl - l2) * (cl - l3));

            radius = l1 * l2 * l3 / (m * 4);


            // The centre comes from the closed-form solution of the perpendicular bisectors, with
            // a equal to twice the signed area of the triangle. The same example gives a = 12 and
            // centre (48 / 24, 36 / 24) = (2, 1.5).
            double x1P3 = x1 * x1 + y1 * y1;
            double x2P3 = x2 * x2 + y2 * y2;
            double x3P3 = x3 * x3 + y3 * y3;
            double a = x1 * y2 + x2 * y3 + x3 * y1 - x1 * y3 - x2 * y1 - x3 * y2;
            double x = ((x2P3 * y3 + x1P3 * y2 + x3P3 * y1) - (x2P3 * y1 + x1P3 * y3 + x3P3 * y2)) / 2 / a;
            double y = ((x1 * x2P3 + x2 * x3P3 + x3 * x1P3) - (x3 * x2P3 + x1 * x3P3 + x2 * x1P3)) / 2 / a;

            center.X = x;
            center.Y = y;
            return true;
        }

        /// <summary>
        /// 判断三点是否在一条线上
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        internal static bool IsThreePointsOnOneLine(Point p1, Point p2, Point p3)
        {
            //垂直于X轴的情况:
            if (p2.X == p1.X)
            {
                // p1 and p2 share an X, so the points lie on one line only if p3 has that X too.
                if (p2.X == p3.X)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            //不是垂直于X轴
            else
            {
                // p1–p2 has a finite slope but p2–p3 is vertical, so the points cannot lie on one
                // line.
                if (p2.X == p3.X)
                {
                    return false;
                }
                //不垂直于X轴时，斜率要重合:
                var k1 = (p2.Y - p1.Y) / (p2.X - p1.X);
                // Compares the slope of p1–p2 with the slope of p2–p3 to an absolute tolerance of
                // 1e-8. Example: (0, 0), (1, 2), (3, 6) give k1 = k2 = 2 and count as one line.
                var k2 = (p3.Y - p2.Y) / (p3.X - p2.X);
                var epsilon = 0.00000001;
                if (Math.Abs(k1 - k2) < epsilon)//消除计算时的精度差异.
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion Triangle Algorithm


        #region Rectangle

        /// <summary>
        /// Draws a quadrilateral from a list of at least four vertices, optionally with its
        /// circumscribed and inscribed circles. Nothing is drawn unless the first and third
        /// vertices are more than 4 units apart. Any exception, including one from a list with
        /// fewer than four points, ends the call without logging.
        /// </summary>
        internal static void DrawRectangle(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect, bool drawCircumcircle, bool drawIncircle)
        {
            try
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points[2];
                Point p4 = (Point)points[3];
                if (Point.Subtract(p1, p3).Length > 4)
                {
                    PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);
                    Rect bounds = boundsRect;
                    Point center = new Point(bounds.TopLeft.X + bounds.Width / 2, bounds.TopLeft.Y + bounds.Height / 2);

                    // DrawCircumcircle takes boundsRect by reference and replaces it with the
                    // circle's bounds, so the caller then gets bounds that enclose the circle.
                    // DrawIncircle runs afterwards and reads the centre of whatever boundsRect
                    // holds; the circle's bounds have the same centre as the polygon's bounds, so
                    // both circles stay centred.
                    if (drawCircumcircle)
                    {
                        DrawCircumcircle(drawingContext, myInkData.InkBrush, myInkData.InkPen, points, ref boundsRect);
                    }

                    if (drawIncircle)
                    {
                        DrawIncircle(drawingContext, myInkData.InkBrush, myInkData.InkPen, points, boundsRect);
                    }

                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        #region Circle

        /// <summary>
        /// Fits a circle to the box spanned by first and the stroke's last point: centre at their
        /// midpoint, radius the larger half-side. The circle therefore meets two sides of the box
        /// and spills past the other two unless the box is square. Example: first (0, 0), end (40,
        /// 20) gives centre (20, 10) and radius 20.
        /// </summary>
        internal static void DrawCircle(Point first, MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect, bool drawCenter, bool drawRadius)
        {
            try
            {
                Point end = (Point)points.Last();
                double w = Math.Abs(first.X - end.X) / 2;
                double h = Math.Abs(first.Y - end.Y) / 2;
                Point center = new Point((end.X + first.X) / 2, (end.Y + first.Y) / 2);
                double r = (w > h ? w : h);

                EllipseGeometry myEllipseGeometry = new EllipseGeometry(center, r, r);

                //存储当前Bounds
                boundsRect = myEllipseGeometry.GetRenderBounds(myInkData.InkPen);
                //Draw
                drawingContext.DrawGeometry(myInkData.InkBrush, myInkData.InkPen, myEllipseGeometry);
                // The radius line and the centre dot are computed from the extents of all the
                // points, not from first and end, so they line up with the circle only when those
                // extents match the first-to-last box. Neither one widens boundsRect.
                if (drawRadius)
                {
                    DrawRadius(drawingContext, myInkData.InkPen, points);

                }
                if (drawCenter)
                {
                    DrawCenterOfCircle(drawingContext, points);

                }
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }


        /// <summary>
        /// Draws the ellipse inscribed in the box from first to the stroke's last point. The
        /// DrawingContext call builds no geometry to measure, so boundsRect is left as the caller
        /// passed it.
        /// </summary>
        internal static void DrawEllipse(Point first, MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                Point end = (Point)points.Last();
                double w = Math.Abs(first.X - end.X) / 2;
                double h = Math.Abs(first.Y - end.Y) / 2;
                Point center = new Point((end.X + first.X) / 2, (end.Y + first.Y) / 2);
                drawingContext.DrawEllipse(myInkData.InkBrush, myInkData.InkPen, center, w, h);//直接画出来 
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion



        #region IsoscelesTriangle

        /// <summary>
        /// Draws every given point as one closed outline, then the optional circles. The circle
        /// helpers draw only for exactly three or four points, and with three they use the first,
        /// second and last point.
        /// </summary>
        internal static void DrawIsoscelesTriangle(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect, bool drawCircumcircle, bool drawIncircle)
        {
            try
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points.Last();
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);

                // DrawCircumcircle replaces boundsRect with the circle's bounds before
                // DrawIncircle runs; with three points the incircle takes its centre from the
                // vertices, so it is not affected by that change.
                if (drawCircumcircle)
                {
                    DrawCircumcircle(drawingContext, myInkData.InkBrush, myInkData.InkPen, points, ref boundsRect);
                }

                if (drawIncircle)
                {
                    DrawIncircle(drawingContext, myInkData.InkBrush, myInkData.InkPen, points, boundsRect);
                }
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region RightTriangle

        /// <summary>
        /// Same steps as DrawIsoscelesTriangle; any right angle comes from the points supplied.
        /// </summary>
        internal static void DrawRightTriangle(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect, bool drawCircumcircle, bool drawIncircle)
        {
            try
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points.Last();
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);

                if (drawCircumcircle)
                {
                    DrawCircumcircle(drawingContext, myInkData.InkBrush, myInkData.InkPen, points, ref boundsRect);
                }

                if (drawIncircle)
                {
                    DrawIncircle(drawingContext, myInkData.InkBrush, myInkData.InkPen, points, boundsRect);
                }
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Trapezoid

        /// <summary>
        /// Draws the given vertices, such as the four that GetTrapezoid lays out, as a closed
        /// polygon in the order given.
        /// </summary>
        internal static void DrawTrapezoid(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Parallelogram

        /// <summary>
        /// Draws the given vertices, such as GetParallelogram's start, first, end, second order, as
        /// a closed polygon.
        /// </summary>
        internal static void DrawParallelogram(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }


        #endregion

        #region Rhombus

        /// <summary>
        /// Draws the given vertices, such as GetRhombus's four edge midpoints, as a closed polygon.
        /// </summary>
        internal static void DrawRhombus(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
    ref Rect boundsRect)
        {
            try
            {
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion


        #region EnglishLines

        /// <summary>
        /// Draws four segments from points 0–1, 2–3, 4–5 and 6–7, the layout GetEnglishLines
        /// builds. Points after the eighth are ignored, and fewer than eight draw nothing. Each
        /// pair goes through PolyLineTo as a closed two-point figure, which draws back over the
        /// same segment.
        /// </summary>
        internal static void DrawEnglishLines(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                if (points == null || points.Count < 8)
                {
                    return;
                }

                Point[] arr = (Point[])points;
                // unit starts empty, and a union with Rect.Empty yields the other rectangle, so
                // after the four unions it holds the bounds of all four lines. Each PolyLineTo
                // call overwrites unit1.
                Rect unit = Rect.Empty;
                Rect unit1 = Rect.Empty;
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, arr.ToList().GetRange(0, 2), ref unit1);
                unit.Union(unit1);
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, arr.ToList().GetRange(2, 2), ref unit1);
                unit.Union(unit1);
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, arr.ToList().GetRange(4, 2), ref unit1);
                unit.Union(unit1);
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, arr.ToList().GetRange(6, 2), ref unit1);
                unit.Union(unit1);
                boundsRect = unit;
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }


        #endregion

        #region Matts

        /// <summary>
        /// Reads the eight-point layout that GetMatts builds: four corners, then the top, right,
        /// bottom and left edge midpoints. Draws the outer box with the solid pen and two dashed
        /// centre lines joining opposite midpoints.
        /// </summary>
        internal static void DrawMatts(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                if (points == null || points.Count < 8)
                {
                    return;
                }
                Point[] arr = (Point[])points;
                // The pen is cloned so the dash style does not change the shared InkPen. WPF dash
                // and gap lengths are multiples of the pen thickness, so {5, 5} gives dashes and
                // gaps five thicknesses long, shifted by an offset of 2.
                Pen pen = myInkData.InkPen.Clone();
                pen.DashStyle = new DashStyle(new double[] { 5, 5 }, 2);
                drawingContext.DrawLine(pen, arr[4], arr[6]);
                drawingContext.DrawLine(pen, arr[5], arr[7]);

                // Only the outer box, corners 0 to 3, sets boundsRect; with GetMatts' layout the
                // dashed lines lie inside it.
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, arr.ToList().GetRange(0, 4), ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region Pentagram

        /// <summary>
        /// Draws the ten alternating tip and inner vertices that GetPentagram builds as one closed
        /// outline. A null collection, which GetPentagram returns for boxes under 10 units wide, is
        /// skipped.
        /// </summary>
        internal static void DrawPentagram(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                if (points == null)
                {
                    return;
                }
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region RegularPentagon

        /// <summary>
        /// Draws the given vertices as a closed polygon in order.
        /// </summary>
        internal static void DrawRegularPentagon(MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, ((Point[])points).ToList(), ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region RegularHexagon

        /// <summary>
        /// Places six hexagon vertices in the box from the stroke's first to last point: two on the
        /// top edge at 25% and 75% of the width, one at mid-height on each side, and two on the
        /// bottom edge. Example: first (0, 0), last (100, 80) gives (25, 0), (75, 0), (100, 40),
        /// (75, 80), (25, 80), (0, 40). Returns null for drags of length 4 or less, or after
        /// logging an exception.
        /// </summary>
        internal static List<Point> GetRegularHexagonPoints(StylusPointCollection points)
        {
            try
            {
                Point first = (Point)points.First();
                Vector vector = Point.Subtract((Point)points.Last(), first);
                Rect rect = new Rect(first, vector);
                Point TopLeft = rect.TopLeft;
                Point TopRight = rect.TopRight;
                Point BottomLeft = rect.BottomLeft;//宽小于0 均为left right top bottom
                // The length test uses the whole drag vector, so a long but flat drag still passes
                // and yields a flattened hexagon.
                if (vector.Length > 4)
                {
                    double rate_min = 0.25;
                    double rate_middle = 0.5;
                    double width = TopRight.X - TopLeft.X;
                    double height = BottomLeft.Y - TopLeft.Y;
                    first = new Point(TopLeft.X + width * rate_min, TopLeft.Y);
                    Point second = new Point(TopLeft.X + width * (1 - rate_min), TopLeft.Y);
                    Point third = new Point(TopRight.X, TopRight.Y + height * rate_middle);
                    Point fourth = new Point(BottomLeft.X + width * (1 - rate_min), BottomLeft.Y);
                    Point fifth = new Point(BottomLeft.X + width * rate_min, BottomLeft.Y);
                    Point sixth = new Point(BottomLeft.X, TopRight.Y + height * rate_middle);
                    return new List<Point> { first, second, third, fourth, fifth, sixth };
                }

                return null;
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Computes the same six vertices as GetRegularHexagonPoints, but from the given first
        /// point instead of the stroke's first, and draws them as a closed polygon. Drags of length
        /// 4 or less draw nothing and leave boundsRect unchanged.
        /// </summary>
        internal static void DrawRegularHexagon(Point first, MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                Vector vector = Point.Subtract((Point)points.Last(), first);
                Rect rect = new Rect(first, vector);
                Point TopLeft = rect.TopLeft;
                Point TopRight = rect.TopRight;
                Point BottomLeft = rect.BottomLeft;//宽小于0 均为left right top bottom
                if (vector.Length > 4)
                {
                    double rate_min = 0.25;
                    double rate_middle = 0.5;
                    double width = TopRight.X - TopLeft.X;
                    double height = BottomLeft.Y - TopLeft.Y;
                    first = new Point(TopLeft.X + width * rate_min, TopLeft.Y);
                    Point second = new Point(TopLeft.X + width * (1 - rate_min), TopLeft.Y);
                    Point third = new Point(TopRight.X, TopRight.Y + height * rate_middle);
                    Point fourth = new Point(BottomLeft.X + width * (1 - rate_min), BottomLeft.Y);
                    Point fifth = new Point(BottomLeft.X + width * rate_min, BottomLeft.Y);
                    Point sixth = new Point(BottomLeft.X, TopRight.Y + height * rate_middle);
                    PolyLineTo(drawingContext, myInkData.InkBrush, myInkData.InkPen, new List<Point>() { first, second, third, fourth, fifth, sixth }, ref boundsRect);
                }
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }
        #endregion

        #region Line

        /// <summary>
        /// Straight segment from first to the stroke's last point; the samples in between are
        /// ignored.
        /// </summary>
        internal static void DrawLine(Point first, MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                Point end = (Point)points.Last();
                DrawLine(drawingContext, myInkData.InkBrush, myInkData.InkPen, new List<Point> { first, end }, ref boundsRect);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region ImaginaryLine
        /// <summary>
        /// Builds a dashed line from first to the last point out of separate two-point figures,
        /// with dashes and gaps of equal length.
        /// </summary>
        internal static void DrawImaginaryLine(Point first, MyInkData myInkData, DrawingContext drawingContext,
    StylusPointCollection points, ref Rect boundsRect)
        {
            try
            {
                //  画虚线                                 
                Point last = (Point)points.Last();
                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext streamContext = streamGeometry.Open())
                {
                    double w = last.X - first.X;
                    double h = last.Y - first.Y;
                    double distance = Math.Sqrt(w * w + h * h);
                    // Dash length scales with the stroke width: 30 at StrokeWidth 10.
                    double segmentLength = 30 * (myInkData.StrokeWidth / 10);
                    // stepH and stepV form the unit direction. When first and last coincide they
                    // are NaN, but the loop below then never runs because a positive src is not
                    // below a zero distance.
                    double stepV = h / distance;
                    double stepH = w / distance;
                    double src = segmentLength;
                    // src marks the end of the current dash; each pass draws the span from src -
                    // segmentLength to src, then skips a gap of the same length. Only dashes that
                    // end before the last point are drawn, so a shorter remainder is dropped. The
                    // Epsilon test ends the loop when segmentLength is zero. Example:
                    // segmentLength 30 over a distance of 200 draws 0–30, 60–90 and 120–150.
                    while (src < distance && Math.Abs(src) > double.Epsilon)
                    {
                        Point src_1 = new Point(first.X + (src - segmentLength) * stepH, first.Y + (src - segmentLength) * stepV);
                        Point src_2 = new Point(first.X + (src) * stepH, first.Y + (src) * stepV);
                        streamContext.BeginFigure(src_1, true, true);
                        streamContext.LineTo(src_2, true, true);
                        src = src + segmentLength;
                        src = src + segmentLength;
                    }
                    streamContext.Close();
                }
                // The bounds cover the drawn dashes only.
                boundsRect = streamGeometry.GetRenderBounds(myInkData.InkPen);
                drawingContext.DrawGeometry(myInkData.InkBrush, myInkData.InkPen, streamGeometry);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }
        #endregion

        #region ArrowHead

        /// <summary>
        /// Draws a shaft from first to the last point with two barbs at the last point, as three
        /// separate two-point figures.
        /// </summary>
        internal static void DrawArrowHead(Point first, MyInkData myInkData, DrawingContext drawingContext,
            StylusPointCollection points, ref Rect boundsRect)
        {
            try
            {
                //  画箭头  				      
                double angle = -300;
                // Barb length scales with the stroke width: 30 at StrokeWidth 10.
                double strokeWidth = 30 * (myInkData.StrokeWidth / 10);
                Point last = (Point)points.Last();
                Matrix matrix;
                matrix = new Matrix();
                Vector vector = last - first;
                vector.Normalize();
                vector *= strokeWidth; //画的箭头大小
                // Rotate adds onto the matrix: first -150 degrees, then +300 more, leaving +150.
                // The shaft vector turned by -150 and +150 degrees points back along the shaft, 30
                // degrees to either side. Example: first (0, 0), last (100, 0) and barb length 30
                // put the barb tips near (74.0, -15) and (74.0, 15).
                matrix.Rotate(angle / 2);
                Point right = last + vector * matrix;
                matrix.Rotate(-angle);
                Point left = last + vector * matrix;

                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext streamContext = streamGeometry.Open())
                {
                    streamContext.BeginFigure(first, true, true);
                    streamContext.LineTo(last, true, true);

                    streamContext.BeginFigure(last, true, true);
                    streamContext.LineTo(right, true, true);

                    streamContext.BeginFigure(last, true, true);
                    streamContext.LineTo(left, true, true);
                    streamContext.Close();
                }
                boundsRect = streamGeometry.GetRenderBounds(myInkData.InkPen);
                drawingContext.DrawGeometry(myInkData.InkBrush, myInkData.InkPen, streamGeometry);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region WavyLine

        internal static void DrawWavyLine(Point first, MyInkData myInkData, DrawingContext drawingContext, StylusPointCollection points,
            ref Rect boundsRect)
        {
            try
            {
                //  画波浪
                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext streamContext = streamGeometry.Open())
                {
                    Point end = (Point)points.Last();
                    double w = first.X - end.X;
                    double h = first.Y - end.Y;
                    double distance = Math.Sqrt(w * w + h * h);
                    // counts is how many steps of length 2 × StrokeWidth fit along the line; the
                    // loop runs while i < counts, so a fractional remainder adds one more arc that
                    // overshoots the end. Example: StrokeWidth 5 over a distance of 95 gives
                    // counts 9.5 and ten arcs, the last ending 5 units past the end point.
                    double counts = distance / (myInkData.StrokeWidth * 2);
                    // stampX and stampY are one step along the line from first towards the end.
                    double stampX = (end.X - first.X) * (myInkData.StrokeWidth * 2) / distance;
                    double stampY = (end.Y - first.Y) * (myInkData.StrokeWidth * 2) / distance;
                    Size size = new Size(myInkData.StrokeWidth * 2, myInkData.StrokeWidth * 2);
                    // Open figure starting at first; arc i ends exactly i + 1 steps along the
                    // line.
                    streamContext.BeginFigure(first, true, false);
                    for (int i = 0; i < counts; i++)
                    {
                        // The sweep direction alternates, so each arc bulges to the other side of
                        // the line from the one before, which forms the wave. Radii of 2 ×
                        // StrokeWidth over a chord of the same length, with the small-arc flag,
                        // make each bump a 60-degree arc.
                        SweepDirection j = (i % 2 == 0 ? SweepDirection.Counterclockwise : SweepDirection.Clockwise);
                        Point addition = new Point(first.X + (i + 1) * stampX, first.Y + (i + 1) * stampY);
                        streamContext.ArcTo(addition, size, 360, false, j, true, true);
                    }
                    streamContext.Close();
                }
                boundsRect = streamGeometry.GetRenderBounds(myInkData.InkPen);
                drawingContext.DrawGeometry(myInkData.InkBrush, myInkData.InkPen, streamGeometry);
            }
            catch (System.Exception ex)
            {
                ShapeLogHelper.Instance.WriteLog(LogLevel.Error, ex.Message, ex);
            }
        }

        #endregion

        #region PolyLineTo
        /// <summary>
        /// 画多边形
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="brush"></param>
        /// <param name="pen"></param>
        /// <param name="listPoints"></param>
        /// <param name="boundsRect"></param>
        internal static void PolyLineTo(DrawingContext drawingContext, Brush brush, Pen pen,
            List<Point> listPoints, ref Rect boundsRect)
        {
            // Starts the figure at the first point, then draws lines through every point, the
            // first one included again, which gives a zero-length first segment. The closed flag
            // joins the last point back to the first. An empty list starts at (0, 0) and draws no
            // segments.
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext streamContext = streamGeometry.Open())
            {
                streamContext.BeginFigure(listPoints.FirstOrDefault(), true, true);
                streamContext.PolyLineTo(listPoints, true, true);
                streamContext.Close();
            }

            // Render bounds include the pen thickness, so boundsRect is slightly larger than the
            // box around the vertices.
            boundsRect = streamGeometry.GetRenderBounds(pen);
            drawingContext.DrawGeometry(brush, pen, streamGeometry);
        }

        /// <summary>
        /// 画直线
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="brush"></param>
        /// <param name="pen"></param>
        /// <param name="listPoints"></param>
        /// <param name="boundsRect"></param>
        internal static void DrawLine(DrawingContext drawingContext, Brush brush, Pen pen,
            List<Point> listPoints, ref Rect boundsRect)
        {
            // Fewer than two points draws nothing and leaves boundsRect as it was.
            if (listPoints == null || listPoints.Count < 2)
            {
                return;
            }

            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext streamContext = streamGeometry.Open())
            {
                // Each consecutive pair becomes its own figure, so the pen puts no line joins at
                // shared points.
                for (int i = 0; i < listPoints.Count - 1; i++)
                {
                    streamContext.BeginFigure(listPoints[i], true, true);
                    streamContext.LineTo(listPoints[i + 1], true, true);
                }
                streamContext.Close();
            }

            boundsRect = streamGeometry.GetRenderBounds(pen);
            drawingContext.DrawGeometry(brush, pen, streamGeometry);
        }
        #endregion

        #region circle

        /// <summary>
        /// 绘制圆
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="brush"></param>
        /// <param name="pen"></param>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="boundsRect"></param>
        internal static void DrawCircle(DrawingContext drawingContext, Brush brush, Pen pen, Point center, double radius, ref Rect boundsRect)
        {
            // boundsRect gets the pen-inclusive bounds: a circle of radius 20 drawn with a 4-wide
            // pen spans 44 units.
            EllipseGeometry myEllipseGeometry = new EllipseGeometry(center, radius, radius);
            boundsRect = myEllipseGeometry.GetRenderBounds(pen);
            drawingContext.DrawGeometry(brush, pen, myEllipseGeometry);
        }

        /// <summary>
        /// 绘制半径
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        internal static void DrawRadius(DrawingContext drawingContext, Pen pen, StylusPointCollection points)
        {
            // The centre and radius come from the extents of all samples: the centre sits in the
            // middle of the extents and the radius is the larger half-extent.
            Point left = points.OrderBy(it => it.X).First().ToPoint();
            Point top = points.OrderBy(it => it.Y).First().ToPoint();
            Point right = points.OrderBy(it => it.X).LastOrDefault().ToPoint();
            Point bottom = points.OrderBy(it => it.Y).LastOrDefault().ToPoint();

            double a = (right.X - left.X) / 2;
            double b = (bottom.Y - top.Y) / 2;
            Point center = new Point((right.X + left.X) / 2, (top.Y + bottom.Y) / 2);
            double r = (a > b ? a : b);
            // The radius is drawn horizontally, to the right of the centre.
            Point rc = new Point(center.X + r, center.Y);

            // The pen is cloned so the round caps do not change the caller's pen.
            Pen newPen = pen.Clone();
            newPen.StartLineCap = PenLineCap.Round;
            newPen.EndLineCap = PenLineCap.Round;
            drawingContext.DrawLine(newPen, center, rc);
        }

        /// <summary>
        /// 绘制圆心
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="points"></param>
        internal static void DrawCenterOfCircle(DrawingContext drawingContext, StylusPointCollection points)
        {
            // Marks the centre of the stroke's extents with a red dot, whatever the ink colour: a
            // circle of radius 1 stroked with a 6-wide pen, about 8 units across.
            Point left = points.OrderBy(it => it.X).First().ToPoint();
            Point top = points.OrderBy(it => it.Y).First().ToPoint();
            Point right = points.OrderBy(it => it.X).LastOrDefault().ToPoint();
            Point bottom = points.OrderBy(it => it.Y).LastOrDefault().ToPoint();

            EllipseGeometry myEllipseGeometry = new EllipseGeometry(new Point((right.X + left.X) / 2, (top.Y + bottom.Y) / 2), 1, 1);
            Brush brush = new SolidColorBrush(Colors.Red);
            Pen pen = new Pen(brush, 6);

            drawingContext.DrawGeometry(brush, pen, myEllipseGeometry);
        }


        /// <summary>
        /// 绘制内切圆
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="brush"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        /// <param name="boundsRect"></param>
        internal static void DrawIncircle(DrawingContext drawingContext, Brush brush, Pen pen, StylusPointCollection points, Rect boundsRect)
        {

            #region Rectangle

            // Four points are treated as a rectangle centred on the passed-in boundsRect; the
            // radius is half the shorter of sides p1–p2 and p1–p4. Example: p1 (0, 0), p2 (100,
            // 0), p4 (0, 60) gives radius 30. The circle's own bounds go into a local and are not
            // reported, and any count other than three or four draws nothing.
            if (points.Count == 4)
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points[2];
                Point p4 = (Point)points.Last();

                Rect boundBox = boundsRect;
                Point center = new Point(boundBox.TopLeft.X + boundBox.Width / 2, boundBox.TopLeft.Y + boundBox.Height / 2);

                double r = (p1 - p2).Length < (p1 - p4).Length ? (p1 - p2).Length / 2 : (p1 - p4).Length / 2;
                Rect boundsRect1 = new Rect();
                DrawCircle(drawingContext, brush, pen, center, r, ref boundsRect1);

            }
            #endregion 

            #region  IsoscelesTriangle RightTriangle

            else if (points.Count == 3)
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points.Last();

                Point center = new Point();
                double r = 0;
                // The return value is not checked: for collinear points, center and r keep (0, 0)
                // and 0.
                TriangleIncircle(p1, p2, p3, ref center, ref r);

                Rect boundsRect1 = new Rect();
                DrawCircle(drawingContext, brush, pen, center, r, ref boundsRect1);

            }
            #endregion 

        }



        /// <summary>
        /// 绘制外接圆
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="brush"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        /// <param name="boundsRect"></param>
        internal static void DrawCircumcircle(DrawingContext drawingContext, Brush brush, Pen pen, StylusPointCollection points, ref Rect boundsRect)
        {

            #region Rectangle

            // For four points the centre is again the centre of boundsRect and the radius is the
            // distance from it to p1, which is half the diagonal for a rectangle. Unlike
            // DrawIncircle, this replaces boundsRect with the circle's bounds.
            if (points.Count == 4)
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points[2];
                Point p4 = (Point)points.Last();

                Rect boundBox = boundsRect;
                Point center = new Point(boundBox.TopLeft.X + boundBox.Width / 2, boundBox.TopLeft.Y + boundBox.Height / 2);

                Vector vctor = center - p1;
                double r = Math.Abs(vctor.Length);

                DrawCircle(drawingContext, brush, pen, center, r, ref boundsRect);
            }
            #endregion 

            #region  IsoscelesTriangle RightTriangle

            else if (points.Count == 3)
            {
                Point p1 = (Point)points.First();
                Point p2 = (Point)points[1];
                Point p3 = (Point)points.Last();

                Point center = new Point();
                double r = 0;
                // The return value is not checked here either: collinear points leave center at
                // (0, 0) and r at 0, and that circle's bounds then replace boundsRect.
                TriangleCircumcircle(p1, p2, p3, ref center, ref r);


                DrawCircle(drawingContext, brush, pen, center, r, ref boundsRect);
            }
            #endregion 


        }


        #endregion

        #region NodeInterChange
        /// <summary>
        /// 求两直线的交点坐标  
        /// </summary>  
        public static Point GetIntersectionPoint(Point lineFirstStar, Point lineFirstEnd, Point lineSecondStar,
            Point lineSecondEnd)
        {
            // Intersects two infinite lines, each given by two points. type records which lines
            // have a finite slope: bit 1 for the first line, bit 2 for the second.
            double k1 = 0;
            double k2 = 0;
            int type = 0;
            if (Math.Abs(lineFirstStar.X - lineFirstEnd.X) > double.Epsilon)
            {
                k1 = (lineFirstEnd.Y - lineFirstStar.Y) / (lineFirstEnd.X - lineFirstStar.X);
                type |= 1;
            }

            if (Math.Abs(lineSecondStar.X - lineSecondEnd.X) > double.Epsilon)
            {
                k2 = (lineSecondEnd.Y - lineSecondStar.Y) / (lineSecondEnd.X - lineSecondStar.X);
                type |= 2;
            }
            switch (type)
            {
                // Both lines are vertical. Here and for parallel lines in case 3, (0, 0) is
                // returned, which cannot be told apart from a real crossing at the origin.
                case 0:
                    return new Point { X = 0, Y = 0 };
                // Only the first line has a slope: the crossing lies at the second line's X, with
                // Y taken from the first line.
                case 1:
                    double ptX = lineSecondStar.X;
                    double ptY = (lineFirstStar.X - ptX) * -k1 + lineFirstStar.Y;
                    return new Point { X = ptX, Y = ptY };
                // Mirror case: the first line is vertical, so X comes from it and Y from the
                // second line.
                case 2:
                    double pt1X = lineFirstStar.X;
                    double pt1Y = (lineSecondStar.X - pt1X) * -k2 + lineSecondStar.Y;
                    return new Point { X = pt1X, Y = pt1Y };
                case 3:
                    if (Math.Abs(k1 - k2) < double.Epsilon)
                    {
                        return new Point { X = 0, Y = 0 };
                    }
                    // Solves k1 (x - x1) + y1 = k2 (x - x2) + y2 for x. Example: (0, 0)–(2, 2)
                    // with (0, 2)–(2, 0) gives k1 = 1, k2 = -1 and the point (1, 1).
                    double point_x = (k1 * lineFirstStar.X - k2 * lineSecondStar.X - lineFirstStar.Y + lineSecondStar.Y) /
                                     (k1 - k2);
                    double point_y = k1 * point_x - k1 * lineFirstStar.X + lineFirstStar.Y;
                    return new Point { X = point_x, Y = point_y };
                default:
                    return new Point { X = 0, Y = 0 };
            }
        }

        #endregion

        #region GetShapes

        /// <summary>
        /// Places five vertices in the box from the stroke's first to last point, with Rect sorting
        /// out the drag direction: top centre, right side at 37.5% of the height, bottom edge at
        /// 5/6 and 1/6 of the width, left side at 37.5%. Example: (0, 0) to (120, 80) gives (60,
        /// 0), (120, 30), (100, 80), (20, 80), (0, 30).
        /// </summary>
        public static StylusPointCollection GetPentagon(StylusPointCollection stylusPoints)
        {
            Rect rect = new Rect((Point)stylusPoints.First(), (Point)stylusPoints.Last());
            double limit_1 = 0.375;
            double limit_2 = 1.0 / 6.0;
            double width = rect.Width;
            double height = rect.Height;
            StylusPointCollection result = new StylusPointCollection();
            result.Add(new StylusPoint(rect.TopLeft.X + width / 2, rect.TopLeft.Y));
            result.Add(new StylusPoint(rect.TopRight.X, rect.TopRight.Y + height * limit_1));
            result.Add(new StylusPoint(rect.BottomLeft.X + width * (1 - limit_2), rect.BottomLeft.Y));
            result.Add(new StylusPoint(rect.BottomLeft.X + width * limit_2, rect.BottomLeft.Y));
            result.Add(new StylusPoint(rect.BottomLeft.X, rect.TopLeft.Y + height * limit_1));
            return result;
        }

        /// <summary>
        /// Returns start, first, end, second, so start and end are opposite corners and the other
        /// two corners sit 30% of the width in along the horizontal edges. Example: start (0, 0),
        /// end (100, 50) gives (0, 0), (30, 50), (100, 50), (70, 0).
        /// </summary>
        public static StylusPointCollection GetParallelogram(StylusPointCollection stylusPoints)
        {
            double limit = 0.3;
            Point start = (Point)stylusPoints.First();
            Point end = (Point)stylusPoints.Last();
            double width = end.X - start.X;
            double height = end.Y - start.Y;
            Point first, second;
            // The four sign cases mirror the construction so that, for each drag direction, the
            // vertex order traces an outline that does not cross itself.
            if (width >= 0)
            {
                if (height >= 0)
                {
                    first = new Point(start.X + width * limit, end.Y);
                    second = new Point(end.X - width * limit, start.Y);
                }
                else
                {
                    first = new Point(end.X - width * limit, start.Y);
                    second = new Point(start.X + width * limit, end.Y);
                }
            }
            else
            {
                if (height >= 0)
                {
                    first = new Point(end.X - width * limit, start.Y);
                    second = new Point(start.X + width * limit, end.Y);
                }
                else
                {
                    first = new Point(start.X + width * limit, end.Y);
                    second = new Point(end.X - width * limit, start.Y);
                }
            }
            return new StylusPointCollection(new List<Point> { start, first, end, second });
        }

        /// <summary>
        /// Builds a trapezoid symmetric about start.X. The base lies at the end point's Y, from
        /// start.X - |w| to start.X + |w|, and the short edge, 0.6 |w| long, lies at start.Y + 0.3
        /// |h| whichever way the drag went. Example: start (50, 0), end (100, 100) gives (35, 30),
        /// (65, 30), (100, 100), (0, 100).
        /// </summary>
        public static StylusPointCollection GetTrapezoid(StylusPointCollection stylusPoints)
        {
            double limit = 0.3;
            Point start = (Point)stylusPoints.First();
            Point end = (Point)stylusPoints.Last();
            Point first, second;
            double width = end.X - start.X;
            double height = end.Y - start.Y;
            if (width >= 0)
            {
                second = end;
                first = new Point(start.X - width, second.Y);
            }
            else
            {
                first = end;
                second = new Point(start.X - width, first.Y);
            }
            Point third = new Point(), fourth = new Point();
            third.X = width >= 0 ? start.X - width * limit : start.X + width * limit;
            fourth.X = width >= 0 ? start.X + width * limit : start.X - width * limit;
            third.Y = fourth.Y = height >= 0 ? start.Y + height * limit : start.Y - height * limit;
            return new StylusPointCollection(new List<Point> { third, fourth, second, first });
        }

        /// <summary>
        /// The vertices are the midpoints of the box's top, right, bottom and left edges, in that
        /// order. Example: (0, 0) to (80, 60) gives (40, 0), (80, 30), (40, 60), (0, 30).
        /// </summary>
        public static StylusPointCollection GetRhombus(StylusPointCollection stylusPoints)
        {
            Rect rect = new Rect((Point)stylusPoints.First(), (Point)stylusPoints.Last());
            Point left = new Point(rect.TopLeft.X + rect.Width / 2, rect.TopLeft.Y);
            Point top = new Point(rect.TopRight.X, rect.TopRight.Y + rect.Height / 2);
            Point right = new Point(rect.TopLeft.X + rect.Width / 2, rect.BottomLeft.Y);
            Point bottom = new Point(rect.BottomLeft.X, rect.TopLeft.Y + rect.Height / 2);
            return new StylusPointCollection(new List<Point> { left, top, right, bottom });
        }

        /// <summary>
        /// 获取五角星的顶点
        /// </summary>
        /// <param name="stylusPoints"></param>
        /// <returns></returns>
        public static StylusPointCollection GetPentagram(StylusPointCollection stylusPoints)
        {
            Rect rect = new Rect((Point)stylusPoints.First(), (Point)stylusPoints.Last());
            // Boxes under 10 units wide return null; the width is never negative because Rect
            // sorts out the drag direction.
            if (rect.Width < 10)
            {
                return null;
            }
            Point topLeft = rect.TopLeft;
            Point topRight = rect.TopRight;
            Point bottomLeft = rect.BottomLeft;
            double limit_25 = 0.375;
            double limit_5 = 1.0 / 6.0;
            double width = rect.Width;
            double height = rect.Height;
            // The five tips follow the same layout as GetPentagon.
            Point top = new Point(topLeft.X + width / 2, topLeft.Y);
            Point right = new Point(topRight.X, topRight.Y + height * limit_25);
            Point rightB = new Point(bottomLeft.X + width * (1 - limit_5), bottomLeft.Y);
            Point leftB = new Point(bottomLeft.X + width * limit_5, bottomLeft.Y);
            Point left = new Point(bottomLeft.X, topRight.Y + height * limit_25);
            //三角形求交点
            Point first = top;
            // Each inner vertex is where two chords of the star cross. Together with the tips, the
            // list alternates tip and inner vertex, ten points in drawing order.
            Point second = GetIntersectionPoint(top, rightB, right, left);
            Point third = right;
            Point forth = GetIntersectionPoint(top, rightB, right, leftB);
            Point fifth = rightB;
            Point sixth = GetIntersectionPoint(right, leftB, rightB, left);
            Point seventh = leftB;
            Point eighth = GetIntersectionPoint(top, leftB, rightB, left);
            Point ninth = left;
            Point expectedLast = GetIntersectionPoint(top, leftB, right, left);
            return new StylusPointCollection(new List<Point> { first, second, third, forth, fifth, sixth, seventh, eighth, ninth, expectedLast });
        }

        /// <summary>
        /// Returns the box's four corners clockwise from top-left, then the midpoints of its top,
        /// right, bottom and left edges, the order in which DrawMatts reads them by index. Boxes
        /// under 10 units wide return null.
        /// </summary>
        public static StylusPointCollection GetMatts(StylusPointCollection stylusPoints)
        {
            Rect rect = new Rect((Point)stylusPoints.First(), (Point)stylusPoints.Last());
            Point topLeft = rect.TopLeft;
            Point topRight = rect.TopRight;
            Point bottomLeft = rect.BottomLeft;
            if (rect.Width < 10)
            {
                return null;
            }

            double widthOfHeart = rect.Width / 2;
            double heightOfHeart = rect.Height / 2;
            Point top = new Point(topLeft.X + widthOfHeart, topLeft.Y);
            Point right = new Point(topRight.X, topRight.Y + heightOfHeart);
            Point bottom = new Point(topLeft.X + widthOfHeart, bottomLeft.Y);
            Point left = new Point(bottomLeft.X, topRight.Y + heightOfHeart);
            return new StylusPointCollection(new List<Point> { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft, top, right, bottom, left });
        }

        /// <summary>
        /// Returns the left and right ends of four horizontal lines across the box, at 0, 1/3, 2/3
        /// and the full height, paired the way DrawEnglishLines reads them. Example: (0, 0) to (90,
        /// 60) gives lines at Y 0, 20, 40 and 60. Boxes under 10 units wide return null.
        /// </summary>
        public static StylusPointCollection GetEnglishLines(StylusPointCollection stylusPoints)
        {
            Rect rect = new Rect((Point)stylusPoints.First(), (Point)stylusPoints.Last());
            Point topLeft = rect.TopLeft;
            Point topRight = rect.TopRight;
            Point finalRight = rect.BottomRight;
            Point bottomLeft = rect.BottomLeft;

            if (rect.Width < 10)
            {
                return null;
            }

            double limit = 1.0 / 3.0;
            double heightOfLine = bottomLeft.Y - topLeft.Y;
            Point firstPara_left = topLeft;
            Point firstPara_right = topRight;
            Point secondPara_left = new Point(topLeft.X, topRight.Y + heightOfLine * limit);
            Point secondPara_right = new Point(topRight.X, topRight.Y + heightOfLine * limit);
            Point thirdPara_left = new Point(topLeft.X, topRight.Y + heightOfLine * limit * 2);
            Point thirdPara_right = new Point(topRight.X, topRight.Y + heightOfLine * limit * 2);
            Point fourthPara_left = bottomLeft;
            Point fourthPara_right = finalRight;
            return new StylusPointCollection(new List<Point> { firstPara_left, firstPara_right, secondPara_left, secondPara_right, thirdPara_left, thirdPara_right, fourthPara_left, fourthPara_right });
        }


        #endregion    
    }
}
