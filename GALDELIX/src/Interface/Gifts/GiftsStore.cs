/*
 * Shows a gift catalogue for one user in two stages. Show opens a small loading overlay with a
 * spinner and sends one script that fetches the user's name, the account balance and the gift
 * catalogue. It then closes the loader and hands the response array to OpenPopup, which builds a
 * scrollable card with a header, a balance strip and one horizontal row of gift tiles per
 * category; tiles and "show all" links open GiftsPage or GiftsCategory and pass this instance
 * along. The loader's state lives in pp, while the catalogue's popup, card, backdrop and viewer
 * are kept in the mg_popup and manage_ fields so that Changed, the second Escape handler and
 * CloseManage can reach them after OpenPopup returns. The loader's resize handler is dropped when
 * pp closes, while CloseManage drops the catalogue's resize handler and both key handlers.
 */
using System;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using static GALDELIX.Common.Core.API;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Profile;
using Animations = GALDELIX.Common.Helpers.Animations;

namespace GALDELIX.Interface.Gifts
{
    public sealed partial class GiftsStore
    {
        /// <summary>
        /// Loading overlay popup; ClosePP, CurrentOnSizeChanged and the first Escape handler all
        /// act on it, and ClosePP and that handler do nothing while it is null.
        /// </summary>
        public AdvancedPopup pp;

        /// <summary>
        /// Catalogue popup, assigned at the end of OpenPopup and read by the second Escape handler
        /// to check that it is the top popup before closing.
        /// </summary>
        public AdvancedPopup mg_popup;

        /// <summary>
        /// The 604-wide catalogue card; Changed resizes it, and the Escape handler reaches the
        /// backdrop through its Parent chain (card, then ScrollViewer, then Grid).
        /// </summary>
        public Border manage_popup;
        /// <summary>
        /// Vertical viewer holding the card; Changed keeps it at window size and the Escape handler
        /// passes keys to it for scrolling.
        /// </summary>
        private ScrollViewer manage_viewer;
        private Grid manage_back;

        /// <summary>
        /// StackPanel holding the catalogue content, filled top to bottom in OpenPopup.
        /// </summary>
        private StackPanel grid;

        /// <summary>
        /// uid, name, ava and profile are Show's arguments, kept to be forwarded to GiftsCategory
        /// and GiftsPage; uid is also written into the request script.
        /// </summary>
        private string uid;
        private string name;
        private BitmapImage ava;
        private ProfilePage profile;

        /// <summary>
        /// One instance registers the hover and press effects for the close icons, the "show all"
        /// links and every gift tile.
        /// </summary>
        private readonly HoverPressed hoverPressed = new HoverPressed();

        /// <summary>
        /// Async void, so callers cannot await it; any failure of the request or parsing is caught
        /// and only closes the loader.
        /// </summary>
        public async void Show(string u, BitmapImage av, string n, ProfilePage p)
        {
            uid = u;
            ava = av;
            name = n;
            profile = p;

            pp = new AdvancedPopup();

            // Tag = true marks this backdrop as a close target for the Tapped handler below, which
            // closes on any tapped element whose Tag is a bool.
            var back = new Grid
            {
                Height = StaticObjects.Window.Height,
                Width = StaticObjects.Window.Width,
                Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                Tag = true,
            };

            #region Вызов окна
            // Placeholder card for the spinner; ClosePP finds it as Children[0] of the backdrop,
            // so it must be added before the close icon.
            var brd = new Border
            {
                Width = 100,
                Height = 100,
                BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            // Detached again in the pp.Closed handler.
            StaticObjects.Window.Changed += CurrentOnSizeChanged;

            // Detached in CloseManage.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

            var exist = new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/closeOverlay"),
                Tag = true,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 40, 40, 0),
                Opacity = 0.4
            };
            hoverPressed.Set(exist, (e) =>
            {
                exist.Opacity = 0.6;
            }, (e) =>
            {
                exist.Opacity = 0.4;
            }, (e) =>
            {
                exist.Opacity = 0.8;
            });
            CursorEffect.Set(exist);
            exist.Tapped += (a,b) =>
            {
                ClosePP();
            };

