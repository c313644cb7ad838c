/*
 * Drives the popups and server calls for managing the current user's videos and video albums:
 * deleting a video, adding videos to an album, editing a video's title, description, privacy and
 * loop flag, and creating, renaming and deleting albums. Most actions change the visible page
 * first (animation, removal, selection cleared, popup closed) and only then await the API request.
 * Many end by calling UpdateAlbumsOnAllPages, which refetches albums in one execute request and
 * rebuilds the album column of every open VideosPage belonging to the current user. Exceptions are
 * caught and ignored, so local changes made before a failing request stay in place.
 */
using Windows.Foundation;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.ViewManagement;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Common.Helpers;
using Windows.UI.Xaml.Automation;

namespace GALDELIX.Interface.Videos
{
    /// <summary>
    /// Shared state is limited to the album-picker fields and VideosPage.current_popup. Methods
    /// taking an AdvancedPage compare its exact runtime type with VideosPage and otherwise cast it
    /// to VideosAlbumPage.
    /// </summary>
    public static class VideosOperations
    {
        /// <summary>
        /// Asks for confirmation next to sender, then deletes only selected[0] of the page. The
        /// item is removed from the page's own items list, while the items, viewer and
        /// viewer_content arguments feed only the height recalculation.
        /// </summary>
        public static void DeleteVideo(FrameworkElement sender, AdvancedPage page, ItemsView items, ScrollViewer viewer, Grid viewer_content)
        {
            // Left offset is 95 while the side Bar is visible and 5 otherwise, so the box clears
            // the Bar. The top offset is Window.Height - 253, so an 800-pixel window gives 547.
            var b = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisVideo, Localizations.DeleteVideo, 272, 144, sender.GetRealRect(),
                new Thickness(Bar.Current.Visibility == Visibility.Visible ? 95 : 5, StaticObjects.Window.Height - 253, 0, 0), 5);
            b.Click += async (o, e) =>
            {
                try
                {
                    // The tag is read before the item is removed and the selection cleared,
                    // because after that the item can no longer be reached. Its first two entries
                    // go to API.video.delete.
                    string[] tg = (string[])((FrameworkElement)(page.GetType() == typeof(VideosPage) ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected)[0].Content).Tag;

                    Animations.ElementRemovedAnimation(new List<ItemsViewItem> { page.GetType() == typeof(VideosPage) ? ((VideosPage)page).selected[0] : ((VideosAlbumPage)page).selected[0] });
                    // Waits 200 ms so the removal animation can play before the element leaves the
                    // view.
                    await Task.Delay(200);

                    (page.GetType() == typeof(VideosPage) ? ((VideosPage)page).items : ((VideosAlbumPage)page).items).RemoveItem((page.GetType() == typeof(VideosPage) ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected)[0]);
                    // With the selection gone, the sticky bottom bar is released and closed.
                    if (page.BottomAppBar != null) {
                        page.BottomAppBar.IsSticky = false;
                        Functions.CloseBars();
                    }
                    VideosPage.CheckNuller(page);

                    (page.GetType() == typeof(VideosPage) ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected).Clear();

                    VideosCompress.CheckHeights(items, "items", viewer.Margin.Top, viewer_content.Margin.Bottom, true, 206, 208);

                    // The server delete runs only after the local removal. A failure is swallowed
                    // and the item stays gone on screen.
                    await API.video.delete(tg[0], tg[1], null, API.UserId);
                    VideosOperations.UpdateAlbumsOnAllPages();
                }
                catch { }
            };
        }

        /// <summary>
        /// Static so the fixed-signature key handler can reach the list of the open picker. Each
        /// MoveToAlbum call overwrites it.
        /// </summary>
        static ScrollViewer move_viewer;

        /// <summary>
        /// Also read by the key handler. It holds the popup from the latest MoveToAlbum call.
        /// </summary>
        static AdvancedPopup move_popup;

