/*
 * Central table of resource locations and menu label text for the UI. It holds pack URIs for
 * images embedded under Common\Depends\Resources, split into a Controller group and a MainMenu
 * group, and file-system paths for three cursor files. Most menu entries pair a label constant
 * with an image constant, so callers can pick both by the same prefix. Nothing here loads a
 * resource; it only supplies strings that other code hands to image or cursor loaders.
 */
using System;

namespace GalvaTor.Common.Depends {
    /// <summary>
    /// This holds the resource paths and menu labels. The pack URIs point into this assembly's
    /// Common\Depends folder. Const strings are
    /// copied into every assembly that uses them at compile time, so a changed value needs those
    /// assemblies rebuilt.
    /// </summary>
    public class DependsDefine {
        /// <summary>
        /// Base pack URI for the folder, with a trailing backslash so a file name can be appended;
        /// the full paths below spell out the same prefix literally, so changing this value does
        /// not move them.
        /// </summary>
        public const string Depends_Res_Path = "pack://application:,,,/GalvaTor;component\\Common\\Depends\\";
        /// <summary>
        /// Read once when the class is first used. As a plain static field it can be reassigned,
        /// but the cursor paths below were already built from the earlier value and keep it.
        /// </summary>
        public static string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Unlike the pack URIs, the cursor paths point at loose files in a Depends folder next to
        /// the executable, so those .cur files must exist on disk. They are concatenated at type
        /// initialization, which works because BaseDir is declared above them and static
        /// initializers run in textual order.
        /// </summary>
        public static string BrushCurPath = BaseDir + @"Depends\brush-64.cur"; //钢笔样式
        public static string RubberCurPath = BaseDir + @"Depends\rubber-64.cur"; //橡皮样式
        public static string RubObjectCurPath = BaseDir + @"Depends\rub-object-64.cur"; //橡皮擦样式

        /// <summary>
        ///菜单条图片路劲
        /// </summary>
        public const string ClosePath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\close.png";

        /// <summary>
        /// Controller group: the 1 and 2 suffixes name two distinct image files for one control,
        /// such as desktop.png and Whiteb.png; the code that reads them decides which one is shown
        /// when.
        /// </summary>
        public const string DeskImagePath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\desktop.png";
        public const string DeskImagePath2 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\Whiteb.png";
        /// <summary>
        /// Different from ClosePath1 above: the file name is the same, but this one is in the
        /// Controller subfolder, so the two constants load different images.
        /// </summary>
        public const string CloseImagePath2 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\close.png";
        public const string MoreName = "更多";
        public const string MouseImagePath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\mouse.png";
        public const string MoreImagePath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\more.png";
        public const string MoreImagePath2 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\more-2.png";

        /// <summary>
        /// The file names do not follow the constant names one to one; for example, ExpanImagePath2
        /// is down-2.png and CollapseImagePath2 is down.png. Look up the constant rather than
        /// inferring from the file.
        /// </summary>
        public const string CollapseImagePath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\up.png";
        public const string ExpanImagePath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\open.png";
        public const string CollapseImagePath2 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\down.png";
        public const string ExpanImagePath2 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\Controller\down-2.png";
        /// <summary>
        ///菜单条图片路劲
        /// </summary>
        public const string Bg_Left_ImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\bg-l.png";

        /// <summary>
        /// Menu bar background, split into left, center and right image slices.
        /// </summary>
        public const string Bg_Center_ImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\bg-center.png";
        public const string Bg_Right_ImgPath1 = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\bg-r.png";

        /// <summary>
        /// The page actions switch, delete, copy and new have image paths only, with no label
        /// constant beside them.
        /// </summary>
        public const string SwitchImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\m-switch.png";
        public const string DeletePagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\delete.png";
        public const string CopyPagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\copy.png";
        public const string NewPagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\n-build.png";

        /// <summary>
        /// From here on, each entry is a label followed by its image path, so a menu button can
        /// take both by the shared prefix.
        /// </summary>
        public const string AddPageName = "添页";
        public const string AddPageImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\add.png";

        public const string MenuName = "菜单";
        public const string MenuImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\menu.png";

        public const string PrePageName = "上页";
        public const string PrePageImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\p-page.png";

        public const string NextPageName = "下页";
        public const string NextPageImgPath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\n-page.png";


        public const string ZoomUndoName = "复原";
        public const string ZoomUndoImagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\restore.png";

        public const string FileName = "文件";
        public const string FileImagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\file.png";

        public const string SettingName = "设置";
        public const string SettingImagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\set-up.png";

        public const string HelpName = "帮助";
        public const string HelpImagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\help.png";

        public const string ExitName = "退出";
        public const string ExitImagePath = @"pack://application:,,,/GalvaTor;component\Common\Depends\Resources\MainMenu\sign-out.png";
    }
}
