/*
 * Shows one randomly picked result, either a student or a group, in a single control. Each
 * SetSourceData overload first switches which grid is visible and then fills that grid. A
 * student's name goes into the shared text block, and the head image comes from the image cache
 * when available. A group's name goes into the same text block and its leader label into a second
 * one.
 */
using GalvaTor.Common;
using GalvaTor.Common.Utils;
using System.Windows.Controls;

namespace GalvaTor.RandomSelection
{
    /// <summary>
    /// PickedStudentUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PickedStudentUserControl : UserControl
    {
        public PickedStudentUserControl()
        {
            InitializeComponent();
            // Points the control's own XAML bindings at this instance, so bindings resolve against
            // its members.
            this.DataContext = this; 
        }

        /// <summary>
        /// Call this when the pick is a student: it hides the group grid, shows the name and loads
        /// the head image for the given record.
        /// </summary>
        public void SetSourceData(StudentData data)
        {
            SetUIStatus(RandomSelectType.Student);
            this.tbText.Text = data.name;
            SetHeadImage(data);
        }

        /// <summary>
        /// The cache lookup is keyed by the student's image URL. On a hit, a clone of the cached
        /// image is assigned rather than the cached instance itself. On a miss, the image is loaded
        /// straight from the same URL.
        /// </summary>
        private void SetHeadImage(StudentData data)
        {
            var imgsource = ImageCacheManager.Instance.GetCacheImageByURL(data.image);
            if (imgsource != null)
            {
                imgStudent.Source = imgsource.Clone();
            }
            else
            {
                imgStudent.Source = DataConverter.LoadImage(data.image);
            }
        }

        /// <summary>
        /// Call this when the pick is a group. It shows the group name and the leader label, which
        /// is already formatted by the data manager.
        /// </summary>
        public void SetSourceData(GroupData data)
        {
            SetUIStatus(RandomSelectType.Group);
            this.tbText.Text = data.name;
            this.tbLeader.Text = data.leaderName;
        }

        /// <summary>
        /// Makes exactly one of the two grids visible. Any other enum value leaves both
        /// visibilities as they were.
        /// </summary>
        private void SetUIStatus(RandomSelectType type)
        {
            switch (type)
            {
                case RandomSelectType.Student:
                    this.StudentGrid.Visibility = System.Windows.Visibility.Visible;
                    this.GroupGrid.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case RandomSelectType.Group:
                    this.StudentGrid.Visibility = System.Windows.Visibility.Collapsed;
                    this.GroupGrid.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
    }
}
