/*
 * Builds a horizontally scrolling page of suggested friends with an advanced-search tile, fetched
 * from VK in pages through a single execute script. InitializeComponent creates every control and
 * wires scrolling, keys and taps; the first OnNavigatedTo calls LoadReqs, and later batches come
 * from scrolling or a resize. proload.Offset and proload.Can are shared by LoadReqs,
 * Viewer_OnViewChanged and Current_SizeChanged: a caller sets Can to false before starting a load,
 * and LoadReqs sets it again from the total count once the load succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using static GALDELIX.Common.Controls.AdvancedFrame;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Search;

namespace GALDELIX.Interface
{
    public sealed class FindFriends : AdvancedPage
    {
        /// <summary>
        /// Set on the first navigation so that LoadReqs runs only once from OnNavigatedTo and
        /// resize loads wait until then.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Batch size taken from Functions.GetPartion(30), used as the count in each request and as
        /// the step for proload.Offset.
        /// </summary>
        private int partion;
        /// <summary>
        /// True while a resize handler is waiting for this page to become current, so further
        /// resize events during that wait do nothing.
        /// </summary>
        private bool is_size_change_need;
        private Grid btn2;
        private Grid viewer_content;
        private TextBlock header;
        private TextBlock nuller;
        private ItemsView items;
        private ProgressBar progress_b;
        private ScrollViewer viewer;
        private readonly Proload proload = new Proload();
        private readonly HoverPressed hoverPressed = new HoverPressed();

        /// <summary>New friends view</summary>
        public FindFriends()
        {
            // Must run first, since the hover setup and the initial resize below use the fields it
            // creates.
            InitializeComponent();

            //Анимации
            hoverPressed.Set(btn2,
                e => ((Grid) e).Children[0].Visibility = Visibility.Visible,
                e => ((Grid) e).Children[0].Visibility = Visibility.Collapsed,
                null);

            //Изменение размера и положения при смене положения экрана
            StaticObjects.Window.Changed += Current_SizeChanged;
            // Called once with null arguments so partion and the content height are set before the
            // first load.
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
                Style = (Style) Application.Current.Resources["ProgressBarStyleCustom"]
            };
            header = new TextBlock
            {
                Text = Localizations.FriendsSearch,
                FontSize = 36.667,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                IsTapEnabled = true,
                Margin = new Thickness(78, 47, 0, 0)
            };
            viewer = new ScrollViewer
            {
                Style = (Style) Application.Current.Resources["ViewerHorizontal"],
                Margin = new Thickness(0, 108, 0, 0)
            };
            viewer_content = new Grid
            {
                Margin = new Thickness(0, 2, 0, 0),
                VerticalAlignment = VerticalAlignment.Top
            };
            btn2 = new Grid
            {
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 272,
                Margin = new Thickness(80, 0, 0, 38),
                IsTapEnabled = true,
                Children =
                {
                    new Border
                    {
                        BorderBrush = Brushes.VK_218_223_229,
                        BorderThickness = new Thickness(2),
                        Margin = new Thickness(-2),
                        Visibility = Visibility.Collapsed
                    },
                    new Image
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Stretch = Stretch.None,
                        Margin = new Thickness(20, 20, 0, 0),
                        Source = ImagesCache.Get("Others/find", false)
                    },
                    new TextBlock
                    {
                        Text = Localizations.AdvancedSearch,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_71_116_168,
                        Margin = new Thickness(21, 129, 21, 0),
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left
                    },
                    new TextBlock
                    {
                        Text = Localizations.FindVKUsers,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        Margin = new Thickness(21, 160, 21, 0),
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        TextWrapping = TextWrapping.Wrap,
                        LineHeight = 20
                    }
                }
            };
            CursorEffect.Set(btn2, null);
            TiltEffect.Set(btn2);
            btn2.Tapped += Vk_find_OnTapped;
            nuller = new TextBlock
            {
                Text = Localizations.NoSuggestedFriends,
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(370, 21, 20, 0),
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_139_143_148,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            items = new ItemsView
            {
                Padding = new Thickness(362, 0, 58, 0)
            };
            viewer_content.Children.Add(btn2);
            viewer_content.Children.Add(nuller);
            viewer_content.Children.Add(items);
            viewer.Content = viewer_content;
            Content = __Content_viewer;
            __Content_viewer.Children.Add(progress_b);
            __Content_viewer.Children.Add(header);
            __Content_viewer.Children.Add(viewer);
            CursorEffect.Set(header, null);
            header.Tapped += Header_OnTapped;
            Functions.CreateProloading(viewer, Viewer_OnViewChanged, false, false);
            hoverPressed.Set(header,
                e => e.Opacity = 0.8,
                e => e.Opacity = 1,
                e => e.Opacity = 0.4);
            ((FrameworkElement) viewer_content).Height = StaticObjects.Window.Height - 110;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // Lets keyboard keys scroll the horizontal viewer.
            Functions.ScrollByKey(viewer, args, null, this);
        }

        private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(30);
            if (!is_size_change_need)
            {
                is_size_change_need = true;
                // By C# precedence this reads as not HasCurrentPage, or (another page is current
                // and this page is still actual); it polls every 100 ms until this page is shown
                // or is no longer actual.
                while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this &&
                       is_actual_page)
                    await Task.Delay(100);
                if (is_actual_page)
                {
                    is_size_change_need = false;
                    partion = Functions.GetPartion(30);
                    viewer_content.Height = StaticObjects.Window.Height - 110;
                    // A larger window can give a partion above the current offset, so another
                    // batch is fetched to fill the new space, but only after the first load and
                    // when no load is running.
                    if (loaded)
                        if (partion > proload.Offset && proload.Can)
                        {
                            progress_b.Visibility = Visibility.Visible;
                            proload.Can = false;
                            LoadReqs();
                        }

                    FriendsRequests.CheckHeights(items, 0, viewer_content, false);
                }
            }
        }

        public override void OnNavigatedTo(NavigationEventArgs e)
        {
            //Появление эллементов
            var list = new List<FrameworkElement> {header, viewer_content};
            // Runs on every navigation; the data load below happens only the first time.
            Animations.FeatheredEnter(list, true);
            //Загрузка
            if (!loaded)
            {
                loaded = true;
                LoadReqs();
            }
        }

        private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            viewer.UpdateLayout();
            // Scrolls the viewer back to its start.
            viewer.ChangeView(0, null, null);
        }

        private async void LoadReqs()
        {
            try
            {
                var start = items.ItemsCollection.Count;
                // The script gets mutual-filter suggestions, up to 4 common friends for each
                // suggested user, and names and photos of those common friends, returning the
                // three results as one array.
                var res =
                    await
                        API.execute.run("var a=API.friends.getSuggestions({filter:\"mutual\",count:" + partion +
                                        ",offset:" + proload.Offset +
                                        ",fields:\"photo_100,photo_max,occupation\"});var b=API.friends.getMutual({target_uids:a.items@.id,count:4});var uids=[];var i=0;while(i<b.length){uids=uids+b[i].common_friends;i=i+1;}var c=API.users.get({fields:\"photo_50,photo_100\",user_ids:uids});return[a,b,c];");
                var list = new List<ItemsViewItem>();
                var json = JToken.Parse(res)["response"];
                // Keyed by user id, each entry holds a name, a 50 px avatar, a 100 px avatar slot
                // (null for these users) and an unused null slot.
                var mains = json[2].ToDictionary(us => (string) us["id"],
                    us =>
                        new object[]
                        {
                            Functions.GetName(us, null), Functions.GetAva(us, "50", true, false), null,
                            null
                        });
                var lists1 = new Dictionary<string, string[]>();
                var mutualf = json[1];
                var items1 = json[0]["items"];
                foreach (var mutual in mutualf)
                {
                    // Sized by the full mutual count, but only the returned ids (at most 4) are
                    // filled. With common_count 10 and 4 ids, slots 0 to 3 hold ids, the other 6
                    // stay null, and the length 10 is passed on as the count.
                    var strs = new string[(int) mutual["common_count"]];
                    for (var j = 0; j < mutual["common_friends"].Count(); j++) strs[j] = (string) mutual["common_friends"][j];
                    lists1.Add((string) mutual["id"], strs);
                }
                foreach (var us in items1)
                {
                    var id = (string) us["id"];
                    // A suggested user may already be there as someone else's common friend; then
                    // only the missing 100 px avatar is added.
                    if (!mains.ContainsKey(id))
                        mains.Add(id,
                            new object[]
                            {
                                Functions.GetName(us, null), Functions.GetAva(us, "50", true, false),
                                Functions.GetAva(us, "100", true, false), null
                            });
                    else if (mains[id][2] == null) mains[id][2] = Functions.GetAva(us, "100", true, false);
                    var grid = FriendsObjects.GetReq(mains, us, hoverPressed, 0, us["occupation"] == null ? null : (string) us["occupation"]["name"], lists1, lists1[id].Length);
                    var content = new Grid
                    {
                        Width = 400,
                        Background = Brushes.VK_White,
                        Children = {grid}
                    };
                    grid.Margin = new Thickness(20);
                    // The card is measured once, and its height is stored in Tag for the item's
                    // fixed height; the extra 2 is added to both width and height.
                    var height = Functions.GetRealSize(content);
                    content.Tag = height.Height;
                    var item = new ItemsViewItem
                    {
                        Content = content,
                        FixedWidth = 400 + 2,
                        FixedHeight = (double) content.Tag + 2
                    };
                    list.Add(item);
                    // The add button is taken to be the second-to-last child of the card grid.
                    var button = (Button) grid.Children[grid.Children.Count - 2];
                    // The card is animated out and removed before the friend request is sent;
                    // errors here, including a failed request, are ignored.
                    button.Click += async delegate
                    {
                        try
                        {
                            Animations.ElementRemovedAnimation(new List<ItemsViewItem> {item});
                            await Task.Delay(200);
                            items.RemoveItem(item);
                            FriendsRequests.CheckHeights(items, 0, viewer_content, false);
                            await API.friends.add(id);
                        }
                        catch
                        {
                        }
                    };
                }
                items.AddItems(list);
                FriendsRequests.CheckHeights(items, 0, viewer_content, false);
                progress_b.Visibility = Visibility.Collapsed;
                // The first batch passes -1; later batches pass the index where the new items
                // start.
                Animations.ItemsViewAdding(items, start == 0 ? -1 : start);
                proload.Offset += partion;
                // Example: with count 75 and partion 30, Offset goes 30, 60, 90, and Can becomes
                // false after the third batch.
                proload.Can = (int) json[0]["count"] > proload.Offset;
                // Progress was just collapsed, so this shows the empty message whenever no
                // suggestions were returned.
                if (items.ItemsCollection.Count == 0 && progress_b.Visibility == Visibility.Collapsed)
                {
                    nuller.Visibility = Visibility.Visible;
                    Animations.FeatheredEnter(new List<FrameworkElement> {nuller}, false);
                }
            }
            catch
            {
                if (is_actual_page)
                {
                    // Retries every 500 ms while the page stays actual; Offset moves forward only
                    // after a successful load, so the retry asks for the same batch.
                    await Task.Delay(500);
                    LoadReqs();
                }
            }
        }

        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                // Clearing Can first stops more view changes from starting overlapping loads until
                // LoadReqs finishes.
                proload.Can = false;
                LoadReqs();
            }
        }

        private static void Vk_find_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            // Opens the full search view.
            SearchFull.Show(false);
        }
    }
}