            // Order matters: ClosePP casts Children[0] to Border, so the card goes in first and
            // the close icon second.
            back.Children.Add(brd);
            back.Children.Add(exist);

            pp.Child = back;
            pp.IsOpen = true;

            Animations.FadeIn(back, 400);
			Animations.PopupInAnimation(brd);
            // Sizes the backdrop to the window once at start; the handler ignores its arguments.
            CurrentOnSizeChanged(null, null);
            #endregion

            var progr = new ProgressRing
            {
                Height = 40,
                Width = 40,
                Foreground = Brushes.VK_88_133_184,
                IsActive = true,
                Margin = new Thickness(20),
                MinHeight = 375
            };
            brd.Child = progr;

            var b4 = back;
            // Closes the loader when the tapped element's Tag is a bool; the backdrop and the
            // close icon carry Tag = true, while the card and spinner have no Tag and are ignored.
            b4.Tapped += (a, b) =>
            {
                var d = (FrameworkElement)b.OriginalSource;
                if (d.Tag != null && d.Tag.GetType() == typeof(bool))
                {
                    ClosePP();
                }

            };


            // Only the loader's resize handler is removed here; the key handler stays until
            // CloseManage.
            pp.Closed += (o, e) =>
            {
                if (pp != null)
                {
                    pp.IsOpen = false;
                    StaticObjects.Window.Changed -= CurrentOnSizeChanged;
                }
            };

            try
            {
                // One execute call runs three methods and returns [a,b,c], so under "response"
                // index 0 is the users array, 1 the balance object and 2 the catalogue; OpenPopup
                // reads json[0][0]["first_name"], json[1]["votes"] and json[2] as the list of
                // categories.
                var n2 = JToken.Parse(await execute.run("var a=API.users.get({user_ids:" + uid + ",fields:\"first_name_gen\"});" +
                                               "var b=API.account.getBalance();" +
                                               "var c=API.gifts.getCatalog({user_id:" + uid + ",no_inapp:1});" +
                                               "return[a,b,c];"))["response"];

                // The loader is closed before the catalogue opens; on failure it is closed and
                // nothing else is shown.
                ClosePP();
                OpenPopup(n2);
            }
            catch
            {
                ClosePP();
            }
        }

        /// <summary>
        /// Plays the card's exit animation and a 400 ms fade of the backdrop, and sets IsOpen to
        /// false only when the fade completes so both animations stay visible; pp itself is left
        /// assigned.
        /// </summary>
        private void ClosePP()
        {
            if (pp == null) return;

            Animations.PopupOutAnimation((Border)((Grid)pp.Child).Children[0]);

            var sb = Animations.FadeOut(pp.Child, 400);
            sb.Completed += (o, e) =>
            {
                if (pp != null) pp.IsOpen = false;
            };
        }
		
