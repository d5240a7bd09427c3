/*
 * Holds the image URIs for the adorner handles and the icons and tooltip texts for the action
 * buttons. Every path is a WPF pack URI into the GalvaTor assembly's resources, so the images must
 * be built as resources there. Because the members are const, their values are copied into each
 * caller at compile time, and a change only takes effect once those callers are rebuilt.
 */
using System.Windows;

namespace GalvaTor.Common.PagePlug.Utils
{
    public class Define
    {
        #region Adorner

        /// <summary>
        /// All paths point into the GalvaTor assembly's Common/PagePlug/Image folder, so renaming
        /// or moving an image there also needs an update here.
        /// </summary>
        public const string RotatePath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\rotate.png";
        /// <summary>
        /// Corner images; the four _Center images below cover the edge midpoints.
        /// </summary>
        public const string TopLeftPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\top-l.png";
        public const string BottomLeftPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\bot-l.png";
        public const string BottomRightPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\bot-r.png";
        public const string TopRightPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\top-r.png";
        public const string Left_CenterPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\left-circle.png";
        public const string Top_CenterPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\top-circle.png";
        public const string Right_CenterPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\right-circle.png";
        public const string Bottom_CenterPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\bot-circle.png";

        /// <summary>
        /// Same URI as Top_CenterPath, so both names load one image.
        /// </summary>
        public const string TopCenterPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\top-circle.png";

        #endregion


        #region 其他

        /// <summary>
        /// Each Tips text pairs with the Path constants that share its prefix, for example CopyTips
        /// with CopyPath and CopyPath2.
        /// </summary>
        public const string CopyTips = "克隆";
        /// <summary>
        /// Actions with a second, numbered image have two looks; the code that uses these constants
        /// chooses which one is shown.
        /// </summary>
        public const string CopyPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\clone.png";
        public const string CopyPath2 = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\clone-2.png";

        public const string AddTips = "收藏";
        public const string AddPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\collection.png";
        public const string AddPath2 = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\collection-2.png";

        public const string DeleteTips = "关闭";
        public const string DeletePath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\close.png";

        public const string LockTips = "锁定";
        public const string LockPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\locking.png";

        public const string UnlockTips = "解锁";
        public const string UnlockPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\unlock.png";

        public const string LayerTips = "图层";
        public const string LayerPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\layer.png";
        public const string LayerPath2 = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\layer-2.png";

        public const string MinimizeTips = "最小化";
        public const string MinimizePath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\min.png";

        public const string DragTips = "移动";
        public const string DragPath = "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\move.png";

        #endregion
    }
}
