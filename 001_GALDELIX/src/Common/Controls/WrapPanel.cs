using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// Lays its children out one after another along Orientation and starts a new line when the
    /// next child no longer fits; lines are as thick as their thickest child.
    /// </summary>
    public sealed class WrapPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(WrapPanel), new PropertyMetadata(Orientation.Horizontal, (d, e) => ((WrapPanel)d).InvalidateMeasure()));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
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
            return new Size(total.Width, total.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var limit = new WrapPanelOrientedSize(Orientation, finalSize.Width, finalSize.Height);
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
                child.Arrange(new Rect(place.Width, place.Height, child.DesiredSize.Width, child.DesiredSize.Height));

                direct += size.Direct;
                thickness = Math.Max(thickness, size.Indirect);
            }

            return finalSize;
        }
    }
}
