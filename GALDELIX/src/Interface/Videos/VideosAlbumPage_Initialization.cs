using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.Videos
{
	public sealed partial class VideosAlbumPage
	{
		public TextBlock header;
		public TextBlock nuller;
		public ScrollViewer viewer;
		public Grid viewer_content;
		public ItemsView items;
		public ProgressBar progress_b;

		public BarButton btn_aedit;
		public BarButton btn_adelete;
		public BarButton btn_edit;
		public BarButton btn_delete;
		public BarButton btn_move;
		public BarButton btn_deleteF;
		public BarButton btn_clear;

		/// <summary>
		/// Builds the album page: the album title, the progress bar and the horizontal viewer with
		/// the video grid and its empty text. The bottom bar offers rename and delete for the album
		/// while nothing is selected, and edit, delete, move, remove-from-album and clear for the
		/// selected videos.
		/// </summary>
		private void InitializeComponent()
		{
			var root = new Grid
			{
				Background = Brushes.VK_237_242_247,
				Children =
				{
					(header = new TextBlock
					{
						FontSize = 36.667,
						CharacterSpacing = 10,
						FontWeight = FontWeights.Light,
						Foreground = Brushes.VK_58_72_89,
						TextTrimming = TextTrimming.CharacterEllipsis,
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Left,
						Margin = new Thickness(79, 47, 60, 0)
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
						Content = (viewer_content = new Grid
						{
							VerticalAlignment = VerticalAlignment.Top,
							HorizontalAlignment = HorizontalAlignment.Left,
							Margin = new Thickness(80, 0, 60, 34),
							Height = StaticObjects.Window.Height - 144,
							Children =
							{
								(items = new ItemsView()),
								(nuller = new TextBlock
								{
									Text = Localizations.NoVideos,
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
					})
				}
			};

			CursorEffect.Set(header);
			header.Tapped += Header_OnTapped;
			hoverPressed.Set(header, Header_OnHover, Header_OnNormal, Header_OnPressed);
			Functions.CreateProloading(viewer, Viewer_OnViewChanged);

			// OnHolding moves clear, move and remove-from-album between these columns as the
			// selection changes; the album buttons share the first two columns while nothing is
			// selected.
			var bar_content = new Grid();
			bar_content.Children.Add(btn_aedit = new BarButton { Tag = Localizations.RenameAlbum, Column = 0, Content = "\uE13E" });
			bar_content.Children.Add(btn_adelete = new BarButton { Tag = Localizations.DeleteAlbum, Column = 1, Content = "\uE107" });
			bar_content.Children.Add(btn_edit = new BarButton { Tag = Localizations.Edit, Column = 0, Content = "\uE104" });
			bar_content.Children.Add(btn_delete = new BarButton { Tag = Localizations.Delete, Column = 1, Content = "\uE107" });
			bar_content.Children.Add(btn_move = new BarButton { Tag = Localizations.AddToAlbum, Column = 2, Content = "\uE19C" });
			bar_content.Children.Add(btn_deleteF = new BarButton { Tag = Localizations.RemoveFromAlbum, Column = 3, Content = "\uE108" });
			bar_content.Children.Add(btn_clear = new BarButton { Tag = Localizations.ClearSelection, Column = 4, Content = "\uE26A" });
			btn_aedit.Click += Btn_aedit_OnClick;
			btn_adelete.Click += Btn_adelete_OnClick;
			btn_edit.Click += Btn_edit_OnClick;
			btn_delete.Click += Btn_delete_OnClick;
			btn_move.Click += Btn_move_OnClick;
			btn_deleteF.Click += Btn_deleteF_OnClick;
			btn_clear.Click += Btn_clear_OnClick;
			BottomAppBar = new AdvancedBar { ContentBackground = Brushes.VK_231_234_237, ParentPage = this, Content = bar_content };
			BottomAppBar.Opened += AppBar_OnOpened;

			Content = root;

			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
		}
	}
}
