/*
 * Shows a user's friends as a column of list tiles beside a paged view of people, with request
 * cards, search and a bar of list actions. CreateInfo builds the tiles and the first page from one
 * batched script. Later pages come from FriendsProload, SubFolls or Birthdays, picked by
 * current_list and started for instance when the view scrolls or the window grows, with proload
 * holding the offset and whether more remain. Setting current_list bumps current_list_session, and
 * those three loaders drop results that arrive after the session changed. Failed loads retry after
 * 500 ms while the page is actual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Friends
{
    public sealed partial class FriendsPage : AdvancedPage
    {
        /// <summary>
        /// Page size for list requests, recomputed by Functions.GetPartion(30) on each window
        /// change; proload.Offset grows by it after each loaded page.
        /// </summary>
        public int partion;
        public bool is_request_updating;
        public int search_session;
        /// <summary>
        /// Counts changes of current_list; the loaders capture it at start and compare it after
        /// their awaits, so entries for a list the user has left are not added.
        /// </summary>
        public int current_list_session;

        /// <summary>
        /// Starts on all friends unless OnNavigatedTo names another section; built-in sections
        /// carry a leading underscore, while user lists are bare numeric ids.
        /// </summary>
        private FriendsList _current_list = "_all";
        public FriendsList current_list
        {
            set
            {
                _current_list = value;
                // Bumped on every assignment, even of the same value, so any load still in flight
                // for the previous value is abandoned.
                current_list_session++;
            }
            get { return _current_list; }
        }

        /// <summary>
        /// Paging state of the friends view: Offset is how many entries were requested so far and
        /// Can whether another page may start; loaders clear Can while busy and set it to total
        /// &gt; Offset when done.
        /// </summary>
        public readonly Proload proload = new Proload();
        /// <summary>
        /// The same paging state for search results, read by Viewer_search_OnViewChanged.
        /// </summary>
        public readonly Proload proload_search = new Proload();
        /// <summary>
        /// Grids of friends the user has marked; their count picks the bar buttons in
        /// AppBar_OnOpened, and ButtonBase_OnClick empties it.
        /// </summary>
        public readonly List<Grid> selected_friends = new List<Grid>();
        public static AdvancedPopup current_popup;

        /// <summary>
        /// Whose friends are shown; a three-element navigation parameter replaces the signed-in id,
        /// and many branches compare it with API.UserId to tell the own page from another user's.
        /// </summary>
        public string uid = API.UserId;
        public readonly HoverPressed hoverPressed = new HoverPressed();
        /// <summary>
        /// Set while a size change waits for this page to be on screen, so further window events
        /// only refresh partion instead of starting a second wait.
        /// </summary>
        private bool is_size_change_need;
        /// <summary>
        /// Handed to FriendsRequests together with the request count when the requests tile is
        /// tapped.
        /// </summary>
        public string suggestions;
        /// <summary>
        /// Passed by ref into every FriendsObjects.GetList call; FriendsProload writes the fresh
        /// online total into it.
        /// </summary>
        public TextBlock online_list_count;

        // The names FriendsSearch gives the parts of the page: the box, the lists a query stands
        // in place of, the view of its results and their list, and the query and count shown
        // after the header while it runs.
        public TextBox search_box => searcher.Box;
        public ScrollViewer search_home_menu => viewer;
        public ScrollViewer search_header => viewer_search;
        public ItemsView search_list => list_search;
        public readonly TextBlock search_result_status = new TextBlock { Visibility = Visibility.Collapsed };
        public readonly TextBlock search_result_total = new TextBlock { Visibility = Visibility.Collapsed };

        /// <summary>
        /// Keeps CreateInfo to one run per page instance, since OnNavigatedTo runs again whenever
        /// the page is returned to.
        /// </summary>
        private bool loaded;

        public FriendsPage()
        {
            InitializeComponent();
            InitializeContent();
            // The handler is also called once with nulls, so the first layout pass and page size
            // do not wait for a resize.
            StaticObjects.Window.Changed += Current_SizeChanged;
            Current_SizeChanged(null, null);
        }

        /// <summary>
        /// Fills in what FriendsPage.xaml cannot hold: the localized texts, the fixed tiles of the
        /// list column, the bar labels and the handlers of the search box and the keyboard.
        /// </summary>
        private void InitializeContent()
        {
            header_s.Text = Localizations.Friends;
            searcher.Hint = Localizations.StartTypingTheName;
            // The fixed tiles get no list id, so GetList gives them no ListSelected tap and
            // ActualListsSelection skips them.
            search_friends.Children.Add(FriendsObjects.GetList(Localizations.FindFriends, null, null, hoverPressed, ref online_list_count, false, this));
            lists_morer.Children.Add(FriendsObjects.GetList(Localizations.ShowAllLists, null, null, hoverPressed, ref online_list_count, false, this));
            pluser_btn.Width = 272;
            pluser_btn.Height = 48;
            pluser_btn.Margin = new Thickness(2, 2, 0, 0);
            pluser_btn.Background = Brushes.VK_White;
            pluser_btn.Children.Insert(0, new TextBlock
            {
                Text = Localizations.CreateList,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_139_143_148,
                Margin = new Thickness(20, 12, 0, 0)
            });
            plus_list_icon.HorizontalAlignment = HorizontalAlignment.Right;
            plus_list_icon.Margin = new Thickness(0, 0, 8, 0);
            plus_list_icon.Update(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"), ImagesCache.Get("Buttons/Add/Standard/pressed"), true);
            CursorEffect.Set(plus_list_icon, null);
            CursorEffect.Set(header_s, null);
            hoverPressed.Set(header_s, UIElement_OnPointerEntered, UIElement_OnPointerExited, UIElement_OnPointerPressed);
            req_count.HorizontalAlignment = HorizontalAlignment.Right;
            req_count.VerticalAlignment = VerticalAlignment.Top;
            req_count.Margin = new Thickness(0, 27, 20, 0);
            req_count.FontSize = 14.667;
            req_count.CharacterSpacing = 20;
            req_count.FontWeight = FontWeights.SemiBold;
            req_count.Foreground = Brushes.VK_71_116_168;
            CursorEffect.Set(req_count, null);

            // The bar has the colour of the other pages' bars.
            BottomAppBar.ContentBackground = Brushes.VK_231_234_237;
            btn_rename.Tag = Localizations.RenameList;
            btn_rename.Content = "\uE13E";
            btn_delete.Tag = Localizations.DeleteList;
            btn_delete.Content = "\uE107";
            btn_remove.Tag = Localizations.RemoveFromList;
            btn_remove.Content = "\uE108";
            btn_add.Tag = Localizations.AddToList;
            btn_add.Content = "\uE109";
            btn_clear.Tag = Localizations.ClearSelection;
            btn_clear.Content = "\uE26A";

            // The query and its count of friends stand after the header, where the sub header is
            // while no search runs.
            search_result_status.Margin = new Thickness(20, 14, 0, 0);
            search_result_status.FontSize = 21.333;
            search_result_status.CharacterSpacing = 10;
            search_result_status.FontWeight = FontWeights.Light;
            search_result_status.Foreground = Brushes.VK_139_143_148;
            search_result_total.Margin = new Thickness(20, 20, 0, 0);
            search_result_total.FontSize = 14.667;
            search_result_total.CharacterSpacing = 20;
            search_result_total.FontWeight = FontWeights.SemiBold;
            search_result_total.Foreground = Brushes.VK_139_143_148;
            ((Panel)header_s.Parent).Children.Add(search_result_status);
            ((Panel)header_s.Parent).Children.Add(search_result_total);

            // Both views fill the window height less 144 for the header band; Current_SizeChanged
            // repeats this on each resize.
            viewer_content.Height = viewer_search_content.Height = StaticObjects.Window.Height - 144;
            searcher.Box.TextChanged += SearcherBoxOnTextChanged;
            // Key presses anywhere in the window scroll whichever of the two views is visible.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }

        /// <summary>
        /// No parameter opens your own friends. A one-element array names one of your lists, and a
        /// three-element array is another user's id, name in the genitive and list, as Links and
        /// the profile hand them over ("all", "online", "mutual", "followers" or a list id).
        /// </summary>
        public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            // The entrance animation plays on every visit, while the loading below happens only on
            // the first.
            Animations.FeatheredEnter(new List<FrameworkElement> { header_cont, searcher, viewer, viewer_search }, true);
            if (loaded) return;
            loaded = true;
            // Examples: ["123", "Name", "online"] gives uid 123, proheader "Name" and current_list
            // "_online"; ["5"] keeps the own uid and opens list 5; "all" or an empty last element
            // leaves "_all".
            var par = e.Parameter as string[];
            if (par != null && par.Length > 0)
            {
                if (par.Length > 1)
                {
                    uid = par[0];
                    proheader.Text = par[1] ?? "";
                }
                // The last element is the section whatever the array length, so a one-element
                // array carries only a section.
                var section = par[par.Length - 1];
                if (!string.IsNullOrEmpty(section) && section != "all")
                    current_list = Functions.IsNum(section) ? section : "_" + section;
            }
            // The bar stays until a loader collapses it, and CheckNuller shows the empty message
            // only after that.
            progress_b.Visibility = Visibility.Visible;
            CreateInfo();
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // Arrow and page keys act on the friends view while it is visible and otherwise on the
            // search view.
            Functions.ScrollByKey(viewer.Visibility == Visibility.Visible ? viewer : viewer_search, args, null, this);
        }

        /// <summary>
        /// Runs on each window change and once from the constructor; layout and page filling wait
        /// until this page is the one on screen.
        /// </summary>
        private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // Updated before the guard, so even events that find a wait pending leave the new page
            // size for it to use.
            partion = Functions.GetPartion(30);
            if (!is_size_change_need)
            {
                // Polls every 100 ms while the frame has no page yet, or shows another page while
                // this one is still actual; if this page stops being actual the method ends
                // without relayout.
                is_size_change_need = true;
                while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page) await Task.Delay(100);

                if (!is_actual_page)
                    return;

                // Cleared only after the wait, so the next window event starts a fresh pass.
                is_size_change_need = false;

                viewer_search_content.Height = viewer_content.Height = StaticObjects.Window.Height - 144;
                viewer_search_content.Margin = new Thickness(78, 2, 60, 38);
                // The minimum width leaves 138 of the content width for the 78 and 60 side
                // margins; a content width of 1366 gives 1228.
                viewer_search_content.MinWidth = StaticObjects.Window.ContentWidth - 138;

                partion = Functions.GetPartion(30);
                // A larger window can need more entries than were loaded: partion rising from 30
                // to 40 with Offset 30 starts the next page. Birthdays load at once and are
                // skipped, and Can is cleared first so a scroll event cannot start the same page
                // again.
                if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can && current_list != "_birthdays")
                {
                    progress_b.Visibility = Visibility.Visible;
                    proload.Can = false;
                    // The own followers and outgoing requests are drawn as request cards by
                    // SubFolls; another user's followers and every other list go through
                    // FriendsProload.
                    if (current_list == "_followers" && uid == API.UserId || current_list == "_subscriptions")
                        SubFolls();
                    else
                        FriendsProload();
                }

                if (viewer_content.Visibility == Visibility.Visible)
                {
                    // Re-fits the list tiles to the new height; on the own page UpdateRequests is
                    // called with nulls and -1 in place of the response parts CreateInfo gives it.
                    FriendsCompress.CheckListsSpoiler(lists, uid, lists_morer, viewer, viewer_content, pluser_btn, search_friends);
                    if (uid == API.UserId)
                        FriendsReqs.UpdateRequests(null, null, -1, -1, null, this);
                    CheckNuller();
                }

                CheckMinWidth();

                // Request cards have measured heights, so they are checked again after the width
                // changes.
                if (current_list == "_followers" && uid == API.UserId || current_list == "_subscriptions")
                    FriendsRequests.CheckHeights(list);

                // After a resize the header may fit beside the search box again, or need to be
                // snapped.
                CheckHeaderButton();
            }
        }
        /// <summary>
        /// Hover handlers for result grids: the grid's first child is hidden on exit and shown on
        /// enter.
        /// </summary>
        public static readonly System.Action<Windows.UI.Xaml.FrameworkElement> ResultOnPointerExited = delegate(Windows.UI.Xaml.FrameworkElement e)
        {
            ((Windows.UI.Xaml.Controls.Grid)e).Children[0].Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        };
        public static readonly System.Action<Windows.UI.Xaml.FrameworkElement> ResultOnPointerEntered = delegate(Windows.UI.Xaml.FrameworkElement e)
        {
            ((Windows.UI.Xaml.Controls.Grid)e).Children[0].Visibility = Windows.UI.Xaml.Visibility.Visible;
        };
        /// <summary>
        /// Header feedback through hoverPressed: opacity 0.8 on hover, 0.4 while pressed and back
        /// to 1 on exit.
        /// </summary>
        private static readonly System.Action<Windows.UI.Xaml.FrameworkElement> UIElement_OnPointerEntered = delegate(Windows.UI.Xaml.FrameworkElement e)
         {
             ((Windows.UI.Xaml.FrameworkElement)e).Opacity = 0.8;
         };

        private static readonly System.Action<Windows.UI.Xaml.FrameworkElement> UIElement_OnPointerExited = delegate(Windows.UI.Xaml.FrameworkElement e)
        {
            ((Windows.UI.Xaml.FrameworkElement)e).Opacity = 1;
        };
        private static readonly System.Action<Windows.UI.Xaml.FrameworkElement> UIElement_OnPointerPressed = delegate(Windows.UI.Xaml.FrameworkElement e)
        {
            ((Windows.UI.Xaml.FrameworkElement)e).Opacity = 0.4;
        };
        /// <summary>
        /// Decides whether the header and the search box fit side by side. It measures the header
        /// with the text Friends and proheader shown, waiting in 50 ms steps until both have a
        /// width. If header, box and a 200 gap exceed the content width, the box is snapped against
        /// header_cont, which then keeps 148 free on the right. Example: header 500 and box 400 in
        /// a content width of 1000 give 1100, so it snaps. The shown text and visibility are
        /// restored at the end.
        /// </summary>
        public async void CheckHeaderButton()
        {
            // Nothing is measured while the search box is hidden.
            if (searcher.Visibility == Visibility.Collapsed) return;
            // Lets a pending text or visibility change reach layout before measuring.
            await Task.Delay(50);

            // Reset first so the previous snap does not affect the widths being measured.
            searcher.IsSnapped = null;
            header_cont.Visibility = Visibility.Visible;
            header_cont.Margin = new Thickness(80, 47, 0, 0);
            var header = header_s.Text; var proheaderv = proheader.Visibility;
            header_s.Text = Localizations.Friends;
            proheader.Visibility = Visibility.Visible;
            header_cont.UpdateLayout();
            searcher.UpdateLayout();
            while (header_cont.ActualWidth == 0 || searcher.ActualWidth == 0)
            {
                await Task.Delay(50);
                header_cont.UpdateLayout();
                searcher.UpdateLayout();
            }
            if (header_cont.ActualWidth + searcher.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
            {
                searcher.IsSnapped = new[] { header_cont };
                header_cont.Margin = new Thickness(80, 47, 148, 0);
            }
            header_s.Text = header; proheader.Visibility = proheaderv;
        }
        /// <summary>
        /// These bar and icon handlers only pass the page to FriendsOperations, which works on its
        /// public state.
        /// </summary>
        private void Plus_list_icon_OnTapped(object o, Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            FriendsOperations.Plus_list_icon_OnTapped(this);
        }

        private void ButtonBase_OnClick2(object o, RoutedEventArgs e)
        {
            FriendsOperations.ButtonBase_OnClick2(this);
        }

        private void ButtonBase_OnClickR(object o, RoutedEventArgs e)
        {
            FriendsOperations.ButtonBase_OnClickR(this);
        }

        private void ButtonBase_OnClickD(object o, RoutedEventArgs e)
        {
            FriendsOperations.ButtonBase_OnClickD(this);
        }

        private void SearcherBoxOnTextChanged(object o, TextChangedEventArgs e)
        {
            // A query puts the search view in place of the lists and titles the header Search;
            // BoxOnTextChanged brings the lists back once the box is emptied.
            var searching = searcher.Box.Text.Trim() != "";
            if (searching)
            {
                search_home_menu.Visibility = Visibility.Collapsed;
                search_header.Visibility = Visibility.Visible;
            }
            header_s.Text = searching ? Localizations.Search : Localizations.Friends;
            proheader.Visibility = searching ? Visibility.Collapsed : Visibility.Visible;
            CheckHeaderButton();
            FriendsSearch.BoxOnTextChanged(this, o);
        }

        /// <summary>
        /// Clearing the box raises TextChanged, which takes the page back out of search; Handled
        /// keeps the tap from reaching the elements under the button.
        /// </summary>
        public void ImgBtnOnTapped(object sender, TappedRoutedEventArgs e)
        {
            e.Handled = true;
            searcher.Box.Text = "";
        }

        /// <summary>
        /// Builds the list column and the first page of the current list from one batched script
        /// call. Its result slots are read by position: 0 the user's lists, 1 the friends page, 2
        /// the online count, 3 and 4 requests and their users, 5 the mutual count, 6 and 7 request
        /// and suggestion counts, 8 the senders in the genitive, 9 the online count or the birthday
        /// friends, 10 the online users. Any failure removes the added tiles and retries after 500
        /// ms while the page is actual.
        /// </summary>
        private async void CreateInfo()
        {
            bool failed = false;
            try
            {
                Grid picked_list = null;
                // Another user gets an empty lists object with count 0. The friends call is left
                // out for online, mutual and birthdays, which fill c or fa themselves. Only the
                // own page asks for requests; with none pending, sg=1 turns the same call to
                // suggested friends and also loads the users in their from field.
                var runlist = GALDELIX.Common.Core.API.execute.run("var fa=[];var fuids=[];var fi=0;var fc=[];var fe=[];var a=" + (uid == API.UserId ? "API.friends.getLists({user_id:" + uid + "})" : "[];a.count=0;a.items=[];") + ";" +
                        ((current_list != "_online" && current_list != "_mutual" && current_list != "_birthdays") ? "var c=API.friends.get({user_id:" + uid + ",order:\"hints\",count:" + partion + ",fields:\"online,photo_100,photo_max,occupation\"});" : "") +
                        ((current_list == "_online") ? "var c=[];fa=API.friends.getOnline({count:" + partion + ",user_id:" + uid + ((uid == API.UserId) ? ",order:\"hints\"" : "") + "});" +
                            "fe=API.users.get({fields:\"online,photo_100,photo_max,occupation\",user_ids:fa});" +
                            "fa=API.friends.getOnline({user_id:" + uid + "}).length;" : "") +
                        ((current_list == "_mutual") ? "var c=API.friends.getMutual({target_uid:" + uid + "});" +
                            "c=API.users.get({user_ids:c,fields:\"photo_100,photo_max,occupation,online\"});" : "") +
                        ((current_list == "_birthdays") ? "fa=API.friends.get({fields:\"photo_100,photo_max,bdate\"});var c=[];" : "") +
                        "var b=API.friends.getOnline({user_id:" + uid + "}).length;" +
                        "var sg=0;var y=[];" +
                        ((uid == API.UserId) ?
                        ("y=API.friends.getRequests({count:1}).count;if(y==0){sg=1;}var d=API.friends.getRequests({count:" +
                            Math.Min(Math.Round((StaticObjects.Window.Height - viewer.Margin.Top - viewer_content.Margin.Bottom - 66) / 132), 40) +
                            ",extended:1,need_mutual:1,sort:1,suggested:sg});var uids=d.items@.user_id;var i=0;while(i<d.items.length){uids=uids+\",\"+d.items[i].mutual.users;i=i+1;}var e=API.users.get({fields:\"photo_50,photo_100,photo_max\",user_ids:uids});var u=0;") :
                            "var d=[];var uids=[];var e=[];var u=API.friends.getMutual({target_uid:" + uid + "}).length;") +
                        "var sginvs=[];if(sg==1)sginvs=API.users.get({user_ids:d.items@.from,name_case:\"gen\"});" +
                        "return[a,c,b,d,e,u,y,API.friends.getRequests({suggested:1,count:1}).count,sginvs,fa,fe,fc];");
                // The script's request count fits the window: with height 900 and margins
                // totalling 100, (900 − 100 − 66) / 132 ≈ 5.6 rounds to 6 requests, capped at 40.
                var execute = await runlist;
                // The payload sits under "response"; a reply without it makes the indexing below
                // throw, which leads to the retry.
                var parsed = JToken.Parse(execute)["response"];
                // Inserting before the last child keeps that child after the built-in tiles: All,
                // Online and Followers, then on the own page Subscriptions, New, Birthdays and
                // Phonebook.
                lists.Children.Insert(lists.Children.Count - 1, FriendsObjects.GetList(Localizations.AllFriends, "_all", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                // The online count from slot 2 is passed to the tile.
                var onlist = FriendsObjects.GetList(Localizations.Online, "_online", (string)(parsed[2]), hoverPressed, ref online_list_count, lists.Children.Count == 2, this);
                if (current_list == "_online") picked_list = onlist;
                lists.Children.Insert(lists.Children.Count - 1, onlist);
                var follist = (FriendsObjects.GetList(Localizations.Followers, "_followers", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                lists.Children.Insert(lists.Children.Count - 1, follist);
                // Only the own page gets the personal sections and the fixed lists 25–29; those
                // five are appended after the last child instead of being inserted before it.
                if (uid == API.UserId)
                {
                    var bdlist = (FriendsObjects.GetList(Localizations.Birthdays, "_birthdays", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    if (current_list == "_birthdays") picked_list = bdlist;
                    lists.Children.Insert(lists.Children.Count - 1, FriendsObjects.GetList(Localizations.Subscriptions, "_subscriptions", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Insert(lists.Children.Count - 1, FriendsObjects.GetList(Localizations.NewFriends, "_new", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Insert(lists.Children.Count - 1, bdlist);
                    lists.Children.Insert(lists.Children.Count - 1, FriendsObjects.GetList(Localizations.Phonebook, "_phones", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Add(FriendsObjects.GetList(Localizations.BestFriends, "28", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Add(FriendsObjects.GetList(Localizations.Relatives, "29", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Add(FriendsObjects.GetList(Localizations.Collegues, "27", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Add(FriendsObjects.GetList(Localizations.UniversityFriends, "25", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                    lists.Children.Add(FriendsObjects.GetList(Localizations.SchoolFriends, "26", null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                }
                else
                {
                    // Another user's page gets a Mutual tile with the count from slot 5, placed
                    // two children from the end.
                    var mutlist = FriendsObjects.GetList(Localizations.Mutual, "_mutual", (string)(parsed[5]), hoverPressed, ref online_list_count, lists.Children.Count == 2, this);
                    lists.Children.Insert(lists.Children.Count - 2, mutlist);
                    if (current_list == "_mutual") picked_list = mutlist;
                }
                // The own page already added lists 25–29, so server lists are kept only below id
                // 25; for another user the script's items are empty.
                foreach (var f in from l in parsed[0]["items"] where uid != API.UserId || (int)l["id"] < 25 select l)
                {
                    lists.Children.Add(FriendsObjects.GetList(Functions.ToViewText((string)f["name"], TextWrapping.NoWrap), (string)f["id"], null, hoverPressed, ref online_list_count, lists.Children.Count == 2, this));
                }
                // Another user's followers stay hidden here; selecting their tile below loads and
                // shows them.
                if (current_list != "_followers" || uid == API.UserId) viewer_content.Visibility = Visibility.Visible;
                // The own request column gets slots 3, 4, 6, 7 and 8; another user has no
                // requests, so the friend list starts right after the 284-wide list column.
                if (uid == API.UserId)
                    FriendsReqs.UpdateRequests(parsed[3], parsed[4], (int)parsed[6], (int)parsed[7], parsed[8], this);
                else
                {
                    list_cont.Margin = new Thickness(284 + 0, 2, 0, 0);
                    CheckMinWidth();
                }
                if (current_list == "_birthdays")
                {
                    Birthdays(parsed[9]);
                }
                else
                {
                    // Slot 1 and its count serve most lists; for online the users are in slot 10
                    // and the total in slot 9.
                    int top = 1, online = 1;
                    if (current_list == "_online")
                    {
                        top = 10;
                        online = 9;
                    }
                    // friends.get answers an object with count and items, while users.get for
                    // online and mutual answers a bare array, hence the type check.
                    list.AddItems(((JArray)(parsed[top].Type == JTokenType.Array ? parsed[top] : parsed[top]["items"])).Select(f => new ItemsViewItem { FixedWidth = 360, FixedHeight = 120, Content = FriendsObjects.GetFriend(f, current_list, hoverPressed, selected_friends, uid, this, true, true) }).ToList());
                    // The loaded entries are also kept in current_list beside the drawn items.
                    current_list.AddRange(parsed[top].Type == JTokenType.Array ? parsed[top] : parsed[top]["items"]);
                    progress_b.Visibility = Visibility.Collapsed;
                    CheckNuller();
                    // Example: partion 30 and 75 friends give Offset 30 and Can true here; the
                    // pages at 60 and 90 follow, and at 90 Can turns false. Mutual friends come
                    // whole, so Can stays false for them.
                    proload.Offset += partion;
                    var count = current_list == "_mutual" ? 0 : (online == 1 ? (int)(parsed[online]["count"]) : (int)parsed[online]);
                    proload.Can = current_list != "_mutual" && count > proload.Offset;
                }
                // The three columns animate in together once everything is in place.
                GALDELIX.Common.Helpers.Animations.ColumnsAdding(new List<UIElement> { column1, requs, list_cont });
                FriendsCompress.CheckListsSpoiler(lists, uid, lists_morer, viewer, viewer_content, pluser_btn, search_friends);
                // Online, Birthdays and Mutual already had their first page loaded above, so their
                // tile goes to ActualListsSelection instead of ListSelected; on the own page the
                // header then shows the tile's name.
                if (picked_list != null)
                {
                    if (uid == API.UserId)
                    {
                        // The tile's second child holds its name text.
                        proheader.Text = ((TextBlock)picked_list.Children[1]).Text;
                        CheckHeaderButton();
                    }
                    FriendsObjects.ActualListsSelection(picked_list, this);
                }
                // Selecting the list the page was opened on (Followers, a list id) starts its load,
                // because nothing above loaded it; express, as current_list already names it.
                var asked = picked_list == null && current_list != "_all" ? lists.Children.OfType<Grid>().FirstOrDefault(l => l.Tag as string == current_list) : null;
                if (asked != null) FriendsObjects.ListSelected(this, asked, true);
                picked_list = null;
            }
            catch
            {
                failed = true;
                // Only search_friends and lists_morer are kept, so a retry starts from the same
                // list column as the first attempt.
                for (int i = lists.Children.Count - 1; i >= 0; i--)
                    if (lists.Children[i] != search_friends && lists.Children[i] != lists_morer) lists.Children.RemoveAt(i);
            }
            // Only a page that is still actual retries; current_list is kept, so the next attempt
            // opens the same list.
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                CreateInfo();
            }
        }

        /// <summary>
        /// Deselects everything: the loop runs while any grid remains, so OnHolding must take the
        /// grid it is given out of selected_friends for the loop to end.
        /// </summary>
        public void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            while (selected_friends.Count > 0) FriendsObjects.OnHolding(selected_friends[0], this);
        }
        /// <summary>
        /// The tile and the bar button both call Lists_morer, differing only in the flag.
        /// </summary>
        private void Lists_morer_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            FriendsOperations.Lists_morer(false, this);
        }

        private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
        {
            FriendsOperations.Lists_morer(true, this);
        }

        /// <summary>
        /// Stretches the friend list over the room left after 140 and the list's left margin, but
        /// not below one 272-wide tile. Example: content width 1200 and margin 284 give 776; width
        /// 600 gives 176, raised to 272.
        /// </summary>
        public void CheckMinWidth()
        {
            var ccwidth = StaticObjects.Window.ContentWidth - 140 - list_cont.Margin.Left;
            list_cont.MinWidth = ccwidth >= 272 ? ccwidth : 272;
        }

        /// <summary>
        /// The empty-list message appears only once loading has ended and the list has no items,
        /// fading in on its first showing; otherwise it is hidden. User lists and sections not
        /// named below get the generic text.
        /// </summary>
        public void CheckNuller()
        {
            if (progress_b.Visibility == Visibility.Collapsed && list.ItemsCollection.Count == 0)
            {
                if (nuller.Visibility == Visibility.Collapsed)
                {
                    nuller.Visibility = Visibility.Visible;
                    GALDELIX.Common.Helpers.Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
                }
                switch (current_list)
                {
                    case "_online":
                        nuller.Text = Localizations.NoFriendsOnline;
                        return;
                    case "_followers":
                        nuller.Text = Localizations.NoFollowers;
                        return;
                    case "_subscriptions":
                        nuller.Text = Localizations.NoSubscriptions;
                        return;
                    case "_birthdays":
                        nuller.Text = Localizations.NoBirthdays;
                        return;
                    default:
                        nuller.Text = Localizations.NoFriends;
                        return;
                }
            }
            nuller.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the next page of most lists at proload.Offset and appends it. All friends and
        /// numbered lists page through friends.get; online pages through a script that also returns
        /// the total; another user's followers page through getFollowers; phonebook, new and mutual
        /// come in one request. first_followers swaps the usual animation for the column entrance.
        /// </summary>
        public async void FriendsProload(bool first_followers = false)
        {
            // Captured before any await and compared afterwards, so a list switch during the
            // request drops these entries.
            var sgidss = current_list_session;
            bool failed = false;
            // Items already shown; decides between the entrance and the adding animation and where
            // ItemsViewAdding starts.
            var list_before = list.ItemsCollection.Count;
            try
            {
                JToken res = null;
                int count_l = 0;
                // Built-in sections start with an underscore, so any other value is a list id
                // passed to friends.get; hints ordering is asked for all friends only.
                if (current_list == "_all" || current_list[0] != '_')
                {
                    var runlist = (await GALDELIX.Common.Core.API.friends.get(uid, current_list == "_all" ? "hints" : null, partion.ToString(), proload.Offset.ToString(), "online,photo_100,photo_max,occupation", current_list == "_all" ? null : current_list));
                    var callback = Newtonsoft.Json.Linq.JToken.Parse(runlist)["response"];
                    res = callback["items"];
                    count_l = (int)callback["count"];
                }
                else switch (current_list)
                    {
                        case "_online":
                            {
                                var runlist = await GALDELIX.Common.Core.API.execute.run("var a=API.friends.getOnline({user_id:" + uid + ",count:" + partion + ",offset:" + proload.Offset + "});return[API.friends.getOnline({user_id:" + uid + "}).length,API.users.get({user_ids:a,fields:\"photo_100,photo_max,occupation,online\"})];");
                                var callback = Newtonsoft.Json.Linq.JToken.Parse(runlist)["response"];
                                res = callback[1];
                                count_l = (int)callback[0];
                                // The online tile's counter gets the fresh total with each page.
                                online_list_count.Text = count_l.ToString();
                                break;
                            }
                        case "_followers":
                            {
                                var runlist = await GALDELIX.Common.Core.API.users.getFollowers(uid, partion.ToString(), proload.Offset.ToString(), "online,photo_100,photo_max,occupation");
                                var callback = Newtonsoft.Json.Linq.JToken.Parse(runlist)["response"];
                                res = callback["items"];
                                count_l = (int)callback["count"];
                                break;
                            }
                        // Phonebook keeps friends with a digit in either phone field and blanks a
                        // field without one. Example: mobile "—" and home "555 12" keep the friend
                        // with mobile "". A friend with neither is removed, and i steps back
                        // because the next entry moves into its index.
                        case "_phones":
                            {
                                var runlist = await GALDELIX.Common.Core.API.friends.get(null, "hints", null, null, "contacts,photo_100,photo_max");
                                res = Newtonsoft.Json.Linq.JToken.Parse(runlist)["response"]["items"];
                                // A total of 1 makes Can false once Offset reaches 1, so this
                                // list, like new and mutual friends, loads in a single request.
                                count_l = 1;
                                for (int i = 0; i < res.Count(); i++)
                                {
                                    var us = res[i];
                                    var men_phone = false;
                                    var hom_phone = false;
                                    if (us["mobile_phone"] != null && IsNumberContains((string)us["mobile_phone"]))
                                    {
                                        men_phone = true;
                                    }
                                    if (us["home_phone"] != null && IsNumberContains((string)us["home_phone"]))
                                    {
                                        hom_phone = true;
                                    }
                                    if (men_phone == false && hom_phone == false)
                                    {
                                        us.Remove();
                                        i--;
                                    }
                                    else
                                    {
                                        if (men_phone == false && us["mobile_phone"] != null) us["mobile_phone"] = "";
                                        if (hom_phone == false && us["home_phone"] != null) us["home_phone"] = "";
                                    }
                                }

                                break;
                            }
                        case "_new":
                            {
                                var runlist = await GALDELIX.Common.Core.API.execute.run("var a=API.friends.getRecent({count:" + partion + "});return[API.users.get({user_ids:a,fields:\"photo_100,photo_max,occupation,online\"})];");
                                res = Newtonsoft.Json.Linq.JToken.Parse(runlist)["response"][0];
                                // New friends are the partion most recent ones; the offset is not
                                // sent.
                                count_l = 1;
                                break;
                            }
                        case "_mutual":
                            {
                                var runlist = await GALDELIX.Common.Core.API.execute.run("var a=API.friends.getMutual({target_uid:" + uid + "});return[API.users.get({user_ids:a,fields:\"photo_100,photo_max,occupation,online\"})];");
                                res = Newtonsoft.Json.Linq.JToken.Parse(runlist)["response"][0];
                                count_l = 1;
                                break;
                            }
                    }

                // Shown before the session check, so a dropped result still leaves the containers
                // visible.
                list_cont.Visibility = Visibility.Visible;
                viewer_content.Visibility = Visibility.Visible;

                // An unchanged session means current_list is still the list that was requested.
                if (sgidss != current_list_session) return;
                list.AddItems(((JArray)(res)).Select(f => new ItemsViewItem { FixedWidth = 360, FixedHeight = 120, Content = FriendsObjects.GetFriend(f, current_list, hoverPressed, selected_friends, uid, this, true, true) }).ToList());
                current_list.AddRange(res);
                progress_b.Visibility = Visibility.Collapsed;
                if (first_followers) GALDELIX.Common.Helpers.Animations.ColumnsAdding(new List<UIElement> { column1, requs, list_cont });
                else if (list_before == 0) GALDELIX.Common.Helpers.Animations.EnterContent(list_cont);
                else GALDELIX.Common.Helpers.Animations.ItemsViewAdding(list, list_before);
                CheckNuller();
                proload.Offset += partion;
                proload.Can = count_l > proload.Offset;
            }
            catch { failed = true; }
            // Retries after 500 ms only while the page is actual and the list unchanged; a result
            // dropped for a new session returns early and never reaches this point.
            if (failed && is_actual_page && sgidss == current_list_session)
            {
                await Task.Delay(500);
                FriendsProload(false);
            }
        }
        /// <summary>
        /// True when the string holds any ASCII digit: "+7 (912)" passes, while "—" and "" do not.
        /// </summary>
        private static bool IsNumberContains(string p)
        {
            return p.Contains('0') || p.Contains('1') || p.Contains('2') || p.Contains('3') || p.Contains('4') ||
                p.Contains('5') || p.Contains('6') || p.Contains('7') || p.Contains('8') || p.Contains('9');
        }
        /// <summary>
        /// Formats a phone number by its country prefix: 358, 38 or 43, or a single 7, 8 or 1. A
        /// leading 8 becomes 7 unless written as +8 with 11 digits, and a 10-digit number starting
        /// with 9 gets 7 in front. Only digits equal to prefix plus ten are grouped; any other
        /// input, or an exception such as from fewer than three digits, returns number_raw
        /// unchanged.
        /// </summary>
        public static string CheckPhoneNumber(string number_raw)
        {
            try
            {
                // Keeps only the digits: "+7 (912) 345-67-89" becomes "79123456789".
                var number = Functions.ReplaceByRegex(number_raw, "([^0-9])", "");
                bool good = false;
                var code = number.Substring(0, 3);
                int numb_len = number.Length;
                if (code.Contains("358") && numb_len == 12)//fin
                {
                    good = true;
                }
                else
                {
                    code = number.Substring(0, 2);
                    // A two-digit prefix has no length check here; the final check requires 12
                    // digits for it.
                    if (code.Contains("38") || code.Contains("43"))//ua at
                    {
                        good = true;
                    }
                    else
                    {
                        // Last option: a single leading 7, 8 or 1.
                        code = number.Substring(0, 1);
                        if (code.Contains("7") || code.Contains("8") || code.Contains("1"))
                        {
                            // "89123456789" typed without + gets code 7; the number keeps its 8,
                            // but only digits after the code are printed, giving "+7 912 345 67
                            // 89".
                            if (code == "8")
                                if (number_raw[0] != '+' || number.Length != 11)
                                    code = "7";
                            good = true;
                        }
                    }
                }
                // "9123456789" matches no prefix and becomes "79123456789" with code 7 here.
                if (number[0] == '9' && numb_len == 10)
                {
                    code = "7";
                    number = code + number;
                    ++numb_len;
                    good = true;
                }
                int c_len = code.Length;
                // The digits must be exactly the prefix plus ten: 11 for code 7, 12 for code 38.
                if (good && numb_len == c_len + 10)
                {
                    // Numbers with code 38 take one more digit next to the code: "380501234567"
                    // gives "+380 50 123 45 67"; the others split as 3, 3, 2 and the rest, like
                    // "+7 912 345 67 89".
                    return numb_len == 12 && code == "38" ? ("+" + code + number.Substring(c_len, 1) + " " + number.Substring(c_len + 1, 2) + " " + number.Substring(c_len + 3, 3) + " " + number.Substring(c_len + 6, 2) + " " + number.Substring(c_len + 8)) :
                        ("+" + code + " " + number.Substring(c_len, 3) + " " + number.Substring(c_len + 3, 3) + " " + number.Substring(c_len + 6, 2) + " " + number.Substring(c_len + 8));
                }
            }
            catch { }
            return number_raw;
        }

        /// <summary>
        /// Loads a page of the own followers or outgoing friend requests as cards with one action
        /// button. j0 is the page with count and items, j1 the users and j2 the followers' mutual
        /// friends; once loaded, a retry gets them back and skips the request. The first card of an
        /// empty list is preceded by a header with the title and total. The action button removes
        /// the card, lowers that total and calls friends.add for a follower or friends.delete for a
        /// request.
        /// </summary>
        public async void SubFolls(JToken j0 = null, JToken j1 = null, JToken j2 = null)
        {
            int subf_session = current_list_session;
            bool failed = false;
            try
            {
                TextBlock fol_counter = null;
                var list_before = list.ItemsCollection.Count;
                var list_i = new List<ItemsViewItem>();
                if (j0 == null)
                {
                    // Followers come as bare ids with up to four mutual friends each, whose ids
                    // join the user lookup; requests come as objects with user_id and mutual
                    // users, at most 40 per page.
                    var new_loaded = await GALDELIX.Common.Core.API.execute.run(current_list == "_followers" ?
                         ("var d=API.users.getFollowers({count:" + partion + ",offset:" + proload.Offset + "});var uids=d.items;var i=0;var c=API.friends.getMutual({target_uids:d.items,count:4});while(i<c.length){uids=uids+c[i].common_friends;i=i+1;}var e=API.users.get({fields:\"photo_50,photo_100,photo_max,occupation,online\",user_ids:uids});return[d,e,c];") :
                        ("var d=API.friends.getRequests({count:" + (partion < 40 ? partion : 40) + ",extended:1,need_mutual:1,sort:1,out:1,offset:" + proload.Offset + "});var uids=d.items@.user_id;var i=0;while(i<d.items.length){uids=uids+\",\"+d.items[i].mutual.users;i=i+1;}var e=API.users.get({fields:\"photo_50,photo_100,photo_max,occupation,online\",user_ids:uids});return[d,e];"));
                    var all = Newtonsoft.Json.Linq.JToken.Parse(new_loaded)["response"];
                    j0 = all[0];
                    j1 = all[1];
                    // Only the followers script returns a third slot.
                    if (all.Count() > 2) j2 = all[2];
                }
                // Each user id maps to name, 50 and 100 avatars, mutual and the occupation name or
                // null; slot 4, the occupation, is read below for each card.
                var users = j1.ToDictionary(us => (string)us["id"], us => new object[] {Functions.GetName(us), Functions.GetAva(us, "50"), Functions.GetAva(us, "100"), us["mutual"], us["occupation"] != null ? (string)us["occupation"]["name"] : null });
                var friends_mutual = new Dictionary<string, string[]>();
                if (j2 != null)
                {
                    foreach (var us in j2)
                    {
                        // Sized by the full common count and filled with the returned ids:
                        // common_count 7 with 4 ids leaves 3 null slots, and the length 7 goes to
                        // GetReq.
                        var mutual = new string[(int)us["common_count"]];
                        for (int i = 0; i < us["common_friends"].Count(); i++) mutual[i] = (string)us["common_friends"][i];
                        friends_mutual.Add((string)us["id"], mutual);
                    }
                }

                foreach (var f in j0["items"])
                {
                    // Ties this entry and the page to the click handler built in this iteration.
                    var page_w = new { r = f, ein = this };
                    // Only the first card of a list that was empty before this page gets the
                    // header row.
                    if (list_before == 0 && list_i.Count() == 0)
                    {
                        var header_height = 46;
                        var header_grid = new Grid()
                        {
                            Background = GALDELIX.Common.Core.Brushes.VK_White,
                            Height = header_height,
                            Width = 400,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition{Width=GridLength.Auto},
                                new ColumnDefinition{Width=GridLength.Auto}
                            }
                        };
                        header_grid.Children.Add(new TextBlock
                        {
                            Text = current_list == "_followers" ? Localizations.Followers : Localizations.Subscriptions,
                            FontSize = 21.333,
                            FontWeight = FontWeights.Light,
                            CharacterSpacing = 10,
                            Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148,
                            Margin = new Thickness(21, 21, 0, 0)
                        });
                        header_grid.Children.Add(new TextBlock
                        {
                            Text = (string)j0["count"],
                            FontSize = 14.667,
                            FontWeight = FontWeights.SemiLight,
                            CharacterSpacing = 20,
                            Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148,
                            Margin = new Thickness(10, 27, 0, 0)
                        });
                        header_grid.Children[0].SetValue(Grid.ColumnProperty, 0);
                        header_grid.Children[1].SetValue(Grid.ColumnProperty, 1);
                        list_i.Add(new ItemsViewItem { FixedHeight = header_height, FixedWidth = 400 + 2, Content = header_grid, IsDecorative = true });
                        fol_counter = (TextBlock)header_grid.Children[1];
                    }
                    // Follower entries are integers and request entries objects with user_id, so
                    // the lookup key depends on the token type; 1 marks followers and 2
                    // subscriptions.
                    var fgrid = FriendsObjects.GetReq(users, page_w.r, hoverPressed, current_list == "_followers" ? 1 : 2, (string)users[page_w.r.Type == JTokenType.Integer ? (string)page_w.r : (string)page_w.r["user_id"]][4], current_list == "_followers" ? friends_mutual : null, current_list == "_followers" ? friends_mutual[(string)page_w.r].Length : 0);
                    // The action button is the card's second-to-last child; the last child is
                    // hidden below.
                    var follower_friend = (Button)(fgrid.Children[fgrid.Children.Count - 2]);
                    var fdgrid = new Grid { Width = 400, Background = GALDELIX.Common.Core.Brushes.VK_White };
                    fdgrid.Children.Add(fgrid);
                    fgrid.Margin = new Thickness(20);
                    // The measured height is kept in Tag and gives the item its fixed height plus
                    // 2.
                    fdgrid.Tag = Functions.GetRealSize(fdgrid).Height;
                    ItemsViewItem item_content = new ItemsViewItem { Content = fdgrid, FixedWidth = 402, FixedHeight = (double)fdgrid.Tag + 2 };
                    list_i.Add(item_content);
                    follower_friend.Click += async (o, e) =>
                    {
                        try
                        {
                            // The card fades out for 200 ms before removal; the server call comes
                            // afterwards, and any error in the handler is swallowed.
                            GALDELIX.Common.Helpers.Animations.ElementRemovedAnimation(new List<ItemsViewItem> { item_content });
                            await Task.Delay(200);
                            page_w.ein.list.RemoveItem(item_content);
                            page_w.ein.current_list.Remove((string)(page_w.r.Type == JTokenType.Integer ? page_w.r : page_w.r["user_id"]));
                            // fol_counter exists only when this call built the header, that is
                            // when the list was empty at its start.
                            if (fol_counter != null)
                                fol_counter.Text = (int.Parse(fol_counter.Text) - 1).ToString();
                            FriendsRequests.CheckHeights(page_w.ein.list);
                            // Followers are passed to friends.add as the bare id; requests pass
                            // their user_id to friends.delete.
                            if (page_w.ein.current_list == "_followers")
                                await GALDELIX.Common.Core.API.friends.add((string)(page_w.r));
                            else
                                await GALDELIX.Common.Core.API.friends.delete((string)(page_w.r["user_id"]));
                        }
                        catch { }
                    };
                    ((FrameworkElement)fgrid.Children[fgrid.Children.Count - 1]).Visibility = Visibility.Collapsed;
                }
                // Cards are added only if the list is unchanged; otherwise the built cards are
                // discarded and the progress bar is left as it is.
                if (current_list_session == subf_session)
                {
                    list_cont.Visibility = Visibility.Visible;
                    list.AddItems(list_i);
                    // The users of the cards, without the mutual friends loaded beside them.
                    current_list.AddRange(j1.Where(us => j0["items"].Any(r => (string)(r.Type == JTokenType.Integer ? r : r["user_id"]) == (string)us["id"])));
                    FriendsRequests.CheckHeights(list);
                    progress_b.Visibility = Visibility.Collapsed;
                    if (list_before == 0) GALDELIX.Common.Helpers.Animations.EnterContent(list_cont);
                    else GALDELIX.Common.Helpers.Animations.ItemsViewAdding(list, list_before);
                    CheckNuller();
                    proload.Offset += partion;
                    // Another page is allowed while the total in j0 exceeds the requested offset.
                    proload.Can = (int)(j0["count"]) > proload.Offset;
                }
            }
            catch { failed = true; }
            if (failed && is_actual_page && subf_session == current_list_session)
            {
                await Task.Delay(500);
                SubFolls(j0, j1, j2);
            }
        }

        /// <summary>
        /// Runs on every view change, so Can also works as a lock: it is cleared before the load so
        /// later scroll events do not start the same page, and the loader sets it again.
        /// </summary>
        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can && current_list != "_birthdays")
            {
                progress_b.Visibility = Visibility.Visible;
                proload.Can = false;
                if (current_list == "_followers" && uid == API.UserId || current_list == "_subscriptions")
                    SubFolls();
                else
                    FriendsProload();
            }
        }
        /// <summary>
        /// Groups friends with a birth date by day and month and lays them out as Today, Tomorrow,
        /// then months from the current one round to the one before, and last the passed days of
        /// the current month under its name. Example on 14 May: Today, Tomorrow (15 May), May
        /// 16–31, June to December, January to April, then May 1–13. Without json it fetches every
        /// friend with bdate; a failed pass retries with the same json.
        /// </summary>
        public async void Birthdays(JToken json)
        {
            var current_session = current_list_session;
            bool failed = false;
            try
            {
                var list_i = new List<ItemsViewItem>();
                if (json == null)
                {
                    var resp = await API.friends.get(null, null, null, null, "photo_100,photo_max,bdate");
                    var t_json = Newtonsoft.Json.Linq.JToken.Parse(resp);
                    json = t_json["response"];
                }
                if (current_session == current_list_session)
                {
                    // Friends without bdate are left out, and current_list gets only these.
                    var items = json["items"].Where(f => f["bdate"] != null);
                    var responsed = new Dictionary<DateTime, List<object[]>>();
                    foreach (var us in items)
                    {
                        //{days}.{months}
                        var bd = ((string)us["bdate"]).Split(new[] { '.' });
                        // bdate is day.month with an optional year, kept as the fourth item or 0
                        // when missing.
                        int days = int.Parse(bd[0]), month = int.Parse(bd[1]);
                        if (days >= 0 && month >= 0)
                        {
                            // Every key uses the leap year 2000, so 29 February is a valid date
                            // and keys compare by month and day only.
                            var date = new DateTime(2000, month, days);
                            var arr = new object[] {
                                (string)us["id"],
                                Functions.GetName(us),
                                Functions.GetAva(us, "100"),
                                bd.Length == 3 ? int.Parse(bd[2]) : 0
                             };
                            {
                                if (responsed.ContainsKey(date))
                                {
                                    responsed[date].Add(arr);
                                }
                                else
                                {
                                    responsed.Add(date, new List<object[]> { arr });
                                }
                            }
                        }
                    }
                    // The groups are rebuilt in date order.
                    var sorted_by_date = from key in responsed orderby key.Key select key;
                    responsed = sorted_by_date.ToDictionary(keyI => keyI.Key, valueI => valueI.Value);
                    // Today in the same fixed year, so it matches the keys.
                    var td = new DateTime(2000, DateTime.Now.Month, DateTime.Now.Day);
                    if (responsed.Keys.Contains(td))
                    {
                        FriendsObjects.GetBDHeader(ref list_i, Localizations.Today + ", " + td.ToString("m"));
                        list_i.AddRange(responsed[td].Select(v => new ItemsViewItem { FixedHeight = 120, FixedWidth = 360, Content = FriendsObjects.GetBD(v, td, this) }));
                    }
                    // Tomorrow in the fixed year, for the second header.
                    td = td.AddDays(1);
                    if (responsed.Keys.Contains(td))
                    {
                        FriendsObjects.GetBDHeader(ref list_i, Localizations.Tomorrow + ", " + td.ToString("m"));
                        list_i.AddRange(responsed[td].Select(v => new ItemsViewItem { FixedHeight = 120, FixedWidth = 360, Content = FriendsObjects.GetBD(v, td, this) }));
                    }

                    bool break_ = false;
                    List<DateTime> date_back = new List<DateTime>();
                    int m = DateTime.Now.Month;
                    // m runs from the current month to 12, wraps to 1 by setting break_, then
                    // continues while below the current month: starting in May it visits 5 to 12,
                    // then 1 to 4.
                    while (!break_ || m < DateTime.Now.Month)
                    {
                        bool header_added = false;
                        // In the current month the day numbers of today and tomorrow are skipped,
                        // since they had their own headers above.
                        foreach (var d in responsed.Keys.Where(k => k.Month == m && (m != DateTime.Now.Month ||
                            (k.Day != DateTime.Now.Day && k.Day != DateTime.Now.Day + 1))))
                        {
                            // Days already past in the current month are set aside for the end of
                            // the list.
                            if (m == DateTime.Now.Month && d.Day < DateTime.Now.Day)
                            {
                                date_back.Add(d);
                                continue;
                            }
                            if (header_added == false)
                            {
                                FriendsObjects.GetBDHeader(ref list_i, new DateTime(1, m, 1).ToString("MMMM"));
                                header_added = true;
                            }
                            list_i.AddRange(responsed[d].Select(v => new ItemsViewItem { FixedHeight = 120, FixedWidth = 360, Content = FriendsObjects.GetBD(v, d, this) }));
                        }
                        if (m == 12)
                        {
                            m = 0;
                            break_ = true;
                        }
                        m++;
                    }
                    // The passed days of the current month come last, under that month's name.
                    if (date_back.Count > 0)
                    {
                        FriendsObjects.GetBDHeader(ref list_i, new DateTime(1, DateTime.Now.Month, 1).ToString("MMMM"));
                        foreach (var d in date_back)
                        {
                            var val = new { d };
                            list_i.AddRange(responsed[val.d].Select(v => new ItemsViewItem { FixedHeight = 120, FixedWidth = 360, Content = FriendsObjects.GetBD(v, val.d, this) }));
                        }
                    }
                    list_cont.Visibility = Visibility.Visible;
                    list.AddItems(list_i);
                    // current_list gets every friend with a bdate, matching the cards added.
                    current_list.AddRange(items);
                    GALDELIX.Common.Helpers.Animations.EnterContent(list_cont);
                    progress_b.Visibility = Visibility.Collapsed;
                    CheckNuller();
                    // All birthdays arrive at once, so scrolling never asks for more.
                    proload.Can = false;
                }
            }
            catch { failed = true; }
            if (failed && is_actual_page && current_session == current_list_session)
            {
                await Task.Delay(500);
                Birthdays(json);
            }
        }
        /// <summary>
        /// The same lock as the friends view, here guarding search pages.
        /// </summary>
        private void Viewer_search_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload_search.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                proload_search.Can = false;
                FriendsSearch.BoxOnTextChanged(this);
            }
        }

        /// <summary>
        /// Tapping the header scrolls the visible view to the top; the Search title tells which
        /// view is shown.
        /// </summary>
        private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            if (header_s.Text != Localizations.Search)
            {
                viewer.UpdateLayout();
                viewer.ChangeView(0, null, null);
            }
            else
            {
                viewer_search.UpdateLayout();
                viewer_search.ChangeView(0, null, null);
            }
        }
        private static void UIElement_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            StaticObjects.RootFrame.Navigate(typeof(FindFriends));
        }
        /// <summary>
        /// Opens FriendsRequests with the shown request count text and suggestions.
        /// </summary>
        private void UIElement_OnTappedR(object sender, TappedRoutedEventArgs e)
        {
            StaticObjects.RootFrame.Navigate(typeof(FriendsRequests), new[] { req_count.Text, suggestions });
        }

        /// <summary>
        /// Picks the bar buttons by page and list. Another user's page, the fixed lists 25–29
        /// without a selection and built-in sections without a selection close the bar. A user-made
        /// list offers rename and delete, or remove, add and clear with a selection; built-in
        /// sections with a selection offer add and clear.
        /// </summary>
        private void AppBar_OnOpened(object sender, object e)
        {
            // Nothing on another user's page can be edited from the bar.
            if (uid != API.UserId)
            {
                BottomAppBar.ShowCloseWithAnim(false, true, false);
            }
            else if (current_list != "_all" && current_list != "_online" && current_list != "_followers" && current_list != "_subscriptions" && current_list != "_online" && current_list != "_new" && current_list != "_phones" && current_list != "_birthdays")
            {
                // Friends selected in a user list can be removed, added to another list or
                // deselected, with clear placed in column 2.
                if (selected_friends.Count > 0)
                {
                    btn_delete.Visibility = btn_rename.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    btn_remove.Visibility = btn_add.Visibility = btn_clear.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    btn_clear.Column = 2;
                }
                else if (current_list == "25" || current_list == "26" || current_list == "27" || current_list == "28" || current_list == "29")
                {
                    // The fixed lists 25–29 get no rename or delete, so without a selection there
                    // is nothing to show.
                    BottomAppBar.ShowCloseWithAnim(false, true, false);
                }
                else
                {
                    btn_delete.Visibility = btn_rename.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    btn_remove.Visibility = btn_add.Visibility = btn_clear.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                }
            }
            else if (selected_friends.Count > 0)
            {
                // In built-in sections the selection can only be added to a list, so clear moves
                // to column 1.
                btn_rename.Visibility = btn_remove.Visibility = btn_delete.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                btn_add.Visibility = btn_clear.Visibility = Windows.UI.Xaml.Visibility.Visible;
                btn_clear.Column = 1;
            }
            else
            {
                BottomAppBar.ShowCloseWithAnim(false, true, false);
            }
        }
    }
}
