/*
 * Holds the bindable state of a caption overlay: its text, font size and colour, background, row
 * heights, microphone list and selection, and three window-state flags. Each property setter
 * except OldBarrageHeight and OldMoveHeight stores the value and raises PropertyChanged with the
 * property's name, so bound views refresh. The eleven commands are built in the constructor with
 * no arguments, so nothing here links them to this instance. SetBrushColor is the one method that
 * changes several properties together: it keeps one colour flag set and the font colour string
 * matching it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;

namespace SpeechTranscriber
{
    public class SpeechTranscriberViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Heights are kept as strings, not numbers. The initial BarrageHeight is "152", which
        /// matches neither of these two constants.
        /// </summary>
        public const string DefaultBarrageHeight = "76";
        public const string UnfoldBarrageHeight = "380";
        /// <summary>
        /// Starting value of BarrageFontSize.
        /// </summary>
        public const double DefaultArrageFontSize = 60;
        private AudioDeviceInfo _selectedMicrophone;
        /// <summary>
        /// Every command is created with a parameterless constructor and is fixed for the view
        /// model's lifetime, since the properties are get-only.
        /// </summary>
        public SpeechTranscriberViewModel()
        {
            ColorBlueCommand = new ColorBlueCommand();
            ColorGreenCommand = new ColorGreenCommand();
            ColorRedCommand = new ColorRedCommand();
            ColorWhiteCommand = new ColorWhiteCommand();
            SelectMicrophoneCommand = new SelectMicrophoneCommand();
            UnfoldCommand = new UnfoldCommand();
            RecoverCommand = new RecoverCommand();
            OriginalCommand = new OriginalCommand();
            MaximizeCommand = new MaximizeCommand();
            MinimizeCommand = new MinimizeCommand();
            DefaultFontCommand = new DefaultFontCommand();
        }

        public System.Windows.Input.ICommand ColorWhiteCommand { get; }

        public System.Windows.Input.ICommand ColorRedCommand { get; }

        public System.Windows.Input.ICommand ColorGreenCommand { get; }

        public System.Windows.Input.ICommand ColorBlueCommand { get; }

        public System.Windows.Input.ICommand SelectMicrophoneCommand { get; }

        public System.Windows.Input.ICommand UnfoldCommand { get; }

        public System.Windows.Input.ICommand RecoverCommand { get; }

        public System.Windows.Input.ICommand OriginalCommand { get; }

        public System.Windows.Input.ICommand MaximizeCommand { get; }

        public System.Windows.Input.ICommand MinimizeCommand { get; }

        public System.Windows.Input.ICommand DefaultFontCommand { get; }

        /// <summary>
        /// Get-only, so the same collection instance stays bound and only its contents change; it
        /// starts empty and nothing here fills it.
        /// </summary>
        public ObservableCollection<AudioDeviceInfo> Microphones { get; } = new ObservableCollection<AudioDeviceInfo>();

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, and accepts null.
        /// </summary>
        public AudioDeviceInfo SelectedMicrophone
        {
            get { return _selectedMicrophone; }
            set
            {
                _selectedMicrophone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedMicrophone"));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a binding to it will not refresh; it
        /// starts at DefaultBarrageHeight ("76").
        /// </summary>
        public string OldBarrageHeight { get; set; } = DefaultBarrageHeight; 

        /// <summary>
        /// The setter pattern below repeats for each notifying property: store, then raise
        /// PropertyChanged if anyone subscribed. There is no equality check, so assigning the same
        /// text raises the event again. The name string passed to the event must match the property
        /// name exactly or the binding will not update.
        /// </summary>
        private string _barrageContent = ""; 
        public string BarrageContent
        {
            get { return _barrageContent; }
            set
            {
                _barrageContent = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BarrageContent"));
                }
            }
        }

        /// <summary>
        /// Starts at DefaultArrageFontSize (60); any double is accepted, including zero or negative
        /// values.
        /// </summary>
        private double _barrageFontSize = DefaultArrageFontSize; 
        public double BarrageFontSize
        {
            get { return _barrageFontSize; }
            set
            {
                _barrageFontSize = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BarrageFontSize"));
                }
            }
        }

        /// <summary>
        /// Stored as a colour string; SetBrushColor writes either the name "White" or a hex string
        /// here.
        /// </summary>
        private string _barrageFontColor = "White"; 
        public string BarrageFontColor
        {
            get { return _barrageFontColor; }
            set
            {
                _barrageFontColor = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BarrageFontColor"));
                }
            }
        }

        /// <summary>
        /// Background colour kept as a hex string.
        /// </summary>
        private string _barrageBackground = "#990D0E10"; 
        public string BarrageBackground
        {
            get { return _barrageBackground; }
            set
            {
                _barrageBackground = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BarrageBackground"));
                }
            }
        }

        /// <summary>
        /// Starts as "*" and, like the other height strings, is passed through unparsed.
        /// </summary>
        private string _remainingHeight = "*"; 
        public string RemainingHeight
        {
            get { return _remainingHeight; }
            set
            {
                _remainingHeight = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("RemainingHeight"));
                }
            }
        }

        /// <summary>
        /// Initial height "152" differs from both DefaultBarrageHeight and UnfoldBarrageHeight.
        /// </summary>
        private string _barrageHeight = "152"; 
        public string BarrageHeight
        {
            get { return _barrageHeight; }
            set
            {
                _barrageHeight = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BarrageHeight"));
                }
            }
        }

        private double _moveHeight;
        /// <summary>
        /// Like OldBarrageHeight, this holds a value without notifying bindings.
        /// </summary>
        public double OldMoveHeight { get; set; }
        public double MoveHeight
        {
            get { return _moveHeight; }
            set
            {
                _moveHeight = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MoveHeight"));
                }
            }
        }

        /// <summary>
        /// Starts false; nothing in this class sets it.
        /// </summary>
        private bool _fontSizeSelected = false; 
        public bool FontSizeSelected
        {
            get { return _fontSizeSelected; }
            set
            {
                _fontSizeSelected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FontSizeSelected"));
                }
            }
        }

        /// <summary>
        /// Starts true, matching the initial BarrageFontColor of "White". The four colour flags
        /// stay mutually exclusive only when changed through SetBrushColor; setting one directly
        /// leaves the others as they were.
        /// </summary>
        private bool _colorWhiteSelected = true;
        public bool ColorWhiteSelected
        {
            get { return _colorWhiteSelected; }
            set
            {
                _colorWhiteSelected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ColorWhiteSelected"));
                }
            }
        }

        private bool _colorRedSelected;
        public bool ColorRedSelected
        {
            get { return _colorRedSelected; }
            set
            {
                _colorRedSelected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ColorRedSelected"));
                }
            }
        }

        private bool _colorGreenSelected;
        public bool ColorGreenSelected
        {
            get { return _colorGreenSelected; }
            set
            {
                _colorGreenSelected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ColorGreenSelected"));
                }
            }
        }

        private bool _colorBlueSelected;
        public bool ColorBlueSelected
        {
            get { return _colorBlueSelected; }
            set
            {
                _colorBlueSelected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ColorBlueSelected"));
                }
            }
        }

        /// <summary>
        /// Kept separately from SelectedMicrophone; nothing here keeps the index and the selected
        /// device in step.
        /// </summary>
        private int _microphoneSelectedIndex;
        public int MicrophoneSelectedIndex
        {
            get { return _microphoneSelectedIndex; }
            set
            {
                _microphoneSelectedIndex = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MicrophoneSelectedIndex"));
                }
            }
        }

        /// <summary>
        /// IsMaximize, IsOriginal and IsUnfold start as false, true and false. Their setters do not
        /// clear one another, so any exclusivity between them must be kept by the code that sets
        /// them.
        /// </summary>
        private bool _isMaximize;
        public bool IsMaximize
        {
            get { return _isMaximize; }
            set
            {
                _isMaximize = value;
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsMaximize"));
                }
            }
        }

        private bool _isOriginal = true;
        public bool IsOriginal
        {
            get { return _isOriginal; }
            set
            {
                _isOriginal = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOriginal"));
                }
            }
        }

        private bool _isUnfold;
        public bool IsUnfold
        {
            get { return _isUnfold; }
            set
            {
                _isUnfold = value;
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsUnfold"));
                }
            }
        }

        /// <summary>
        /// Raised once for each setter call on a notifying property. SetBrushColor therefore fires
        /// it six times: four clears, one flag and the font colour.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Clearing first guarantees that only the chosen flag ends true. For example, Red clears
        /// all four flags, sets ColorRedSelected to true and sets BarrageFontColor to "#FF3615". A
        /// value outside the four cases matches no branch, so all flags end false and the font
        /// colour is left unchanged.
        /// </summary>
        public void SetBrushColor(BarrageColor brushColor)
        {
            CancelBrushColorSelected();
            switch (brushColor)
            {
                case BarrageColor.White:
                    ColorWhiteSelected = true;
                    BarrageFontColor = "White";
                    break;
                case BarrageColor.Red:
                    ColorRedSelected = true;
                    BarrageFontColor = "#FF3615";
                    break;
                case BarrageColor.Green:
                    ColorGreenSelected = true;
                    BarrageFontColor = "#3CFF15";
                    break;
                case BarrageColor.Blue:
                    ColorBlueSelected = true;
                    BarrageFontColor = "#13A3FF";
                    break;
            }
        }

        /// <summary>
        /// Public, so callers can also use it on its own to leave no colour selected; each of the
        /// four assignments raises its own notification.
        /// </summary>
        public void CancelBrushColorSelected()
        {
            ColorBlueSelected = false;
            ColorGreenSelected = false;
            ColorRedSelected = false;
            ColorWhiteSelected = false;
        }
    }
}
