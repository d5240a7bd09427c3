/*
 * Holds a page's width, height, background and identity. Assigning width, height or background
 * raises PropertyChanged with that property's name, while Id and AppToken change without notice.
 */
using GalvaTor.Common.IPlug.Entitys;
using GalvaTor.Common.IPlug.Interfaces;
using System.ComponentModel;

namespace GalvaTor.Common.PagePlug
{
    public class StandardPageInfo : IPageInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once in the constructor and exposed only through the read-only Info property,
        /// typed as IInfo.
        /// </summary>
        private PageInfo m_Info;

        private double m_Width;

        private double m_Height;

        /// <summary>
        /// Starts as a plain color background using the global page back color. Only the
        /// BackgroundData setter notifies listeners when it is replaced.
        /// </summary>
        public BackgroundEntity m_Background = new BackgroundEntity()
        {
            Color = Utils.Global.PageBackColor,
            Type = IPlug.Enums.BackgroundType.Color,

        };

        public StandardPageInfo()
        {
            m_Info = new PageInfo();
        }

        public IInfo Info { get => m_Info; }

        public int Id { get; set; }

        public double Width
        {
            get => m_Width;
            set
            {
                m_Width = value;
                // Raised on every assignment, even when the new value equals the old one.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Width)));
            }
        }

        public double Height
        {
            get => m_Height;
            set
            {
                m_Height = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Height)));
            }
        }

        public BackgroundEntity BackgroundData
        {
            get => m_Background;
            set
            {
                m_Background = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundData)));
            }
        }

        public string AppToken { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