        /// <summary>
        /// Shows an album picker and waits until it yields a string. With a page, tapping an album
        /// adds the page's first selected video to it and returns "". Without a page, the tapped
        /// album's id is returned. Closing the picker without a tap returns "", and so does a
        /// failed album fetch.
        /// </summary>
        public static async Task<string> MoveToAlbum(List<JToken> albums, List<ItemsViewItem> selected, VideosPage page, HoverPressed hoverPressed, int column_move, string current_id)
        {
            move_popup = new AdvancedPopup
            {
                IsLightDismissEnabled = true,
                ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } }
            };
            
            // MaxHeight keeps the picker 114 pixels shorter than the window. Its bottom-aligned
            // position is computed from this at the margin step below.
            Border b = new Border
            {
                BorderBrush = Brushes.VK_58_72_89,
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White,
                Width = 276,
                MaxHeight = StaticObjects.Window.Height - 114
            };

            Grid box = new Grid();
            box.Children.Add(new TextBlock { Text = Localizations.ChooseAlbum + ":", FontSize = 14.667, FontWeight = FontWeights.SemiLight, CharacterSpacing = 20, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(20, 22, 0, 0) });
            // The 2-pixel divider sits at y=52, where the scroll viewer starts. The item list's
            // own 2-pixel top margin places it just under the divider.
            box.Children.Add(new Grid { Height = 2, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 52, 0, 0), Background=Brushes.VK_237_242_247 });

            move_viewer = new ScrollViewer { Style = Application.Current.Resources["ViewerVertical"] as Style, Margin = new Thickness(0, 52, 0, 0) };

            ItemsView items = new ItemsView { Orientation = Orientation.Vertical, Margin = new Thickness(0, 2, 0, 0) };
            List<ItemsViewItem> itemss = new List<ItemsViewItem>();

            // null means "no answer yet". The wait loop at the end spins while it stays null, and
            // every exit of the picker sets it to a string.
            string ids = null;

            // Without a supplied list, up to 100 albums are requested. A failing request or parse
            // returns "" before any popup is shown.
            if (albums == null)
            {
                try
                {
                    string raw = await API.video.getAlbums(API.UserId, "100", "1");
                    albums = JToken.Parse(raw)["response"]["items"].ToList();
                }
                catch { return ""; }
            }

            foreach (JToken a in albums)
            {
                List<JToken> album_list = null;
                // CreateAlbum needs a list by ref. A fresh local is passed for each album and then
                // discarded.
                Grid p = VideosVideo.CreateAlbum(a, hoverPressed, ref album_list);
                itemss.Add(new ItemsViewItem { FixedWidth = 274, FixedHeight = 208, Content = p });
                p.Tapped += async (o, e) =>
                {
                    if (page != null)
                    {
                        try
                        {
                            // Only the first selected item's tag is used. With an empty selection
                            // el is null, and the request below throws into the empty catch after
                            // the popup has already closed.
                            string[] el = page.selected.Select(item => (string[])((FrameworkElement)item.Content).Tag).FirstOrDefault();
                            page.ClearSelection();
                            move_popup.IsOpen = false;
                            // Set before the request is awaited, so the waiting caller returns
                            // without waiting for the server.
                            ids = "";

                            await API.video.addToAlbum(API.UserId, (string)a["id"], el[0], el[1]);
                            VideosOperations.UpdateAlbumsOnAllPages();
                        }
                        catch { }
                    }
                    else
                    {
                        // Picker mode: the album id becomes the return value, and closing the
                        // popup ends the wait.
                        ids = (string)a["id"];
                        move_popup.IsOpen = false;
                    }
                };
            }

            items.AddItems(itemss);

            move_popup.Child = b;
            b.Child = box;

            box.Children.Add(move_viewer);
            move_viewer.Content = items;

            // Opened before measuring, because ActualHeight is read right after to place the
            // popup.
            move_popup.IsOpen = true;

            // Arrow keys scroll the album list. This handler is added on every call and is
            // removed when the popup closes.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
            // Forces a measure pass so ActualHeight is valid for the margin computation.
            b.UpdateLayout();

            // Left offset is 5 or 95 for column 0 and 87 further right for any other column,
            // depending on the Bar. The top is MaxHeight - ActualHeight + 5, which keeps the
            // bottom at Window.Height - 109. For an 800-pixel window and a 400-pixel list,
            // MaxHeight is 686 and the top is 291.
            move_popup.Margin = new Thickness((column_move == 0 ? (Bar.Current.Visibility == Visibility.Visible ? 95 : 5) : ((Bar.Current.Visibility == Visibility.Visible) ? 182 : 92)), b.MaxHeight - b.ActualHeight + 5, 0, 0);

            // Also runs on light dismiss. A still-null ids becomes "", so the wait loop ends, and
            // the key handler added above is detached.
            move_popup.Closed += (o, e) =>
            {
                ids = ids ?? "";
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            };

            // Polls every 100 ms. The await yields to the UI thread, so taps and the Closed
            // handler can run meanwhile.
            while (ids == null)
                await Task.Delay(100);

            return ids;
        }

        /// <summary>
        /// Uses the statics from the latest MoveToAlbum call and forwards arrow keys to the
        /// picker's scroll viewer.
        /// </summary>
        static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            move_viewer.ScrollByKey(args, move_popup, null);
        }

        /// <summary>
        /// Builds an edit popup prefilled from json. tg[0] and tg[1] are passed on to EditVideo as
        /// id and owner. There are three ways to submit: Enter in the title, Ctrl+Enter in the
        /// description, or the button. Construction runs inside the try, so a missing json field or
        /// an unparsable privacy value means the popup never opens.
        /// </summary>
        public static void editVideo(string[] tg, JToken json, AdvancedPage page)
        {
            try
            {
                AdvancedPopup popup = new AdvancedPopup
                {
                    IsLightDismissEnabled = true,
                    ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } }
                };
                Border bord = new Border
                {
                    BorderBrush = Brushes.VK_58_72_89,
                    BorderThickness = new Thickness(2),
                    Background = Brushes.VK_White,
                    Width = 310,
                    Height = 499
                };
                // Every child is top-aligned in this single Grid, so the vertical order comes only
                // from the fixed top margins: 68, 88, 148, 167, 244, 324 and 399.
                Grid box = new Grid { Margin = new Thickness(20, 0, 0, 0) };
                TextBlock header_head_tx = new TextBlock
                {
                    FontSize = 21.333,
                    Foreground = Brushes.VK_71_116_168,
                    Text = Localizations.VideoEditing,
                    VerticalAlignment = VerticalAlignment.Top,
                    FontWeight = FontWeights.Light,
                    CharacterSpacing = 10,
                    Margin = new Thickness(0, 21, 0, 0)
                };
                TextBlock box_name = new TextBlock
                {
                    Text = Localizations.Title,
                    FontSize = 14.667,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 68, 0, 0),
                    Foreground = Brushes.VK_139_143_148
                };
                TextBlock box_description = new TextBlock
                {
                    Text = Localizations.Description,
                    FontSize = 14.667,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 148, 0, 0),
                    Foreground = Brushes.VK_139_143_148
                };
                TextBox tx1 = new TextBox
                {
                    IsTextPredictionEnabled = true,
                    IsColorFontEnabled = false,
                    IsSpellCheckEnabled = true,
                    Height = 32,
                    Margin = new Thickness(0, 88, 21, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Style = Application.Current.Resources["TextBoxStyle"] as Style
                };
                TextBox tx2 = new TextBox
                {
                    IsTextPredictionEnabled = true,
                    IsColorFontEnabled = false,
                    IsSpellCheckEnabled = true,
                    Height = 51,
                    Margin = new Thickness(0, 167, 21, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    TextWrapping = TextWrapping.Wrap,
                    Style = Application.Current.Resources["TextBoxStyle"] as Style
                };
                ComboBox cmb1 = new ComboBox
                {
                    Margin = new Thickness(0, 244, 20, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Header = Localizations.WhoCanViewThisVideo_,
                    Style = Application.Current.Resources["ComboBoxStyleLight"] as Style
                };
                // The item order matters: SelectedIndex is sent to the API as is and is mapped
                // back through ConvertPrivacy(null, index), so reordering these changes what gets
                // saved.
                Functions.SetupComboBox(cmb1, new string[]
                {
                    Localizations.AllUsers, Localizations.FriendsOnly, Localizations.FriendsAndTheirFriends, Localizations.OnlyMe
                });
                ComboBox cmb2 = new ComboBox
                {
                    Margin = new Thickness(0, 324, 20, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Header = Localizations.WhoCanCommentOnThisVideo_,
                    Style = Application.Current.Resources["ComboBoxStyleLight"] as Style
                };
                Functions.SetupComboBox(cmb2, new string[]
                {
                    Localizations.AllUsers, Localizations.FriendsOnly, Localizations.FriendsAndTheirFriends, Localizations.OnlyMe
                });
                CheckBox cycle = new CheckBox
                {
                    Style = Application.Current.Resources["CheckBoxStyle"] as Style,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(-3, 399, 0, 0),
                    Content = Localizations.Loop
                };
                CursorEffect.Set(cycle);
                CursorEffect.Set(cmb1);
                CursorEffect.Set(cmb2);
                // The cast expects SetupComboBox to fill Items with ComboBoxItem objects. Any
                // other item type would throw and the popup would not open.
                foreach (object comboBoxItem in cmb1.Items)
                {
                    CursorEffect.Set((ComboBoxItem)comboBoxItem);
                }
                foreach (object comboBoxItem in cmb2.Items)
                {
                    CursorEffect.Set((ComboBoxItem)comboBoxItem);
                }
                // Enabled only while the title is non-empty, through the tx1.TextChanged handler
                // below.
                Button btn = new Button
                {
                    Content = Localizations.EditVideo,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Style = Application.Current.Resources["QButtonStyleDis"] as Style,
                    Margin = new Thickness(0, 0, 17, 17),
                    Height = 38,
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                // The IsOpen check stops further Enter presses from resubmitting once EditVideo
                // has closed the popup.
                tx1.KeyDown += (o, e) =>
                {
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                    {
                        string id = tg[0];
                        string owner_id = tg[1];
                        string name = tx1.Text;
                        string desc = tx2.Text;
                        int priv1 = cmb1.SelectedIndex;
                        int priv2 = cmb2.SelectedIndex;
                        bool repeat = cycle.IsChecked == true;
                        EditVideo(owner_id, id, name, desc, priv1, priv2, repeat, popup, page, json);
                    }
                };
                // Enter without Ctrl turns AcceptsReturn on for just this keypress and off again
                // after a 1 ms await, so only this Enter can insert a line break. Ctrl+Enter
                // submits instead.
                tx2.KeyDown += async (o, e) =>
                {
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                    {
                        if (StaticObjects.ctrl_pressed)
                        {
                            string id = tg[0];
                            string owner_id = tg[1];
                            string name = tx1.Text;
                            string desc = tx2.Text;
                            int priv1 = cmb1.SelectedIndex;
                            int priv2 = cmb2.SelectedIndex;
                            bool repeat = cycle.IsChecked == true;
                            EditVideo(owner_id, id, name, desc, priv1, priv2, repeat, popup, page, json);
                        }
                        else
                        {
                            tx2.AcceptsReturn = true;
                            await Task.Delay(1);
                            tx2.AcceptsReturn = false;
                        }
                    }
                };
                tx1.TextChanged += (o, e) => btn.IsEnabled = tx1.Text != "";
                // Keyboard handlers move VideosPage.current_popup, set below, and are detached
                // when this popup closes.
                InputPane pane = InputPane.GetForCurrentView();
                pane.Showing += PaneOnShowing;
                pane.Hiding += PaneOnHiding;
                btn.Click += (o, e) =>
                {
                    string id = tg[0];
                    string owner_id = tg[1];
                    string name = tx1.Text;
                    string desc = tx2.Text;
                    int priv1 = cmb1.SelectedIndex;
                    int priv2 = cmb2.SelectedIndex;
                    bool repeat = cycle.IsChecked == true;
                    EditVideo(owner_id, id, name, desc, priv1, priv2, repeat, popup, page, json);
                };
                popup.Closed += (o, e) =>
                {
                    pane.Showing -= PaneOnShowing;
                    pane.Hiding -= PaneOnHiding;
                };
                CursorEffect.Set(btn);
                popup.Child = bord;
                bord.Child = box;
                box.Children.Add(header_head_tx);
                box.Children.Add(box_name);
                box.Children.Add(box_description);
                box.Children.Add(tx1);
                box.Children.Add(tx2);
                box.Children.Add(cmb1);
                box.Children.Add(cmb2);
                box.Children.Add(cycle);
                box.Children.Add(btn);
                // With the 499-pixel border, a top of Window.Height - 608 leaves the bottom 109
                // pixels above the window bottom, the same gap as the album picker.
                popup.Margin = new Thickness(Functions.GetPopupLeft(5), StaticObjects.Window.Height - 608, 0, 0);
                tx1.Text = Functions.ToViewText((string)json["title"], TextWrapping.NoWrap);
                tx2.Text = Functions.ToViewText((string)json["description"], TextWrapping.Wrap);
                // Only "1" checks the box. EditVideo later stores the integer 1, which Newtonsoft
                // also reads back as "1" when the popup is reopened.
                if ((string)json["repeat"] == "1")
                {
                    cycle.IsChecked = true;
                }
                // ConvertPrivacy turns the stored privacy type into index text. int.Parse throws
                // on anything non-numeric, which the outer catch turns into no popup.
                cmb1.SelectedIndex = (int.Parse(Functions.ConvertPrivacy((string)json["privacy_view"]["type"])));
                cmb2.SelectedIndex = (int.Parse(Functions.ConvertPrivacy((string)json["privacy_comment"]["type"])));
                // Set before opening so the keyboard handlers move this popup and not an earlier
                // one.
                VideosPage.current_popup = popup;
                popup.IsOpen = true;
            } catch { }
        }
        /// <summary>
        /// Saves the current margin in Tag for PaneOnHiding, then sets top = Window.Height -
        /// keyboard height - 504 with a minimum of 5. For 1000 and 300 that gives 196, putting the
        /// 499-pixel box 5 pixels above the keyboard. For 800 and 300 it gives -4, so 5 is used.
        /// </summary>
        static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            VideosPage.current_popup.Tag = VideosPage.current_popup.Margin;
            var h = StaticObjects.Window.Height - Functions.GetInputPaneHeight(args.OccludedRect) - 504;
            VideosPage.current_popup.Margin = new Thickness(VideosPage.current_popup.Margin.Left, h > 5 ? h : 5, 0, 0);
        }
        /// <summary>
        /// Expects PaneOnShowing to have stored the margin in Tag first.
        /// </summary>
        static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            VideosPage.current_popup.Margin = (Thickness)(VideosPage.current_popup.Tag);
        }
        /// <summary>
        /// Writes the new values into json in place and renames the selected item through the
        /// TextBlock at Children[2] of its panel. It then closes the popup and clears the selection
        /// before sending the edit. Privacy is sent as raw index text, while json receives the
        /// ConvertPrivacy form.
        /// </summary>
        static async void EditVideo(string owner, string id, string name, string desc, int priv1, int priv2, bool repeat, AdvancedPopup pp, AdvancedPage page, JToken json)
        {
            try
            {
                json["title"] = name;
                json["description"] = desc;
                json["repeat"] = repeat ? 1 : 0;
                json["privacy_view"]["type"] = Functions.ConvertPrivacy(null, priv1);
                json["privacy_comment"]["type"] = Functions.ConvertPrivacy(null, priv2);
                ((TextBlock)((Panel)((page.GetType() == typeof(VideosPage) ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected)[0]).Content).Children[2]).Text = name;
                pp.IsOpen = false;
                if (page.GetType() == typeof(VideosPage))
                    ((VideosPage)page).ClearSelection();
                else
                    ((VideosAlbumPage)page).ClearSelection();
                await API.video.edit(owner, id, name, desc, priv1.ToString(), priv2.ToString(), repeat ? "1" : "0");
            } catch { }
        }
        /// <summary>
        /// Name popup for a new album. It is placed horizontally from page.header_dop but always 87
        /// pixels from the top. The button starts disabled and tracks whether the text box is
        /// empty.
        /// </summary>
        public static async void NewAlbum(VideosPage page)
        {
            AdvancedPopup popup = new AdvancedPopup
            {
                IsLightDismissEnabled = true
            };

            Border bord = new Border
            {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_White
            };

            Grid box = new Grid();
            box.Children.Add(new TextBlock()
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                Text = Localizations.TypeAlbumTitle,
                Margin = new Thickness(20, 21, 0, 0)
            });
            TextBox tbx = new TextBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                IsColorFontEnabled = false,
                IsSpellCheckEnabled = true,
                IsTextPredictionEnabled = true,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                Style = Application.Current.Resources["TextBoxStyle"] as Style
            };
            Button btn = new Button
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.CreateAlbum,
                Style = Application.Current.Resources["QButtonStyleDis"] as Style,
                IsEnabled = false
            };
            box.Children.Add(tbx);
            box.Children.Add(btn);
            CursorEffect.Set(btn);
            // GetPopupMargin is given the popup by ref; only the Left it returns is kept.
            Thickness margin = Functions.GetPopupMargin(302, 166, page.header_dop.GetRealRect(), ref popup);
            popup.Margin = new Thickness(margin.Left, 87, 0, 0);
            popup.Child = bord;
            bord.Child = box;
            popup.ChildTransitions = new TransitionCollection
            {
                new PopupThemeTransition
                {
                    // A negative offset makes this top-anchored popup slide in from above, unlike
                    // the bottom-anchored ones that use 5.
                    FromVerticalOffset = -5
                }
            };
            popup.IsOpen = true;
            tbx.TextChanged += (y, u) =>
            {
                btn.IsEnabled = tbx.Text != "";
            };
            btn.Click += (y, o) =>
            {
                CreateNewAlbum(page, popup, tbx.Text);
            };
            tbx.KeyDown += (y, o) =>
            {
                // Same rule as the button: non-empty text only. The IsOpen check blocks repeats
                // after CreateNewAlbum closes the popup.
                if (o.Key == VirtualKey.Enter && tbx.Text != "" && popup.IsOpen)
                {
                    CreateNewAlbum(page, popup, tbx.Text);
                }
            };
            // The 1 ms await lets the just-opened popup's content load before focus is requested.
            await Task.Delay(1);
            tbx.Focus(FocusState.Keyboard);
        }
        /// <summary>
        /// Does not check the title itself; both callers refuse empty text. The popup closes before
        /// the request, so a failure leaves no visible trace.
        /// </summary>
        public static async void CreateNewAlbum(VideosPage page, AdvancedPopup popup, string title)
        {
            try
            {
                popup.IsOpen = false;
                string raw = await API.video.addAlbum(title);
                // A reply without "response" makes this indexing throw, and the catch then skips
                // the refresh.
                string album_id = (string)JToken.Parse(raw)["response"]["album_id"];
                if (album_id != null)
                {
                    UpdateAlbumsOnAllPages();
                }
            } catch { }
        }
        /// <summary>
        /// A single execute script returns an array: [0] up to 100 albums, [1] a getUserVideos call
        /// with count 1 whose offset is the total count minus one, and [2] a users.get result.
        /// Every matching page is then reset to the layout with the album column and rebuilt from
        /// this data.
        /// </summary>
        public static async void UpdateAlbumsOnAllPages()
        {
            try
            {
                string raw = await API.execute.run("var a=API.video.getAlbums({owner_id:" + API.UserId + ",count:100,extended:1});return[a,API.video.getUserVideos({user_id:" + API.UserId + ",count:1,offset:API.video.getUserVideos({user_id:" + API.UserId + "}).count-1}),API.users.get({user_ids:\"" + API.UserId + "\",name_case:\"ins\"})[0]];");
                JToken j = JToken.Parse(raw)["response"];
                // Only open VideosPage instances whose uid equals API.UserId are rebuilt. Pages of
                // other users keep their albums.
                foreach (VideosPage p in StaticObjects.RootFrame.Pages.Where(p => p.Type == typeof(VideosPage)).Where(p => ((VideosPage)p.Page).uid == API.UserId).Select(p => (VideosPage)p.Page))
                {
                    p.albums.Clear();
                    p.lists.Children.Clear();
                    p.lists_count.Text = "";
                    p.lists_cc.Visibility = Visibility.Visible;
                    // Resets the layout with the album column: zero left padding, items shifted
                    // 282 pixels right, and a 20-pixel side margin on nuller.
                    p.items.Padding = new Thickness(0, p.items.Padding.Top, p.items.Padding.Right, p.items.Padding.Bottom);
                    p.items_cont.Margin = new Thickness(282, 0, 0, 0);
                    p.nuller.Margin = new Thickness(20, 21, 20, 0);
                    bool a = false;
                    // The extra entry with id "tagged" is built only when j[1] is neither a string
                    // nor a boolean. Its cover is photo_320 of the single returned item when the
                    // count is above 0.
                    if (j[1].Type != JTokenType.String && j[1].Type != JTokenType.Boolean)
                    {
                        p.lists.Children.Add(VideosVideo.CreateAlbum(new JObject
                        {
                            { "title", p.uid == API.UserId ? Localizations.VideosOfMe : Localizations.VideosOf + " " + Functions.GetName(j[3]) },
                            { "id", "tagged" },
                            { "owner_id", p.uid },
                            { "count", j[1].Type != JTokenType.Boolean ? (int)j[1]["count"] : 0},
                            { "photo_320", j[1].Type != JTokenType.Boolean && (int)j[1]["count"] > 0 ? (string)j[1]["items"][0]["photo_320"] : "" }
                        }, p.hoverPressed, ref p.albums));
                        // Recorded so the album count below includes this extra entry.
                        a = true;
                    }
                    foreach (var i in j[0]["items"])
                    {
                        p.lists.Children.Add(VideosVideo.CreateAlbum(i, p.hoverPressed, ref p.albums));
                    }
                    // With nothing to show, the album column is hidden and the items take the full
                    // width.
                    if (p.lists.Children.Count == 0)
                    {
                        p.lists_cc.Visibility = Visibility.Collapsed;
                        p.items_cont.Margin = new Thickness(0);
                        p.nuller.Margin = new Thickness(0, 21, 0, 0);
                    }
                    // The server count plus one for the extra entry is passed with three localized
                    // word forms. For example, 4 albums plus the extra entry give 5.
                    p.lists_count.Text = Functions.GetPadegedPhrase((int)j[0]["count"] + (a ? 1 : 0), Localizations.album1, Localizations.album2, Localizations.album3);
                    // When the list is expanded, everything except lists_view item 0 is removed
                    // and the open handler runs again to rebuild it. Otherwise only the collapse
                    // check runs.
                    if (p.lists_opened)
                    {
                        List<ItemsViewItem> tod = new List<ItemsViewItem>();
                        for (int i = 1; i < p.lists_view.ItemsCollection.Count; i++)
                        {
                            tod.Add(p.lists_view.ItemsCollection[i]);
                        }
                        p.lists_view.RemoveItems(tod);
                        p.Lists_morer_OnTapped(null, null);
                    }
                    else
                    {
                        VideosCompress.CheckListsSpoiler(p);
                    }
                    // Pages other than the current one get a size recalculation here.
                    if (StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page != p)
                    {
                        p.CurrentOnSizeChanged(null, null);
                    }
                }
            } catch { }
        }
        /// <summary>
        /// Removes every selected video from the album page with an animation. When n is true the
        /// change is local only. Otherwise removeFromAlbum is awaited once per video in order, so
        /// one failure skips the rest and the refresh.
        /// </summary>
        public static async void Btn_deleteF_OnClick(VideosAlbumPage page, bool n)
        {
            try
            {
                // collec is the same list object as page.selected, not a copy, so the tags are
                // projected below before the Clear empties it.
                List<ItemsViewItem> collec = page.selected;
                // All selected items leave the view, and each one's tag is sent to
                // removeFromAlbum.
                List<string[]> tgs = collec.Select(item => (string[])((FrameworkElement)item.Content).Tag).ToList();

                Animations.ElementRemovedAnimation(page.selected);
                // Lets the removal animation play before the items leave the view.
                await Task.Delay(200);

                page.items.RemoveItems(page.selected);
                if (page.BottomAppBar != null)
                {
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
                VideosPage.CheckNuller(page);
                page.selected.Clear();
                page.proload.Offset--;

                VideosCompress.CheckHeights(page.items, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom, true, 206, 208);
                
                if (!n)
                {
                    foreach (string[] tg in tgs)
                        await API.video.removeFromAlbum(API.UserId, page.album_id, tg[0], tg[1]);
                    VideosOperations.UpdateAlbumsOnAllPages();
                }
            } catch { }
        }
        /// <summary>
        /// After confirmation, deletes the page's album, starts the refresh without awaiting it,
        /// and navigates back at once.
        /// </summary>
        public static void Btn_adelete_OnClick(object sender, VideosAlbumPage page)
        {
            var b = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisAlbum, Localizations.DeleteAlbum, 272, 144, (sender as FrameworkElement).GetRealRect(),
                new Thickness(Bar.Current.Visibility == Visibility.Visible ? 95 : 5, StaticObjects.Window.Height - 253, 0, 0), 5);
            b.Click += async (o, y) =>
            {
                try
                {
                    await API.video.deleteAlbum(page.album_id);
                    VideosOperations.UpdateAlbumsOnAllPages();
                    StaticObjects.RootFrame.GoBack();
                } catch { }
            };
        }


        /// <summary>
        /// Rename popup prefilled with the current title, with the caret at the end. The rename
        /// itself is done by page.ChangeListName. One handler serves both Showing and Hiding and
        /// tells them apart by the occluded height.
        /// </summary>
        public static async void Btn_aedit_OnClick(VideosAlbumPage page)
        {
            AdvancedPopup popup = new AdvancedPopup
            {
                IsLightDismissEnabled = true,
                Margin = new Thickness(5 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0), StaticObjects.Window.Height - 275, 0, 0)
            };
            Border bord = new Border
            {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_White
            };
            Grid box = new Grid();
            box.Children.Add(new TextBlock
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                Text = Localizations.TypeAlbumTitle,
                Margin = new Thickness(20, 21, 0, 0)
            });
            TextBox tbx = new TextBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                IsColorFontEnabled = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                Style = Application.Current.Resources["TextBoxStyle"] as Style,
                IsTextPredictionEnabled = true,
                IsSpellCheckEnabled = true
            };
            Button btn = new Button
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.RenameAlbum,
                Style = Application.Current.Resources["QButtonStyleDis"] as Style
            };
            box.Children.Add(tbx);
            box.Children.Add(btn);
            CursorEffect.Set(btn);
            popup.Child = bord;
            bord.Child = box;
            popup.ChildTransitions = new TransitionCollection
            {
                new PopupThemeTransition
                {
                    FromVerticalOffset = -5
                }
            };
            // Opened before the text is set. Because the title starts non-empty, the button is not
            // disabled initially.
            popup.IsOpen = true;
            tbx.Text = page.header.Text;
            tbx.SelectionStart = tbx.Text.Length;
            tbx.TextChanged += (y, u) =>
            {
                btn.IsEnabled = tbx.Text != "";
            };
            btn.Click += (y, o) =>
            {
                page.ChangeListName(popup, tbx.Text);
            };
            tbx.KeyDown += (y, o) =>
            {
                if (o.Key == VirtualKey.Enter && tbx.Text != "" && popup.IsOpen)
                {
                    page.ChangeListName(popup, tbx.Text);
                }
            };
            VideosPage.current_popup = popup;
            var pane = InputPane.GetForCurrentView();
            pane.Showing += PaneOnShowing2;
            pane.Hiding += PaneOnShowing2;
            popup.Closed += (o, e) =>
            {
                pane.Showing -= PaneOnShowing2;
                pane.Hiding -= PaneOnShowing2;
            };
            await Task.Delay(1);
            tbx.Focus(FocusState.Keyboard);
        }
        /// <summary>
        /// An occluded height of 0 means the keyboard is hidden, so the top goes back to
        /// Window.Height - 275, which puts the 166-pixel box's bottom 109 pixels above the window
        /// bottom. Otherwise the top is Window.Height - 171 - keyboard height. For 800 and 300 that
        /// gives 329, and the bottom at 495 sits 5 pixels above the keyboard.
        /// </summary>
        static void PaneOnShowing2(InputPane sender, InputPaneVisibilityEventArgs e)
        {
            VideosPage.current_popup.Margin = new Thickness(5 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0), StaticObjects.Window.Height - (e.OccludedRect.Height == 0 ? 275 : 171 + Functions.GetInputPaneHeight(e.OccludedRect)), 0, 0);
        }
    }
}
