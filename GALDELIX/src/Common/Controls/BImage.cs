using GALDELIX.Common.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// Picture over a placeholder plate: child 0 is the plate, child 1 the Image. The plate shows
    /// while the picture loads and hides once it has opened; with no holder there is no plate
    /// colour at all.
    /// </summary>
    public sealed class BImage : Grid
    {
        private readonly Grid holder;
        private readonly Image image;

        public BImage(bool has_holder)
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;

            holder = new Grid { Background = has_holder ? Brushes.VK_240_242_245 : null };
            image = new Image { Stretch = Stretch.UniformToFill, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            // The plate stays under a picture that failed, so the place keeps its colour.
            image.ImageOpened += (o, e) => holder.Visibility = Visibility.Collapsed;

            Children.Add(holder);
            Children.Add(image);
        }

        public BitmapImage Source
        {
            get { return image.Source as BitmapImage; }
            set
            {
                image.Source = value;
                // A picture already in the cache fires no ImageOpened, so its pixel size tells
                // that it is there.
                holder.Visibility = value != null && value.PixelWidth > 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Stretch Stretch
        {
            get { return image.Stretch; }
            set { image.Stretch = value; }
        }

        /// <summary>
        /// Colours the plate shown under the picture while it loads.
        /// </summary>
        public void SetBackground(Brush brush) => holder.Background = brush;
    }
}
