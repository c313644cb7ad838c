/*
 * Loads incoming friend requests, friend suggestions or community invitations in batches, each
 * through one API.execute script, and shows them as fixed-size cards in a horizontally scrolling
 * ItemsView. OnNavigatedTo picks the mode once from the parameter and starts the first batch;
 * scrolling and a larger window start later batches. proload.Can is cleared before each load and
 * set again from the server total afterwards, so only one load runs at a time. Answering a card
 * removes it at once, moves the offset back by one and lowers the header count before the request
 * is sent. CheckHeights lays the columns out again from the heights kept in each card's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Communities;

namespace GALDELIX.Interface.Friends
{
    /// <summary>
    /// All incoming friend requests, the friends suggested to you, or the invitations to
    /// communities, as cards that page in columns. The parameter is {count, suggestions} from the
    /// friends page ("1" in the second slot for suggestions) or {count, "1", "1"} from the
    /// communities page.
    /// </summary>
    public sealed class FriendsRequests : AdvancedPage
    {
        /// <summary>
        /// Set on the first navigation, so coming back to the page does not load again.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// The batch size from Functions.GetPartion(30); it is also the step added to
        /// proload.Offset after each batch.
        /// </summary>
        private int partion;
        private bool is_size_change_need;
        /// <summary>
        /// One of "requests", "suggested" or "groups", fixed in OnNavigatedTo.
        /// </summary>
        private string mode = "requests";
        private Grid viewer_content;
        private Grid header_cont;
        private Grid all_btn;
        private TextBlock header;
        private TextBlock proheader;
        private TextBlock nuller;
        private ItemsView items;
        private ProgressBar progress_b;
        private ScrollViewer viewer;
        /// <summary>
        /// Offset counts the items asked for so far; Can tells whether another batch may be
        /// started.
        /// </summary>
        private readonly Proload proload = new Proload();
        private readonly HoverPressed hoverPressed = new HoverPressed();

        public FriendsRequests()
        {
            InitializeComponent();
            StaticObjects.Window.Changed += Current_SizeChanged;
            // The first call sets partion before its first await, so the load started by
            // OnNavigatedTo already has a batch size.
            Current_SizeChanged(null, null);
        }

        private void InitializeComponent()
        {
            var __Content_viewer = new Grid
            {
                Background = Brushes.VK_237_242_247
            };
            progress_b = new ProgressBar
            {
                MinHeight = 5,
                Margin = new Thickness(0, 2, 0, 0),
                IsIndeterminate = true,
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"]
            };
            header_cont = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(78, 47, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            header = new TextBlock
            {
                Text = Localizations.FriendsRequests,
                FontSize = 36.667,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                IsTapEnabled = true
            };
            proheader = new TextBlock
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_139_143_148,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(20, 14, 0, 0)
            };
            Grid.SetColumn(header, 0);
            Grid.SetColumn(proheader, 1);
            header_cont.Children.Add(header);
            header_cont.Children.Add(proheader);
            // The bulk action of the page: keep every requester as a follower, or hide every
            // suggestion.
            all_btn = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 56, 60, 0),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent,
                Visibility = Visibility.Collapsed,
                Children =
                {
                    new TextBlock
                    {
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = Brushes.VK_71_116_168
                    }
                }
            };
            viewer = new ScrollViewer
            {
                Style = (Style)Application.Current.Resources["ViewerHorizontal"],
                Margin = new Thickness(0, 108, 0, 0)
            };
            viewer_content = new Grid
            {
                Margin = new Thickness(0, 2, 0, 0),
                VerticalAlignment = VerticalAlignment.Top
            };
            nuller = new TextBlock
            {
                Text = Localizations.NoResults,
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(80, 21, 20, 0),
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_139_143_148,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            items = new ItemsView
            {
                Padding = new Thickness(78, 0, 58, 0)
            };
            viewer_content.Children.Add(nuller);
            viewer_content.Children.Add(items);
            viewer.Content = viewer_content;
            Content = __Content_viewer;
            __Content_viewer.Children.Add(progress_b);
            __Content_viewer.Children.Add(header_cont);
            __Content_viewer.Children.Add(all_btn);
            __Content_viewer.Children.Add(viewer);
            CursorEffect.Set(header, null);
            CursorEffect.Set(all_btn, null);
            header.Tapped += Header_OnTapped;
            all_btn.Tapped += All_btn_OnTapped;
            Functions.CreateProloading(viewer, Viewer_OnViewChanged, false, false);
            hoverPressed.Set(header, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
            hoverPressed.Set(all_btn, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
            viewer_content.Height = StaticObjects.Window.Height - 110;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(viewer, args, null, this);
        }

        private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(30);
            // One waiting pass at a time; later resizes during the wait only update partion.
            if (is_size_change_need)
                return;
            is_size_change_need = true;
            // && binds tighter than ||, so the wait goes on while the frame has no page at all,
            // and otherwise only while another page is shown and this one is still actual.
            while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
                await Task.Delay(100);
            if (!is_actual_page)
                return;
            is_size_change_need = false;
            // Taken again because the window may have changed during the wait.
            partion = Functions.GetPartion(30);
            // 110 is the viewer's top margin of 108 plus the content's top margin of 2.
            viewer_content.Height = StaticObjects.Window.Height - 110;
            // A larger window can show more than is loaded, so the next page comes without a
            // scroll.
            if (loaded && partion > proload.Offset && proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                proload.Can = false;
                LoadReqs();
            }
            // Without stretch, only the column breaks follow the new height.
            CheckHeights(items, 0, viewer_content, false);
        }

        public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            // The entrance animation runs on every visit; the load runs only on the first.
            Animations.FeatheredEnter(new List<FrameworkElement> { header_cont, all_btn, viewer_content }, true);
            if (loaded)
                return;
            loaded = true;
            var par = e.Parameter as string[];
            if (par != null)
            {
                // A third slot only comes from the communities page; otherwise "1" in the second
                // slot means suggestions.
                if (par.Length > 2)
                    mode = "groups";
                else if (par.Length > 1 && par[1] == "1")
                    mode = "suggested";
                // A count of "0" leaves the header count empty.
                proheader.Text = par.Length > 0 && par[0] != "0" ? par[0] : "";
            }
            header.Text = mode == "groups" ? Localizations.CommunitiesInvitations : mode == "suggested" ? Localizations.FriendsSuggestions : Localizations.FriendsRequests;
            ((TextBlock)all_btn.Children[0]).Text = mode == "suggested" ? Localizations.HideAll : Localizations.KeepAllAsFollowers;
            // Invitations have no bulk action, so the button stays hidden for them.
            all_btn.Visibility = mode == "groups" ? Visibility.Collapsed : Visibility.Visible;
            LoadReqs();
        }

        private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            viewer.UpdateLayout();
            // Tapping the header scrolls back to horizontal offset 0.
            viewer.ChangeView(0, null, null);
        }

        /// <summary>
        /// Marks every request as seen, so the requesters stay followers, and empties the page.
        /// </summary>
        private async void All_btn_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            all_btn.Visibility = Visibility.Collapsed;
            // Paging stops before the list is emptied, so a scroll cannot bring the cleared cards
            // back; a failed call is ignored and the page stays empty.
            proload.Can = false;
            items.ClearItems();
            proheader.Text = "";
            CheckNuller();
            try
            {
                await API.friends.deleteAllRequests();
            }
            catch
            {
            }
        }

        private async void LoadReqs()
        {
            try
            {
                // The count before this batch; 0 marks the first batch, which sets the header
                // count and passes -1 to the animation.
                var start = items.ItemsCollection.Count;
                var list = new List<ItemsViewItem>();
                JToken json;
                if (mode == "groups")
                {
                    json = JToken.Parse(await API.execute.run("var d=API.groups.getInvites({count:" + partion + ",offset:" + proload.Offset +
                        ",extended:1,fields:\"members_count,activity\"});var e=API.users.get({user_ids:d.items@.invited_by,name_case:\"gen\"});return[d,e];"))["response"];
                    // Maps each inviter id to the name in genitive, for the cards.
                    var frs = json[1].ToDictionary(us => (string)us["id"], us => Functions.GetName(us));
                    foreach (var r in json[0]["items"])
                    {
                        var rq = CommunitiesRequests.GetReq(r, hoverPressed, frs);
                        // The accept and decline buttons are the last two children of the card;
                        // decline is moved right by the width of accept, as in the column.
                        var but_y = (Button)rq.Children[rq.Children.Count - 2];
                        var but_n = (Button)rq.Children[rq.Children.Count - 1];
                        // Example: if accept is 120 px wide, decline starts 120 px further right
                        // than its own margin.
                        but_n.Margin = new Thickness(but_n.Margin.Left + Functions.GetRealSize(but_y).Width, but_n.Margin.Top, 0, 0);
                        var item = AddCard(list, rq);
                        var gid = (string)r["id"];
                        but_y.Click += async (o, a) => await Answer(item, () => API.groups.join(gid, null));
                        but_n.Click += async (o, a) => await Answer(item, () => API.groups.leave(gid));
                    }
                }
                else
                {
                    // One call fetches a page of requests with their mutual friends, the users of
                    // both, and for suggestions the users who made them.
                    json = JToken.Parse(await API.execute.run("var d=API.friends.getRequests({count:" + Math.Min(partion, 1000) + ",offset:" + proload.Offset +
                        ",extended:1,need_mutual:1,sort:1" + (mode == "suggested" ? ",suggested:1" : "") +
                        "});var uids=d.items@.user_id;var i=0;while(i<d.items.length){uids=uids+\",\"+d.items[i].mutual.users;i=i+1;}var e=API.users.get({fields:\"photo_50,photo_100,photo_max,occupation\",user_ids:uids});var f=[];" +
                        (mode == "suggested" ? "f=API.users.get({user_ids:d.items@.from,name_case:\"gen\"});" : "") + "return[d,e,f];"))["response"];
                    // Each user maps to name, 50 px avatar, 100 px avatar, an empty slot and the
                    // occupation name, which is used as the subtitle below.
                    var users = json[1].ToDictionary(us => (string)us["id"], us => new object[] { Functions.GetName(us), Functions.GetAva(us, "50", true, false), Functions.GetAva(us, "100", true, false), null, us["occupation"] != null ? (string)us["occupation"]["name"] : null });
                    var from = json[2].ToDictionary(us => (string)us["id"], us => Functions.GetName(us));
                    // Requests whose user did not come back from users.get are skipped; the offset
                    // still grows by the full batch.
                    foreach (var r in json[0]["items"].Where(r => users.ContainsKey((string)r["user_id"])))
                    {
                        var id = (string)r["user_id"];
                        // Suggestions name who suggested them; plain requests show the occupation,
                        // which may be null.
                        var sub = mode == "suggested" && r["from"] != null && from.ContainsKey((string)r["from"]) ? Localizations.SuggestionsFrom + " " + from[(string)r["from"]] : (string)users[id][4];
                        var rq = FriendsObjects.GetReq(users, r, hoverPressed, mode == "suggested" ? 4 : 3, sub, null, 0);
                        var item = AddCard(list, rq);
                        ((Button)rq.Children[rq.Children.Count - 2]).Click += async (o, a) => await Answer(item, () => API.friends.add(id));
                        ((Button)rq.Children[rq.Children.Count - 1]).Click += async (o, a) => await Answer(item, () => API.friends.delete(id));
                    }
                }
                items.AddItems(list);
                CheckHeights(items, 0, viewer_content, false);
                progress_b.Visibility = Visibility.Collapsed;
                Animations.ItemsViewAdding(items, start == 0 ? -1 : start);
                // Example: with a total of 25 and partion 10, Can stays true after offsets 10 and
                // 20 and turns false at 30.
                proload.Offset += partion;
                proload.Can = (int)json[0]["count"] > proload.Offset;
                // Only the first batch sets the count; Answer lowers it afterwards.
                if (start == 0)
                    proheader.Text = (int)json[0]["count"] > 0 ? ((int)json[0]["count"]).ToString() : "";
                // Called after the progress bar is hidden, since CheckNuller shows nothing while
                // loading.
                CheckNuller();
            }
            catch
            {
                // Any failure retries every 500 ms for as long as the page is current.
                if (is_actual_page)
                {
                    // Can stays false during the retries, so a scroll cannot start a second load
                    // alongside.
                    await Task.Delay(500);
                    LoadReqs();
                }
            }
        }

        /// <summary>
        /// Wraps a card into a white 400 px item. Its measured height is kept in Tag, which is
        /// what CheckHeights lays the columns out from.
        /// </summary>
        private static ItemsViewItem AddCard(List<ItemsViewItem> list, Grid card)
        {
            // Example: content measuring 360 px gets Tag 360 and an item of 402 by 362, the 2 px
            // leaving a gap between cards.
            var content = new Grid { Width = 400, Background = Brushes.VK_White, Children = { card } };
            card.Margin = new Thickness(20);
            content.Tag = Functions.GetRealSize(content).Height;
            var item = new ItemsViewItem { Content = content, FixedWidth = 400 + 2, FixedHeight = (double)content.Tag + 2 };
            list.Add(item);
            return item;
        }

        /// <summary>
        /// The card leaves before the answer is sent, and the total drops by one; a failed request
        /// does not bring it back.
        /// </summary>
        private async Task Answer(ItemsViewItem item, Func<Task<string>> send)
        {
            try
            {
                Animations.ElementRemovedAnimation(new List<ItemsViewItem> { item });
                // Gives the removal animation 200 ms before the item is removed from the list.
                await Task.Delay(200);
                items.RemoveItem(item);
                // The next page starts one earlier, since the server list has shrunk too.
                proload.Offset--;
                int left;
                // An empty or non-numeric count stays as it is; "1" becomes empty.
                if (int.TryParse(proheader.Text, out left))
                    proheader.Text = left > 1 ? (left - 1).ToString() : "";
                CheckHeights(items, 0, viewer_content, false);
                CheckNuller();
                // Sent only after the page has been updated; any failure is swallowed.
                await send();
            }
            catch
            {
            }
        }

        private void CheckNuller()
        {
            if (progress_b.Visibility == Visibility.Collapsed && items.ItemsCollection.Count == 0)
            {
                // The animation plays only when the text turns visible, not on every check.
                if (nuller.Visibility == Visibility.Collapsed)
                {
                    nuller.Visibility = Visibility.Visible;
                    Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
                }
            }
            else
                nuller.Visibility = Visibility.Collapsed;
        }

        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                // Cleared at once, so the many ViewChanging events of one scroll start a single
                // load.
                proload.Can = false;
                LoadReqs();
            }
        }

        /// <summary>
        /// Lays request cards out again after a card left or the window changed. Each card keeps
        /// its measured height in the Tag of its content and gets it back here. With a container,
        /// the list takes the container's height less bottom, so the columns break where they
        /// now end; with stretch, the last card of each column grows to the bottom, so the white
        /// cards end on one line.
        /// </summary>
        public static void CheckHeights(ItemsView items, double bottom = 0, FrameworkElement container = null, bool stretch = true)
        {
            if (items.ItemsCollection.Count == 0)
                return;
            // Decorative items and items without a numeric Tag keep their sizes.
            foreach (var i in items.ItemsCollection.Where(i => !i.IsDecorative && i.Content != null && i.Content.Tag is double))
            {
                // Resetting from Tag undoes any growth from an earlier stretch.
                i.FixedHeight = (double)i.Content.Tag + 2;
                i.Content.Height = (double)i.Content.Tag;
            }
            // A NaN height means the container has no explicit height, and the list keeps its own.
            if (container != null && !double.IsNaN(container.Height))
                items.Height = container.Height - bottom;
            items.RearrangeAllItems();
            if (!stretch)
                return;
            items.UpdateLayout();
            // Example: a container 600 high with bottom 0 gives 600; a column with
            // CalculatedHeight 520 gets 80 added to its last item.
            var height = (container != null && !double.IsNaN(container.Height) ? container.Height : items.ActualHeight) - bottom;
            foreach (var col in items.VirtColumns.Where(c => c.VirtItems.Count > 0 && c.CalculatedHeight < height))
            {
                var last = col.VirtItems[col.VirtItems.Count - 1];
                if (last.IsDecorative || !(last.Content.Tag is double))
                    continue;
                last.FixedHeight += height - col.CalculatedHeight;
                last.Content.Height = last.FixedHeight - 2;
            }
            // Arranged again so the grown items take their new heights.
            items.RearrangeAllItems();
        }
    }
}
