/*
 * Implements a Grid-based button that shows a normal, hover or pressed bitmap in an Image child,
 * or a symbol glyph in a TextBlock laid over it. The four-argument constructor and Update store
 * the bitmaps and run Init. Init passes HoverPressed.Set three callbacks that swap the Image
 * source, and attaches them to either the button or its parent.
 */
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Controls
{
    public class ImageButton : Grid
    {
        public BitmapImage img;
        public BitmapImage hover;
        public BitmapImage pressed;
        public readonly Image Source;
        /// <summary>
        /// When true, Init attaches the hover and press handlers to the parent element rather than
        /// to the button itself.
        /// </summary>
        bool ParentOnly;
        TextBlock icon;

        /// <summary>
        /// A Segoe UI Symbol glyph shown in place of the picture; null shows the picture again.
        /// </summary>
        public string Icon
        {
            get { return icon?.Text; }
            set
            {
                // The TextBlock is created on the first set, even a set to null, and added after
                // Source so it sits above it in the Grid; FontSize and IconMargin values set
                // earlier are copied in here.
                if (icon == null)
                {
                    icon = new TextBlock { FontFamily = StaticObjects.SegoeUISymbol, FontSize = FontSize, Foreground = Brushes.VK_White, Margin = IconMargin, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                    Children.Add(icon);
                }
                icon.Text = value ?? "";
                icon.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
                Source.Visibility = value == null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private double fontSize = 14.667;
        public double FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                if (icon != null) icon.FontSize = value;
            }
        }

        private Thickness iconMargin;
        public Thickness IconMargin
        {
            get { return iconMargin; }
            set
            {
                iconMargin = value;
                if (icon != null) icon.Margin = value;
            }
        }

        /// <summary>
        /// When set, a tap on the button stays with it and does not reach the element under it.
        /// </summary>
        public bool CatchClicker { get; set; }

        /// <summary>
        /// Marking the routed Tapped event handled stops it from bubbling to ancestor elements.
        /// </summary>
        private void CatchTap(object sender, TappedRoutedEventArgs e)
        {
            if (CatchClicker)
                e.Handled = true;
        }

        public ImageButton()
        {
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            Background = Brushes.VK_Transparent;
            IsTapEnabled = true;

            Source = new Image{
                Stretch = Stretch.None,
            };

            Children.Add(Source);
            Tapped += CatchTap;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one sets no Background, leaves IsTapEnabled
        /// unchanged, and starts Init at once.
        /// </summary>
        public ImageButton(BitmapImage i1, BitmapImage i2, BitmapImage i3, bool p)
        {
            img = i1;
            hover = i2;
            pressed = i3;
            ParentOnly = p;

            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;

            Source = new Image{
                Stretch = Stretch.None,
            };

            Children.Add(Source);
            Tapped += CatchTap;

            Init();
        }

        /// <summary>
        /// Replaces all three bitmaps and runs Init again; parent_o defaults to false, so callers
        /// that omit it get handlers on the button itself.
        /// </summary>
        public void Update(BitmapImage i1, BitmapImage i2, BitmapImage i3, bool parent_o = false)
        {
            img = i1;
            hover = i2;
            pressed = i3;
            ParentOnly = parent_o;

            Init();
        }

        async void Init()
        {
            Source.Source = img;
            // With ParentOnly set, this polls every millisecond until the button has a parent, so
            // a button that never gets one keeps this loop running.
            while (ParentOnly && Parent == null)
                await Task.Delay(1);

            new HoverPressed().Set(ParentOnly ? (FrameworkElement)Parent : this,
                (e) =>
                {
                    // The callbacks read the fields when they fire, so a later Update changes what
                    // they show; a null bitmap leaves the current image in place.
                    if (hover != null)
                        Source.Source = hover;
                }, (e) =>
                {
                    if (img != null)
                        Source.Source = img;
                }, (e) =>
                {
                    if (pressed != null)
                        Source.Source = pressed;
                });
        }
    }
}
