/*
 * A bindable holder for an image path: every assignment to ImgPath raises PropertyChanged, even
 * when the value is unchanged.
 */
using System.ComponentModel;

namespace GalvaTor.Common.UI.CustomButton
{
    /// <summary>
    /// 选择时的样式参数
    /// </summary>
    public class SelectParam : INotifyPropertyChanged
    {
        private string m_ImgPath;
        public string ImgPath
        {
            get { return m_ImgPath; }
            set
            {
                m_ImgPath = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImgPath)));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
