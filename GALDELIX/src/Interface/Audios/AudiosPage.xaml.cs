/*
 * Shows the audio tracks of the owner in uid, with a side column of lists: All, Suggestions,
 * Popular, Cached and the owner's albums. CreateInfo does the first load, in one execute request
 * that returns the albums and the first page of tracks, or from files in the local "audios" folder
 * when cache is set. RunProload then adds further pages. proload.Offset and proload.Can are shared
 * between the scroll handler, the resize handler and both loaders. album_id_session lets a load
 * that finishes after a list switch throw its result away. ListTapped switches lists,
 * AppBar_OnOpened picks the bottom bar buttons for the current selection, and CheckCurrentTrack
 * marks the track the player is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Videos;

namespace GALDELIX.Interface.Audios
{
    public sealed partial class AudiosPage : AdvancedPage
    {
        /// <summary>
        /// One hover/press helper shared by every list entry and track item this page builds.
        /// </summary>
        public readonly HoverPressed hoverPressed = new HoverPressed();
        /// <summary>
        /// Page size in tracks, from Functions.GetPartion(50) and recomputed on every window
        /// change. It is the count of each request and the amount proload.Offset grows per page.
        /// </summary>
        public int partion;
        public string uid = API.UserId;
        /// <summary>
        /// Set while a resize pass waits for the page to become current, so further window events
        /// only refresh partion instead of starting another wait.
        /// </summary>
        private bool is_size_change_need;
        public Canvas upload_popup;
        public int search_session;
        /// <summary>
        /// Paging state of the main track list: Offset is how many tracks were requested so far,
        /// and Can says whether another page may be started.
        /// </summary>
        public readonly Proload proload = new Proload();
        /// <summary>
        /// Paging state of the search results, advanced by AudiosSearch.
        /// </summary>
        public readonly Proload proload_search = new Proload();
        public AdvancedPopup current_popup;
        private Grid current_track;
        private BitmapImage img_current_play;
        private BitmapImage img_current_pause;
        /// <summary>
        /// When set, CreateInfo reads tracks from local files instead of the network, and the
        /// header menu and track edit button are hidden.
        /// </summary>
        public bool cache;
        /// <summary>
        /// Items currently selected for the bottom bar actions.
        /// </summary>
        public readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();
        public readonly int[] search_settings = new[] { 0, 0, 2 };
        /// <summary>
        /// Album tokens returned by audio.getAlbums. They are cleared before a failed first load is
        /// retried, and AppBar_OnOpened needs at least one to offer Move.
        /// </summary>
        public readonly List<JToken> albums = new List<JToken>();
        public bool upload_inited;
        public ScrollViewer viewer;
        public ScrollViewer viewer_search;
        public ItemsView list;
        public ItemsView list_search;
        private TextBlock nuller;
        private TextBlock filter_btn_hint;
        private TextBlock filter_btn_hint2;
        private TextBlock proheader;
        public TextBlock header;
        public TextBlock nuller_search;
        private Grid viewer_search_content;
        private Grid header_cont;
        private Grid list_cont;
        private Grid column1;
        public Grid lists_morer;
        public Grid pluser_btn;
        public Grid viewer_content;
        public Grid filter_btn;
        public Grid filter_btn2;
        public ImageButton header_dop;
        public ProgressBar progress_b;
        public PageSearchBox searcher;
        public StackPanel lists;
        public BarButton btn_edit;
        public BarButton btn_delete;
        public BarButton btn_aedit;
        public BarButton btn_adelete;
        public BarButton btn_move;
        public BarButton btn_deleteF;
        public BarButton btn_clear;
        public string popular_genre;
        /// <summary>
        /// "1" when the setting is missing or true, null when it is false. A null value leaves
        /// only_eng out of the popular request entirely.
        /// </summary>
        public string popular_eng_only = StaticObjects.AppSet.ContainsKey("Parameters_PopularForeignOnly") ? (bool)StaticObjects.AppSet["Parameters_PopularForeignOnly"] ? "1" : null : "1";
        /// <summary>
        /// Either one of the built-in list keys "_all", "_recomendations", "_popular" and
        /// "_cached", or an album id taken from the server.
        /// </summary>
        private string _album_id = "_all";
        private int album_id_session;

        /// <summary>
        /// Every assignment advances album_id_session, even one that repeats the old value, so any
        /// page load started before it is discarded.
        /// </summary>
        public string album_id
        {
            get { return _album_id; }
            set
            {
                _album_id = value;
                album_id_session++;
            }
        }

        /// <summary>
        /// The size handler is also called once right away with null arguments, so the first layout
        /// and page size are set without waiting for a window event.
        /// </summary>
        public AudiosPage()
        {
            InitializeComponent();
            StaticObjects.Window.Changed += CurrentOnSizeChanged;
            CurrentOnSizeChanged(null, null);
        }

        /// <summary>
        /// Arrow and page keys scroll whichever viewer is visible: the track list, or the search
        /// results when it is hidden.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            Functions.ScrollByKey(viewer.Visibility == Visibility.Visible ? viewer : viewer_search, e, null, this);
        }

        /// <summary>
        /// Waits until the root frame shows a page and that page is this one, or until this page
        /// stops being current. In the second case is_size_change_need stays set, so later window
        /// events start no new pass.
        /// </summary>
        private async void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(50);
            if (!is_size_change_need)
            {
                is_size_change_need = true;
                while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                if (is_actual_page)
                {
                    is_size_change_need = false;
                    // Both panels take the window height minus 226; for example, an 800 px window
                    // gives 574 px.
                    viewer_search_content.Height = viewer_content.Height = StaticObjects.Window.Height - 226;
                    viewer_content.Margin = new Thickness(80, 0, 48, 36);
                    viewer_search_content.Margin = new Thickness(80, 2, 58, 36);
                    partion = Functions.GetPartion(50);
                    // When the page size grows past what has been requested so far, another page
                    // is loaded to fill the taller window. Example: Offset is 50 after the first
                    // page, the window grows and partion becomes 60, so RunProload asks for 60
                    // tracks at offset 50.
                    if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
                    {
                        progress_b.Visibility = Visibility.Visible;
                        proload.Can = false;
                        RunProload();
                    }
                    if (viewer_content.Visibility == Visibility.Visible)
                    {
                        VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + 82, false, 73, 75);
                        FriendsCompress.CheckListsSpoiler(lists, uid, lists_morer, viewer, viewer_content, pluser_btn, null, true);
                        CheckNuller();
                    }
                    if (viewer_search_content.Visibility == Visibility.Visible)
                    {
                        VideosCompress.CheckHeights(list_search, "list_search", viewer.Margin.Top, viewer_content.Margin.Bottom + 82, false, 73, 75);
                        CheckNuller();
                    }
                    CheckHeaderButton();
                }
            }
        }

        /// <summary>
        /// Lays out the header row of the title, search box and filter button for the current
        /// width. The title is measured as Localizations.Audios with the hints showing, and the
        /// text it had is put back afterwards.
        /// </summary>
        public async void CheckHeaderButton()
        {
            if (searcher.Visibility == Visibility.Collapsed)
                return;
            await Task.Delay(TimeSpan.FromMilliseconds(50));
            searcher.IsSnapped = null;
            filter_btn.HorizontalAlignment = HorizontalAlignment.Right;
            header_cont.Visibility = filter_btn.Visibility = filter_btn_hint.Visibility = filter_btn_hint2.Visibility = Visibility.Visible;
            filter_btn.Margin = new Thickness(80, 53, 392, 0);
            header_cont.Margin = new Thickness(80, 47, 60, 0);
            var actual = header.Text;
            header.Text = Localizations.Audios;
            header_cont.UpdateLayout();
            searcher.UpdateLayout();
            // ActualWidth is 0 until layout has run, so the sizes are polled every 50 ms before
            // they are compared.
            while (header_cont.ActualWidth == 0 || searcher.ActualWidth == 0 || filter_btn.ActualWidth == 0)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(50));
                header_cont.UpdateLayout();
                searcher.UpdateLayout();
                filter_btn.UpdateLayout();
            }
            // Example: title 300 + search box 250 + filter 150 + 200 = 900, which is over an 880
            // px content width. The hint texts are hidden and the row is measured again, this time
            // against a 220 px margin.
            if (header_cont.ActualWidth + searcher.ActualWidth + filter_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
            {
                filter_btn_hint.Visibility = filter_btn_hint2.Visibility = Visibility.Collapsed;
                header_cont.UpdateLayout();
                searcher.UpdateLayout();
                filter_btn.UpdateLayout();
                if (header_cont.ActualWidth + searcher.ActualWidth + filter_btn.ActualWidth + 220 > StaticObjects.Window.ContentWidth)
                {
                    // The searcher is handed the elements that share its row: the title and filter
                    // button in search mode, the title plus the popular filter button on the
                    // Popular list, and the title alone otherwise.
                    searcher.IsSnapped = actual == Localizations.Search
                        ? new FrameworkElement[] {header_cont, filter_btn}
                        : album_id == "_popular"
                            ? new FrameworkElement[] {header_cont, null, filter_btn2}
                            : new FrameworkElement[] {header_cont};
                    header_cont.Margin = new Thickness(80, 47, 148, 0);
                    filter_btn.Margin = new Thickness(80, 53, 130, 0);
                }
            }
            header.Text = actual;
            // The search filter button stays visible only while the header reads Search.
            if (actual != Localizations.Search)
                filter_btn.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// First load of the page. It fills the side column with the built-in entries and the
        /// albums, loads the first page of tracks, then sets up paging and the entrance animations.
        /// </summary>
        private async void CreateInfo()
        {
            var proheader = new TextBlock { Foreground = Brushes.VK_Black };
            try
            {
                // Stays null in cache mode. The paging check below tests !cache first, so the null
                // is never indexed.
                JToken response = null;
                var all_list = new List<ItemsViewItem>();
                if (!cache)
                {
                    // One execute call fetches up to 100 albums and the first page of the selected
                    // list together. The recommendations and popular branches pass Offset, while
                    // the plain audio.get branch starts at zero, in the album the page was opened on (if any).
                    var result = await API.execute.run("var a=API.audio.getAlbums({owner_id:" + uid + ",count:100}).items;var b=" + ((album_id != "_recomendations" && album_id != "_popular")
                        ? $"API.audio.get({{owner_id:{uid},count:{partion}{(album_id != "_all" ? ",album_id:" + album_id : "")}}})"
                        : album_id != "_popular"
                            ? $"API.audio.getRecommendations({{owner_id:{uid},count:{partion},offset:{proload.Offset}}})"
                            : $"API.audio.getPopular({{count:{partion},offset:{proload.Offset}{(popular_genre == null ? "" : ",genre_id:" + popular_genre)}{(popular_eng_only == null ? "" : ",only_eng:" + popular_eng_only)}}})") + ";return[a,b];");
                    response = JToken.Parse(result)["response"];

                    // The built-in entries are inserted at the top, ahead of pluser_btn. Albums
                    // are appended after it, so pluser_btn divides fixed entries from albums,
                    // which Lists_morer and AppBar_OnOpened rely on.
                    lists.Children.Insert(0, FriendsObjects.GetList(Localizations.AllAudios, "_all", null, hoverPressed, ref proheader, true, null, true, ListTapped));
                    // An owner id that starts with '-' gets no Suggestions entry.
                    if (uid[0] != '-')
                    {
                        var rec = FriendsObjects.GetList(Localizations.Suggestions, "_recomendations", null, hoverPressed, ref proheader, false, null, true, ListTapped);
                        lists.Children.Insert(1, rec);
                        if (album_id == "_recomendations")
                            ActualListsSelection(rec);
                    }

                    // Popular and Cached appear only on the signed-in user's own page.
                    if (uid == API.UserId)
                    {
                        var rec = FriendsObjects.GetList(Localizations.Popular, "_popular", null, hoverPressed, ref proheader, false, null, true, ListTapped);
                        lists.Children.Insert(2, rec);
                        if (album_id == "_popular")
                            ActualListsSelection(rec);

                        // Cached is offered only when the audios folder holds at least one file
                        // that is not an info file.
                        if (await HasCached())
                        {
                            var cached = FriendsObjects.GetList(Localizations.Cached, "_cached", null, hoverPressed, ref proheader, false, null, true, ListTapped);
                            lists.Children.Insert(3, cached);
                            CacheTraining(cached);
                        }
                    }
                    foreach (var v in (JToken)response[0])
                    {
                        var album = FriendsObjects.GetList(Functions.ToViewText((string)v["title"], TextWrapping.NoWrap), (string)v["id"], null, hoverPressed, ref proheader, false, null, true, ListTapped);
                        lists.Children.Add(album);
                        if ((string)v["id"] == album_id)
                            ActualListsSelection(album);
                        albums.Add(v);
                    }
                    // getPopular returns a bare array, while the other methods return an object
                    // with an items array, so both shapes are accepted.
                    all_list.AddRange((response[1].Type != JTokenType.Array ? response[1]["items"] : response[1]).Select(v => AudiosAudio.GetAudio(v, false, hoverPressed, this)));
                }
                else
                {
                    var fts = await ApplicationData.Current.LocalFolder.GetFolderAsync("audios");
                    // Newest files come first, and only files whose names contain "info" are read
                    // as track JSON.
                    var fil = (await fts.GetFilesAsync()).OrderBy(k => k.DateCreated).Reverse();
                    foreach (var file in fil.Where(file => file.Name.Contains("info")))
                    {
                        var json = await FileIO.ReadTextAsync(file);
                        var jobject = JToken.Parse(json);
                        all_list.Add(AudiosAudio.GetAudio(jobject, false, hoverPressed, this));
                    }
                }
                list.AddItems(all_list);
                // Two children means only the All entry plus pluser_btn, with no albums, so the
                // side column is hidden and the list moves up.
                if (lists.Children.Count == 2)
                {
                    list_cont.Margin = new Thickness(0, 2, 0, 0);
                    column1.Visibility = Visibility.Collapsed;
                }
                viewer_content.Visibility = Visibility.Visible;
                progress_b.Visibility = Visibility.Collapsed;
                CheckNuller();
                // The offset grows by the full page size even when fewer tracks came back.
                proload.Offset += partion;
                // Popular has no total, so paging continues while a page is non-empty. Other lists
                // compare the total with the offset: a count of 120 with partion 50 gives Offset
                // 50 and 100 with Can true, then 150 with Can false. A cached list never pages.
                proload.Can = album_id == "_popular" ? all_list.Count > 0 : !cache && (int)response[1]["count"] > proload.Offset;
                VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + 82, false, 73, 75);
                FriendsCompress.CheckListsSpoiler(lists, uid, lists_morer, viewer, viewer_content, pluser_btn, null, true);
                Animations.ColumnsAdding(new List<UIElement> { column1, list });
                Animations.ItemsViewAdding(list, -1, -1);
                CheckCurrentTrack();
            }
            catch
            {
                // Any failure, including a parse error, retries the whole first load every 500 ms
                // for as long as the page is current. The entries and albums a failed pass
                // inserted are taken out first, as the retry inserts them again.
                if (is_actual_page)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                    lists.Children.Clear();
                    lists.Children.Add(pluser_btn);
                    albums.Clear();
                    CreateInfo();
                }
            }
        }

        /// <summary>
        /// After 500 ms, for layout to settle, shows the audio cache hint centred under the Cached
        /// entry's second child, unless Cached is already the open list.
        /// </summary>
        private async void CacheTraining(Grid lst)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            var net_pos = Functions.GetRealPosition(lst).X;
            var path_width = Functions.GetRealSize((FrameworkElement)lst.Children[1]).Width;
            if (album_id != "_cached")
                Training.Show(Localizations.Long_TrainingsAudioCache, new Thickness(net_pos + Math.Round(path_width / 2) - 27, 256, 0, 0), "audioscache", VerticalAlignment.Top, false, HorizontalAlignment.Left);
        }

        /// <summary>
        /// The empty-state text shows only when nothing is loading and the list is empty. Its
        /// entrance animation plays only on the switch from hidden to shown.
        /// </summary>
        public void CheckNuller()
        {
            if (progress_b.Visibility == Visibility.Visible || list.ItemsCollection.Count != 0)
                nuller.Visibility = Visibility.Collapsed;
            else if (nuller.Visibility == Visibility.Collapsed)
            {
                nuller.Visibility = Visibility.Visible;
                Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
            }
        }

        /// <summary>
        /// Any scroll movement starts the next page when paging is allowed. Can is cleared first,
        /// so a burst of scroll events starts only one load.
        /// </summary>
        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                proload.Can = false;
                RunProload();
            }
        }

        /// <summary>
        /// Loads the next page of the current list at proload.Offset and appends it. The session
        /// number is taken before any await, so a result that arrives after the list changed is
        /// dropped at the check below.
        /// </summary>
        private async void RunProload()
        {
            var session = album_id_session;
            try
            {
                List<ItemsViewItem> enu;
                // The old item count is where the entrance animation starts, or -1 (the whole
                // list) when the list was empty.
                var itemscount = list.ItemsCollection.Count;
                JToken response = null;
                if (album_id != "_cached")
                {
                    string result;
                    // Each list key has its own request: getPopular with the genre and
                    // English-only filters, getRecommendations, or audio.get with the album id for
                    // a real album and none for All.
                    if (album_id != "_popular")
                        result = await (album_id != "_recomendations"
                            ? API.audio.get(uid, partion + string.Empty, proload.Offset + String.Empty, album_id != "_all" && album_id != "_cached" && album_id != "_recomendations" ? album_id : null, null)
                            : API.audio.getRecommendations(uid, partion + string.Empty, proload.Offset + string.Empty));
                    else
                        result = await API.audio.getPopular(popular_eng_only, popular_genre, partion + string.Empty, proload.Offset + string.Empty);
                    response = JToken.Parse(result)["response"];
                    enu = (response.Type != JTokenType.Array ? response["items"] : response).Select(v => AudiosAudio.GetAudio(v, false, hoverPressed, this)).ToList();
                }
                else
                {
                    // The Cached list re-reads every info file on each call, which gives the whole
                    // list in one page.
                    var fts = await ApplicationData.Current.LocalFolder.GetFolderAsync("audios");
                    var fil = (await fts.GetFilesAsync()).OrderBy(k => k.DateCreated).Reverse();
                    enu = new List<ItemsViewItem>();
                    foreach (var file in fil.Where(file => file.Name.Contains("info")))
                    {
                        var json = await FileIO.ReadTextAsync(file);
                        var jobject = JToken.Parse(json);
                        enu.Add(AudiosAudio.GetAudio(jobject, false, hoverPressed, this));
                    }
                }
                if (session != album_id_session) return;
                list.AddItems(enu);
                progress_b.Visibility = Visibility.Collapsed;
                CheckNuller();
                proload.Offset += partion;
                // Same paging rule as in CreateInfo; the Cached list never asks for another page.
                proload.Can = album_id == "_popular" ? enu.Count > 0 : (album_id != "_cached" && (int)response["count"] > proload.Offset);
                VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + 82, false, 73, 75);
                Animations.ItemsViewAdding(list, itemscount == 0 ? -1 : itemscount, -1);
                CheckCurrentTrack();
            }
            catch
            {
                // Failed loads retry every 500 ms only while the page is current and the same list
                // is still shown. Otherwise Can stays false.
                if (is_actual_page && album_id_session == session)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                    RunProload();
                }
            }
        }

        /// <summary>
        /// Tapping the title scrolls the list back to the top and re-initialises the audio player.
        /// </summary>
        public void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            viewer.UpdateLayout();
            viewer.ChangeView(0, null, null);
            AudioPlayer.ReInitializeAudioPlayer();
        }

        private void Lists_morer_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            Lists_morer();
        }

        /// <summary>
        /// True only if the audios folder exists and holds a file whose name lacks "info". A folder
        /// with nothing but info files counts as empty.
        /// </summary>
        private static async Task<bool> HasCached()
        {
            var flag = false;
            var fts = (StorageFolder)await ApplicationData.Current.LocalFolder.TryGetItemAsync("audios");
            if (fts != null)
            {
                var flist = await fts.GetFilesAsync();
                if (flist.Any(f => !f.Name.Contains("info")))
                    flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Opens a light-dismiss popup that repeats every album entry listed after pluser_btn,
        /// reading each title from the entry's second child and each id from its Tag. Tapping one
        /// runs ListTapped and closes the popup.
        /// </summary>
        private void Lists_morer()
        {
            var proheader = new TextBlock { Foreground = Brushes.VK_Black };
            var border = new Border
            {
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_237_242_247,
                Width = 276
            };
            var popup = new AdvancedPopup { IsLightDismissEnabled = true };
            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } };
            popup.Child = border;
            var scroller = new ScrollViewer { Style = (Style)Application.Current.Resources["ViewerVertical"] };
            var lst = new ItemsView { Orientation = Orientation.Vertical, Padding = new Thickness(0, -2, 0, 0) };
            var actual = new List<ItemsViewItem>();
            var started = false;
            foreach (var v in lists.Children)
                if (v == pluser_btn)
                    started = true;
                else if (started)
                {
                    var list = FriendsObjects.GetList(((TextBlock)((Grid)v).Children[1]).Text, (string)((FrameworkElement)v).Tag, null, hoverPressed, ref proheader, false, null, false, ListTapped);
                    list.Tapped += (o, u) => popup.IsOpen = false;
                    actual.Add(new ItemsViewItem { Content = list, FixedHeight = 50 });
                }
            lst.AddItems(actual);
            border.Child = scroller;
            scroller.Content = lst;
            popup.IsOpen = true;
            border.UpdateLayout();
            var net_pos = Functions.GetRealPosition(lists).X;
            // The left edge is kept clear of the side bar (at least 95 px when it is shown, 5 px
            // when hidden).
            if (Bar.Current.Visibility == Visibility.Visible && net_pos < 95)
                net_pos = 95;
            if (Bar.Current.Visibility == Visibility.Collapsed && net_pos < 5)
                net_pos = 5;
            // The popup's bottom sits above the list's bottom margin. Example: window 800, popup
            // 300, bottom margin 36 gives a top of 800 - 300 - 36 - 32 - 48 = 384.
            popup.Margin = new Thickness(net_pos, StaticObjects.Window.Height - border.ActualHeight - viewer_content.Margin.Bottom - 32 - 48, 0, 0);
            // A popup too tall for the space is pinned at 108 px from the top, and its height is
            // capped so it scrolls instead.
            if (border.ActualHeight > StaticObjects.Window.Height - viewer.Margin.Top - viewer_content.Margin.Bottom - 32 - 50)
            {
                popup.Margin = new Thickness(popup.Margin.Left, 108, 0, 0);
                border.Height = StaticObjects.Window.Height - viewer.Margin.Top - 87;
            }
        }

        /// <summary>
        /// Header menu with Upload audio and Create album. Only the keys are compared, and failures
        /// from the menu are ignored.
        /// </summary>
        private async void Header_dop_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            var enum_menu = new Dictionary<string, string> { { Localizations.UploadAudio, " " }, { Localizations.CreateAlbum, " " } };
            try
            {
                var result = await SelectionMenu.ShowAsync(header_dop, enum_menu, default(Rect), false);
                if (result != null)
                {
                    if (result[0] == Localizations.UploadAudio)
                        AudiosUpload.UploadAudio(this);
                    if (result[0] == Localizations.CreateAlbum)
                        AudiosOperations.NewAlbum(this);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// OnHolding toggles an item's selection, so the loop ends only once each call has taken
        /// the item out of selected.
        /// </summary>
        public void ClearSelection()
        {
            while (selected.Count > 0)
                AudiosAudio.OnHolding(selected[0], this);
        }

        /// <summary>
        /// On someone else's page, or with nothing selected in a built-in list, the bar is closed
        /// at once. Otherwise the buttons are first hidden, then shown one by one in consecutive
        /// columns from 0.
        /// </summary>
        public void AppBar_OnOpened(object sender, object e)
        {
            if (uid != API.UserId || (selected.Count == 0 && (album_id == "_all" || album_id == "_cached" || album_id == "_recomendations" || album_id == "_popular")))
            {
                BottomAppBar.ShowCloseWithAnim(false, true, false);
                return;
            }
            btn_aedit.Visibility = btn_adelete.Visibility = btn_edit.Visibility = btn_delete.Visibility = btn_move.Visibility = btn_deleteF.Visibility = btn_clear.Visibility = Visibility.Collapsed;
            if (selected.Count > 0)
            {
                int max;
                // One selected track gets Edit and Delete, or only Delete in cache mode or in the
                // Cached list. Several selected tracks start at column 0 with no edit buttons.
                if (selected.Count == 1)
                {
                    if (cache || album_id == "_cached")
                    {
                        btn_delete.Visibility = Visibility.Visible;
                        btn_delete.Column = 0;
                        max = 1;
                    }
                    else
                    {
                        btn_edit.Visibility = btn_delete.Visibility = Visibility.Visible;
                        btn_edit.Column = 0;
                        btn_delete.Column = 1;
                        max = 2;
                    }
                }
                else
                    max = 0;
                // Move needs at least one album entry after pluser_btn, loaded album tokens and a
                // list other than Cached. Example: one track selected in an album gives Edit 0,
                // Delete 1, Move 2, Remove from album 3, Clear 4.
                if (lists.Children.Count - 1 > lists.Children.IndexOf(pluser_btn) && album_id != "_cached" && albums.Count > 0)
                {
                    btn_move.Visibility = Visibility.Visible;
                    btn_move.Column = max;
                    ++max;
                }
                // The remove-from-list button is shown for every list except All, Cached and
                // Suggestions.
                if (album_id != "_all" && album_id != "_cached" && album_id != "_recomendations")
                {
                    btn_deleteF.Visibility = Visibility.Visible;
                    btn_deleteF.Column = max;
                    ++max;
                }
                btn_clear.Visibility = Visibility.Visible;
                btn_clear.Column = max;
            }
            else if (album_id != "_all" && album_id != "_cached" && album_id != "_recomendations")
            {
                btn_aedit.Visibility = btn_adelete.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Scrolling the search results asks AudiosSearch for the next page. The null sender tells
        /// it this is not a text change.
        /// </summary>
        private void Viewer_search_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload_search.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                proload_search.Can = false;
                AudiosSearch.BoxOnTextChanged(this, null);
            }
        }

        /// <summary>
        /// Switches to the list whose Tag was tapped; tapping the open list does nothing. The
        /// album_id assignment invalidates any load still running, and paging restarts from offset
        /// 0 with Can off until RunProload sets it again.
        /// </summary>
        public void ListTapped(Grid sender)
        {
            var aid = (string)sender.Tag;
            if (album_id == aid) return;
            album_id = aid;
            filter_btn2.Visibility = album_id == "_popular" ? Visibility.Visible : Visibility.Collapsed;
            proload.Offset = 0;
            proload.Can = false;
            list.ClearItems();
            selected.Clear();
            if (BottomAppBar != null)
            {
                BottomAppBar.IsSticky = false;
                Functions.CloseBars();
            }
            progress_b.Visibility = Visibility.Visible;
            CheckNuller();
            RunProload();
            ActualListsSelection(sender);
            // Upload and album creation are offered only on the user's own All list, and not in
            // cache mode.
            header_dop.Visibility = !cache && uid == API.UserId && album_id == "_all" ? Visibility.Visible : Visibility.Collapsed;
            CheckHeaderButton();
            // The bottom bar hint is shown only for real albums, worded for mouse or for touch.
            if (album_id != "_all" && album_id != "_cached" && album_id != "_recomendations" && album_id != "_popular")
                Training.Show(StaticObjects.InputMode != "touch" ? Localizations.Long_TrainingsBottomBarByMouse : Localizations.Long_TrainingsBottomBarByTouch, new Thickness(Math.Round(StaticObjects.Window.Width / 2) - 39 + (Bar.Current.Visibility == Visibility.Visible ? 45 : 0), StaticObjects.Window.Height - 5, 0, 0), "bottombar", VerticalAlignment.Bottom, true, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Highlights the given entry and resets the rest. Children with no Tag or with a double
        /// Tag are left alone.
        /// </summary>
        private void ActualListsSelection(Grid actual)
        {
            foreach (var v in lists.Children.Cast<Grid>().Where(v => v.Tag != null && !(v.Tag.GetType() == typeof(double))))
            {
                v.Background = Brushes.VK_White;
                ((TextBlock)v.Children[1]).Foreground = Brushes.VK_71_116_168;
                if (actual == v)
                {
                    v.Background = Brushes.VK_88_133_184;
                    ((TextBlock)v.Children[1]).Foreground = Brushes.VK_White;
                }
            }
        }

        /// <summary>
        /// Same loop as ClearSelection, with the same reliance on OnHolding removing each item.
        /// </summary>
        private void Btn_clear_OnClick(object sender, RoutedEventArgs e)
        {
            while (selected.Count > 0)
                AudiosAudio.OnHolding(selected[0], this);
        }

        /// <summary>
        /// Marks the item whose Tag holds the playing track's owner id at [0] and id at [1]. Its
        /// text margin widens from 20 to 42 and the indicator in child 5 is shown. If several items
        /// match, the last one becomes current_track.
        /// </summary>
        public void CheckCurrentTrack()
        {
            if (AudioPlayer.CurrentTracksList == null) return;
            // Reset first, so no icon is updated when the playing track is not in this list.
            current_track = null;
            var owner_id = AudioPlayer.CurrentTracksList.Current.OwnerId;
            var id = AudioPlayer.CurrentTracksList.Current.Id;
            foreach (var item in list.ItemsCollection)
            {
                var info = (string[])item.Content.Tag;
                if (info[0] == owner_id && info[1] == id)
                {
                    ((FrameworkElement)item.Content.Children[0]).Margin = new Thickness(20, 12, 42, 0);
                    item.Content.Children[5].Visibility = Visibility.Visible;
                    current_track = item.Content;
                }
                else
                {
                    ((FrameworkElement)item.Content.Children[0]).Margin = new Thickness(20, 12, 20, 0);
                    item.Content.Children[5].Visibility = Visibility.Collapsed;
                }
            }
            CheckCurrentTrackIcon();
        }

        /// <summary>
        /// The pause image stands for a paused, stopped or closed player, and the play image for
        /// every other state.
        /// </summary>
        public void CheckCurrentTrackIcon()
        {
            if (current_track == null) return;
            ((Image)current_track.Children[5]).Source = (AudioPlayer.MediaE.CurrentState == MediaElementState.Paused || AudioPlayer.MediaE.CurrentState == MediaElementState.Stopped || AudioPlayer.MediaE.CurrentState == MediaElementState.Closed)
                    ? img_current_pause
                    : img_current_play;
        }

        /// <summary>
        /// Reloads the Popular list from offset 0 after its filter settings change, keeping the
        /// same album_id.
        /// </summary>
        public void RefreshPopular()
        {
            // A load still running for the old parameters is dropped, as on a list switch.
            album_id_session++;
            proload.Offset = 0;
            proload.Can = false;
            list.ClearItems();
            selected.Clear();
            if (BottomAppBar != null)
            {
                BottomAppBar.IsSticky = false;
                Functions.CloseBars();
            }
            progress_b.Visibility = Visibility.Visible;
            CheckNuller();
            RunProload();
        }

        /// <summary>
        /// Marked handled so the tap does not also reach the element behind the button.
        /// </summary>
        public void ImgBtnOnTapped(object sender, TappedRoutedEventArgs e)
        {
            e.Handled = true;
            searcher.Box.Text = "";
        }

        /// <summary>
        /// The header opacity follows the caching progress: 0.8 when it starts, 0.4 when full, and
        /// back to 1 when it ends.
        /// </summary>
        private void header_CacheStart(FrameworkElement e)
        {
            header.Opacity = .8;
        }

        private void header_CacheEnd(FrameworkElement e)
        {
            header.Opacity = 1;
        }

        private void header_CacheFill(FrameworkElement e)
        {
            header.Opacity = .4;
        }

        /// <summary>
        /// The handlers below only pass this page to the AudiosSearch and AudiosOperations helpers,
        /// which read and change its public fields.
        /// </summary>
        private void Filter_btn___OnTapped(object o, TappedRoutedEventArgs e)
        {
            AudiosSearch.Filter_btn_OnTapped(this);
        }

        private void Filter_btn2___OnTapped(object o, TappedRoutedEventArgs e)
        {
            AudiosOperations.PopularParameters(this);
        }

        private void btn_aedit___OnClick(object o, RoutedEventArgs e)
        {
            AudiosOperations.Btn_aedit_OnClick(this);
        }

        private void btn_adelete___OnClick(object o, RoutedEventArgs e)
        {
            AudiosOperations.Btn_adelete_OnClick(this);
        }

        private void btn_edit___OnClick(object o, RoutedEventArgs e)
        {
            AudiosOperations.Btn_edit_OnClick(this);
        }

        private void btn_delete___OnClick(object o, RoutedEventArgs e)
        {
            AudiosOperations.Btn_delete_OnClick(this, o);
        }

        private void btn_move___OnClick(object o, RoutedEventArgs e)
        {
            AudiosOperations.Btn_move_OnClick(this);
        }

        private void btn_deleteF___OnClick(object o, RoutedEventArgs e)
        {
            AudiosOperations.Btn_deleteF_OnClick(this, o);
        }

        /// <summary>
        /// Passing the text box as sender marks a new query, unlike the paging call from the search
        /// scroll handler.
        /// </summary>
        private void searcher___OnTextChanged(object o, TextChangedEventArgs y)
        {
            AudiosSearch.BoxOnTextChanged(this, o);
        }
    }
}
