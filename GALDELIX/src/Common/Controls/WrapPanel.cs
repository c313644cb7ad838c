using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// Lays its children out one after another along Orientation and starts a new line when the
    /// next child no longer fits; lines are as thick as their thickest child. The children are
    /// laid inside the border.
    /// </summary>
    public sealed class WrapPanel : Grid
    {
        private bool colord = true;
        private Brush plate;

        /// <summary>
        /// Whether the panel shows its background plate; off, the background is taken away and
        /// kept for when it is turned on again.
        /// </summary>
        public bool Colord
        {
            get { return colord; }
            set
            {
                if (value == colord)
                    return;
                colord = value;
                if (value)
                    Background = plate;
                else
                {
                    plate = Background;
                    Background = null;
                }
            }
        }

        /// <summary>
        /// Puts the panel behind its siblings.
        /// </summary>
        public void SendToBottom()
        {
            if (Parent is Panel parent && parent.Children.IndexOf(this) > 0)
            {
                parent.Children.Remove(this);
                parent.Children.Insert(0, this);
            }
            Canvas.SetZIndex(this, int.MinValue);
        }

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(WrapPanel), new PropertyMetadata(Orientation.Horizontal, (d, e) => ((WrapPanel)d).InvalidateMeasure()));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var border = BorderThickness;
            availableSize = new Size(Math.Max(0, availableSize.Width - border.Left - border.Right), Math.Max(0, availableSize.Height - border.Top - border.Bottom));
            var limit = new WrapPanelOrientedSize(Orientation, availableSize.Width, availableSize.Height);
            var line = new WrapPanelOrientedSize(Orientation);
            var total = new WrapPanelOrientedSize(Orientation);

            foreach (var child in Children)
            {
                child.Measure(availableSize);
                var size = new WrapPanelOrientedSize(Orientation, child.DesiredSize.Width, child.DesiredSize.Height);

                // A child that does not fit on the current line opens the next one.
                if (line.Direct + size.Direct > limit.Direct && line.Direct > 0)
                {
                    total.Direct = Math.Max(total.Direct, line.Direct);
                    total.Indirect += line.Indirect;
                    line = size;
                }
                else
                {
                    line.Direct += size.Direct;
                    line.Indirect = Math.Max(line.Indirect, size.Indirect);
                }
            }

            total.Direct = Math.Max(total.Direct, line.Direct);
            total.Indirect += line.Indirect;
            return new Size(total.Width + border.Left + border.Right, total.Height + border.Top + border.Bottom);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var border = BorderThickness;
            var limit = new WrapPanelOrientedSize(Orientation, finalSize.Width - border.Left - border.Right, finalSize.Height - border.Top - border.Bottom);
            double direct = 0, indirect = 0, thickness = 0;

            foreach (var child in Children)
            {
                var size = new WrapPanelOrientedSize(Orientation, child.DesiredSize.Width, child.DesiredSize.Height);

                if (direct + size.Direct > limit.Direct && direct > 0)
                {
                    indirect += thickness;
                    direct = thickness = 0;
                }

                var place = new WrapPanelOrientedSize(Orientation, 0, 0) { Direct = direct, Indirect = indirect };
                child.Arrange(new Rect(border.Left + place.Width, border.Top + place.Height, child.DesiredSize.Width, child.DesiredSize.Height));

                direct += size.Direct;
                thickness = Math.Max(thickness, size.Indirect);
            }

            return finalSize;
        }
    }
}
