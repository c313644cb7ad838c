using Bing.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Search;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml.Documents;
using static GALDELIX.Common.Core.StaticObjects;
using static GALDELIX.Common.Core.Functions;

namespace GALDELIX.Interface.Search
{
    public static class SearchExpress
    {
        private static AdvancedPopup current;
        private static Grid panel;
        private static Grid right;
        private static StackPanel parameters;
        private static ScrollViewer scr;
        private static Canvas container;
        private static bool from_left_menu;
        private static TextBox searcher;
        private static int session = 0;
        private static HoverPressed hoverPressed;
        private static JToken empty;
        private static InfoLayer topInfo;

        /// <summary>
        /// The top of the panel (title and search box) over its glass backdrop; Matrix3D is the
        /// layer's render transform.
        /// </summary>
        private sealed class InfoLayer : Grid
        {
            public InfoLayer Glass;

            public Transform Matrix3D
            {
                get { return RenderTransform; }
                set { RenderTransform = value; }
            }
        }

        /// <summary>
        /// Builds the window-sized canvas: the dimmed right side, whose tap closes the search, and
        /// the panel with the title, the search box and the scrolling list of hints.
        /// </summary>
        private static Canvas GetContainer()
        {
            hoverPressed = new HoverPressed();
            var result = new Canvas();
            right = new Grid { Background = Brushes.VK_Black, Opacity = 0 };
            right.Tapped += (o, e) => Close(true);
            panel = new Grid { Background = Brushes.VK_58_72_89, Height = StaticObjects.Window.Height };
            topInfo = new InfoLayer { Height = 162, VerticalAlignment = VerticalAlignment.Top, Glass = new InfoLayer { Background = Brushes.VK_67_88_112, Opacity = 0.6 } };
            topInfo.Children.Add(topInfo.Glass);
            topInfo.Children.Add(new TextBlock { Text = Localizations.Search, FontSize = 36.667, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_White, Margin = new Thickness(40, 40, 40, 0) });
            searcher = new TextBox { PlaceholderText = Localizations.StartTypingTheName, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(40, 100, 40, 0), IsTextPredictionEnabled = true, IsSpellCheckEnabled = true };
            searcher.TextChanged += SearcherOnTextChanged;
            topInfo.Children.Add(searcher);
            parameters = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(0, 0, 0, 20) };
            scr = new ScrollViewer { Content = parameters, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Style = (Style)Application.Current.Resources["ViewerVertical"] };
            panel.Children.Add(scr);
            panel.Children.Add(topInfo);
            result.Children.Add(right);
            result.Children.Add(panel);
            return result;
        }

        public static async void Show(bool fromMenu, string opt = "")
        {
            from_left_menu = fromMenu;
            container = GetContainer();
            container.Width = right.Width = StaticObjects.Window.Width;
            container.Height = right.Height = StaticObjects.Window.Height;
            panel.Width = StaticObjects.Window.Width >= 768 ? 400 : StaticObjects.Window.Width;
            AntiPane.Close();
            AntiPane.Build();
            AntiPane.Run = new Blackout(s => { Close(true);}).BlackoutAction;

            current = new AdvancedPopup { Child = container, IsOpen = true };
            panel.Margin = new Thickness(-400, 0, 0, 0);
            panel.BorderThickness = new Thickness(1,0,1,0);
            panel.BorderBrush = Brushes.VK_67_88_112;
            parameters.Children.Clear();
            Animations.HidenEdgeUI(panel, 0, 0);
            Animations.Fade(right, 400, .4);

#if !WINDOWS_UWP
            StaticObjects.Window.SizeChanged += CurrentOnSizeChanged;
            Dispatcher.AcceleratorKeyActivated += OnAcceleratorKeyActivated;
#endif
            var pane = InputPane.GetForCurrentView();
            pane.Showing += PaneOnShowing;

#if WINDOWS_UWP
            var t = new ScaleTransform { ScaleX = 1.1, ScaleY = 1.1, CenterX = 200, CenterY = 199 };
#else
            var t = new ScaleTransform { ScaleX = 1.1, ScaleY = 1.1 };
#endif
            topInfo.Matrix3D = topInfo.Glass.Matrix3D = t;
            scr.Margin = new Thickness(0, 162, 0, 0);

            GetEmpty();
            // The query it was opened with, as full search hands it back; an empty one shows the
            // hints of an empty query.
            searcher.Text = opt ?? "";
            SearcherOnTextChanged(null, null);
        }

