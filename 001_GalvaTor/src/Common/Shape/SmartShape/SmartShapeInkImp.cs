/*
 * Recognizes a freehand stroke as a shape and draws it as that shape. CreateStroke runs the
 * Windows ink analyzer on the raw points, and _internalAnalyzer maps the first recognized drawing
 * to a ShapeType and, for polygon-like shapes, to hot points. The stroke is then rebuilt from
 * those hot points, or keeps the raw points for circles, ellipses and failures. The first
 * successful analysis calls AnalyzeDone, which attaches operations that match the shape type.
 * SmartShapeStroke draws by ShapeType, and the stored RotateTransform carries the total rotation
 * used when drawing ellipses and circles.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.ObjectPlug.Shape.Circle;
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.Shape.SmartShape
{
    public class SmartShapeInkImp: ShapeInkImpBase
    {
        /// <summary>
        /// Set once after the first successful analysis, so AnalyzeDone adds operations only one
        /// time, based on the shape type found then.
        /// </summary>
        public bool Analyzed;
        /// <summary>
        /// Vertices reported by the analyzer for the last stroke, or null if none were taken; reset
        /// at the start of each CreateStroke.
        /// </summary>
        public PointCollection HotPoints;
        /// <summary>
        /// Total rotation applied through Rotate, passed to DrawEllipse. It is null until the first
        /// nonzero rotation.
        /// </summary>
        public RotateTransform RotateTransform;
        /// <summary>
        /// No operations are added here; they depend on the recognized type and are added later by
        /// AnalyzeDone.
        /// </summary>
        public SmartShapeInkImp()
        {
            m_Info = new SmartShapeInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new SmartShapeRender(m_InkInfo);
            Analyzed = false;
        }
        /// <summary>
        /// Every recognized type except Unknow gets fill color. Circles add center and radius,
        /// triangles and rectangles add incircle and circumcircle, and ellipses and polygons get
        /// nothing more.
        /// </summary>
        public void AnalyzeDone()
        {
            if (ShapeType != ShapeType.Unknow)
            {
                m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
            }
            switch (this.ShapeType)
            {
                case ShapeType.Circle:
                    m_ObjectOperates.Add(new CenterOfCircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
                    m_ObjectOperates.Add(new RadiusOfCircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
                    break;
                case ShapeType.Triangle:
                    m_ObjectOperates.Add(new IncircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
                    m_ObjectOperates.Add(new CircumcircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
                    break;
                case ShapeType.Rectangle:
                    m_ObjectOperates.Add(new IncircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
                    m_ObjectOperates.Add(new CircumcircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
                    break;
                default:
                    break;
            }
        }
        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            // Cleared so that hot points from an earlier stroke cannot replace this stroke's
            // points when analysis fails or finds no polygon.
            HotPoints = null;
            InkAnalyzer inkAnalyzer = new InkAnalyzer()
            {
                AnalysisModes = AnalysisModes.AutomaticReconciliationEnabled
            };
            try
            {
                Stroke stroke = new Stroke(stylusPoints);
                inkAnalyzer.AddStroke(stroke);
                // On failure, or on any exception caught below, ShapeType and Analyzed stay as
                // they were and the raw points are used unchanged.
                if (inkAnalyzer.Analyze().Successful)
                {
                    _internalAnalyzer(inkAnalyzer);
                    inkAnalyzer.RemoveStroke(stroke);
                    if (Analyzed == false)
                    {
                        Analyzed = true;
                        AnalyzeDone();
                    }
                }
            }
            catch (Exception)
            { 
            
            }    
            // Only polygon-like results set HotPoints; for example, a recognized rectangle becomes
            // a stroke of its corner points instead of the hand-drawn path.
            if (HotPoints != null)
            {
                StylusPointCollection points = new StylusPointCollection();
                foreach (Point p in HotPoints)
                {
                    points.Add(new StylusPoint(p.X, p.Y));
                }
                return new SmartShapeStroke(points, this);
            }
            return new SmartShapeStroke(stylusPoints, this);
        }
        void _internalAnalyzer(InkAnalyzer ink)
        {
            try
            {
                // Only the first InkDrawingNode is used: the break after the switch leaves the
                // loop.
                foreach (ContextNode item in ink.FindNodesOfType(ContextNodeType.InkDrawing))
                {
                    InkDrawingNode inkDrawingNode = item as InkDrawingNode;
                    if (inkDrawingNode != null)
                    {
                        // A name that no case matches leaves ShapeType and HotPoints unchanged.
                        string shapeName = inkDrawingNode.GetShapeName();
                        switch (shapeName)
                        {
                            case "Other":
                                this.ShapeType = ShapeType.Unknow;
                                break;
                            case "Rectangle":
                                this.ShapeType = ShapeType.Rectangle;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Square":
                                this.ShapeType = ShapeType.Rectangle;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "IsoscelesTriangle":
                                this.ShapeType = ShapeType.Triangle;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "RightTriangle":
                                this.ShapeType = ShapeType.Triangle;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "EquilateralTriangle":
                                this.ShapeType = ShapeType.Triangle;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Triangle":
                                this.ShapeType = ShapeType.Triangle;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Ellipse":
                                this.ShapeType = ShapeType.Ellipse;
                                break;
                            case "Circle":
                                // Indexing needs at least four hot points. With fewer, the
                                // exception is swallowed by the outer catch and ShapeType keeps
                                // its previous value. The circle's hot points are not copied to
                                // HotPoints, so its raw points are kept.
                                PointCollection hotPoints = inkDrawingNode.HotPoints;
                                Vector vector = hotPoints[0] - hotPoints[1];
                                Vector vector2 = hotPoints[3] - hotPoints[2];
                                // The shape counts as a circle only when the two hot-point spans
                                // are equal in length, up to rounding. Otherwise it is drawn as an
                                // ellipse. Only circles get CircleDragable.
                                if (Math.Abs(vector.Length - vector2.Length) < 1e-6)
                                {
                                    this.ShapeType = ShapeType.Circle;
                                    this.m_Draggable = new CircleDragable();
                                }
                                else
                                {
                                    this.ShapeType = ShapeType.Ellipse;
                                }
                                break;
                            case "Trapezoid":
                                this.ShapeType = ShapeType.Quadrilateral;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Diamond":
                                this.ShapeType = ShapeType.Quadrilateral;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Quadrilateral":
                                this.ShapeType = ShapeType.Quadrilateral;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Pentagon":
                                this.ShapeType = ShapeType.Pentagon;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                            case "Hexagon":
                                this.ShapeType = ShapeType.Hexagon;
                                HotPoints = inkDrawingNode.HotPoints;
                                break;
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            { 
            
            }
        }
        public override void Rotate(double angle, Point centerPoint)
        {
            // A zero or NaN angle, or a missing visual, leaves the stored angle unchanged.
            if (angle == 0 || double.IsNaN(angle)) return;
            if (StrokeVisual == null) return;
            double _angle = 0;
            if (RotateTransform != null)
            {
                _angle = RotateTransform.Angle;
            }
            // The angle accumulates but the center is replaced by the latest one; for example, 30°
            // then 15° gives a stored angle of 45°. The stroke itself is transformed by the 15°
            // delta only.
            RotateTransform = new RotateTransform(_angle + angle, centerPoint.X, centerPoint.Y);
            StrokeVisual.TransformStroke(new RotateTransform(angle, centerPoint.X, centerPoint.Y).Value);

        }
    }
    class SmartShapeStroke: ShapeStrokeBase
    {
        public SmartShapeStroke(StylusPointCollection stylusPoints, IPlug.Interfaces.Object.IObjectInk @object) :
            base(stylusPoints, @object)
        { 
        
        }

        /// <summary>
        /// Any drawing exception is swallowed, so a failing shape leaves the drawing incomplete
        /// instead of breaking rendering.
        /// </summary>
        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            try
            {
                ReDrawShape(drawingContext);
            }
            catch (Exception)
            { 
            }
        }
        void ReDrawShape(DrawingContext dc)
        {
            CreateBrush();
            // Unlike the other shape strokes, this one also passes the stroke width from the
            // owner's ink info.
            MyInkData myInkData = new MyInkData()
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
                StrokeWidth = m_ObjectInk.InkInfo.StrokeWidth
            };
            bool drawIncircle = ((ShapeInkImpBase)m_ObjectInk).DrawIncircle;
            bool drawCircumcircle = ((ShapeInkImpBase)m_ObjectInk).DrawCircumcircle;
            bool drawCenter = ((ShapeInkImpBase)m_ObjectInk).DrawCenter;
            bool drawRadius = ((ShapeInkImpBase)m_ObjectInk).DrawRadius;
            // The owner must be a ShapeInkImpBase, and for Circle and Ellipse a SmartShapeInkImp,
            // because of the RotateTransform cast.
            switch (((ShapeInkImpBase)m_ObjectInk).ShapeType)
            {
                case ShapeType.Unknow:
                    Utils.DrawCore.DrawOther(myInkData, dc, StylusPoints, ref m_BoundsRect);
                    break;
                case ShapeType.Circle:
                    Utils.DrawCore.DrawEllipse(myInkData, dc, StylusPoints, ref m_BoundsRect, ((SmartShapeInkImp)m_ObjectInk).RotateTransform);
                    if (drawRadius)
                    {
                        Utils.DrawCore.DrawRadius(dc, m_Pen, StylusPoints);
                    }
                    if (drawCenter)
                    {
                        Utils.DrawCore.DrawCenterOfCircle(dc, StylusPoints);
                    }
                    break;
                case ShapeType.Triangle:
                    Utils.DrawCore.DrawPolygon(myInkData, dc, StylusPoints, ref m_BoundsRect);
                    if (drawIncircle)
                    {
                        // The incircle gets the bounds by value, while the circumcircle below gets
                        // them by ref and may update them.
                        Utils.DrawCore.DrawIncircle(dc, myInkData.InkBrush, myInkData.InkPen, StylusPoints, m_BoundsRect);
                    }
                    if (drawCircumcircle)
                    {
                        Utils.DrawCore.DrawCircumcircle(dc, myInkData.InkBrush, myInkData.InkPen, StylusPoints, ref m_BoundsRect);
                    }
                    break;
                case ShapeType.Rectangle:
                    Utils.DrawCore.DrawPolygon(myInkData, dc, StylusPoints, ref m_BoundsRect);
                    if (drawIncircle)
                    {
                        Utils.DrawCore.DrawIncircle(dc, myInkData.InkBrush, myInkData.InkPen, StylusPoints, m_BoundsRect);
                    }
                    if (drawCircumcircle)
                    {
                        Utils.DrawCore.DrawCircumcircle(dc, myInkData.InkBrush, myInkData.InkPen, StylusPoints, ref m_BoundsRect);
                    }
                    break;
                case ShapeType.Ellipse:
                    Utils.DrawCore.DrawEllipse(myInkData, dc, StylusPoints, ref m_BoundsRect, ((SmartShapeInkImp)m_ObjectInk).RotateTransform);
                    break;
                case ShapeType.Quadrilateral:
                case ShapeType.Pentagon:
                case ShapeType.Hexagon:
                    Utils.DrawCore.DrawPolygon(myInkData, dc, StylusPoints, ref m_BoundsRect);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An ellipse takes only matrices whose M12 and M21 are both zero, which covers scaling and
        /// translation. A 90° rotation has M12=1 and M21=-1, so it is ignored, and ellipse rotation
        /// shows only through RotateTransform. Every other type takes any matrix.
        /// </summary>
        public override void Transform(Matrix transformMatrix, bool applyToStylusTip)
        {
            if (((ShapeInkImpBase)this.m_ObjectInk).ShapeType == ShapeType.Ellipse)
            {
                if (transformMatrix.M12 == 0d && transformMatrix.M21 == 0d)
                {
                    base.Transform(transformMatrix, applyToStylusTip);
                }
            }
            else
            {
                base.Transform(transformMatrix, applyToStylusTip);
            }
        }
    }
}
