/*
 * Shows a page of communities: a header with mode buttons, an optional column of invitations, a
 * paged list of communities and a separate paged search list. The first load sends one combined
 * script for invitations, their inviters and the first page of groups. Later pages come from
 * scroll events through GroupsProload, and search pages come through BoxOnTextChanged. Each
 * request saves mode_session or search_session and compares it after the await, so a response that
 * arrives after the mode or query changed is dropped. Window changes recompute the page size and
 * the header layout, which folds the mode buttons into a menu when space runs short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Interface.Friends;

namespace GALDELIX.Interface.Communities
{
	public sealed partial class CommunitiesPage : AdvancedPage
	{
		/// <summary>
		/// Page size for every list request, taken from Functions.GetPartion(30) and recomputed on
		/// each window change, so the offsets below grow by whatever size was current when each
		/// page loaded.
		/// </summary>
		private int partion;
		public bool is_request_updating;
		private int search_session;
		private int mode_session;

		/// <summary>
		/// Every assignment bumps mode_session, even one that repeats the value, so any CreateInfo
		/// or GroupsProload still awaiting a response for the earlier mode discards it.
		/// </summary>
		public string mode {
			get { return _mode; }
			set {
				_mode = value;
				mode_session++;
			}
		}

		/// <summary>
		/// Can is cleared before a request starts and set again only from the total count in its
		/// response, so repeated scroll events cannot start two loads of the same list at once.
		/// </summary>
		private readonly Proload proload = new Proload();
		private readonly Proload proload_search = new Proload();

		/// <summary>
		/// Compared with API.UserId below to decide whether the invitations column and the mode
		/// buttons apply.
		/// </summary>
		private string uid = API.UserId;
		/// <summary>
		/// Shared by the header title, the invitations row and every community tile made by
		/// CommunitiesGroup.Get.
		/// </summary>
		public readonly HoverPressed hoverPressed = new HoverPressed();

		private string _mode = "all";

		/// <summary>
		/// Set while Current_SizeChanged waits for the page to become current, so later size events
		/// only refresh partion and return.
		/// </summary>
		private bool is_size_change_need;

		// Отрисовка
		public CommunitiesPage()
		{
			InitializeComponent();
			StaticObjects.Window.Changed += Current_SizeChanged;

			// Runs the layout pass once for the starting window size.
			Current_SizeChanged(null, null);
		}

		private Grid viewer_search_content;
		private Grid header_cont;
		private Grid modes;
		public Grid requs;
		public Grid list_cont;
		public Grid viewer_content;
		private ProgressBar progress_b;
		private TextBlock header_s;
		private TextBlock nuller;
		private TextBlock nuller_search;
		private TextBlock proheader;
		public TextBlock req_count;
		private PageSearchBox searcher;
		private Button mode1;
		private Button mode2;
		private Button mode3;
		private ScrollViewer viewer;
		private ScrollViewer viewer_search;
		private ItemsView list;
		private ItemsView list_search;
		public StackPanel requests;
		private Image modes_hide;

		/// <summary>
		/// Builds the whole tree in code. Both scroll viewers sit 110 below the top and swap
		/// visibility between the list and the search. The requests column is 400 wide, and the
		/// list to its right is shifted 410 when that column shows. The mode buttons are placed as
		/// All, Events, Manage in columns 0, 1 and 2. The transparent modes_back behind them
		/// swallows pointer events.
		/// </summary>
		private void InitializeComponent()
		{
			Grid modes_back;
			StackPanel invitations;

			Content = new Grid {
				Background = Brushes.VK_237_242_247,

				Children = {
					(header_cont = new Grid {
						IsTapEnabled = true,
						Background = Brushes.VK_Transparent,
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Left,
						Margin = new Thickness(80, 47, 0, 0),
						ColumnDefinitions = {
							new ColumnDefinition {
								Width = GridLength.Auto
							},

							new ColumnDefinition {
								Width = GridLength.Auto
							}
						},
						Children = {
							(header_s = new TextBlock {
								Text = Localizations.Communities,
								FontSize = 36.667,
								CharacterSpacing = 10,
								FontWeight = FontWeights.Light,
								Foreground = Brushes.VK_58_72_89,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left
							}),

							(proheader = new TextBlock {
								IsColorFontEnabled = false,
								FontSize = 21.333,
								CharacterSpacing = 10,
								FontWeight = FontWeights.Light,
								Foreground = Brushes.VK_139_143_148,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left,
								Margin = new Thickness(20, 14, 0, 0)
							}),

							(modes_hide = new Image {
								Source = ImagesCache.Get("Others/arrowDownDarkBig"),
								Stretch = Stretch.None,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left,
								Margin = new Thickness(18, 18, 0, 0),
								Visibility = Visibility.Collapsed
							}),

							(modes = new Grid {
								Margin = new Thickness(15, 3, 0, 0),
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left,
								Children = {
									(modes_back = new Grid {
										HorizontalAlignment = HorizontalAlignment.Stretch,
										VerticalAlignment = VerticalAlignment.Stretch,
										Margin = new Thickness(-8, -1, 0, -5),
										IsTapEnabled = true,
										Background = Brushes.VK_Transparent
									}),

									new Grid {
										ColumnDefinitions = {
											new ColumnDefinition {
												Width = GridLength.Auto
											},

											new ColumnDefinition {
												Width = GridLength.Auto
											},

											new ColumnDefinition {
												Width = GridLength.Auto
											}
										},

										Children = {
											(mode1 = new Button {
												Content = Localizations.All,
												Style = (Style) Application.Current.Resources["QButtonStyle"],
												Height = 38
											}),

											(mode3 = new Button {
												Content = Localizations.Events,
												Style = (Style) Application.Current.Resources["ButtonStyle"],
												Height = 38
											}),

											(mode2 = new Button {
												Content = Localizations.Manage,
												Style = (Style) Application.Current.Resources["ButtonStyle"],
												Height = 38
											})
										}
									}
								}
							})
						}
					}),

					(progress_b = new ProgressBar {
						MinHeight = 5,
						Margin = new Thickness(0, 2, 0, 0),
						IsIndeterminate = true,
						VerticalAlignment = VerticalAlignment.Top,
						Style = (Style) Application.Current.Resources["ProgressBarStyleCustom"]
					}),

					(searcher = new PageSearchBox {
						Hint = Localizations.StartTypingTheTitle,
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Right,
						Margin = new Thickness(80, 51, 60, 0)
					}),

					(viewer = new ScrollViewer {
						Margin = new Thickness(0, 110, 0, 0),
						Style = (Style) Application.Current.Resources["ViewerHorizontal"],

						Content = (viewer_content = new Grid {
							VerticalAlignment = VerticalAlignment.Top,
							HorizontalAlignment = HorizontalAlignment.Left,
							Margin = new Thickness(80, 0, 60, 38),
							Visibility = Visibility.Collapsed,
							Children = {
								(requs = new Grid {
									Visibility = Visibility.Collapsed,
									Width = 400,
									VerticalAlignment = VerticalAlignment.Stretch,
									HorizontalAlignment = HorizontalAlignment.Left,
									Margin = new Thickness(0, 2, 0, 0),

									RowDefinitions = {
										new RowDefinition {
											Height = GridLength.Auto
										},

										new RowDefinition {
											Height = new GridLength(1, GridUnitType.Star)
										}
									},

									Children = {
										(requests = new StackPanel {
											Background = Brushes.VK_White,

											Children = {
												(invitations = new StackPanel {
													Orientation = Orientation.Horizontal,
													VerticalAlignment = VerticalAlignment.Top,
													HorizontalAlignment = HorizontalAlignment.Left,
													Background = Brushes.VK_White,
													IsTapEnabled = true,
													Margin = new Thickness(19, 21, 0, 4),

													Children = {
														new TextBlock {
															VerticalAlignment = VerticalAlignment.Top,
															HorizontalAlignment = HorizontalAlignment.Left,
															Text = Localizations.Invitations,
															FontSize = 21.333,
															CharacterSpacing = 10,
															FontWeight = FontWeights.Light,
															Foreground = Brushes.VK_139_143_148
														},

														new Grid {
															VerticalAlignment = VerticalAlignment.Top,
															HorizontalAlignment = HorizontalAlignment.Left,
															Background = Brushes.VK_88_133_184,
															Height = 22,
															Margin = new Thickness(14, 1, 0, 0),

															Children = {
																(req_count = new TextBlock {
																	FontSize = 14.667,
																	CharacterSpacing = 20,
																	FontWeight = FontWeights.SemiBold,
																	Foreground = Brushes.VK_White,
																	Margin = new Thickness(7, 3, 6, 0),
																	VerticalAlignment = VerticalAlignment.Top,
																	HorizontalAlignment = HorizontalAlignment.Left
																})
															}
														}
													}
												})
											}
										})
									}
								}),
								(list_cont = new Grid {
									Background = Brushes.VK_White,
									HorizontalAlignment = HorizontalAlignment.Left,
									VerticalAlignment = VerticalAlignment.Stretch,
									Margin = new Thickness(0, 2, 0, 0),
									Children = {
										(list = new ItemsView {
											Padding = new Thickness(0, 0, 20, 0)
										}),

										(nuller = new TextBlock {
											Text = Localizations.NoCommunities,
											Margin = new Thickness(20, 21, 20, 0),
											FontSize = 21.333,
											CharacterSpacing = 10,
											FontWeight = FontWeights.Light,
											Foreground = Brushes.VK_139_143_148,
											VerticalAlignment = VerticalAlignment.Top,
											HorizontalAlignment = HorizontalAlignment.Left
										})
									}
								})
							}
						})
					}),

					(viewer_search = new ScrollViewer {
						Visibility = Visibility.Collapsed,
						Margin = new Thickness(0, 110, 0, 0),
						Style = (Style) Application.Current.Resources["ViewerHorizontal"],

						Content = (viewer_search_content = new Grid {
							Background = Brushes.VK_White,
							HorizontalAlignment = HorizontalAlignment.Left,
							VerticalAlignment = VerticalAlignment.Top,
							Margin = new Thickness(78, 2, 60, 0),

							Children = {
								(list_search = new ItemsView {
									Padding = new Thickness(0, 0, 20, 0)
								}),

								(nuller_search = new TextBlock {
									Text = Localizations.NoResults,
									Margin = new Thickness(20, 21, 20, 0),
									FontSize = 21.333,
									CharacterSpacing = 10,
									FontWeight = FontWeights.Light,
									Foreground = Brushes.VK_139_143_148,
									VerticalAlignment = VerticalAlignment.Top,
									HorizontalAlignment = HorizontalAlignment.Left
								})
							}
						})
					})
				}
			};

			Grid.SetColumn(header_s, 0);
			Grid.SetColumn(proheader, 1);
			Grid.SetColumn(modes_hide, 1);
			Grid.SetColumn(modes, 1);
			Grid.SetColumn(mode1, 0);
			Grid.SetColumn(mode3, 1);
			Grid.SetColumn(mode2, 2);
			Grid.SetRow(requests, 0);

			viewer_content.Height = viewer_search_content.Height = StaticObjects.Window.Height - 148;

			// Прогрузка
			Functions.CreateProloading(viewer, Viewer_OnViewChanged, false, false);
			Functions.CreateProloading(viewer_search, Viewer_search_OnViewChanged, false, false);

			// Наведение
			hoverPressed.Set(header_s, UIElement_OnPointerEntered, UIElement_OnPointerExited, UIElement_OnPointerPressed);
			hoverPressed.Set(invitations, UIElement_OnPointerEntered, UIElement_OnPointerExited, UIElement_OnPointerPressed);
			CursorEffect.Set(header_s, null);
			CursorEffect.Set(modes_hide, null);
			CursorEffect.Set(mode1, null);
			CursorEffect.Set(mode3, null);
			CursorEffect.Set(mode2, null);
			CursorEffect.Set(invitations, null);

			// Клики
			header_s.Tapped += Header_OnTapped;
			invitations.Tapped += UIElement_OnTappedR;
			mode1.Click += ButtonBase_OnClick1;
			mode3.Click += ButtonBase_OnClick3;
			mode2.Click += ButtonBase_OnClick2;

			modes_back.Tapped += UIElement_OnPointerHandleC2;
			modes_back.PointerCanceled += UIElement_OnPointerHandleC;
			modes_back.PointerCaptureLost += UIElement_OnPointerHandleC;
			modes_back.PointerEntered += UIElement_OnPointerHandleC;
			modes_back.PointerExited += UIElement_OnPointerHandleC;
			modes_back.PointerPressed += UIElement_OnPointerHandleC;
			modes_back.PointerReleased += UIElement_OnPointerHandleC;
			searcher.Box.TextChanged += BoxOnTextChanged;

			// Клавиши
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
		{
			// The search viewer is scrolled whenever the main viewer is hidden.
			Functions.ScrollByKey(viewer.Visibility == Visibility.Visible ? viewer : viewer_search, args, null, this);
		}

		// Проверка на изменения размеров
		private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			partion = Functions.GetPartion(30);

			if (is_size_change_need)
				return;

			is_size_change_need = true;

			// By operator precedence, the wait lasts while the frame has no page at all, or while
			// another page is current and this one is still actual.
			while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
				await Task.Delay(100);
			if (!is_actual_page)
				return;

			is_size_change_need = false;

			// Both contents take the window height less 148; for example, 900 gives 752.
			viewer_search_content.Height = viewer_content.Height = StaticObjects.Window.Height - 148;
			viewer_search_content.Margin = new Thickness(78, 2, 60, 38);
			viewer_search_content.MinWidth = StaticObjects.Window.ContentWidth - 138;

			partion = Functions.GetPartion(30);

			// If the new page size outgrows what is loaded, another page is fetched. For example,
			// offset 30 with partion now 40 loads from offset 30.
			if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
			{
				progress_b.Visibility = Visibility.Visible;
				proload.Can = false;
				GroupsProload();
			}

			if (viewer_content.Visibility == Visibility.Visible)
			{
				// On the own page the invitations column is refreshed with null data, which lets
				// it relayout to the new size.
				if (uid == API.UserId)
					CommunitiesRequests.UpdateRequests(null, null, this);

				CheckNuller();
			}

			CheckMinWidth();

			CheckHeaderButton();
		}

		public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
		{
			// The header, search box and both viewers animate in on every visit, before the loaded
			// check.
			Animations.FeatheredEnter(new List<FrameworkElement> { header_cont, searcher, viewer, viewer_search }, true);
			// The page loads once; coming back to it keeps what it shows.
			if (loaded)
				return;
			loaded = true;
			// A link to the communities one manages (Links: "admin") opens the second mode.
			if ((string)e.Parameter == "admin")
			{
				// This runs before CreateInfo saves mode_session, and it makes Manage the selected
				// button.
				mode = "moder";
				mode1.Style = (Style) Application.Current.Resources["ButtonStyle"];
				mode2.Style = (Style) Application.Current.Resources["QButtonStyle"];
			}
			CreateInfo();
		}

		private bool loaded;

		// Проверка ширины поисковой строки
		private async void CheckHeaderButton()
		{
			// There is nothing to measure while the search box is hidden.
			if (searcher.Visibility == Visibility.Collapsed)
				return;
			await Task.Delay(50);

			// The header is reset to its widest form, unsnapped and titled Communities with
			// proheader shown, so the measurement does not depend on the current state.
			searcher.IsSnapped = null;
			header_cont.Visibility = Visibility.Visible;
			if (uid == API.UserId && header_s.Text != Localizations.Search)
				modes.Visibility = Visibility.Visible;
			modes_hide.Visibility = Visibility.Collapsed;
			header_cont.Margin = new Thickness(80, 47, 0, 0);

			var text = header_s.Text;
			var anim = proheader.Visibility;
			header_s.Text = Localizations.Communities;
			proheader.Visibility = Visibility.Visible;
			header_cont.UpdateLayout();
			searcher.UpdateLayout();

			// A zero width means layout has not happened yet, and the comparison below would then
			// test too small a width.
			while (header_cont.ActualWidth == 0 || searcher.ActualWidth == 0)
			{
				await Task.Delay(50);
				header_cont.UpdateLayout();
				searcher.UpdateLayout();
			}

			// For example, a 700 header plus a 300 search box plus 200 is more than 1100 of
			// content width, so the buttons give way to the arrow that opens the menu in
			// Header_OnTapped. If it is still too wide, the search box snaps to the header, which
			// then keeps 148 free on its right.
			if (header_cont.ActualWidth + searcher.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
				if (modes.Visibility == Visibility.Visible)
				{
					modes.Visibility = Visibility.Collapsed;
					modes_hide.Visibility = Visibility.Visible;
					header_cont.UpdateLayout();
					searcher.UpdateLayout();
				}
			if (header_cont.ActualWidth + searcher.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
			{
				searcher.IsSnapped = new[] { header_cont };
				header_cont.Margin = new Thickness(80, 47, 148, 0);
			}

			// Puts back the title and proheader state that were replaced only for measuring.
			header_s.Text = text;
			proheader.Visibility = anim;
		}

		// Обновление данных
		private async void CreateInfo()
		{
			var session = mode_session;
			bool error = false;

			try
			{
				// The number of invitations fits the window: for a height of 800, (800 - 110 - 38
				// - 66) / 132 rounds to 4. The script returns the invites, their inviters in the
				// genitive case, and the first partion of groups, filtered unless mode is all.
				var response = JToken.Parse(await API.execute.run("" +
					"var d=API.groups.getInvites({count:" +
					Math.Round((StaticObjects.Window.Height - 110 - viewer_content.Margin.Bottom - 66) / 132) +
					"});var e=API.users.get({user_ids:d.items@.invited_by,name_case:\"gen\"});var c=API.groups.get({user_id:" +
					uid + ",extended:1,count:" + partion + ",fields:\"members_count,activity\"" +
					(mode == "all" ? "" : ",filter:\"" + (mode == "moder" ? "moder" : "events") + "\"") + "});return[d,e,c];")
					)["response"];

				viewer_content.Visibility = Visibility.Visible;

				if (mode_session != session)
					return;

				// Another user's groups get no invitations column, so the list starts at the left
				// edge.
				if (uid == API.UserId)
					CommunitiesRequests.UpdateRequests(response[0], response[1], this);
				else
				{
					list_cont.Margin = new Thickness(0, 2, 0, 0);
					CheckMinWidth();
				}

				// The groups result may be a bare array or an object with items and count; the
				// total below is read in the same two ways.
				list.AddItems((response[2].Type == JTokenType.Array ? response[2] : response[2]["items"]).Select(f => new ItemsViewItem {
					FixedWidth = 360,
					FixedHeight = 120,
					Content = CommunitiesGroup.Get(f, hoverPressed, true, false, false, false)
				}).ToList());

				progress_b.Visibility = Visibility.Collapsed;

				CheckNuller();

				proload.Offset += partion;
				// For example, with partion 30 and a total of 45, the offset becomes 30 and Can
				// stays true; the next page makes it 60 and Can false.
				proload.Can = (response[2].Type == JTokenType.Array ? response[2].Count() : (int) response[2]["count"]) > proload.Offset;

				Animations.ColumnsAdding(new List<UIElement> { requs, list_cont });

			} catch
			{
				error = true;
			}

			// Failures retry every 500 ms, and only while the page is actual and the mode is
			// unchanged.
			if (error && is_actual_page && mode_session == session)
			{
				await Task.Delay(500);
				CreateInfo();
			}
		}

		// Прогрузка при прокручивании
		private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (proload.Can)
			{
				progress_b.Visibility = Visibility.Visible;
				proload.Can = false;
				GroupsProload();
			}
		}

		// Прогрузка групп
		private async void GroupsProload()
		{
			var session = mode_session;
			// The count is taken before adding, so the animation choice below can tell a first
			// page from a later one.
			var count = list.ItemsCollection.Count;

			bool error = false;

			try
			{
				var response = JToken.Parse(await API.groups.get(
						uid,
						mode == "all" ? null : mode == "moder" ? "moder" : "events",
						partion.ToString(),
						proload.Offset.ToString(),
						"members_count,activity",
						"1"
					))["response"];

				if (mode_session != session)
					return;

				list_cont.Visibility = Visibility.Visible;
				list.AddItems(response["items"].Select(f => new ItemsViewItem {
					FixedWidth = 360,
					FixedHeight = 120,
					Content = CommunitiesGroup.Get(f, hoverPressed, true, false, false, false)
				}).ToList());
				progress_b.Visibility = Visibility.Collapsed;

				// A first page fades the whole list in; later pages animate only the items from
				// index count on.
				if (count == 0)
					Animations.EnterContent(list_cont);
				else Animations.ItemsViewAdding(list, count);

				CheckNuller();

				proload.Offset += partion;
				proload.Can = (int) response["count"] > proload.Offset;
			} catch {
				error = true;
			}

			if (error && is_actual_page && session == mode_session)
			{
				await Task.Delay(500);
				GroupsProload();
			}
		}

		private async void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			if (modes_hide.Visibility == Visibility.Visible)
			{
				// The menu is anchored under the title at x 81, moved 90 further right when Bar is
				// visible.
				var result = await SelectionMenu.ShowAsync(null, new Dictionary<string, string> { { Localizations.All, null }, { Localizations.Events, null }, { Localizations.Manage, null } },
					new Rect {
						X = 81 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0),
						Y = 96,
						Height = 0,
						Width = 0
					}, false);
				if (result != null)
				{
					if (result[0] == Localizations.All)
						ButtonBase_OnClick1(null, null);
					if (result[0] == Localizations.Events)
						ButtonBase_OnClick3(null, null);
					if (result[0] == Localizations.Manage)
						ButtonBase_OnClick2(null, null);
				}
			} else
			{
				// While a search is active the title reads Search, so the tap scrolls the search
				// list to the top instead.
				if (header_s.Text != Localizations.Search)
				{
					viewer.UpdateLayout();
					viewer.ChangeView(0, null, null);
				} else
				{
					viewer_search.UpdateLayout();
					viewer_search.ChangeView(0, null, null);
				}
			}
		}

		private void UIElement_OnTappedR(object sender, TappedRoutedEventArgs e)
		{
			// Passes the invitation count text and two "1" strings to FriendsRequests.
			StaticObjects.RootFrame.Navigate(typeof(FriendsRequests), new[] { req_count.Text, "1", "1" });
		}

		// Проверка пустого списка
		private void CheckNuller()
		{
			// The empty text shows only when no load is running and the list is empty, and it
			// animates only on the switch to visible.
			if (progress_b.Visibility == Visibility.Collapsed && list.ItemsCollection.Count == 0)
			{
				if (nuller.Visibility != Visibility.Visible)
				{
					nuller.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
				}
			} else
			{
				nuller.Visibility = Visibility.Collapsed;
			}
		}

		private void ImgBtnOnTapped(object sender, TappedRoutedEventArgs tappedRoutedEventArgs)
		{
			// The tap is marked handled so it stops here, and clearing the box goes through
			// BoxOnTextChanged's empty-query branch.
			tappedRoutedEventArgs.Handled = true;
			searcher.Box.Text = "";
		}

		// Проверка минимальной ширины
		public void CheckMinWidth()
		{
			// For example, a content width of 1000 with the 410 margin gives 450, while 600 gives
			// -50 and so the 260 floor.
			var mywidth = StaticObjects.Window.ContentWidth - 140 - list_cont.Margin.Left;
			list_cont.MinWidth = mywidth >= 260 ? mywidth : 260;
		}

		private void Viewer_search_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			// Can is cleared first, and the null sender keeps the current query and offset for the
			// next page.
			if (proload_search.Can)
			{
				progress_b.Visibility = Visibility.Visible;
				proload_search.Can = false;
				BoxOnTextChanged(null, null);
			}
		}

		/// <summary>
		/// A text change (sender set) starts a new search; the scroll handler passes null senders
		/// to load the next page of the same one. An empty query brings the communities back.
		/// </summary>
		private async void BoxOnTextChanged(object sender, TextChangedEventArgs e)
		{
			// Only a real text change bumps the session; scroll loads and retries reuse the
			// session already in place.
			if (sender != null)
				search_session++;
			var session = search_session;
			// A short pause lets fast typing end in one request.
			await Task.Delay(50);
			if (session != search_session)
				return;

			var q = searcher.Box.Text.Trim();
			if (q == "")
			{
				viewer.Visibility = Visibility.Visible;
				viewer_search.Visibility = Visibility.Collapsed;
				header_s.Text = Localizations.Communities;
				proheader.Visibility = Visibility.Visible;
				proload_search.Can = false;
				list_search.ClearItems();
				nuller_search.Visibility = Visibility.Collapsed;
				// The progress bar stays visible only if the first load of the main list has not
				// shown its content yet.
				progress_b.Visibility = viewer_content.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
				CheckHeaderButton();
				return;
			}
			if (sender != null)
			{
				viewer.Visibility = Visibility.Collapsed;
				viewer_search.Visibility = Visibility.Visible;
				header_s.Text = Localizations.Search;
				proheader.Visibility = Visibility.Collapsed;
				// A new query starts again from offset 0 with an empty list.
				proload_search.Offset = 0;
				proload_search.Can = false;
				list_search.ClearItems();
				nuller_search.Visibility = Visibility.Collapsed;
				progress_b.Visibility = Visibility.Visible;
				CheckHeaderButton();
			}

			bool error = false;
			try
			{
				var count = list_search.ItemsCollection.Count;
				var response = JToken.Parse(await API.groups.search(q, null, null, null, partion.ToString(), proload_search.Offset.ToString()))["response"];
				if (session != search_session)
					return;
				list_search.AddItems(response["items"].Select(f => new ItemsViewItem {
					FixedWidth = 360,
					FixedHeight = 120,
					Content = CommunitiesGroup.Get(f, hoverPressed, true, false, false, false)
				}).ToList());
				progress_b.Visibility = Visibility.Collapsed;
				if (count == 0)
					Animations.EnterContent(viewer_search_content, 20, 0, false);
				else Animations.ItemsViewAdding(list_search, count);
				proload_search.Offset += partion;
				proload_search.Can = (int) response["count"] > proload_search.Offset;
				// The no-results text follows the list count after every page.
				nuller_search.Visibility = list_search.ItemsCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
			} catch
			{
				error = true;
			}

			// The retry passes a null sender, so it keeps the same query, session and offset.
			if (error && is_actual_page && session == search_session)
			{
				await Task.Delay(500);
				BoxOnTextChanged(null, null);
			}
		}

		private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
		{
			// Clicks are ignored while a load is running or when the mode is already selected.
			if (progress_b.Visibility == Visibility.Collapsed && mode != "all")
			{
				mode = "all";
				mode1.Style = (Style) Application.Current.Resources["QButtonStyle"];
				mode2.Style = (Style) Application.Current.Resources["ButtonStyle"];
				mode3.Style = (Style) Application.Current.Resources["ButtonStyle"];
				// The invitations column comes back only when the count text is not "0". Its 400
				// width plus a 10 gap gives the list margin of 410.
				if (requs.Visibility == Visibility.Collapsed && req_count.Text != "0")
				{
					requs.Visibility = Visibility.Visible;
					list_cont.Margin = new Thickness(requs.Visibility == Visibility.Collapsed ? 0 : 410, 2, 0, 0);
					CheckMinWidth();
					Animations.AddingAnimation(requs);
				}

				ReloadList();
			}
		}

		private void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
		{
			if (progress_b.Visibility == Visibility.Collapsed && mode != "moder")
			{
				mode = "moder";
				mode1.Style = (Style) Application.Current.Resources["ButtonStyle"];
				mode2.Style = (Style) Application.Current.Resources["QButtonStyle"];
				mode3.Style = (Style) Application.Current.Resources["ButtonStyle"];
				// Since the column is hidden just before, the list margin always becomes 0 here.
				requs.Visibility = Visibility.Collapsed;
				list_cont.Margin = new Thickness(requs.Visibility == Visibility.Collapsed ? 0 : 410, 2, 0, 0);
				CheckMinWidth();
				ReloadList();
			}
		}

		private void ButtonBase_OnClick3(object sender, RoutedEventArgs e)
		{
			if (progress_b.Visibility == Visibility.Collapsed && mode != "events")
			{
				mode = "events";
				mode1.Style = (Style) Application.Current.Resources["ButtonStyle"];
				mode2.Style = (Style) Application.Current.Resources["ButtonStyle"];
				mode3.Style = (Style) Application.Current.Resources["QButtonStyle"];
				requs.Visibility = Visibility.Collapsed;
				list_cont.Margin = new Thickness(requs.Visibility == Visibility.Collapsed ? 0 : 410, 2, 0, 0);
				CheckMinWidth();
				ReloadList();
			}
		}

		private void ReloadList()
		{
			// Clearing Can and showing progress first keeps scroll events and CheckNuller quiet
			// until GroupsProload returns the first page.
			proload.Offset = 0;
			proload.Can = false;
			list.ClearItems();
			list_cont.Visibility = Visibility.Collapsed;
			progress_b.Visibility = Visibility.Visible;
			CheckNuller();
			GroupsProload();
		}

		private static void UIElement_OnPointerHandleC(object sender, PointerRoutedEventArgs e)
		{
			// Marking these handled keeps pointer events on the button backing from bubbling to
			// header_cont and further up.
			e.Handled = true;
		}

		private static void UIElement_OnPointerHandleC2(object sender, TappedRoutedEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// A Grid target dims its first three children and needs at least three. Any other element
		/// dims as a whole, to 0.8 on hover, 0.4 on press and back to 1 on exit.
		/// </summary>
		public static readonly Action<FrameworkElement> UIElement_OnPointerEntered = e => {
			if (e.GetType() != typeof(Grid))
				e.Opacity = 0.8;
			else
			{
				var ch1 = ((Grid) e).Children[0];
				var ch2 = ((Grid) e).Children[1];
				var c = ((Grid) e).Children[2].Opacity = 0.8;
				ch2.Opacity = c;
				ch1.Opacity = c;
			}
		};

		public static readonly Action<FrameworkElement> UIElement_OnPointerExited = e => {
			if (e.GetType() != typeof(Grid))
				e.Opacity = 1;
			else
			{
				var ch1 = ((Grid) e).Children[0];
				var ch2 = ((Grid) e).Children[1];
				var c = ((Grid) e).Children[2].Opacity = 1;
				ch2.Opacity = c;
				ch1.Opacity = c;
			}
		};

		public static readonly Action<FrameworkElement> UIElement_OnPointerPressed = e => {
			if (e.GetType() != typeof(Grid))
				e.Opacity = 0.4;
			else
			{
				var ch1 = ((Grid) e).Children[0];
				var ch2 = ((Grid) e).Children[1];
				var c = ((Grid) e).Children[2].Opacity = 0.4;
				ch2.Opacity = c;
				ch1.Opacity = c;
			}
		};
	}
}
