using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalvaTor.SpotLight
{
    /// <summary>
    /// The screen darkened all but the spot (SpotLightSpotControl); with the light off it is dark
    /// all over.
    /// </summary>
    public partial class SpotLightScreenControl : UserControl
    {
        public SpotLightScreenControl()
        {
            InitializeComponent();
            m_Spot.ChangedEvent += UpdateShade;
            SizeChanged += (s, e) => UpdateShade();
            Loaded += (s, e) =>
            {
                // The spot starts in the middle.
                Canvas.SetLeft(m_Spot, (ActualWidth - m_Spot.Width) / 2);
                Canvas.SetTop(m_Spot, (ActualHeight - m_Spot.Height) / 2);
                UpdateShade();
            };
        }

        public SpotLightSpotControl SpotLightSpotControl
        {
            get { return m_Spot; }
        }

        private void UpdateShade()
        {
            Geometry shade = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));
            if (m_Spot.LightType == LightType.Open)
            {
                var spot = new Rect(Canvas.GetLeft(m_Spot), Canvas.GetTop(m_Spot), m_Spot.Width, m_Spot.Height);
                Geometry hole = m_Spot.ShapeType == ShapeType.Circle
                    ? (Geometry)new EllipseGeometry(spot)
                    : new RectangleGeometry(spot);
                shade = new CombinedGeometry(GeometryCombineMode.Exclude, shade, hole);
            }
            m_Shade.Data = shade;
        }
    }
}