        /// <summary>
        /// Keeps the loader backdrop at window size; needs pp assigned with a Grid as its Child.
        /// </summary>
        private void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            var b = (Grid) pp.Child;
            b.Height = StaticObjects.Window.Height;
            b.Width = StaticObjects.Window.Width;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // Acts only on a KeyDown of Escape while the loader is the top popup, so Escape
            // pressed with another popup above it is left alone; Handled stops further handling of
            // the key.
            if (pp == null || args.EventType != CoreAcceleratorKeyEventType.KeyDown || args.VirtualKey != VirtualKey.Escape || !pp.IsTopPopup()) return;
            args.Handled = true;
            ClosePP();
        }

        /// <summary>
        /// Builds and opens the catalogue from the response array; the whole body is in a try, so
        /// if parsing fails before popup.IsOpen is set the catalogue simply does not appear.
        /// </summary>
        private void OpenPopup(JToken json)
        {
            try
            {
                var popup = new AdvancedPopup
                {
                    CanSimpleClose = false,
                };

                var back = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                    Tag = true,
                };

                // Sized to the window here and kept in step by Changed, so the card scrolls
                // vertically when it is taller than the window.
                var viewer = new ScrollViewer
                {
                    Height = StaticObjects.Window.Height,
                    Width = StaticObjects.Window.Width,
                    Style = (Style)App.Current.Resources["ViewerVertical"],
                    Tag = true
                };

                var brd = new Border
                {
                    Width = 604,
                    BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
                    BorderThickness = new Thickness(2),
                    Background = Brushes.VK_White,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };

                // Stored in the field as well as the local, so the panel stays reachable after
                // this method returns.
                var grid = this.grid = new StackPanel
                {
                    Margin = new Thickness(0, 0, 0, -12)
                };

                // Passes the votes count and three localized word forms to GetPadegedPhrase; the
                // text it returns is shown in the balance strip and also forwarded to
                // GiftsCategory and GiftsPage.
                var bal = Functions.GetPadegedPhrase((int)json[1]["votes"], Localizations.vote1, Localizations.vote2, Localizations.vote3);



                #region top

                // Coloured header band: with a top margin of -1 and a bottom margin of -79 its net
                // height in the StackPanel is 79 - 1 - 79 = -1, so the title added next is drawn
                // over it.
                grid.Children.Add(new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = Brushes.VK_93_128_168,
                    Height = 79,
                    Margin = new Thickness(0, -1, 0, -79)
                });

                grid.Children.Add(new TextBlock
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.Light,
                    Foreground = Brushes.VK_White,
                    Text = Localizations.ChooseGiftFor + " " + ((string)json[0][0]["first_name"]).ToViewText(),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(28, 29, 28, 42),
                });

                // Balance strip; the -19 top margin pulls it up into the title's 42-pixel bottom
                // margin.
                var top = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Height = 48,
                    Background = Brushes.VK_239_241_243,
                    Margin = new Thickness(0, -19, 0, 12)
                };

                var ppp = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Top,
                    Orientation = Orientation.Horizontal,
                    Margin = new Thickness(0, 15, 0, 0)
                };
                ppp.Children.Add(new TextBlock
                {
                    FontWeight = FontWeights.SemiLight,
                    FontSize = 14.667,
                    Foreground = Brushes.VK_58_72_89,
                    CharacterSpacing = 20,
                    Text = Localizations.YourBalance + ":",
                    Margin = new Thickness(0, 0, 4, 0)
                });
                ppp.Children.Add(
                    new TextBlock
                    {
                        FontWeight = FontWeights.SemiBold,
                        FontSize = 14.667,
                        Foreground = Brushes.VK_58_72_89,
                        CharacterSpacing = 20,
                        Text = bal
                    });

                grid.Children.Add(top);
                top.Children.Add(ppp);

                #endregion

                // One body block per category in json[2].
                foreach (var list in json[2])
                {
                    #region категория

                    // The header band, title and balance strip are the first three children, so
                    // the divider is skipped before the first category and added before each later
                    // one.
                    if (grid.Children.Count != 3)
                    {
                        grid.Children.Add(new Grid
                        {
                            Background = Brushes.VK_225_227_230,
                            Height = 1,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Top,
                            Margin = new Thickness(0, -13, 0, 12)
                        });
                    }

                    var body = new Grid
                    {
                        Height = (string)list["name"] != "stickers" ? 290 : 182,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                    };

                    #region заголовок категории
                    body.Children.Add(new TextBlock
                    {
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_73_120_173,
                        Text = ((string)list["title"]).ToViewText(),
                        Margin = new Thickness(28, 9, 0, 0)
                    });

                    var full = new TextBlock
                        {
                            HorizontalAlignment = HorizontalAlignment.Right,
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            FontWeight = FontWeights.SemiBold,
                            Foreground = Brushes.VK_73_120_173,
                            Text = Localizations.ShowAll,
                            Margin = new Thickness(0, 15, 28, 0),
                        };


                    CursorEffect.Set(full);
                    hoverPressed.Set(full, (e) =>
                    {
                        full.Opacity = 0.8;
                    }, (e) =>
                    {
                        full.Opacity = 1;
                    }, (e) =>
                    {
                        full.Opacity = 0.4;
                    });
                    body.Children.Add(full);

                    {
                        var full2 = full;
                        // Opens the full view of this category, passing the whole category token,
                        // the balance text and this instance.
                        full2.Tapped += (o, e) =>
                        {
                            new GiftsCategory().Show(uid, list, bal, this, ava, name, profile);
                        };
                    }
                    #endregion

                    #region список описаний подарков

                    var scroll = new ScrollViewer
                    {
                        Style = (Style)App.Current.Resources["ViewerHorizontal"],
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                        Margin = new Thickness(0, 41, 0, 0)
                    };
                    var listPanel = new WrapPanel
                    {
                        Orientation = Orientation.Vertical,
                        Margin = new Thickness(16, 0, 28, 0)
                    };

                    foreach (var g in list["items"])
                    {
                        var d = new Grid
                        {
                            Height = 96,
                            Width = 96,
                            Margin = new Thickness(12, 12, 0, 0),
                            Background = Brushes.VK_Transparent,
                            IsTapEnabled = true
                        };
                        d.Children.Add(new Image
                        {
                            Stretch = Stretch.Uniform,
                            Height = 96,
                            Width = 96,
                            Source = ImagesCache.Get((string)g["gift"]["thumb_" + (StaticObjects.Window.Scale == 180 ? 256 : 96)]),
                        });
                        // Price badge, collapsed until the pointer is over the tile.
                        var cost = new Grid();
                        cost.HorizontalAlignment = HorizontalAlignment.Center;
                        cost.VerticalAlignment = VerticalAlignment.Bottom;
                        cost.Height = 20;
                        cost.Background = Brushes.GetOpacity(Brushes.VK_221_228_235, 230);
                        cost.Visibility = Visibility.Collapsed;
                        cost.Margin = new Thickness(0, 0, 0, 4);
                        cost.Children.Add(new TextBlock
                        {
                            FontSize = 12,
                            CharacterSpacing = 20,
                            FontWeight = FontWeights.SemiBold,
                            Foreground = Brushes.VK_70_104_140,
                            Text = (g["price_str"] != null ? (string)g["price_str"] : "").ToViewText(),
                            Margin = new Thickness(7, 3, 7, 0)
                        });

                        d.Children.Add(cost);
                        listPanel.Children.Add(d);

                        CursorEffect.Set(d);
                        // Any "disabled" key, whatever its value, dims the tile to 0.4 and gives
                        // it neither the hover badge nor a tap action.
                        if (g["disabled"] == null)
                        {
                            hoverPressed.Set(d, (e) =>
                            {
                                cost.Visibility = Visibility.Visible;
                            }, (e) =>
                            {
                                cost.Visibility = Visibility.Collapsed;
                            });

                            var d2 = d;
                            d2.Tapped += async (o, e) =>
                            {
                                // Opens the gift page for this item with the category's "name" as
                                // the last argument.
                                var r = await new GiftsPage().Show(uid, g, this, null, bal, ava, name, profile, (string)list["name"]);
                            };
                        }
                        else
                        {
                            d.Opacity = 0.4;
                        }
                    }

                    scroll.Content = listPanel;
                    body.Children.Add(scroll);

                    #endregion

                    grid.Children.Add(body);

                    #endregion
                }

                // Close icon for the catalogue; the backdrop's tap handler checks for this exact
                // instance rather than its Tag.
                var exist = new Image
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/closeOverlay"),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 40, 40, 0),
                    Opacity = 0.4,
                    Tag = true
                };


                hoverPressed.Set(exist, (e) =>
                {
                    exist.Opacity = 0.6;
                }, (e) =>
                {
                    exist.Opacity = 0.4;
                }, (e) =>
                {
                    exist.Opacity = 0.8;
                });
                CursorEffect.Set(exist);

                back.Tapped += (o, e) =>
                {
                    var w = e.OriginalSource;
                    // Closes when the tap hit the close icon, or a Grid whose first child is a
                    // ScrollContentPresenter, as the viewer's own template grid would be; taps on
                    // the area around the card close it, while taps inside the card do not.
                    if (w == exist ||
                        (w.GetType() == typeof(Grid) && ((Grid)w).Children.Count > 0 && ((Grid)w).Children[0].GetType() == typeof(ScrollContentPresenter)))
                    {
                        CloseManage(popup, brd, back);
                    }
                };

                // Visual tree is popup, backdrop, viewer, card, content; the close icon is added
                // after the viewer so it sits on top, and the Escape handler relies on the card's
                // Parent being the viewer and the viewer's Parent being the backdrop.
                popup.Child = back;

                back.Children.Add(viewer);
                viewer.Content = brd;
                brd.Child = grid;
                back.Children.Add(exist);
                popup.IsOpen = true;

                // These fields must be set before the Changed call below, which reads them.
                manage_popup = brd;
                manage_back = back;
                manage_viewer = viewer;
                mg_popup = popup;

                // Both handlers are detached in CloseManage.
                StaticObjects.Window.Changed += Changed;
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;
                // Applies the current window size once before the opening animations.
                Changed(null, null);
                Animations.FadeIn(back, 400);
                Animations.PopupInAnimation(brd);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes the catalogue for good: its resize and key handlers go, then the card leaves and
        /// the popup closes once the backdrop has faded.
        /// </summary>
        public void CloseManage(AdvancedPopup popup, Border brd, Grid back)
        {
            StaticObjects.Window.Changed -= Changed;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated2;
            // Also removes the loader's Escape handler, which the pp.Closed handler leaves
            // attached.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            Animations.PopupOutAnimation(brd);
            // The popup closes only after the 400 ms fade, so the exit animations are seen.
            Animations.FadeOut(back, 400).Completed += (o, e) => popup.IsOpen = false;
        }

        /// <summary>
        /// Escape closes the catalogue only while it is the top popup; every key is then passed to
        /// ScrollByKey for keyboard scrolling, and any exception, for example before the fields are
        /// set, is swallowed.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated2(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && mg_popup.IsTopPopup())
                {
                    e.Handled = true;
                    // The backdrop is reached through the card's Parent chain rather than the
                    // manage_back field.
                    CloseManage(mg_popup, manage_popup, (Grid)((ScrollViewer)manage_popup.Parent).Parent);
                }
                manage_viewer.ScrollByKey(e, mg_popup);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the backdrop and viewer at window size and chooses the card layout from the window
        /// width.
        /// </summary>
        private void Changed(object sender, WindowSizeChangedEventArgs e)
        {
            manage_back.Height = manage_viewer.Height = StaticObjects.Window.Height;
            manage_back.Width = manage_viewer.Width = StaticObjects.Window.Width;

            // 804 is the 604-pixel card plus 200; at a width of 1000 the card stays 604 wide with
            // 30-pixel margins above and below.
            if (StaticObjects.Window.Width >= 804)
            {
                manage_popup.Width = 604;
                manage_popup.Margin = new Thickness(0, 30, 0, 30);
            }
            else
            {
                // At a width of 700 the card becomes 704 wide, 4 more than the window, the same as
                // its two 2-pixel borders, and gets 100-pixel margins above and below.
                manage_popup.Width = StaticObjects.Window.Width + 4;
                manage_popup.Margin = new Thickness(0, 100, 0, 100);
            }
        }
    }
}
