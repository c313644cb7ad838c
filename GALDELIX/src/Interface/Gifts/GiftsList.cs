/*
 * Shows one user's received gifts in a modal overlay. Show opens a small loading card, runs one
 * execute request for the first page of gifts, their senders' names and avatars, and the owner's
 * genitive first name, then closes the card and passes the reply to OpenPopup, which builds the
 * scrollable list. Scrolling reaches proloading, which gates on proload.Can and starts ProloadRun
 * for the next page at proload.Offset; it retries every 500 ms after a failure while
 * is_actual_page is true. AddPerson appends one card per gift to the shared StackPanel grid, and
 * CloseManage tears the list down and stops further loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Text;
using Windows.Foundation;
using System.Threading.Tasks;
using Windows.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Gifts
{
    public sealed partial class GiftsList
    {
        /// <summary>
        /// Loading overlay from Show; ClosePP, CurrentOnSizeChanged and the first Escape handler
        /// all read it, so it must be assigned before any of them runs.
        /// </summary>
        private AdvancedPopup pp;
        /// <summary>
        /// The list popup and its parts are kept in fields because the resize handler, the key
        /// handler and the profile tap reach the list through them after OpenPopup has returned.
        /// </summary>
        private AdvancedPopup mg_popup;
        private Border manage_popup;
        private ScrollViewer manage_viewer;
        private Grid manage_back;
        /// <summary>
        /// Holds, in order, the header band, the title, the first page of cards, nuller, and then
        /// any later pages, which land after nuller.
        /// </summary>
        private StackPanel grid;
        private string uid;
        private TextBlock nuller;
        private readonly HoverPressed hoverPressed = new HoverPressed();
        private readonly Proload proload = new Proload();
        /// <summary>
        /// Page size for both requests; Changed recomputes it on each resize, so later pages use
        /// the size in force when they are fetched.
        /// </summary>
        private int partion = Functions.GetPartion(5);
        /// <summary>
        /// Cleared only by CloseManage; ProloadRun checks it before each retry.
        /// </summary>
        private bool is_actual_page = true;

        public async void Show(string u)
        {
            uid = u;
            pp = new AdvancedPopup();

            Grid back = new Grid();
            back.Height = StaticObjects.Window.Height;
            back.Width = StaticObjects.Window.Width;
            back.Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102);
            // Only a tapped element whose Tag is a bool closes the loading card: the backdrop and
            // close icon carry true, while the card and spinner carry no tag, so taps on them are
            // ignored.
            back.Tag = true;

            Border brd = new Border();
            brd.Width = 100;
            brd.Height = 100;
            brd.BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26);
            brd.BorderThickness = new Thickness(2);
            brd.Background = Brushes.VK_White;
            brd.VerticalAlignment = VerticalAlignment.Center;
            brd.HorizontalAlignment = HorizontalAlignment.Center;

            // Both this handler and the Escape handler below are removed in CloseManage together
            // with the list's own handlers.
            StaticObjects.Window.Changed += CurrentOnSizeChanged;

            Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

            Image exist = new Image();
            exist.Stretch = Stretch.None;
            exist.Source = ImagesCache.Get("Others/closeOverlay", false);
            exist.Tag = true;
            exist.VerticalAlignment = VerticalAlignment.Top;
            exist.HorizontalAlignment = HorizontalAlignment.Right;
            exist.Margin = new Thickness(0, 40, 40, 0);
            exist.Opacity = 0.4;

            hoverPressed.Set(exist,
                (FrameworkElement e) => { exist.Opacity = 0.6; },
                (FrameworkElement e) => { exist.Opacity = 0.4; },
                (FrameworkElement e) => { exist.Opacity = 0.8; });

            CursorEffect.Set(exist);

            //При клике закрыть всплывающее окно
            exist.Tapped += delegate (object o, TappedRoutedEventArgs e)
                {
                    ClosePP();
                };

            back.Children.Add(brd);
            back.Children.Add(exist);
            pp.Child = back;

            pp.IsOpen = true;

            GALDELIX.Common.Helpers.Animations.FadeIn(back, 400);
            GALDELIX.Common.Helpers.Animations.PopupInAnimation(brd);
            // Sizes the backdrop to the window once now; the handler ignores both arguments, so
            // nulls are fine.
            CurrentOnSizeChanged(null, null);

            brd.Child = new ProgressRing { Height = 40, Width = 40, Foreground = Brushes.VK_88_133_184, IsActive = true, Margin = new Thickness(20), MinHeight = 375 };

            back.Tapped += delegate (object o, TappedRoutedEventArgs e)
            {
                var s = (FrameworkElement)e.OriginalSource;
                if (s.Tag != null && s.Tag.GetType() == typeof(bool))
                {
                    ClosePP();
                }
            };

            pp.Closed += delegate
            {
                if (pp != null)
                {
                    pp.IsOpen = false;
                }
            };

            try
            {
                // The script returns [a,b,c]: a is the gift page of partion items from
                // proload.Offset (0 on the first call), b holds the senders of a's items with
                // photos, c is the owner with first_name_gen, read later as json[0], json[1] and
                // json[2].
                JToken json = JToken.Parse(await API.execute.run("var a=API.gifts.get({count:" + partion + ",offset:" + proload.Offset + ",user_id:" + uid + "});var b=API.users.get({user_ids:a.items@.from_id,fields:\"photo_50,photo_100\"});var c=API.users.get({user_ids:" + uid + ",fields:\"first_name_gen\"});return[a,b,c];"))["response"];

                // The loading card closes on success and on failure alike; on failure nothing else
                // is shown.
                ClosePP();
                OpenPopup(json);
            }
            catch
            {
                ClosePP();
            }
        }


        private void ClosePP()
        {
            if (pp == null)
                return;

            // The card is Children[0] because it was added to back before the close icon; it
            // animates out while the whole backdrop fades, and the popup closes when the fade
            // completes.
            GALDELIX.Common.Helpers.Animations.PopupOutAnimation((Border)((Grid)pp.Child).Children[0]);
            Storyboard animationHide = GALDELIX.Common.Helpers.Animations.FadeOut(pp.Child, 400);
            animationHide.Completed += delegate
            {
                if (pp != null)
                {
                    pp.IsOpen = false;
                }
            };
        }


        private void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // Relies on pp.Child being the backdrop Grid built in Show.
            Grid gpro = (Grid)pp.Child;
            gpro.Height = StaticObjects.Window.Height;
            gpro.Width = StaticObjects.Window.Width;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // Escape closes the loading card only when Functions.IsTopPopup says it is topmost,
            // and marks the key handled so it is not used again.
            if (pp != null && args.EventType == CoreAcceleratorKeyEventType.KeyDown && args.VirtualKey == VirtualKey.Escape)
                if (Functions.IsTopPopup(pp))
                {
                    args.Handled = true;
                    ClosePP();
                }
        }

        /// <summary>
        /// Builds backdrop Grid &gt; ScrollViewer &gt; Border card &gt; StackPanel grid, plus a
        /// close icon on the backdrop. Everything runs in a try with an empty catch, so a reply
        /// missing any expected field leaves no list on screen.
        /// </summary>
        private void OpenPopup(JToken json) {
            try
            {
                AdvancedPopup popup = new AdvancedPopup { CanSimpleClose = false };

                Grid back = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102), Tag = true };
                ScrollViewer viewer = new ScrollViewer { Height = StaticObjects.Window.Height, Width = StaticObjects.Window.Width, Style = (Style)Application.Current.Resources["ViewerVertical"], Tag = true };
                Border brd = new Border { Width = 570, BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26), BorderThickness = new Thickness(2), Background = Brushes.VK_237_242_247, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                grid = new StackPanel { Margin = new Thickness(0, 0, 0, 8), Background = Brushes.VK_237_242_247 };

                // json[2][0] is the owner record from the script's third query.
                string name = Functions.ToViewText((string)json[2][0]["first_name_gen"]);

                // The bottom margin of -80 cancels the band's own height in the StackPanel, so the
                // title that follows is drawn over the blue band.
                grid.Children.Add(new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch, Background = Brushes.VK_93_128_168, Height = 80, Margin= new Thickness(0,-2,0,-80) });
                grid.Children.Add(new TextBlock { FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_White, Text = GALDELIX.Common.Core.Localizations.GiftsOf + " " + name, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(28, 29, 28, 42) });
            
                // Maps each sender id string to {name, 50 px avatar}; AddPerson looks entries up
                // by the gift's from_id and casts them back in this order.
                Dictionary<string, object[]> userdict = json[1].ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u), Functions.GetAva(u, "50", true) });

                foreach (JToken gift in json[0]["items"])
                    AddPerson(gift, userdict);
                
                // Example: with a total count of 12 and a page size of 5, Offset goes 5, 10, 15
                // and Can stays true after the first two pages and turns false after the third.
                proload.Offset += partion;
                proload.Can = (int)json[0]["count"] > proload.Offset;

                // Added after the first page's cards, so the list is empty exactly when grid holds
                // three children: band, title and nuller.
                nuller = new TextBlock { Margin = new Thickness(28, 9, 0, 15), Text = Localizations.NoGifts, Visibility = Visibility.Collapsed, Foreground = Brushes.VK_139_143_148, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light };
                grid.Children.Add(nuller);

                // Scroll changes on the viewer are routed to proloading, which fetches the next
                // page.
                Functions.CreateProloading(viewer, new EventHandler<ScrollViewerViewChangingEventArgs>(proloading));

                Image exist = new Image();
                exist.Stretch = Stretch.None;
                exist.Source = ImagesCache.Get("Others/closeOverlay", false);
                exist.VerticalAlignment = VerticalAlignment.Top;
                exist.HorizontalAlignment = HorizontalAlignment.Right;
                exist.Margin = new Thickness(0, 40, 40, 0);
                exist.Opacity = 0.4;
                exist.Tag = true;

                hoverPressed.Set(exist,
                    (FrameworkElement e) => { exist.Opacity = 0.6; },
                    (FrameworkElement e) => { exist.Opacity = 0.4; },
                    (FrameworkElement e) => { exist.Opacity = 0.8; });

                CursorEffect.Set(exist);

                //При клике закрыть всплывающее окно
                back.Tapped += delegate (object o, TappedRoutedEventArgs e)
                    {
                        // Besides the close icon, only a Grid whose first child is a
                        // ScrollContentPresenter closes the list, so taps that land on the card or
                        // its contents do nothing.
                        var s = e.OriginalSource;
                        if (s == exist || (s.GetType() == typeof(Grid) && ((Grid)s).Children.Count > 0 && ((Grid)s).Children[0].GetType() == typeof(ScrollContentPresenter)))
                            CloseManage(popup, brd, back, true);
                    };

                popup.Child = back;
                back.Children.Add(viewer);
                viewer.Content = brd;
                brd.Child = grid;

                back.Children.Add(exist);

                popup.IsOpen = true;

                // Stored after the tree is built because Changed and the second key handler
                // dereference these fields without null checks.
                manage_popup = brd;
                manage_back = back;
                manage_viewer = viewer;
                mg_popup = popup;

                // Subscribed only now, since Changed needs the manage_* fields set just above.
                StaticObjects.Window.Changed += Changed;

                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;

                Changed(null, null);
        
                // Three children means band, title and nuller with no gift cards, so the "no
                // gifts" text shows.
                nuller.Visibility = grid.Children.Count == 3 ? Visibility.Visible : Visibility.Collapsed;

                GALDELIX.Common.Helpers.Animations.FadeIn(back, 400);
                GALDELIX.Common.Helpers.Animations.PopupInAnimation(brd);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Can is cleared before the fetch starts so that further scroll events during the request
        /// do not start a second one; only a successful ProloadRun sets it again.
        /// </summary>
        private void proloading(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can)
            {
                proload.Can = false;

                nuller.Visibility = Visibility.Collapsed;
                ProloadRun();
            }
        }

        /// <summary>
        /// Fetches one more page with the same script minus the owner query. added_from stays -1
        /// until cards start being added, so the catch removes only cards added by this attempt and
        /// a failed parse removes nothing.
        /// </summary>
        private async void ProloadRun() {
            bool err = false;
            int added_from = -1;

            try
            {
                string post = await API.execute.run("var a=API.gifts.get({count:" + partion + ",offset:" + proload.Offset + ",user_id:" + uid + "});var b=API.users.get({user_ids:a.items@.from_id,fields:\"photo_50,photo_100\"});return[a,b];");
                JToken json = JToken.Parse(post)["response"];

                Dictionary<string, object[]> userdict = json[1].ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u), Functions.GetAva(u, "50", true) });

                added_from = grid.Children.Count;
                // Gifts whose sender is missing from the users reply are skipped here, so one such
                // gift cannot fail the whole page.
                foreach (JToken gift in json[0]["items"])
                    if (userdict.ContainsKey((string)gift["from_id"]))
                        AddPerson(gift, userdict);

                proload.Offset += partion;
                proload.Can = (int)json[0]["count"] > proload.Offset;
            }
            catch
            {
                err = true;
                if (added_from >= 0)
                    while (grid.Children.Count > added_from)
                        grid.Children.RemoveAt(added_from);
            }

            // After a failure Can stays false, so scrolling cannot start a parallel load while
            // this retries every 500 ms; the loop ends once CloseManage clears is_actual_page.
            if (err)
            {
                //Делаем небольшую паузу перед следующей попыткой
                await Task.Delay(500);

                //и продолжаем, пока не добьемся требуемого результата
                if (is_actual_page)
                    ProloadRun();
            }
        }

        /// <summary>
        /// Builds one gift card and appends it to grid: sender avatar, name and date, the 256 px
        /// gift image, an optional message, an optional privacy note and, on the viewer's own list,
        /// a delete menu.
        /// </summary>
        private void AddPerson(JToken gift, Dictionary<string, object[]> users)
        {
            string id = (string)gift["from_id"];

            // Gifts whose from_id is "0" get no card.
            if (id == "0")
                return;

            // This throws if the sender is missing from the users reply. In OpenPopup that drops
            // the whole overlay; ProloadRun skips such gifts before calling here.
            object[] data = users[id];

            // All children share the card's single cell and are placed by top margins: the photo
            // spans 90 to 346, so a message with a top margin of 362 starts below it.
            Grid result = new Grid { Background = Brushes.VK_White, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(28, 0, 28, 10) };

            Grid profile = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(20, 20, 44, 0), IsTapEnabled = true, Background = Brushes.VK_Transparent };
            profile.Children.Add(new BImage(true) { Height = 50, Width = 50, Source = (BitmapImage)data[1] });
            profile.Children.Add(new TextBlock { FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Text = (string)data[0], Margin = new Thickness(61, 2, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis, Foreground = Brushes.VK_71_116_168, VerticalAlignment = VerticalAlignment.Top});
            profile.Children.Add(new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Text = Functions.CalcDateWas((string)gift["date"], false, true), Margin = new Thickness(61, 32, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis, Foreground = Brushes.VK_139_143_148, VerticalAlignment = VerticalAlignment.Top});

            Grid photo = new Grid { Height = 256, Width = 256, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 90, 0, 20) };
            photo.Children.Add(new Image { Stretch = Stretch.Uniform, Source = ImagesCache.Get((string)gift["gift"]["thumb_256"]) });

            result.Children.Add(profile);
            result.Children.Add(photo);

            if (gift["message"] != null && (string)gift["message"] != "")
            {
                result.Children.Add(new TextBlock { FontWeight = FontWeights.Light, FontSize = 21.333, CharacterSpacing = 10, LineHeight = 20, Margin = new Thickness(20, 362, 20, 18), TextWrapping = TextWrapping.Wrap, Foreground = Brushes.VK_46_48_51, Text = Functions.ToViewText((string)gift["message"], TextWrapping.Wrap), TextAlignment = TextAlignment.Left });
            }

            // Grows the bottom margin of the last child so far (photo or message) to leave room
            // for the bottom-aligned note: a photo's 20 becomes 60, a message's 18 becomes 38.
            if (gift["privacy"] != null && (int)gift["privacy"] == 1)
            {
                FrameworkElement e = (FrameworkElement)result.Children.Last();
                e.Margin = new Thickness(e.Margin.Left, e.Margin.Top, e.Margin.Right, e.Margin.Bottom + (e.GetType() == typeof(TextBlock) ? 20 : 40));
                result.Children.Add(new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Left, LineHeight = 20, Margin = new Thickness(20, 0, 20, 18), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom, Text = GALDELIX.Common.Core.Localizations.Long_PrivateGift });
            }

            TiltEffect.Set(profile);

            CursorEffect.Set(profile);

            // The list closes at once without animation and the sender's profile opens by id.
            profile.Tapped += (object o, TappedRoutedEventArgs e) =>
            {
                CloseManage(mg_popup, manage_popup, manage_back, false);
                Locator.Show(id, null);
            };

            // The delete menu exists only when the listed user is the signed-in user.
            if (uid == API.UserId)
            {
                Grid button_cont = new Grid { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true, Background = Brushes.VK_Transparent };
                Image button = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/points",false), Margin = new Thickness(20, 25, 20, 25) };

                CursorEffect.Set(button_cont);

                button_cont.Children.Add(button);
                hoverPressed.Set(button_cont, (FrameworkElement e) => { e.Opacity = 0.8; }, (FrameworkElement e) => { e.Opacity = 1; }, (FrameworkElement e) => { button_cont.Opacity = 0.4; });
                result.Children.Add(button_cont);

                button_cont.Tapped += async delegate (object o, TappedRoutedEventArgs e) {
                    try
                    {
                        // Marking the tap handled stops it from bubbling up to the card and the
                        // list backdrop.
                        e.Handled = true;

                        Dictionary<string, string> variants = new Dictionary<string, string> { { GALDELIX.Common.Core.Localizations.Delete, "delete" } };
                        // The dictionary maps the shown label to a key; the code expects the
                        // chosen key at index 1 of the result.
                        string[] selection_result = await SelectionMenu.ShowAsync(button, variants, new Rect(), false);

                        if(selection_result != null && selection_result[1] == "delete")
                        {
                            string gift_id = (string)gift["id"];
                            string gift_hash = (string)gift["gift_hash"];

                            // The card leaves the view before the request is sent, and the
                            // request's failure is swallowed, so the card is not put back.
                            grid.Children.Remove(result);
                            // The same three-child test as in OpenPopup shows the empty text after
                            // the last card is deleted.
                            nuller.Visibility = grid.Children.Count == 3 ? Visibility.Visible : Visibility.Collapsed;

                            try
                            {
                                await API.gifts.delete(gift_id, gift_hash);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                };
            }

            grid.Children.Add(result);
            
        }

        /// <summary>
        /// Closes the list for good: loading stops and the resize and key handlers go. With
        /// animate the card leaves and the backdrop fades first; without it the popup closes at
        /// once, as when a profile opens from the list.
        /// </summary>
        private void CloseManage(AdvancedPopup popup, Border brd, Grid back, bool animate)
        {
            // Stops ProloadRun's retry loop; an in-flight request still finishes and may add cards
            // to the closed list.
            is_actual_page = false;
            StaticObjects.Window.Changed -= Changed;
            // The loading overlay's resize and Escape handlers are removed here too, so one call
            // detaches every handler Show and OpenPopup added.
            StaticObjects.Window.Changed -= CurrentOnSizeChanged;
            Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated2;
            Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            if (!animate)
            {
                popup.IsOpen = false;
                return;
            }
            GALDELIX.Common.Helpers.Animations.PopupOutAnimation(brd);
            GALDELIX.Common.Helpers.Animations.FadeOut(back, 400).Completed += (o, e) => popup.IsOpen = false;
        }

        /// <summary>
        /// Handles keys for the list: Escape closes it with animation when it is topmost, and keys
        /// are passed to Functions.ScrollByKey to scroll the viewer.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated2(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                // Walks up card > ScrollViewer > backdrop Grid > popup, the tree OpenPopup builds;
                // if the chain differs, the cast throws and the empty catch ignores the key.
                var popup = (AdvancedPopup)((Grid)((ScrollViewer)manage_popup.Parent).Parent).Parent;

                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape)
                    if (Functions.IsTopPopup(popup))
                    {
                        e.Handled = true;
                        CloseManage(popup, manage_popup, (Grid)((ScrollViewer)manage_popup.Parent).Parent, true);
                    }

                Functions.ScrollByKey(manage_viewer, e, popup);
            }
            catch
            {
            }
        }

        private void Changed(object sender, WindowSizeChangedEventArgs e)
        {
            // The new page size applies from the next ProloadRun; Offset has already advanced by
            // whatever size was in force for earlier pages.
            partion = Functions.GetPartion(5);

            manage_viewer.Height = manage_back.Height = StaticObjects.Window.Height;
            manage_viewer.Width = manage_back.Width = StaticObjects.Window.Width;

            // Windows at least 770 wide get a fixed 570 card with 30 px vertical margins.
            if (StaticObjects.Window.Width >= 770)
            {
                manage_popup.Width = 570;
                manage_popup.Margin = new Thickness(0, 30, 0, 30);
            }
            else
            {
                // Narrower windows get a card 4 wider than the window, so with the centred 2 px
                // border its sides fall just outside: a 600 wide window gives a 604 card.
                manage_popup.Width = StaticObjects.Window.Width + 4;
                manage_popup.Margin = new Thickness(0, 100, 0, 100);
            }

        }
    }
}
