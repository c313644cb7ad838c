using System.Collections.Generic;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Profile
{
	public sealed partial class ProfilePage
	{
		private Grid header_cont;
		private Grid pars_btn;
		public Image verify;
		private ScrollViewer viewer;
		private Grid viewer_content;
		private Grid full_bloc_cont;

		public TextBlock title;
		public ProgressBar progress_b;
		public ItemsView wall;
		public TextBlock nullerr;
		public WrapPanel profile;
		public WrapPanel full_info;

		// The first column: avatar, status, presence and the two action buttons.
		public Grid block_ava;
		public BImage ava;
		public RichTextBlock status;
		public TextBlock online;
		public Grid btn1;
		public Image btn1_i;
		public TextBlock btn1_h;
		public Grid btn2;
		public Image btn2_i;
		public TextBlock btn2_t;
		public TextBlock btn2_h;

		// The short information block: its rows go into info_cont, and block_info_more opens the
		// full information in full_bloc_cont.
		public Grid infob;
		public Grid info_cont;
		public Grid block_info_more;
		public TextBlock block_info_more_t;

		/// <summary>
		/// Set while the status editor is open; ProfileOperations clears it when the editor closes.
		/// </summary>
		public static bool IsOpenPopup;

		/// <summary>
		/// Builds the profile page: the header with the name, the verified mark and the options
		/// button, the progress bar and the horizontal viewer that holds the profile columns, the
		/// wall and its empty text; the full information lies over the viewer, right of the first
		/// column, while it is open.
		/// </summary>
		private void InitializeComponent()
		{
			var root = new Grid { Background = Brushes.VK_237_242_247 };

			header_cont = new Grid
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(79, 47, 60, 0),
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};
			title = new TextBlock
			{
				FontSize = 36.667,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_58_72_89,
				TextTrimming = TextTrimming.CharacterEllipsis,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				IsTapEnabled = true
			};
			verify = new Image
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/verified"),
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(12, 20, 0, 0),
				Visibility = Visibility.Collapsed
			};
			Grid.SetColumn(title, 0);
			Grid.SetColumn(verify, 1);
			header_cont.Children.Add(title);
			header_cont.Children.Add(verify);

			pars_btn = new Grid
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 50, 50, 0),
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent,
				Visibility = Visibility.Collapsed,
				Children = { new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/points"), Margin = new Thickness(10) } }
			};

			progress_b = new ProgressBar
			{
				MinHeight = 5,
				Margin = new Thickness(0, 2, 0, 0),
				IsIndeterminate = true,
				VerticalAlignment = VerticalAlignment.Top,
				Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"]
			};

			viewer = new ScrollViewer
			{
				Margin = new Thickness(0, 110, 0, 0),
				Style = (Style)Application.Current.Resources["ViewerHorizontal"]
			};
			viewer_content = new Grid
			{
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(80, 0, 40, 0),
				Visibility = Visibility.Collapsed
			};
			// The blocks wrap into columns of the window's height; CheckProfileBottomLine then
			// stretches the last block of each column to the bottom.
			profile = new WrapPanel
			{
				Orientation = Orientation.Vertical,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Stretch,
				Margin = new Thickness(0, 2, 0, 26)
			};
			wall = new ItemsView { Padding = new Thickness(0, 2, 20, 0) };
			nullerr = new TextBlock
			{
				Text = Localizations.NoPosts,
				Visibility = Visibility.Collapsed,
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_139_143_148,
				TextWrapping = TextWrapping.Wrap,
				MaxWidth = 480,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left
			};
			viewer_content.Children.Add(wall);
			viewer_content.Children.Add(profile);
			viewer_content.Children.Add(nullerr);
			viewer.Content = viewer_content;

			#region First column
			block_ava = new Grid
			{
				Width = 310,
				Background = Brushes.VK_White,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(0, 0, 10, 10)
			};
			ava = new BImage(true) { Width = 310, Height = 310, IsTapEnabled = true };
			status = new RichTextBlock
			{
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				Foreground = Brushes.VK_102_102_102,
				TextWrapping = TextWrapping.Wrap,
				TextTrimming = TextTrimming.CharacterEllipsis,
				MaxLines = 4,
				IsTextSelectionEnabled = false,
				IsTapEnabled = true
			};
			online = new TextBlock
			{
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				Foreground = Brushes.VK_139_143_148,
				Margin = new Thickness(0, 8, 0, 0)
			};
			// Both buttons sit at the bottom of the column, btn2 above btn1, in the style of the
			// send-gift button: an icon at 22 and a label at 45.
			btn1 = GetAvaButton(out btn1_i, out btn1_h, 0);
			btn2 = GetAvaButton(out btn2_i, out btn2_h, 51);
			btn2_t = new TextBlock
			{
				Text = "\uE011",
				FontFamily = new FontFamily("Segoe UI Symbol"),
				FontSize = 12,
				Foreground = Brushes.VK_71_116_168,
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(0, 17, 20, 0),
				Visibility = Visibility.Collapsed
			};
			btn2.Children.Add(btn2_t);
			block_ava.Children.Add(ava);
			block_ava.Children.Add(new StackPanel { Margin = new Thickness(20, 330, 20, 0), VerticalAlignment = VerticalAlignment.Top, Children = { status, online } });
			block_ava.Children.Add(btn2);
			block_ava.Children.Add(btn1);
			#endregion

			#region Information block
			infob = new Grid
			{
				Width = 310,
				Height = 69,
				MinHeight = 69,
				Background = Brushes.VK_White,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(0, 0, 10, 10)
			};
			info_cont = new Grid { Height = 21, VerticalAlignment = VerticalAlignment.Top };
			block_info_more = new Grid
			{
				Height = 48,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(0, 21, 0, 0),
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent
			};
			block_info_more_t = new TextBlock
			{
				Text = Localizations.ShowInformation,
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_71_116_168,
				Margin = new Thickness(20, 18, 20, 0)
			};
			block_info_more.Children.Add(block_info_more_t);
			infob.Children.Add(info_cont);
			infob.Children.Add(block_info_more);
			#endregion

			full_info = new WrapPanel { Orientation = Orientation.Vertical, Margin = new Thickness(20, 21, 0, 0) };
			full_bloc_cont = new Grid
			{
				Background = Brushes.VK_White,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(400, 112, 0, 0),
				Visibility = Visibility.Collapsed,
				Children =
				{
					new ScrollViewer
					{
						Style = (Style)Application.Current.Resources["ViewerHorizontal"],
						Content = full_info
					}
				}
			};

			root.Children.Add(header_cont);
			root.Children.Add(pars_btn);
			root.Children.Add(progress_b);
			root.Children.Add(viewer);
			root.Children.Add(full_bloc_cont);
			Content = root;

			CursorEffect.Set(title);
			CursorEffect.Set(pars_btn);
			CursorEffect.Set(ava);
			CursorEffect.Set(btn1);
			CursorEffect.Set(btn2);
			CursorEffect.Set(block_info_more);
			hoverPressed.Set(title, entered, exited, pressed);
			hoverPressed.Set(pars_btn, entered, exited, pressed);
			hoverPressed.Set(block_info_more, entered, exited, pressed);
			title.Tapped += Title_OnTapped;
			pars_btn.Tapped += Filter_btn_OnTapped;
			ava.Tapped += Ava_OnTapped;
			btn1.Tapped += Btn1_OnTapped;
			btn2.Tapped += Btn2_OnTapped;
			block_info_more.Tapped += Block_info_more_OnTapped;
			// The status is edited only on your own profile.
			status.Tapped += (o, e) => { if (uid == API.UserId) ProfileOperations.Status_OnTapped(this); };
			Functions.CreateProloading(viewer, Viewer_OnViewChanged, false, false);
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
		}

		/// <summary>
		/// A bottom button of the first column, bottom margin from the bottom of the column.
		/// </summary>
		private Grid GetAvaButton(out Image icon, out TextBlock label, double bottom)
		{
			var grid = new Grid
			{
				Height = 48,
				VerticalAlignment = VerticalAlignment.Bottom,
				Margin = new Thickness(0, 0, 0, bottom),
				Background = Brushes.VK_250_252_255,
				IsTapEnabled = true,
				Visibility = Visibility.Collapsed
			};
			grid.Children.Add(icon = new Image
			{
				Stretch = Stretch.None,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(22, 17, 0, 0)
			});
			grid.Children.Add(label = new TextBlock
			{
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_71_116_168,
				TextTrimming = TextTrimming.CharacterEllipsis,
				Margin = new Thickness(45, 12, 36, 0)
			});
			hoverPressed.Set(grid, e => ((Grid)e).Background = Brushes.VK_245_247_250, e => ((Grid)e).Background = Brushes.VK_250_252_255, e => ((Grid)e).Background = Brushes.VK_240_242_245);
			return grid;
		}

		/// <summary>
		/// The parameter is the id of the user, or of the community with a leading '-'. The page
		/// loads once; going back to it keeps what it shows.
		/// </summary>
		public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
		{
			if (loaded)
			{
				PageAnimation(true);
				return;
			}
			loaded = true;
			if (e.Parameter is string && (string)e.Parameter != "")
				uid = (string)e.Parameter;
			Animations.FeatheredEnter(new List<FrameworkElement> { header_cont, pars_btn }, true);
			CreateInfo();
		}

		/// <summary>
		/// Opens the full information over the wall, or closes it again. While it is open the
		/// viewer stays at its start, and the offset it had is restored on closing.
		/// </summary>
		private void Block_info_more_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			if (full_info.Children.Count == 0)
				return;
			if (full_bloc_cont.Visibility == Visibility.Collapsed)
			{
				preinfo_offset = viewer.HorizontalOffset;
				viewer.ChangeView(0, null, null, true);
				viewer.HorizontalScrollMode = ScrollMode.Disabled;
				full_bloc_cont.Visibility = Visibility.Visible;
				block_info_more_t.Text = Localizations.Hide;
				Animations.FeatheredEnter(new List<FrameworkElement> { full_bloc_cont }, false);
			}
			else
			{
				full_bloc_cont.Visibility = Visibility.Collapsed;
				viewer.HorizontalScrollMode = ScrollMode.Enabled;
				viewer.ChangeView(preinfo_offset, null, null, true);
				block_info_more_t.Text = Localizations.ShowInformation;
			}
		}
	}
}
