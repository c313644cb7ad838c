/*
 * Shows one owner's video albums and videos, and loads the videos in batches as the user scrolls.
 * The first visit, or a change of owner, runs CreateInfo: one API execute call brings the albums,
 * the first batch of videos and, for user owners, a "tagged" album. After that, scroll events call
 * ProloadVideos. Both loaders move the shared `proload` cursor forward. The window-size handler
 * recomputes the batch size `partion`, resizes the columns and may start a load. Selection,
 * upload, search and album operations are handed to the VideosVideo, VideosUpload, VideosSearch
 * and VideosOperations helpers, which read this page's public fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Videos
{
    public sealed partial class VideosPage : AdvancedPage
    {
        #region Variables&Functions

        /// <summary>
        /// Starts as the signed-in user's id; OnNavigatedTo replaces it with the group screen's
        /// uid. An id that starts with '-' takes the group branch in CreateInfo and CreateItem.
        /// </summary>
        public string uid = API.UserId;
        public readonly HoverPressed hoverPressed = new HoverPressed();

        /// <summary>
        /// Selected video items. ClearSelection relies on VideosVideo.OnHolding(..., false)
        /// removing each item from this list; its loop ends only when the list is empty.
        /// </summary>
        public readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();
        /// <summary>
        /// Filled through `ref` by VideosVideo.CreateAlbum as album tiles are built, and passed to
        /// MoveToAlbum as the list of move targets.
        /// </summary>
        public List<Newtonsoft.Json.Linq.JToken> albums = new List<Newtonsoft.Json.Linq.JToken>();

        /// <summary>
        /// Paging cursor for the owner's videos. Offset counts the videos requested so far. Can is
        /// true only while more videos remain and no load is running: every caller sets it to false
        /// before starting a load, and the load sets it again from the server's total.
        /// </summary>
        public readonly Proload proload = new Proload();
        public readonly Proload proload_search = new Proload();
        public readonly int[] search_settings = { 0, 1, 0, 0 };
        /// <summary>
        /// Batch size from Functions.GetPartion(30). It is recomputed on every window size change,
        /// so later batches can differ in size from earlier ones.
        /// </summary>
        public int partion;
        private bool loaded;
        /// <summary>
        /// Lets only one delayed layout pass wait at a time. Size changes during the wait only
        /// refresh `partion`. If the page stops being actual while waiting, the flag stays true,
        /// and later calls do nothing beyond that refresh.
        /// </summary>
        private bool is_size_change_need;
        public bool lists_opened;
        public Canvas upload_popup;
        public static AdvancedPopup current_popup;
        public int search_session;
        /// <summary>
        /// Set when CreateInfo adds the tagged album before the owner's own albums; the album count
        /// shown is then one higher than the server's count.
        /// </summary>
        public bool has_with_me;

        public VideosPage()
        {
            InitializeComponent();
            // Calling the handler once with nulls sets `partion` before CreateInfo reads it, and
            // sizes the columns once the page is shown.
            StaticObjects.Window.Changed += CurrentOnSizeChanged;
            CurrentOnSizeChanged(null, null);
        }

        private void btn_clear_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            ClearSelection();
        }

        public bool upload_inited;
        /// <summary>
        /// The page's text input, its search box; OnNavigatedTo waits until it is built.
        /// </summary>
        private TextBox id_input => searcher?.Box;
        public ScrollViewer viewer_search;
        public ScrollViewer viewer;
        private Grid header_cont, viewer_search_content;
        private Grid lists_count_cont;
        public Grid viewer_content, filter_btn, lists_morer, lists_cc, items_cont;
        public ItemsView lists_view, list_search, items;
        public ImageButton header_dop;
        public ProgressBar progress_b;
        public StackPanel lists;
        public PageSearchBox searcher;
        private TextBlock filter_btn_hint, proheader;
        public TextBlock header, nuller_search, lists_count, nuller;
        public BarButton btn_edit, btn_delete, btn_clear, btn_move;

        /// <summary>
        /// Runs on each window size change. It waits until this page is the frame's current page,
        /// then resizes the album, video and search columns and loads more videos if the new batch
        /// size asks for them.
        /// </summary>
        public async void CurrentOnSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(30);

            if (!is_size_change_need)
            {
                is_size_change_need = true;
                // Polls every 100 ms. It stops once the frame has a page and either that page is
                // this one or this page is no longer actual.
                do
                {
                    await Task.Delay(100);
                } while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page);
                if (is_actual_page)
                {
                    is_size_change_need = false;
                    // Both viewers take the window height minus 144 pixels; for example, a
                    // 900-pixel window gives 756.
                    viewer_search_content.Height = viewer_content.Height = StaticObjects.Window.Height - 144;
                    if (viewer_content.Visibility == Visibility.Visible)
                    {
                        // While the album column is collapsed, only the spoiler check runs. Once
                        // it is open, lists_view is resized and the video list's left padding is
                        // set to lists_view's width minus one 274-pixel album column. For example,
                        // an 822-pixel lists_view gives a padding of 548.
                        if (!lists_opened) VideosCompress.CheckListsSpoiler(this);
                        else
                        {
                            VideosCompress.CheckHeights(lists_view, "lists_view", viewer.Margin.Top, viewer_content.Margin.Bottom);
                            lists_view.UpdateLayout();
                            items.Padding = new Windows.UI.Xaml.Thickness(Convert.ToInt32(lists_view.ActualWidth) - 274, items.Padding.Top,
                                items.Padding.Right, items.Padding.Bottom);
                        }
                        VideosCompress.CheckHeights(items, "items", viewer.Margin.Top, viewer_content.Margin.Bottom);
                        if (viewer_search.Visibility == Visibility.Visible) VideosCompress.CheckHeights(list_search, "list_search", viewer.Margin.Top, viewer_content.Margin.Bottom);
                    }

                    partion = Functions.GetPartion(30);
                    // A larger window can need a bigger batch than has been loaded. For example,
                    // `partion` 40 with Offset 30 and Can true starts a load right away.
                    if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
                    {
                        progress_b.Visibility = Visibility.Visible;
                        proload.Can = false;
                        ProloadVideos();
                    }

                    CheckHeaderButton();
                }
            }
        }

        /// <summary>
        /// Lays out the header row: header, filter button and search box. It measures them with the
        /// header text set to Localizations.Videos, then puts the old text back. If the row is
        /// wider than the window's content, it first hides the filter hint. If the row still does
        /// not fit, it snaps the search box and moves the header and button in.
        /// </summary>
        public async void CheckHeaderButton()
        {
            // Nothing to lay out while the search box is hidden.
            if (searcher.Visibility == Visibility.Collapsed) return;
            await Task.Delay(50);
            searcher.IsSnapped = null;
            filter_btn.HorizontalAlignment = HorizontalAlignment.Right;
            header_cont.Visibility = filter_btn.Visibility = filter_btn_hint.Visibility = Visibility.Visible;
            filter_btn.Margin = new Windows.UI.Xaml.Thickness(80, 53, 392, 0);
            header_cont.Margin = new Windows.UI.Xaml.Thickness(79, 47, 0, 0);
            var header_text = header.Text;
            header.Text = Localizations.Videos;
            header_cont.UpdateLayout();
            searcher.UpdateLayout();
            // ActualWidth stays 0 until the controls have had a layout pass. The loop waits in 50
            // ms steps until all three have a width, so the comparisons below use real sizes.
            while (header_cont.ActualWidth == 0 || searcher.ActualWidth == 0 || filter_btn.ActualWidth == 0)
            {
                await Task.Delay(50);
                header_cont.UpdateLayout();
                searcher.UpdateLayout();
                filter_btn.UpdateLayout();
            }

            if (header_cont.ActualWidth + searcher.ActualWidth + filter_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
            {
                filter_btn_hint.Visibility = Visibility.Collapsed;
                header_cont.UpdateLayout();
                searcher.UpdateLayout();
                filter_btn.UpdateLayout();
                if (header_cont.ActualWidth + searcher.ActualWidth + filter_btn.ActualWidth + 220 > StaticObjects.Window.ContentWidth)
                {
                    // In search mode, the filter button is snapped along with the header;
                    // otherwise only the header is.
                    searcher.IsSnapped = header_text == Localizations.Search ? new FrameworkElement[] {header_cont, filter_btn} : new FrameworkElement[] { header_cont};
                    header_cont.Margin = new Windows.UI.Xaml.Thickness(79, 47, 148, 0);
                    filter_btn.Margin = new Windows.UI.Xaml.Thickness(80, 53, 130, 0);
                }
            }

            header.Text = header_text;
            // The filter button stays visible only when the header shows the search title.
            if (header_text != Localizations.Search) filter_btn.Visibility = Visibility.Collapsed;
        }

        private void DispatcherOnAcceleratorKeyActivated(Windows.UI.Core.CoreDispatcher sender, Windows.UI.Core.AcceleratorKeyEventArgs args)
        {
            // Keyboard scrolling goes to the list viewer when it is visible, and to the search
            // viewer otherwise.
            Functions.ScrollByKey(viewer.Visibility == Windows.UI.Xaml.Visibility.Visible ? viewer : viewer_search, args, null, this);
        }

        public void ClearSelection()
        {
            while (selected.Count > 0) VideosVideo.OnHolding(this, selected[0], false);
        }

        /// <summary>
        /// Reloads when the group screen's owner differs from `uid`. For the same owner, it starts
        /// a camera or file upload when `e.Page` names one. With no group screen, it starts an
        /// upload only on the signed-in user's own videos, and only when VideosUpload.shall_upload
        /// is nonzero.
        /// </summary>
        public override async void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            StaticObjects.RightMenu.Visibility = Visibility.Collapsed;
            progress_b.Visibility = Visibility.Visible;
            while (id_input == null) await Task.Delay(10);
            if (StaticObjects.GroupScreen != null)
            {
                if (StaticObjects.GroupScreen.info.uid != uid)
                {
                    // The viewer is kept in layout but made invisible; CreateInfo sets opacity
                    // back to 1 once the new owner's videos are in.
                    viewer.Opacity = 0;
                    viewer.Visibility = Visibility.Visible;
                    uid = StaticObjects.GroupScreen.info.uid;
                    items.ItemsCollection.Clear();
                    lists.Children.Clear();
                    albums.Clear();
                    has_with_me = false;
                    proload.Can = false;
                    // Resetting the cursor to 0 makes CreateInfo fetch the new owner's first
                    // batch; Can is false so scrolling cannot start a load for the old offset.
                    proload.Offset = 0;
                    CreateInfo();
                }
                else
                {
                    switch (e.Page)
                    {
                        case "camera":
                            VideosUpload.CameraUpload("2");
                            break;
                        case "file":
                            VideosUpload.FileUpload();
                            break;
                    }
                }
            }

            else
            {
                if (VideosUpload.shall_upload != 0 && uid == API.UserId)
                {
                    switch (e.Page)
                    {
                        case "camera":
                            VideosUpload.CameraUpload("2");
                            break;
                        case "file":
                            VideosUpload.FileUpload();
                            break;
                        default:
                            VideosUpload.CameraUploadLoad("2");
                            break;
                    }
                }
            }

            // The first visit loads the owner's videos when no change of owner above has done so;
            // coming back later finds them loaded.
            if (!loaded) CreateInfo();
            else if (viewer_content.Visibility == Visibility.Visible) progress_b.Visibility = Visibility.Collapsed;

            // Removing the handler before adding it keeps a single subscription across repeated
            // visits.
            StaticObjects.Window.CurrentWindow.KeyDown -= VideosSearch.VideosPageKeyDown;
            StaticObjects.Window.CurrentWindow.KeyDown += VideosSearch.VideosPageKeyDown;
            ShowProToast.itemsPage = this;
        }

        /// <summary>
        /// Sets `loaded` before its first await, so OnNavigatedTo does not start a second load
        /// while this one runs. On any exception, it tries again after 500 ms for as long as the
        /// page is actual.
        /// </summary>
        private async void CreateInfo()
        {
            loaded = true;
            var failed = false;
            try
            {
                // Element 0 holds up to 100 albums and element 1 holds the first `partion` videos.
                // For a user owner, element 2 is the last item of the user's tagged videos: the
                // offset is the count minus 1, so it returns one item. Element 3 is the user's
                // name with name_case "ins". For a group owner, element 2 is an empty string and
                // there is no element 3.
                var response =
                    Newtonsoft.Json.Linq.JToken.Parse(await API.execute.run("var a=API.video.getAlbums({owner_id:" + uid + ",count:100,extended:1});var b=API.video.get({owner_id:" + uid + ",count:" + partion + ",extended:1});return[a,b" +
                        (uid[0] != '-' ? ",API.video.getUserVideos({user_id:" + uid + ",count:1,offset:API.video.getUserVideos({user_id:" + uid + "}).count-1}),API.users.get({user_ids:\"" + uid + "\",name_case:\"ins\"})[0]" : ",\"\"") + "];")
                            )["response"];
                // A string at index 2 (a group owner) or a boolean skips the tagged album.
                if (response[2].Type != Newtonsoft.Json.Linq.JTokenType.String && response[2].Type != Newtonsoft.Json.Linq.JTokenType.Boolean)
                {
                    var tagged_inf = response[2];
                    var tagged_user_info = response[3];
                    // The album cover is the first tagged item's photo_320 when the count is
                    // positive and items came back; otherwise it is an empty string.
                    var lastphoto = tagged_inf.Type != Newtonsoft.Json.Linq.JTokenType.Boolean && ((int)tagged_inf["count"]) > 0 && tagged_inf["items"].HasValues ? (string)tagged_inf["items"][0]["photo_320"] : "";
                    lists.Children.Add
                    (
                     VideosVideo.CreateAlbum
                     (
                      new Newtonsoft.Json.Linq.JObject
                      {
                          {
                              "title",
                              uid == API.UserId ? Localizations.VideosOfMe : Localizations.VideosOf + " " + Functions.GetName(tagged_user_info)
                          },
                          {"id", "tagged"},
                          {"owner_id", uid},
                          {"count", tagged_inf.Type != Newtonsoft.Json.Linq.JTokenType.Boolean ? (int)tagged_inf["count"] : 0},
                          {"photo_320", lastphoto}
                      }, hoverPressed, ref albums)
                    );
                    has_with_me = true;
                }
                foreach (var one in response[0]["items"])
                    lists.Children.Add(VideosVideo.CreateAlbum(one, hoverPressed, ref albums));

                // With no albums at all, the album column is hidden and the video list's left
                // padding and margins go to zero, so the videos start at the left edge.
                if (lists.Children.Count == 0)
                {
                    lists_cc.Visibility = Visibility.Collapsed;
                    items.Padding = new Windows.UI.Xaml.Thickness(0, items.Padding.Top, items.Padding.Right, items.Padding.Bottom);
                    items_cont.Margin = new Windows.UI.Xaml.Thickness(0);
                    nuller.Margin = new Windows.UI.Xaml.Thickness(0, 21, 0, 0);
                }
                // The server's album count plus 1 for the tagged album; for example, 3 albums with
                // the tagged one gives 4. GetPadegedPhrase picks one of the three album word forms
                // for that number.
                lists_count.Text = Functions.GetPadegedPhrase((int)response[0]["count"] + (has_with_me ? 1 : 0), Localizations.album1,
                    Localizations.album2, Localizations.album3);
                viewer_content.Visibility = Visibility.Visible;
                // A change of owner hides the viewer (OnNavigatedTo) until the new owner's videos
                // are in.
                viewer.Opacity = 1;

                items.AddItems(response[1]["items"].Select(CreateItem).ToList());
                progress_b.Visibility = Visibility.Collapsed;
                // For example, a total of 75 with `partion` 30 gives Offset 30 and Can true. Two
                // more loads bring Offset to 90 and Can to false.
                proload.Offset += partion;
                proload.Can = (int)response[1]["count"] > proload.Offset;
                VideosCompress.CheckListsSpoiler(this);
                VideosCompress.CheckHeights(items, "items", viewer.Margin.Top, viewer_content.Margin.Bottom);
                CheckNuller(this);

                Animations.ColumnsAdding(new List<UIElement> { lists_cc, items });
                Animations.ItemsViewAdding(items, -1, -1);
            }
            catch
            {
                failed = true;
            }
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                CreateInfo();
            }
        }

        /// <summary>
        /// Shared by VideosPage and VideosAlbumPage; the page type selects whose controls are read.
        /// The empty-list text shows only when no load is in progress (the progress bar is
        /// collapsed) and the list has no items. The enter animation plays only when the text goes
        /// from hidden to visible.
        /// </summary>
        public static void CheckNuller(AdvancedPage page)
        {
            var is_photos_page = page.GetType() == typeof(VideosPage);
            var current_nuller = is_photos_page ? ((VideosPage)page).nuller : ((VideosAlbumPage)page).nuller;
            if ((is_photos_page ? ((VideosPage)page).progress_b : ((VideosAlbumPage)page).progress_b).Visibility == Visibility.Collapsed &&
                (is_photos_page ? ((VideosPage)page).items : ((VideosAlbumPage)page).items).ItemsCollection.Count == 0)
            {
                if (current_nuller.Visibility != Visibility.Visible)
                {
                    current_nuller.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    Animations.FeatheredEnter(new List<FrameworkElement> { current_nuller }, false);
                }
            }
            else
                current_nuller.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// Starts the next batch on any scroll movement while Can is true. Clearing Can first means
        /// scroll events during the load do not start a second one.
        /// </summary>
        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can)
            {
                progress_b.Visibility = Windows.UI.Xaml.Visibility.Visible;
                proload.Can = false;
                ProloadVideos();
            }
        }

        /// <summary>
        /// Scrolls the viewer in use back to the top. A header showing the search title means the
        /// search viewer is in use.
        /// </summary>
        public void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            if (header.Text != Localizations.Search)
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

        /// <summary>
        /// Fetches `partion` videos from the current Offset and appends them. `count_before` makes
        /// the animation start at the first new item; -1 is passed when the list was empty. A
        /// failure retries after 500 ms while the page is actual; Can stays false until a retry
        /// succeeds.
        /// </summary>
        private async void ProloadVideos()
        {
            var failed = false;
            try
            {
                var count_before = items.ItemsCollection.Count;
                var volume =
                    Newtonsoft.Json.Linq.JToken.Parse(
                        await
                            API.video.get(uid, partion.ToString(), proload.Offset.ToString(), null, "1")
                        )["response"];
                items.AddItems(volume["items"].Select(CreateProloadedItem).ToList());
                progress_b.Visibility = Visibility.Collapsed;
                proload.Offset += partion;
                proload.Can = (int)volume["count"] > proload.Offset;
                VideosCompress.CheckHeights(items, "items", viewer.Margin.Top, viewer_content.Margin.Bottom);
                CheckNuller(this);
                Animations.ItemsViewAdding(items, count_before == 0 ? -1 : count_before, -1);
            }
            catch
            {
                failed = true;
            }
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                ProloadVideos();
            }
        }

        /// <summary>
        /// The bar closes itself when nothing is selected, or when none of its four buttons are
        /// visible.
        /// </summary>
        private void AppBar_OnOpened(object sender, object e)
        {
            if (selected.Count == 0) BottomAppBar.ShowCloseWithAnim(false);
            if (btn_clear.Visibility == Visibility.Collapsed && btn_move.Visibility == Visibility.Collapsed &&
                btn_delete.Visibility == Visibility.Collapsed && btn_edit.Visibility == Visibility.Collapsed)
            {
                BottomAppBar.IsSticky = false;
                BottomAppBar.ShowCloseWithAnim(false);
            }
        }

        private void Btn_delete_OnClick(object sender, Windows.UI.Xaml.RoutedEventArgs a)
        {
            VideosOperations.DeleteVideo((FrameworkElement)sender, this, items, viewer, viewer_content);
        }

        private void Btn_rename_OnClick(object sender, Windows.UI.Xaml.RoutedEventArgs y)
        {
            // Edits the first selected video, using the string array in its content's Tag and the
            // JSON token stored under the "JSON" resource.
            VideosOperations.editVideo((string[])((Windows.UI.Xaml.FrameworkElement)selected[0].Content).Tag, (Newtonsoft.Json.Linq.JToken)((Windows.UI.Xaml.FrameworkElement)selected[0].Content).Resources["JSON"], this);
        }

        /// <summary>
        /// Opens the full album view. Each album grid is moved out of the `lists` panel into
        /// lists_view as a 274×208 item. When called from a tap (`sender` is not null), the
        /// album-count header is moved out of lists_cc and put first as a decorative 274×48 item.
        /// The video list's left padding then follows lists_view's width, as in the resize handler.
        /// </summary>
        public void Lists_morer_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            lists_opened = true;
            lists_view.Visibility = Windows.UI.Xaml.Visibility.Visible;
            lists_cc.Visibility = Visibility.Collapsed;
            var arg = new List<ItemsViewItem>();
            if (sender != null)
            {
                lists_cc.Children.Remove(lists_count_cont);
                arg.Add(new ItemsViewItem { Content = lists_count_cont, FixedHeight = 48, FixedWidth = 274, IsDecorative = true });
            }
            while (lists.Children.Count > 0)
            {
                var tg = (Grid) lists.Children[0];
                tg.Visibility = Visibility.Visible;
                lists.Children.Remove(tg);
                arg.Add(new ItemsViewItem { FixedWidth = 274, FixedHeight = 208, Content = tg });
            }
            lists_view.AddItems(arg);
            VideosCompress.CheckHeights(lists_view, "lists_view", viewer.Margin.Top, viewer_content.Margin.Bottom, false, 206, 208);
            lists_view.UpdateLayout();
            items.Padding = new Windows.UI.Xaml.Thickness(Convert.ToInt32(lists_view.ActualWidth) - 274, items.Padding.Top,
                items.Padding.Right, items.Padding.Bottom);
        }

        /// <summary>
        /// Appends two decorative items to `lst`: a spacer with FixedHeight double.MaxValue, then a
        /// 50-high item holding the global-search title. The title grid is 2 pixels narrower than
        /// the item, so the default width of 274 gives a 272-wide grid.
        /// </summary>
        public static void GetHeader(ref List<ItemsViewItem> lst, double width = 274)
        {
            var ss = new Grid
            {
                Background = Brushes.VK_247_250_252,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Width = width - 2,
                Height = 48
            };
            ss.Children.Add(new TextBlock
            {
                Text = Localizations.GlobalSearch,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = Windows.UI.Text.FontWeights.Light,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Windows.UI.Xaml.Thickness(20, 12, 0, 0),
                Foreground = Brushes.VK_139_143_148
            });
            lst.Add(new ItemsViewItem { FixedHeight = double.MaxValue, IsDecorative = true, });
            lst.Add(new ItemsViewItem { FixedWidth = width, FixedHeight = 50, Content = ss, IsDecorative = true });
        }

        /// <summary>
        /// Scrolling the search results asks VideosSearch for the next page; the null sender tells
        /// BoxOnTextChanged the call comes from scrolling and not from typing.
        /// </summary>
        private void Viewer_search_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload_search.Can)
            {
                progress_b.Visibility = Windows.UI.Xaml.Visibility.Visible;
                proload_search.Can = false;
                VideosSearch.BoxOnTextChanged(this, null);
            }
        }

        public void ImgBtnOnTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marking the tap handled keeps it from reaching elements under the clear button.
            e.Handled = true;
            searcher.Box.Text = "";
        }
        #endregion

        private void Plus_OnTapped(object o, TappedRoutedEventArgs e)
        {
            VideosUpload.plus_tapped(this);
        }

        /// <summary>
        /// Header feedback: opacity 0.8 on hover, 0.4 while pressed, and 1 otherwise.
        /// </summary>
        private void Header_OnHover(FrameworkElement e)
        {
            header.Opacity = .8;
        }

        private void Header_OnNormal(FrameworkElement e)
        {
            header.Opacity = 1;
        }

        private void Header_OnPressed(FrameworkElement e)
        {
            header.Opacity = .4;
        }

        private void Filter_btn_OnTapped(object o, TappedRoutedEventArgs e)
        {
            VideosSearch.Filter_btn_OnTapped(this);
        }

        private async void Btn_move_OnClick(object o, Windows.UI.Xaml.RoutedEventArgs e)
        {
            try
            {
                // Any exception from the move is swallowed, so a failed move leaves the page as it
                // was without reporting an error.
                await VideosOperations.MoveToAlbum(albums, selected, this, hoverPressed, btn_move.Column, null);
            }
            catch
            {
            }
        }

        private void Searcher_OnTextChanged(object o, Windows.UI.Xaml.Controls.TextChangedEventArgs y)
        {
            VideosSearch.BoxOnTextChanged(this, o);
        }

        /// <summary>
        /// Passes whether the signed-in user owns these videos, and a "videos_user" or
        /// "videos_group" tag chosen by whether uid starts with '-'.
        /// </summary>
        private ItemsViewItem CreateItem(Newtonsoft.Json.Linq.JToken token)
        {
            return VideosVideo.Create
            (
            token, this, uid == API.UserId, hoverPressed, uid[0] != '-' ? "videos_user" : "videos_group"
            );
        }

        /// <summary>
        /// Builds items the same way as CreateItem; used for batches loaded after the first.
        /// </summary>
        private ItemsViewItem CreateProloadedItem(Newtonsoft.Json.Linq.JToken token)
        {
            return VideosVideo.Create
            (
            token, this, uid == API.UserId, hoverPressed, uid[0] != '-' ? "videos_user" : "videos_group"
            );
        }
    }
}
