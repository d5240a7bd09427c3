/*
 * Shows a round avatar with a picture and a name, and toggles a selection ring when its button is
 * clicked. The control is its own binding source and raises PropertyChanged by hand. Assigning
 * CurrentUserData copies the image and name into the displayed properties. Each click, and each
 * call to CancelSelect, restyles the ring and then reports the new state and the user's id through
 * OnSelectChanged.
 */
using GalvaTor.RandomSelection;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GalvaTor.Responder
{
    /// <summary>
    /// HeadPortraitControl.xaml 的交互逻辑
    /// </summary>
    public partial class HeadPortraitControl : UserControl, INotifyPropertyChanged
    {
        private double _ellipseRadius;
        private string headPortraitImage;
        private string displayName;
        private GalvaTor.RandomSelection.StudentData _currentUserData;

        public HeadPortraitControl()
        {
            InitializeComponent();
            // The XAML bindings read these properties because the control is its own data context.
            this.DataContext = this;
            EllipseStrokeThickness = 2;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseStrokeThickness"));
        }
        
        public event SelectChangedEventHandler OnSelectChanged; //选中状态发生改变后出发此事件
        
        public event PropertyChangedEventHandler PropertyChanged;

        public double EllipseRadius
        {
            get { return _ellipseRadius; }
            set {
                _ellipseRadius = value;
                // The mask is a diameter with a 12-unit margin added to the radius, e.g. radius 40
                // gives (40 + 12) * 2 = 104.
                EllipseMask = (value +  12 ) * 2;//头像后面的选择框
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseRadius"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseMask"));
               }
        }

        public string HeadPortraitImage
        {
            get { return headPortraitImage; }
            set { headPortraitImage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HeadPortraitImage"));
            }
        }
        public string DisplayName//显示人物名字
        {
            get { return displayName; }
            set { displayName = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DisplayName"));
            }
        }
        /// <summary>
        /// These auto-properties raise nothing when set, so the code that changes them raises
        /// PropertyChanged itself.
        /// </summary>
        public double EllipseMask { get; set; } //头像后面的选择框尺寸
        public string EllipseStorke { get; set; } //绿色框
        public bool IsSelected { get; set; } //某个头像是否被选中
        public double EllipseStrokeThickness { get; set; } //绿色边框宽度

        public StudentData CurrentUserData
        {
            get { return _currentUserData; }
            set{
                _currentUserData = value;
                // A null value clears the stored data but leaves the previous image and name on
                // screen.
                if (_currentUserData != null)
                {
                    HeadPortraitImage = _currentUserData.image;
                    DisplayName = _currentUserData.name;
                }
            }
        }

        /// <summary>
        /// 取消选中
        /// </summary>
        public void CancelSelect()
        {
            IsSelected = false;
            EllipseStorke = "{x:Null}";
            EllipseStrokeThickness = 2;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseStorke"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseStrokeThickness"));
            // The event fires even when the control was already unselected.
            OnSelectChanged?.Invoke(false, _currentUserData.id);
        }
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            IsSelected = !IsSelected;
            // Selecting gives a green stroke 8 wide, and deselecting removes the stroke and
            // returns the thickness to 2.
            EllipseStorke = IsSelected ? "#06B776" : "{x:Null}";
            EllipseStrokeThickness = IsSelected ? 8 : 2;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseStorke"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EllipseStrokeThickness"));
            OnSelectChanged?.Invoke(IsSelected, _currentUserData.id);
        }

        /// <summary>
        /// Handlers receive the new selection state and the shown user's id.
        /// </summary>
        public delegate void SelectChangedEventHandler(bool isSelected, string id);
    }
}
