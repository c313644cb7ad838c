using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Publishing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALDELIX.Common.Helpers;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VM = Windows.UI.ViewManagement;
using GALDELIX.Common.Services.Menu;
using System.Linq;
using Windows.UI;

namespace GALDELIX.Interface.News
{
    public sealed partial class NewsPage : AdvancedPage
    {
        public readonly HoverPressed hoverPressed = new HoverPressed();
        public readonly Proload proload = new Proload();
        public string next_from = "";
        public readonly List<object[]> walls = new List<object[]>();
        public int partion;
        public int search_session;
        public int updating_session;
        private int list_session;
        private readonly Dictionary<string, string> lists_info = new Dictionary<string, string>()
        {
            {Localizations.Feed, "lenta"},
            {Localizations.Photos, "photos"},
            {Localizations.Search, "search"},
            {Localizations.Suggestions, "recomendations"},
            {Localizations.Friends, "friends"},
            {Localizations.Communities, "communities"},
            {Localizations.Favourites, "favorites"}
        };
        private string _list = "lenta";
        public string list
        {
            get
            {
                return _list;
            }
            set
            {
                _list = value;
                search_session++;
                list_session++;
            }
        }
        private bool loaded;
        private bool created;
        private VM.ApplicationViewOrientation last_orientation;
        private bool is_size_change_need;
        private bool is_updating;

        public ItemsView items;
        public ProgressBar progress_b;
        public PageSearchBox searcher;
        public TextBlock nullerr;
        public ScrollViewer viewer;
        private Grid header_cont, counter, lists, create_btn;
        private TextBlock header, counter_t, lists_header, create_btn_hint;

        public NewsPage()
        {
            InitializeComponent();

            StaticObjects.Window.Changed += Current_SizeChanged;
            StaticObjects.Window.VisibilityChanged += VisibilityChanged;
            Current_SizeChanged(null, null);
            last_orientation = VM::ApplicationView.GetForCurrentView().Orientation;
        }

