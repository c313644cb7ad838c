/*
 * Shows one bitmap at a time in a shared Image for a single short delay, then resets the Image to
 * a static empty bitmap. Go waits while the Image is absent or holds anything other than that
 * empty bitmap, so overlapping calls take turns.
 */
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Controls
{
    public sealed class ImageRender : Grid
    {
        public static ImageRender This;

        private static readonly BitmapImage Empty = new BitmapImage();
        private static Image Current;

        /// <summary>
        /// Each new instance replaces the static Current and This, so Go always works on the most
        /// recently constructed one.
        /// </summary>
        public ImageRender()
        {
            Current = new Image{
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Stretch = Stretch.None,
                Source = Empty
            };

            Children.Add(Current);
            This = this;
        }

        public async static void Go(BitmapImage i)
        {
            try
            {
                while (Current == null || Current.Source != Empty)
                    await Task.Delay(1);

                Current.Source = i;
                await Task.Delay(1);
                Current.Source = Empty;
            }
            catch
            {

            }
        }
    }
}
