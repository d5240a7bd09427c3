namespace GalvaTor.Common.ObjectPlug.Shape.Base
{
    /// <summary>
    /// 形状类型
    /// </summary>
    
    public enum ShapeType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0,
        /// <summary>
        /// 椭圆
        /// </summary>
        Ellipse = 1,
        /// <summary>
        /// 圆形
        /// </summary>
        Circle = 2,
        /// <summary>
        /// 三角形
        /// </summary>
        Triangle,
        /// <summary>
        /// 等腰三角形
        /// </summary>
        IsoscelesTriangle,
        /// <summary>
        /// 等边三角形
        /// </summary>
        EquilateralTriangle,
        /// <summary>
        /// 直角三角形
        /// </summary>
        RightTriangle,
        /// <summary>
        /// 四边形
        /// </summary>
        Quadrilateral,
        /// <summary>
        /// 矩形
        /// </summary>
        Rectangle,
        /// <summary>
        /// 正方形
        /// </summary>
        Square,
        /// <summary>
        /// 菱形
        /// </summary>
        Diamond,
        /// <summary>
        /// 梯形
        /// </summary>
        Trapezoid,
        /// <summary>
        /// 平行四边形
        /// </summary>
        Parallelogram,
        /// <summary>
        /// 五边形
        /// </summary>
        Pentagon,
        /// <summary>
        /// 六边形
        /// </summary>
        Hexagon
    }
}
