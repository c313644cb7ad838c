/*
 * Lets the user pick photos, videos, audios or documents from paged API lists and hands them back
 * as attachment grids to the page that opened the picker. OnNavigatedTo reads the mode, parent,
 * selection cap and comment flag, then sets the layout. It waits for a nonzero page size before
 * the first CreateInfo load. Scrolling loads further pages, gated by proload. Tapping or holding
 * an item toggles it in `selected` through OnHolding. Attach turns each selected item into a grid
 * through GetAttach, adds it to the parent's picker_obj and navigates back, while Cancel only
 * navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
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
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Documents;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Publishing;
using GALDELIX.Interface.Videos;

namespace GALDELIX.Interface.Picker
{
	public sealed class PickerPage : AdvancedPage
	{
		#region Данные

		/// <summary>
		/// Mode string from the navigation parameter; every layout, load and selection branch
		/// compares it against "photo", "video", "audio" or "doc", so any other value skips all of
		/// them.
		/// </summary>
		public string mode;
		/// <summary>
		/// Receiver of the built attachments; ButtonBase_OnClick matches it by exact type against
		/// PublishingPage, MediaViewPage and MessagesPage, so a derived type receives nothing.
		/// </summary>
		private object parent;
		/// <summary>
		/// Selection cap; OnHolding ignores a new selection once selected.Count equals it, but
		/// deselecting is always allowed.
		/// </summary>
		private int max;
		/// <summary>
		/// Number of items requested per API call; it is also what proload.Offset advances by after
		/// each successful load, and it is recomputed for the current mode on every resize.
		/// </summary>
		public int partion;
		public int search_session;
		/// <summary>
		/// Set while one CurrentOnSizeChanged call is waiting for this page to become current;
		/// later calls during that wait only refresh partion and return.
		/// </summary>
		private bool is_size_change_need;

		public Grid list_bck;
		public Grid list_bck_search;
		public Grid viewer_content;
		public Grid viewer_content_search;
		public TextBlock header;
		public TextBlock nuller;
		public ProgressBar progress_b;
		public ScrollViewer viewer;
		public ScrollViewer viewer_search;
		public ItemsView list;
		public ItemsView list_search;
		private Button att_btn;
		private Button att_cancel;
		/// <summary>
		/// Passed unchanged to GetAttach for every attachment built on Attach.
		/// </summary>
		private bool comment;
		public PageSearchBox searcher;

		/// <summary>
		/// The list the search fills.
		/// </summary>
		public ItemsView mediaList_Search => list_search;

		/// <summary>
		/// Paging state for the main list: Offset is the next request's start, and Can allows the
		/// next request. Can is cleared before a load starts and set again from the server count
		/// after a load succeeds, so scroll events cannot start overlapping requests.
		/// </summary>
		public readonly Proload proload = new Proload();
		/// <summary>
		/// Same paging gate for the search list; only Viewer_search_OnViewChanged reads and clears
		/// it here.
		/// </summary>
		public readonly Proload proload_search = new Proload();

		public readonly HoverPressed hoverPressed = new HoverPressed();

		/// <summary>
		/// Selected items in the order they were picked; ButtonBase_OnClick builds attachments in
		/// this order.
		/// </summary>
		private readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();

		#endregion

		#region Шаблон

		/// <summary>
		/// mode is still null here, so the initial size-change call cannot pick a page size;
		/// OnNavigatedTo calls it again after setting mode.
		/// </summary>
		public PickerPage()
		{
			InitializeComponent();

			StaticObjects.Window.Changed += CurrentOnSizeChanged;
			CurrentOnSizeChanged(null, null);
		}

		/// <summary>
		/// Builds the whole visual tree in code. There are two parallel scroll areas, each a
		/// background grid under an ItemsView: one for the full list and one for search results,
		/// and the search one starts collapsed. Attach starts disabled and is only enabled by
		/// OnHolding.
		/// </summary>
		private void InitializeComponent()
		{
			var content = new Grid { Background = Brushes.VK_237_242_247 };
			header = new TextBlock
			{
				FontSize = 36.667,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_58_72_89,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				IsTapEnabled = true,
				Margin = new Thickness(78, 47, 60, 0),
				TextTrimming = TextTrimming.CharacterEllipsis,
			};
			searcher = new PageSearchBox { Hint = Localizations.StartTypingTheTitle, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(80, 51, 60, 0) };
			var bottom_bar = new Grid { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Height = 120 };
			bottom_bar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			bottom_bar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			att_btn = new Button { Content = Localizations.Attach, Style = (Style)Application.Current.Resources["QButtonStyleDis"], Margin = new Thickness(0, -2, 14, 0), IsEnabled = false };
			att_cancel = new Button { Content = Localizations.Cancel, Margin = new Thickness(0, -2, 60, 0), Style = (Style)Application.Current.Resources["QButtonStyleDop"] };
			bottom_bar.Children.Add(att_btn);
			bottom_bar.Children.Add(att_cancel);
			Grid.SetColumn(att_btn, 0);
			Grid.SetColumn(att_cancel, 1);
			CursorEffect.Set(att_btn);
			CursorEffect.Set(att_cancel);

			att_btn.Click += ButtonBase_OnClick;
			att_cancel.Click += ButtonBase_OnClick2;
			progress_b = new ProgressBar { MinHeight = 5, Margin = new Thickness(0, 2, 0, 0), IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Top, Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"] };
			viewer = new ScrollViewer { Margin = new Thickness(0, 108, 0, 120), Style = (Style)Application.Current.Resources["ViewerHorizontal"] };
			viewer_content = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(80, 2, 60, 0), Visibility = Visibility.Collapsed };
			list_bck = new Grid { Background = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
			list = new ItemsView { Padding = new Thickness(0, 0, 10, 0) };

			viewer_content.Children.Add(list_bck);
			viewer_content.Children.Add(list);
			viewer.Content = viewer_content;

			viewer_search = new ScrollViewer { Margin = new Thickness(0, 108, 0, 120), Style = (Style)Application.Current.Resources["ViewerHorizontal"], Visibility = Visibility.Collapsed };
			viewer_content_search = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(80, 2, 60, 0) };
			list_bck_search = new Grid { Background = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
			list_search = new ItemsView { Padding = new Thickness(0, 0, 10, 0) };

			viewer_content_search.Children.Add(list_bck_search);
			viewer_content_search.Children.Add(list_search);
			viewer_search.Content = viewer_content_search;

			nuller = new TextBlock
			{
				Margin = new Thickness(100, 130, 0, 0),
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_139_143_148,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Visibility = Visibility.Collapsed,
			};

			content.Children.Add(header);
			content.Children.Add(searcher);
			content.Children.Add(bottom_bar);
			content.Children.Add(progress_b);
			content.Children.Add(viewer);
			content.Children.Add(viewer_search);
			content.Children.Add(nuller);

			searcher.Box.TextChanged += delegate(object o, TextChangedEventArgs y)
			{
				PickerSearch.BoxOnTextChanged(this, o);
			};

			// Курсоры
			CursorEffect.Set(header);

			// Нажатия на кнопки
			header.Tapped += Header_OnTapped;

			// Предзагрузка
			Functions.CreateProloading(viewer, Viewer_OnViewChanged);
			Functions.CreateProloading(viewer_search, Viewer_search_OnViewChanged);

			// Применение курсоров в коде
			hoverPressed.Set(header, delegate { header.Opacity = 0.8; }, delegate { header.Opacity = 1; }, delegate { header.Opacity = 0.4; });

			Content = content;

			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			// Escape navigates back only when Functions.IsTopPopup() reports true, and it is
			// marked handled.
			if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup())
			{
				StaticObjects.RootFrame.GoBack();
				e.Handled = true;
			}

			var focused = FocusManager.GetFocusedElement();
			// Exact type matching means subclasses of these text controls do not block scrolling.
			// An Escape handled above also returns here, so it never scrolls.
			if (focused != null && (focused.GetType() == typeof(TextBox) || focused.GetType() == typeof(PasswordBox) || focused.GetType() == typeof(EmojiTextBox) || focused.GetType() == typeof(RichEditBox) || focused.GetType() == typeof(PageSearchBox) || e.Handled)) return;
			if (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this) return;

			if (e.EventType == CoreAcceleratorKeyEventType.KeyDown)
			{
				// Back and key code 166 are marked handled on key down, yet they still reach
				// ScrollByKey below.
				if (e.VirtualKey == VirtualKey.Back || (int)e.VirtualKey == 166)
					e.Handled = true;
			}
			// Scrolls whichever viewer is visible; viewer_search is used whenever the main viewer
			// is not visible.
			Functions.ScrollByKey(viewer.Visibility == Visibility.Visible ? viewer : viewer_search, e, null, this);
		}

		private async void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			// Page size is refreshed on every call, even while another call is already waiting
			// below.
			if (mode == "photo")
				partion = Functions.GetPartion(35);
			if (mode == "video")
				partion = Functions.GetPartion(30);
			if (mode == "audio")
				partion = Functions.GetPartion(50);
			if (mode == "doc")
				partion = Functions.GetPartion(40);
			if (is_size_change_need)
				return;
			is_size_change_need = true;
			// Polls every 100 ms until this page is the root frame's current page or the page is
			// no longer actual.
			while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
				await Task.Delay(100);
			if (is_actual_page)
			{
				is_size_change_need = false;
				UpdateTemplate();
				// Loads more when the page size grew past what has been requested. For example, if
				// partion is 40 and Offset is 30, another request starts at offset 30, provided no
				// request is in flight.
				if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
				{
					progress_b.Visibility = Visibility.Visible;
					proload.Can = false;
					CreateInfo();
				}
				if (viewer_content.Visibility == Visibility.Visible || viewer_content_search.Visibility == Visibility.Visible)
					CheckNuller();
			}
		}

		/// <summary>
		/// Applies per-mode sizes to both scroll areas together. Photo and doc show a white
		/// background at least as wide as the content width minus 140. Video and audio hide the
		/// background and re-measure visible lists through VideosCompress.CheckHeights, with item
		/// size arguments 206/208 and 73/75. It always finishes with CheckHeaderButton.
		/// </summary>
		private void UpdateTemplate()
		{
			viewer_content.VerticalAlignment = viewer_content_search.VerticalAlignment = VerticalAlignment.Top;
			list.Padding = list_search.Padding = new Thickness(0, 0, 10, 0);
			if (mode == "photo")
			{
				list_bck.Visibility = list_bck_search.Visibility = Visibility.Visible;
				list_bck.MinWidth = list_bck_search.MinWidth = StaticObjects.Window.ContentWidth - 140;
				viewer_content.Margin = viewer_content_search.Margin = new Thickness(80, 0, 60, 38);
				viewer_content.Height = viewer_content_search.Height = StaticObjects.Window.Height - 266;
				partion = Functions.GetPartion(35);
				nuller.Margin = new Thickness(100, 130, 0, 0);
			}
			else
				nuller.Margin = new Thickness(80, 110, 0, 0);
			if (mode == "video")
			{
				list_bck.Visibility = list_bck_search.Visibility = Visibility.Collapsed;
				viewer_content.Margin = viewer_content_search.Margin = new Thickness(78, 0, 51, 36);
				list.Padding = list_search.Padding = new Thickness(2, 2, 10, 0);
				viewer_content.Height = viewer_content_search.Height = StaticObjects.Window.Height - 250;
				if (viewer_content.Visibility == Visibility.Visible)
					VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + viewer.Margin.Bottom, true, 206, 208);
				if (viewer_content_search.Visibility == Visibility.Visible)
					VideosCompress.CheckHeights(list_search, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + viewer.Margin.Bottom, true, 206, 208);
				partion = Functions.GetPartion(30);
			}
			if (mode == "audio")
			{
				list_bck.Visibility = list_bck_search.Visibility = Visibility.Collapsed;
				viewer_content.Margin = viewer_content_search.Margin = new Thickness(78, 0, 51, 34);
				list.Padding = list_search.Padding = new Thickness(2, 2, 10, 0);
				viewer_content.Height = viewer_content_search.Height = StaticObjects.Window.Height - 250;
				if (viewer_content.Visibility == Visibility.Visible)
					VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + 120, false, 73, 75);
				if (viewer_content_search.Visibility == Visibility.Visible)
					VideosCompress.CheckHeights(list_search, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + 120, false, 73, 75);
				partion = Functions.GetPartion(50);
			}
			if (mode == "doc")
			{
				list_bck.Visibility = list_bck_search.Visibility = Visibility.Visible;
				list_bck.MinWidth = list_bck_search.MinWidth = StaticObjects.Window.ContentWidth - 140;
				viewer_content.Margin = viewer_content_search.Margin = new Thickness(80, 0, 60, 38);
				viewer_content.Height = viewer_content_search.Height = StaticObjects.Window.Height - 266;
				partion = Functions.GetPartion(40);
			}
			CheckHeaderButton();
		}

		/// <summary>
		/// Decides whether the search box fits beside the header. If header width, searcher width
		/// and 200 together exceed the content width, the searcher is snapped to the header and the
		/// header's right margin grows to 148. For example, 600 + 400 + 200 = 1200 snaps the
		/// searcher at a content width of 1100.
		/// </summary>
		public async void CheckHeaderButton()
		{
			if (searcher.Visibility == Visibility.Collapsed)
				header.Margin = new Thickness(78, 47, 60, 0);
			else
			{
				await Task.Delay(50);
				searcher.IsSnapped = null;
				header.Margin = new Thickness(78, 47, 60, 0);
				header.UpdateLayout();
				searcher.UpdateLayout();
				// ActualWidth stays 0 until layout has run, so it polls every 50 ms before
				// comparing widths.
				while (header.ActualWidth == 0 || searcher.ActualWidth == 0)
				{
					await Task.Delay(50);
					header.UpdateLayout();
					searcher.UpdateLayout();
				}
				if (header.ActualWidth + searcher.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
				{
					searcher.IsSnapped = new FrameworkElement[] { header };
					header.Margin = new Thickness(78, 47, 148, 0);
				}
			}
		}

		public override async void OnNavigatedTo(NavigationEventArgs e)
		{
			// Parameter must be an object[] of mode string, parent, int cap and bool comment flag;
			// otherwise the casts throw.
			var par = (object[])e.Parameter;
			// Removing before adding keeps a single subscription from this instance even though
			// the constructor already added one.
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
			mode = (string)par[0];
			parent = par[1];
			max = (int)par[2];
			comment = (bool)par[3];
			switch (mode)
			{
				case "photo":
					header.Text = Localizations.AllPhotos;
					nuller.Text = Localizations.NoPhotos;
					// Photo and doc modes hide the search box; video and audio keep it.
					searcher.Visibility = Visibility.Collapsed;
					break;
				case "video":
					header.Text = Localizations.AllVideos;
					nuller.Text = Localizations.NoVideos;
					break;
				case "audio":
					header.Text = Localizations.AllAudios;
					nuller.Text = Localizations.NoAudios;
					break;
				case "doc":
					header.Text = Localizations.AllDocuments;
					nuller.Text = Localizations.NoDocuments;
					searcher.Visibility = Visibility.Collapsed;
					break;
			}
			// mode is set before this and the next call so they choose the mode's sizes and page
			// size.
			UpdateTemplate();
			CurrentOnSizeChanged(null, null);
			Animations.FeatheredEnter(new List<FrameworkElement> { header, searcher, list, list_search, att_btn, att_cancel }, true);
			// Starts the first load only once partion is nonzero.
			while (partion == 0)
				await Task.Delay(1);
			CreateInfo();
		}

		private static void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
		{
			// Cancel leaves the parent's picker_obj untouched.
			StaticObjects.RootFrame.GoBack();
		}

		public void ImgBtnOnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Marking the tap handled keeps it from bubbling; clearing the text fires the search
			// box's TextChanged handler, which calls PickerSearch.
			e.Handled = true;
			searcher.Box.Text = "";
		}
		#endregion

		#region Взаимодействие
		
		/// <summary>
		/// Отправить пользовательский запрос и создать новые объекты
		/// </summary>
		private async void CreateInfo()
		{
			var error = false;
			
			// Count captured before adding, so the animation knows where new items start; 0 means
			// this is the first load.
			var res_count = list.ItemsCollection.Count;
			var all = new List<ItemsViewItem>();

			try
			{
				JToken data = null;

				// Фото
				if (mode == "photo")
				{
					// Requests partion items starting at proload.Offset for API.UserId. The
					// "response" object must hold "items" and "count", or the catch below retries.
					data = JToken.Parse(await GALDELIX.Common.Core.API.photos.getAll(GALDELIX.Common.Core.API.UserId, partion + "", proload.Offset + "", "1", "0"))["response"];
					foreach (var token in data["items"].Select(a => PhotosObjects.GetPhoto((string)a["owner_id"], (string)a["id"], ImagesCache.Get(Functions.GetSize(a["sizes"], "x")[0], false), Functions.GetMaxPhotoSize(a["sizes"]), hoverPressed, true, null, list, null, null, this, a, true)))
					{
						// Both long press and tap only toggle selection; items are not opened from
						// the picker.
						new LongRightTapped(token.Content).Holding += delegate { OnHolding(token); };
						token.Content.Tapped += delegate { OnHolding(token); };
						all.Add(token);
					}
				}

				// Видео
				if (mode == "video")
				{
					data = JToken.Parse(await API.video.get(API.UserId, partion + "", proload.Offset + "", null, null, null, null))["response"];
					foreach (var token in data["items"].Select(a => VideosVideo.Create(a, this, true, hoverPressed, "unknown", true)))
					{
						new LongRightTapped(token.Content).Holding += delegate { OnHolding(token); };
						token.Content.Tapped += delegate { OnHolding(token); };
						all.Add(token);
					}
				}

				// Аудио
				if (mode == "audio")
				{
					data = JToken.Parse(await API.audio.get(API.UserId, partion + "", proload.Offset + "", null, null))["response"];
					foreach (var token in data["items"].Select(a => AudiosAudio.GetAudio(a, false, hoverPressed)))
					{
						new LongRightTapped(token.Content).Holding += delegate { OnHolding(token); };
						token.Content.Tapped += delegate { OnHolding(token); };
						all.Add(token);
					}
				}

				// Файлы
				if (mode == "doc")
				{
					data = JToken.Parse(await API.docs.get(partion + "", proload.Offset + "", null))["response"];
					// Documents get a fixed 360 by 80 cell around the row built by
					// DocumentsPage.GetDoc.
					foreach (var token in data["items"].Select(a => new ItemsViewItem { FixedWidth = 360, FixedHeight = 80, Content = DocumentsPage.GetDoc(a, hoverPressed, API.UserId) }))
					{
						new LongRightTapped(token.Content).Holding += delegate { OnHolding(token); };
						token.Content.Tapped += delegate { OnHolding(token); };
						all.Add(token);
					}
				}
				viewer_content.Visibility = Visibility.Visible;
				list.AddItems(all);
				progress_b.Visibility = Visibility.Collapsed;
				// Анимация
				if (mode == "photo" || mode == "doc")
				{
					// Photo and doc play a whole-content entrance on the first page and an adding
					// animation from the old count on later pages.
					if (res_count == 0)
						Animations.EnterContent(viewer_content, 20, 0);
					else
						Animations.ItemsViewAdding(list, res_count);
				}
				if (mode == "video")
				{
					VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + viewer.Margin.Bottom, true, 206, 208);
					// Video and audio pass -1 to ItemsViewAdding on the first page instead of 0.
					Animations.ItemsViewAdding(list, res_count == 0 ? -1 : res_count);
				}
				if (mode == "audio")
				{
					VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, viewer_content.Margin.Bottom + 120, false, 73, 75);
					Animations.ItemsViewAdding(list, res_count == 0 ? -1 : res_count);
				}
				CheckNuller();
				// Offset advances by partion even when fewer items came back. With count 95 and
				// partion 40, loads start at 0, 40 and 80, then Offset reaches 120 and Can becomes
				// false.
				proload.Offset += partion;
				proload.Can = (int)data["count"] > proload.Offset;
			}
			catch
			{
				// Any failure (request, parse or missing key) lands here before Offset moves, so
				// the retry asks for the same page while Can stays false.
				error = true;
			}
			// Each failure schedules another attempt after 500 ms for as long as the page is still
			// actual.
			if (error && is_actual_page)
			{
				await Task.Delay(500);
				CreateInfo();
			}
		}

		/// <summary>
		/// Toggles one item's selected look and membership by fixed child positions inside its
		/// Grid, which must match how each mode's item was built. Photo reads the state from the
		/// last child's visibility and toggles the last three children. The other modes compare
		/// Background by reference against the highlight brush. After every call, Attach is enabled
		/// exactly when something is selected.
		/// </summary>
		public void OnHolding(ItemsViewItem res)
		{
			var tag = (Grid)res.Content;
			var cn = ((IList<UIElement>)tag.Children).Count - 1;
			switch (mode)
			{
				case "photo":
					{
						if (((IList<UIElement>)tag.Children)[cn].Visibility == Visibility.Collapsed)
						{
							if (selected.Count == max)
								return;
							var ch = ((IList<UIElement>)tag.Children)[cn];
							var ch1 = ((IList<UIElement>)tag.Children)[cn - 1];
							((IList<UIElement>)tag.Children)[cn - 2].Visibility = ch1.Visibility = ch.Visibility = Visibility.Visible;
							selected.Add(res);
						}
						else
						{
							var ch = ((IList<UIElement>)tag.Children)[cn];
							var ch1 = ((IList<UIElement>)tag.Children)[cn - 1];
							((IList<UIElement>)tag.Children)[cn - 2].Visibility = ch1.Visibility = ch.Visibility = Visibility.Collapsed;
							selected.Remove(res);
						}
					}
					break;
				case "video":
					{
						if (tag.Background != Brushes.VK_88_133_184)
						{
							if (selected.Count == max)
								return;
							tag.Background = Brushes.VK_88_133_184;
							((TextBlock)((IList<UIElement>)tag.Children)[2]).Foreground = Brushes.VK_White;
							((TextBlock)((IList<UIElement>)tag.Children)[3]).Foreground = Brushes.VK_188_205_224;
							var ch = ((IList<UIElement>)tag.Children)[6];
							((IList<UIElement>)tag.Children)[5].Visibility = ch.Visibility = Visibility.Visible;
							selected.Add(res);
						}
						else
						{
							tag.Background = Brushes.VK_White;
							((TextBlock)((IList<UIElement>)tag.Children)[2]).Foreground = Brushes.VK_71_116_168;
							((TextBlock)((IList<UIElement>)tag.Children)[3]).Foreground = Brushes.VK_139_143_148;
							var ch = ((IList<UIElement>)tag.Children)[6];
							((IList<UIElement>)tag.Children)[5].Visibility = ch.Visibility = Visibility.Collapsed;
							selected.Remove(res);
						}
					}
					break;
				case "audio":
					{
						var stack = (Grid)((IList<UIElement>)tag.Children)[1];
						if (tag.Background != Brushes.VK_88_133_184)
						{
							if (selected.Count == max)
								return;
							tag.Background = Brushes.VK_88_133_184;
							((TextBlock)((IList<UIElement>)tag.Children)[0]).Foreground = Brushes.VK_White;
							((TextBlock)((IList<UIElement>)stack.Children)[0]).Foreground = ((TextBlock)((IList<UIElement>)stack.Children)[1]).Foreground = Brushes.VK_188_205_224;
							var ch = ((IList<UIElement>)tag.Children)[2];
							((IList<UIElement>)tag.Children)[3].Visibility = ch.Visibility = Visibility.Visible;
							selected.Add(res);
						}
						else
						{
							tag.Background = Brushes.VK_White;
							((TextBlock)((IList<UIElement>)tag.Children)[0]).Foreground = Brushes.VK_71_116_168;
							((TextBlock)((IList<UIElement>)stack.Children)[0]).Foreground = ((TextBlock)((IList<UIElement>)stack.Children)[1]).Foreground = Brushes.VK_139_143_148;
							var ch = ((IList<UIElement>)tag.Children)[2];
							((IList<UIElement>)tag.Children)[3].Visibility = ch.Visibility = Visibility.Collapsed;
							selected.Remove(res);
						}
					}
					break;
				case "doc":
					{
						if (tag.Background != Brushes.VK_88_133_184)
						{
							if (selected.Count == max)
								return;
							tag.Background = Brushes.VK_88_133_184;
							((TextBlock)((IList<UIElement>)tag.Children)[1]).Foreground = Brushes.VK_White;
							((TextBlock)((IList<UIElement>)tag.Children)[2]).Foreground = Brushes.VK_188_205_224;
							var ch = ((IList<UIElement>)tag.Children)[3];
							((IList<UIElement>)tag.Children)[4].Visibility = ch.Visibility = Visibility.Visible;
							selected.Add(res);
						}
						else
						{
							// Document rows deselect back to transparent, unlike the white used by
							// video and audio.
							tag.Background = Brushes.VK_Transparent;
							((TextBlock)((IList<UIElement>)tag.Children)[1]).Foreground = Brushes.VK_Black;
							((TextBlock)((IList<UIElement>)tag.Children)[2]).Foreground = Brushes.VK_139_143_148;
							var ch = ((IList<UIElement>)tag.Children)[3];
							((IList<UIElement>)tag.Children)[4].Visibility = ch.Visibility = Visibility.Collapsed;
							selected.Remove(res);
						}
					}
					break;
			}
			att_btn.IsEnabled = selected.Count > 0;
		}

		public void CheckNuller()
		{
			// The empty-state text shows only when no load is running and both lists are empty;
			// its entrance animation plays only on the change from collapsed.
			if (progress_b.Visibility == Visibility.Collapsed && list.ItemsCollection.Count == 0 && list_search.ItemsCollection.Count == 0)
			{
				if (nuller.Visibility == Visibility.Collapsed)
				{
					nuller.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement> { nuller });
				}
			}
			else
				nuller.Visibility = Visibility.Collapsed;
		}

		private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Scrolls the visible viewer back to horizontal offset 0; UpdateLayout runs first so
			// ChangeView uses the current extent.
			if (viewer.Visibility == Visibility.Visible)
			{
				viewer.UpdateLayout();
				viewer.ChangeView(0, null, null);
			}
			else
			{
				viewer_search.UpdateLayout();
				viewer_search.ChangeView(0, null, null);
			}
		}

		private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			// Functions.CreateProloading calls this while scrolling; the Can gate lets only one
			// request run at a time.
			if (!proload.Can)
				return;
			progress_b.Visibility = Visibility.Visible;
			proload.Can = false;
			CreateInfo();
		}

		private void Viewer_search_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (!proload_search.Can)
				return;
			progress_b.Visibility = Visibility.Visible;
			proload_search.Can = false;
			// Continues the search through PickerSearch with a null sender, rather than the text
			// box that TextChanged passes.
			PickerSearch.BoxOnTextChanged(this, null);
		}

		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			// Photo mode never assigns this, so photo attachments get null data.
			string[] tg = null;
			foreach (var result in selected)
			{
				if (mode == "video")
					tg = new[] { ((TextBlock)((IList<UIElement>)((Grid)((IList<UIElement>)result.Content.Children)[4]).Children)[0]).Text };
				if (mode == "doc")
					tg = new[] { ((TextBlock)((IList<UIElement>)result.Content.Children)[1]).Text, ((TextBlock)((IList<UIElement>)result.Content.Children)[2]).Text };
				if (mode == "audio")
					tg = new[] { ((TextBlock)((IList<UIElement>)result.Content.Children)[0]).Text, ((TextBlock)((IList<UIElement>)((Grid)((IList<UIElement>)result.Content.Children)[1]).Children)[0]).Text };
				// Video passes its thumbnail from child 1 as the background image; other modes
				// pass null, so photo falls back to the image stored at tg[2].
				var grid = GetAttach(mode, hoverPressed, (string[]) result.Content.Tag, tg, comment, mode == "video" ? ((BImage)((IList<UIElement>) result.Content.Children)[1]).Source : null);
				if (parent.GetType() == typeof (PublishingPage))
					((PublishingPage)parent).picker_obj.Add(grid);
				if (parent.GetType() == typeof(MediaViewPage))
					((MediaViewPage)parent).picker_obj.Add(grid);
				if (parent.GetType() == typeof (MessagesPage))
					((MessagesPage)parent).picker_obj.Add(grid);
			}
			// Returns after adding every selected attachment; with nothing selected, Attach is
			// disabled and this is not reached by a click.
			StaticObjects.RootFrame.GoBack();
		}

		/// <summary>
		/// Builds one attachment grid from identifier parts in tg. Photo, video, audio and doc keys
		/// are the mode, tg[0], an underscore and tg[1]: tg {"5","12"} in video gives "video5_12".
		/// Map swaps decimal commas for dots, so "55,7" and "37,6" become "55.7,37.6". Link, post
		/// and fwd pass tg[0] as is. An unknown mode gets an empty Grid.
		/// </summary>
		public static Grid GetAttach(string mode, HoverPressed hoverPressed, string[] tg, string[] data = null, bool comment = false, BitmapImage bck = null, bool bold_dop = false)
		{
			switch (mode)
			{
				case "photo":
					return PublishingAttach.GetAtt(bck ?? ImagesCache.Get(tg[2], false), "photo" + tg[0] + "_" + tg[1], hoverPressed, null, comment, bold_dop);
				case "video":
					return PublishingAttach.GetAtt(bck, "video" + tg[0] + "_" + tg[1], hoverPressed, data, comment, bold_dop);
				case "audio":
					return PublishingAttach.GetAtt(ImagesCache.Empty, "audio" + tg[0] + "_" + tg[1], hoverPressed, data, comment, bold_dop);
				case "doc":
					return PublishingAttach.GetAtt(ImagesCache.Empty, "doc" + tg[0] + "_" + tg[1], hoverPressed, data, comment, bold_dop);
				case "map":
					return PublishingAttach.GetAtt(ImagesCache.Empty, tg[0].Replace(',', '.') + "," + tg[1].Replace(',', '.'), hoverPressed, null, comment, bold_dop);
				case "link":
					return PublishingAttach.GetAtt(ImagesCache.Empty, tg[0], hoverPressed, data, comment, bold_dop);
				case "post":
					return PublishingAttach.GetAtt(ImagesCache.Empty, tg[0], hoverPressed, data, comment, bold_dop);
				case "fwd":
					return PublishingAttach.GetAtt(ImagesCache.Empty, tg[0], hoverPressed, data, comment, bold_dop);
			}
			return new Grid();
		}

		public void ClearSelection()
		{
			// Each OnHolding call on a selected item deselects it and removes it from the list, so
			// the loop shrinks it to empty.
			while (selected.Count > 0)
				OnHolding(selected[0]);
		}
		#endregion
    }
}
