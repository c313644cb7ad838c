/*
 * Shows two horizontally scrolling, paged lists: account notifications and newsfeed comments. Only
 * one list is visible at a time, and the visibility of viewer_feedback is the flag every handler
 * checks to know which tab is active. LoadLenta and LoadComments fetch pages by cursor, using
 * category filters kept in StaticObjects.AppSet. The raw responses are cached so the lists can be
 * rebuilt by replay after a rotation. Scroll events, window resizes and tab switches all go
 * through the same Proload gates (Offset, Can), so only one page request runs per list at a time.
 * The filter popup rewrites the AppSet arrays, resets the active list and reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;
using GALDELIX.Common.Controls;
using static GALDELIX.Common.Controls.AdvancedFrame;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Interface.News;
using Newtonsoft.Json.Linq;
using Windows.UI.Popups;
using Windows.UI.Xaml.Documents;

namespace GALDELIX.Interface.Feedback
{
	public sealed class FeedbackPage : AdvancedPage
	{
		/// <summary>
		/// Raw "response" objects of the notification pages already shown, replayed through
		/// LoadLenta when the layout orientation changes.
		/// </summary>
		private readonly List<JToken> walls = new List<JToken>();
		/// <summary>
		/// Raw "response" objects of the comment pages, replayed through LoadComments with exp set
		/// so they are not cached a second time.
		/// </summary>
		private readonly List<JToken> walls_comments = new List<JToken>();
		/// <summary>
		/// Paging state for notifications: Offset grows by partion per loaded page, and Can must be
		/// true before a scroll or resize may start another request.
		/// </summary>
		public readonly Proload proload = new Proload();
		public readonly Proload proload_comments = new Proload();
		/// <summary>
		/// Reset to int.MaxValue whenever the notification filters change.
		/// </summary>
		public int last_date = int.MaxValue;
		public readonly List<JToken> opened_spoilers = new List<JToken>();
		public readonly HoverPressed hoverPressed = new HoverPressed();
		/// <summary>
		/// Orientation recorded at the last handled size change; it is used to detect a rotation
		/// and to hold off scroll-driven loading until the rebuild is done.
		/// </summary>
		private ApplicationViewOrientation last_orientation;

		/// <summary>
		/// next_from cursor for notifications; null means the tab has no data yet (or filters were
		/// just reset), which makes Header_OnTapped start a fresh load.
		/// </summary>
		public string frome;
        public string comments_from;

		private bool loaded;
	    /// <summary>
	    /// Page size from Functions.GetPartion(20), sent as the request count and added to Offset
	    /// after each page.
	    /// </summary>
	    private int partion;
        /// <summary>
        /// Generation counter for non-replay loads: each one increments it and continues only if no
        /// newer load began during its 250 ms delay and its request. For example, if three filter
        /// toggles arrive within 250 ms, only the third one fetches.
        /// </summary>
        private int filter_session;
        /// <summary>
        /// True while one Current_SizeChanged call is waiting for this page to become current;
        /// later events only refresh partion and return.
        /// </summary>
        private bool is_size_change_need;
        public ScrollViewer viewer_feedback;
        public ScrollViewer viewer_comments;
        public ItemsView items_feedback, items_comments;
	    private Grid filter_btn, header_cont;
	    private ProgressBar progress_b;
	    private TextBlock nullerr;
        private TextBlock header_feedback, header_comments, filter_btn_hint;

        public FeedbackPage()
		{
			InitializeComponent();

			// Calling the handler once directly sets partion and list heights before the first
			// navigation; it does not read its arguments.
			StaticObjects.Window.Changed += Current_SizeChanged;
			Current_SizeChanged(null, null);
			last_orientation = ApplicationView.GetForCurrentView().Orientation;
		}

	    /// <summary>
	    /// Builds the visual tree in code. Both viewers share the same top margin and overlap, and
	    /// the comments viewer starts collapsed, so notifications are the default tab and
	    /// header_comments starts at the inactive opacity 0.4.
	    /// </summary>
	    private void InitializeComponent()
	    {
            var r0 = new Grid { Background = Brushes.VK_237_242_247 };
            r0.Children.Add(nullerr = new TextBlock { Margin = new Thickness(82, 131, 0, 0), Text = Localizations.NoFeedback, Visibility = Visibility.Collapsed, Foreground = Brushes.VK_139_143_148, FontSize = 21.333, FontWeight = FontWeights.Light, CharacterSpacing = 10 });
            r0.Children.Add(header_cont = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(80, 47, 0, 0), ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Auto } }, Children = { (header_feedback = new TextBlock { IsTapEnabled = true, Text = Localizations.Feedback, FontSize = 36.667, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_58_72_89, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left }), (header_comments = new TextBlock { IsTapEnabled = true, Text = Localizations.Comments, FontSize = 36.667, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_58_72_89, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Opacity = 0.4, Margin = new Thickness(16, 0, 0, 0) }) } });
            Grid.SetColumn(header_comments, 1);
            r0.Children.Add(progress_b = new ProgressBar { MinHeight = 5, Margin = new Thickness(0, 2, 0, 0), IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Top, Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"] });
            var filter_image = new ImageButton { HorizontalAlignment = HorizontalAlignment.Right };
            r0.Children.Add(filter_btn = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 53, 60, 0), IsTapEnabled = true, Background = Brushes.VK_Transparent, Children = { (filter_btn_hint = new TextBlock { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 8, 39, 0), Foreground = Brushes.VK_58_72_89, HorizontalAlignment = HorizontalAlignment.Right, CharacterSpacing = 20, FontSize = 12, FontWeight = FontWeights.SemiLight, Text = Localizations.Filter }), filter_image } });
            filter_image.Update(ImagesCache.Get("Buttons/Filter/Light/base"), ImagesCache.Get("Buttons/Filter/Light/hover"), ImagesCache.Get("Buttons/Filter/Light/pressed"), true);
            r0.Children.Add(viewer_feedback = new ScrollViewer { Margin = new Thickness(0, 108, 0, 0), Style = (Style)Application.Current.Resources["ViewerHorizontal"], Content = (items_feedback = new ItemsView { VerticalAlignment = VerticalAlignment.Top, Padding = new Thickness(80, 2, 50, 0) }) });
            viewer_feedback.CreateProloading(viewer_ViewChanged);
            r0.Children.Add(viewer_comments = new ScrollViewer { Margin = new Thickness(0, 108, 0, 0), Style = (Style)Application.Current.Resources["ViewerHorizontal"], Content = (items_comments = new ItemsView { VerticalAlignment = VerticalAlignment.Top, Padding = new Thickness(80, 2, 50, 0) }), Visibility = Visibility.Collapsed });
            viewer_comments.CreateProloading(viewer_ViewChanged);
            Content = r0;

            filter_btn.Set();
            filter_btn.Tapped += Filter_btn_OnTapped;
            header_feedback.Set();
            header_comments.Set();
            header_feedback.Tapped += Header_OnTapped;
            header_comments.Tapped += Header_OnTapped;
            hoverPressed.Set(header_feedback, entered, exited, pressed);
            hoverPressed.Set(header_comments, entered, exited, pressed);
            items_feedback.Height = items_comments.Height = StaticObjects.Window.Height - 110;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
	    }

	    /// <summary>
	    /// Keyboard scrolling is routed to whichever list is currently visible.
	    /// </summary>
	    private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
	    {
	        Functions.ScrollByKey(viewer_feedback.Visibility == Visibility.Visible ? viewer_feedback : viewer_comments, args, null, this);
	    }

		/// <summary>
		/// Hover opacities. The active header rests at 1 and the inactive one at 0.4; hover gives
		/// 0.8 and 0.3, and pressed gives 0.4 and 0.2.
		/// </summary>
		private void entered(FrameworkElement e)
		{
			if (viewer_feedback.Visibility == Visibility.Visible)
			{
				if (e == header_feedback) e.Opacity = 0.8;
				if (e == header_comments) e.Opacity = 0.3;
			}
			else
			{
				if (e == header_feedback) e.Opacity = 0.3;
				if (e == header_comments) e.Opacity = 0.8;
			}
		}
		
		/// <summary>
		/// Restores the resting opacities, the same values Header_OnTapped sets on a tab switch.
		/// </summary>
		private void exited(FrameworkElement e)
		{
			if (viewer_feedback.Visibility == Visibility.Visible)
			{
				if (e == header_feedback) e.Opacity = 1;
				if (e == header_comments) e.Opacity = 0.4;
			}
			else
			{
				if (e == header_feedback) e.Opacity = 0.4;
				if (e == header_comments) e.Opacity = 1;
			}
		}

		private void pressed(FrameworkElement e)
		{
			if (viewer_feedback.Visibility == Visibility.Visible)
			{
				if (e == header_feedback) e.Opacity = 0.4;
				if (e == header_comments) e.Opacity = 0.2;
			}
			else
			{
				if (e == header_feedback) e.Opacity = 0.2;
				if (e == header_comments) e.Opacity = 0.4;
			}
		}

		/// <summary>
		/// Handles window changes: it recomputes the page size, rebuilds the visible list after a
		/// rotation, and requests another page when a larger window shows more than has been
		/// loaded.
		/// </summary>
		private async void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
		{
			// Updated before the early return so that a load already in flight uses the new size.
			partion = Functions.GetPartion(20);
			if (is_size_change_need) return;
			is_size_change_need = true;
            while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page) await Task.Delay(100);
			if (!is_actual_page) return;
			is_size_change_need = false;
			// Lists are sized to the window height minus 110 on every change.
			items_feedback.Height = items_comments.Height = StaticObjects.Window.Height - 110;
			var orientation = Functions.GetLayoutOrientation();
			// A collapsed progress bar means no load is in flight; only then are the cached
			// responses replayed. Each replay gets the saved offset so it scrolls back to where
			// the user was.
			if (last_orientation != orientation && progress_b.Visibility == Visibility.Collapsed)
			{
                if (viewer_feedback.Visibility == Visibility.Visible)
                {
                    {
                        var result = viewer_feedback.HorizontalOffset;
                        items_feedback.ClearItems();
                        foreach (var v in walls)
                            LoadLenta(v, result);
                    }
                }
			    else
			    {
			        {
			            var result = viewer_comments.HorizontalOffset;
			            items_comments.ClearItems();
			            foreach (var v in walls_comments)
			                LoadComments(v, result, true);
			        }
			    }
			}
			last_orientation = orientation;
            partion = Functions.GetPartion(20);
            // Requests a page to fill the screen when one page size exceeds what was requested so
            // far. For example, partion 30 after enlarging against Offset 20 starts a load, while
            // Offset 40 does not.
            if (viewer_feedback.Visibility == Visibility.Visible)
            {
                if (partion > proload.Offset && proload.Can)
                {
                    progress_b.Visibility = Visibility.Visible;
                    proload.Can = false;
                    LoadLenta();
                }
            }
            else if (partion > proload_comments.Offset && proload_comments.Can)
            {
                progress_b.Visibility = Visibility.Visible;
                proload_comments.Can = false;
                LoadComments();
            }
		    CheckHeaderButton();
        }
		
        /// <summary>
        /// Hides the filter hint and reserves 190 px on the right when the headers and filter
        /// button do not fit in the window.
        /// </summary>
        private async void CheckHeaderButton()
        {
            await Task.Delay(50);
            // The wide state is restored before measuring, so a window that has grown back shows
            // the hint again.
            filter_btn_hint.Visibility = Visibility.Visible;
            header_cont.Margin = new Thickness(80, 47, 0, 0);
            header_cont.UpdateLayout();
            filter_btn.UpdateLayout();
            // ActualWidth stays 0 until the header has been laid out, so the check polls every 50
            // ms until a real width is available.
            while (header_cont.ActualWidth == 0)
            {
                await Task.Delay(50);
                header_cont.UpdateLayout();
                filter_btn.UpdateLayout();
            }
            // Example: headers 400 + button 150 + 200 = 750 against a content width of 700
            // collapses the hint.
            if (header_cont.ActualWidth + filter_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
            {
                filter_btn_hint.Visibility = Visibility.Collapsed;
                header_cont.Margin = new Thickness(80, 47, 190, 0);
            }
        }

		public override void OnNavigatedTo(NavigationEventArgs e)
		{
			// Data loads only on the first navigation; a non-null parameter opens the comments
			// tab, which starts its own load.
			if (!loaded)
			{
				loaded = true;
				if (e.Parameter == null)
					LoadLenta();
				else Header_OnTapped(header_comments, null);
			}

			Animations.FeatheredEnter(new List<FrameworkElement> { header_cont, filter_btn, items_feedback, items_comments }, true);
		}

		/// <summary>
		/// Ignored before the first navigation and while the orientation differs from the last
		/// recorded one, so a reflow before the rebuild cannot trigger loads. Can is cleared before
		/// loading so repeated events during a request do not start duplicates.
		/// </summary>
		private void viewer_ViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (loaded && last_orientation == Functions.GetLayoutOrientation())
			{
				if (viewer_feedback.Visibility == Visibility.Visible)
				{
					if (proload.Can)
					{
						progress_b.Visibility = Visibility.Visible;
						proload.Can = false;
						LoadLenta();
					}
				}
				else
				{
					if (proload_comments.Can)
					{
						progress_b.Visibility = Visibility.Visible;
						proload_comments.Can = false;
						LoadComments();
					}
				}
			}
		}

		/// <summary>
		/// With express null it fetches the next page after frome. Otherwise it replays a cached
		/// response and scrolls to offset h.
		/// </summary>
		private async void LoadLenta(JToken express = null, double h = 0)
		{
			var next = false;
			var save = true;
			// Item count before adding; it becomes the start index of the entry animation, or -1
			// when the list was empty.
			var count = items_feedback.ItemsCollection.Count;
			try
			{
				JToken result;
				if (express == null)
				{
					filter_session++;
					var filters = (bool[])StaticObjects.AppSet["Parameters_FeedbackFilters"];
					var current_session = filter_session;
					await Task.Delay(250);
					if (current_session != filter_session) return;
					// Each enabled category adds its name and a comma, and missing settings enable
					// all of them. For example, only entries 0 and 3 checked gives "wall,likes,".
					var filter = (filters == null || filters[0] ? "wall," : "") + (filters == null || filters[1] ? "mentions," : "") +
                        (filters == null || filters[2] ? "comments," : "") + (filters == null || filters[3] ? "likes," : "") +
                        (filters == null || filters[4] ? "reposts," : "") + (filters == null || filters[5] ? "followers," : "") +
                         (filters == null || filters[6] ? "friends,": "");
					// The literal "null" is sent when every category is disabled.
					result = JToken.Parse(await API.notifications.get("0", frome, partion.ToString(), "1", filter == "" ? "null" : filter))["response"];
                    // Drops the response if a newer load started while this request was running.
                    if (current_session != filter_session) return; filters = null;
				}
				else result = express;
				frome = (string)result["next_from"];
                // Senders looked up by id: users map to name, avatar and sex; groups use a "-"
                // prefix on their id and sex 0 so their keys stay apart from user ids.
                var profiles = result["profiles"].ToDictionary(u => (string)u["id"], u => new object[] { u.GetName(), u.GetAva("50", true, false), (int)u["sex"] });
				var groups = result["groups"];
                var items = result["items"];
				foreach (var o in groups)
					profiles.Add("-" + (string)o["id"], new object[] { Functions.ToViewText((string)o["name"], TextWrapping.NoWrap), o.GetAva("50"), 0 });
				// save is passed by reference, so FeedbackData.Get can stop this response from
				// being cached in walls.
				items_feedback.AddItems(FeedbackData.Get(items, profiles, this, express, (int)result["last_viewed"], ref save, items_feedback, viewer_feedback));
                FeedbackCompress.CheckSpoilers(this, items_feedback);
                FeedbackCompress.CheckHeight(this, items_feedback, viewer_feedback);
				proload.Offset += partion;
				if (express == null)
				{
					if (save) walls.Add(result);
					progress_b.Visibility = Visibility.Collapsed;
					CheckNuller();
					Animations.ItemsViewAdding(items_feedback, count == 0 ? -1 : count);

                    // Clears the first unread counter and refreshes the indicators only when it
                    // was above zero. Errors from markAsViewed are ignored.
                    var counters = (int[])StaticObjects.AppSet["Account_Counters"];
				    if (counters[0] > 0)
				    {
				        counters[0] = 0;
				        StaticObjects.AppSet["Account_Counters"] = counters;
                        Full.UpdateInds();
                        Bar.Current.UpdateInds();
				    }
					try
					{
						await API.notifications.markAsViewed();
					}
					catch
					{}
				}
				else
				{
					// Layout is updated first so the scroll extent includes the replayed items
					// before the view jumps to h without animation.
					viewer_feedback.UpdateLayout();
					viewer_feedback.ChangeView(h, null, null, true);
				}
			}
			catch
			{
				next = true;
			}
			if (next && is_actual_page)
			{
				await Task.Delay(500);
				LoadLenta(express, h);
			}
		}

		private void CheckNuller()
		{
		    // Shows the empty-list text for the active tab only when its list is empty and nothing
		    // is loading.
		    nullerr.Text = viewer_feedback.Visibility == Visibility.Visible ? Localizations.NoFeedback : Localizations.NoComments;
			if ((viewer_feedback.Visibility == Visibility.Visible && items_feedback.ItemsCollection.Count == 0) || (
				viewer_comments.Visibility == Visibility.Visible && items_comments.ItemsCollection.Count == 0))
			{
				if (progress_b.Visibility == Visibility.Collapsed)
				{
					// Returns early if the text is already visible, so its entry animation is not
					// replayed.
					if (nullerr.Visibility != Visibility.Collapsed) return;
					nullerr.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement> { nullerr });
					return;
				}
			}
			nullerr.Visibility = Visibility.Collapsed;
		}
		
		/// <summary>
		/// Builds the filter popup with seven checkboxes set 36 px apart (tops at 17, 53 … 233) in
		/// a 281 px border. Its left margin of Window.Width - 255 places the 250 px popup at the
		/// right edge.
		/// </summary>
		private void Filter_btn_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			var filters = (bool[])StaticObjects.AppSet["Parameters_FeedbackFilters"];

            var popup = new AdvancedPopup { IsLightDismissEnabled = true, ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } } };
            var child = new Border { Width = 250, Height = 281, BorderBrush = Brushes.VK_58_72_89, BorderThickness = new Thickness(2), Background = Brushes.VK_White };
            var header = new Grid { Margin = new Thickness(17, 0, 0, 0) };
			var ch1 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations.Wall), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 17, 0, 0), IsChecked = filters == null || filters[0] };
			var ch2 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations.Mentions), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 53, 0, 0), IsChecked = filters == null || filters[1] };
			var ch3 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations.Comments), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 89, 0, 0), IsChecked = filters == null || filters[2] };
			var ch4 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations._Like), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 125, 0, 0), IsChecked = filters == null || filters[3] };
			var ch5 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations.Copies), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 161, 0, 0), IsChecked = filters == null || filters[4] };
			var ch6 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations.Followers), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 197, 0, 0), IsChecked = filters == null || filters[5] };
			var ch7 = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], Content = GetCheckBoxHint(Localizations.AcceptedRequests), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 233, 0, 0), IsChecked = filters == null || filters[6] };
			ch1.Set();
			ch2.Set();
			ch3.Set();
			ch4.Set();
			ch5.Set();
			ch6.Set();
			ch7.Set();
			popup.Child = child;
			child.Child = header;
			header.Children.Add(ch1);
			header.Children.Add(ch2);
			header.Children.Add(ch3);
			header.Children.Add(ch4);
			header.Children.Add(ch5);
			header.Children.Add(ch6);
			header.Children.Add(ch7);
			popup.Margin = new Thickness(StaticObjects.Window.Width - 255, 88, 0, 0);
			popup.IsOpen = true;
			// In comments mode the first five boxes are relabelled and the last two removed. Their
			// 72 px (two rows of 36) come off the height, leaving 209, and the boxes take the
			// comments filter values.
			if (viewer_comments.Visibility == Visibility.Visible)
			{
				((TextBlock)ch1.Content).Text = Localizations.Posts;
				((TextBlock)ch2.Content).Text = Localizations.Photos;
				((TextBlock)ch3.Content).Text = Localizations.Videos;
				((TextBlock)ch4.Content).Text = Localizations.Discussions;
				((TextBlock)ch5.Content).Text = Localizations.Notes;
				header.Children.Remove(ch6);
				header.Children.Remove(ch7);
				child.Height -= 72;
				filters = (bool[])StaticObjects.AppSet["Parameters_CommentsFilters"];
				ch1.IsChecked = filters == null || filters[0];
				ch2.IsChecked = filters == null || filters[1];
				ch3.IsChecked = filters == null || filters[2];
				ch4.IsChecked = filters == null || filters[3];
				ch5.IsChecked = filters == null || filters[4];
			}
			// Handlers are attached after the initial IsChecked values are set, so opening the
			// popup does not reload; every later toggle reloads at once.
			ch1.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch2.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch3.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch4.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch5.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch6.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch7.Checked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch1.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch2.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch3.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch4.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch5.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch6.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		    ch7.Unchecked += (o, u) => CheckChanged(ch1, ch2, ch3, ch4, ch5, ch6, ch7);
		}

		/// <summary>
		/// Saves the checkbox states for the active tab, resets its cursor, cache, offset and
		/// items, and starts a fresh load.
		/// </summary>
		private void CheckChanged(CheckBox ch1, CheckBox ch2, CheckBox ch3, CheckBox ch4, CheckBox ch5, CheckBox ch6, CheckBox ch7)
		{
			if (viewer_feedback.Visibility == Visibility.Visible)
			{
				// The order matches the category order LoadLenta builds its filter string from.
				StaticObjects.AppSet["Parameters_FeedbackFilters"] = new[]
				{
					ch1.IsChecked == true,
					ch2.IsChecked == true,
					ch3.IsChecked == true,
					ch4.IsChecked == true,
					ch5.IsChecked == true,
					ch6.IsChecked == true,
					ch7.IsChecked == true
				};
				frome = null;
				opened_spoilers.Clear();
				walls.Clear();
				proload.Offset = 0;
				items_feedback.ClearItems();
				// LoadLenta runs synchronously only up to its first await, so clearing Can right
				// after still takes effect before any request; this keeps scroll events from
				// starting a second load.
				LoadLenta();
				proload.Can = false;
				last_date = int.MaxValue;
			}
			else
			{
				// Only five entries are stored; ch6 and ch7 are not part of the popup in comments
				// mode and are ignored here.
				StaticObjects.AppSet["Parameters_CommentsFilters"] = new[]
				{
					ch1.IsChecked == true,
					ch2.IsChecked == true,
					ch3.IsChecked == true,
					ch4.IsChecked == true,
					ch5.IsChecked == true
				};
				comments_from = null;
				walls_comments.Clear();
				proload_comments.Offset = 0;
				items_comments.ClearItems();
				LoadComments();
				proload_comments.Can = false;
			}
			progress_b.Visibility = Visibility.Visible;
			nullerr.Visibility = Visibility.Collapsed;
		}

        private static TextBlock GetCheckBoxHint(string s)
        {
            return new TextBlock { Foreground = Brushes.VK_Black, Text = s, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Margin = new Thickness(4, 0, 0, 0) };
        }
        
		private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Tapping the active header scrolls its list back to the start.
			if (sender == header_feedback && viewer_feedback.Visibility == Visibility.Visible)
			{
				viewer_feedback.UpdateLayout();
				viewer_feedback.ChangeView(0, null, null);
			}
			else if (sender == header_feedback && viewer_feedback.Visibility == Visibility.Collapsed)
			{
				viewer_comments.Visibility = Visibility.Collapsed;
				viewer_feedback.Visibility = Visibility.Visible;
				header_feedback.Opacity = 1;
				header_comments.Opacity = 0.4;
				// A null cursor means this tab has no data yet, so it loads. Otherwise
				// Current_SizeChanged catches up on any resize or rotation that happened while the
				// tab was hidden, then the list is animated in.
				if (frome == null)
				{
					progress_b.Visibility = Visibility.Visible;
					LoadLenta();
				}
				else
				{
					Current_SizeChanged(null, null);
					Animations.EnterContent(items_feedback, 20, 0);
				}
				CheckNuller();
			}
			else if (sender == header_comments && viewer_comments.Visibility == Visibility.Visible)
			{
				viewer_comments.UpdateLayout();
				viewer_comments.ChangeView(0, null, null);
			}
			else if (sender == header_comments && viewer_comments.Visibility == Visibility.Collapsed)
            {
				viewer_comments.Visibility = Visibility.Visible;
				viewer_feedback.Visibility = Visibility.Collapsed;
				header_feedback.Opacity = 0.4;
				header_comments.Opacity = 1;
				if (comments_from == null)
				{
					progress_b.Visibility = Visibility.Visible;
					LoadComments();
				}
				else
				{
					Current_SizeChanged(null, null);
					Animations.EnterContent(items_comments, 20, 0);
				}
				CheckNuller();
			}
		}

		/// <summary>
		/// Comment counterpart of LoadLenta. exp marks a replay, whose response must not be cached
		/// again.
		/// </summary>
		private async void LoadComments(JToken express = null, double h = 0, bool exp = false)
		{
		    var next = false;
		    var save = !exp;
            var count = items_comments.ItemsCollection.Count;
            try
            {
                JToken result;
                if (express == null)
                {
                    filter_session++;
                    var filters = (bool[])StaticObjects.AppSet["Parameters_CommentsFilters"];
                    var current_session = filter_session;
                    await Task.Delay(250);
                    if (current_session != filter_session) return;
                    // Same building as in LoadLenta; for example, entries 0 and 2 checked gives
                    // "post,video,".
                    var filter = (filters == null || filters[0] ? "post," : "") + (filters == null || filters[1] ? "photo," : "") +
                        (filters == null || filters[2] ? "video," : "") + (filters == null || filters[3] ? "topic," : "") +
                        (filters == null || filters[4] ? "note," : "");
                    result = JToken.Parse(await API.newsfeed.getComments(partion.ToString(), filter == "" ? "null" : filter, "0", "1", comments_from, "1"))["response"];
                    if (current_session != filter_session) return; filters = null;
                }
                else result = express;
                comments_from = (string)result["next_from"];
                // Comment senders carry only a name and an avatar; groups again use the "-"
                // prefix.
                var profiles = result["profiles"].ToDictionary(u => (string)u["id"], u => new object[] { u.GetName(), u.GetAva("50", true, false) });
                var groups = result["groups"];
                var items = result["items"];
                foreach (var o in groups)
                    profiles.Add("-" + (string)o["id"], new object[] { Functions.ToViewText((string)o["name"], TextWrapping.NoWrap), o.GetAva("50") });
                items_comments.AddItems(FeedbackComments.Get(items, profiles, hoverPressed, proload_comments, items_comments, 
                    progress_b, nullerr, ref save));
                // An empty next_from marks the last page: paging stops and save is cleared, so
                // this response is not added to walls_comments. Any other value re-enables paging.
                if (comments_from == "")
                { proload_comments.Can = false; save = false; }
                else proload_comments.Can = true;
                NewsCompress.CheckBottomLine(items_comments, hoverPressed, true);
                // Offset grows by one page size, the same measure Current_SizeChanged compares
                // partion against.
                proload_comments.Offset += partion;
                if (express == null)
                {
                    if (save) walls_comments.Add(result);
                    progress_b.Visibility = Visibility.Collapsed;
                    CheckNuller();
                    Animations.ItemsViewAdding(items_comments, count == 0 ? -1 : count);
                }
                else
                {
                    viewer_comments.UpdateLayout();
                    viewer_comments.ChangeView(h, null, null, true);
                }
            }
            catch
            {
                next = true;
            }
            // Failed loads are retried after 500 ms with the same arguments while the page is
            // actual.
            if (next && is_actual_page)
            {
                await Task.Delay(500);
                LoadComments(express, h, exp);
            }
        }
	}
}
