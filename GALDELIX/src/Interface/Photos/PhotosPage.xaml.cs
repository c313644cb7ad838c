/*
 * Shows the photo albums of the owner id held in uid in an ItemsView. It first sends one batched
 * execute request for the summary albums and the first page of regular albums, then fetches
 * further pages as the viewer scrolls. Paging state lives in proload: Offset counts the albums
 * requested so far, and Can gates the next request; it is cleared before each request and set
 * again from the server's count afterwards. A window resize recomputes the page size, may load
 * another page, and reruns the column and header layout. A failed request is retried every 500 ms
 * while the page stays actual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
// ReSharper disable UnusedParameter.Local
// ReSharper disable UnusedMember.Local

namespace GALDELIX.Interface.Photos
{
    public sealed partial class PhotosPage : AdvancedPage
    {
        /// <summary>
        /// Page size taken from Functions.GetPartion(15); it is both the count asked for per
        /// request and the step added to proload.Offset after each one.
        /// </summary>
        private int partion;
        /// <summary>
        /// Lets only one resize handler at a time wait for this page to become current; resize
        /// events that arrive meanwhile only refresh partion.
        /// </summary>
        private bool is_size_change_need;

        public readonly Proload proload = new Proload();

        /// <summary>
        /// Starts as the signed-in user's id and may be replaced in OnNavigatedTo; it is
        /// concatenated straight into the execute code and request arguments.
        /// </summary>
        public string uid = API.UserId;

        public AdvancedPopup current_popup;

        public readonly HoverPressed hoverPressed = new HoverPressed();
        /// <summary>
        /// Btn_clear_OnClick empties this list by calling OnHolding on its first item until it is
        /// empty, so OnHolding must remove that item or the loop never ends.
        /// </summary>
        public readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();

        public TextBlock albums_counter;
        public TextBlock proheader;
        public TextBlock nuller;
        public TextBlock headers;

        private ProgressBar progress_b;
        private ScrollViewer viewer;
        public BarButton btn_delete;
        public BarButton btn_edit;
        public BarButton btn_clear;
        public ItemsView list;
        public Grid filter_btn;
        public Grid grid;
        private TextBlock filter_btn_hint;

        /// <summary>
        /// Subscribes to window changes and runs the resize handler once with null arguments (which
        /// it ignores), so the first sizing pass happens at construction.
        /// </summary>
        public PhotosPage()
        {
            InitializeComponent();
            
            StaticObjects.Window.Changed += Current_SizeChanged;
            Current_SizeChanged(null, null);
        }

        /// <summary>
        /// Forwards accelerator keys to Functions.ScrollByKey so the keyboard scrolls the album
        /// viewer.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(viewer, args, null, this);
        }

        /// <summary>
        /// Recomputes the page size on every resize, then does the layout work once this page is
        /// shown in the root frame.
        /// </summary>
        private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(15);
            if (!is_size_change_need)
            {
                is_size_change_need = true;
                // && binds tighter than ||, so this waits while the frame has no page, or while
                // another page is current and this one is still actual.
                while (!StaticObjects.RootFrame.HasCurrentPage ||
                       StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
                    await Task.Delay(100);
                if (!is_actual_page)
                    return;
                is_size_change_need = false;
                list.Height = StaticObjects.Window.Height - 110;
                partion = Functions.GetPartion(15);
                // Example: if partion grows to 30 after an enlarge, Offset is 15 and Can is still
                // true, the next page is requested at once to fill the larger screen.
                if (list.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
                {
                    progress_b.Visibility = Visibility.Visible;
                    proload.Can = false;
                    AlbumsProload();
                }
                if (list.Visibility == Visibility.Visible && uid == API.UserId)
                    CheckNuller();
                CheckColumns();
                CheckHeaderButton();
            }
        }

        /// <summary>
        /// After a short delay, checks whether the header text, the filter button and 200 px of
        /// slack fit in the content width. If they don't, it hides the button hint and gives the
        /// header a 60 px right margin.
        /// </summary>
        private async void CheckHeaderButton()
        {
            await Task.Delay(50);
            if (filter_btn.Visibility == Visibility.Collapsed)
                return;
            filter_btn_hint.Visibility = Visibility.Visible;
            headers.Margin = new Thickness(0, 0, 0, 0);
            headers.UpdateLayout();
            filter_btn.UpdateLayout();
            // ActualWidth stays 0 until layout has measured the header, so this polls every 50 ms
            // before comparing widths.
            while (headers.ActualWidth == 0)
            {
                await Task.Delay(50);
                headers.UpdateLayout();
                filter_btn.UpdateLayout();
            }
            if (headers.ActualWidth + filter_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
            {
                filter_btn_hint.Visibility = Visibility.Collapsed;
                headers.Margin = new Thickness(0, 0, 60, 0);
            }
        }

        /// <summary>
        /// A non-null parameter is read as a string array: index 0 is the owner id and index 1 the
        /// header text. The filter button is then hidden and the first grid column is sized to its
        /// content.
        /// </summary>
        public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            if (e.Parameter != null)
            {
                var parameters = (string[])e.Parameter;
                uid = parameters[0];
                proheader.Text = parameters[1];
                filter_btn.Visibility = Visibility.Collapsed;
                grid.ColumnDefinitions[0].Width = GridLength.Auto;
                grid.HorizontalAlignment = HorizontalAlignment.Left;
            }
            CheckHeaderButton();
            Animations.FeatheredEnter(new List<FrameworkElement>
            {
                headers,
                filter_btn,
                proheader,
                list
            }, true);
            // The list stays collapsed until the first load succeeds, so a later navigation back
            // to an already filled page does not reload it.
            if (list.Visibility == Visibility.Collapsed)
                CreateInfo();
        }

        private async void CreateInfo()
        {
            var failed = false;
            try
            {
                // Indexes a to g of the returned array are read back by position (j[0] to j[6]);
                // only f, the regular albums, is paged by partion.
                var json =
                    await API.execute.run(
                        "var a=API.photos.getAll({owner_id:" + uid + ",count:3,photo_sizes:1});" +
                        "var b=API.photos.getProfile({owner_id:" + uid + ",rev:1,photo_sizes:1,count:3});" +
                        "var c=API.photos.getUserPhotos({user_id:" + uid + ",count:3,sort:2,photo_sizes:1});" +
                        "var d=API.photos.get({owner_id:" + uid + ",album_id:-7,rev:1,photo_sizes:1,count:3});" +
                        "var e=API.photos.get({owner_id:" + uid + ",album_id:-15,rev:1,photo_sizes:1,count:3});" +
                        "var f=API.photos.getAlbums({owner_id:" + uid + ",count:" + partion + ",need_covers:1,photo_sizes:1,need_system:0});" +
                        "var g=API.users.get({user_ids:" + uid + ",name_case:\"ins\"});" +
                        "return[a,b,c,d,e,f,g];");
                var j = JToken.Parse(json)["response"];
                // The all-photos album is always added first; the other summary albums are added
                // only when their count is above zero.
                var n = new List<ItemsViewItem>
                {
                    PhotosObjects.GetAlbum(Localizations.AllPhotos, (int)j[0]["count"], PhotosObjects.GetCovers(j[0]["items"]), "_all", this)
                };

                if ((int)j[1]["count"] > 0)
                    n.Add(PhotosObjects.GetAlbum(Localizations.ProfilePhotos, (int)j[1]["count"],
                        PhotosObjects.GetCovers(j[1]["items"]), "-6", this));

                // The j[2] result can come back as a boolean rather than an object, so its type is
                // checked before its count is read. Ids starting with '-' skip this album, and for
                // other users the label uses the first name from j[6].
                if (uid[0] != '-' && j[2].Type != JTokenType.Boolean && (int)j[2]["count"] > 0)
                    n.Add(
                        PhotosObjects.GetAlbum(
                            uid == API.UserId
                                ? Localizations.PhotosOfMe
                                : Localizations.PhotosOf + " " + (string)j[6][0]["first_name"],
                            (int)j[2]["count"], PhotosObjects.GetCovers(j[2]["items"]), "_user", this));

                if ((int)j[3]["count"] > 0)
                    n.Add(PhotosObjects.GetAlbum(Localizations.PhotosFromWall, (int)j[3]["count"],
                        PhotosObjects.GetCovers(j[3]["items"]), "-7", this));

                if (uid[0] != '-' && (int)j[4]["count"] > 0)
                    n.Add(PhotosObjects.GetAlbum(Localizations.SavedPhotos, (int)j[4]["count"],
                        PhotosObjects.GetCovers(j[4]["items"]), "-15", this));

                // Before the regular albums come an 8 px wide, full-height decorative spacer and a
                // 46 px header that shows the album count as a word form chosen by
                // GetPadegedPhrase.
                if (j[5].Type != JTokenType.Boolean && (int)j[5]["count"] > 0)
                {
                    n.Add(new ItemsViewItem
                    {
                        FixedHeight = double.MaxValue,
                        IsDecorative = true,
                        FixedWidth = 8
                    });
                    var gh = new Grid
                    {
                        Height = 46,
                        Width = 385,
                        Margin = new Thickness(0, 0, 2, 0),
                        Background = Brushes.VK_White
                    };
                    albums_counter = new TextBlock
                    {
                        Text = Functions.GetPadegedPhrase((int)j[5]["count"], Localizations.album1, Localizations.album2,
                            Localizations.album3),
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_139_143_148,
                        Margin = new Thickness(20, 21, 0, 0)
                    };
                    gh.Children.Add(albums_counter);
                    n.Add(new ItemsViewItem
                    {
                        FixedHeight = 46,
                        FixedWidth = 387,
                        Content = gh,
                        IsDecorative = true
                    });
                    n.AddRange(((JArray)j[5]["items"]).Select(GetAlbumItem));
                }
                list.Visibility = Visibility.Visible;
                list.AddItems(n);
                progress_b.Visibility = Visibility.Collapsed;
                CheckNuller();
                // Example: partion 15 and 40 albums give Offset 15 and Can true. A boolean j[5]
                // leaves Can false, so no scroll-driven paging follows.
                proload.Offset += partion;
                proload.Can = j[5].Type != JTokenType.Boolean && (int)j[5]["count"] > proload.Offset;
                CheckColumns();
                Animations.ItemsViewAdding(list, -1, -1);
            }
            catch
            {
                failed = true;
            }
            // On failure the whole batch is retried after 500 ms, which repeats until it succeeds
            // or the page is no longer actual.
            if (!failed || !is_actual_page)
                return;
            await Task.Delay(500);
            CreateInfo();
        }

        /// <summary>
        /// Builds one album tile from its title on a single line, its photo count, one cover image
        /// taken from the "x" size, its id and the raw JSON.
        /// </summary>
        private GALDELIX.Common.Controls.ItemsViewItem GetAlbumItem(JToken i)
        {
            return PhotosObjects.GetAlbum(((string)i["title"]).ToViewText(TextWrapping.NoWrap), (int)i["size"],
                new[] {ImagesCache.Get(i["sizes"].GetSize("x")[0])}, (string)i["id"], this, i);
        }

        /// <summary>
        /// Any scroll change starts the next page when Can is true; clearing Can first stops
        /// overlapping requests while this one is in flight.
        /// </summary>
        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (!proload.Can)
                return;
            progress_b.Visibility = Visibility.Visible;
            proload.Can = false;
            AlbumsProload();
        }

        private async void AlbumsProload()
        {
            var failed = false;
            try
            {
                // The item count before adding tells the animation where the new items start; -1
                // is passed when the list was empty.
                int count = list.ItemsCollection.Count;
                string json =
                    await API.photos.getAlbums(uid, partion.ToString(),
                        proload.Offset.ToString(), "1", "1", "0", null);
                var j = JToken.Parse(json)["response"];
                list.AddItems(((JArray)j["items"]).Select(GetAlbumItem).ToList());
                progress_b.Visibility = Visibility.Collapsed;
                CheckColumns();
                Animations.ItemsViewAdding(list, count == 0 ? -1 : count, -1);
                CheckNuller();
                proload.Offset += partion;
                // Example: total 40, Offset 30 after this page gives Can true; the page that
                // brings Offset to 45 ends paging.
                proload.Can = (int)j["count"] > proload.Offset;
            }
            catch
            {
                failed = true;
            }
            if (!failed || !is_actual_page)
                return;
            await Task.Delay(500);
            AlbumsProload();
        }

        private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            viewer.UpdateLayout();
            viewer.ChangeView(0, null, null);
        }

        /// <summary>
        /// Shows the empty-list placeholder only when nothing is loading and the list has no items,
        /// and animates it only when it was hidden.
        /// </summary>
        public void CheckNuller()
        {
            if (progress_b.Visibility == Visibility.Collapsed &&
                list.ItemsCollection.Count == 0)
            {
                if (nuller.Visibility != Visibility.Visible)
                {
                    nuller.Visibility = Visibility.Visible;
                    Animations.FeatheredEnter(new List<FrameworkElement> {nuller}, false);
                }
            }
            else
                nuller.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each non-decorative item is first reset to 202 px if the third child of its panel is a
        /// BImage and to 266 px otherwise, which also undoes earlier stretching. The list is then
        /// laid out 26 px shorter with 26 px of bottom padding. The last item of each non-empty
        /// column that ends above ch is lengthened by the gap, so the column bottoms line up.
        /// Padding and height are then restored and the list is laid out again.
        /// </summary>
        public void CheckColumns()
        {
            foreach (var a in list.ItemsCollection.Where(i => !i.IsDecorative))
            {
                if (((Panel) a.Content).Children[2].GetType() == typeof(BImage))
                {
                    a.FixedHeight = 202;
                    a.Content.Height = 200;
                }
                else
                {
                    a.FixedHeight = 266;
                    a.Content.Height = 264;
                }
            }
            list.Padding = new Thickness(list.Padding.Left, list.Padding.Top, list.Padding.Right, 26);

            list.Height = StaticObjects.Window.Height - 136;
            list.RearrangeAllItems();
            double ch = StaticObjects.Window.Height - 146;
            foreach (
                ItemsViewColumn a in
                    list.VirtColumns.Where(c => c.CalculatedHeight < ch).Where(a => a.VirtItems.Count != 0))
            {
                var i = a.VirtItems[a.VirtItems.Count - 1];
                // Example: with a window height of 900, ch is 754; a column measured at 600 gets
                // 154 px added to its last item.
                i.FixedHeight = i.FixedHeight + ch - a.CalculatedHeight;
                i.Content.Height = i.FixedHeight - 2;
            }
            list.Padding = new Thickness(list.Padding.Left, list.Padding.Top, list.Padding.Right, 0);

            list.Height = StaticObjects.Window.Height - 110;
            list.RearrangeAllItems();
        }

        /// <summary>
        /// Closes the app bar again at once when it opens with nothing selected.
        /// </summary>
        private void AppBar_OnOpened(object sender, object e)
        {
            if (selected.Count == 0)
                BottomAppBar.ShowCloseWithAnim(false, true, false);
        }

        public void Btn_clear_OnClick(object sender, RoutedEventArgs e)
        {
            while (selected.Count > 0)
                PhotosObjects.OnHolding(selected[0], this);
        }

        private void Header_dop_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            PhotosOperations.Btn_edit_OnClick(this, null);
        }

        /// <summary>
        /// The three header handlers dim the header to 0.8 on hover and 0.4 on press, and restore
        /// it to full opacity in the normal state.
        /// </summary>
        private void Headers_OnHover(FrameworkElement e)
        {
            headers.Opacity = 0.8;
        }

        private void Headers_OnNormal(FrameworkElement e)
        {
            headers.Opacity = 1;
        }

        private void Headers_OnPressed(FrameworkElement e)
        {
            headers.Opacity = 0.4;
        }

        /// <summary>
        /// Edit and delete pass the clicked element to PhotosOperations, while Header_dop_OnTapped
        /// calls the same edit handler with null.
        /// </summary>
        private void Edit_OnClick(object o, RoutedEventArgs e)
        {
            PhotosOperations.Btn_edit_OnClick(this, o);
        }

        private void Delete_OnClick(object o, RoutedEventArgs e)
        {
            PhotosOperations.Btn_delete_OnClick(this, o);
        }
    }
}
