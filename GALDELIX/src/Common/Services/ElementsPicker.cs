/*
 * Shows a light-dismiss popup that lets the user pick one friend, conversation or managed
 * community, and returns the choice as three strings: id, display name and a 50-pixel avatar URL.
 * Get builds the whole UI, starts the first page load, then polls every 100 ms until the popup
 * closes and returns rs, which stays null if nothing was tapped. LoadElements pages the main list
 * through _proload, and Search(int, string) fills a separate search list after a 500 ms debounce.
 * Both async loaders capture a counter (session or search_session) and drop their results if it
 * changed meanwhile. On a failure they retry after 500 ms while that counter is still the same.
 * The progress bar is a single element that moves between the main and search grids, and
 * CheckNuller decides the empty-list text from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using static GALDELIX.Common.Core.API;
using GALDELIX.Common.Helpers;
using Popup = Windows.UI.Xaml.Controls.Primitives.Popup;
using Grid = Windows.UI.Xaml.Controls.Grid;
using StackPanel = Windows.UI.Xaml.Controls.StackPanel;
using PopupThemeTransition = Windows.UI.Xaml.Media.Animation.PopupThemeTransition;
using TransitionCollection = Windows.UI.Xaml.Media.Animation.TransitionCollection;

namespace GALDELIX.Common.Services
{
    /// <summary>
    /// The fields below hold the controls built by Get and the paging and search state that the
    /// async loaders read, so one instance backs one open popup.
    /// </summary>
    public sealed class ElementsPicker
    {
        /// <summary>
        /// Paging state for the main list: Offset is the next page start, and Can gates
        /// scroll-triggered loads. Can is cleared before each request and set again only when more
        /// items remain, so loads for the same tab cannot overlap.
        /// </summary>
        private readonly Proload _proload = new Proload();
        private readonly HoverPressed _hoverPressed = new HoverPressed();
        /// <summary>
        /// Both retry paths require this to be true before they try again.
        /// </summary>
        private bool is_actual_page = true;
        
        #region Setting

        private Border brd;

        /// <summary>
        /// Page size, used as the count or limit of every request and as the step by which
        /// _proload.Offset grows.
        /// </summary>
        private int partion;
        /// <summary>
        /// Bumped on every search-box change; each pending search compares its captured copy
        /// against it and stops if they differ.
        /// </summary>
        private int search_session;

        /// <summary>
        /// Selection result set by a row tap; holds id, name and avatar URL, in that order.
        /// </summary>
        private string[] rs;

        /// <summary>
        /// Loading footer; it is moved between container and container_search, because a XAML
        /// element can have only one parent.
        /// </summary>
        private Grid progress_b;
        /// <summary>
        /// Inner grid inside viewer, with items in row 0 and progress_b in row 1. Inside Get a
        /// local of the same name refers to the popup's outer grid instead.
        /// </summary>
        private Grid container;
        private Grid container_search;

        /// <summary>
        /// Empty-state text for the main list; CheckNuller is the only code that makes it visible.
        /// </summary>
        private TextBlock nuller;

        /// <summary>
        /// The header painted with the VK_58_72_89 brush is the active tab; the tap handlers and
        /// the scroll loader read the tab from these foreground brushes.
        /// </summary>
        private TextBlock header_all;
        private TextBlock header_online;

        private TextBlock nuller_search;

        /// <summary>
        /// With both flags false the picker lists friends; the conversation and community modes
        /// each use their own API calls and JSON shapes.
        /// </summary>
        private bool is_convs;
        private bool is_groups;

        private ScrollViewer viewer;
        private ScrollViewer viewer_search;
        
        /// <summary>
        /// Holds either an AdvancedPopup or a plain Popup, chosen by standart; every use casts it
        /// according to that flag.
        /// </summary>
        private FrameworkElement popup;

        /// <summary>
        /// Bumped on every tab switch so that a LoadElements call started for the previous tab
        /// discards its response.
        /// </summary>
        private int session;
        private double heightMinus;

        private PageSearchBox searcher;

        private ItemsView items;
        private ItemsView items_search;

        /// <summary>
        /// True selects AdvancedPopup; only that type gets keyboard scrolling in
        /// DispatcherOnAcceleratorKeyActivated.
        /// </summary>
        private bool standart;
        #endregion

        /// <summary>
        /// left + plus becomes the popup's left margin, and h is taken off the border height. s
        /// picks the popup type, and convs or groups pick the list mode. The task completes only
        /// after the popup closes.
        /// </summary>
        public async Task<string[]> Get(double left = 68, double plus = 0, double h = 0, bool s = true,
            bool convs = false, bool groups = false)
        {
            standart = s;
            heightMinus = h;
            is_convs = convs;
            is_groups = groups;
            
            // Set before any request is built, because every query string and the paging step read
            // it.
            partion = Functions.GetPartion(40);

            // Both branches create the same light-dismiss popup with a slide-in transition; only
            // the type differs.
            if (standart)
            {
                popup = new AdvancedPopup {IsLightDismissEnabled = true,ChildTransitions = new TransitionCollection {new PopupThemeTransition{FromVerticalOffset = 5}},Margin = new Thickness(left + plus, 5, 0, 0)};
            }
            else
            {
                popup = new Popup {IsLightDismissEnabled = true,ChildTransitions = new TransitionCollection {new PopupThemeTransition{FromVerticalOffset = 5}},Margin = new Thickness(left + plus, 5, 0, 0)};
            }

            // Everything that builds the UI is inside a catch-all. If it throws before the popup
            // opens, IsOpen is false, the wait loop below exits at once, and Get returns rs
            // unchanged.
            try
            {
                items = new ItemsView {Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10)};
                items_search = new ItemsView {Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10)};

                // The height is the window height minus 10 and minus h; for example, an 800-pixel
                // window with h = 0 gives 790. The input-pane handlers recompute it with the same
                // formula.
                brd = new Border
                {
                    BorderBrush = Brushes.VK_58_72_89,
                    BorderThickness = new Thickness(2),
                    Background = Brushes.VK_White,
                    Width = 384,
                    Height = StaticObjects.Window.Height - 10 - heightMinus
                };

                // Outer layout grid. Column 0 is sized to header_all and column 1 takes the rest
                // for header_online; the search box, viewers and empty texts span both columns.
                var container = new Grid {VerticalAlignment = VerticalAlignment.Center,HorizontalAlignment = HorizontalAlignment.Center};

                searcher = new PageSearchBox
                {
                    Margin = new Thickness(20),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = 340,
                    Hint = (!convs && !groups) ? Localizations.FriendsSearch : convs ? Localizations.ConversationsSearch :Localizations.CommunitiesSearch,
                    IsMessages = true
                };

                container.Children.Add(searcher);
                Grid.SetColumnSpan(searcher,int.MaxValue);

                // Every text change goes to Search, including the programmatic clears made by the
                // header tap handlers.
                searcher.Box.TextChanged += Search;

                container.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
                container.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                
                header_all = new TextBlock
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_58_72_89,
                    Text = Localizations.All,
                    Margin = new Thickness(20, 73, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                header_online = new TextBlock
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_192_196_199,
                    Text = Localizations.Online,
                    Margin = new Thickness(12, 73, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                
                CursorEffect.Set(header_all, null);
                CursorEffect.Set(header_online, null);
                
                // Hover, release and press change opacity only while the header is not the active
                // one, so the selected tab stays at full opacity.
                _hoverPressed.Set(header_all,e => {if(((TextBlock) e).Foreground != Brushes.VK_58_72_89)  e.Opacity = 0.8;}, 
                    e => {if(((TextBlock) e).Foreground != Brushes.VK_58_72_89)  e.Opacity = 1;}, e => {if(((TextBlock) e).Foreground != Brushes.VK_58_72_89)   e.Opacity = 0.4;});
                
                _hoverPressed.Set(header_online,e => {if(((TextBlock) e).Foreground != Brushes.VK_58_72_89)  e.Opacity = 0.8;}, 
                    e => {if(((TextBlock) e).Foreground != Brushes.VK_58_72_89) e.Opacity = 1;}, e => {if(((TextBlock) e).Foreground != Brushes.VK_58_72_89) e.Opacity = 0.4;});

                viewer = new ScrollViewer {VerticalAlignment = VerticalAlignment.Center,HorizontalAlignment = HorizontalAlignment.Center,Margin = new Thickness(0, 107, 0, 0),Style = (Style) Application.Current.Resources["ViewerVertical"]};
                viewer_search = new ScrollViewer {VerticalAlignment = VerticalAlignment.Center,HorizontalAlignment = HorizontalAlignment.Center,Margin = new Thickness(0, 107, 0, 0),Style = (Style) Application.Current.Resources["ViewerVertical"],Visibility = Visibility.Collapsed};

                header_all.Tapped += async (o, e) =>
                {
                    // A tab tap during a search first clears the box, which lets the TextChanged
                    // handler restore the main list. The one-millisecond await gives that handler
                    // a chance to run before the tab state is checked.
                    if (viewer_search.Visibility == Visibility.Visible)
                    {
                        searcher.Box.Text = "";
                        await Task.Delay(1);
                    }

                    // Tapping the tab that is already active only scrolls back to the top, and
                    // only in conversation or community mode.
                    if (header_all.Foreground == Brushes.VK_58_72_89)
                    {
                        if (is_convs || is_groups)
                        {
                            viewer.UpdateLayout();
                            viewer.ChangeView(null, 0, null);
                        }
                    }
                    else
                    {
                        // Switching tabs: the list is emptied and session is bumped so that
                        // in-flight loads are ignored. Paging is reset and the footer is shown
                        // before the brushes swap, because LoadElements and the scroll loader read
                        // the tab from those brushes.
                        items.ClearItems();
                        session++;
                        _proload.Can = false;
                        _proload.Offset = 0;

                        progress_b.Visibility = Visibility.Visible;

                        header_all.Foreground = Brushes.VK_58_72_89;
                        header_online.Foreground = Brushes.VK_192_196_199;

                        LoadElements("all");
                        // Runs while progress_b is visible, so the empty text stays hidden until
                        // the new load finishes.
                        CheckNuller();
                    }
                };
                header_online.Tapped += async (o, e) =>
                {
                    if (viewer_search.Visibility == Visibility.Visible)
                    {
                        searcher.Box.Text = "";
                        await Task.Delay(1);
                    }

                    // The online tab reloads only when it is not already active; tapping it again
                    // does nothing.
                    if (header_online.Foreground != Brushes.VK_58_72_89)
                    {
                        items.ClearItems();
                        session++;
                        _proload.Can = false;
                        _proload.Offset = 0;

                        progress_b.Visibility = Visibility.Visible;

                        header_all.Foreground = Brushes.VK_192_196_199;
                        header_online.Foreground = Brushes.VK_58_72_89;

                        LoadElements("online");
                        CheckNuller();
                    }
                };

                // Scroll-driven paging. It returns at once unless the last load left Can true, and
                // it clears Can before loading so that repeated scroll events start only one
                // request.
                Functions.CreateProloading(viewer, (o, e) =>
                {
                    if (!_proload.Can) return;

                    _proload.Can = false;

                    LoadElements(header_all.Foreground == Brushes.VK_58_72_89 ? "all" : "online");
                    CheckNuller();
                });

                // Created after the tap and scroll handlers above; those handlers read the field
                // only when they run, by which time it is set.
                progress_b = new Grid {VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Center,Margin = new Thickness(0,-10,0,16)};

                progress_b.Children.Add(new TextBlock{Text = Localizations.Loading + "..", Margin = new Thickness(21, 24, 0, 0),FontSize = 12, CharacterSpacing = 20,FontWeight = FontWeights.SemiLight,Foreground = Brushes.VK_139_143_148,VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left});
                progress_b.Children.Add(new ProgressBar{IsIndeterminate = true, MinHeight = 5,Margin = new Thickness(0,10,0,0),VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Center, Style = (Style) Application.Current.Resources["ProgressBarStyleCustom"]});

                container.Children.Add(header_all);
                container.Children.Add(header_online);
                container.Children.Add(viewer);
                container.Children.Add(viewer_search);

                // Field assignment: this is the list grid placed inside viewer, not the outer
                // local grid.
                this.container = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                this.container.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                this.container.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});

                container_search = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                container_search.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                container_search.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});

                Grid.SetRow(items, 0);
                Grid.SetRow(items_search, 0);
                Grid.SetRow(progress_b, 1);

                viewer.Content = this.container;
                viewer_search.Content = container_search;

                this.container.Children.Add(items);
                this.container.Children.Add(progress_b);

                container_search.Children.Add(items_search);

                // header_online sits in the star column so it follows header_all on the same line.
                Grid.SetColumn(header_online, 1);

                // Both empty texts start with the friends message; conversation and community
                // modes replace it further down.
                nuller = new TextBlock
                    {Text = Localizations.NoFriends, Foreground = Brushes.VK_139_143_148, CharacterSpacing = 10,FontSize = 21.333, FontWeight = FontWeights.Light, Margin = new Thickness(20,118,0,0),Visibility = Visibility.Collapsed};

                nuller_search = new TextBlock
                    {Text = Localizations.NoFriends, Foreground = Brushes.VK_139_143_148, CharacterSpacing = 10,FontSize = 21.333, FontWeight = FontWeights.Light,Margin = new Thickness(20,118,0,0), Visibility = Visibility.Collapsed};

                Grid.SetColumnSpan(viewer, int.MaxValue);
                Grid.SetColumnSpan(viewer_search, int.MaxValue);
                Grid.SetColumnSpan(nuller, int.MaxValue);
                Grid.SetColumnSpan(nuller_search, int.MaxValue);
                
                container.Children.Add(nuller);
                container.Children.Add(nuller_search);

                // The on-screen keyboard shrinks the border by the occluded height while it is
                // showing and restores it when it hides.
                var input = InputPane.GetForCurrentView();
                input.Showing += InputOnShowing;
                input.Hiding += InputOnHiding;
                
                // Closing the popup detaches the input-pane and key handlers. Without this they
                // would stay attached to the view and keep resizing or scrolling controls of a
                // closed popup.
                if (standart)
                {
                    ((AdvancedPopup)popup).Child = brd;
                    ((AdvancedPopup)popup).IsOpen = true;
                    ((AdvancedPopup)popup).Closed += (o, e) =>
                    {
                        input.Showing -= InputOnShowing;
                        input.Hiding -= InputOnHiding;
                        
                        Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
                    };
                }
                else {
                    ((Popup) popup).Child = brd;
                    ((Popup) popup).IsOpen = true;
                    ((Popup) popup).Closed += (o, e) =>
                    {
                        input.Showing -= InputOnShowing;
                        input.Hiding -= InputOnHiding;
                        
                        Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
                    };
                }

                // Attached after the popup opens; the Closed handlers above detach it.
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

                // The single | evaluates both bools, which gives the same result as ||. These
                // modes have only one tab, so the online header is hidden.
                if (convs | groups)
                {
                    header_online.Visibility = Visibility.Collapsed;
                    // header_all always carries the active brush in these modes, so the
                    // brush-guarded handlers set earlier would never dim it; these handlers change
                    // opacity without checking the brush.
                    _hoverPressed.Set(header_all, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
                    
                    if (convs)
                    {
                        header_all.Text = Localizations.Conversations;
                        nuller_search.Text = nuller.Text = Localizations.NoConversations;
                    }
                    else
                    {
                        header_all.Text = Localizations.Communities;
                        nuller_search.Text = nuller.Text = Localizations.NoCommunities;
                    }
                }

                // The border stays empty until this point, after the popup is already open, so the
                // content appears only once it is fully built.
                brd.Child = container;

                // First page of the main list; it runs without being awaited, so the wait loop
                // below starts right away.
                LoadElements("all");
            }
            catch { }

            // Polls every 100 ms. A row tap sets rs and then closes the popup, so the loop ends
            // within about 100 ms and returns that selection. A light dismiss returns whatever rs
            // already held.
            while ((standart && ((AdvancedPopup) popup).IsOpen)  ||  (!standart && ((Popup) popup).IsOpen))
                await Task.Delay(100);

            return rs;
        }

        private void InputOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            // Same formula as the initial height, minus the keyboard height taken from the
            // occluded rectangle.
            brd.Height = StaticObjects.Window.Height - 10 - heightMinus - Functions.GetInputPaneHeight(sender.OccludedRect);
        }

        private void InputOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            brd.Height = StaticObjects.Window.Height - 10 - heightMinus;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // A plain Popup gets no keyboard scrolling.
            if (popup.GetType() != typeof(AdvancedPopup))
                return;
            
            // Scrolls whichever viewer is showing; the main viewer is collapsed only while a
            // search is active.
            Functions.ScrollByKey(viewer.Visibility == Visibility.Collapsed ? viewer_search : viewer, args,
                (AdvancedPopup) popup, null);
        }

        #region Logic

        private void Search(object sender, TextChangedEventArgs e)
        {
            // Bumped before anything else so that any search still waiting on its delay or on the
            // network gives up.
            search_session++;

            // An empty query brings back the main list and hides the search list, its footer and
            // its empty text.
            if (searcher.Box.Text == "")
            {
                viewer.Visibility = Visibility.Visible;
                viewer_search.Visibility = progress_b.Visibility = nuller_search.Visibility = Visibility.Collapsed;
                
                // The footer belongs to the search grid while searching. It must be removed there
                // before being added back, because adding it while it still has a parent would
                // throw.
                if (container_search.Children.Contains(progress_b))
                {
                    container_search.Children.Remove(progress_b);
                    container.Children.Add(progress_b);
                }

                // Cleared here so that a later search does not briefly show stale rows.
                items_search.ClearItems();
                CheckNuller();
            }
            else
            {
                // The main list's empty text is hidden too, because it shares the same area as the
                // search results.
                nuller.Visibility = nuller_search.Visibility = viewer.Visibility = Visibility.Collapsed;
            
                viewer_search.Visibility = progress_b.Visibility = Visibility.Visible;

                if (container.Children.Contains(progress_b))
                {
                    container.Children.Remove(progress_b);
                    container_search.Children.Add(progress_b);
                }

                // progress_b is visible at this point, so CheckNuller keeps the main empty text
                // collapsed.
                CheckNuller();
                // Passes the current counter; the debounced search below compares it again after
                // each await.
                Search(search_session, searcher.Box.Text);
            }
        }

        /// <summary>
        /// Debounced search. For example, typing "a" then "b" quickly starts calls with counters 1
        /// and 2. After 500 ms the first sees 1 ≠ 2 and returns, so only the second hits the
        /// network.
        /// </summary>
        private async void Search(int ss, string q)
        {
            var failed = false;

            try
            {
                items_search.ClearItems();

                // Debounce window; keystrokes inside it cancel this call through search_session.
                await Task.Delay(500);

                if (ss != search_session) return;

                JToken resp = null;

                if (!is_convs && !is_groups)
                {
                    // The query is passed through PrepareForExecute before it is embedded in the
                    // quoted script string. The script searches hints among friends, then loads
                    // those profiles; return[b] makes resp[0] the user array.
                    resp = JToken.Parse(await execute.run(
                                 "var a=API.search.getHints({q:\"" + Functions.PrepareForExecute(q) + "\",search_global:0,limit:" +
                                 partion
                                 + ",filters:\"friends\"});" +
                                 "var b=API.users.get({user_ids:a@.profile@.id,fields:\"photo_50,photo_100,online\"});" +
                                 "return[b];"
                             ))["response"];
                }
                if (is_groups)
                {
                    // Community search: hints filtered to groups, publics and events, then full
                    // group objects with member counts in resp[0].
                    resp = JToken.Parse(await execute.run(
                         "var a=API.search.getHints({q:\"" + Functions.PrepareForExecute(q) + "\",search_global:0,limit:" +
                         partion
                         + ",filters:\"groups,publics,events\"});" +
                         "var b=API.groups.getById({group_ids:a@.group@.id,fields:\"members_count\"});" +
                         "return[b];"
                    ))["response"];
                }
                if (is_convs)
                {
                    // Conversation search returns dialog entries of type chat, or profile entries,
                    // directly in resp[0].
                    resp = JToken.Parse(await execute.run(
                                 "var a=API.messages.searchDialogs({limit:" + partion + ",q:\"" +
                                 Functions.PrepareForExecute(q) + "\",fields:\"photo_50,photo_100,online\"});" +
                                 "return[a];"
                             ))["response"];
                }

                // Checked again after the network call, since typing may have continued while it
                // ran.
                if (ss != search_session) return;

                var items = new List<ItemsViewItem>();

                foreach (var item in resp[0])
                {
                    var f = item;

                    // Conversation entries are reshaped into the JObject layout the row builder
                    // expects. Non-chat ids become "d" plus the id, or "e" plus the digits for a
                    // negative id, so "42" gives "d42" and "-15" gives "e15". Chats become "c"
                    // plus the id.
                    if (is_convs)
                    {
                        var id = (string) f["id"];
                        
                        string ava, online, online_mobile, hint;
                        string name;

                        if ((string) f["type"] != "chat")
                        {
                            id = id[0] != '-' ? "d" + id : "e" + id.Remove(0, 1);
                            
                            name = Functions.GetName(f);
                            ava = (string) f["photo_100"];
                            online = (string) f["online"];
                            online_mobile = (string) f["online_mobile"];
                            hint = null;
                        }
                        else
                        {
                            ava = null;
                            online_mobile = null;
                            online = null;

                            name = Functions.ToViewText((string) f["title"]);

                            // The member hint comes from the length of the users array; no array
                            // gives 0 and an empty hint.
                            var count = f["users"] != null ? f["users"].Count() : 0;
                            hint = count == 0
                                ? ""
                                : Functions.GetPadegedPhrase(count, Localizations.member1,
                                    Localizations.member2, Localizations.member3);

                            id = "c" + id;
                        }
                        
                        // A null value is stored under a placeholder key ("1" to "5"), which
                        // leaves the real key absent. Json.NET turns an added null into a JSON
                        // null token, so f["hint"] != null would be true. With an absent key, the
                        // later null checks for photo, online, mobile and hint behave as intended.
                        f = new JObject
                        {
                            {ava!=null?"photo_100":"1",ava},
                            {name!=null?"name":"2",name},
                            {online!=null?"online":"3",online},
                            {online_mobile!=null?"online_mobile":"4",online_mobile},
                            {hint!=null?"hint":"5",hint},
                            {"id",id}
                        };
                    }
                    
                    if (is_groups)
                    {
                        // Only communities whose is_admin value is nonzero are listed; the others
                        // are skipped before a row is built.
                        if ((int) f["is_admin"] == 0) continue;
                    }

                    if (is_groups)
                    {
                        // Community rows use the member count, as a localized phrase passed
                        // through AsLongNumber, as their hint.
                        f = new JObject
                        {
                            {"photo_100",(string) f["photo_100"]},
                            {"name",Functions.ToViewText((string) f["name"])},
                            {"hint",Functions.AsLongNumber(Functions.GetPadegedPhrase((int) f["members_count"],
                                 Localizations.member1,
                                 Localizations.member2,
                                 Localizations.member3))},
                            {"id",(string) f["id"]}
                        };
                    }

                    var plate = new Grid {Width = 360, Height = 80, Background = Brushes.VK_Transparent, IsTapEnabled = true,Margin = new Thickness(10, 0, 0, 0)};

                    // Entries without photo_100, such as group chats, show a placeholder image
                    // instead of calling GetAva.
                    plate.Children.Add(new BImage(true){Height = 60,Width = 60,Source = f["photo_100"]==null?ImagesCache.Get("Holders/group60",false):Functions.GetAva(f,"60",true,true),Margin = new Thickness(10, 10, 0, 0)});

                    plate.Children.Add(new TextBlock
                    {
                        Text = (is_convs || is_groups) ? (string) f["name"] : Functions.GetName(f),
                        IsColorFontEnabled = false,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_46_48_51,
                        Margin = new Thickness(80, 16, 10, 0),
                        TextTrimming = TextTrimming.CharacterEllipsis
                    });

                    var hints = new StackPanel {Margin = new Thickness(81, 47, 10, 0)};
                    plate.Children.Add(hints);
                    
                    // A hint takes priority over "Online"; the second line appears only when there
                    // is a hint or online is "1". A chat with no members still gets an empty line,
                    // because its hint is "".
                    if ((string) f["online"] == "1" || f["hint"] != null)
                    {
                        hints.Children.Add(new TextBlock
                        {
                            Text = f["hint"] != null ? (string) f["hint"] : "Online",
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            LineHeight = 25,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148
                        });

                        if (f["online_mobile"] != null)
                        {
                            // The negative top margin draws the mobile icon beside the text line
                            // above it rather than below it.
                            hints.Children.Add(new Image
                            {
                                Stretch = Stretch.None,
                                Margin = new Thickness(49, -24, 0, 0),
                                Source = ImagesCache.Get("Others/onlineMobile",false),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top
                            });
                        }
                    }

                    // A tap builds rs and then closes the popup, which ends Get's wait loop. If
                    // building the array throws, rs is left as it was and the popup stays open.
                    plate.Tapped += (o, e) =>
                    {
                        try
                        {
                            rs = new[] {(string) f["id"],is_convs || is_groups ? (string) f["name"] : Functions.GetName(f), Functions.GetAva(f,"50",true,false).UriSource.OriginalString};
                            
                            if(standart)
                                ((AdvancedPopup)popup).IsOpen = false;
                            else
                                ((Popup)popup).IsOpen = false;
                        }
                        catch { }
                    };

                    // Hover paints the row and leave clears it, but a row already painted with the
                    // VK_88_133_184 brush is left untouched.
                    _hoverPressed.Set(plate, e =>
                    {
                        if (((Grid) e).Background != Brushes.VK_88_133_184)
                            ((Grid) e).Background = Brushes.VK_240_242_245;
                    }, e =>
                    {
                        if (((Grid) e).Background != Brushes.VK_88_133_184)
                            ((Grid) e).Background = Brushes.VK_Transparent;
                    });
                    
                    CursorEffect.Set(plate, null);
                    TiltEffect.Set(plate);

                    items.Add(new ItemsViewItem {FixedWidth = 360, FixedHeight = 80, Content = plate});
                }

                // Rows are added in one batch after the loop, so a failure part-way through adds
                // none of this response.
                items_search.AddItems(items);

                progress_b.Visibility = Visibility.Collapsed;
                // The search empty text depends only on whether any rows were added.
                nuller_search.Visibility = items_search.ItemsCollection.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { failed = true; }

            // Retries the same query after 500 ms, but only if no newer keystroke has replaced it;
            // a query that keeps failing keeps retrying under the same counter.
            if (failed && is_actual_page && ss == search_session)
            {
                await Task.Delay(500);
                Search(ss, q);
            }
        }

        /// <summary>
        /// Loads one page of the main list. modet "all" or "online" picks the friends source and is
        /// ignored in the other modes. Each call advances _proload.Offset and adds its rows to
        /// items.
        /// </summary>
        private async void LoadElements(string modet)
        {
            // Captured before the request, so a tab switch during the await makes this call drop
            // its response and skip its retry.
            int ss = session;
            var failed = false;

            try
            {
                var items = new List<ItemsViewItem>();
                
                JToken resp = null;

                if (!is_convs && !is_groups)
                {
                    // "all" uses friends.get ordered by hints with count and offset, and its
                    // response keeps items under "items". "online" runs a script that gets online
                    // friend ids and then their profiles, returning [b].
                    resp = JToken.Parse(await (modet == "all"
                                 ? friends.get(null, "hints", partion.ToString(), _proload.Offset.ToString(), "photo_100,photo_50,online")
                                 : execute.run("var a=API.friends.getOnline({order:\"hints\",count:" + partion +
                                               ",offset:" + _proload.Offset +
                                               "});" +
                                               "var b=API.users.get({user_ids:a,fields:\"photo_100,photo_50,online\"});" +
                                               "return[b];")))["response"];
                }
                if (is_convs)
                {
                    // Dialogs with a one-character preview, then profiles for the message authors;
                    // return[a,b] places dialogs in resp[0] and users in resp[1].
                    resp = JToken.Parse((await execute.run(
                              "var a=API.messages.getDialogs({count:" + partion + ",offset:" + _proload.Offset +
                              ",preview_length:1});" +
                              "var b=API.users.get({user_ids:a.items@.message@.user_id,fields:\"photo_100,photo_50,online\"});" +
                              "return[a,b];"
                          )))["response"];
                }
                if (is_groups)
                {
                    // Communities the user moderates, extended with member counts; the response
                    // keeps "items" and "count".
                    resp = JToken.Parse((await groups.get(null, "moder",
                                  partion.ToString(), _proload.Offset.ToString(), "members_count", "1")))[
                        "response"];
                }

                if (ss != session) return;

                JToken items_parse = null;

                // Evaluates as ("all" && !is_convs) || is_groups. Friends "all" and communities
                // read resp["items"], friends "online" reads the user array resp[0], and
                // conversations read resp[0] and then its "items" below.
                items_parse = modet == "all" && !is_convs || is_groups ? resp["items"] : resp[0];

                if (is_convs)
                {
                    items_parse = items_parse["items"];
                }

                // Maps user id to profile so that each dialog can find its author's name, photo
                // and online state.
                var users_parse = new Dictionary<string, JToken>();
                if (is_convs)
                {
                    foreach (var f in resp[1])
                        users_parse.Add((string) f["id"], f);
                }

                foreach (var item in items_parse)
                {
                    var f = item;

                    if (is_convs)
                    {
                        // Dialog data sits under "message"; a missing chat_id means a one-to-one
                        // dialog rather than a group chat.
                        var fa = f["message"];

                        var id = (string) fa["chat_id"];
                        
                        string ava, online, online_mobile, hint;
                        string name;

                        if (id == null)
                        {

                            var uid = (string) fa["user_id"];
                            // Dialogs whose user_id did not come back from users.get, such as
                            // community dialogs, are skipped.
                            JToken u;
                            if (!users_parse.TryGetValue(uid, out u)) continue;

                            // Same id scheme as search: "d" plus a positive id, or "e" plus the
                            // digits of a negative one.
                            id = uid[0] != '-' ? "d" + uid : "e" + uid.Remove(0, 1);
                            
                            name = Functions.GetName(u);
                            ava = (string) u["photo_100"];
                            online = (string) u["online"];
                            online_mobile = (string) u["online_mobile"];
                            hint = null;
                        }
                        else
                        {
                            ava = null;
                            online_mobile = null;
                            online = null;

                            name = Functions.ToViewText((string) fa["title"]);

                            // Group chats take their member count from users_count; no value gives
                            // 0 and an empty hint.
                            var count = fa["users_count"] != null ? (int) fa["users_count"] : 0;
                            hint = count == 0
                                ? ""
                                : Functions.GetPadegedPhrase(count, Localizations.member1,
                                    Localizations.member2, Localizations.member3);

                            id = "c" + id;
                        }
                        
                        // Same placeholder-key layout as in search, so absent values read as null
                        // in the row builder.
                        f = new JObject
                        {
                            {ava != null ? "photo_100" : "1",ava},
                            {name!=null?"name":"2",name},
                            {online!=null?"online":"3",online},
                            {online_mobile!=null?"online_mobile":"4",online_mobile},
                            {hint!=null?"hint":"5",hint},
                            {"id",id}
                        };
                    }

                    if (is_groups)
                    {
                        f = new JObject
                        {
                            {"photo_100",(string) f["photo_100"]},
                            {"name",Functions.ToViewText((string) f["name"])},
                            {"hint",Functions.AsLongNumber(Functions.GetPadegedPhrase((int) f["members_count"],
                                 Localizations.member1,
                                 Localizations.member2,
                                 Localizations.member3))},
                            {"id",(string) f["id"]}
                        };
                    }

                    var plate = new Grid {Width = 360, Height = 80, Background = Brushes.VK_Transparent, IsTapEnabled = true,Margin = new Thickness(10, 0, 0, 0)};

                    plate.Children.Add(new BImage(true){Height = 60,Width = 60,Source = f["photo_100"]==null?ImagesCache.Get("Holders/group60",false):Functions.GetAva(f,"60",true,true),Margin = new Thickness(10, 10, 0, 0)});

                    plate.Children.Add(new TextBlock
                    {
                        Text = (is_convs || is_groups) ? (string) f["name"] : Functions.GetName(f),
                        IsColorFontEnabled = false,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_46_48_51,
                        Margin = new Thickness(80, 16, 10, 0),
                        TextTrimming = TextTrimming.CharacterEllipsis
                    });

                    var hints = new StackPanel {Margin = new Thickness(81, 47, 10, 0)};
                    plate.Children.Add(hints);

                    if ((string) f["online"] == "1" || f["hint"] != null)
                    {
                        hints.Children.Add(new TextBlock
                        {
                            Text = f["hint"] != null ? (string) f["hint"] : "Online",
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            LineHeight = 25,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148
                        });

                        if (f["online_mobile"] != null)
                        {
                            hints.Children.Add(new Image
                            {
                                Stretch = Stretch.None,
                                Margin = new Thickness(49, -24, 0, 0),
                                Source = ImagesCache.Get("Others/onlineMobile",false),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top
                            });
                        }
                    }

                    plate.Tapped += (o, e) =>
                    {
                        try
                        {
                            // Same selection logic as the search rows: the tap fills rs and closes
                            // the popup.
                            rs = new[] {(string) f["id"], is_convs || is_groups ? (string) f["name"] : Functions.GetName(f), Functions.GetAva(f,"50",true,false).UriSource.OriginalString};

                            if (standart)
                                ((AdvancedPopup) popup).IsOpen = false;
                            else
                                ((Popup) popup).IsOpen = false;
                        }
                        catch { }
                    };

                    _hoverPressed.Set(plate, e =>
                    {
                        if (((Grid) e).Background != Brushes.VK_88_133_184)
                            ((Grid) e).Background = Brushes.VK_240_242_245;
                    }, e =>
                    {
                        if (((Grid) e).Background != Brushes.VK_88_133_184)
                            ((Grid) e).Background = Brushes.VK_Transparent;
                    });
                    
                    CursorEffect.Set(plate, null);
                    TiltEffect.Set(plate);

                    items.Add(new ItemsViewItem {FixedWidth = 360, FixedHeight = 80, Content = plate});
                }

                // Advances by the full page size even if fewer rows came back; the Can check below
                // compares totals against this new offset.
                _proload.Offset += partion;

                // More pages exist when the reported total exceeds the new offset. For example,
                // with a page size of 40 and a count of 95, the offset goes 40, 80, 120 and Can
                // becomes false after the third page. Friends "online" has no total, so it keeps
                // paging until a page adds no rows.
                _proload.Can = is_groups
                    ? (int) resp["count"] > _proload.Offset
                    : !is_convs
                        ? (modet == "all" ? (int) resp["count"] > _proload.Offset : items.Count > 0)
                        : (int) resp[0]["count"] > _proload.Offset;

                // this.items is the on-screen list; the local items holds only this page's rows.
                this.items.AddItems(items);

                // The footer stays visible while more pages remain, so an empty-text check never
                // fires between pages.
                progress_b.Visibility = _proload.Can ? Visibility.Visible : Visibility.Collapsed;
                CheckNuller();
            }
            catch { failed = true; }

            // Retries the same mode after 500 ms unless a tab switch has changed session; Offset
            // was not advanced, so the same page is requested again.
            if (failed && session == ss && is_actual_page)
            {
                await Task.Delay(500);
                LoadElements(modet);
            }
        }

        private void CheckNuller()
        {
            // The empty text shows only when the main list has no rows and no load is pending.
            // Right after a tab switch progress_b is visible, so it stays hidden; after a final
            // page with no rows it appears.
            nuller.Visibility = items.ItemsCollection.Count == 0 && progress_b.Visibility == Visibility.Collapsed
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        #endregion
    }
}
