/*
 * Builds the photo album page in code: a header with an add-photos button, a progress bar, and a
 * horizontal scroller whose white backing holds the photo tiles and the empty-album text. Every
 * tap and click handler hands the page itself to PhotosAlbumOperations. The controls are stored in
 * fields so the page's other members can reach them. InitializeComponent assigns these fields, so
 * it has to run before any of them are used.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Photos
{
	public sealed partial class PhotosAlbumPage
	{
		/// <summary>
		/// Starts collapsed, and its height follows the window height minus 148.
		/// </summary>
		private Grid viewer_content;
		private Grid filter_btn;
		private Grid list_bck;
		/// <summary>
		/// Is indeterminate from the start.
		/// </summary>
		private ProgressBar progress_b;
		/// <summary>
		/// Shares the white backing with lists and starts collapsed.
		/// </summary>
		private TextBlock nuller;
		private TextBlock headers;
		private TextBlock filter_btn_hint;
		private ScrollViewer viewer;

		/// <summary>
		/// Is passed to each tile built by CreatePhotoItem.
		/// </summary>
		public ItemsView lists;

		public BarButton btn_edit;
		public BarButton btn_delete;
		public BarButton btn_cover;
		public BarButton btn_clear;
		public BarButton btn_move;

		/// <summary>
		/// Builds the album page: the header with the add-photos button, the progress bar and the
		/// horizontal viewer whose white backing holds the photo tiles and the empty text; the
		/// bottom bar carries edit, delete, cover, move and clear for the selected photos.
		/// </summary>
		private void InitializeComponent()
		{
			ImageButton add_btn;
			var root = new Grid
			{
				Background = Brushes.VK_237_242_247,
				Children =
				{
					new Grid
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
								FontSize = 36.667,
								CharacterSpacing = 10,
								FontWeight = Windows.UI.Text.FontWeights.Light,
								Foreground = Brushes.VK_58_72_89,
								TextTrimming = TextTrimming.CharacterEllipsis,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left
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
										FontWeight = Windows.UI.Text.FontWeights.SemiLight,
										Text = Localizations.AddPhotos
									}),
									(add_btn = new ImageButton { HorizontalAlignment = HorizontalAlignment.Right })
								}
							})
						}
					},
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
						Content = (viewer_content = new Grid
						{
							VerticalAlignment = VerticalAlignment.Top,
							HorizontalAlignment = HorizontalAlignment.Left,
							Margin = new Thickness(80, 0, 60, 38),
							Height = StaticObjects.Window.Height - 148,
							Visibility = Visibility.Collapsed,
							Children =
							{
								(list_bck = new Grid
								{
									Background = Brushes.VK_White,
									MinWidth = StaticObjects.Window.ContentWidth - 140,
									Children =
									{
										// The tiles carry their own 20 px left and top gap, so the
										// right and bottom padding keep the white frame even.
										(lists = new ItemsView { Padding = new Thickness(0, 0, 20, 20) }),
										(nuller = new TextBlock
										{
											Text = Localizations.NoPhotos,
											Margin = new Thickness(20, 20, 0, 0),
											FontSize = 21.333,
											CharacterSpacing = 10,
											FontWeight = Windows.UI.Text.FontWeights.Light,
											Foreground = Brushes.VK_139_143_148,
											VerticalAlignment = VerticalAlignment.Top,
											HorizontalAlignment = HorizontalAlignment.Left,
											Visibility = Visibility.Collapsed
										})
									}
								})
							}
						})
					})
				}
			};

			Grid.SetColumn(headers, 0);
			Grid.SetColumn(filter_btn, 1);
			add_btn.Update(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"),
				ImagesCache.Get("Buttons/Add/Standard/pressed"), true);
			CursorEffect.Set(headers);
			CursorEffect.Set(filter_btn);
			headers.Tapped += Header_OnTapped;
			hoverPressed.Set(headers, Header_OnHover, Header_OnNormal, Header_OnPressed);
			filter_btn.Tapped += Header_dop_OnTapped;
			Functions.CreateProloading(viewer, Viewer_OnViewChanged);

			// The columns stay fixed; OnHoldingPhoto only hides buttons and moves delete and clear.
			var bar_content = new Grid();
			bar_content.Children.Add(btn_edit = new BarButton { Tag = Localizations.Edit, Column = 0, Content = "\uE104" });
			bar_content.Children.Add(btn_delete = new BarButton { Tag = Localizations.Delete, Column = 1, Content = "\uE107" });
			bar_content.Children.Add(btn_cover = new BarButton { Tag = Localizations.SetAsCover, Column = 2, Content = "\uE158" });
			bar_content.Children.Add(btn_move = new BarButton { Tag = Localizations.Move, Column = 3, Content = "\uE19C" });
			bar_content.Children.Add(btn_clear = new BarButton { Tag = Localizations.ClearSelection, Column = 4, Content = "\uE26A" });
			btn_edit.Click += Btn_edit_OnClick;
			btn_delete.Click += Btn_delete_OnClick;
			btn_cover.Click += Btn_cover_OnClick;
			btn_move.Click += Btn_move_OnClick;
			btn_clear.Click += Btn_clear_OnClick;
			BottomAppBar = new AdvancedBar { ContentBackground = Brushes.VK_231_234_237, ParentPage = this, Content = bar_content };
			BottomAppBar.Opened += AppBar_OnOpened;

			Content = root;

			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
		}

		private void Header_dop_OnTapped(object sender, TappedRoutedEventArgs y)
		{
			// Opens the upload flow for this album and passes the handlers it needs for resize and
			// keyboard input.
			PhotosAlbumOperations.AddingPhotos(album_id, this, PhotosAlbumOperations.UploadSizeChanged,
				PhotosAlbumOperations.DispatcherOnAcceleratorKeyActivated, hoverPressed, filter_btn);
		}

		/// <summary>
		/// Together with the two handlers below, gives the header an opacity of 0.8 on hover, 0.4
		/// when pressed and 1 otherwise, through hoverPressed.
		/// </summary>
		private void Header_OnHover(FrameworkElement e) { headers.Opacity = 0.8; }

		private void Header_OnNormal(FrameworkElement e) { headers.Opacity = 1; }

		private void Header_OnPressed(FrameworkElement e) { headers.Opacity = 0.4; }

		private void Btn_edit_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_edit_OnClick(this); }

		/// <summary>
		/// Unlike the other bar handlers, this one also passes the clicked button on.
		/// </summary>
		private void Btn_delete_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_delete_OnClick(this, o); }

		private void Btn_cover_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_cover_OnClick(this); }

		private void Btn_move_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_move_OnClick(this); }

		/// <summary>
		/// Builds a tile from the "x" size as its thumbnail plus the largest size; only the owner's
		/// real albums get editable tiles.
		/// </summary>
		ItemsViewItem CreatePhotoItem(Newtonsoft.Json.Linq.JToken a)
		   => PhotosObjects.GetPhoto((string)a["owner_id"], (string)a["id"], ImagesCache.Get(Functions.GetSize(a["sizes"], "x")[0], false), Functions.GetMaxPhotoSize(a["sizes"]), hoverPressed,
			   owner_id == API.UserId && album_id != "_all" && album_id != "_user", this, lists, owner_id, album_id, this, a, false, false);
	}
}
