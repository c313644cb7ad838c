namespace GALDELIX.Interface.Smiles
{
    using System.Linq;

    using GALDELIX.Common.Controls;
    using GALDELIX.Common.Core;
    using GALDELIX.Common.Helpers;

    using global::Newtonsoft.Json.Linq;

    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;

    public sealed partial class SmilesStore
    {
        /// <summary>
        ///     показывает магазин: the banners, the section buttons with "My stickers" at the right,
        ///     and the packs of the first section. grid keeps the banners, the sections and their
        ///     line as its first three children, so pack tiles start at index 3.
        /// </summary>
        private void ShowStore()
        {
            this.popup_store = new AdvancedPopup();
            this.back_store = new Canvas
            {
                Height = StaticObjects.Window.Height,
                Width = StaticObjects.Window.Width,
                Background = Brushes.VK_6_10_15.GetOpacity(102),
                Tag = true
            };
            this.viewer_store = new ScrollViewer
            {
                Style = (Style)Application.Current.Resources["ViewerVertical"],
                Height = StaticObjects.Window.Height,
                Width = StaticObjects.Window.Width
            };
            var viewer_content = new Grid
            {
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Tag = true
            };
            this.brd_store = new Border
            {
                Width = 672,
                BorderBrush = Brushes.VK_Black.GetOpacity(26),
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 30, 0, 30)
            };
            this.grid = new StackPanel { Margin = new Thickness(0, 0, 0, 28) };

            // Banners advertise packs; a tap opens the pack it names when the store lists it.
            this.flip = new FlipView { Height = 229.625, Background = Brushes.VK_239_241_243 };
            var banners = this.json[0]["header"]?["banners"] ?? new JArray();
            foreach (var banner in banners)
            {
                var url = (string)(banner["photo_" + (StaticObjects.Window.Scale == 100 ? "640" : "1280")] ??
                                   banner.Children<JProperty>().FirstOrDefault(p => p.Name.StartsWith("photo_"))?.Value);
                if (url == null) continue;
                var image = new BImage(true) { Source = ImagesCache.Get(url), Stretch = Stretch.UniformToFill, Width = 668, Height = this.flip.Height };
                CursorEffect.Set(image);
                image.Tapped += (o, e) =>
                {
                    var pack = this.json[1].SelectMany(section => section).FirstOrDefault(s => (string)s["product"]["id"] == (string)banner["product_id"]);
                    if (pack != null) new SmilesSet().Show(this, pack, this.spgs);
                };
                this.flips.Add(image);
                this.flip.Items.Add(image);
            }
            if (this.flips.Count == 0) this.flip.Visibility = Visibility.Collapsed;

            this.categories = new Grid();
            this.grid.Children.Add(this.flip);
            this.grid.Children.Add(this.categories);
            this.grid.Children.Add(new Grid { Height = 1, Background = Brushes.VK_225_227_230, Margin = new Thickness(0, 14, 0, 0) });
            foreach (var section in this.json[0]["sections"])
                this.AddSection(section);
            this.AddSection(null);

            if (this.json[1].HasValues)
            {
                var stickers = this.json[1][0].ToList();
                foreach (var s in stickers)
                    this.CreateSticker(s, stickers.IndexOf(s) == stickers.Count - 1);
            }

            // In a conversation the gift catalogue tells which packs can be sent to its partner:
            // a sticker gift's id is the pack id with a leading "-".
            if (this.spgs != null)
                foreach (var gift in this.json[2].SelectMany(list => list["items"]))
                {
                    var gift_id = (string)gift["gift"]["id"];
                    if (gift_id != null && gift_id.StartsWith("-"))
                        this.spgs.stickers_gifts[gift_id.Substring(1)] = gift["disabled"] == null;
                }

            this.exist_store = new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/closeOverlay"),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Opacity = 0.4,
                Tag = true
            };
            this.hoverPressed.Set(this.exist_store, e => this.exist_store.Opacity = 0.6, e => this.exist_store.Opacity = 0.4, e => this.exist_store.Opacity = 0.8);
            CursorEffect.Set(this.exist_store);

            // Only the backdrop, the empty area around the card and the close image carry a bool
            // Tag; taps inside the card keep the store open.
            this.back_store.Tapped += (o, e) =>
            {
                var element = e.OriginalSource as FrameworkElement;
                if (element?.Tag != null && element.Tag.GetType() == typeof(bool))
                    this.CloseStore();
            };

            viewer_content.Children.Add(this.brd_store);
            this.brd_store.Child = this.grid;
            this.viewer_store.Content = viewer_content;
            this.back_store.Children.Add(this.viewer_store);
            this.back_store.Children.Add(this.exist_store);
            this.popup_store.Child = this.back_store;
            this.popup_store.IsOpen = true;

            Animations.FadeIn(this.back_store, 400);
            Animations.PopupInAnimation(this.brd_store, 0, 5);

            StaticObjects.Window.Changed += this.CurrentOnSizeChangedStore;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += this.DispatcherOnAcceleratorKeyActivatedStore;
            this.CurrentOnSizeChangedStore(null, null);
        }

        private void CloseStore()
        {
            if (this.popup_store == null) return;
            Animations.PopupOutAnimation(this.brd_store);
            Animations.FadeOut(this.back_store, 400).Completed += (a, b) =>
            {
                if (this.popup_store == null) return;
                this.popup_store.IsOpen = false;
                this.RunDestruction();
            };
        }

        /// <summary>
        ///     закрывает магазин навсегда: the store and loading popups close and the window size and
        ///     key handlers added by CreateStore and ShowStore are taken off.
        /// </summary>
        public void RunDestruction()
        {
            StaticObjects.Window.Changed -= this.CurrentOnSizeChanged;
            StaticObjects.Window.Changed -= this.CurrentOnSizeChangedStore;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= this.DispatcherOnAcceleratorKeyActivated;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= this.DispatcherOnAcceleratorKeyActivatedStore;
            if (this.popup_store != null) this.popup_store.IsOpen = false;
            if (this.pp != null) this.pp.IsOpen = false;
            this.popup_store = null;
            this.pp = null;
            this.flips.Clear();
        }
    }
}