        private void InitializeComponent()
        {
            var content = new Grid { Background = Brushes.VK_237_242_247 };
            content.Children.Add(nullerr = new TextBlock { Margin = new Thickness(82, 131, 0, 0), Visibility = Visibility.Collapsed, Foreground = Brushes.VK_139_143_148, FontSize = 21.333, FontWeight = Windows.UI.Text.FontWeights.Light, CharacterSpacing = 10, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left });
            header_cont = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(80, 47, 0, 0) };
            for (var i = 0; i < 3; i++)
                header_cont.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header_cont.Children.Add(header = new TextBlock { Text = Localizations.News, IsTapEnabled = true, FontSize = 36.667, CharacterSpacing = 10, FontWeight = Windows.UI.Text.FontWeights.Light, Foreground = Brushes.VK_58_72_89, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left });
            // The "+N" badge of newer posts, filled by RunUpdater.
            header_cont.Children.Add(counter = new Grid { Height = 22, IsTapEnabled = true, Background = Brushes.VK_88_133_184, Margin = new Thickness(10, 17, 0, 0), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Visibility = Visibility.Collapsed, Children = { (counter_t = new TextBlock { FontSize = 12, CharacterSpacing = 20, FontWeight = Windows.UI.Text.FontWeights.SemiBold, Foreground = Brushes.VK_White, Margin = new Thickness(6, 3, 6, 0) }) } });
            Grid.SetColumn(counter, 1);
            header_cont.Children.Add(lists = new Grid { IsTapEnabled = true, Background = Brushes.VK_Transparent, Margin = new Thickness(18, 0, 0, 0), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left });
            Grid.SetColumn(lists, 2);
            lists.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lists.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lists.Children.Add(lists_header = new TextBlock { Text = Localizations.Feed, FontSize = 36.667, CharacterSpacing = 10, FontWeight = Windows.UI.Text.FontWeights.Light, Foreground = Brushes.VK_139_143_148, TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Top });
            var arrow = new Image { Stretch = Windows.UI.Xaml.Media.Stretch.None, Source = ImagesCache.Get("Others/arrowDownDarkBig"), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(14, 18, 0, 0) };
            Grid.SetColumn(arrow, 1);
            lists.Children.Add(arrow);
            content.Children.Add(header_cont);
            var create_image = new ImageButton(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"), ImagesCache.Get("Buttons/Add/Standard/pressed"), true) { HorizontalAlignment = HorizontalAlignment.Right };
            content.Children.Add(create_btn = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 53, 60, 0), IsTapEnabled = true, Background = Brushes.VK_Transparent, Children = { (create_btn_hint = new TextBlock { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 8, 39, 0), Foreground = Brushes.VK_58_72_89, HorizontalAlignment = HorizontalAlignment.Right, CharacterSpacing = 20, FontSize = 12, FontWeight = Windows.UI.Text.FontWeights.SemiLight, Text = Localizations.NewPost }), create_image } });
            content.Children.Add(searcher = new PageSearchBox { Hint = Localizations.NewsSearch, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(80, 51, 60, 0), Visibility = Visibility.Collapsed });
            content.Children.Add(progress_b = new ProgressBar { MinHeight = 5, Margin = new Thickness(0, 2, 0, 0), IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Top, Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"] });
            content.Children.Add(viewer = new ScrollViewer { Margin = new Thickness(0, 108, 0, 0), Style = (Style)Application.Current.Resources["ViewerHorizontal"], Content = (items = new ItemsView { VerticalAlignment = VerticalAlignment.Top, Padding = new Thickness(80, 2, 50, 0) }) });
            Functions.CreateProloading(viewer, Viewer_OnViewChanged);
            Content = content;

            header.Tapped += Header_OnTapped;
            counter.Tapped += Header_OnTapped;
            lists.Tapped += Lists_header_OnTapped_OnTapped;
            create_btn.Tapped += Create_btn_OnTapped;
            searcher.Box.TextChanged += Searcher_OnTextChanged;
            hoverPressed.Set(header, Header_OnHover, Header_OnNormal, Header_OnPressed);
            hoverPressed.Set(counter, Header_OnHover, Header_OnNormal, Header_OnPressed);
            hoverPressed.Set(lists, Lists_OnHover, Lists_OnNormal, Lists_OnPressed);
            hoverPressed.Set(create_btn, Create_btn_OnHover, Create_btn_OnNormal, Create_btn_OnPressed);
            CursorEffect.Set(header);
            CursorEffect.Set(counter);
            CursorEffect.Set(lists);
            CursorEffect.Set(create_btn);
            items.Height = StaticObjects.Window.Height - 122;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;
        }

        private void VisibilityChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            if (StaticObjects.Window.IsVisible)
            {
                RunUpdater(true);
            }
        }

        private void DispatcherOnAcceleratorKeyActivated2(Windows.UI.Core.CoreDispatcher sender, Windows.UI.Core.AcceleratorKeyEventArgs e)
        {
            if (StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page == this && e.EventType == Windows.UI.Core.CoreAcceleratorKeyEventType.KeyDown)
            {
                if (e.VirtualKey == VirtualKey.F5 || (int)e.VirtualKey == 168)
                {
                    RefreshNews();
                }
            }

            Functions.ScrollByKey(viewer, e, null, this);
        }

        private async void CheckHeader(bool need_focus = false)
        {
            searcher.Visibility = Visibility.Collapsed;

            create_btn_hint.Visibility = Visibility.Visible;
            create_btn.Visibility = Visibility.Visible;
            header_cont.UpdateLayout();
            create_btn.UpdateLayout();

            while (header_cont.ActualWidth == 0)
            {
                await Task.Delay(50);

                header_cont.UpdateLayout();
                create_btn.UpdateLayout();
            }

            if (header_cont.ActualWidth + create_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
            {
                create_btn_hint.Visibility = Visibility.Collapsed;
            }

            create_btn.UpdateLayout();
            header_cont.Margin = new Windows.UI.Xaml.Thickness(80, 47, 120 + create_btn.ActualWidth, 0);

            if (list == "search")
            {
                searcher.Visibility = Visibility.Visible;

                create_btn.Visibility = Visibility.Collapsed;
                searcher.IsSnapped = null;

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
                    header_cont.UpdateLayout();
                    searcher.UpdateLayout();

                    if (header_cont.ActualWidth + searcher.ActualWidth + 220 > StaticObjects.Window.ContentWidth)
                    {
                        searcher.IsSnapped = new[] { header_cont };
                        header_cont.Margin = new Windows.UI.Xaml.Thickness(79, 47, 148, 0);
                    }
                }

                if (need_focus)
                {
                    await Task.Delay(1);
                    searcher.Box.Focus(Windows.UI.Xaml.FocusState.Pointer);
                    searcher.Box.SelectionStart = searcher.Box.Text.Length;
                }
            }
        }
        
        private async void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(15);

            if (!is_size_change_need)
            {
                is_size_change_need = true;
            }
            else
            {
                while (StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
                    await Task.Delay(100);
            }

            if (!is_actual_page)
            {
                return;
            }

            is_size_change_need = false;

            items.Height = StaticObjects.Window.Height - 122;
            var orientation = Functions.GetLayoutOrientation();

            if (last_orientation != orientation && progress_b.Visibility == Visibility.Visible)
            {
                var before = viewer.HorizontalOffset;

                items.ClearItems();

                foreach (var wall in walls)
                {
                    if (list != "search")
                    {
                        RunProload((List<JToken>)wall[0], (Dictionary<string, object[]>)wall[1], (string)wall[2], before);
                    }
                    else
                    {
                        News.NewsSearch.BoxOnTextChanged(this, false, before, wall);
                    }
                }
            }

            last_orientation = orientation;
                
            partion = Functions.GetPartion(15);

            if (partion > proload.Offset && proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                proload.Can = false;

                if (list != "search")
                {
                    RunProload();
                }
                else
                {
                    News.NewsSearch.BoxOnTextChanged(this, true);
                }
            }

            CheckHeader();
        }

        public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;

                if (e.Parameter != null)
                {
                    var parsed_search_box = "";
                    var parsed_list = (string)e.Parameter;

                    if (parsed_list.StartsWith("search"))
                    {
                        parsed_search_box = parsed_list.Remove(0, 6);
                        parsed_list = "search";
                    }

                    if (list != parsed_list)
                    {
                        list = parsed_list;
                        lists_header.Text = lists_info.Keys.ToList()[lists_info.Values.ToList().IndexOf(parsed_list)];
                        CheckHeader();

                        if (parsed_search_box != "")
                        {
                            searcher.Box.Text = parsed_search_box;
                            CheckHeader(true);
                        }
                    }
                }

                if (list == "lenta")
                {
                    CreateInfo();
                }
                else if (list != "search")
                {
                    CreateInfo();
                }
                else
                {
                    CreateInfo();
                    News.NewsSearch.BoxOnTextChanged(this, false);
                }
            }
            else if (e.NavigationMode != Windows.UI.Xaml.Navigation.NavigationMode.Back)
            {
                RunUpdater(true);
            }
            
            NavigationAnim();

            Training.Show(Localizations.Long_TrainingsTitleTap, new Windows.UI.Xaml.Thickness(Math.Round((Bar.Current.Visibility == Visibility.Visible ? 90 : 0) + 41 + header.GetRealSize().Width / 2), 96, 0, 0), "pageheader");
        }

        public void NavigationAnim()
        {
            Animations.FeatheredEnter(new List<Windows.UI.Xaml.FrameworkElement>() { counter, header, lists, create_btn, searcher, items, nullerr }, true);
        }

        private async void CreateInfo()
        {
            await Task.Delay(10);

            try
            {
                string[] filters = GetFilters();

                var _filters = filters[0];
                var _sources = filters[1];
                var extra_q = "";

                if (list == "recomendations" || list == "favorites")
                {
                    switch (list)
                    {
                        case "recomendations":
                            extra_q = $"var b=API.newsfeed.getRecommended({{max_photos:10,count:{partion},start_from:{next_from},photo_sizes:1}});";
                            break;
                        case "favorites":
                            extra_q = $"var b=API.fave.getPosts({{count:{partion},offset:{proload.Offset},extended:1,photo_sizes:1}});";
                            break;
                    }
                }
                else
                {
                    extra_q = $"var b=API.newsfeed.get({{filters:\"{_filters}\",max_photos:10,count:{partion},photo_sizes:1{(_sources != null ? $",source_ids:\"{_sources}\"" : "")}}});";
                }

                var response = await API.execute.run($"var a=API.newsfeed.getLists();{extra_q} return[a,b];");

                var response2 = JToken.Parse(response)["response"];
                var response3 = response2[1];
                var response_list = response2[0]["items"];
                var lg = response3["groups"];

                foreach (var li in response_list)
                {
                    lists_info[Functions.ToViewText((string)li["title"], Windows.UI.Xaml.TextWrapping.NoWrap)] = (string)li["id"];
                }

                var wall_params = response3["items"].ToList();

                var li_params = response3["profiles"].ToDictionary(u => (string)u["id"], u => new object[] {
                    Functions.GetName(u),
                    Functions.GetAva(u, "50"), (u["sex"] == null ? -1 : (int)u["sex"]),
                    Functions.GetAva(u, "100")
                });

                foreach (var l in lg)
                {
                    li_params.Add("-" + (string)l["id"], new object[] {
                        Functions.ToViewText((string)l["name"], Windows.UI.Xaml.TextWrapping.NoWrap),
                        Functions.GetAva(l, "50", false), 0, Functions.GetAva(l, "100", false)
                    });
                }

                if (list != "search")
                {
                    RunProload(wall_params, li_params, (string)response3["next_from"]);
                }
                RunUpdater();

                created = true;
            }
            catch
            {
                if (is_actual_page)
                {
                    await Task.Delay(500);
                    CreateInfo();
                }
            }
        }

        public async void RunUpdater(bool express = false)
        {
            if (!created)
            {
                return;
            }

            var session = updating_session;

            try
            {
                await Task.Delay(express ? 1000 : 30000);

                if (!express && session != updating_session)
                {
                    return;
                }

                if (express && is_updating)
                {
                    return;
                }

                if (!is_actual_page)
                {
                    return;
                }

                if (list == "search")
                {
                    if (!express)
                    {
                        RunUpdater();
                    }
                    
                    return;
                }

                is_updating = true;

                var _filters = "post,photo,photo_tag";
                string _sources = null;

                if (lists_info.Values.ToList().IndexOf(list) > 5)
                {
                    _sources = "list" + list;
                }
                else
                {
                    switch (list)
                    {
                        case "photos":
                            _filters = "photo,photo_tag";
                            break;
                        case "friends":
                            _sources = "friends";
                            break;
                        case "communities":
                            _sources = "groups";
                            break;
                    }
                }

                JToken response = null;

                var display_api_method = $"var b=0;var i=0;while(i>-1){{if(i<a.items.length){{if(a.items[i].date>{(items.ItemsCollection.Count > 0 ? (string)((NewsPost)items.ItemsCollection[0].Content).Tag : "0")}){{b=b+1;i=i+1;}}else{{i=-1;}}}}else{{i=-1;}}}}return[b];";

                if (list == "recomendations" || list == "favorites")
                {
                    switch (list)
                    {
                        case "recomendations":
                            response = JToken.Parse(await API.execute.run($"var a=API.newsfeed.getRecommended({{count:100}});{display_api_method}"));

                            break;
                        case "favorites":
                            response = JToken.Parse(await API.execute.run($"var a=API.fave.getPosts({{count:100}});{display_api_method}"));

                            break;
                    }
                }
                else
                {
                    response = JToken.Parse(await API.execute.run($"var a=API.newsfeed.get({{filters:\"{_filters}\",count:100,source_ids:\"{_sources}\"}});{display_api_method}"));
                }

                if (!express && session != updating_session)
                {
                    return;
                }

                if (is_updating)
                {
                    var response2 = (string)response["response"][0];

                    if (response2 == "0")
                    {
                        counter.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        var counter_st = false;

                        if (counter.Visibility == Visibility.Collapsed)
                        {
                            counter_st = true;
                            counter.Visibility = Visibility.Visible;
                            Animations.UpdateBadge(counter, 0, 3);
                        }
                        
                        response2 = "+" + response2;

                        if (counter_t.Text != response2)
                        {
                            counter_t.Text = response2;

                            if (!counter_st)
                            {
                                Animations.UpdateBadge(counter_t, 0, 3);
                            }
                        }
                    }

                    is_updating = false;
                }

                if (is_actual_page && !express && session == updating_session)
                {
                    RunUpdater();
                }
            }
            catch
            {
                if (is_actual_page && !express && session == updating_session)
                {
                    RunUpdater();
                }
            }
        }

        public new void Reset()
        {
            if (list == "lenta")
            {
                if (counter.Visibility == Visibility.Visible)
                {
                    RefreshNews();
                }
                else
                {
                    viewer.UpdateLayout();
                    viewer.ChangeView(0, null, null);
                }
            }
            else
            {
                searcher.Box.Text = "";
                search_session++;

                list = "lenta";
                lists_header.Text = Localizations.Feed;

                RefreshNews();
                CheckHeader();
            }
        }

        private async void RunProload(List<JToken> news = null, Dictionary<string, object[]> info = null, string next = null, double need_add = -1)
        {
            var session = list_session;
            var list = this.list;
            var err = false;
            
            try
            {
                if (news == null)
                {
                    var filters = GetFilters();
                    var _filters = filters[0];
                    var _sources = filters[1];

                    JToken response = null;

                    if (list == "recomendations" || list == "favorites")
                    {
                        switch (list)
                        {
                            case "recomendations":
                                response = JToken.Parse(await API.newsfeed.getRecommended(max_photos: "10", count: partion.ToString(), start_from: next_from, photo_sizes: "1"))["response"];

                                break;
                            case "favorites":
                                response = JToken.Parse(await API.fave.getPosts(partion.ToString(), proload.Offset.ToString(), "1", "1"))["response"];

                                break;
                        }
                    }
                    else
                    {
                        response = JToken.Parse(await API.newsfeed.get(filters: _filters, max_photos: "10", count: partion.ToString(), start_from: next_from, photo_sizes: "1", source_ids: _sources))["response"];
                    }

                    if (this.list != list)
                    {
                        return;
                    }

                    news = response["items"].ToList();

                    var lg = response["groups"];

                    info = response["profiles"].ToDictionary(u => (string)u["id"], u => new object[] {
                        Functions.GetName(u),
                        Functions.GetAva(u, "50"),
                        (u["sex"] == null ? -1 : (int)u["sex"]),
                        Functions.GetAva(u, "100")
                    });

                    foreach (var l in lg)
                    {
                        info.Add("-" + (string)l["id"], new object[] {
                            Functions.ToViewText((string)l["name"], Windows.UI.Xaml.TextWrapping.NoWrap),
                            Functions.GetAva(l, "50", false), 0, Functions.GetAva(l, "100", false)
                        });
                    }

                    next = (string)response["next_from"];
                }

                if (session != list_session)
                {
                    return;
                }

                var items_ic = items.ItemsCollection.Count;

                if (need_add == -1)
                {
                    walls.Add(new object[] { news, info, next });
                }

                var after = news.Select(n => NewsPost.Get(n, info, this, hoverPressed, proload, items, progress_b, nullerr, "news", false, null, null)).ToList();

                items.AddItems(after);
                NewsCompress.CheckBottomLine(items, hoverPressed);
                progress_b.Visibility = Visibility.Collapsed;
                CheckNuller(items, progress_b, nullerr, null, null);

                next_from = next;

                if (need_add == -1)
                {
                    proload.Offset += partion;
                }

                proload.Can = (after.Count > 0 && next != "");

                if (need_add != -1)
                {
                    viewer.UpdateLayout();
                    viewer.ChangeView(need_add, null, null, true);
                }
                else
                {
                    Animations.ItemsViewAdding(items, (items_ic == 0 ? -1 : items_ic));
                }
            }
            catch
            {
                err = true;
            }

            if (err && is_actual_page && this.list == list && session == list_session)
            {
                await Task.Delay(500);

                RunProload(news, info, next, need_add);
            }
        }

        public static void CheckNuller(ItemsView items, ProgressBar progress_b, TextBlock nullerr, PageSearchBox searcher, string list)
        {
            if (items.ItemsCollection.Count == 0 && progress_b.Visibility == Visibility.Collapsed)
            {
                if (searcher == null || searcher.Box.Text != "")
                {
                    if (nullerr.Visibility != Visibility.Visible)
                    {
                        nullerr.Text = list == "search" ? Localizations.NoResults : Localizations.NoNews;
                        nullerr.Visibility = Visibility.Visible;
                        Animations.FeatheredEnter(new List<Windows.UI.Xaml.FrameworkElement>() { nullerr }, false);
                    }

                    return;
                }
            }

            nullerr.Visibility = Visibility.Collapsed;
        }

        private static void Create_btn_OnTapped(object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            new PublishingPage().Show(API.UserId);
        }
       
        private void Viewer_OnViewChanged(object sender, Windows.UI.Xaml.Controls.ScrollViewerViewChangingEventArgs e)
        {
            if (loaded && proload.Can && last_orientation == Functions.GetLayoutOrientation())
            {
                progress_b.Visibility = Visibility.Visible;
                proload.Can = false;

                if (list != "search")
                {
                    RunProload();
                }
                else
                {
                    News.NewsSearch.BoxOnTextChanged(this, true);
                }
            }
        }

        private void Header_OnTapped(object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            if (counter.Visibility == Visibility.Visible)
            {
                RefreshNews();
            }
            else
            {
                viewer.UpdateLayout();
                viewer.ChangeView(0, null, null);
            }
        }

        private async void Lists_header_OnTapped_OnTapped(object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            if (created)
            {
                var request = await SelectionMenu.ShowAsync(lists, lists_info.Keys.ToDictionary(i => i, i => lists_info[i]));

                if (request != null && list != request[1])
                {
                    list = request[1];

                    searcher.Box.Text = "";
                    search_session++;

                    lists_header.Text = request[0];

                    RefreshNews(list != "search");
                    CheckHeader(true);
                }
            }
        }

        private string[] GetFilters()
        {
            var _filters = "post,photo,photo_tag";
            string _sources = null;

            if (lists_info.Values.ToList().IndexOf(list) > 5)
            {
                _sources = "list" + list;
            }
            else
            {
                switch (list)
                {
                    case "photos":
                        _filters = "photo,photo_tag";
                        break;
                    case "friends":
                        _sources = "friends";
                        break;
                    case "communities":
                        _sources = "groups";
                        break;
                }
            }

            return new[] { _filters, _sources };
        }

        private void RefreshNews(bool load = true)
        {
            if (is_updating)
            {
                is_updating = false;
            }

            items.ClearItems();

            proload.Can = true;
            proload.Offset = 0;
            next_from = null;

            walls.Clear();

            if (load)
            {
                progress_b.Visibility = Visibility.Visible;
            }

            counter.Visibility = Visibility.Collapsed;
            nullerr.Visibility = Visibility.Collapsed;

            if (load)
            {
                CheckNuller(items, progress_b, nullerr, searcher, list);
                RunProload();
            }
        }

        private void Header_OnHover(Windows.UI.Xaml.FrameworkElement e)
        {
            counter.Opacity = header.Opacity = 0.8;
        }

        private void Header_OnNormal(Windows.UI.Xaml.FrameworkElement e)
        {
            counter.Opacity = header.Opacity = 1;
        }

        private void Header_OnPressed(Windows.UI.Xaml.FrameworkElement e)
        {
            counter.Opacity = header.Opacity = 0.4;
        }

        private void Lists_OnHover(Windows.UI.Xaml.FrameworkElement e)
        {
            lists.Opacity = 0.8;
        }

        private void Lists_OnNormal(Windows.UI.Xaml.FrameworkElement e)
        {
            lists.Opacity = 1;
        }

        private void Lists_OnPressed(Windows.UI.Xaml.FrameworkElement e)
        {
            lists.Opacity = 0.4;
        }

        private void Searcher_OnTextChanged(object o, Windows.UI.Xaml.Controls.TextChangedEventArgs y)
        {
            News.NewsSearch.BoxOnTextChanged(this);
        }

        private void Create_btn_OnHover(Windows.UI.Xaml.FrameworkElement e)
        {
            create_btn.Opacity = 0.8;
        }

        private void Create_btn_OnNormal(Windows.UI.Xaml.FrameworkElement e)
        {
            create_btn.Opacity = 1;
        }

        private void Create_btn_OnPressed(Windows.UI.Xaml.FrameworkElement e)
        {
            create_btn.Opacity = 0.4;
        }
    }
}
