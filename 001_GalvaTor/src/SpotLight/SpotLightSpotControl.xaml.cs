using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalvaTor.SpotLight
{
    /// <summary>
    /// The spot of the spotlight on its canvas: dragged to move, resized at its corners, its
    /// shape (circle or rectangle) and light switched by its buttons.
    /// </summary>
    public partial class SpotLightSpotControl : UserControl
    {
        private const double MinSize = 60;

        public SpotLightSpotControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by the close button.
        /// </summary>
        public event Action CloseEvent;

        /// <summary>
        /// Raised when the spot moves, resizes, or changes shape or light.
        /// </summary>
        public event Action ChangedEvent;

        public ShapeType ShapeType { get; private set; } = ShapeType.Circle;

        public LightType LightType { get; private set; } = LightType.Open;

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Canvas.SetLeft(this, Canvas.GetLeft(this) + e.HorizontalChange);
            Canvas.SetTop(this, Canvas.GetTop(this) + e.VerticalChange);
            ChangedEvent?.Invoke();
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var direction = (DirectionType)Enum.Parse(typeof(DirectionType), (string)((Thumb)sender).Tag);
            bool left = direction == DirectionType.LeftTop || direction == DirectionType.LeftBottom;
            bool top = direction == DirectionType.LeftTop || direction == DirectionType.RightTop;
            double width = Math.Max(MinSize, Width + (left ? -e.HorizontalChange : e.HorizontalChange));
            double height = Math.Max(MinSize, Height + (top ? -e.VerticalChange : e.VerticalChange));
            // The opposite corner stays where it is.
            if (left)
            {
                Canvas.SetLeft(this, Canvas.GetLeft(this) + Width - width);
            }
            if (top)
            {
                Canvas.SetTop(this, Canvas.GetTop(this) + Height - height);
            }
            Width = width;
            Height = height;
            ChangedEvent?.Invoke();
        }

        private void btnShape_Click(object sender, RoutedEventArgs e)
        {
            ShapeType = ShapeType == ShapeType.Circle ? ShapeType.Rect : ShapeType.Circle;
            ChangedEvent?.Invoke();
        }

        private void btnLight_Click(object sender, RoutedEventArgs e)
        {
            LightType = LightType == LightType.Open ? LightType.Close : LightType.Open;
            ChangedEvent?.Invoke();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseEvent?.Invoke();
        }
    }
}
