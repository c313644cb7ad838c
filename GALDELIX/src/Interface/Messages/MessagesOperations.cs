/*
 * Lays out and maintains the message view and conversation list of a MessagesPage, and runs the
 * actions around them: searching, the member overlay, the actions menu, notification muting,
 * drafts and a per-conversation cache. CheckIntervals is the layout pass; LoadCache calls it after
 * putting cached rows back, and it reads the object[] each message row keeps in its Tag. Drafts
 * live in StaticObjects.AppSet under keys built by ConvIdToString, which SaveInputed writes,
 * LoadInputed reads back and GetNewMessages lists. The member overlay is reached through the
 * static manage_ fields, which Bio_OnTapped fills before hooking the resize and key handlers and
 * CloseManage unhooks; the chat-creation popup uses the temp_ fields the same way. Server calls go
 * through API, and most of their failures end in empty catch blocks.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Publishing;
using Windows.Networking.BackgroundTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using Windows.UI.Xaml.Documents;
using System.Threading;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Messages
{
    public static partial class MessagesOperations
    {
        /// <summary>
        /// Rebuilds the layout of the message rows in items_body in passes: drop the date rows and
        /// the unread marker, undo and redo the grouping of neighbouring messages, put date rows
        /// back where the day changes, reinsert the marker, then size the service rows before one
        /// rearrange. A message row's Tag is an object[]: [0] the message id, [1] its DateTime, [2]
        /// a string compared between neighbours, [3] its base height, [4] an int tested against 0
        /// and 1, [5] a bool set while it is grouped with the row below.
        /// </summary>
        public static void CheckIntervals(MessagesPage page)
        {
            List<ItemsViewItem> template = page.items_body.ItemsCollection;
            List<ItemsViewItem> removes = new List<ItemsViewItem>();

            // Collects every date row and every service row with a null Tag. After each find the
            // scan restarts at 0 (i = -1), and rows already collected are skipped, so each row is
            // collected once.
            for (int i = 0; i < template.Count; i++)
            {
                var item = template[i];

                if (removes.Contains(item))
                    continue;

                if (item.Content.GetType() == typeof(MessagesDate) ||
                    item.Content.GetType() == typeof(MessagesService) && (item.Content as FrameworkElement).Tag == null)
                {
                    if (item.Content.GetType() == typeof(MessagesService))
                    {
                        // Counts the rows after this one, as the list stands before anything is
                        // removed. Example: 10 rows with the marker at index 6 give 10 - 6 - 1 =
                        // 3. The scan finds markers in index order, so with several the last one
                        // sets the count.
                        page.unreaded = template.Count - template.IndexOf(item) - 1;
                        if (page.unreaded < 0)
                            page.unreaded = 0;
                    }
                    removes.Add(item);
                    i = -1;
                    continue;
                }
            }

            if (removes.Count > 0)
            {
                // Removed in one call after the scan, so the indices the scan used stay valid
                // while it runs.
                page.items_body.RemoveItems(removes);
            }

            // Resets each message row to its base height, Tag[3], and undoes the grouping a
            // previous call made: where Tag[5] is set, the row beneath gets back its hidden parts
            // and its margin shift, and the flag is cleared. The walk starts at the second-last
            // row, so the last row is not visited and keeps its height.
            for (int i = template.Count - 2; i >= 0; i--)
            {
                var current = template[i];

                if (current.Content.GetType() == typeof(MessagesMessage))
                {
                    current.FixedHeight = (double)((object[])((FrameworkElement)current.Content).Tag)[3];
                    if ((bool)((object[])((FrameworkElement)current.Content).Tag)[5])
                    {
                        // The undo runs only when the row beneath is exactly a MessagesMessage;
                        // child 0 comes back only in a chat.
                        Grid below = template[i + 1].Content as Grid;
                        if (below.GetType() == typeof(MessagesMessage))
                        {
                            var panel_below = below.Children;
                            if (page.MessageId.Type == ConvType.Chat)
                                panel_below[0].Visibility = Visibility.Visible;
                            if ((int)((object[])below.Tag)[4] == 0)
                            {
                                // Takes back the left shift added when grouping: 10 in a dialog,
                                // 52 in a chat. Example: a chat row at left 60 was moved to 112
                                // and returns to 60. Rows with Tag[4] other than 0 had no shift
                                // and get child 3 back instead of child 1.
                                below.Margin = new Thickness(below.Margin.Left - (page.MessageId.Type != ConvType.Chat ? 10 : 52), below.Margin.Top, 0, 0);
                                panel_below[1].Visibility = Visibility.Visible;
                            }
                            else
                                panel_below[3].Visibility = Visibility.Visible;
                            ((object[])((FrameworkElement)template[i].Content).Tag)[5] = false;
                        }
                    }
                }
            }

            // Groups each message with the one beneath it when both carry the same Tag[2] string
            // and fall on the same day: the lower row loses children 0, 1 and 3, and the upper row
            // gets 4 extra height instead of 10. Pairs with a service row on either side are
            // skipped and those rows keep their height.
            for (int i = template.Count - 2; i >= 0; i--)
            {
                var current = template[i];
                var below = template[i + 1].Content as Grid;
                if (below.GetType() != typeof(MessagesService))
                    if (current.Content.GetType() != typeof(MessagesService))
                    {
                        if ((string)((object[])below.Tag)[2] == (string)((object[])((FrameworkElement)current.Content).Tag)[2])
                            if (((DateTime)((object[])below.Tag)[1]).Date == ((DateTime)((object[])((FrameworkElement)current.Content).Tag)[1]).Date)
                            {
                                current.FixedHeight += 4;

                                var panel_below = below.Children;
                                var ava = panel_below[0];
                                var date = panel_below[1];
                                panel_below[3].Visibility = date.Visibility = ava.Visibility = Visibility.Collapsed;

                                // The same 10 or 52 as the undo above, so grouping followed by
                                // undoing leaves the margin where it started.
                                if ((int)((object[])below.Tag)[4] == 0)
                                {
                                    below.Margin = new Thickness(below.Margin.Left + (page.MessageId.Type != ConvType.Chat ? 10 : 52), below.Margin.Top, 0, 0);
                                }

                                ((object[])((FrameworkElement)template[i].Content).Tag)[5] = true;

                                // Skips the +10 that rows not grouped with the row beneath
                                // receive.
                                continue;
                            }
                        current.FixedHeight += 10;
                    }
            }

            //Проверка разделителей о дате
            for (int i = template.Count - 2; i >= 0; i--)
            {
                // Inserts a 30-high date row between two rows whose days differ, dated like the
                // lower row. Service rows with a null Tag take no part, as they carry no object[]
                // to read a date from. The walk goes backwards, so an insert at i + 1 leaves the
                // rows still to be checked at their indices.
                var below = template[i + 1];
                if (below.Content.GetType() != typeof(MessagesService) || (below.Content as FrameworkElement).Tag != null)
                    if (template[i].Content.GetType() != typeof(MessagesService) || (template[i].Content as FrameworkElement).Tag != null)
                        if (((DateTime)((object[])((FrameworkElement)below.Content).Tag)[1]).Date != ((DateTime)((object[])((FrameworkElement)template[i].Content).Tag)[1]).Date)
                            page.items_body.InsertItems(i + 1, new List<ItemsViewItem>()
                            {
                                new ItemsViewItem()
                                {
                                    // The arguments are evaluated before the insert, so template[i
                                    // + 1] is still the lower row; the flag is true only for a
                                    // chat message above a service row.
                                    Content = new MessagesDate(((DateTime)((object[])((FrameworkElement)below.Content).Tag)[1]), template[i].Content.GetType() == typeof(MessagesMessage) && page.MessageId.Type == ConvType.Chat && template[i + 1].Content.GetType() == typeof(MessagesService), page.MessageId, page),
                                    FixedHeight = 30
                                }
                            });
            }

            // Puts a date row at the very top, dated like the first row, unless a date row or a
            // service row with a Tag is already first.
            if (template.Count > 0)
                if (template[0].Content.GetType() != typeof(MessagesDate))
                    if (template[0].Content.GetType() != typeof(MessagesService) || (template[0].Content as FrameworkElement).Tag == null)
                        page.items_body.InsertItems(0, new List<ItemsViewItem>()
                            {
                                new ItemsViewItem()
                                {
                                    Content = new MessagesDate(((DateTime)((object[])((FrameworkElement)template[0].Content).Tag)[1]),false,page.MessageId,page),
                                    FixedHeight = 30
                                }
                            });

            //Проверка плашек "Новые сообщений"
            if (page.unreaded != 0 && template.Count >= page.unreaded)
            {
                // The unread marker goes back in so that page.unreaded rows follow it. Example: 12
                // rows and unreaded 3 give an insert at index 9. Its left margin is 36 in a dialog
                // and 51 in a chat.
                var me = new MessagesService(null, page)
                {
                    Margin = new Thickness(page.MessageId.Type != ConvType.Chat ? 36 : 51, 4, 0, -1)
                }; 
                var newp = new ItemsViewItem()
                {
                    Content = me,
                    FixedHeight = 36
                };
                page.items_body.InsertItems(template.Count - page.unreaded, new List<ItemsViewItem>() { newp });

                // After the insert the marker sits at Count - unreaded - 1, so this index is the
                // row just above it. Example: 13 rows now and unreaded 3 put the marker at 9 and
                // upp at 8.
                if (template.Count - page.unreaded - 2 >= 0)
                {
                    var upp = template[template.Count - page.unreaded - 2];
                    if (upp.Content.GetType() == typeof(MessagesDate))
                    {
                        // Under a date row the marker is lifted by 12 and its row is 12 shorter.
                        me.Margin = new Thickness(me.Margin.Left, me.Margin.Top - 12, me.Margin.Right, me.Margin.Bottom);
                        newp.FixedHeight -= 12;
                    }
                    if (upp.Content.GetType() == typeof(MessagesMessage) && (int)((object[])((FrameworkElement)upp.Content).Tag)[4] == 1)
                    {
                        // A message row above with Tag[4] of 1 loses 8 of its height.
                        upp.FixedHeight -= 8;
                    }
                }
                // Cleared so that the next call inserts a marker only when its first pass finds
                // one and sets a new count.
                page.unreaded = 0;
            }

            // Service rows whose NewMessages is false get their measured height plus 2, and then
            // more by what lies beneath: 23 for a message, 15 for a date row, 7 for a NewMessages
            // service row, or 20 when nothing follows. Example: a measured 18 over a message gives
            // 18 + 2 + 23 = 43.
            foreach (var item in template.Where(m => m.Content.GetType() == typeof(MessagesService) && !(m.Content as MessagesService).NewMessages))
            {
                item.FixedHeight = Functions.GetRealSize(item.Content).Height + 2;
                int i = template.IndexOf(item);
                if (i < template.Count - 1)
                {
                    var below = template[i + 1];
                    if (below.Content.GetType() == typeof(MessagesMessage))
                        item.FixedHeight += 23;
                    if (below.Content.GetType() == typeof(MessagesDate))
                        item.FixedHeight += 15;
                    if (below.Content.GetType() == typeof(MessagesService) && (below.Content as MessagesService).NewMessages)
                        item.FixedHeight += 7;
                }
                else
                {
                    item.FixedHeight += 20;
                }
            }
            // Service rows whose NewMessages is true are set to 36, or to 18 when the next row is
            // a service row whose NewMessages is false.
            foreach (var item in template.Where(m => m.Content.GetType() == typeof(MessagesService) && (m.Content as MessagesService).NewMessages))
            {
                item.FixedHeight = 36;
                int i = template.IndexOf(item);
                if (i < template.Count - 1)
                {
                    var below = template[i + 1];
                    if (below.Content.GetType() == typeof(MessagesService) && !(below.Content as MessagesService).NewMessages)
                        item.FixedHeight -= 18;
                }
            }
            // Every height is set by now, so one rearrange places all rows.
            page.items_body.RearrangeAllItems();
        }
        /// <summary>
        /// Runs the conversation search for q, or with an empty q goes back to the normal list.
        /// session is compared with page.search_session once the request returns, so a reply to an
        /// older search is dropped; the rows without an AsyncTag are already cleared by then in
        /// both branches.
        /// </summary>
        public static async void Search(string q, int session, MessagesPage page)
        {
            if (string.IsNullOrEmpty(q))
            {
                page.CheckNullerSpace(true);
                page.spValue = "";

                page.items_conv.RemoveItems(page.items_conv.ItemsCollection.Where(v => v.AsyncTag == null).ToList());

                if (page.mem.Orientation == Orientation.Vertical)
                    page.SetConvState(true, false);

                // The scroll handler is detached while the view jumps back to
                // viewer_conv_offsets[0] and the list reloads from offset 0, so the jump does not
                // reach it; it is attached again once LoadConvs has been called.
                page.viewer_conv.ViewChanging -= page.Viewer_conv_ViewChanging;
                page.viewer_conv.ChangeView(0, page.viewer_conv_offsets[0], null, true);
                page.proload_conv.Offset = 0;
                page.LoadConvs();
                page.viewer_conv.ViewChanging += page.Viewer_conv_ViewChanging;
            }
            else
            {
                page.spValue = q;
                // Loaded is cleared and the scroll handler detached before the request starts.
                page.proload_conv.Loaded = false;
                page.viewer_conv.ViewChanging -= page.Viewer_conv_ViewChanging;
                string request = await API.messages.search(q, 0, 0);
                page.items_conv.RemoveItems(page.items_conv.ItemsCollection.Where(v => v.AsyncTag == null).ToList());
                page.viewer_conv.ChangeView(0, page.viewer_conv_offsets[0], null, true);
                if (page.mem.Orientation == Orientation.Vertical)
                    page.SetConvState(true, false);
                // A newer search began during the await; this reply is dropped, after the list was
                // already cleared above.
                if (session != page.search_session)
                    return;
                // Picks the element whose id decides between the failure text and the results: the
                // last one, or the one before it when the last belongs to the user's own id or its
                // peer_id begins with "2000000". An id of 0 shows the failure text.
                var response = JToken.Parse(request)["response"];
                JToken item = response[(int)response.Count()-1];
                if (API.UserId == item["chat_id"]?.ToString())
                    item = response[(int)response.Count() - 2];
                else if ((item["chat_id"] == null && API.UserId == item["user_id"].ToString()) || item["peer_id"].ToString().StartsWith("2000000"))
                    item = response[(int)response.Count()-2];

                if ((int)item["id"] == 0)
                {
                    page.CheckNullerSpace(false, GALDELIX.Common.Core.Localizations.Fail);
                }
                else
                {
                    page.CheckNullerSpace(false);
                    // One row a conversation, from its latest found message, built as the dialogs
                    // load builds its rows; a tap on it opens the conversation.
                    var users = new Dictionary<string, JToken>();
                    // users maps each user id to its JSON, for each conversation row to look up.
                    foreach (var user in JToken.Parse(request)["users"])
                        users[(string)user["id"]] = user;
                    // Elements with id 0 are left out before grouping by peer_id. The rows are
                    // appended (clear and top false) under the current Load_Id, so SetConversation
                    // takes them unless a newer load has started meanwhile.
                    var convs = response.Where(m => (int)m["id"] != 0).GroupBy(m => (string)m["peer_id"])
                        .Select(g => new MessagesConversation(new JObject { ["message"] = g.OrderByDescending(m => (int)m["message"]["date"]).First()["message"] }, users, page)).ToArray();
                    SetConversation(page, convs, false, false, page.proload_conv.Load_Id);
                }
            }
        }

        /// <summary>
        /// Handles a tap on the header: the user's own block opens their profile, a dialog opens
        /// the peer's profile, and a chat with a known member list opens a full-window overlay
        /// listing the members. The overlay's parts are kept in the static manage_ fields for
        /// Changed and the key handler; any failure while building it is swallowed and nothing
        /// opens.
        /// </summary>
        public static void Bio_OnTapped(MessagesPage page, object sender)
        {
            if (sender == page.bio_my)
            {
                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), API.UserId);
                return;
            }

            // A User conversation navigates and then falls through; the chat check below does not
            // match it.
            if (page.MessageId.Type == ConvType.User)
                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), page.MessageId.Id);


            if (page.MessageId.Type == ConvType.Chat && page.active_chat_info != null && page.active_chat_info.Count > 0)
            {
                try
                {
                    AdvancedPopup popup = new AdvancedPopup() { CanSimpleClose = false };
                    var back = new Grid()
                    {
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch,
                        VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Stretch,
                        Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                        Tag = true
                    };
                    var viewer = new ScrollViewer()
                    {
                        Height = StaticObjects.Window.Height,
                        Width = StaticObjects.Window.Width,
                        Style = (Style)Application.Current.Resources["ViewerVertical"],
                        Tag = true
                    };
                    Border brd = new Border()
                    {
                        Width = 604,
                        BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
                        BorderThickness = new Thickness(2),
                        Background = Brushes.VK_White,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    var grid = new StackPanel()
                    {
                        Margin = new Thickness(0, 0, 0, 8)
                    };
                    // A 78-high coloured band with a -78 bottom margin, so it takes no height in
                    // the stack and the title added next is drawn over it.
                    grid.Children.Add(new Grid()
                    {
                        VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch,
                        Background = Brushes.VK_93_128_168,
                        Height = 78,
                        Margin = new Thickness(0, 0, 0, -78)
                    });
                    grid.Children.Add(new TextBlock
                    {
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_White,
                        Text = page.bio_our_name.Text,
                        VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Margin = new Thickness(28, 29, 28, 35)
                    });

                    foreach (var user in page.active_chat_info.Keys)
                    {
                        // info holds, by index: [0] the name, [1] the avatar, [2] a name shown
                        // after the invited text, [3] an id compared with this member for the
                        // creator line, [4] 1 for the feminine invited text, [5] a second id that
                        // also allows removal, [6] the online state as "0", "2" or another value.
                        object[] info = page.active_chat_info[user];
                        string onl = (string)info[6];

                        var result = new Grid()
                        {
                            HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch,
                            Margin = new Thickness(28, 8, 28, 12),
                            IsTapEnabled = true,
                            Background = Brushes.VK_Transparent
                        };

                        Grid her = new Grid()
                        {
                            VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                            HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                            IsTapEnabled = true,
                            Background = Brushes.VK_Transparent
                        };
                        // Avatar and name both sit in the Auto column 0, so it is as wide as the
                        // name; the online mark in the star column 1, with its left margin of 7,
                        // therefore lands just after the name.
                        her.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                        her.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                        var ava_user = new BImage(true) { Source = (BitmapImage)info[1], Height = 60, Width = 60 };
                        result.Children.Add(her);
                        her.Children.Add(ava_user);

                        her.Children.Add(new TextBlock()
                        {
                            FontSize = 21.333,
                            CharacterSpacing = 10,
                            FontWeight = FontWeights.Light,
                            Foreground = Brushes.VK_46_48_51,
                            Text = (string)info[0],
                            VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                            HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                            Margin = new Thickness(73, 6, 0, 0)
                        }); ;
                        // The mark is hidden for "0"; "2" picks the onlineMobile image with a top
                        // margin of 11, any other value the online image with 17.
                        Image ava_onl = new Image()
                        {
                            VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                            HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                            Stretch = Stretch.None,
                            Margin = new Thickness(7, onl == "2" ? 11 : 17, 0, 0)
                        };
                        if (onl == "0")
                            ava_onl.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                        else
                            ava_onl.Source = ImagesCache.Get("Others/" + (onl == "2" ? "onlineMobile" : "online"));
                        her.Children.Add(ava_onl);
                        var his = new TextBlock()
                        {
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148,
                            Text = user == (string)info[3] ? Localizations.ConversationCreator : ((int)info[4] == 1 ? Localizations.Invited_F : Localizations.Invited_M) + " " + (string)info[2],
                            Margin = new Thickness(73, 37, 0, 0)
                        };
                        // Spanning every column keeps this line out of the Auto column's width,
                        // which then follows the name alone.
                        Grid.SetColumnSpan(his, Int32.MaxValue);
                        her.Children.Add(his);
                        // her.Children[0] is the avatar, the first child added.
                        Grid.SetColumn((FrameworkElement)her.Children[0], 0);
                        Grid.SetColumn(ava_onl, 1);

                        var link = new TextBlock()
                        {
                            Foreground = Brushes.VK_71_116_168,
                            Margin = new Thickness(0, 12, 7, 0),
                            Text = Localizations.Remove1,
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            FontWeight = FontWeights.SemiBold,
                            HorizontalAlignment = HorizontalAlignment.Right
                        };
                        page.hoverPressed.Set(link,
                            (e) => { link.Opacity = 0.8; },
                            (e) => { link.Opacity = 1.0; },
                            (e) => { link.Opacity = 0.4; });
                        // The row disappears at once and the server call follows; a failed call is
                        // ignored, so the row stays gone from the overlay.
                        link.Tapped += async (o, e) =>
                        {
                            grid.Children.Remove(result);
                            try
                            {
                                await API.messages.removeChatUser(page.MessageId.Id, user);
                            }
                            catch { }
                        };
                        // The remove link appears when the user is info[3] or info[5] of this
                        // member, and not on the user's own row.
                        if ((string)info[3] == API.UserId || (string)info[5] == API.UserId)
                            if (user != API.UserId)
                                result.Children.Add(link);

                        grid.Children.Add(result);
                        TiltEffect.Set(her);
                        CursorEffect.Set(her);
                        CursorEffect.Set(link);
                    }

                    Image exist = new Image()
                    {
                        Stretch = Stretch.None,
                        Source = ImagesCache.Get("Others/closeOverlay"),
                        VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Right,
                        Margin = new Thickness(0, 40, 40, 0),
                        Opacity = 0.4,
                        Tag = true
                    };
                    page.hoverPressed.Set(exist,
                        (e) => { exist.Opacity = 0.6; },
                        (e) => { exist.Opacity = 0.4; },
                        (e) => { exist.Opacity = 0.8; });
                    CursorEffect.Set(exist);

                    // Closes on a tap on the close image or on the bare area around the card,
                    // which arrives as a Grid whose first child is a ScrollContentPresenter; taps
                    // inside the card match neither and leave it open.
                    back.Tapped += (o, e) =>
                    {
                        var src = e.OriginalSource;
                        if (src == exist || src.GetType() == typeof(Grid) && ((Grid)src).Children.Count > 0 && ((Grid)src).Children[0].GetType() == typeof(ScrollContentPresenter))
                        {
                            MessagesOperations.CloseManage(popup, brd, back, true);
                        }
                    };

                    // The nesting is popup, back, viewer, brd, grid, with exist laid over viewer
                    // inside back; DispatcherOnAcceleratorKeyActivated walks brd's parents in this
                    // order to find the popup.
                    popup.Child = back;
                    back.Children.Add(viewer);
                    viewer.Content = brd;
                    brd.Child = grid;
                    back.Children.Add(exist);
                    popup.IsOpen = true;

                    // One overlay is tracked at a time: these fields are overwritten on each open
                    // and read by Changed and DispatcherOnAcceleratorKeyActivated.
                    manage_popup = brd;
                    manage_back = back;
                    manage_viewer = viewer;
                    StaticObjects.Window.Changed += Changed;
                    Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
                    // Sizes the overlay to the window once before it fades in; later resizes
                    // arrive through the Changed event.
                    Changed(null, null);
                    Animations.FadeIn(back, 400);
                    Animations.PopupInAnimation(brd, 0, 5);
                }
                catch { }
            }
        }

        private static Border manage_popup;
        private static Grid manage_back;
        private static ScrollViewer manage_viewer;
        /// <summary>
        /// The list scroller and popup of the chat-creation popup, set each time it opens, for
        /// DispatcherOnAcceleratorKeyActivated2.
        /// </summary>
        private static ScrollViewer temp_viewer;
        private static AdvancedPopup temp_popup;

        /// <summary>
        /// Handles keys while the member overlay exists: a key-down of Escape closes it when it is
        /// the topmost popup, and keys are passed to ScrollByKey for its viewer. A card with no
        /// parent means the overlay was taken apart, and the handler returns at once.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender,
           AcceleratorKeyEventArgs args)
        {
            if (manage_popup.Parent == null)
                return;

            try
            {
                // Reaches the popup through the nesting Bio_OnTapped built: card, viewer, shade,
                // popup.
                var popup = (AdvancedPopup)((Grid)((ScrollViewer)manage_popup.Parent).Parent).Parent;
                if (args.EventType == CoreAcceleratorKeyEventType.KeyDown &&
                    args.VirtualKey == Windows.System.VirtualKey.Escape && Functions.IsTopPopup(popup))
                {
                    args.Handled = true;
                    CloseManage(popup, manage_popup, (Grid)((ScrollViewer)manage_popup.Parent).Parent, true);
                }
                Functions.ScrollByKey(manage_viewer, args, popup);
            }
            catch { }
        }
        /// <summary>
        /// Keeps the overlay at window size. At 804 or wider the card is 604 wide with vertical
        /// margins of 30; narrower, it is the window width plus 4, so its 2-pixel side borders fall
        /// just outside the window, with margins of 100. Example: a 700-wide window gives a
        /// 704-wide card.
        /// </summary>
        private static void Changed(object sender, WindowSizeChangedEventArgs e)
        {
            manage_viewer.Height = manage_back.Height = StaticObjects.Window.Height;
            manage_viewer.Width = manage_back.Width = StaticObjects.Window.Width;
            if (StaticObjects.Window.Width >= 804)
            {
                manage_popup.Width = 604;
                manage_popup.Margin = new Thickness(0, 30, 0, 30);
            }
            else
            {
                manage_popup.Width = StaticObjects.Window.Width + 4;
                manage_popup.Margin = new Thickness(0, 100, 0, 100);
            }
        }


        /// <summary>
        /// Shows the actions menu under the tapped element and runs the chosen action: for a chat
        /// adding a member, renaming, changing or deleting the cover and leaving; for other
        /// conversations creating a chat with the peer; and for both, notification settings. Menu
        /// entries map a localized label to a key, and the chosen key is read from res[1]. Server
        /// failures are swallowed by the catch blocks.
        /// </summary>
        public static async void ActionsTapped(MessagesPage page, object o)
        {
            try
            {
                // A chat's menu waits for its member list; with none loaded the tap does nothing.
                if (page.MessageId.Type == ConvType.Chat)
                {
                    if (page.active_chat_info == null || page.active_chat_info.Count == 0)
                        return;
                }

                Dictionary<string, string> pack = new Dictionary<string, string>();
                if (page.MessageId.Type == ConvType.Chat)
                {
                    pack.Add(Localizations.AddConversationPerson, "addchater");
                    pack.Add(Localizations.EditConversationName, "renamechat");
                    pack.Add(Localizations.ChangeCover, "changeava");
                    // The delete entry is offered only when the header avatar has exactly one
                    // child.
                    if (page.bio_our_ava.Children.Count == 1)
                        pack.Add(Localizations.DeleteCover, "delava");
                    pack.Add(Localizations.LeaveConversation, "leave");
                }
                else
                    pack.Add(Localizations.AddConversationPerson, "addchaterD");
                pack.Add(Localizations.NotificationsSettings, "push");

                var rect = Functions.GetRealRect(o as FrameworkElement);
                rect.Y += 5;
                var res = await SelectionMenu.ShowAsync(null, pack, rect);

                if (res == null)
                    return;

                string result = res[1];

                if (result == "addchater")
                {
                    Functions.CloseBars();

                    ElementsPicker picker = new ElementsPicker();
                    var results = await picker.Get(Common.Core.StaticObjects.Window.Width - 389, 0, 0, true, false, false);

                    if (results == null)
                        return;

                    try
                    {
                        await API.messages.addChatUser(page.MessageId.Id, results[0]);
                    }
                    catch { }
                }
                if (result == "renamechat")
                {
                    // Placed so its 302 by 166 card ends 5 left of the window's right edge (302 +
                    // 5 = 307) and 93 above its bottom (166 + 93 = 259), as the notification popup
                    // is.
                    page.popup_edit = new AdvancedPopup()
                    {
                        Margin = new Thickness(Common.Core.StaticObjects.Window.Width - 307, Common.Core.StaticObjects.Window.Height - 259, 0, 0),
                        IsLightDismissEnabled = true
                    };
                    page.popup_edit.ChildTransitions = new TransitionCollection() { new Windows.UI.Xaml.Media.Animation.PopupThemeTransition() { FromVerticalOffset = 5 } };


                    var bor = new Border()
                    {
                        BorderBrush = Brushes.VK_58_72_89,
                        BorderThickness = new Thickness(2),
                        Background = Brushes.VK_White,
                        Height = 166,
                        Width = 302,
                    };
                    var panel_pre = new Grid();
                    panel_pre.Children.Add(new TextBlock()
                    {
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_58_72_89,
                        Text = Localizations.EnterChatName,
                        Margin = new Thickness(20, 21, 0, 0)
                    });
                    var box = new TextBox()
                    {
                        Text = page.bio_our_name.Text,
                        IsColorFontEnabled = false,
                        IsTextPredictionEnabled = true,
                        IsSpellCheckEnabled = true,
                        TextWrapping = TextWrapping.NoWrap,
                        VerticalAlignment = VerticalAlignment.Top,
                        Height = 32,
                        Margin = new Thickness(20, 60, 20, 0),
                        Style = (Style)Application.Current.Resources["TextBoxStyle"]
                    };
                    var btnup = new Button()
                    {
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(0, 0, 17, 23),
                        Content = Localizations.EditConversationName,
                        Style = (Style)Application.Current.Resources["QButtonStyleDis"]
                    };
                    
                    CursorEffect.Set(btnup);
                    panel_pre.Children.Add(box);
                    panel_pre.Children.Add(btnup);



                    page.popup_edit.Child = bor;

                    bor.Child = panel_pre;
                    page.popup_edit.IsOpen = true;

                    // The button follows the box: empty text disables it.
                    box.TextChanged += (a, b) =>
                    {
                        btnup.IsEnabled = box.Text != "";
                    };
                    btnup.Click += async (a, b) =>
                    {
                        try
                        {
                            page.popup_edit.IsOpen = false;
                            Functions.CloseBars();
                            await API.messages.editChat(page.MessageId.Id, box.Text);
                        }
                        catch { }
                    };
                    // Enter acts like the button, but only while the popup is open, so a second
                    // Enter after it closes sends nothing.
                    box.KeyDown += async (a, b) =>
                    {
                        try
                        {
                            if (b.Key == Windows.System.VirtualKey.Enter && page.popup_edit.IsOpen)
                            {
                                b.Handled = true;
                                page.popup_edit.IsOpen = false;
                                Functions.CloseBars();
                                await API.messages.editChat(page.MessageId.Id, box.Text);
                            }
                        }
                        catch { }
                    };
                    (page.popup_edit.Child as Border).UpdateLayout();

                    // The page's input pane handlers are attached for as long as this popup is
                    // open and detached when it closes.
                    var pane = InputPane.GetForCurrentView();
                    pane.Showing += (page as MessagesPage).PaneOnShowingS;
                    pane.Hiding += (page as MessagesPage).PaneOnHidingS;
                    page.popup_edit.Closed += (a, b) =>
                    {
                        pane.Showing -= (page as MessagesPage).PaneOnShowingS;
                        pane.Hiding -= (page as MessagesPage).PaneOnHidingS;
                    };

                    // The box is focused after a 1 ms yield that follows opening the popup.
                    await Task.Delay(1);
                    box.Focus(FocusState.Programmatic);
                }

                if (result == "changeava")
                {
                    StorageFile file = null;
                    try
                    {
                        var pack2 = new Dictionary<string, string>();
                        pack2.Add(Localizations.FromDisk, "disk");
                        pack2.Add(Localizations.FromCamera, "camera");

                        // The source menu opens at the same place as the actions menu; dismissing
                        // it leaves file null and nothing is uploaded.
                        var res2 = await SelectionMenu.ShowAsync(null, pack2, rect);

                        if (res2 != null)
                        {
                            if (res2[1] == "disk")
                            {
                                FileOpenPicker picker = new FileOpenPicker();
                                picker.CommitButtonText = Localizations.Select;
                                picker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;
                                picker.ViewMode = PickerViewMode.Thumbnail;
                                picker.FileTypeFilter.Add(".jpg");
                                picker.FileTypeFilter.Add(".png");
                                picker.FileTypeFilter.Add(".bmp");
                                picker.FileTypeFilter.Add(".gif");
                                file = await picker.PickSingleFileAsync();
                            }
                            else
                            {
                                var cupdi = new Windows.Media.Capture.CameraCaptureUI();
                                var filed = await cupdi.CaptureFileAsync(Windows.Media.Capture.CameraCaptureUIMode.Photo);
                                if (filed != null)
                                    file = filed;
                            }
                        }

                        if (file != null)
                        {
                            try
                            {
                                // The upload takes three steps: ask for an upload_url for this
                                // chat, send the file there as the "photo" field, and hand the
                                // "response" string of that reply to setChatPhoto.
                                string r = await API.photos.getChatUploadServer(page.MessageId.Id);
                                var rt = JToken.Parse(r)["response"];

                                string response = await Uploader.Run(file, (s) => { }, Uploader.SizeLimits.none, (string)rt["upload_url"], "photo", new CancellationTokenSource(), true);

                                var resp = JToken.Parse(response);
                                var rp = await API.messages.setChatPhoto((string)resp["response"]);
                            }
                            catch { }
                        }
                        file = null;
                    }
                    catch { }
                }

                if (result == "delava")
                {
                    var bott = DeleteAcception.Show(Localizations.YouAreAboutToDeleteConversationCover, Localizations.DeleteCover, 272, 144, default(Windows.Foundation.Rect), new Thickness(StaticObjects.Window.Width - 277, StaticObjects.Window.Height - 237, 0, 0), 5);
                    // DeleteAcception.Show returns the confirm button, and its popup is found
                    // through the Grid and Border around it. After a layout pass the popup is
                    // moved so its right edge is 5 from the window's: left = window width - 5 -
                    // card width.
                    var popp = (AdvancedPopup)((Border)((Grid)bott.Parent).Parent).Parent;
                    (popp.Child as Border).UpdateLayout();
                    popp.Margin = new Thickness(Common.Core.StaticObjects.Window.Width - 5 - popp.Child.ActualWidth, popp.Margin.Top, popp.Margin.Right, popp.Margin.Bottom);
                    // Confirming deletes the chat photo; failures are ignored.
                    bott.Click += async (a, b) =>
                    {
                        Functions.CloseBars();
                        try
                        {
                            string response = await API.messages.deleteChatPhoto(page.MessageId.Id);
                        }
                        catch { }
                    };
                }

                if (result == "leave")
                {
                    try
                    {
                        Functions.CloseBars();
                        // Leaving removes the user's own id from the chat.
                        await API.messages.removeChatUser(page.MessageId.Id, API.UserId);
                    }
                    catch { }
                }

                // From a dialog: the picked person, the user and the peer are listed in a popup
                // where a title is entered and the chat created.
                if (result == "addchaterD")
                {
                    Functions.CloseBars();

                    ElementsPicker picker = new ElementsPicker();
                    var results = await picker.Get(Common.Core.StaticObjects.Window.Width - 389, 0, 0, true, false, false);

                    if (results == null)
                        return;

                    // A 402-wide card placed 5 from the right edge (402 + 5 = 407).
                    var popup = new AdvancedPopup()
                    {
                        Margin = new Thickness(Common.Core.StaticObjects.Window.Width - 407, 5, 0, 0),
                        IsLightDismissEnabled = true
                    };
                    popup.ChildTransitions = new TransitionCollection() { new Windows.UI.Xaml.Media.Animation.PopupThemeTransition() { FromVerticalOffset = 5 } };

                    Border brd = new Border()
                    {
                        BorderBrush = Brushes.VK_58_72_89,
                        BorderThickness = new Thickness(2),
                        Background = Brushes.VK_White,
                        Height = 382,
                        Width = 402
                    };
                    var grid_main = new Grid();
                    grid_main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid_main.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    TextBlock textblock_conname = new TextBlock()
                    {
                        Text = Localizations.ConversationName,
                        Foreground = Brushes.VK_139_143_148,
                        FontSize = 14.667,
                        FontWeight = FontWeights.SemiLight,
                        CharacterSpacing = 20,
                        Margin = new Thickness(20, 20, 0, 0),
                        VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top,
                    };
                    TextBox box = new TextBox()
                    {
                        IsTextPredictionEnabled = true,
                        IsColorFontEnabled = false,
                        IsSpellCheckEnabled = true,
                        Height = 32,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(20, 42, 20, 0),
                        VerticalAlignment = VerticalAlignment.Top,
                        Style = (Style)Application.Current.Resources["TextBoxStyle"],
                        PreventKeyboardDisplayOnProgrammaticFocus = true
                    };
                    ScrollViewer viewer = new ScrollViewer()
                    {
                        Margin = new Thickness(0, 90, 0, 72),
                        Style = (Style)Application.Current.Resources["ViewerVertical"]
                    };
                    ItemsView items = new ItemsView() { Orientation = Orientation.Vertical };
                    Button btn_add = new Button()
                    {
                        Content = Localizations.AddConversationPerson,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Height = 38,
                        Margin = new Thickness(17, 0, 0, 17),
                        Style = (Style)Application.Current.Resources["ButtonStyle"],
                    };
                    // Starts disabled and is enabled by text in the box, which is filled further
                    // down.
                    Button btn_create = new Button()
                    {
                        IsEnabled = false,
                        Content = Localizations.CreateConversation,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        Style = (Style)Application.Current.Resources["QButtonStyleDis"],
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Height = 38,
                        Margin = new Thickness(14,0,17, 17),
                    };
                    CursorEffect.Set(btn_add);
                    CursorEffect.Set(btn_create);

                    popup.Child = brd;
                    brd.Child = grid_main;
                    viewer.Content = items;
                    grid_main.Children.Add(textblock_conname);
                    grid_main.Children.Add(box);
                    grid_main.Children.Add(viewer);
                    grid_main.Children.Add(btn_add);
                    grid_main.Children.Add(btn_create);
                    Grid.SetColumnSpan(textblock_conname, int.MaxValue);
                    Grid.SetColumnSpan(box, int.MaxValue);
                    Grid.SetColumnSpan(viewer, int.MaxValue);
                    Grid.SetColumn(btn_add, 0);
                    Grid.SetColumn(btn_create, 1);

                    box.TextChanged += (a, b) =>
                    {
                        btn_create.IsEnabled = box.Text != "";
                    };
                    btn_create.Click += (a, b) =>
                    {
                        CreateChat(popup, items, box.Text, page);
                    };
                    // The key handler is attached on each open and detached on each close, with
                    // the temp_ fields pointing it at this popup; closing the popup for the picker
                    // in btn_add runs both ends again.
                    popup.Opened += (x, y) =>
                        {
                            Windows.UI.Core.CoreDispatcher dispatcher = Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher;
                            dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;
                            temp_popup = popup;
                            temp_viewer = viewer;
                        };
                    popup.Closed += (x, y) =>
                        {
                            Windows.UI.Core.CoreDispatcher dispatcher = Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher;
                            dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated2;
                        };

                    // The first picked person's row, made here and added after the user's and the
                    // peer's rows.
                    var vtp = AddToChatCreator(items, results);

                    // Enter creates the chat only while the popup is open and the box has text.
                    box.KeyDown += (a, b) =>
                    {
                        if (b.Key == Windows.System.VirtualKey.Enter && popup.IsOpen)
                        {
                            b.Handled = true;
                            if (btn_create.IsEnabled)
                            {
                                CreateChat(popup, items, box.Text, page);
                            }
                        }
                    };
                    // Only the text before the first space of the picked name is kept, or the
                    // whole name when it has no space.
                    string snd = results[1].Split(' ')[0];
                    // The popup closes while the picker is shown and reopens after it. A new row
                    // is added only when its id is not listed yet; the list then scrolls to its
                    // end, and adding is disabled from 30 rows on.
                    btn_add.Click += async (a, b) =>
                    {
                        try
                        {
                            popup.IsOpen = false;
                            ElementsPicker picker2 = new ElementsPicker();
                            var newids = await picker2.Get(Common.Core.StaticObjects.Window.Width - 389, 0, 0, true, false, false);

                            popup.IsOpen = true;

                            if (newids != null)
                            {
                                var vtpw = AddToChatCreator(items, newids);
                                if (vtpw != null)
                                {
                                    items.AddItems(new List<ItemsViewItem>() { vtpw });
                                    viewer.UpdateLayout();
                                    viewer.ChangeView(null, viewer.ScrollableHeight, null);
                                    btn_add.IsEnabled = items.ItemsCollection.Count < 30;
                                }
                            }
                        }
                        catch { }
                    };

                    popup.IsOpen = true;

                    // Account_Data's first two strings become the user's row name and avatar
                    // address; the peer's row takes the header name and the source address of the
                    // header avatar's first BImage.
                    string[] account = (string[])StaticObjects.AppSet["Account_Data"];
                    items.AddItems(new List<ItemsViewItem>() { AddToChatCreator(items, new string[] { API.UserId, account[0], account[1] }),
                                  AddToChatCreator(items, new string[] {page.MessageId.Id,page.bio_our_name.Text,(page.bio_our_ava.Children[0] as BImage).Source.UriSource.OriginalString }),
                                  vtp});

                    // The default chat title joins the first word of each name, for example "Ann,
                    // Bob". A name without a space is used whole.
                    box.Text = page.bio_our_name.Text.Split(' ')[0] + ", " + snd;
                    // Caret at the end of the suggested title.
                    box.SelectionStart = box.Text.Length;
                    await Task.Delay(1);
                    box.Focus(FocusState.Programmatic);
                }

                if (result == "push")
                {
                    // Notification popup: its button either mutes the conversation through a menu
                    // of periods or, when it already shows a mute, unmutes it.
                    var popup = new AdvancedPopup()
                    {
                        IsLightDismissEnabled = true
                    };
                    popup.ChildTransitions = new TransitionCollection() { new Windows.UI.Xaml.Media.Animation.PopupThemeTransition() { FromVerticalOffset = 5 } };

                    Border border = new Border()
                    {
                        BorderBrush = Brushes.VK_58_72_89,
                        BorderThickness = new Thickness(2),
                        Width = 290,
                        Background = Brushes.VK_White
                    };

                    var stack = new StackPanel();
                    var push = new TextBlock()
                    {
                        Text = Localizations.NotificationsSettings,
                        Margin = new Thickness(20, 15, 20, 0),
                        TextWrapping = TextWrapping.Wrap,
                        LineHeight = 25,
                        FontSize = 21.333,
                        FontWeight = FontWeights.Light,
                        CharacterSpacing = 10,
                        Foreground = Brushes.VK_58_72_89
                    };
                    var info = new TextBlock()
                    {
                        Foreground = Brushes.VK_Black,
                        Text = page.MessageId.Type != ConvType.Chat ? Localizations.Long_YouCanSwitchOff2 : Localizations.Long_YouCanSwitchOff1,
                        LineHeight = 20,
                        FontSize = 14.667,
                        VerticalAlignment = VerticalAlignment.Top,
                        FontWeight = FontWeights.SemiLight,
                        CharacterSpacing = 20,
                        Margin = new Thickness(20, 15, 20, 14),
                        TextWrapping = TextWrapping.Wrap
                    };
                    var btns = new Button()
                    {
                        Content = Localizations.DoNotDisturb,
                        Height = 38,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(17, 0, 0, 20),
                        Style = (Style)Application.Current.Resources["ButtonStyle"],
                    };
                    CursorEffect.Set(btns);

                    popup.Child = border;
                    border.Child = stack;
                    stack.Children.Add(push);
                    stack.Children.Add(info);
                    stack.Children.Add(btns);

                    // The button's content tells the state: a Grid means a mute is shown and a tap
                    // unmutes (state 2); text means a period is chosen (state 1). The menu's
                    // values are hours, with -1 for no end.
                    btns.Click += async (a, b) =>
                    {
                        int state = 0;
                        try
                        {
                            if (btns.Content.GetType() == typeof(Grid))
                            {
                                StopPushes(0, btns, border, popup, page);
                                state = 2;
                            }
                            else
                            {
                                var selected = await SelectionMenu.ShowAsync((FrameworkElement)a, new Dictionary<string, string>()
                                { { Localizations._1hour, "1" }, { Localizations._24hours, "24" }, { Localizations._7days, "168" }, { Localizations.Forever, "-1" } }, default(Windows.Foundation.Rect));

                                if (selected != null)
                                {
                                    StopPushes(int.Parse(selected[1]), btns, border, popup, page);
                                    state = 1;
                                }
                            }

                            if (state != 0)
                            {
                                // The matching conversation row is found by type and id and is
                                // marked ignored on a mute or cleared on an unmute; with no match
                                // nothing changes.
                                var conversation = page.items_conv.ItemsCollection
                                    .Select(c => (MessagesConversation)c.Content)
                                    .Select(conv => new { conv, tg = (ConvId)conv.Tag })
                                    .Where(pair => pair.tg.Type == page.MessageId.Type && pair.tg.Id == page.MessageId.Id)
                                    .Select(pair => pair.conv)
                                    .FirstOrDefault();
                                if (conversation != null)
                                    conversation.SetIgnore(state == 1);
                            }
                        }
                        catch { }
                    };

                    try
                    {
                        // Reads the server's push settings so an existing mute is shown when the
                        // popup opens.
                        var result2 = await API.account.getPushSettings((string)StaticObjects.AppSet["Account_PushToken"]);
                        var json = JToken.Parse(result2)["response"]["conversations"]["items"];

                        // Only the first entry for this conversation is used, since every path
                        // through the body ends in break: dialogs match on user_id, chats on
                        // chat_id.
                        foreach (var item in json.Where(js => (page.MessageId.Type != ConvType.Chat && (string)js["user_id"] == page.MessageId.Id)
                        || (page.MessageId.Type == ConvType.Chat && js["chat_id"] != null && (string)js["chat_id"] == page.MessageId.Id)))
                        {
                            // No disabled_until means no mute, and the plain button stays.
                            if (item["disabled_until"] == null)
                                break;

                            // disabled_until is seconds since the Unix epoch; the unspecified-kind
                            // date is taken as UTC by ToLocalTime. Example: 3600 becomes one hour
                            // past the epoch, then shifted to the local zone.
                            DateTime disabled = new DateTime(1970, 1, 1);
                            disabled = disabled.AddSeconds((int)item["disabled_until"]);
                            disabled = disabled.ToLocalTime();
                            var dat = DateTime.Now - disabled;

                            // A time already past means the mute has ended, except -1, which marks
                            // a mute with no end and is kept.
                            if (!(dat.TotalSeconds < 0) && (int)item["disabled_until"] != -1)
                                break;

                            string text = Localizations.NotificationsAreDisabledUntil + "\n" + MessagesOperations.CalcStringFromDate(disabled);
                            if ((int)item["disabled_until"] == -1)
                            {
                                text = Localizations.NotificationsAreDisabled + "\n" + Localizations.forever;
                            }

                            var gridp = new Grid()
                            {
                                HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top,
                                Height = 78,
                                Width = 252
                            };
                            gridp.Children.Add(new TextBlock()
                            {
                                Foreground = Brushes.VK_Black,
                                Text = Localizations.DoNotDisturb,
                                FontWeight = FontWeights.SemiBold,
                                CharacterSpacing = 20,
                                FontSize = 14.667,
                                HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top
                            });
                            gridp.Children.Add(new TextBlock()
                            {
                                Foreground = Brushes.VK_Black,
                                Text = text,
                                Margin = new Thickness(0, 20, 0, 0),
                                CharacterSpacing = 20,
                                TextWrapping = TextWrapping.Wrap,
                                LineHeight = 20,
                                HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top,
                                FontSize = 14.667,
                                FontWeight = FontWeights.Normal
                            });
                            btns.Content = gridp;
                            btns.Height = 78;
                            btns.Width = 252;
                            break;
                        }
                    }
                    catch { }

                    // The popup opens before it is placed because the card's ActualWidth and
                    // ActualHeight are known only after layout; it ends 5 from the right edge and
                    // 93 above the bottom.
                    popup.IsOpen = true;
                    border.UpdateLayout();
                    popup.Margin = new Thickness(StaticObjects.Window.Width - border.ActualWidth - 5, StaticObjects.Window.Height - border.ActualHeight - 93, 0, 0);
                }
            }
            catch { }
        }

        /// <summary>
        /// Lets keys scroll the chat-creation list while its popup is open.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated2(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(temp_viewer, args, temp_popup);
        }

        /// <summary>
        /// Shows the new mute state on the button, moves the popup to fit the button's new size,
        /// and then tells the server. hours is 0 to unmute, -1 to mute with no end, or a number of
        /// hours; other negative values do nothing. The interface changes before the request, and a
        /// failed request leaves it changed.
        /// </summary>
        static private async void StopPushes(int hours, Button btns, Border border, AdvancedPopup popup, MessagesPage page)
        {
            try
            {
                if (hours == 0)
                {
                    btns.Content = Localizations.DoNotDisturb;
                    btns.Height = 38;
                    // NaN lets the button size itself again after the fixed 252.
                    btns.Width = double.NaN;
                    border.UpdateLayout();
                    popup.Margin = new Thickness(StaticObjects.Window.Width - border.ActualWidth - 5,
                        StaticObjects.Window.Height - border.ActualHeight - 93,
                        0, 0);

                    // The conversation id goes in the second argument for dialogs and e-mail
                    // conversations and in the third for chats; "1" is the value sent for an
                    // unmute.
                    await API.account.setSilenceMode((string)StaticObjects.AppSet["Account_PushToken"], (page.MessageId.Type != ConvType.Chat) ? page.MessageId.Id : null,
                        ((page.MessageId.Type == ConvType.Chat) ? page.MessageId.Id : null), "1", null);
                }
                else if (hours == -1)
                {
                    var grid = new Grid()
                    {
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Height = 78,
                        Width = 252
                    };
                    grid.Children.Add(new TextBlock()
                    {
                        Foreground = Brushes.VK_Black,
                        Text = Localizations.DoNotDisturb,
                        FontWeight = FontWeights.SemiBold,
                        CharacterSpacing = 20,
                        FontSize = 14.667,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    grid.Children.Add(new TextBlock()
                    {
                        Foreground = Brushes.VK_Black,
                        Text = Localizations.NotificationsAreDisabled + "\n" + Localizations.forever,
                        Margin = new Thickness(0, 20, 0, 0),
                        CharacterSpacing = 20,
                        TextWrapping = TextWrapping.Wrap,
                        LineHeight = 20,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        FontSize = 14.667,
                        FontWeight = FontWeights.Normal
                    });
                    btns.Content = grid;
                    btns.Height = 78;
                    btns.Width = 252;
                    border.UpdateLayout();
                    popup.Margin = new Thickness(StaticObjects.Window.Width - border.ActualWidth - 5,
                        StaticObjects.Window.Height - border.ActualHeight - 93,
                        0, 0);

                    await API.account.setSilenceMode((string)StaticObjects.AppSet["Account_PushToken"], (page.MessageId.Type != ConvType.Chat) ? page.MessageId.Id : null,
                        ((page.MessageId.Type == ConvType.Chat) ? page.MessageId.Id : null), "-1", null);
                }
                else if (hours > 0)
                {
                    // The shown end is now plus hours, while the server gets seconds. Example: 24
                    // hours is sent as "86400".
                    DateTime date = DateTime.Now.AddHours(hours);
                    var grid = new Grid()
                    {
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Height = 78,
                        Width = 252
                    };
                    grid.Children.Add(new TextBlock()
                    {
                        Foreground = Brushes.VK_Black,
                        Text = Localizations.DoNotDisturb,
                        FontWeight = FontWeights.SemiBold,
                        CharacterSpacing = 20,
                        FontSize = 14.667,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    grid.Children.Add(new TextBlock()
                    {
                        Foreground = Brushes.VK_Black,
                        Text = Localizations.NotificationsAreDisabledUntil + "\n" + MessagesOperations.CalcStringFromDate(date),
                        Margin = new Thickness(0, 20, 0, 0),
                        CharacterSpacing = 20,
                        TextWrapping = TextWrapping.Wrap,
                        LineHeight = 20,
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        FontSize = 14.667,
                        FontWeight = FontWeights.Normal
                    });
                    btns.Content = grid;
                    btns.Height = 78;
                    btns.Width = 252;
                    border.UpdateLayout();
                    popup.Margin = new Thickness(StaticObjects.Window.Width - border.ActualWidth - 5,
                        StaticObjects.Window.Height - border.ActualHeight - 93,
                        0, 0);

                    await API.account.setSilenceMode((string)StaticObjects.AppSet["Account_PushToken"], (page.MessageId.Type != ConvType.Chat) ? page.MessageId.Id : null,
                        ((page.MessageId.Type == ConvType.Chat) ? page.MessageId.Id : null), (hours * 3600).ToString(), null);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a new array with a's items followed by s's. Example: 11 strings and 2 tags give
        /// 13.
        /// </summary>
        private static string[] AddToArray(string[] a, List<string> s)
        {
            string[] result = new string[a.Length + s.Count];
            for (int i = 0; i < a.Length; i++)
                result[i] = a[i];
            for (int i = 0; i < s.Count; i++)
                result[i + a.Length] = s[i];
            return result;
        }

        /// <summary>
        /// Saves the page's draft under its conversation and makes each other open MessagesPage on
        /// the same conversation reload it. The saved array is [0] the text, [1] to [10] up to ten
        /// attachments with "" in empty slots, then boxer.tagss from [11] on; attachments past the
        /// tenth are not saved.
        /// </summary>
        public static void SaveInputed(MessagesPage page)
        {
            if (page.MessageId == null)
                return;

            // Attachments with an "upload" resource are left out; each other one is saved as the
            // Tag of its grid's first child.
            var attachs = page.atts.Children.Where(a => !((FrameworkElement)a).Resources.ContainsKey("upload")).Select(a => (string)((FrameworkElement)((Grid)a).Children[0]).Tag).ToList();
            //text, atts
            string[] re = new string[] { page.boxer.Text, attachs.Count > 0 ? attachs[0] : "", attachs.Count > 1 ? attachs[1] : "", attachs.Count > 2 ? attachs[2] : "", attachs.Count > 3 ? attachs[3] : "", attachs.Count > 4 ? attachs[4] : "", attachs.Count > 5 ? attachs[5] : "", attachs.Count > 6 ? attachs[6] : "", attachs.Count > 7 ? attachs[7] : "", attachs.Count > 8 ? attachs[8] : "", attachs.Count > 9 ? attachs[9] : "" };
            re = AddToArray(re, page.boxer.tagss);

            var id = ConvIdToString(page.MessageId);
            // The key is "Account_Inputing" followed by ConvIdToString, for example "chat_15".
            StaticObjects.AppSet["Account_Inputing" + id] = re;

            // The page itself is left out, since its draft is what was just saved.
            foreach (var p in StaticObjects.RootFrame.Pages.Where(p => p.Type == typeof(MessagesPage) && p.Page != page && (p.Page as MessagesPage).MessageId == page.MessageId).Select(p => (MessagesPage)p.Page).ToList())
            {
                LoadInputed(p);
            }
        }

        /// <summary>
        /// Restores the saved draft of the page's conversation into the box and attachment strip,
        /// reading the layout SaveInputed writes; with no saved draft the box is emptied and the
        /// strip hidden. Attachments and tags are cleared first, so a reload replaces what was
        /// shown.
        /// </summary>
        public async static void LoadInputed(MessagesPage page)
        {
            if (page.MessageId == null)
                return;

            string[] re = (string[])StaticObjects.AppSet["Account_Inputing" + ConvIdToString(page.MessageId)];
            page.atts.Children.Clear();

            // CanSendTyping is off while the draft is put back and is turned on again after a 1 ms
            // yield at the end.
            page.CanSendTyping = false;
            page.boxer.tagss.Clear();
            if (re == null)
            {
                page.boxer.CanCheckLinks = false;
                page.boxer.Text = "";
                page.atts_cont.Visibility = Visibility.Collapsed;
                return;
            }
            page.boxer.CanCheckLinks = false;

            // Entries from index 11 on are the saved tags.
            if (re.Length > 11)
                for (int i = 11; i < re.Length; i++)
                {
                    page.boxer.tagss.Add(re[i]);
                }

            page.boxer.Text = re[0];
            // Caret after the restored text.
            page.boxer.SelectionStart = page.boxer.Text.Length;

            for (int i = 1; i < re.Length && i < 11; i++)
            {
                // A card without a draft form (a pasted photo card) was saved as null and is not
                // restored.
                if (string.IsNullOrEmpty(re[i])) continue;
                var ports = re[i].Split('\uE22C');
                var list = ports.ToList();
                list.RemoveAt(0);
                list.RemoveAt(0);
                var att = PublishingAttach.GetAtt(ports[0] == "" ? null : new BitmapImage(new Uri(ports[0])), ports[1], page.hoverPressed, list.ToArray(), false, false);
                page.atts.Children.Add(att);
                page.atts_cont.Visibility = page.atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                page.CheckBodyScrollAfterAtts();
                // Removing the card updates the strip and saves the draft again. The last argument
                // is true for a kind starting with video or photo, or one with a comma and no
                // "fwd".
                PublishingAttach.AddAttachRemove(att, () =>
                {
                    page.atts.Children.Remove(att);
                    page.atts_cont.Visibility = page.atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    MessagesOperations.SaveInputed(page);
                }, page.hoverPressed, (ports[1].StartsWith("video") || ports[1].StartsWith("photo") || ports[1].Contains(',') && !ports[1].Contains("fwd")));

                page.atts_cont.UpdateLayout();
                // Scrolls the strip to its end after each card, bringing the newest into view.
                page.atts_cont.ChangeView(page.atts_cont.ScrollableWidth, null, null, true);
            }
            if (page.atts.Children.Count == 0)
                page.atts_cont.Visibility = Visibility.Collapsed;
            await Task.Delay(1);
            page.CanSendTyping = true;
        }

        /// <summary>
        /// Builds a 62-high row for the chat-creation list from tag: [0] the id kept as the row's
        /// Tag, [1] the name, [2] an avatar address. Returns null when a row with that id is
        /// already in items; the caller adds the row itself.
        /// </summary>
        private static ItemsViewItem AddToChatCreator(ItemsView items, string[] tag)
        {
            if (items.ItemsCollection.Any(v => (string)(v.Content as FrameworkElement).Tag == tag[0]))
                return null;
            var grid = new Grid() { Tag = tag[0] };
            var textblock = new TextBlock
            {
                Margin = new Thickness(85, 13, 20, 0),
                IsColorFontEnabled = false,
                FontSize = 21.333,
                Foreground = Brushes.VK_46_48_51,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Text = tag[1]
            };
            var avatar = new BImage(true)
            {
                Margin = new Thickness(20, 0, 0, 0),
                Height = 50,
                Width = 50,
                Source = new BitmapImage(new Uri(tag[2])),
                VerticalAlignment = VerticalAlignment.Top
            };
            grid.Children.Add(avatar);
            grid.Children.Add(textblock);
            return new ItemsViewItem() { FixedHeight = 62, Content = grid };
            
        }

        /// <summary>
        /// Closes the popup, asks the server for a new chat with the ids in the rows' Tags joined
        /// by Functions.AddToPoint and the given title, and opens the chat from the returned id. A
        /// failure anywhere is swallowed, with the popup already closed.
        /// </summary>
        private static async void CreateChat(AdvancedPopup popup, ItemsView items, string title, MessagesPage page)
        {
            try
            {
                popup.IsOpen = false;

                var chat_id = (string)(JToken.Parse(await API.messages.createChat(items.ItemsCollection.Aggregate("", (string current, ItemsViewItem g) =>
                {
                    return Functions.AddToPoint(current, (string)(g.Content as FrameworkElement).Tag);
                }), title))["response"]);

                ConvId id = new ConvId();
                id.Id = chat_id;
                id.Type = ConvType.Chat;

                page.SetBody(id, title, false, false, false);
            }
            catch { }
        }

        /// <summary>
        /// A message typed and not sent: the conversation it is typed in and its text.
        /// </summary>
        public sealed class NewMessage
        {
            public ConvId ConversationId;
            /// <summary>
            /// Item 0 of the saved draft array, the text.
            /// </summary>
            public string Clipboard;
        }

        /// <summary>
        /// The drafts SaveInputed keeps, one for each conversation that has one.
        /// </summary>
        public static IEnumerable<NewMessage> GetNewMessages()
        {
            // Only values stored as string[] count, as SaveInputed stores them.
            foreach (var pair in StaticObjects.AppSet.Where(p => p.Key.StartsWith("Account_Inputing") && p.Value is string[]))
            {
                // The rest of the key is ConvIdToString's "chat_", "dialog_" or "email_" and the id.
                string key = pair.Key.Substring("Account_Inputing".Length);
                // kind is the part before the first '_' and the id all after it. Example:
                // "chat_15" gives Chat and "15"; any kind other than chat or dialog becomes Email.
                string kind = key.Remove(key.IndexOf('_'));
                yield return new NewMessage
                {
                    ConversationId = new ConvId { Id = key.Substring(kind.Length + 1), Type = kind == "chat" ? ConvType.Chat : kind == "dialog" ? ConvType.Dialog : ConvType.Email },
                    Clipboard = ((string[])pair.Value)[0]
                };
            }
        }

        /// <summary>
        /// Example: a User conversation with id 42 gives "dialog_42"; types other than Chat and
        /// User give the "email" prefix.
        /// </summary>
        private static string ConvIdToString(ConvId id)
        {
            return (id.Type == ConvType.Chat ? "chat" : id.Type == ConvType.User ? "dialog" : "email") + "_" + id.Id;
        }
        /// <summary>
        /// Formats a time for the mute text in the current culture: this year on today's day and
        /// month gives the short time; this year otherwise gives month and day, Localizations.At
        /// and the time; another year gives the long date. From that long date everything up to the
        /// first comma and the space after it is cut, and a trailing " г." is cut.
        /// </summary>
        private static string CalcStringFromDate(DateTime st)
        {
            string format;
            var mytime = DateTime.Now;
            if (st.Year == mytime.Year)
            {
                if (st.Day == mytime.Day && st.Month == mytime.Month)
                {
                    format = st.ToString("t");
                }
                else
                {
                    format = st.ToString("M") + " " + Localizations.At + " " + st.ToString("t");
                }
            }
            else
            {
                format = st.ToString("D");
                if (format.Contains(","))
                    format = format.Remove(0, format.IndexOf(',') + 2);
                if (format.EndsWith(" г."))
                    format = format.Remove(format.Length - 3);
            }
            return format;
        }

        /// <summary>
        /// Stores the page's rows and header under a key of the type letter c, d or e plus the id,
        /// for LoadCache to put back. Service rows whose child 1 is a TextBlock are left out. The
        /// array is [0] rows, [1] and [2] the paging state, [3] a copy of the member map, [4] to
        /// [7] header name, online text, online-mark visibility and avatar images, [8] 0, [9] the
        /// online mark's Tag.
        /// </summary>
        public static void SaveCache(MessagesPage page)
        {
            if (page.MessageId == null)
                return;

            string first = page.MessageId.Type == ConvType.Chat ? "c" : page.MessageId.Type == ConvType.User ? "d" : "e";
            string second = page.MessageId.Id;

            List<ItemsViewItem> temp = page.items_body.ItemsCollection.Where(item => item.Content.GetType() != typeof(MessagesService) ||
              !(((Grid)item.Content).Children[1].GetType() == typeof(TextBlock))).ToList();

            var dic = new Dictionary<string, object[]>();
            // The copy is a new dictionary holding the same object[] values.
            MessagesOperations.CloneList(ref page.active_chat_info, ref dic);

            page.cache.Add(first + second, new object[] { temp, page.proload_body.Can, page.proload_body.Offset, dic, page.bio_our_name.Text, page.bio_our_onl.Text, page.bio_our_onl_m.Visibility, page.bio_our_ava.GetImages(), 0, page.bio_our_onl_m.Tag });
        }
        /// <summary>
        /// Empties to and adds each key and value of from; the values are shared, not copied.
        /// </summary>
        public static void CloneList(ref Dictionary<string, object[]> from, ref Dictionary<string, object[]> to)
        {
            to.Clear();
            foreach (string s in from.Keys)
            {
                to.Add(s, from[s]);
            }
        }

        /// <summary>
        /// Puts back the entry SaveCache made for the page's conversation and returns true, or
        /// returns false when there is none. The entry is removed on use, so each one loads once.
        /// </summary>
        public static bool LoadCache(MessagesPage page)
        {
            string first = page.MessageId.Type == ConvType.Chat ? "c" : page.MessageId.Type == ConvType.User ? "d" : "e";
            string second = page.MessageId.Id;

            if (!page.cache.ContainsKey(first + second))
                return false;

            var temp = page.cache[first + second];
            page.cache.Remove(first + second);

            page.unreaded = (int)temp[8];
            page.bio_our_name.Text = (string)temp[4];
            page.bio_our_onl.Text = (string)temp[5];
            page.bio_our_onl_m.Tag = temp[9];
            // A last-seen line is rebuilt from the mark's Tag instead of kept as saved: [0] "1"
            // picks the feminine phrase, [1] is the time passed to CalcDateWas; with no time the
            // line is emptied.
            if (page.bio_our_onl.Text.Contains(Localizations.lastSeen_F) || page.bio_our_onl.Text.Contains(Localizations.lastSeen_M))
            {
                page.bio_our_onl.Text = ((string)(((object[])page.bio_our_onl_m.Tag)[0]) == "1" ? Localizations.lastSeen_F + " " : Localizations.lastSeen_M + " ");
                string date = (string)((object[])page.bio_our_onl_m.Tag)[1];

                if (date != null)
                    page.bio_our_onl.Text += Functions.CalcDateWas(date, false, true);
                else
                    page.bio_our_onl.Text = "";
            }
            page.bio_our_onl_m.Visibility = (Windows.UI.Xaml.Visibility)temp[6];
            page.bio_our_ava.SetImages((BitmapImage[])temp[7]);

            // The view check is off while rows are added and the view scrolled, and turned on
            // again at the end.
            page.can_check_body_view = false;
            page.items_body.MaxHeight = double.PositiveInfinity;

            var items_p = ((List<ItemsViewItem>)temp[0]);
            page.items_body.AddItems(items_p);
            // The layout pass rebuilds the date rows, grouping and marker for the cached rows.
            MessagesOperations.CheckIntervals(page);

            page.proload_body.Can = (bool)temp[1];
            page.proload_body.Offset = (int)temp[2];
            page.active_chat_info = (Dictionary<string, object[]>)temp[3];

            page.items_body_proloader.Visibility = page.proload_body.Can ? Windows.UI.Xaml.Visibility.Visible : Windows.UI.Xaml.Visibility.Collapsed;
            // The loader gets a bottom margin of -4 with no rows and 8 otherwise.
            page.items_body_proloader.Margin = new Thickness(page.items_body_proloader.Margin.Left, page.items_body_proloader.Margin.Top, page.items_body_proloader.Margin.Right, page.items_body.ItemsCollection.Count == 0 ? -4 : 8);

            page.CheckNullerBody();
            page.viewer_body.UpdateLayout();

            // Jumps to the bottom, where the newest message is.
            page.viewer_body.ChangeView(null, page.viewer_body.ScrollableHeight, null, disableAnimation: true);
            Animations.EnterContent(page.items_body, 0, 10, false);
            page.can_check_body_view = true;

            // Runs only for an entry with an unread count; entries made by SaveCache hold 0 there.
            if ((int)temp[8] > 0)
            {
                // The row is found by reference: its Tag must be the same ConvId object as
                // page.MessageId, unlike SameConv, which compares type and id.
                var messItem = page.items_conv.ItemsCollection.Where(v => (v.Content as FrameworkElement).Tag == (object)page.MessageId).FirstOrDefault();
                if (messItem != null)
                    ((MessagesConversation)messItem.Content).UpdateMessage(null, null, null, null, null, null, 0, "0", messItem);

                var items = page.items_body.ItemsCollection;
                foreach (var item in items)
                {
                    // Scrolls to the first service row with four children, 25 above its top.
                    if (item.Content.GetType() == typeof(MessagesService))
                        if ((((Grid)item.Content).Children.Count) == 4)
                        {
                            page.viewer_body.UpdateLayout();
                            page.viewer_body.ChangeView(null, Canvas.GetTop((UIElement)item.View) - 25, null, disableAnimation: true);
                            break;
                        }
                }
                // Marks read up to the last cached row's message, Tag[0]. The peer goes as the
                // user id for a dialog, as "-" plus the id for an e-mail conversation, and as the
                // chat id for a chat.
                SendReaded((string)((object[])((FrameworkElement)items_p.Last().Content).Tag)[0], (page.MessageId.Type == ConvType.User) ? page.MessageId.Id : (page.MessageId.Type == ConvType.Email ? "-" + page.MessageId.Id : null), (page.MessageId.Type == ConvType.Chat) ? page.MessageId.Id : null);
            }
            return true;
        }
        private static async void SendReaded(string mid, string uid, string cid)
        {
            try
            {
                await API.messages.markAsRead(mid, uid, cid);
            }
            catch { }
        }

        /// <summary>
        /// Uses the same c, d or e plus id key as SaveCache; conv defaults to the page's
        /// conversation.
        /// </summary>
        public static bool HasCache(MessagesPage page, ConvId conv = null)
        {
            if (conv == null)
                conv = page.MessageId;
            string first = conv.Type == ConvType.Chat ? "c" : conv.Type == ConvType.User ? "d" : "e";
            string second = conv.Id;
            return page.cache.ContainsKey(first + second);
        }

        /// <summary>
        /// Loads the next count conversations of the list, from page.proload_conv.Offset, with the
        /// users they name, and moves the offset on. Returns null when the request fails (error gets
        /// the exception) or when a search started meanwhile (session is no longer
        /// page.search_session).
        /// </summary>
        public static async Task<MessagesConversation[]> GetConversations(MessagesPage page, int count, int session, Action<Exception> error)
        {
            try
            {
                // One execute call gets the page of dialogs and, in the same script, the users
                // named by each message's user_id and action_mid, returned as [dialogs, users].
                var response = JToken.Parse(await API.execute.run("var a=API.messages.getDialogs({count:" + count + ",offset:" + page.proload_conv.Offset +
                    ",preview_length:60});var b=API.users.get({user_ids:a.items@.message@.user_id+a.items@.message@.action_mid,fields:\"photo_50,photo_100,online,sex\"});return[a,b];"))["response"];
                if (session != page.search_session)
                    return null;

                var users = new Dictionary<string, JToken>();
                foreach (var user in response[1])
                    users[(string)user["id"]] = user;

                var items = response[0]["items"];
                // Example: with 75 in total, an offset of 60 and 20 asked for, 15 come back, the
                // offset becomes 75 and Can turns false.
                page.proload_conv.Offset += items.Count();
                page.proload_conv.Can = (int)response[0]["count"] > page.proload_conv.Offset;
                return items.Select(item => new MessagesConversation(item, users, page)).ToArray();
            }
            catch (Exception ex)
            {
                // The caller's callback gets the exception, and null tells it nothing was loaded.
                error(ex);
                return null;
            }
        }

        /// <summary>
        /// Puts loaded rows into the conversation list: with clear the list is emptied first, with
        /// top they go before the other rows, else after them. start is the Load_Id the load began
        /// with; the rows of a load the page gave up meanwhile (its Load_Id changed) are dropped.
        /// </summary>
        public static void SetConversation(MessagesPage page, MessagesConversation[] convs, bool clear, bool top, int start)
        {
            // The loading indicator is hidden whether or not the rows are taken.
            page.conv_proload.Visibility = Visibility.Collapsed;
            if (convs != null && page.proload_conv.Load_Id == start)
            {
                if (clear)
                    page.items_conv.ClearItems();
                // A conversation that moved up while the list was paged is already there.
                var items = convs.Where(c => !page.items_conv.ItemsCollection.Any(i => SameConv((ConvId)i.Content.Tag, (ConvId)c.Tag)))
                    .Select(c => new ItemsViewItem { Content = c, FixedHeight = 72, Tag = c.Tag }).ToList();
                // The open conversation keeps its highlight in the new rows too.
                foreach (var c in convs.Where(c => page.MessageId != null && SameConv((ConvId)c.Tag, page.MessageId)))
                {
                    ((Grid)c.Children[0]).Background = Brushes.VK_218_225_232;
                    c.Children[0].Visibility = Visibility.Visible;
                }
                if (top)
                    page.items_conv.InsertItems(0, items);
                else
                    page.items_conv.AddItems(items);
                // Set only when rows were taken; CheckConvNuller runs in both cases.
                page.loaded = true;
            }
            page.CheckConvNuller();
        }

        /// <summary>
        /// Compares id and type by value, so two separate ConvId objects for one conversation
        /// match.
        /// </summary>
        private static bool SameConv(ConvId a, ConvId b)
        {
            return a.Id == b.Id && a.Type == b.Type;
        }

        /// <summary>
        /// Reloads messages. Without a conversation the whole page is reloaded: the list, the open
        /// conversation and the long poll. With one, that conversation is opened under title,
        /// reloaded when refresh is set; offset is the page of older messages asked for.
        /// </summary>
        public static void RefreshMessages(MessagesPage page, string title = null, ConvId conv = null, int offset = 0, bool refresh = false)
        {
            if (conv == null)
            {
                page.NextTimeGenerateThis = false;
                page.ClearAndLoadBody();
                return;
            }
            page.SetBody(conv, title, false, refresh);
        }

        /// <summary>
        /// Shows the name and picture of conversation id where the page shows them: in its rows
        /// among convs, and with header set in the page header. photo, when given, replaces the
        /// picture.
        /// </summary>
        public static void UpdateProfilesAndGroups(MessagesPage page, MessagesConversation[] convs, BitmapImage photo, ConvId id, bool header = true)
        {
            foreach (var conv in convs.Where(c => SameConv((ConvId)c.Tag, id)))
            {
                // Each conversation row keeps its avatar as child 1.
                var ava = (ChatAva)conv.Children[1];
                if (photo != null)
                    ava.SetImages(photo, null, null, null);
                if (header && page.MessageId != null && SameConv(page.MessageId, id))
                {
                    page.bio_our_name.Text = conv.Title;
                    // The header copies the row's images after any replacement, so both show the
                    // same picture.
                    page.bio_our_ava.SetImages(ava.GetImages());
                }
            }
            // Runs even when no row in convs matches, so the header still gets the new photo.
            if (header && photo != null && page.MessageId != null && SameConv(page.MessageId, id))
                page.bio_our_ava.SetImages(photo, null, null, null);
        }

        /// <summary>
        /// Moves the attachments picked for the message (picker_obj) into the strip inside
        /// atts_cont, leaving out those already there, and shows the strip while it holds any;
        /// with save the draft is saved as well.
        /// </summary>
        public static void AddAttaches(ScrollViewer atts_cont, List<Grid> picked, bool save)
        {
            // The page and the strip come from atts_cont itself: its Tag is the page and its
            // Content the panel.
            var page = (MessagesPage)atts_cont.Tag;
            var atts = (Panel)atts_cont.Content;
            // A picked grid is taken only when it has no parent yet and no grid in the strip has
            // the same Tag and Name, compared as "Tag_Name". ToList evaluates the filter for all
            // picks before any is added.
            foreach (var p in picked.Where(p => p.Parent == null && !atts.Children.OfType<Grid>().Any(a => $"{a.Tag}_{a.Name}" == $"{p.Tag}_{p.Name}")).ToList())
            {
                atts.Children.Add(p);
                // Removing a card hides the strip once it is empty and saves the draft; tags
                // starting with photo get the last argument true.
                PublishingAttach.AddAttachRemove(p, () =>
                {
                    atts.Children.Remove(p);
                    atts_cont.Visibility = atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    SaveInputed(page);
                }, page.hoverPressed, (string)p.Tag != null && ((string)p.Tag).StartsWith("photo"));
            }
            atts_cont.Visibility = atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (save)
                SaveInputed(page);
        }

        /// <summary>
        /// Closes the member overlay of Bio_OnTapped and removes its window and key handlers; with
        /// anim the card and the shade fade out first.
        /// </summary>
        private static async void CloseManage(AdvancedPopup popup, Border brd, Grid back, bool anim)
        {
            // The handlers are detached first, so a resize or Escape during the fade does not
            // reach the closing overlay.
            StaticObjects.Window.Changed -= Changed;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            if (anim)
            {
                Animations.PopupOutAnimation(brd);
                Animations.FadeOut(back, 200);
                // Waits out the 200 ms fade before the popup closes.
                await Task.Delay(200);
            }
            popup.IsOpen = false;
        }
    }
}
