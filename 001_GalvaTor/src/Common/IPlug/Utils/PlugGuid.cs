namespace GalvaTor.Common.IPlug.Utils
{
    /// <summary>
    /// Fixed string identifiers for canvas menus, pen types, basic shapes and media controls. Each
    /// is a const, so its value is compiled into every assembly that references it. Changing a
    /// value only takes effect in assemblies rebuilt against this class. Older plugin builds keep
    /// the old text. Treat the values as opaque strings and keep each one distinct from the others.
    /// </summary>
    public class PlugGuid
    {
        #region Canvas界面菜单
        /// <summary>
        /// 标准模式 
        /// </summary>
        public const string StandardPage = "FA1D572B-6A10-49C3-89EA-A0B950B7418E";
        /// <summary>
        /// 选择
        /// </summary>
        public const string SelectorMenu = "147DD369-00CE-4AE1-9277-3C24FE9F7D59";
        /// <summary>
        /// 橡皮
        /// </summary>
        public const string EraserMenu = "A392D51A-802D-41F8-98A4-0672B95DA905";
        /// <summary>
        /// 清屏
        /// </summary>
        public const string ClearScreenMenu = "23D07197-A264-4C26-BA90-807308F8F2A7";
        /// <summary>
        /// 画笔
        /// </summary>
        public const string PenMenu = "2032F3EA-F1D4-4F8D-AA17-78D3DD0FAD62";
        /// <summary>
        /// 图形
        /// </summary>
        public const string ShapeMenu = "96BA2412-2D3D-4C1B-99AD-43E790DF62C3";
        /// <summary>
        /// 撤销
        /// </summary>
        public const string UndoMenu = "A538F8F1-9903-4B40-9C20-DFECC91C12F1";
        /// <summary>
        /// 重做
        /// </summary>
        public const string RedoMenu = "2AA7CF4D-B4FD-4367-829C-424D3D0E7496";
        /// <summary>
        /// 时钟
        /// </summary>
        public const string ClockMenu = "D2C6BCEE-587B-431D-9B62-6DA463053DF2";
        /// <summary>
        /// 月历
        /// </summary>
        public const string CalendarMenu = "0519C286-2D36-4C73-A99D-CB99A9C22F7B";
        /// <summary>
        /// 聚光灯
        /// </summary>
        public const string SpotlightMenu = "49732FD8-A194-46C2-9565-1034FC74F658";
        /// <summary>
        /// 计时器
        /// </summary>
        public const string TimerMenu = "0E4C83A6-D65E-4143-BFE1-0C7571E7BCF2";
        /// <summary>
        /// 放大镜
        /// </summary>
        public const string MagnifierMenu = "B07E3EC0-EBD6-43DB-93E4-E48582351FC5";
        /// <summary>
        /// 幕帘
        /// </summary> 
        public const string CurtainMenu = "D378525D-C59F-476E-94A0-12ACFEA75F5F";
        /// <summary>
        /// 迷你黑板
        /// </summary>
        public const string MiniBoardMenu = "DFBAC44C-6DDD-4021-879F-A6256816951F";
        /// <summary>
        /// 截图
        /// </summary>
        public const string ScreenCaptureMenu = "0E4C83A6-D65E-4143-BFE1-0C7571E7B666";
        /// <summary>
        /// 录课
        /// </summary>
        public const string RecordCourseMenu = "7E8813DD-ACEF-473A-B63B-4FAB43EBEA50";
        /// <summary>
        /// 资源库
        /// </summary>
        public const string ResourceLibraryMenu = "147DD369-00CE-4AE1-9277-3C24FE9F7SFE";
        /// <summary>
        /// 电子书
        /// </summary>
        public const string EbookMenu = "B174C866-DC34-4CD4-B8CE-1A2B62861465";
        /// <summary>
        /// 搜索引擎
        /// </summary>
        public const string SeacherBrowserMenu = "AE18EE21-778D-44CD-AFEA-9D0BC1AC2BCC";
        /// <summary>
        /// 背景设置
        /// </summary>
        public const string BGSettingMenu = "C1BF2CD4-62FF-4BC8-81F4-5C9361275E27";
        #region 画笔类型
        /// <summary>
        /// 标准画笔
        /// </summary>
        public const string StandradInk = "268E3C03-1108-4D67-A64D-C1FD4C94E2B1";
        /// <summary>
        /// 荧光笔
        /// </summary>
        public const string HighlighterInk = "2C21D448-5372-4FA6-92D9-EBF0D642B31D";
        /// <summary>
        /// 实心笔
        /// </summary>
        public const string ShapeBrushInk = "C82F0B1F-B96B-4A7E-A2A1-339FE58246A7";

        /// <summary>
        /// 毛笔
        /// </summary>
        public const string InkBrushInk = "5126C4EC-84B2-4BA4-9B36-CEAE7B1F9974";
        /// <summary>
        /// 激光笔
        /// </summary>
        public const string LaserInk = "A5099B51-639A-4805-B997-39DACE3703D4";

        /// <summary>
        /// 曲线截取笔
        /// </summary>
        public const string ImageCurveInk = "B5D66FCA-B2D0-414C-8BBF-9456940DC73C";
        /// <summary>
        /// 脉络笔 
        /// </summary>
        public const string VeinInk = "DE54FB0C-ED47-47E2-AF38-4E51632496C6";
        /// <summary>
        /// 几何图形
        /// </summary>
        public const string SmartShapeInk = "E168DFB9-9D13-419B-9375-C57E1F150680";

        #region 基本图形
        /// <summary>
        /// 圆
        /// </summary>
        public const string CircleInk = "3E99B55E-DEF1-40AD-9334-321BA83BE9E0";
        /// <summary>
        /// 椭圆
        /// </summary>
        public const string EllipseInk = "027072CF-7F77-4BED-9D02-D9AEC4D39E60";
        /// <summary>
        /// 虚直线
        /// </summary>
        public const string ImaginaryLineInk = "67C257C9-31A8-42C2-8493-8EDF20210075";
        /// <summary>
        /// 直线段
        /// </summary>
        public const string LineInk = "809D3CB6-1B86-4DD6-BD48-C01FC47AF5AB";
        /// <summary>
        /// 矩形
        /// </summary>
        public const string RectangleInk = "85845631-630E-4B1D-B07F-FSDFSSD6E0E933";
        /// <summary>
        /// 梯形
        /// </summary>
        public const string TrapezoidInk = "4FEF8D63-E91B-4DF5-8064-3AA47B8EE058";
        /// <summary>
        /// 平行四边形
        /// </summary>
        public const string ParallelogramInk = "D51A3E74-E009-41E0-9E5E-5FD7456E4417";
        /// <summary>
        /// 直角三角形
        /// </summary>
        public const string RightTriangleInk = "54D7E441-92C4-4C58-924D-3B66EAB39DFE";
        /// <summary>
        /// 等腰三角形
        /// </summary>
        public const string IsoscelesTriangleInk = "653AF81A-C973-49CF-BFD8-D52BC281E5D5";
        /// <summary>
        /// 箭头
        /// </summary>
        public const string ArrowHeadInk = "653AF81A-C973-49CF-BFD8-D5SDFEE281E5D5";
        /// <summary>
        /// 曲折线
        /// </summary>
        public const string WavyLineInk = "653AF81A-C973-49CF-BFD8-D5SDFEE2ERFGGSS5D5";
        /// <summary>
        /// 正五边形
        /// </summary>
        public const string RegularPentagonInk = "A08CFEE8-D225-4359-8CC0-6F831C04C13C";
        /// <summary>
        /// 菱形
        /// </summary>
        public const string RhombusInk = "59990176-27D5-4E82-86F4-86F0975CB426";
        /// <summary>
        /// 正六边形 
        /// </summary>
        public const string RegularHexagonInk = "3F4C16E3-1006-43B5-A412-3D898BEFAB58";
        /// <summary>
        /// 五角星
        /// </summary>
        public const string PentagramInk = "5302C5B6-2FA9-4123-880F-BFD9F42DE6CB";
        #endregion
        /// <summary>
        /// 数轴
        /// </summary>
        public const string MattsInk = "1A3E2762-232D-4A28-BD57-907946E73251";
        /// <summary>
        /// 英语线
        /// </summary>
        public const string EnglishLinesInk = "D12EB416-8312-4BE1-8905-BBCFFAF0DC5B";


        #endregion
        #endregion

        #region Control类型

        /// <summary>
        /// 视频播放器
        /// </summary>
        public const string VideoPlayerControl = "21F7D1EF-3491-4567-BDE5-9D2AED99097C";

        /// <summary>
        /// 音频播放器
        /// </summary>
        public const string AudioPlayerControl = "F29C9112-57C1-4679-B539-B55091B064AB";

        /// <summary>
        /// 图片编辑器
        /// </summary>
        public const string ImageEditorControl = "0D62E6A2-5254-4872-90A7-C832A47E1AFF";

        /// <summary>
        /// 电子书浏览器
        /// </summary>
        public const string EbookControl = "0D62E6A2-5254-4872-90A7-C832A47BBAFF";

        /// <summary>
        /// 文本编辑器
        /// </summary>
        public const string TextEditorControl = "0D62E6A2-5254-4872-90A7-C832A47BCCFF";

        #endregion
    }
}