        private static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs e)
        {
            scr.Margin = new Thickness(0, 162, 0, Functions.GetInputPaneHeight(e.OccludedRect));
        }
        private static async void SearcherOnTextChanged(object sender, TextChangedEventArgs e)
        {
            session++;
            int MySess = session;
            await Task.Delay(500);
            if (MySess != session) return;
            bool after = false;
            try
            {
                JToken response = null;
                if (sender != null || empty == null)
                {
                    string r = await API.execute.run("var a=API.search.getHints({q:\"" + Functions.PrepareForExecute(searcher.Text) + "\",limit:" + 10 + ",filters:\"friends,groups,publics,events\",search_global:1});" +
                                                     "return[a,API.users.get({user_ids:a@.profile@.id,fields:\"photo_50,photo_100,online\"})];");
                    response = JToken.Parse(r)["response"];
                }
                else
                    response = empty;
                if (MySess != session)
                    return;
                parameters.Children.Clear();
                scr.UpdateLayout();
                scr.ChangeView(null, 0, null, true);

                var profilest = response[1].ToDictionary((u => (string)u["id"]), (u => new object[] { Functions.GetAva(u, "60"), (int)u["online"] == 1 ? (u["online_mobile"] != null ? 2 : 1) : 0 }));

                bool group = false;
                if ((bool)Links.IsInVKLink(searcher.Text)[0])
                {
                    parameters.Children.Add(GetElement(null, null, searcher.Text));
                }
                foreach (var rt in response[0].TakeWhile(r => searcher.Text != "" || r["global"] == null))
                {
                    if (!group && rt["global"] != null)
                    {
                        group = true;
                        parameters.Children.Add(new TextBlock { Text  = Localizations.GlobalSearch,
                            FontSize = 21.333, CharacterSpacing = 10,
                            FontWeight = FontWeights.Light, Foreground = Brushes.VK_157_167_178,
                            Margin = new Thickness(40, parameters.Children.Count > 0 ? 21 : 11, 40, 3)});
                    }

                    parameters.Children.Add(GetElement(rt, profilest));
                }

                if (searcher.Text != "")
                {
                    var look = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(40, 21, 40, 3),
                    Background = Brushes.VK_Transparent, IsTapEnabled = true };
                    look.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    look.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    var header = new TextBlock() { Text = Localizations.Search_ + " " + searcher.Text,
                        FontSize = 21.333, CharacterSpacing = 10,
                        FontWeight = FontWeights.Light, Foreground = Brushes.VK_White, TextTrimming = TextTrimming.CharacterEllipsis};
                    var arrow = new Image { Stretch = Stretch.None, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left,
                        Source = ImagesCache.Get("Others/arrowRightLight"), Margin = new Thickness(8, 8, 0, 0) };
                    Grid.SetColumn(arrow, 1);

                    parameters.Children.Add(look);
                    look.Children.Add(header);
                    look.Children.Add(arrow);

                    CursorEffect.Set(look, null);
                    hoverPressed.Set(look, t => t.Opacity = 0.8, t => t.Opacity = 1, t => t.Opacity = 0.4);
                    look.Tapped += (o, t) =>
                    {
                        Close();
                        SearchFull.Show(true, searcher.Text, from_left_menu);
                    };
                }
            }
            catch { after = true; }

            if (!after)
                return;
            await Task.Delay(500);
            if (MySess != session)
                return;
            SearcherOnTextChanged(sender, e);
        }
        private static async void GetEmpty()
        {
            try
            {
                if (empty == null)
                {
                    string r = await API.execute.run("var a=API.search.getHints({q:\"\",limit:" + 10 + ",filters:\"friends,groups,publics,events\",search_global:1});" +
                                                     "return[a,API.users.get({user_ids:a@.profile@.id,fields:\"photo_50,photo_100,online\"})];");
                    empty = JToken.Parse(r)["response"];
                }
            }
            catch
            { }
        }

        private static Grid GetElement(JToken rt, Dictionary<string, object[]> profilest, string link = null)
        {
            var result = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top,
            IsTapEnabled = true, Background = Brushes.VK_Transparent, Height = 80 };
            var photo = new BImage(true) { Height = 60, Width = 60, Margin = new Thickness(40, 10, 0, 0) };
            var center = new Grid { Margin = new Thickness(113, 16, 40, 0), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            var name = new TextBlock{ Foreground = Brushes.VK_White, FontSize = 21.333, CharacterSpacing = 10,
                FontWeight = FontWeights.Light, TextTrimming = TextTrimming.CharacterEllipsis};
            var online = new Image { Stretch = Stretch.None, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            var desc = new TextBlock { Foreground = Brushes.VK_157_167_178, Margin = new Thickness(113, 47, 40, 0), TextTrimming = TextTrimming.CharacterEllipsis,
                FontSize = 14.667, CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight };

            result.Children.Add(photo);
            result.Children.Add(center);
            center.Children.Add(name);
            result.Children.Add(desc);
            center.Children.Add(online);

            center.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            center.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            Grid.SetColumnSpan(photo, int.MaxValue);
            Grid.SetColumnSpan(desc, int.MaxValue);
            Grid.SetColumn(online, 1);

            CursorEffect.Set(result, null);
            TiltEffect.Set(result);
            photo.SetBackground(Brushes.VK_67_88_112);
            if (rt != null)
            {
                string id;
                if (rt["group"] != null)
                {
                    id = "-" + rt["group"]["id"];
                    photo.Source = Functions.GetAva(rt["group"], "60", false, false);
                    name.Text = ((string)rt["group"]["name"]).ToViewText();
                }
                else
                {
                    id = (string)rt["profile"]["id"];
                    var data = profilest[id];
                    photo.Source = (BitmapImage)data[0];
                    name.Text = Functions.GetName(rt["profile"]);
                    int st = (int)data[1];
                    if (st != 0)
                    {
                        online.Source = ImagesCache.Get("Others/" + (st == 2 ? "onlineMobile" : "online"), false);
                        online.Margin = new Thickness(7, st == 2 ? 6 : 11, 0, 0);
                    }
                }
                if (rt["description"] != null)
                {
                    desc.Text = ((string)rt["description"]).ToViewText();
                }
                result.Tapped += (o, e) => { Close(); RootFrame.Navigate(typeof(ProfilePage), id); };
            }
            else
            {
                photo.Source = ImagesCache.Get("Holders/link60");
                name.Text = Localizations.OpenLink;
                desc.Text = link;
                result.Tapped += (o, e) =>
                {
                    Close();
                    Links.OpenLink(new Uri((link.Contains("://") ? "" : "http" + (API.Https ? "s" : "") + "://") + link));
                };
            }
            hoverPressed.Set(result, p => result.Background = Brushes.VK_66_79_97, p => result.Background = Brushes.VK_Transparent);
            return result;
        }

        private static void Close(bool can_menu = false)
        {
            session++;
            if (panel == null)
                return;
            if (StaticObjects.Window.Width >= 768)
            {
                panel.Margin = new Thickness(-400, 0, 0, 0);
                Animations.ShowEdgeUI(panel, 400, 0);
            }
            else
            {
                panel.Margin = new Thickness(0, -Convert.ToInt32(StaticObjects.Window.Height), 0, 0);
                Animations.ShowEdgeUI(panel, 0, Convert.ToInt32(StaticObjects.Window.Height));
            }
            var anim2 = Animations.FadeOut(right, 400);
            anim2.Completed += (o, e) =>
            {
                if(current != null)
                    current.IsOpen = false;

                if (can_menu && from_left_menu)
                {
                    if (StaticObjects.Window.Width >= 768)
                        Menu.Full.ShowLeft();
                    else
                    {
                        if (RootFrame.HasCurrentPage)
                            RootFrame.CurrentPage.Page.TopAppBar.IsOpen = true;
                    }
                }
            };


#if !WINDOWS_UWP
            StaticObjects.Window.SizeChanged -= CurrentOnSizeChanged;
            Dispatcher.AcceleratorKeyActivated -= OnAcceleratorKeyActivated;
#endif
            var pane = InputPane.GetForCurrentView();
            pane.Showing -= PaneOnShowing;
        }

        private static void OnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown)
            {
                var key = e.VirtualKey;

                if (key == VirtualKey.Escape)
                {
                    if (IsTopPopup(current))
                    {
                        e.Handled = true;
                        Close();
                    }
                }
            }
            scr.ScrollByKey(e, current);
        }
        private static void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs i)
        {
            container.Width = right.Width = StaticObjects.Window.Width;
            container.Height = right.Height = StaticObjects.Window.Height;
            panel.Width = StaticObjects.Window.Width >= 768 ? 400 : StaticObjects.Window.Width;
        }
    }
}
