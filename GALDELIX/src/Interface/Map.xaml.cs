/*
 * Shows a Bing map page that either displays one given location or, in picker mode, lets the user
 * choose a point and attach it. OnNavigatedTo picks the mode from the navigation parameter and
 * sets the shared fields picker, coords and parent, and only then calls Go. Go, map taps and the
 * locate button all write or read coords, which Att_btn_OnClick hands to PickerPage.GetAttach and
 * adds to the parent page. The chosen map mode is saved in StaticObjects.AppSet and read again
 * when the next page is built.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using GALDELIX.Common.Core;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.Picker;
using GALDELIX.Interface.Publishing;
using Windows.ApplicationModel.Resources;
using Windows.Devices.Geolocation;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Bing.Maps;
using Newtonsoft.Json;
using static GALDELIX.Common.Controls.AdvancedFrame;
// ReSharper disable ConvertIfStatementToConditionalTernaryExpression

namespace GALDELIX.Interface {
    public sealed partial class Map : AdvancedPage {

        private Bing.Maps.Map map;
        private TextBlock header;
        private Grid map_cont;
        private Grid buttons;
        private Button att_btn;
        private ComboBox modes;
        /// <summary>
        /// Latitude then longitude as strings; view mode parses them again on each header tap.
        /// </summary>
        private string[] coords;
        /// <summary>
        /// True only when the navigation parameter is not a string.
        /// </summary>
        public bool picker;
        /// <summary>
        /// Element 1 of the array parameter; receives the attachment.
        /// </summary>
        private object parent;
        private readonly HoverPressed hoverPressed = new HoverPressed();


        public Map() {
            InitializeComponent();
        }


        /// <summary>
        /// Builds the whole visual tree in code; the zoom and locate controls live inside map_cont,
        /// so they move with the map's margin.
        /// </summary>
        private void InitializeComponent() {
            var content = new Grid { Background = Brushes.VK_237_242_247 };
            header = new TextBlock { Text = Localizations.Map_, FontSize = 36.667, CharacterSpacing = 10, FontWeight = Windows.UI.Text.FontWeights.Light, Foreground = Brushes.VK_58_72_89, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(80, 47, 0, 0), IsTapEnabled = true };
            // The saved mode picks the starting view, as the attachment previews do: a missing or
            // "scheme" mode is the road map.
            var maptype = (string)StaticObjects.AppSet["Settings_MapMode"];
            map = new Bing.Maps.Map { MapType = maptype == null || maptype == "scheme" ? MapType.Road : MapType.Aerial };
            map_cont = new Grid { Margin = new Thickness(0, 108, 0, 0), Children = { map } };
            modes = new ComboBox { Header = Localizations.MapsMode, Width = 200, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 40, 60, 0), Style = (Style)Application.Current.Resources["ComboBoxStyleLight"] };
            Functions.SetupComboBox(modes, new[] { Localizations.Scheme, Localizations.Satellite }, maptype == null || maptype == "scheme" ? 0 : 1);
            var zoom_plus = new Button { Content = "+", Width = 40, Style = (Style)Application.Current.Resources["QButtonStyleDop"] };
            var zoom_minus = new Button { Content = "\u2212", Width = 40, Margin = new Thickness(0, 46, 0, 0), Style = (Style)Application.Current.Resources["QButtonStyleDop"] };
            var locate = new Grid { Width = 40, Height = 40, Margin = new Thickness(0, 92, 0, 0), Background = Brushes.VK_White, IsTapEnabled = true, Children = { new Image { Source = ImagesCache.Get("Maps/point", false), Stretch = Stretch.None } } };
            var zoom = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 20, 20, 0), Children = { zoom_plus, zoom_minus, locate } };
            foreach (FrameworkElement b in zoom.Children)
                b.VerticalAlignment = VerticalAlignment.Top;
            map_cont.Children.Add(zoom);
            buttons = new Grid { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Height = 120, Visibility = Visibility.Collapsed };
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            att_btn = new Button { Content = Localizations.Attach, Style = (Style)Application.Current.Resources["QButtonStyleDis"], Margin = new Thickness(0, -2, 14, 0), IsEnabled = false };
            var att_cancel = new Button { Content = Localizations.Cancel, Margin = new Thickness(0, -2, 60, 0), Style = (Style)Application.Current.Resources["QButtonStyleDop"] };
            Grid.SetColumn(att_cancel, 1);
            buttons.Children.Add(att_btn);
            buttons.Children.Add(att_cancel);
            content.Children.Add(map_cont);
            content.Children.Add(header);
            content.Children.Add(modes);
            content.Children.Add(buttons);
            Content = content;

            header.Tapped += Header_OnTapped;
            map.Tapped += Map_OnTappedOverride;
            zoom_plus.Tapped += Zoom_plus_OnTapped;
            zoom_minus.Tapped += Zoom_minus_OnTapped;
            locate.Tapped += UIElement_OnTapped;
            modes.SelectionChanged += Selector_OnSelectionChanged;
            att_btn.Click += Att_btn_OnClick;
            att_cancel.Click += Att_cancel_OnClick;
            CursorEffect.Set(header);
            CursorEffect.Set(locate);
            CursorEffect.Set(att_btn);
            CursorEffect.Set(att_cancel);
            hoverPressed.Set(header, e => header.Opacity = 0.8, e => header.Opacity = 1, e => header.Opacity = 0.4);
            hoverPressed.Set(locate, e => locate.Opacity = 0.8, e => locate.Opacity = 1, e => locate.Opacity = 0.4);
        }


        /// <summary>
        /// The key handler is only subscribed in picker mode, but it is removed here in both modes
        /// before the map is disposed.
        /// </summary>
        public override void RunDestruction() {
            base.RunDestruction();
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            map.Dispose();
        }


        public override void OnNavigatedTo(NavigationEventArgs e) {
            Animations.FeatheredEnter(new List<FrameworkElement>{header}, true);
       
            // The parameter must not be null, since GetType is called on it.
            if (e.Parameter.GetType() == typeof(string)) {
                // The string form uses dots, so they are swapped for the current culture's decimal
                // separator before parsing with it; a space or other whitespace must separate
                // latitude from longitude.
                coords = ((string)e.Parameter).Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Split();
            }
            else {
                picker = true;
                // Shrinks the map top and bottom so the now visible Attach and Cancel row fits
                // below it.
                map_cont.Margin = new Thickness(0, 120, 0, 120);
                buttons.Visibility = Visibility.Visible;
                parent = ((Array)e.Parameter).GetValue(1);
                var a = Window.Current.CoreWindow.Dispatcher;
                a.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
            }
            // Must run after the fields above are set, because Go branches on picker and reads
            // coords.
            Go();
        }
        

        public override async void OnNavigatingFrom(NavigatingCancelEventArgs e) {
            Animations.FeatheredExit(new List<FrameworkElement> { header });
        }


        private async void Go() {
            if (!picker) {
                var pin = GetPin();
                // double.Parse uses the current culture, matching the separator swap: "55.75
                // 37.61" becomes "55,75 37,61" under a comma culture and parses back to 55.75 and
                // 37.61.
                var point = new Location(double.Parse(coords[0]), double.Parse(coords[1]));
                MapLayer.SetPosition(pin, point);
                map.Children.Add(pin);
                map.SetView(point, 14.6);
            }
            else {
                try {
                    var myGeolocator = new Geolocator();
                    var pos = await myGeolocator.GetGeopositionAsync();
                    // If the user tapped the map while the position was awaited, coords is already
                    // set and that choice is kept instead of being replaced.
                    if (coords == null) {
                        coords = new[] { pos.Coordinate.Point.Position.Latitude.ToString(), pos.Coordinate.Point.Position.Longitude.ToString() };
                        var pin = GetPin();
                        var point = new Location(pos.Coordinate.Point.Position.Latitude, pos.Coordinate.Point.Position.Longitude);
                        MapLayer.SetPosition(pin, point);
                        map.Children.Add(pin);
                        map.SetView(point, 14.6);
                        att_btn.IsEnabled = true;
                    }
                }
                catch {
                    // ignored
                }
            }
        }


        private Image GetPin() {
            // Each mode uses its own image, and the negative margins shift it left and up from its
            // anchored position by a different amount for each image.
            var ica = new Image { Source = ImagesCache.Get(!picker ? "Maps/point" : "Maps/pointReplace", false), Stretch = Stretch.None, Margin = !picker ? new Thickness(-9, -27, 0, 0) : new Thickness(-14, -29, 0, 0) };
            return ica as Image;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e) {
            // Escape goes back only when Functions.IsTopPopup() returns true.
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup()) {
                e.Handled = true;
                StaticObjects.RootFrame.GoBack();
            }
            var focussedElement = FocusManager.GetFocusedElement();
            // Typing in a text input, or a key already handled, stops the Back key suppression
            // below.
            if (focussedElement != null)
                if (focussedElement.GetType() == typeof(TextBox) || focussedElement.GetType() == typeof(PasswordBox) || focussedElement.GetType() == typeof(EmojiTextBox) || focussedElement.GetType() == typeof(RichEditBox) || focussedElement.GetType() == typeof(PageSearchBox) || e.Handled)
                    return;
            if (!(StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page == this))
                return;
            // && binds tighter than ||, so GoBack is marked handled on any event type, while Back
            // is marked only on key down.
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Back || e.VirtualKey == VirtualKey.GoBack)
                e.Handled = true;
        }



        private void Header_OnTapped(object sender, TappedRoutedEventArgs e) {
            if (!picker) {
                // Recenters on the shown point without changing the zoom level.
                map.SetView(new Location(double.Parse(coords[0]), double.Parse(coords[1])));
            }
            else
                UIElement_OnTapped(null, null);
        }



        private static void Att_cancel_OnClick(object sender, RoutedEventArgs e) {
            StaticObjects.RootFrame.GoBack();
        }


        /// <summary>
        /// Only parents whose exact type is PublishingPage or MessagesPage get the item; navigation
        /// goes back in every case.
        /// </summary>
        private void Att_btn_OnClick(object sender, RoutedEventArgs e) {
            var item = PickerPage.GetAttach("map", hoverPressed, coords);
            if (parent.GetType() == typeof(PublishingPage))
                ((PublishingPage) parent).picker_obj.Add(item);
            if (parent.GetType() == typeof(MessagesPage))
                ((MessagesPage)parent).picker_obj.Add(item);
            StaticObjects.RootFrame.GoBack();
        }


        private void Map_OnTappedOverride(object sender, TappedRoutedEventArgs e) {
            if (picker) {
                var pos = e.GetPosition(map);
                map.TryPixelToLocation(pos, out var point);
                var pin = GetPin();
                MapLayer.SetPosition(pin, point);
                // Clearing all children keeps a single pin on the map.
                map.Children.Clear();
                map.Children.Add(pin);
                // Overwriting coords here is what a later Attach sends.
                coords = new[] { point.Latitude.ToString(), point.Longitude.ToString() };
                att_btn.IsEnabled = true;
            }
        }

        private void Zoom_plus_OnTapped(object sender, TappedRoutedEventArgs e) {
            // Clamped at the maximum: zoom 19.5 with maximum 20 gives 20.
            double next = map.ZoomLevel + 1;
            map.SetZoomLevel(next < map.MaxZoomLevel ? next : map.MaxZoomLevel);
        }


        private void Zoom_minus_OnTapped(object sender, TappedRoutedEventArgs e) {
            // Clamped at the minimum in the same way as zooming in.
            double next = map.ZoomLevel - 1;
            map.SetZoomLevel(next > map.MinZoomLevel ? next : map.MinZoomLevel);
        }


        /// <summary>
        /// Only recenters the view; the pin and coords stay unchanged, and location failures are
        /// swallowed.
        /// </summary>
        private async void UIElement_OnTapped(object sender, TappedRoutedEventArgs e) {
            try {
                var myGeolocator = new Geolocator();
                var pos = await myGeolocator.GetGeopositionAsync();
                var point = new Location(pos.Coordinate.Point.Position.Latitude, pos.Coordinate.Point.Position.Longitude);
                map.SetView(point, 14.6);
            }
            catch {
            }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The saved value is what InitializeComponent reads to choose the starting view next
            // time.
            switch (modes.SelectedIndex) {
                case 0:
                    map.MapType = MapType.Road;
                    StaticObjects.AppSet["Settings_MapMode"] = "scheme";
                    break;
                case 1:
                    map.MapType = MapType.Aerial;
                    StaticObjects.AppSet["Settings_MapMode"] = "satellite";
                    break;
            }
        }
    }
}
