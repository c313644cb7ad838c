/*
 * Shows one group's discussion topics as fixed-size cards in a horizontally scrolling ItemsView,
 * fetched in batches from board.getTopics. OnNavigatedTo stores the group id and starts the first
 * RunProload. Later batches start from the viewer's proloading callback, or from a resize that
 * makes room for more items than already requested. Both clear proload.Can before calling
 * RunProload, and each finished batch moves proload.Offset by partion and sets Can again only
 * while the server count is larger. GetItem turns each topic into a card using a shared
 * id-to-name-and-avatar dictionary, and the nuller text appears only when loading has ended with
 * an empty list.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using static GALDELIX.Common.Controls.AdvancedFrame;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Videos;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;

namespace GALDELIX.Interface
{
	/// <summary>
	/// This class is created for displaying TopicsPage instance
	/// </summary>
	public sealed class TopicsPage : AdvancedPage
	{
		#region Main

		#region Variables

		/// <summary>
		/// Holds the paging offset and the Can flag shared by the scroll handler, the resize
		/// handler and RunProload.
		/// </summary>
		private Proload proload = new Proload();
		private HoverPressed hoverPressed = new HoverPressed();

		private ItemsView list;
		private ScrollViewer viewer;
		private ProgressBar progress_b;
		private TextBlock header;
		private TextBlock nuller;

		/// <summary>
		/// Set while a resize waits for this page to become current, so resize events during that
		/// wait return at once instead of starting more waiting loops.
		/// </summary>
		private bool is_size_change_need;
		private bool loaded;
		/// <summary>
		/// Batch size from Functions.GetPartion(20), used both as the request count and as the
		/// offset step.
		/// </summary>
		private int partion;

		string gid = API.UserId;

		#endregion

		public TopicsPage()
		{
			InitializeComponent();

			// The direct call computes partion before the first load runs.
			StaticObjects.Window.Changed += CurrentOnSizeChanged;
			CurrentOnSizeChanged(null, null);
		}

		#region Construct

		/// <summary>
		/// Initializes the fileds and arrange the structure of the interface
		/// </summary>
		private void InitializeComponent()
		{
			Grid Body = new Grid { Background = Brushes.VK_237_242_247 };

			//Header
			header = new TextBlock { Text = Localizations.Discussions, FontSize = 36.667, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_58_72_89, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(80, 47, 0, 0) };
			hoverPressed.Set(header, (FrameworkElement e) => { this.header.Opacity = 0.8; }, (FrameworkElement e) => { this.header.Opacity = 1; }, (FrameworkElement e) => { this.header.Opacity = 0.4; });

			//Elements
			progress_b = new ProgressBar { MinHeight = 0.5 + 4.5, Margin = new Thickness(0, 2, 0, 0), IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Top, Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"] };
			nuller = new TextBlock { Margin = new Thickness(78, 110, 0, 0), Text = Localizations.NoDiscussions, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_139_143_148, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };

			//Viewer
			viewer = new ScrollViewer { Margin = new Thickness(0, 108, 0, 0), Style = (Style)Application.Current.Resources["ViewerHorizontal"] };
			list = new ItemsView { Padding = new Thickness(80, 2, 50, 18), VerticalAlignment = VerticalAlignment.Top };

			//Events
			header.Tapped += Header_OnTapped;
			Functions.CreateProloading(viewer, Viewer_OnViewChanged, false, false);
			CursorEffect.Set(header);

			//Creating
			Body.Children.Add(header);
			Body.Children.Add(progress_b);
			Body.Children.Add(nuller);
			Body.Children.Add(viewer);
			viewer.Content = list;

			Content = Body;
			list.Height = StaticObjects.Window.Height - 128;
			Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
		}

		private async void CurrentOnSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
		{
			partion = Functions.GetPartion(20);

			if (is_size_change_need)
				return;
			is_size_change_need = true;

			// && binds tighter than ||, so while the frame has no current page this keeps waiting
			// whatever is_actual_page is. Once a page exists, it stops when that page is this one
			// or when is_actual_page turns false.
			while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
				await Task.Delay(100);

			// if we are not on actual page
			if (!is_actual_page)
				return;

			is_size_change_need = false;
			partion = Functions.GetPartion(20);
			list.Height = StaticObjects.Window.Height - 128;

			//Adding New Blocks If Screensize enough for showing
			if (list.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
			{
				// A larger window can need more items than were requested. For example, with
				// partion 30 and offset 20, another batch loads.
				progress_b.Visibility = Visibility.Visible;
				proload.Can = false;
				RunProload();
			}

			if (list.Visibility == Visibility.Visible)
			{
				// Compress All Items
				VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, 35, false, 150, 160);
				CheckNuller();
			}
		}

		private void DispatcherOnAcceleratorKeyActivated(Windows.UI.Core.CoreDispatcher sender, Windows.UI.Core.AcceleratorKeyEventArgs args)
		{
			Functions.ScrollByKey(viewer, args, null, this);
		}

		#endregion

		#region Action

		/// <summary>
		/// Takes the group id and starts loading its topics
		/// </summary>
		/// <param name="e">Back parameters</param>
		public override void OnNavigatedTo(NavigationEventArgs e)
		{
			// Settting true visibility and enabled to header and nuller
			Animations.FeatheredEnter(new List<FrameworkElement> { header, list, nuller });

			//Getting
			gid = (string)e.Parameter;

			//Loading
			if (!loaded)
			{
				// Only the first navigation loads, and later navigations keep the existing cards
				// even though gid is overwritten above.
				loaded = true;
				RunProload();
			}
		}

		/// <summary>
		/// Check if nuller have to be shown
		/// </summary>
		public void CheckNuller()
		{
			//Check if scrollViewer doesn't loading
			if (this.progress_b.Visibility == Visibility.Collapsed && this.list.ItemsCollection.Count == 0)
			{
				// Prevents the enter animation from replaying while the text is already shown.
				if (nuller.Visibility == Visibility.Collapsed)
				{
					nuller.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
				}
			}
			else
				nuller.Visibility = Visibility.Collapsed;
		}

		#endregion

		#endregion

		#region Events

		/// <summary>
		/// Running proloading if is a chance
		/// </summary>
		private void Viewer_OnViewChanged(object sender = null, ScrollViewerViewChangingEventArgs e = null)
		{
			//Running proloading
			if (proload.Can)
			{
				// Clearing Can first stops further scroll events from starting another request
				// until this batch sets it again.
				this.progress_b.Visibility = Visibility.Visible;
				proload.Can = false;
				RunProload();
			}
		}

		/// <summary>
		/// Go to the header of the page
		/// </summary>
		private void Header_OnTapped(object sender = null, TappedRoutedEventArgs e = null)
		{
			viewer.UpdateLayout();
			// Scrolls back to horizontal offset 0, the first card.
			viewer.ChangeView(0, null, null);
		}

		#endregion

		#region Proloading

		/// <summary>
		/// Running proloading after VK_API getted elements
		/// </summary>
		private async void RunProload()
		{
			bool failed = false;

			try
			{
				// Used to animate only the newly added cards and to show the training hint only
				// after the first batch.
				int beforeCount = list.ItemsCollection.Count;
				Dictionary<string, object[]> info;

				string s = await API.board.getTopics(group_id: gid, count: partion.ToString(), offset: proload.Offset.ToString(), extended: "1");

				JToken res = JToken.Parse(s)["response"];
				JToken a = res["groups"];
				JToken b = res["items"];

				// Profiles are keyed by their id and groups by "-" plus their id, so an updated_by
				// value naming a group finds its entry. A duplicate key throws and ends in the
				// retry path below.
				info = res["profiles"].ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u), Functions.GetAva(u, "50") });

				if (a != null)
					foreach (JToken t in a)
						info.Add("-" + (string)t["id"], new object[] { Functions.ToViewText((string)t["name"], TextWrapping.NoWrap), Functions.GetAva(t, "50", false) });

				// GetItem throws if a topic's updated_by has no entry in info, which also counts
				// as a failure.
				List<ItemsViewItem> G = b.Select(c => GetItem(c, hoverPressed, gid, info)).ToList();
				list.AddItems(G);

				progress_b.Visibility = Visibility.Collapsed;
				CheckNuller();

				//Check if elements enough to still loading
				proload.Offset += partion;
				// With count 45 and partion 20, offsets become 20 and 40 with Can true, then 60
				// with Can false, so loading stops.
				proload.Can = (int)res["count"] > proload.Offset;

				//Compress All Items
				VideosCompress.CheckHeights(list, "items", viewer.Margin.Top, 35, false, 150, 160);
				// -1 is passed when the list was empty before this batch; otherwise the index of
				// the first new card is passed.
				Animations.ItemsViewAdding(list, beforeCount == 0 ? -1 : beforeCount);

				if (beforeCount == 0 && G.Count > 0)
					Training.Show(Localizations.Long_TrainingsBoards, new Thickness(311, 255, 0, 0), "topicsbottom", VerticalAlignment.Top);
			}
			catch
			{
				// Any exception counts, including network, JSON and dictionary lookups.
				failed = true;
			}

			// On network issues loading is retried while the page is still the actual one
			if (failed && is_actual_page)
			{
				// Retries every 500 ms while the page stays actual. Can stays false meanwhile, so
				// scrolling starts no parallel request.
				await Task.Delay(500);
				RunProload();
			}
		}

		#endregion

		/// <summary>
		/// Create Item
		/// </summary>
		/// <param name="a">Source JSON with list</param>
		/// <param name="hoverPressed">Links to HoverPressed instance</param>
		/// <param name="gid">Group id</param>
		/// <param name="info">Information about avatars and names</param>
		/// <returns>Item ready to have </returns>
		private static ItemsViewItem GetItem(JToken a, HoverPressed hoverPressed, string gid, Dictionary<string, object[]> info)
		{
			// pj holds the display name at index 0 and the avatar at index 1, as built in
			// RunProload.
			object[] pj = info[(string)a["updated_by"]];

			//Result
			Grid result = new Grid() { Height = 156 - 6, Width = 370 - 10, Background = Brushes.VK_White }; //Rectangle
			// The hover outline is child index 0, which the hoverPressed handlers below address by
			// position. Its negative margin draws it just outside the card.
			result.Children.Add(new Border() { BorderBrush = Brushes.VK_218_223_229, BorderThickness = new Thickness(2), Margin = new Thickness(-2), Visibility = Visibility.Collapsed });

			//Texts
			result.Children.Add(new TextBlock() { FontSize = 21.333, IsColorFontEnabled = false, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_71_116_168, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(20, 20 + 1, 20, 0), Text = Functions.ToViewText((string)a["title"], TextWrapping.NoWrap) });
			result.Children.Add(new TextBlock { Text = Functions.AsLongNumber(Functions.GetPadegedPhrase((int)a["comments"], Localizations.comment1, Localizations.comment2, Localizations.comment3), false), FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Margin = new Thickness(20, 20 + 1 + 26, 20, 0), Foreground = Brushes.VK_139_143_148 });

			//Creator
			Grid Creator = new Grid() { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(20, 20 + 60, 20, 0), IsTapEnabled = true, Background = Brushes.VK_Transparent, Tag = true };
			Creator.Children.Add(new BImage(true) { Height = 50, Width = 50, Source = (BitmapImage)pj[1], Tag = true }); //Avatar
			Creator.Children.Add(new TextBlock() { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_71_116_168, Text = (string)pj[0], IsColorFontEnabled = false, Margin = new Thickness(60, 7, 0, 0), Tag = true }); //Name
			Creator.Children.Add(new TextBlock() { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(60, 27, 0, 0), IsColorFontEnabled = false, Text = Functions.CalcDateWas((string)a["updated"], false, true), Tag = true }); //Updated
			CursorEffect.Set(Creator);
			TiltEffect.Set(Creator);
			result.Children.Add(Creator);

			// The 360 by 150 card sits inside a fixed 370 by 160 slot, leaving a gap between
			// cards.
			ItemsViewItem item = new ItemsViewItem { FixedWidth = 370, FixedHeight = 160, Content = result };

			//Events
			result.Tapped += (o, e) =>
			{
				// A source with a null Tag counts as a non-image tap. An image tap opens the
				// viewer with 1 and false as the last argument, and any other tap uses 0 and true.
				bool is_image = ((FrameworkElement)e.OriginalSource).Tag != null && (bool)((FrameworkElement)e.OriginalSource).Tag;
				new MediaViewPage().Show(gid, (string)a["id"], is_image ? 1 : 0, null, "topic", null, null, !is_image);
			};
			hoverPressed.Set(result, (FrameworkElement e) => { result.Children[0].Visibility = Visibility.Visible; }, (FrameworkElement e) => { result.Children[0].Visibility = Visibility.Collapsed; }, null);

			return item;
		}
	}
}
