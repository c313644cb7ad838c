/*
 * Shows the user's bookmarked photos, videos, posts, people and links in one horizontally
 * scrolling page whose whole visual tree is built in code. The current mode is saved in app
 * settings, and each change of mode increments mode_session, so that LoadContent and CreateLink
 * calls still awaiting the server drop their results once the mode has moved on. LoadContent
 * fetches pages of partion items starting at proload.Offset and appends them to the list;
 * proload.Can then decides whether scrolling or a resize may fetch the next page. In people and
 * links modes a long or right tap selects items through OnHolding, and the bottom bar offers
 * delete and clear-selection. When the window is too narrow, CheckHeaderButton folds the mode
 * buttons into a dropdown that opens from the title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using static GALDELIX.Common.Controls.AdvancedFrame;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Videos;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Border = Windows.UI.Xaml.Controls.Border;
using Localizations = GALDELIX.Common.Core.Localizations;
using Page = Windows.UI.Xaml.Controls.Page;
using TextBox = Windows.UI.Xaml.Controls.TextBox;
using Windows.UI.Text;
using Windows.Foundation;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Interface
{
	public sealed class Bookmarks : AdvancedPage
	{
		/// <summary>
		/// Total reported by the last photos page; only photos mode writes it.
		/// </summary>
		public int photos_count;
		/// <summary>
		/// Paging state shared with NewsPost.Get: Offset is how many items have been requested so
		/// far, and Can gates the next request.
		/// </summary>
		public readonly Proload proload = new Proload();

		public ItemsView list;
		public ProgressBar progress_b;
		public ScrollViewer viewer;

		private Grid modes;
		private Grid header_cont;
		public Grid viewer_content;

		private TextBlock header_s;
		private TextBlock filter_btn_hint;
		public TextBlock nuller;

		private Button mode1;
		private Button mode2;
		private Button mode3;
		private Button mode4;
		private Button mode5;

		private Button btn_delete;
		private Button btn_clear;

		private Image modes_hide;

		private Grid filter_btn;

		private readonly HoverPressed hoverPressed = new HoverPressed();
		/// <summary>
		/// Raw JSON of each posts page fetched from the server, kept so that posts can be rebuilt
		/// after an orientation change without fetching them again.
		/// </summary>
		private readonly List<JToken> walls = new List<JToken>();
		/// <summary>
		/// Every assignment clears the selection and increments mode_session, so loads started
		/// under the previous mode discard what they receive.
		/// </summary>
		private string mode
		{
			get { return _mode; }
			set
			{
				_mode = value;
				ClearSelection();
				mode_session++;
			}
		}
		/// <summary>
		/// Falls back to "photos" when no mode is saved; the field initializer bypasses the setter,
		/// so mode_session starts at zero.
		/// </summary>
		private string _mode = (string)StaticObjects.AppSet["Parameters_BookmarksMode"] ?? "photos";

		/// <summary>
		/// The loop ends because OnHolding on an already selected item removes it from selected,
		/// shrinking the list by one on each call.
		/// </summary>
		private void ClearSelection()
		{
			while (selected.Count > 0)
			{
				OnHolding(selected[0].Content, selected[0]);
			}
		}

		private readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();
		/// <summary>
		/// Page size from Functions.GetPartion; it stays zero until UpdateTemplate runs, which
		/// OnNavigatedTo waits for before its first load.
		/// </summary>
		private int partion;
		private int mode_session;
		/// <summary>
		/// Set while one size handler is waiting for the page to become current, so further size
		/// events return at once instead of queueing more waits.
		/// </summary>
		private bool is_size_change_need;
		private ApplicationViewOrientation last_orientation;

		public Bookmarks()
		{
			InitializeComponent();
			// Called once right away so the first layout, page size and header check happen
			// without waiting for a resize.
			StaticObjects.Window.Changed += Current_SizeChanged;
			Current_SizeChanged(null, null);
		}

		/// <summary>
		/// Builds the visual tree: a header with the title and five mode buttons, the add-link
		/// button, a progress bar, and a scroll viewer holding the list and the empty-state text,
		/// plus a bottom bar with delete and clear buttons.
		/// </summary>
		void InitializeComponent()
		{
			var stackPanel = new Grid { Background = Brushes.VK_237_242_247 };
			header_cont = new Grid
			{
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(80, 47, 0, 0)
			};
			header_cont.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			header_cont.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			header_s = new TextBlock
			{
				Text = Localizations.Bookmarks,
				FontSize = 36.667,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_58_72_89,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left
			};
			modes_hide = new Image
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/arrowDownDarkBig"),
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(18, 18, 0, 0),
				Visibility = Visibility.Collapsed
			};
			modes = new Grid
			{
				Margin = new Thickness(15, 3, 0, 0),
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left
			};
			modes.Children.Add(new Grid
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				Margin = new Thickness(-8, -1, 0, 5),
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent
			}.Apply(e =>
			{
				e.PointerCanceled += UIElement_OnPointerHandleC;
				e.PointerCaptureLost += UIElement_OnPointerHandleC;
				e.PointerEntered += UIElement_OnPointerHandleC;
				e.PointerExited += UIElement_OnPointerHandleC;
				e.PointerPressed += UIElement_OnPointerHandleC;
				e.PointerReleased += UIElement_OnPointerHandleC;
				e.Tapped += UIElement_OnPointerHandleC2;
			}));
			modes.Children.Add(new Grid().Apply(el =>
			{
				el.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				el.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				el.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				el.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				el.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				el.Children.Add(mode1 = new Button { Content = Localizations.Photos_, Style = (Style)Application.Current.Resources["QButtonStyle"], Height = 38 });
				el.Children.Add(mode2 = new Button { Content = Localizations.Videos_, Style = (Style)Application.Current.Resources["ButtonStyle"], Height = 38 });
				el.Children.Add(mode3 = new Button { Content = Localizations.Posts, Style = (Style)Application.Current.Resources["ButtonStyle"], Height = 38 });
				el.Children.Add(mode4 = new Button { Content = Localizations.People, Style = (Style)Application.Current.Resources["ButtonStyle"], Height = 38 });
				el.Children.Add(mode5 = new Button { Content = Localizations.Links, Style = (Style)Application.Current.Resources["ButtonStyle"], Height = 38 });

				Grid.SetColumn(mode1, 0);
				Grid.SetColumn(mode2, 1);
				Grid.SetColumn(mode3, 2);
				Grid.SetColumn(mode4, 3);
				Grid.SetColumn(mode5, 4);

				CursorEffect.Set(mode1);
				CursorEffect.Set(mode2);
				CursorEffect.Set(mode3);
				CursorEffect.Set(mode4);
				CursorEffect.Set(mode5);

				mode1.Click += ButtonBase_OnClick;
				mode2.Click += ButtonBase_OnClick;
				mode3.Click += ButtonBase_OnClick;
				mode4.Click += ButtonBase_OnClick;
				mode5.Click += ButtonBase_OnClick;
			}));
			hoverPressed.Set(header_s, Communities.CommunitiesPage.UIElement_OnPointerEntered, Communities.CommunitiesPage.UIElement_OnPointerExited, Communities.CommunitiesPage.UIElement_OnPointerPressed);
			header_cont.Children.Add(header_s);
			header_cont.Children.Add(modes_hide);
			header_cont.Children.Add(modes);
			Grid.SetColumn(header_s, 0);
			Grid.SetColumn(modes_hide, 1);
			Grid.SetColumn(modes, 1);
			CursorEffect.Set(header_s);
			CursorEffect.Set(modes_hide);
			header_s.Tapped += Header_OnTapped;

			filter_btn = new Grid
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 53, 60, 0),
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent,
				Visibility = Visibility.Collapsed
			};
			filter_btn_hint = new TextBlock
			{
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(0, 8, 39, 0),
				Foreground = Brushes.VK_58_72_89,
				HorizontalAlignment = HorizontalAlignment.Right,
				CharacterSpacing = 20,
				FontSize = 12,
				FontWeight = FontWeights.SemiLight,
				Text = Localizations.AddLink
			};
			var filter_btn_hint_ = new ImageButton() { HorizontalAlignment = HorizontalAlignment.Right };
			filter_btn.Children.Add(filter_btn_hint);
			filter_btn.Children.Add(filter_btn_hint_);
			filter_btn_hint_.Update(ImagesCache.Get("Buttons/Add/Standard/base"), ImagesCache.Get("Buttons/Add/Standard/hover"), ImagesCache.Get("Buttons/Add/Standard/pressed"), true);
			CursorEffect.Set(filter_btn);
			filter_btn.Tapped += AddLink;

			stackPanel.Children.Add(filter_btn);
			progress_b = new ProgressBar
			{
				MinHeight = 5,
				Margin = new Thickness(0, 2, 0, 0),
				IsIndeterminate = true,
				VerticalAlignment = VerticalAlignment.Top,
				Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"]
			};
			viewer = new ScrollViewer() { Margin = new Thickness(0, 108, 0, 0), Style = (Style)Application.Current.Resources["ViewerHorizontal"] };
			viewer_content = new Grid()
			{
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(80, 2, 60, 0),
				Background = Brushes.VK_White,
				Visibility = Visibility.Collapsed
			};
			list = new ItemsView() { Padding = new Thickness(0, 0, 10, 0) };
			nuller = new TextBlock
			{
				Text = Localizations.NoBookmarks,
				Margin = new Thickness(20),
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_139_143_148,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left
			};
			viewer_content.Children.Add(list);
			viewer_content.Children.Add(nuller);
			viewer.Content = viewer_content;
			stackPanel.Children.Add(header_cont);
			stackPanel.Children.Add(progress_b);
			stackPanel.Children.Add(viewer);
			Functions.CreateProloading(viewer, Viewer_OnViewChanged);

			Content = stackPanel;

			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

			BottomAppBar = new AdvancedBar { ContentBackground = Brushes.VK_231_234_237, ParentPage = this }.Apply(bar =>
			{
				var grid = new Grid();

				btn_delete = new BarButton
				{
					Tag = Localizations.Remove2,
					Column = 0,
					Content = "\uE108"
				};
				btn_clear = new BarButton
				{
					Tag = Localizations.ClearSelection,
					Column = 1,
					Content = "\uE26A"
				};
				btn_delete.Click += Btn_delete_OnClick;
				btn_clear.Click += (o, e) =>
				{
					ClearSelection();
				};

				grid.Children.Add(btn_delete);
				grid.Children.Add(btn_clear);
				bar.Content = grid;
			});
			BottomAppBar.Opened += AppBar_OnOpened;
		}

		/// <summary>
		/// The delete button is visible only when exactly one item is selected, so the first
		/// selected item is the target. The selection is cleared before the item is removed so
		/// OnHolding can still restyle its content. Offset drops by one so the next page does not
		/// skip an item, and the id in the content's Tag goes to removeUser or removeLink depending
		/// on the mode.
		/// </summary>
		private async void Btn_delete_OnClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// With nothing selected this index throws, and the empty catch ends the handler.
				var clone = selected[0];
				ClearSelection();
				list.RemoveItem(clone);
				proload.Offset--;
				var id = (string)clone.Content.Tag;
				if (mode == "people")
				{
					await API.fave.removeUser(id);
				}
				else
				{
					await API.fave.removeLink(id);
				}
			}
			catch { }
		}

		/// <summary>
		/// Keeps the bar open only while something is selected in people or links mode; otherwise
		/// it closes at once.
		/// </summary>
		private void AppBar_OnOpened(object sender, EventArgs e)
		{
			if ((mode == "people" || mode == "links") && selected.Count != 0)
				return;

			BottomAppBar.ShowCloseWithAnim(false);
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
		{
			Functions.ScrollByKey(viewer, args, null, this);
		}

		private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			if (is_size_change_need)
				return;

			is_size_change_need = true;
			// Because && binds tighter than ||, the loop keeps waiting while the frame has no
			// current page, or while another page is current and this one is still the actual
			// page.
			while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
			{
				await Task.Delay(100);
			}
			if (!is_actual_page)
				return;

			is_size_change_need = false;

			UpdateTemplate();
			var vert = Functions.GetLayoutOrientation();
			// When the orientation changes with no load running, posts are cleared and replayed
			// from walls; with json passed in, LoadContent neither fetches, advances the offset
			// nor adds to walls.
			if (mode == "posts" && last_orientation != vert && progress_b.Visibility == Visibility.Collapsed)
			{
				list.ClearItems();
				foreach (var u in walls)
					LoadContent(u);
			}
			last_orientation = vert;

			// A larger window can raise partion above what has been loaded; for example, with an
			// offset of 30 and a new partion of 45, one more page is fetched.
			if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
			{
				progress_b.Visibility = Visibility.Visible;
				proload.Can = false;
				LoadContent();
			}

			if (viewer_content.Visibility == Visibility.Visible)
				CheckNuller();

			CheckMinWidth();

			CheckHeaderButton();
		}

		/// <summary>
		/// Sets the page size, margins, height and background for the current mode, and highlights
		/// its button with QButtonStyle while the others get ButtonStyle. The "links" mode passes
		/// both the people/links block and the last block, which overrides the button styles and
		/// shows the add-link button.
		/// </summary>
		void UpdateTemplate()
		{
			list.Height = double.NaN;
			list.Padding = new Thickness(0, 0, 20, 0);
			// This default is overwritten by the branch for each of the five modes below.
			partion = Functions.GetPartion(mode == "posts" ? 15 : 30);
			viewer_content.VerticalAlignment = VerticalAlignment.Top;
			if (mode == "photos")
			{
				viewer_content.Margin = new Thickness(80, 0, 60, 38);
				partion = Functions.GetPartion(30);

				mode1.Style = (Style)Application.Current.Resources["QButtonStyle"];
				Style style1;
				Style style2;
				Style style3;
				mode5.Style = style3 = (Style)Application.Current.Resources["ButtonStyle"];
				mode4.Style = style2 = style3;
				mode3.Style = style1 = style2;
				mode2.Style = style1;

				viewer_content.Background = Brushes.VK_White;
				viewer_content.Height = StaticObjects.Window.Height - 146;
				filter_btn.Visibility = Visibility.Collapsed;
			}
			if (mode == "videos")
			{
				viewer_content.Margin = new Thickness(80, 2, 38, 34);
				partion = Functions.GetPartion(30);

				mode2.Style = (Style)Application.Current.Resources["QButtonStyle"];
				Style style1;
				Style style2;
				Style style3;
				mode5.Style = style3 = (Style)Application.Current.Resources["ButtonStyle"];
				mode4.Style = style2 = style3;
				mode3.Style = style1 = style2;
				mode1.Style = style1;

				viewer_content.Background = Brushes.VK_Transparent;
				viewer_content.Height = StaticObjects.Window.Height - 144;
				if (viewer_content.Visibility == Visibility.Visible)
					VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom);
				filter_btn.Visibility = Visibility.Collapsed;
			}
			if (mode == "posts")
			{
				viewer_content.Margin = new Thickness(80, 2, 30, 0);
				partion = Functions.GetPartion(15);

				mode3.Style = (Style)Application.Current.Resources["QButtonStyle"];
				Style style1;
				Style style2;
				Style style3;
				mode5.Style = style3 = (Style)Application.Current.Resources["ButtonStyle"];
				mode4.Style = style2 = style3;
				mode2.Style = style1 = style2;
				mode1.Style = style1;

				viewer_content.Background = Brushes.VK_Transparent;
				viewer_content.Height = StaticObjects.Window.Height - 110;
				filter_btn.Visibility = Visibility.Collapsed;
			}
			if (mode == "people" || mode == "links")
			{
				viewer_content.Margin = new Thickness(80, 0, 60, 38);
				partion = Functions.GetPartion(30);

				mode4.Style = (Style)Application.Current.Resources["QButtonStyle"];
				Style style1;
				Style style2;
				Style style3;
				mode5.Style = style3 = (Style)Application.Current.Resources["ButtonStyle"];
				mode1.Style = style2 = style3;
				mode3.Style = style1 = style2;
				mode2.Style = style1;

				viewer_content.Background = Brushes.VK_White;
				viewer_content.Height = StaticObjects.Window.Height - 146;
				filter_btn.Visibility = Visibility.Collapsed;
			}
			if (mode == "links")
			{
				mode5.Style = (Style)Application.Current.Resources["QButtonStyle"];
				Style style1;
				Style style2;
				Style style3;
				mode4.Style = style3 = (Style)Application.Current.Resources["ButtonStyle"];
				mode1.Style = style2 = style3;
				mode3.Style = style1 = style2;
				mode2.Style = style1;

				filter_btn.Visibility = Visibility.Visible;
			}
			CheckHeaderButton();
		}

		/// <summary>
		/// After a 50 ms delay, resets the header to its full form and waits until it has a
		/// measured width. It then folds the mode buttons into the arrow if the header plus a
		/// reserve is wider than the content. For example, a 700 px header with a visible 120 px
		/// filter button needs 700 + 140 + 120 + 60 = 1020 px, so a content width of 1000 collapses
		/// it.
		/// </summary>
		private async void CheckHeaderButton()
		{
			await Task.Delay(50);

			header_cont.Visibility = modes.Visibility = Visibility.Visible;
			modes_hide.Visibility = Visibility.Collapsed;
			filter_btn_hint.Visibility = Visibility.Visible;
			header_cont.Margin = new Thickness(80, 47, 0, 0);

			header_cont.UpdateLayout();

			// A width of zero means layout has not run yet, so the check polls every 50 ms.
			while (header_cont.ActualWidth == 0)
			{
				await Task.Delay(50);
				header_cont.UpdateLayout();
				filter_btn.UpdateLayout();
			}

			if (header_cont.ActualWidth + (filter_btn.Visibility == Visibility.Visible ? 140 + filter_btn.ActualWidth + 60 : 140) > StaticObjects.Window.ContentWidth && modes.Visibility == Visibility.Visible)
			{
				modes.Visibility = Visibility.Collapsed;
				modes_hide.Visibility = Visibility.Visible;
				filter_btn_hint.Visibility = Visibility.Collapsed;
				header_cont.UpdateLayout();
			}
		}

		/// <summary>
		/// When content is already visible, returning to the page only replays the entrance
		/// animation. Otherwise a string mode passed as the parameter is applied and saved, the
		/// layout is set, and the first page loads once partion is known.
		/// </summary>
		public override async void OnNavigatedTo(NavigationEventArgs e)
		{
			if (viewer_content.Visibility == Visibility.Visible)
			{
				Animations.FeatheredEnter(new List<FrameworkElement>() { header_s, modes, modes_hide, filter_btn, viewer_content }, true);
			}
			else
			{
				if (e.Parameter != null && (string)e.Parameter != mode)
					StaticObjects.AppSet["Parameters_BookmarksMode"] = mode = (string)e.Parameter;
				UpdateTemplate();

				Animations.FeatheredEnter(new List<FrameworkElement>() { header_s, modes, modes_hide, filter_btn, viewer_content }, true);
				while (partion == 0)
					await Task.Delay(1);
				LoadContent();
			}
			CheckHeaderButton();
		}

		/// <summary>
		/// Scroll-driven paging; in posts mode it waits while the orientation differs from the last
		/// layout, because the size handler is about to rebuild the list.
		/// </summary>
		void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (proload.Can)
			{
				if (mode != "posts" || last_orientation == Functions.GetLayoutOrientation())
				{
					progress_b.Visibility = Visibility.Visible;
					proload.Can = false;
					LoadContent();
				}
			}
		}

		/// <summary>
		/// With no json it fetches the next page at Offset; with json it rebuilds posts from a
		/// stored page. The captured session lets stale results be dropped. Any exception retries a
		/// fresh fetch after 500 ms while the page is still actual and the mode is unchanged.
		/// </summary>
		async void LoadContent(JToken json = null)
		{
			var session = mode_session;
			var is_first = json == null;
			var error = false;
			try
			{
				var items = new List<ItemsViewItem>();
				var last_im_count = list.ItemsCollection.Count;
				switch (mode)
				{
					case "photos":
						// Each photo item gets its thumbnail from the "x" size and the largest
						// available size for viewing.
						json = JToken.Parse(
						await API.fave.getPhotos(partion.ToString(), proload.Offset.ToString(), "1"))["response"];
						photos_count = (int)json["count"];
						items = json["items"].Select(a =>
						PhotosObjects.GetPhoto((string)a["owner_id"], (string)a["id"], ImagesCache.Get(Functions.GetSize(a["sizes"], "x")[0]),
						Functions.GetMaxPhotoSize(a["sizes"]), hoverPressed, false, null, list, null, null, this, a)).ToList();
						break;
					case "videos":
						json = JToken.Parse(
						await API.fave.getVideos(partion.ToString(), proload.Offset.ToString()))["response"];
						items = json["items"].Select(a =>
						VideosVideo.Create(a, null, false, hoverPressed)).ToList();
						break;
					case "posts":
						// A replay passes its stored page in, so only a fresh load requests posts.
						if (json == null)
						{
							json = JToken.Parse(
							await API.fave.getPosts(partion.ToString(), proload.Offset.ToString(), "1", "1"))["response"];
						}
						// Maps author ids to name, 50 px avatar, sex (-1 when absent, 0 for
						// groups) and 100 px avatar; group ids get a leading minus so they cannot
						// collide with user ids, and a duplicate id throws into the retry path.
						var info = json["profiles"].ToDictionary(u => (string)u["id"], u =>
						new[] { Functions.GetName(u) as object, Functions.GetAva(u, "50"),
							u["sex"] == null ? -1: (int)u["sex"], Functions.GetAva(u, "100")});
						foreach (var u in json["groups"])
						{
							info.Add("-" + (string)u["id"], new object[] { Functions.ToViewText((string)u["name"], TextWrapping.NoWrap), Functions.GetAva(u, "50", false), 0, Functions.GetAva(u, "100", false) });
						}
						items = json["items"].Select(a =>
						NewsPost.Get(a, info, null, hoverPressed, proload, list, progress_b, nuller)).ToList();
						break;
					case "people":
						json = JToken.Parse(
						await API.fave.getUsers(partion.ToString(), proload.Offset.ToString(), "online,photo_100,photo_max,occupation"))["response"];
						foreach (var a in json["items"])
						{
							// A long or right tap toggles selection; a plain tap opens the profile
							// only while the item is not selected.
							var fr = new ItemsViewItem() { Content = FriendsObjects.GetFriend(a, "", hoverPressed, new List<Grid>(), API.UserId, null, true, false), FixedHeight = 120, FixedWidth = 360 };
							new LongRightTapped(fr.Content).Holding += (o, e) =>
							{
								OnHolding(fr.Content, fr);
							};
							fr.Content.Tapped += (o, e) =>
							{
								if (!selected.Contains(fr))
									StaticObjects.RootFrame.Navigate(typeof(ProfilePage), (string)a["id"]);
							};
							items.Add(fr);
						}
						break;
					case "links":
						json = JToken.Parse(
						await API.fave.getLinks(partion.ToString(), proload.Offset.ToString()))["response"];
						foreach (var a in json["items"])
						{
							// Same selection wiring as people; a plain tap opens the bookmarked
							// URL.
							var fr = new ItemsViewItem() { Content = CommunitiesGroup.Get(a, hoverPressed, true, false), FixedHeight = 120, FixedWidth = 360 };
							new LongRightTapped(fr.Content).Holding += (o, e) =>
							{
								OnHolding(fr.Content, fr);
							};
							fr.Content.Tapped += (o, e) =>
							{
								if (!selected.Contains(fr))
									Links.OpenLink(new Uri((string)a["url"]), false, false);
							};
							items.Add(fr);
						}
						break;
				}

				viewer_content.Visibility = Visibility.Visible;

				// The mode changed during the await, so these items belong to another mode and are
				// dropped.
				if (mode_session != session)
					return;
				list.AddItems(items);

				if (mode == "videos")
					VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom);
				if (mode == "posts")
				{
					NewsCompress.CheckBottomLine(list, hoverPressed, false);

					// Only fresh pages are stored, so replays do not add duplicates to walls.
					if (is_first)
						walls.Add(json);
				}

				progress_b.Visibility = Visibility.Collapsed;

				// Boxed modes animate the whole container on their first page and only the new
				// items after that; posts animate only on fresh loads.
				if (mode == "photos" || mode == "people" || mode == "links")
				{
					if (last_im_count == 0)
						Animations.EnterContent(viewer_content, 20, 0, false);
					else
						Animations.ItemsViewAdding(list, last_im_count, -1);
				}
				else if (mode != "posts" || is_first)
					Animations.ItemsViewAdding(list, last_im_count == 0 ? -1 : last_im_count, -1);

				CheckNuller();

				// A fresh page advances the offset by the requested page size. More is allowed only
				// while the server count exceeds it; for example, count 70 with partion 30 stops
				// after the third page (90 > 70).
				if (is_first)
					proload.Offset += partion;
				// On a replay this uses the count stored in that page.
				proload.Can = (int)json["count"] > proload.Offset;

				items = null;
			}
			catch
			{
				error = true;
			}
			// The retry is skipped once the page has been left or the mode has changed.
			if (error && is_actual_page && session == mode_session)
			{
				await Task.Delay(500);
				LoadContent();
			}
		}

		/// <summary>
		/// Toggles selection by restyling a content Grid whose child 1 is a title TextBlock and
		/// child 2 a StackPanel of text lines. Selecting appends a checkmark image as the last
		/// child, and deselecting removes the last child. Each call ends by showing delete only for
		/// a single selection and moving clear into column 0 when delete is hidden.
		/// </summary>
		public void OnHolding(Grid result, ItemsViewItem item)
		{
			if (!selected.Contains(item))
			{
				selected.Add(item);
				result.Background = Brushes.VK_88_133_184;
				((FrameworkElement)result.Children[1]).Margin = new Thickness(120, 11, 36, 0);
				((TextBlock)result.Children[1]).Foreground = Brushes.VK_White;
				if (((StackPanel)result.Children[2]).Children.Count > 0)
				{
					((TextBlock)((StackPanel)result.Children[2]).Children[0]).Foreground = Brushes.VK_188_205_224;
					if (((StackPanel)result.Children[2]).Children.Count > 1 && ((StackPanel)result.Children[2]).Children[1].GetType() == typeof(TextBlock))
					{
						((TextBlock)((StackPanel)result.Children[2]).Children[1]).Foreground = Brushes.VK_188_205_224;
					}
				}
				if (BottomAppBar != null)
				{
					// Sticky keeps the bars open while the user goes on selecting.
					BottomAppBar.IsOpen = TopAppBar.IsOpen = BottomAppBar.IsSticky = true;
				}
				result.Children.Add(new Image
				{
					Stretch = Stretch.None,
					Source = ImagesCache.Get("Others/selected"),
					HorizontalAlignment = HorizontalAlignment.Right,
					VerticalAlignment = VerticalAlignment.Top,
					Margin = new Thickness(0, 10, 9, 0)
				});
			}
			else
			{
				selected.Remove(item);
				// Removes the checkmark image that the select branch appended.
				result.Children.RemoveAt(result.Children.Count - 1);
				result.Background = Brushes.VK_Transparent;
				((FrameworkElement)result.Children[1]).Margin = new Thickness(120, 11, 10, 0);
				((TextBlock)result.Children[1]).Foreground = Brushes.VK_71_116_168;
				if (((StackPanel)result.Children[2]).Children.Count > 0)
				{
					((TextBlock)((StackPanel)result.Children[2]).Children[0]).Foreground = Brushes.VK_139_143_148;
					if (((StackPanel)result.Children[2]).Children.Count > 1 && ((StackPanel)result.Children[2]).Children[1].GetType() == typeof(TextBlock))
					{
						((TextBlock)((StackPanel)result.Children[2]).Children[1]).Foreground = Brushes.VK_139_143_148;
					}
				}
				// The last deselection unpins and closes the bars.
				if (selected.Count == 0 && BottomAppBar != null)
				{
					BottomAppBar.IsSticky = false;
					Functions.CloseBars();
				}
			}

			if (selected.Count == 1)
			{
				btn_delete.Visibility = Visibility.Visible;
				((BarButton)btn_clear).Column = 1;
			}
			else
			{
				btn_delete.Visibility = Visibility.Collapsed;
				((BarButton)btn_clear).Column = 0;
			}
		}

		/// <summary>
		/// When the modes are folded, a menu maps each localized mode name to "1" through "5", and
		/// the chosen entry's second element goes to ButtonBase_OnClick as the sender. The menu
		/// shifts 90 px right when the side bar is visible. Otherwise a tap on the title scrolls
		/// back to the start.
		/// </summary>
		private async void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			if (modes_hide.Visibility == Visibility.Visible)
			{
				var d = new Dictionary<string, string>() {
					{ Localizations.Photos_, "1"}, { Localizations.Videos_, "2"},{ Localizations.Posts, "3"},{ Localizations.People, "4"},{ Localizations.Links, "5"} };
				var result = await SelectionMenu.ShowAsync(null, d, new Rect(81 + (Common.Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0), 96, 0, 0));

				if (result != null)
				{
					ButtonBase_OnClick(result[1], null);
				}

			}
			else
			{
				viewer.UpdateLayout();
				viewer.ChangeView(0, null, null);
			}
		}

		/// <summary>
		/// The empty text appears only after loading has finished with no items, and it animates
		/// only when it changes from hidden to visible.
		/// </summary>
		void CheckNuller()
		{
			if (progress_b.Visibility == Visibility.Collapsed && list.ItemsCollection.Count == 0)
			{
				if (nuller.Visibility == Visibility.Collapsed)
				{
					nuller.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement>() { nuller });
				}
			}
			else
			{
				nuller.Visibility = Visibility.Collapsed;
			}
			// Modes with a white box get a 20 px inset.
			nuller.Margin = new Thickness(mode == "people" || mode == "links" || mode == "photos" ? 20 : 0);
		}

		/// <summary>
		/// For example, a content width of 1000 with the 80 px left margin gives 1000 - 60 - 80 =
		/// 860; anything below 260 is clamped to 260.
		/// </summary>
		void CheckMinWidth()
		{
			var m = StaticObjects.Window.ContentWidth - 60 - viewer_content.Margin.Left;
			viewer_content.MinWidth = (m >= 260 ? m : 260);
		}

		/// <summary>
		/// Marking these events handled stops them bubbling from the backing area of the mode
		/// buttons up to the header.
		/// </summary>
		static void UIElement_OnPointerHandleC(object sender, PointerRoutedEventArgs e)
		{
			e.Handled = true;
		}

		static void UIElement_OnPointerHandleC2(object sender, TappedRoutedEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// The sender is either a mode Button or a string "1" through "5" from the header menu.
		/// Choosing the current mode does nothing. Otherwise the setter increments the session,
		/// stored posts are cleared, and the list is emptied, with the offset reset before the
		/// first load of the new mode.
		/// </summary>
		void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			string mode_t = null;
			if (sender.GetType() == typeof(Button) && sender == mode1 || sender.GetType() == typeof(string) && (string)sender == "1")
			{
				mode_t = "photos";
			}
			if (sender.GetType() == typeof(Button) && sender == mode2 || sender.GetType() == typeof(string) && (string)sender == "2")
			{
				mode_t = "videos";
			}
			if (sender.GetType() == typeof(Button) && sender == mode3 || sender.GetType() == typeof(string) && (string)sender == "3")
			{
				mode_t = "posts";
			}
			if (sender.GetType() == typeof(Button) && sender == mode4 || sender.GetType() == typeof(string) && (string)sender == "4")
			{
				mode_t = "people";
			}
			if (sender.GetType() == typeof(Button) && sender == mode5 || sender.GetType() == typeof(string) && (string)sender == "5")
			{
				mode_t = "links";
			}
			if (mode_t != mode)
			{
				StaticObjects.AppSet["Parameters_BookmarksMode"] = mode = mode_t;
				walls.Clear();
				UpdateTemplate();
				list.ClearItems();
				viewer_content.Visibility = Visibility.Collapsed;
				progress_b.Visibility = Visibility.Visible;
				proload.Offset = 0;
				proload.Can = true;
				CheckNuller();

				LoadContent();
			}
		}

		/// <summary>
		/// Opens a light-dismiss popup whose add button is enabled only while the text box has
		/// text; a click or Enter calls CreateLink. Checking IsOpen stops Enter from adding again
		/// once the popup has closed. Focus waits one tick so the box is in the tree.
		/// </summary>
		async void AddLink(object sender, TappedRoutedEventArgs e)
		{
			var popup = new AdvancedPopup() { IsLightDismissEnabled = true };
			var border = new Border
			{
				Width = 422,
				Height = 166,
				BorderThickness = new Thickness(2),
				BorderBrush = Brushes.VK_58_72_89,
				Background = Brushes.VK_White
			};
			var grid = new Grid();
			grid.Children.Add(new TextBlock
			{
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_58_72_89,
				Text = Localizations.PasteVKLink,
				Margin = new Thickness(20, 21, 0, 0)
			});
			var tbx = new TextBox
			{
				VerticalAlignment = VerticalAlignment.Top,
				IsColorFontEnabled = false,
				IsSpellCheckEnabled = false,
				IsTextPredictionEnabled = false,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Height = 32,
				Margin = new Thickness(20, 60, 20, 0),
				Style = (Style)Application.Current.Resources["TextBoxStyle"]
			};
			var btn = new Button
			{
				VerticalAlignment = VerticalAlignment.Bottom,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 0, 17, 17),
				Content = Localizations.AddLink,
				Style = (Style)Application.Current.Resources["QButtonStyleDis"],
				IsEnabled = false
			};
			grid.Children.Add(tbx);
			grid.Children.Add(btn);
			CursorEffect.Set(btn);
			// The left edge follows the add button's position; the top is fixed at 87.
			popup.Margin = new Thickness(Functions.GetPopupMargin(422, 166, Functions.GetRealRect(filter_btn), ref popup).Left, 87, 0, 0);
			popup.Child = border;
			border.Child = grid;
			popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };
			popup.IsOpen = true;

			tbx.TextChanged += (o, y) =>
			{
				btn.IsEnabled = tbx.Text != "";
			};
			btn.Click += (o, y) =>
			{
				CreateLink(popup, tbx.Text);
			};
			tbx.KeyDown += (o, y) =>
			{
				if (y.Key == VirtualKey.Enter && tbx.Text != "" && popup.IsOpen)
				{
					CreateLink(popup, tbx.Text);
				}
			};
			await Task.Delay(1);
			tbx.Focus(FocusState.Programmatic);
		}

		/// <summary>
		/// Closes the popup and sends one execute script that adds the escaped link and reads back
		/// one link, returning both results. On a result of 1, the first returned link is inserted
		/// at the top of the list and Offset grows by one, so the shifted server list does not
		/// return an already loaded item again. Errors and stale sessions leave the list unchanged.
		/// </summary>
		async void CreateLink(AdvancedPopup popup, string p)
		{
			var session = mode_session;
			popup.IsOpen = false;
			try
			{
				var json = JToken.Parse(await API.execute.run(@"var a=API.fave.addLink({link:""" + Functions.PrepareForExecute(p) + @"""});var b=API.fave.getLinks({count:1});return[a,b];"))["response"];
				if ((int)json[0] == 1)
				{
					var lnk = json[1]["items"][0];
					var fr = new ItemsViewItem() { Content = CommunitiesGroup.Get(lnk, hoverPressed, true, false), FixedHeight = 120, FixedWidth = 360 };
					new LongRightTapped(fr.Content).Holding += (o, e) =>
					{
						OnHolding(fr.Content, fr);
					};
					fr.Content.Tapped += (o, e) =>
					{
						if (!selected.Contains(fr))
							Links.OpenLink(new Uri((string)lnk["url"]), false, false);
					};

					viewer_content.Visibility = Visibility.Visible;

					if (mode_session != session)
						return;
					var last_im_count = list.ItemsCollection.Count;
					list.InsertItems(0, new List<ItemsViewItem> { fr });
					if (last_im_count == 0)
						Animations.EnterContent(viewer_content, 20, 0, false);
					else
						Animations.ItemsViewAdding(list, last_im_count, -1);

					CheckNuller();

					proload.Offset++;
				}
			}
			catch { }
		}
	}
}
