using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace GALDELIX.Interface.Photos
{
    public sealed partial class PhotosPage
    {
        /// <summary>
        /// Builds the album page: the header row (title, owner name, "create album" button), the
        /// progress bar, and the horizontal viewer holding the album list and its empty text; the
        /// bottom bar carries edit, delete and clear for a selected album.
        /// </summary>
        private void InitializeComponent()
        {
            ImageButton add_btn;
            var root = new Grid
            {
                Background = Brushes.VK_237_242_247,
                Children =
                {
                    // Column 0 is a star column so the create button sits at the right edge;
                    // OnNavigatedTo makes it Auto for another owner's albums.
                    (grid = new Grid
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(79, 47, 0, 0),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        Children =
                        {
                            (headers = new TextBlock
                            {
                                Text = Localizations.Photos,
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
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Margin = new Thickness(20, 14, 0, 0)
                            }),
                            (filter_btn = new Grid
                            {
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Right,
                                Margin = new Thickness(0, 6, 60, 0),
                                IsTapEnabled = true,
                                Background = Brushes.VK_Transparent,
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
                                        Text = Localizations.CreateAlbum
                                    }),
                                    (add_btn = new ImageButton { HorizontalAlignment = HorizontalAlignment.Right })
                                }
                            })
                        }
                    }),
                    (progress_b = new ProgressBar
                    {
                        MinHeight = 5,
                        Margin = new Thickness(0, 2, 0, 0),
                        IsIndeterminate = true,
                        VerticalAlignment = VerticalAlignment.Top,
                        Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"]
                    }),
                    (viewer = new ScrollViewer
                    {
                        Margin = new Thickness(0, 110, 0, 0),
                        Style = (Style)Application.Current.Resources["ViewerHorizontal"],
                        Content = new Grid
                        {
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(80, 0, 60, 0),
                            Children =
                            {
                                // Hidden until CreateInfo has filled it; OnNavigatedTo loads only
                                // while it is still hidden.
                                (list = new ItemsView
                                {
                                    Visibility = Visibility.Collapsed,
                                    Height = StaticObjects.Window.Height - 110
                                }),
                                (nuller = new TextBlock
                                {
                                    Text = Localizations.NoAlbums,
                                    Margin = new Thickness(0, 20, 0, 0),
                                    FontSize = 21.333,
                                    CharacterSpacing = 10,
                                    FontWeight = FontWeights.Light,
                                    Foreground = Brushes.VK_139_143_148,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Visibility = Visibility.Collapsed
                                })
                            }
                        }
                    })
                }
            };

            Grid.SetColumn(headers, 0);
            Grid.SetColumn(proheader, 1);
            Grid.SetColumn(filter_btn, 1);
            add_btn.Update(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"),
                ImagesCache.Get("Buttons/Add/Standard/pressed"), true);

            CursorEffect.Set(headers);
            CursorEffect.Set(filter_btn);
            headers.Tapped += Header_OnTapped;
            hoverPressed.Set(headers, Headers_OnHover, Headers_OnNormal, Headers_OnPressed);
            filter_btn.Tapped += Header_dop_OnTapped;
            Functions.CreateProloading(viewer, Viewer_OnViewChanged);

            var bar_content = new Grid();
            bar_content.Children.Add(btn_edit = new BarButton { Tag = Localizations.Edit, Column = 0, Content = "\uE104" });
            bar_content.Children.Add(btn_delete = new BarButton { Tag = Localizations.Delete, Column = 1, Content = "\uE107" });
            bar_content.Children.Add(btn_clear = new BarButton { Tag = Localizations.ClearSelection, Column = 2, Content = "\uE26A" });
            btn_edit.Click += Edit_OnClick;
            btn_delete.Click += Delete_OnClick;
            btn_clear.Click += Btn_clear_OnClick;
            BottomAppBar = new AdvancedBar { ContentBackground = Brushes.VK_231_234_237, ParentPage = this, Content = bar_content };
            BottomAppBar.Opened += AppBar_OnOpened;

            Content = root;

            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }
    }
}
