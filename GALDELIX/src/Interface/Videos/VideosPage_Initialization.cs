using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.Videos
{
    public sealed partial class VideosPage
    {
        /// <summary>
        /// Builds the videos page. The header row holds the title, the owner name, the add button
        /// and the number of search results; the search box and the search filter button sit at
        /// the right. The main viewer shows the album column (count header, album tiles, "show all
        /// albums"), the expanded album grid and the video grid; the search viewer holds the
        /// results. The bottom bar carries edit, delete, move and clear for the selected videos.
        /// </summary>
        private void InitializeComponent()
        {
            ImageButton filter_image;
            var root = new Grid { Background = Brushes.VK_237_242_247 };

            root.Children.Add(viewer = new ScrollViewer
            {
                Margin = new Thickness(0, 110, 0, 0),
                Style = (Style)Application.Current.Resources["ViewerHorizontal"],
                Content = (viewer_content = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(80, 0, 60, 34),
                    Height = StaticObjects.Window.Height - 144,
                    Visibility = Visibility.Collapsed,
                    Children =
                    {
                        // The compact album column: CheckListsSpoiler hides the tiles that do not
                        // fit and shows "show all albums" under the rest.
                        (lists_cc = new Grid
                        {
                            Width = 274,
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto }
                            },
                            Children =
                            {
                                (lists_count_cont = new Grid
                                {
                                    Width = 272,
                                    Height = 48,
                                    Margin = new Thickness(0, 0, 2, 2),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    Background = Brushes.VK_White,
                                    Children =
                                    {
                                        (lists_count = new TextBlock
                                        {
                                            FontSize = 21.333,
                                            CharacterSpacing = 10,
                                            FontWeight = FontWeights.Light,
                                            Foreground = Brushes.VK_139_143_148,
                                            Margin = new Thickness(20, 12, 20, 0)
                                        })
                                    }
                                }),
                                (lists = new StackPanel { HorizontalAlignment = HorizontalAlignment.Left }),
                                (lists_morer = new Grid
                                {
                                    Width = 272,
                                    Height = 48,
                                    Margin = new Thickness(0, 2, 2, 0),
                                    HorizontalAlignment = HorizontalAlignment.Left,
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
                        // The expanded album grid replaces the column after "show all albums".
                        (lists_view = new ItemsView { Visibility = Visibility.Collapsed }),
                        // UpdateAlbumsOnAllPages sets this margin to 282 while albums are shown
                        // and to 0 when there are none.
                        (items_cont = new Grid
                        {
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(282, 0, 0, 0),
                            Children =
                            {
                                (items = new ItemsView()),
                                (nuller = new TextBlock
                                {
                                    Text = Localizations.NoVideos,
                                    Margin = new Thickness(20, 21, 20, 0),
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
            Grid.SetRow(lists, 1);
            Grid.SetRow(lists_morer, 2);

            root.Children.Add(viewer_search = new ScrollViewer
            {
                Margin = new Thickness(0, 110, 0, 0),
                Style = (Style)Application.Current.Resources["ViewerHorizontal"],
                Visibility = Visibility.Collapsed,
                Content = (viewer_search_content = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(80, 0, 60, 34),
                    Height = StaticObjects.Window.Height - 144,
                    Children =
                    {
                        (list_search = new ItemsView()),
                        (nuller_search = new TextBlock
                        {
                            Text = Localizations.NoResults,
                            Margin = new Thickness(0, 21, 0, 0),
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
                Margin = new Thickness(79, 47, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    (header = new TextBlock
                    {
                        Text = Localizations.Videos,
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
                    }),
                    (txt_results = new TextBlock
                    {
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_139_143_148,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(20, 14, 0, 0)
                    })
                }
            });
            Grid.SetColumn(proheader, 1);
            Grid.SetColumn(header_dop, 2);
            Grid.SetColumn(txt_results, 3);

            root.Children.Add(filter_btn = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(80, 53, 392, 0),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent,
                Visibility = Visibility.Collapsed,
                Children =
                {
                    (filter_btn_hint = new TextBlock
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(0, 8, 39, 0),
                        Foreground = Brushes.VK_58_72_89,
                        CharacterSpacing = 20,
                        FontSize = 12,
                        FontWeight = FontWeights.SemiLight,
                        Text = Localizations.Parameters
                    }),
                    (filter_image = new ImageButton { HorizontalAlignment = HorizontalAlignment.Right })
                }
            });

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

            header_dop.Update(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"),
                ImagesCache.Get("Buttons/Add/Standard/pressed"), true);
            filter_image.Update(ImagesCache.Get("Buttons/Filter/Light/base"), ImagesCache.Get("Buttons/Filter/Light/hover"),
                ImagesCache.Get("Buttons/Filter/Light/pressed"), true);

            CursorEffect.Set(header);
            CursorEffect.Set(header_dop);
            CursorEffect.Set(filter_btn);
            CursorEffect.Set(lists_morer);
            header.Tapped += Header_OnTapped;
            hoverPressed.Set(header, Header_OnHover, Header_OnNormal, Header_OnPressed);
            header_dop.Tapped += Plus_OnTapped;
            filter_btn.Tapped += Filter_btn_OnTapped;
            lists_morer.Tapped += Lists_morer_OnTapped;
            searcher.Box.TextChanged += Searcher_OnTextChanged;
            Functions.CreateProloading(viewer, Viewer_OnViewChanged);
            Functions.CreateProloading(viewer_search, Viewer_search_OnViewChanged);

            var bar_content = new Grid();
            bar_content.Children.Add(btn_edit = new BarButton { Tag = Localizations.Edit, Column = 0, Content = "\uE104" });
            bar_content.Children.Add(btn_delete = new BarButton { Tag = Localizations.Delete, Column = 1, Content = "\uE107" });
            bar_content.Children.Add(btn_move = new BarButton { Tag = Localizations.AddToAlbum, Column = 2, Content = "\uE19C" });
            bar_content.Children.Add(btn_clear = new BarButton { Tag = Localizations.ClearSelection, Column = 3, Content = "\uE26A" });
            btn_edit.Click += Btn_rename_OnClick;
            btn_delete.Click += Btn_delete_OnClick;
            btn_move.Click += Btn_move_OnClick;
            btn_clear.Click += btn_clear_Click;
            BottomAppBar = new AdvancedBar { ContentBackground = Brushes.VK_231_234_237, ParentPage = this, Content = bar_content };
            BottomAppBar.Opened += AppBar_OnOpened;

            Content = root;

            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }
    }
}
