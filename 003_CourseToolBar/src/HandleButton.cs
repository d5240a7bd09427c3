/*
 * Keeps the classroom toolbar's buttons in one dictionary keyed by button name, where each button
 * belongs to the main bar or the more-tools panel and has a sort position. Initialize builds the
 * default set, ApplyToUI sorts it and hands it to the tools window, and clicks are passed to the
 * handle center as commands named after the button. In edit mode, drag-and-drop or a click-to-move
 * swaps the contents of two cells and pads the groups with placeholder cells, and UpdateButtonList
 * then reads the rearranged layout back from the window. Layouts are stored as JSON in a
 * per-teacher local file and on a server through two SendManager instances, and the Version number
 * decides whether an incoming layout replaces the current one. Initialize, directly or through
 * ApplyInitUI, must run before any member that reads the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using GalvaTor;
using CourseCommon.Utils;
using CourseToolBar.TBControl;
using CourseToolBar.Utils;
using Form = System.Windows.Forms;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CourseCommon;
using System.Drawing.Imaging;
using System.IO;

namespace CourseToolBar
{
    /// <summary>
    /// The string constants are also the dictionary keys, the Name values of the buttons and the
    /// command names passed to HandleCenter.HandleCmd, and saved layouts store them as the name
    /// field, so changing one changes which command a click sends and which saved entries still
    /// match a button.
    /// </summary>
    public class HandleButton
    {
        /// <summary>
        /// 关闭按钮
        /// </summary>
        public const string CmdClose = "close";

        /// <summary>
        /// 画笔按钮
        /// </summary>
        public const string CmdDesktopPaint = "desktoppaint";

        /// <summary>
        /// 截图按钮
        /// </summary>
        public const string CmdScreenshot = "screentshot";

        /// <summary>
        /// 班级学生按钮
        /// </summary>
        public const string CmdPraise = "praise";

        /// <summary>
        /// 抢答按钮
        /// </summary>
        public const string CmdAnswer = "answer";

        /// <summary>
        /// 随机抽取按钮
        /// </summary>
        public const string CmdRandomExtract = "randomextract";

        /// <summary>
        /// 屏幕广播按钮
        /// </summary>
        public const string CmdScreenSync = "screensync";

        /// <summary>
        /// 视图切换按钮
        /// </summary>
        public const string CmdWindowSwitch = "windowswitch";

        /// <summary>
        /// 首页列表按钮
        /// </summary>
        public const string CmdHomepage = "homepage";

        /// <summary>
        /// 结束上课按钮
        /// </summary>
        public const string CmdFinishClass = "finishclass";

        /// <summary>
        /// 更多工具按钮
        /// </summary>
        public const string CmdMoreTools = "moretools";

        /// <summary>
        /// 录课按钮
        /// </summary>
        public const string CmdRecordCourse = "recordCourse";

        /// <summary>
        /// 学生讲
        /// </summary>
        public const string CmdStudentExplain = "studentExplain";

        /// <summary>
        /// 下拉按钮
        /// </summary>
        public const string CmdPulldown = "pulldown";

        /// <summary>
        /// 幕布按钮
        /// </summary>
        public const string CmdCurtain = "curtain";

        /// <summary>
        /// 聚光灯按钮
        /// </summary>
        public const string CmdSpotlight = "spotlight";

        /// <summary>
        /// 课堂统计按钮
        /// </summary>
        public const string CmdCourseCount = "coursecount";

        /// <summary>
        /// 远程按钮
        /// </summary>
        public const string CmdRemote = "remote";//移动端下载

        /// <summary>
        /// 黑板按钮
        /// </summary>
        public const string CmdBlackboard = "blackboard";

        /// <summary>
        /// 工具左置按钮
        /// </summary>
        public const string CmdSide = "side";

        /// <summary>
        /// 作业按钮
        /// </summary>
        public const string CmdHomework = "homework";

        /// <summary>
        /// 锁屏
        /// </summary>
        public const string CmdLockscreen = "lockscreen";

        /// <summary>
        /// 解锁
        /// </summary>
        public const string CmdUnlockScreen = "unlockscreen";

        /// <summary>
        /// 小组对抗
        /// </summary>
        public const string CmdGroupCompetition = "groupcompetition";

        /// <summary>
        /// 发送白板
        /// </summary>
        public const string CmdSendWhiteBoard = "sendwhiteboard";

        /// <summary>
        /// 投票
        /// </summary>
        public const string CmdVote = "vote";

        /// <summary>
        /// 计时器
        /// </summary>
        public const string CmdTimer = "timer";

        /// <summary>
        /// 作业讲评
        /// </summary>
        public const string CmdHomeworkComment = "homeworkcomment";

        /// <summary>
        /// 保存讲评
        /// </summary>
        public const string CmdSaveComment = "homeworkcomment";

        /// <summary>
        /// 课堂设置
        /// </summary>
        public const string CmdCourseSetting = "coursesetting";

        /// <summary>
        /// 关闭学生平板
        /// </summary>
        public const string CmdTurnOffStudentPad = "turnoffstudentpad";

        /// <summary>
        /// 直播
        /// </summary>
        public const string CmdLive = "live";

        /// <summary>
        /// 实时语音转写
        /// </summary>
        public const string CmdSpeechTranscriber = "speechTranscriber";

        /// <summary>
        /// 空白格子
        /// </summary>
        public const string CmdEmpty = "empty";

        /// <summary>
        /// 主栏分组
        /// </summary>
        public const string CategoryMain = "main";

        /// <summary>
        /// 更多工具分组
        /// </summary>
        public const string CategoryMoreTools = "moretools"; //更多工具组

        /// <summary>
        /// 拖拽内容格式
        /// </summary>
        public const string DragFormat = "DragFormat";

        /// <summary>
        /// 限制结束上课最大排序
        /// </summary>
        public const int MaxLimitSort = 9999;

        /// <summary>
        /// Maps button name to button; it is null until Initialize and is replaced as a whole by
        /// SortButtons and UpdateButtonList, so never keep a reference to an earlier instance.
        /// SortButtons rebuilds it in sorted insertion order, and ApplyToUI passes it to the window
        /// in that order.
        /// </summary>
        private Dictionary<string, TBImageButton> _tbButtonList;

        private readonly ILog _debugLogger; // INFO WARN DEBUG ALL ERROR FATAL OFF
        private ILog _errorLogger; // INFO WARN DEBUG ALL ERROR FATAL OFF
        /// <summary>
        /// Guards Initialize so the default set is built only once; later ApplyInitUI calls used as
        /// fallbacks only re-sort and redisplay the current list rather than restoring the
        /// defaults.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Receives the command name of each clicked tool button.
        /// </summary>
        private readonly HandleCenter _handleCenter;
        /// <summary>
        /// Owns the displayed cells: it supplies the first empty more-tools cell, returns the
        /// on-screen button list after rearranging, displays the dictionary and shows or hides the
        /// edit toggle.
        /// </summary>
        private readonly IToolsWindow _toolsWindow;
        public SendManager SaveToolBarDataManager;
        public SendManager PullServerDataManager;
        /// <summary>
        /// Cursor built from the dragged button's image when a drag starts and shown by
        /// tb_GiveFeedback for the length of that drag.
        /// </summary>
        private Cursor _holoCursor;

        /// <summary>
        /// Snapshot sent by the last ClickSave; the success handler writes exactly this object to
        /// disk and adopts its version, so it is cleared when a save starts and again after a
        /// successful one.
        /// </summary>
        private ToolbarData _saveToolbarData;
        /// <summary>
        /// Only stores dependencies and wires up the two server managers; the button dictionary is
        /// not created here, so Initialize or ApplyInitUI must run before any call that reads it.
        /// </summary>
        public HandleButton(ILog debugLogger, ILog errorLogger, HandleCenter handleCenter, IToolsWindow toolsWindow)
        {
            this._debugLogger = debugLogger;
            this._errorLogger = errorLogger;
            this._initialized = false;
            this._handleCenter = handleCenter;
            this._toolsWindow = toolsWindow;
            // Sends a layout to the insert endpoint; Invalid reports a failed request and Successd
            // delivers the reply, and both handlers show the edit toggle again after ClickSave hid
            // it.
            SaveToolBarDataManager = new SendManager()
            {
                Source = 4,
                ServerTarget = 1,
                API = "/api/?q=json/ebag/mutualTool/barToolInsert"
            };
            SaveToolBarDataManager.Invalid += SaveToolBarDataManager_Invalid;
            SaveToolBarDataManager.Successd += SaveToolBarDataManager_Successd;
            // Asks the list endpoint for this teacher's stored layout; a successful reply goes on
            // to LoadFromAction.
            PullServerDataManager = new SendManager()
            {
                Source = 4,
                ServerTarget = 1,
                API = "/api/?q=json/ebag/mutualTool/barToolList"
            };
            PullServerDataManager.Invalid += PullServerDataManager_Invalid;
            PullServerDataManager.Successd += PullServerDataManager_Successd;
        }

        /// <summary>
        /// sort starts at 1 and is pre-incremented, so the main tools get 2 through 9 (paint 2 …
        /// homepage 9) and the more-tools ones continue from 10 to 28. Finish-class and more-tools
        /// are pinned at 9998 and 9999 and marked DisAllowDrop, so after sorting they always close
        /// the main bar and no drag or swap can move them.
        /// </summary>
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            
            int sort = 1;//设置按钮的默认值
            // Starting at 0 lets any stored or server layout with version 1 or higher pass the
            // strictly-greater check in Load.
            Version = 0;

            // Every key equals its button's Name, and the "moretools" literal equals both
            // CmdMoreTools and CategoryMoreTools. Load and the state setters find buttons by key,
            // and Load and FixButtonListSort recognise the more-tools button by that name.
            _tbButtonList = new Dictionary<string, TBImageButton>() {
                { CmdDesktopPaint, new TBImageButton
                    {Name = CmdDesktopPaint,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_desktoppaint.png")),
                        Text = "画笔",Width = 60,Height = 66,Sort = ++sort, Category = CategoryMain} },               

                { CmdScreenshot,new TBImageButton{Name = CmdScreenshot,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_Screenshot.png")),
                    Text = "截图发送",Width = 60,Height = 66,Sort = ++sort, Category = CategoryMain}},

                { CmdPraise,new TBImageButton{Name = CmdPraise,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_students.png")),
                    Text = "班级学生",Width = 60,Height = 66,Sort = ++sort, Category = CategoryMain}},

                { CmdAnswer,new TBImageButton{Name = CmdAnswer,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_Answer.png")),
                    Text = "抢答",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMain}},

                { CmdRandomExtract,new TBImageButton{Name = CmdRandomExtract,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_RandomExtract.png")),
                    Text = "随机抽取",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMain}},

                { CmdScreenSync,new TBImageButton{Name = CmdScreenSync,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_startScreenSync.png")),
                    Text = "屏幕广播",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMain}},

                { CmdWindowSwitch,new TBImageButton{Name = CmdWindowSwitch,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_WindowSwitch.png")),
                    Text = "窗口切换",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMain}},

                { CmdHomepage,new TBImageButton{Name = CmdHomepage,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_Homepage.png")),
                    Text = "首页列表",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMain}},

               { CmdFinishClass,new TBImageButton{Name = CmdFinishClass,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_FinishClass.png")),
                   Text = "结束上课",Width = 60,Height = 66,Sort = MaxLimitSort - 1,Category = CategoryMain,DisAllowDrop = true}},

                { "moretools",new TBImageButton{Name = CategoryMoreTools,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_MoreTools.png")),
                    Text = "更多工具",Width = 60,Height = 66,Sort = MaxLimitSort,Category = CategoryMain,DisAllowDrop = true}}, //更多工具按钮显示在主栏上

                { CmdRecordCourse,new TBImageButton{Name = CmdRecordCourse,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_record_course.png")),
                    Text = "录课",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdStudentExplain,new TBImageButton{Name = CmdStudentExplain,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_student_explain.png")),
                    Text = "学生讲",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdPulldown,new TBImageButton{Name = CmdPulldown,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_pulldown.png")),
                    Text = "屏幕下拉",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdCurtain,new TBImageButton{Name = CmdCurtain,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_curtain.png")),
                    Text = "幕布",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdSpotlight,new TBImageButton{Name = CmdSpotlight,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_spotlight.png")),
                    Text = "聚光灯",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdCourseCount,new TBImageButton{Name = CmdCourseCount,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_CourseCount.png")),
                    Text = "课堂统计",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdRemote,new TBImageButton{Name = CmdRemote,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_remote.png")),
                    Text = "移动端下载",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdBlackboard,new TBImageButton{Name = CmdBlackboard,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_blackboard.png")),
                    Text = "黑板",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdSide,new TBImageButton{Name = CmdSide,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_side_left.png")),
                    Text = "工具左置",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdLockscreen,new TBImageButton{Name = CmdLockscreen,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_lockscreen.png")),
                    Text = "锁屏",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdUnlockScreen,new TBImageButton{Name = CmdUnlockScreen,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_unlockscreen.png")),
                    Text = "解锁",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdGroupCompetition,new TBImageButton{Name = CmdGroupCompetition,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_GroupCompetition.png")),
                    Text = "小组对抗",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdSendWhiteBoard,new TBImageButton{Name = CmdSendWhiteBoard,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_sendWhiteBoard.png")),
                    Text = "发送白板",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdVote,new TBImageButton{Name = CmdVote,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_vote.png")),
                    Text = "投票",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdTimer,new TBImageButton{Name = CmdTimer,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_timer.png")),
                    Text = "计时器",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdHomeworkComment,new TBImageButton{Name = CmdHomeworkComment,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_comment.png")),
                    Text = "作业讲评",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdCourseSetting,new TBImageButton{Name = CmdCourseSetting,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_setting.png")),
                    Text = "课堂设置",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdLive,new TBImageButton{Name = CmdLive,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_live_off.png")),
                    Text = "直播",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},

                { CmdSpeechTranscriber,new TBImageButton{Name = CmdSpeechTranscriber,MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_startSpeechTrans.png")),
                    Text = "开启字幕",Width = 60,Height = 66,Sort = ++sort,Category = CategoryMoreTools}},
            };
            //添加事件处理函数
            foreach (var btn in _tbButtonList)
            {
                // Click and change-category handlers are attached once per button here; mouse-down
                // and drop handlers are attached only while edit mode is on, in ChangeAllowDrop.
                btn.Value.ClickEvent += tb_ClickEvent;
                btn.Value.ClickChangeCategory+= tb_ClickChangeCategory;
            }
            // Moves the pinned 9998/9999 entries to the end of the enumeration order before the
            // first display.
            SortButtons();
            _initialized = true;
        }

        /// <summary>
        /// Moves the clicked button into the first empty more-tools cell by swapping it with that
        /// placeholder. It does nothing when the window reports no empty cell, and SwapButton
        /// refuses the two pinned buttons.
        /// </summary>
        private void tb_ClickChangeCategory(object sender,EventArgs e)
        {
            var tb = (TBImageButton)sender;
            if (tb == null)
            {
                return;
            }

            //快捷方式转到更多工具分组
            var toItem = _toolsWindow.GetFirstEmptyButton(CategoryMoreTools);
            if (toItem == null)
            {
                return;
            }
            this.SwapButton(tb, toItem, false);
        }

        /// <summary>
        /// Placeholders cannot be dragged. The move handler is attached on each press and detached
        /// by tb_PreviewMouseMove once its drag is over, so a drag starts on the first mouse move
        /// after a press.
        /// </summary>
        private void tb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var tb = (TBImageButton)sender;
            if (tb == null || tb.IsSpaceItem)
                return;
            tb.PreviewMouseMove += tb_PreviewMouseMove;//预览鼠标移动
        }

        /// <summary>
        /// Starts a WPF drag whose data is the button itself under DragFormat. DoDragDrop blocks
        /// until the drop or cancel, so the unsubscriptions after it run only once the drag has
        /// finished.
        /// </summary>
        private void tb_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var tb = (TBImageButton) sender;
            if (tb == null)
            {
                return;
            }
            _holoCursor= UtilTools.CreateCursor(tb.m_Image);
            tb.GiveFeedback += tb_GiveFeedback;//拖动是保留原图显示
            var data = new DataObject(DragFormat, tb);//创建拖动内容
            DragDrop.DoDragDrop(tb, data, DragDropEffects.Copy);//初始化拖动
            tb.PreviewMouseMove -= tb_PreviewMouseMove;
            tb.GiveFeedback -= tb_GiveFeedback;//拖动后移除保留原图显示
           
        }


        /// <summary>
        /// Shows the image cursor from tb_PreviewMouseMove during the drag; turning default cursors
        /// off and marking the event handled keeps WPF from putting its own drag cursor back.
        /// </summary>
        private void tb_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (!(sender is TBImageButton)) return;
            Mouse.SetCursor(_holoCursor);
            e.UseDefaultCursors = false;
            e.Handled = true;
        }


        /// <summary>
        /// Reloads the layout from the window with placeholders, renumbers it, then scans the
        /// more-tools group for the highest sort and the number of placeholders left.
        /// </summary>
        private void AfterDrop()
        {

            int c = 0, mt_sort = 0, emptyCount = 0;
            UpdateButtonList(true);
            foreach (var tb in _tbButtonList)
            {
                if (!CategoryMoreTools.Equals(tb.Value.Category)) continue;
                c++; //更多工具统计
                if (mt_sort < tb.Value.Sort) mt_sort = tb.Value.Sort; //更多工具默认排序
                if (tb.Value.IsSpaceItem) emptyCount++; //拖动过程中形成的空白按钮
            }
            //个数已满,且无空白按钮
            if (emptyCount == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    var eButton = CreateEmptyButton(CategoryMoreTools, ++mt_sort);
                    _tbButtonList.Add(eButton.Name, eButton);
                }

                ApplyToUI();
            }
        }

        /// <summary>
        /// Swaps content (name, image, text, placeholder flag) between two existing cells rather
        /// than moving the controls. Each cell keeps its Sort and Category, so a tool dropped into
        /// a more-tools cell joins that group. Same-name pairs and pinned cells are ignored.
        /// </summary>
        private void SwapButton(TBImageButton src,TBImageButton target,bool isDrop)
        {
            if (src == null || target == null||src.Name.Equals(target.Name)||src.DisAllowDrop||target.DisAllowDrop)
            {
                return;
            }
            // The src values are copied first because src is overwritten before target receives
            // them.
            var n_name = src.Name;
            var n_image = src.MyImage;
            var n_text = src.Text;
            var n_space = src.IsSpaceItem;

            src.Name = target.Name;
            src.MyImage = target.MyImage;
            src.Text = target.Text;
            src.IsSpaceItem = target.IsSpaceItem;
            target.Name = n_name;
            target.MyImage = n_image;
            target.Text = n_text;
            target.IsSpaceItem = n_space;
            //控制是否接受拖放
            src.UpdateAllowDropView();
            // Both cells refresh their drop appearance, because either one may have changed
            // between a placeholder and a real tool.
            target.UpdateAllowDropView();

            // Runs after every swap, whether it came from a drop or from click-to-move.
            AfterDrop();

        }

        /// <summary>
        /// The source is the button that tb_PreviewMouseMove put in the DataObject; the as-casts
        /// give null for any other data, and SwapButton then ignores the drop.
        /// </summary>
        private void tb_Drop(object sender, DragEventArgs e)//按钮拖放
        {
            var s = e.Data.GetData(DragFormat) as TBImageButton;//获取拖放的实例
            var t = sender as TBImageButton;//目标按钮
            SwapButton(s,t,true);
        }

        /// <summary>
        /// Clicks do nothing in edit mode or on placeholders. Otherwise the cell's current Name is
        /// sent, so after a swap a cell sends the command of the tool it now shows.
        /// </summary>
        private void tb_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TBImageButton;
            if (tb == null || AllowDrop || tb.IsSpaceItem)
                return;
            _debugLogger.Debug("HandleButton,Click:"+tb.Name);
            _handleCenter.HandleCmd(tb.Name, this);

        }
       
        /// <summary>
        /// 获取TeacherID
        /// </summary>
        public string TeacherId
        {
            get
            {
                // Reads config\toolbar_config.xml under the application base directory on every
                // access. It returns an empty string when deserialization throws or yields null,
                // and Save, ClickSave and PullServerData treat an empty id as a reason to stop.
                try
                {
                    var config = XmlHelper.DeserializeFromFile<ToolBarConfig>(AppDomain.CurrentDomain.BaseDirectory+@"config\toolbar_config.xml");
                    if (config == null)
                    {
                        return String.Empty;
                    }
                    return config.TeacherID;
                }
                catch(Exception)
                {
                    _debugLogger.Debug("HandleButton:get TeacherID error");
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Version of the layout currently applied. Load sets it when it adopts newer data, a
        /// successful cloud save sets it, and Load ignores any incoming version not strictly
        /// greater.
        /// </summary>
        public int Version { get; set; }//服务器返回的版本号
        /// <summary>
        /// 状态值，是否允许拖动
        /// </summary>
        public bool AllowDrop { get; set; }

        /// <summary>
        /// 修改是否允许拖动
        /// </summary>
        /// <param name="allowDrop"></param>
        public void ChangeAllowDrop(bool allowDrop)
        {
            // These track how many non-pinned buttons each group has and its highest sort; they
            // are collected only when edit mode is being turned on.
            int mt_count = 0, mt_sort = 0, main_sort = 0, main_count = 0;
            //添加事件以及设置状态,同时统计个数
            foreach (var tb in _tbButtonList)
            {
                //加载结束下课按钮和更多工具按钮外的其他按钮
                if (tb.Value.DisAllowDrop)
                {
                    // Pinned buttons get no drag handlers and are left out of the counts, so the
                    // default main bar counts 8 rather than 10.
                    continue;
                }
                // Handlers are added on true and removed on false, so calls are expected to
                // alternate, which SwitchAllowDrop ensures.
                if (allowDrop)
                {
                    tb.Value.MouseDown += tb_MouseDown;
                    tb.Value.Drop += tb_Drop;
                }
                else
                {
                    tb.Value.MouseDown -= tb_MouseDown;
                    tb.Value.Drop -= tb_Drop;
                }

                tb.Value.AllowDropEx = allowDrop;
                if (allowDrop)
                {
                    //主工具统计
                    if (CategoryMain.Equals(tb.Value.Category))
                    {
                        main_count++;
                        if (main_sort < tb.Value.Sort)
                            main_sort = tb.Value.Sort;
                    }
                    if (CategoryMoreTools.Equals(tb.Value.Category))
                    {
                        mt_count++;
                        if (mt_sort < tb.Value.Sort)
                            mt_sort = tb.Value.Sort;
                    }
                }
            }
            if (allowDrop)
            {
                //主栏补足8个按钮
                var main_left = 8 - main_count;
                // Pads the main bar to 8 movable cells. The defaults have 8, so none are added; if
                // two tools have been moved out, main_count is 6 and two placeholders follow the
                // highest main sort.
                if (main_left > 0)
                {
                    for (var i = 0; i < main_left; i++)
                    {
                        var mainEButton = CreateEmptyButton(CategoryMain, ++main_sort);
                        _tbButtonList.Add(mainEButton.Name, mainEButton);
                    }
                }
                //按钮数量补足每行4个为一组
                var mt_free = 4 - mt_count % 4;
               
                // mt_free is 4 minus the count mod 4, so it ranges from 1 to 4. The default 19
                // more-tools buttons give 19 % 4 = 3 and one placeholder with sort 29; a count of
                // 20 gives a whole empty row of 4.
                for (var i = 0; i < mt_free; i++)
                {
                    var moreEButton = CreateEmptyButton(CategoryMoreTools, ++mt_sort);
                    _tbButtonList.Add(moreEButton.Name, moreEButton);
                }
            }
            else
            {
                // Leaving edit mode removes every placeholder. Keys are gathered first because a
                // Dictionary cannot be changed while it is being enumerated.
                List<string> keys = new List<string>();
                foreach (var pair in _tbButtonList)
                {
                    if (pair.Value.IsSpaceItem)
                    {
                        keys.Add(pair.Key);
                    }
                }

                foreach (var key in keys)
                {
                    _tbButtonList.Remove(key);
                }
            }

            // The window is refreshed before AllowDrop takes the new value.
            ApplyToUI();
            AllowDrop = allowDrop;
        }

        /// <summary>
        /// 切换拖动状态
        /// </summary>
        public void SwitchAllowDrop()
        {
            ChangeAllowDrop(!AllowDrop);
        }

        public void SortButtons()
        {
            // Orders by Sort, with category and then key as tie-breakers, and rebuilds the
            // dictionary in that order so the enumeration follows display order.
            _tbButtonList = (from p in _tbButtonList orderby p.Value.Sort, p.Value.Category,p.Key select p)
                .ToDictionary(o => o.Key, o => o.Value);
        }

        /// <summary>
        /// Fallback for the load paths: it builds the defaults only if Initialize has not run yet,
        /// then redisplays whatever list is current.
        /// </summary>
        public void ApplyInitUI()
        {
            _debugLogger.Debug("HandleButton:ApplyInitData");
            Initialize();
            ApplyToUI();
        }

        public void ClickSave()
        {
            // Clearing the snapshot first means a reply to an earlier save arriving during this
            // call finds nothing to write.
            _saveToolbarData = null;
            if(String.IsNullOrEmpty(TeacherId))
            {
                _debugLogger.Debug("TeacherId is empty,cancel save");
                return;
            }
            // The snapshot carries Version + 1, so a successful save raises Version, and the
            // stored layout then outranks older copies in Load.
            _saveToolbarData = GetToolBarData();
            SaveToolBarDataManager.Start(_toolsWindow?.GetHandleCenter()?.MiniServerCommManager, _saveToolbarData);

            // The edit toggle stays hidden until one of the two save handlers shows it again; an
            // early return above leaves it as it was.
            _toolsWindow?.SetBtnSwitchDropVisible(Visibility.Hidden);
            _debugLogger.Debug("Start save toolbar data,guid:" + SaveToolBarDataManager.GUID);
        }

        /// <summary>
        /// On failure the local file and Version are left unchanged, so the layout on screen exists
        /// only in memory until a later save.
        /// </summary>
        private void SaveToolBarDataManager_Invalid(Object obj, string info)
        {
            _debugLogger.Debug("HandleButton:SaveToolBarDataManager_Invalid," + info);
          
            _toolsWindow?.GetHandleCenter()?.SendTrayInfo("工具条配置", "保存云端失败", 2);

            _toolsWindow?.SetBtnSwitchDropVisible(Visibility.Visible);
        }

        private void SaveToolBarDataManager_Successd(object sender, object obj)
        {
            _debugLogger.Debug("HandleButton:SaveToolBarDataManager_Successd");
            var act = obj as MSAction;
            // A reply counts as accepted only when result.status parses to 1 and a snapshot is
            // pending; any other reply only shows the edit toggle again, with no tray message.
            var result = act?.content?["result"]?["status"]?.ToObject<int>();
            if (_saveToolbarData != null && result != null && result.Value == 1)
            {
                //本地保存文件
                var directory =AppDomain.CurrentDomain.BaseDirectory+ $"user\\{_saveToolbarData.teacher_id}\\";
                // Writes user\<teacher_id>\toolbar and adopts the sent version, so loading the
                // same layout again later is skipped because its version is not greater.
                this.SerializerToFile(_saveToolbarData, directory, "toolbar");
                Version = _saveToolbarData.version;
                _saveToolbarData = null;

                _toolsWindow?.GetHandleCenter()?.SendTrayInfo("工具条配置", "保存云端成功", 1);
            }

            _toolsWindow?.SetBtnSwitchDropVisible(Visibility.Visible);
        }

        private ToolbarData GetToolBarData()
        {
            // The snapshot takes every entry in the dictionary, placeholders included when
            // present. Load skips placeholder entries because their generated names are not keys.
            var data = _tbButtonList.Values;
            var toolbar = new ToolbarData();
            var list = new List<ButtonData>();
            foreach (var d in data)
            {
                // Only name, text, sort and category are stored. Images and enabled state come
                // from the buttons built by Initialize, since Load copies only category and sort
                // onto existing buttons.
                list.Add(new ButtonData(){ name=d.Name,text=d.Text,sort=d.Sort ,category=d.Category});
            }
            toolbar.teacher_id = TeacherId;
            // Each server save carries the current version plus one. Load applies only versions strictly
            // greater than Version, so a layout saved from here is newer than the one on screen.
            toolbar.version = Version + 1;
            toolbar.data = list;
            return toolbar;
        }
        /// <summary>
        /// Writes the same local file as a successful cloud save but keeps the current Version
        /// instead of adding one, so the file records the version actually applied. Load calls it
        /// after adopting data.
        /// </summary>
        public void Save()
        {
            if (String.IsNullOrEmpty(TeacherId))
            {
                _debugLogger.Debug("TeacherID is empty,cancel save");
                return;
            }

            var toolbar = GetToolBarData();
            toolbar.version = Version;
            
            var directory = AppDomain.CurrentDomain.BaseDirectory + $"user\\{toolbar.teacher_id}\\";
            this.SerializerToFile<ToolbarData>(toolbar, directory, "toolbar");
        }

        /// <summary>
        /// Writes t as JSON to path + fullName, so path must end with a separator, as the callers'
        /// user\&lt;id&gt;\ does. FileMode.Create replaces any existing file, and
        /// UTF8Encoding(false) writes no byte-order mark. Exceptions are logged and swallowed, so
        /// the method returns normally either way.
        /// </summary>
        public void SerializerToFile<T>(T t, string path,string fullName)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string fileName = string.Format("{0}{1}",path,fullName);
                var s = JsonConvert.SerializeObject(t);
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(false)))
                    {
                        sw.Write(s);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch(Exception e)
            {
                _debugLogger.Debug("HandleButton:Serializer Error:"+e); 
            }
        }

        /// <summary>
        /// Applies layout JSON from the local file or a server recordset only when teacher_id and
        /// version are present, the version is greater than Version and data is not blank. For
        /// example, with Version at 3 an incoming 4 is applied and an incoming 3 is ignored without
        /// a log entry.
        /// </summary>
        public void Load(string json)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(json))
                {
                    return;
                }
                var toolbar = JsonConvert.DeserializeObject<JObject>(json);
                if (toolbar?["teacher_id"] != null && toolbar["version"] != null)
                {
                    var newVersion = toolbar["version"].ToObject<int>();
                    if (newVersion > Version&&toolbar["data"]!=null)
                    {
                        var data_str = toolbar["data"]?.ToString();
                        if (string.IsNullOrWhiteSpace(data_str))
                        {
                            return;
                        }
                        var data = JsonConvert.DeserializeObject<List<ButtonData>>(data_str);
                        var is_apply = false;
                        if (data != null)
                        {
                            //数据是否正常
                            foreach (var d in data)
                            {
                                // Any entry that names the more-tools or finish-class button with
                                // a category other than main stops the load and falls back to
                                // ApplyInitUI, which keeps those two anchored on the main bar.
                                // This check ignores case, but the key lookup below does not.
                                if ((CategoryMoreTools.Equals(d.name, StringComparison.OrdinalIgnoreCase)||
                                    CmdFinishClass.Equals(d.name, StringComparison.OrdinalIgnoreCase))&&
                                    !CategoryMain.Equals(d.category, StringComparison.OrdinalIgnoreCase))
                                {
                                    _debugLogger.Debug("HandleButton:Load,moretools or finishclass category is not main");
                                    ApplyInitUI();
                                    return;
                                }
                                // Entries whose names are not current keys, such as placeholders,
                                // are skipped; matching entries get their category and sort copied
                                // onto the existing button.
                                if (_tbButtonList.Keys.Contains(d.name))
                                {
                                    TBImageButton tb = _tbButtonList[d.name];
                                    if (tb != null)
                                    {
                                        tb.Category = d.category;
                                        tb.Sort = d.sort;
                                        if (!is_apply)
                                        {
                                            is_apply = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            _debugLogger.Debug("HandleButton:Load ToolBarId is same:" + newVersion);
                        }
                        // Version is adopted, the layout shown and the local file rewritten only
                        // when at least one entry matched a button.
                        if (is_apply) //是否需要调用
                        {
                            _debugLogger.Debug("HandleButton:Apply TooBar data:" + newVersion);
                            Version = newVersion;
                            ApplyToUI();
                            
                            this.Save();
                            
                        }

                    }
                }
            }
            catch(Exception e)
            {
                // Malformed JSON or a version or data value that cannot be converted ends here and
                // falls back to ApplyInitUI.
                _debugLogger.Debug("HandleButton:Load Error:"+e);
                ApplyInitUI();
            }
        }

        /// <summary>
        /// The request carries only teacher_id. The edit toggle is hidden until the success or
        /// failure handler shows it again.
        /// </summary>
        public void PullServerData()
        {
            if (string.IsNullOrEmpty(TeacherId))
            {
                _debugLogger.Debug("TeacherID is empty,cancel pullServerData");
                return;
            }

            _toolsWindow?.SetBtnSwitchDropVisible(Visibility.Hidden);

            var data = new ToolbarData(){teacher_id = TeacherId};
            PullServerDataManager.Start(_toolsWindow?.GetHandleCenter()?.MiniServerCommManager, data);
            _debugLogger.Debug("Start pull toolbar data from server,guid:" + PullServerDataManager.GUID);
        }

        public void LoadFromFile()
        {
            try
            {
                _debugLogger.Debug("HandleButton:LoadFromFile");
                // The file path is built from the current TeacherId, and the teacher_id stored
                // inside the file is compared with it below.
                var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"user\\{TeacherId}\\toolbar");
                if(File.Exists(filePath))
                {
                    var content = File.ReadAllText(filePath);
                    try {
                        var toolbar = JsonConvert.DeserializeObject<JObject>(content);
                        if (toolbar?["teacher_id"] != null)
                        {
                            // A file saved for a different teacher is not applied, and the server
                            // is asked instead; a matching file goes to Load, which decides by
                            // version. A file without teacher_id leaves the toolbar unchanged.
                            if (!toolbar["teacher_id"].ToString().Equals(this.TeacherId))
                            {
                                this.PullServerData();
                            }
                            else
                            {
                                Load(content);
                            }
                        }
                    }catch(Exception e)
                    {
                        // Unreadable JSON falls back to ApplyInitUI; a missing file does the same
                        // in the else branch below.
                        _debugLogger.Error("MainWindow:HandleTooBar Error:" + e);
                        ApplyInitUI();
                    }
                }else
                {
                    ApplyInitUI();
                }
            }catch(Exception e)
            {
                _debugLogger.Debug("HandleButton:LoadFromFile Error:" + e);
                ApplyInitUI();
            }
        }

        private void PullServerDataManager_Successd(object sender, object obj)
        {
            _debugLogger.Debug("HandleButton:PullServerDataManager_Successd");
            var act = obj as MSAction;
            // The reply goes through LoadFromAction, which either loads its recordset or falls
            // back to the defaults.
            LoadFromAction(act);

            _toolsWindow?.SetBtnSwitchDropVisible(Visibility.Visible);
        }

        private void PullServerDataManager_Invalid(object obj, string info)
        {

            // A failed pull only shows the edit toggle again; the current layout stays.
            _debugLogger.Debug("HandleButton:PullServerDataManager_Invalid," + info);
            _toolsWindow?.SetBtnSwitchDropVisible(Visibility.Visible);
        }

        public void LoadFromAction(MSAction action)
        {
            _debugLogger.Debug("HandleButton:LoadFromAction");
            
            // A reply with result.recordset is loaded, and a result without one falls back to the
            // defaults.
            if (action.content?["result"] != null)//收到返回
            {
                if (action.content?["result"]?["recordset"] != null)//recordset不为空
                {
                    this.Load(action.content?["result"]?["recordset"].ToString());
                }
                else//recordset为空
                {
                    ApplyInitUI();
                }
            }
            else//没有返回
            {
                // Content without result but with teacher_id is handled as a request packet;
                // content with neither falls back to the defaults.
                if (action.content?["teacher_id"] != null)//请求数据包
                {
                    // The local file is applied first so the toolbar shows a layout at once; the
                    // server reply replaces it later only if its version is higher.
                    LoadFromFile();//从本地文件加载
                    this.PullServerData();//请求服务端最新设置
                }
                else//数据格式错误
                {
                    ApplyInitUI();
                }
            }
        }

        public void ApplyToUI()
        {
            // Sorting first gives the window the dictionary in display order; the window receives
            // this dictionary object itself.
            this.SortButtons();//排序
            _toolsWindow.ApplyImageButtons(_tbButtonList);//在UI上应用按钮配置
        }

        public void UpdateButtonList(bool containEmpty)
        {
            // Replaces the dictionary with what the window shows, placeholders included when
            // containEmpty is true, then renumbers it so Sort matches the on-screen order after
            // drags.
            _tbButtonList = _toolsWindow.GetUIButtons(containEmpty);
            this.FixButtonListSort();
        }

        public void FixButtonListSort()
        {
            // Numbers entries 1, 2, 3… in enumeration order across both groups, while the two
            // pinned buttons, matched by Name, go back to 9999 and 9998 without using a position;
            // for example paint, screenshot, finishclass, praise become 1, 2, 9998, 3.
            var position = 1;
            foreach (var btn in _tbButtonList)
            {
                if(CategoryMoreTools.Equals(btn.Value.Name))
                {
                    btn.Value.Sort = MaxLimitSort;
                }
                else if(CmdFinishClass.Equals(btn.Value.Name))
                {
                    btn.Value.Sort = HandleButton.MaxLimitSort-1;
                }
                else
                {
                    btn.Value.Sort = position;
                    position++;
                }
            }
        }

        /// <summary>
        /// 是否需要检测AirProcess
        /// </summary>
        /// <param name="name">tag name</param>
        /// <returns></returns>
        public static bool ShouldCheckAirProcess(string name)
        {
            // Exact, case-sensitive match against seven command names.
            return CmdDesktopPaint.Equals(name) ||
                CmdScreenshot.Equals(name) ||
                CmdAnswer.Equals(name) ||
                CmdRandomExtract.Equals(name) ||
                CmdFinishClass.Equals(name) ||
                CmdSpotlight.Equals(name) ||
                CmdBlackboard.Equals(name);
        }

        public static bool ShouldShowBrowser(string name)
        {
            // Exact, case-sensitive match against eleven command names.
            return CmdPraise.Equals(name) || //班级学生
                CmdHomepage.Equals(name) || //首页列表
                CmdPulldown.Equals(name) || //下拉
                CmdCourseCount.Equals(name) || //课堂统计
                CmdRemote.Equals(name) ||   //移动端下载
                CmdHomework.Equals(name) ||  //作业
                CmdGroupCompetition.Equals(name) ||
                CmdSendWhiteBoard.Equals(name) ||
                CmdVote.Equals(name) ||
                CmdTimer.Equals(name) ||
                CmdHomeworkComment.Equals(name);
        }

        /// <summary>
        /// 更多工具按钮不让关闭
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ShouldCloseMoreTools(string name)
        {
            // False only for the more-tools name, true for any other value, including null.
            return !CategoryMoreTools.Equals(name);
        }
        public bool ShouldDragFalse(string name)
        {
            // True when the name is not a key or maps to null; otherwise false only for buttons in
            // the main category, compared without regard to case.
            if (!_tbButtonList.Keys.Contains(name))
            {
                return true;
            }
            var button = _tbButtonList[name];
            if (button == null)
            {
                return true;
            }
            return !(CategoryMain.Equals(button.Category, StringComparison.OrdinalIgnoreCase));
        }
       
        /// <summary>
        /// 设置屏幕共享相关按钮样式
        /// </summary>
        /// <param name="started"></param>
        public void SetSyncScreenButton(bool started)
        {
            // Like the other state setters below, this looks the button up by its key and does
            // nothing when the key is missing or maps to null.
            if (!_tbButtonList.Keys.Contains(CmdScreenSync))
            {
                return;
            }

            var button = _tbButtonList[CmdScreenSync];
            if (button == null)
            {
                return;
            }

            // Both branches enable the button, so either call undoes an earlier
            // SetSyncScreenButtonEnable(false).
            if (started)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_stopScreenSync.png"));
                button.IsEnabled = true;
                button.Text = "关闭广播";
            }
            else
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_startScreenSync.png"));
                button.IsEnabled = true;
                button.Text = "屏幕广播";
            }
        }

        public void SetSyncScreenButtonEnable(bool enable)
        {
            if (!_tbButtonList.Keys.Contains(CmdScreenSync))
            {
                return;
            }

            var button = _tbButtonList[CmdScreenSync];
            if (button == null)
            {
                return;
            }
            button.IsEnabled = enable;
            // Disabling sets the disabled image, but enabling does not restore an image; a
            // following SetSyncScreenButton call puts the start or stop image back.
            if (!enable)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_disableScreenSync.png"));
            }
        }

        public bool SyncScreenIsEnable()
        {
            // Returns false both when the button is absent and when it is disabled.
            if (!_tbButtonList.Keys.Contains(CmdScreenSync))
            {
                return false;
            }

            var button = _tbButtonList[CmdScreenSync];
            if (button == null)
            {
                return false;
            }
            return button.IsEnabled;
        }
        /// <summary>
        /// 判断实时语音转写按钮是否可用
        /// </summary>
        /// <returns>true为可用</returns>
        public bool IsSpeechTransEnabled()
        {
            // Returns false both when the button is absent and when it is disabled.
            if (!_tbButtonList.Keys.Contains(CmdSpeechTranscriber))
            {
                return false;
            }

            var button = _tbButtonList[CmdSpeechTranscriber];
            if (button == null)
            {
                return false;
            }
            return button.IsEnabled;
        }
        /// <summary>
        /// 判断录课按钮是否可用
        /// </summary>
        /// <returns>true为可用</returns>
        public bool IsScreenRecorderEnabled()
        {
            // Returns false both when the button is absent and when it is disabled.
            if (!_tbButtonList.Keys.Contains(CmdRecordCourse))
            {
                return false;
            }

            var button = _tbButtonList[CmdRecordCourse];
            if (button == null)
            {
                return false;
            }
            return button.IsEnabled;
        }
        /// <summary>
        /// 设置"工具左置"按钮图片
        /// </summary>
        public void SetSideButtonState(bool postiondLeft)
        {
            if (!_tbButtonList.Keys.Contains(CmdSide))
            {
                return;
            }
            var button = _tbButtonList[CmdSide];
            if (button == null)
            {
                return;
            }
            // When the toolbar sits on the left, the button offers the opposite move with the
            // right-side image and text. These images come from embedded resources rather than
            // pack URIs, and the side itself is not stored here.
            if(postiondLeft == true)
            {
                button.MyImage = CourseToolBar.Utils.UtilTools.BitmapToImageSource(Properties.Resources.btn_side_right);
                button.Text = "工具右置";
            }
            else
            {
                button.MyImage = CourseToolBar.Utils.UtilTools.BitmapToImageSource(Properties.Resources.btn_side_left);
                button.Text = "工具左置";
            }
            
        }



        public TBImageButton CreateEmptyButton(string category,int sort)
        {
            // The name is CmdEmpty plus a GUID in format N (32 hex digits, no dashes), so several
            // placeholders can coexist as dictionary keys. A placeholder starts in edit mode with
            // its drag and drop handlers attached, because placeholders exist only while editing.
            var Button = new TBImageButton()
            {
                Name = CmdEmpty + Guid.NewGuid().ToString("N"),
                Width = 60,
                Height = 66,
                Sort = sort,
                Category = category,
                IsSpaceItem = true,
                AllowDropEx = true,
            };
            //为按钮添加事件
            Button.MouseDown += tb_MouseDown;
            Button.Drop += tb_Drop;
            // tb_ClickEvent ignores placeholders, but the click and change-category handlers stay
            // attached for when a swap turns this cell into a real tool.
            Button.ClickEvent += tb_ClickEvent;//可能快捷方式

            Button.ClickChangeCategory += tb_ClickChangeCategory;
            return Button;
        }

        public void SetLiveButton(bool started)
        {
            if (!_tbButtonList.Keys.Contains(CmdLive))
            {
                return;
            }

            var button = _tbButtonList[CmdLive];
            if (button == null)
            {
                return;
            }

            // Both branches enable the button, so either call also undoes an earlier disable.
            if (started)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_live_on.png"));
                button.IsEnabled = true;
                button.Text = "关闭直播";
            }
            else
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_live_off.png"));
                button.IsEnabled = true;
                button.Text = "直播";
            }
        }

        public void SetSpeechTransButton(bool started)
        {
            if (!_tbButtonList.Keys.Contains(CmdSpeechTranscriber))
            {
                return;
            }

            var button = _tbButtonList[CmdSpeechTranscriber];
            if (button == null)
            {
                return;
            }

            // Both branches enable the button, so either call also undoes an earlier
            // SetSpeechTransButtonEnable(false).
            if (started)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_stopSpeechTrans.png"));
                button.IsEnabled = true;
                button.Text = "关闭字幕";
            }
            else
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_startSpeechTrans.png"));
                button.IsEnabled = true;
                button.Text = "开启字幕";
            }
        }

        public void SetScreenRecorderButton(bool started)
        {
            if (!_tbButtonList.Keys.Contains(CmdRecordCourse))
            {
                return;
            }

            var button = _tbButtonList[CmdRecordCourse];
            if (button == null)
            {
                return;
            }

            // Both states use the same image, so only the text shows whether recording is on; both
            // enable the button.
            if (started)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_record_course.png"));
                button.IsEnabled = true;
                button.Text = "关闭录课";
            }
            else
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_record_course.png"));
                button.IsEnabled = true;
                button.Text = "录课";
            }
        }

        public void SetSpeechTransButtonEnable(bool enable)
        {
            if (!_tbButtonList.Keys.Contains(CmdSpeechTranscriber))
            {
                return;
            }

            var button = _tbButtonList[CmdSpeechTranscriber];
            if (button == null)
            {
                return;
            }
            button.IsEnabled = enable;
            // Disabling sets the disabled image, but enabling does not restore an image;
            // SetSpeechTransButton puts the start or stop image back.
            if (!enable)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_disableSpeechTrans.png"));
            }
        }
        public void SetScreenRecorderButtonEnable(bool enable)
        {
            if (!_tbButtonList.Keys.Contains(CmdRecordCourse))
            {
                return;
            }

            var button = _tbButtonList[CmdRecordCourse];
            if (button == null)
            {
                return;
            }
            button.IsEnabled = enable;
            // Disabling sets the ordinary record-course image, the same one both states of
            // SetScreenRecorderButton use.
            if (!enable)
            {
                button.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_record_course.png"));
            }
        }
    }
}
