/*
 * Builds the audio page's element tree in code and handles its first load and its search.
 * InitializeComponent creates the header row, the main and search scroll viewers, the filter
 * buttons, the search box, the progress bar and the bottom bar, and wires their handlers.
 * OnNavigatedTo reads the navigation parameter once and starts the first load through CreateInfo.
 * LoadData runs the search. It shares search_session with its own retries and with later queries,
 * so a reply that comes back after a newer query is dropped, and it keeps its paging offset in
 * proload_search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Videos;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.Audios
{
    public sealed partial class AudiosPage
    {
        /// <summary>
        /// Set on the first OnNavigatedTo, so the parameter is read and CreateInfo runs only once
        /// per page instance. Later visits only replay the entry animation and refresh the header
        /// button and the current track.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Builds the audio page. The header row holds the title, the owner name and the add button;
        /// the search box, the search filter and the popular-list filter sit at the right. The main
        /// viewer shows the list column (built-in lists, the create-album tile, the albums, "show
        /// all") and the track grid; the search viewer holds the results. The bottom bar carries the
        /// album and track commands, which AppBar_OnOpened lays out.
        /// </summary>
        private void InitializeComponent()
        {
            ImageButton plus_icon, filter_image, filter_image2;
            img_current_play = ImagesCache.Get("Audios/play");
            img_current_pause = ImagesCache.Get("Audios/pause");
            var root = new Grid { Background = Brushes.VK_237_242_247 };

            // The create-album tile is the only list entry before loading: CreateInfo puts the
            // built-in lists in front of it and the albums after it. Its Tag stays null, so list
            // selection leaves it alone.
            pluser_btn = new Grid
            {
                Width = 272,
                Height = 48,
                Margin = new Thickness(2, 2, 0, 0),
                Background = Brushes.VK_White,
                IsTapEnabled = true,
                Children =
                {
                    (plus_icon = new ImageButton { HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(12, 0, 0, 0) }),
                    new TextBlock
                    {
                        Text = Localizations.CreateAlbum,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = Brushes.VK_71_116_168,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(56, 0, 20, 0)
                    }
                }
            };

            root.Children.Add(viewer = new ScrollViewer
            {
                Margin = new Thickness(0, 108, 0, 0),
                Style = (Style)Application.Current.Resources["ViewerHorizontal"],
                Content = (viewer_content = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(80, 0, 48, 36),
                    Height = StaticObjects.Window.Height - 226,
                    Visibility = Visibility.Collapsed,
                    Children =
                    {
                        (column1 = new Grid
                        {
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto }
                            },
                            Children =
                            {
                                (lists = new StackPanel { HorizontalAlignment = HorizontalAlignment.Left, Children = { pluser_btn } }),
                                (lists_morer = new Grid
                                {
                                    Width = 272,
                                    Height = 48,
                                    Margin = new Thickness(2, 2, 0, 0),
                                    Background = Brushes.VK_White,
                                    IsTapEnabled = true,
                                    Visibility = Visibility.Collapsed,
                                    Children =
                                    {
                                        new TextBlock
                                        {
                                            Text = Localizations.ShowAllAlbums,
                                            FontSize = 14.667,
                                            CharacterSpacing = 20,
                                            FontWeight = FontWeights.SemiBold,
                                            Foreground = Brushes.VK_71_116_168,
                                            Margin = new Thickness(20, 15, 20, 0)
                                        }
                                    }
                                })
                            }
                        }),
                        // CreateInfo moves this to the left edge when the list column is hidden.
                        (list_cont = new Grid
                        {
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(284, 2, 0, 0),
                            Children =
                            {
                                (list = new ItemsView()),
                                (nuller = new TextBlock
                                {
                                    Text = Localizations.NoAudios,
                                    Margin = new Thickness(0, 19, 0, 0),
                                    FontSize = 21.333,
                                    CharacterSpacing = 10,
                                    FontWeight = FontWeights.Light,
                                    Foreground = Brushes.VK_139_143_148,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Visibility = Visibility.Collapsed
                                })
                            }
                        })
                    }
                })
            });
            Grid.SetRow(lists_morer, 1);

            root.Children.Add(viewer_search = new ScrollViewer
            {
                Margin = new Thickness(0, 108, 0, 0),
                Style = (Style)Application.Current.Resources["ViewerHorizontal"],
                Visibility = Visibility.Collapsed,
                Content = (viewer_search_content = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(80, 2, 58, 36),
                    Height = StaticObjects.Window.Height - 226,
                    Children =
                    {
                        (list_search = new ItemsView()),
                        (nuller_search = new TextBlock
                        {
                            Text = Localizations.NoResults,
                            Margin = new Thickness(0, 19, 0, 0),
                            FontSize = 21.333,
                            CharacterSpacing = 10,
                            FontWeight = FontWeights.Light,
                            Foreground = Brushes.VK_139_143_148,
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Visibility = Visibility.Collapsed
                        })
                    }
                })
            });

            root.Children.Add(header_cont = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(80, 47, 60, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    (header = new TextBlock
                    {
                        Text = Localizations.Audios,
                        FontSize = 36.667,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_58_72_89,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left
                    }),
                    (proheader = new TextBlock
                    {
                        IsColorFontEnabled = false,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_139_143_148,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(20, 14, 0, 0)
                    }),
                    (header_dop = new ImageButton
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(20, 6, 0, 0)
                    })
                }
            });
            Grid.SetColumn(proheader, 1);
            Grid.SetColumn(header_dop, 2);

            root.Children.Add(filter_btn = GetFilterButton(filter_btn_hint = GetFilterHint(), filter_image = new ImageButton { HorizontalAlignment = HorizontalAlignment.Right }));
            root.Children.Add(filter_btn2 = GetFilterButton(filter_btn_hint2 = GetFilterHint(), filter_image2 = new ImageButton { HorizontalAlignment = HorizontalAlignment.Right }));

            root.Children.Add(searcher = new PageSearchBox
            {
                Hint = Localizations.Search,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(80, 51, 60, 0)
            });

            root.Children.Add(progress_b = new ProgressBar
            {
                MinHeight = 5,
                Margin = new Thickness(0, 2, 0, 0),
                IsIndeterminate = true,
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"]
            });

            foreach (var add in new[] { plus_icon, header_dop })
                add.Update(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"),
                    ImagesCache.Get("Buttons/Add/Standard/pressed"), true);
            foreach (var filter in new[] { filter_image, filter_image2 })
                filter.Update(ImagesCache.Get("Buttons/Filter/Light/base"), ImagesCache.Get("Buttons/Filter/Light/hover"),
                    ImagesCache.Get("Buttons/Filter/Light/pressed"), true);

            CursorEffect.Set(header);
            CursorEffect.Set(header_dop);
            CursorEffect.Set(pluser_btn);
            CursorEffect.Set(lists_morer);
            CursorEffect.Set(filter_btn);
            CursorEffect.Set(filter_btn2);
            header.Tapped += Header_OnTapped;
            hoverPressed.Set(header, header_CacheStart, header_CacheEnd, header_CacheFill);
            header_dop.Tapped += Header_dop_OnTapped;
            pluser_btn.Tapped += (o, e) => AudiosOperations.NewAlbum(this);
            lists_morer.Tapped += Lists_morer_OnTapped;
            filter_btn.Tapped += Filter_btn___OnTapped;
            filter_btn2.Tapped += Filter_btn2___OnTapped;
            searcher.Box.TextChanged += searcher___OnTextChanged;
            Functions.CreateProloading(viewer, Viewer_OnViewChanged);
            Functions.CreateProloading(viewer_search, Viewer_search_OnViewChanged);

            // AppBar_OnOpened hides every button and then sets the columns of the ones it shows;
            // the album commands keep the first two columns.
            var bar_content = new Grid();
            bar_content.Children.Add(btn_aedit = new BarButton { Tag = Localizations.RenameAlbum, Column = 0, Content = "\uE13E" });
            bar_content.Children.Add(btn_adelete = new BarButton { Tag = Localizations.DeleteAlbum, Column = 1, Content = "\uE107" });
            bar_content.Children.Add(btn_edit = new BarButton { Tag = Localizations.Edit, Content = "\uE104" });
            bar_content.Children.Add(btn_delete = new BarButton { Tag = Localizations.Delete, Content = "\uE107" });
            bar_content.Children.Add(btn_move = new BarButton { Tag = Localizations.AddToAlbum, Content = "\uE19C" });
            bar_content.Children.Add(btn_deleteF = new BarButton { Tag = Localizations.RemoveFromAlbum, Content = "\uE108" });
            bar_content.Children.Add(btn_clear = new BarButton { Tag = Localizations.ClearSelection, Content = "\uE26A" });
            btn_aedit.Click += btn_aedit___OnClick;
            btn_adelete.Click += btn_adelete___OnClick;
            btn_edit.Click += btn_edit___OnClick;
            btn_delete.Click += btn_delete___OnClick;
            btn_move.Click += btn_move___OnClick;
            btn_deleteF.Click += btn_deleteF___OnClick;
            btn_clear.Click += Btn_clear_OnClick;
            BottomAppBar = new AdvancedBar { ContentBackground = Brushes.VK_231_234_237, ParentPage = this, Content = bar_content };
            BottomAppBar.Opened += AppBar_OnOpened;

            Content = root;

            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }

        /// <summary>
        /// Both filter buttons are made here with the same top-right margin and start collapsed.
        /// OnNavigatedTo shows filter_btn2 only for the "_popular" list.
        /// </summary>
        private static Grid GetFilterButton(TextBlock hint, ImageButton image) => new Grid
        {
            VerticalAlignment = VerticalAlignment.Top,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new Thickness(80, 53, 392, 0),
            IsTapEnabled = true,
            Background = Brushes.VK_Transparent,
            Visibility = Visibility.Collapsed,
            Children = { hint, image }
        };

        /// <summary>
        /// The right margin of 39 keeps the hint text clear of the filter image, which is aligned
        /// right in the same grid.
        /// </summary>
        private static TextBlock GetFilterHint() => new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Top,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new Thickness(0, 8, 39, 0),
            Foreground = Brushes.VK_58_72_89,
            CharacterSpacing = 20,
            FontSize = 12,
            FontWeight = FontWeights.SemiLight,
            Text = Localizations.Parameters
        };

        /// <summary>
        /// The parameter is null for the signed-in user's audios, or {owner id, name} for another
        /// owner, optionally followed by the list to open ("_popular", "_recomendations" or an
        /// album id) and the popular genre. Loading happens only on the first visit.
        /// </summary>
        public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            Animations.FeatheredEnter(new List<FrameworkElement> { header_cont, searcher, viewer_content }, true);
            if (!loaded)
            {
                loaded = true;
                var parameters = e.Parameter as string[];
                if (parameters != null)
                {
                    uid = parameters[0];
                    proheader.Text = parameters[1];
                    // A null third entry keeps album_id as it was. For example, {"123", "Name",
                    // null, "5"} sets only uid, the owner name and popular_genre "5".
                    if (parameters.Length > 2 && parameters[2] != null)
                        album_id = parameters[2];
                    if (parameters.Length > 3)
                        popular_genre = parameters[3];
                }
                // The add button shows only when cache is false, the owner is the signed-in user
                // and the list is "_all".
                header_dop.Visibility = !cache && uid == API.UserId && album_id == "_all" ? Visibility.Visible : Visibility.Collapsed;
                filter_btn2.Visibility = album_id == "_popular" ? Visibility.Visible : Visibility.Collapsed;
                progress_b.Visibility = Visibility.Visible;
                CreateInfo();
            }
            CheckHeaderButton();
            CheckCurrentTrack();
        }

        /// <summary>
        /// Runs the audio search. A query (even an empty one) starts a new search session and an
        /// empty query leaves search mode; a null query loads the next page of the current search.
        /// The first page lists the tracks is_own picks first, then the "global search" header,
        /// then the rest; offset null continues from the search's own paging offset.
        /// </summary>
        public async Task LoadData(string count, string offset, string auto_complete, string q, Func<JToken, ItemsViewItem> create, Func<JToken, bool> is_own)
        {
            if (q != null)
            {
                // A new session makes requests that are still running drop their replies. Paging
                // and the results are reset before the query is checked for being empty.
                search_session++;
                proload_search.Offset = 0;
                proload_search.Can = false;
                list_search.ClearItems();
                nuller_search.Visibility = Visibility.Collapsed;
                if (q == "")
                {
                    header.Text = Localizations.Audios;
                    viewer_search.Visibility = Visibility.Collapsed;
                    viewer.Visibility = Visibility.Visible;
                    // When search mode is left, the progress bar stays only if the main content is
                    // still collapsed, as it starts, meaning the first load has not shown anything
                    // yet.
                    progress_b.Visibility = viewer_content.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    CheckHeaderButton();
                    return;
                }
                // The header text doubles as the mode flag, so the viewers swap only on the first
                // query after leaving search mode.
                if (header.Text != Localizations.Search)
                {
                    header.Text = Localizations.Search;
                    viewer.Visibility = Visibility.Collapsed;
                    viewer_search.Visibility = Visibility.Visible;
                    CheckHeaderButton();
                }
            }
            else if ((q = searcher.Box.Text) == "") return;

            // A search replaced while its request runs drops its result.
            var session = search_session;
            // A null offset continues from proload_search.Offset, which a new query has just reset
            // to 0.
            var from = offset != null ? int.Parse(offset) : proload_search.Offset;
            progress_b.Visibility = Visibility.Visible;
            var failed = false;
            try
            {
                var response = JToken.Parse(await API.execute.run("return API.audio.search({q:\"" + q.PrepareForExecute() +
                    "\",auto_complete:" + auto_complete + ",lyrics:" + search_settings[0] + ",performer_only:" + search_settings[1] +
                    ",sort:" + search_settings[2] + ",search_own:" + (uid == API.UserId ? 1 : 0) + ",count:" + count + ",offset:" + from + "});"))["response"];
                // The return happens inside the try, so failed stays false and a superseded search
                // is never retried.
                if (session != search_session) return;
                var before = list_search.ItemsCollection.Count;
                // Only the first page goes through GetVideosFromGroup, which orders the items by
                // is_own. Later pages are mapped with create alone.
                list_search.AddItems(from == 0
                    ? VideosHelper.GetVideosFromGroup(response["items"], is_own, create, 310)
                    : response["items"].Select(create).ToList());
                // For example, with count "50", from 0 and a reply count of 120, Offset becomes 50
                // and Can is true. With from 100, Offset becomes 150 and Can is false.
                proload_search.Offset = from + int.Parse(count);
                proload_search.Can = (int)response["count"] > proload_search.Offset;
                progress_b.Visibility = Visibility.Collapsed;
                nuller_search.Visibility = list_search.ItemsCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                VideosCompress.CheckHeights(list_search, "list_search", viewer.Margin.Top, viewer_content.Margin.Bottom + 82, false, 73, 75);
                Animations.ItemsViewAdding(list_search, before == 0 ? -1 : before, -1);
            }
            catch
            {
                failed = true;
            }
            // A failed page is asked for again every 500 ms while the same search is shown.
            if (failed && is_actual_page && session == search_session)
            {
                await Task.Delay(500);
                // The retry passes q as null, so it reads the query from the search box again. It
                // also passes the same offset argument; when that is null, the retry takes
                // proload_search.Offset, which the failure left unchanged.
                if (session == search_session) await LoadData(count, offset, auto_complete, null, create, is_own);
            }
        }
    }
}
