/*
 * Shows the videos of one album as a list that loads more pages as the user scrolls or the window
 * grows. OnNavigatedTo reads the album id and title and starts the first LoadVideos call. Each
 * LoadVideos call fetches a page sized by partion from proload.Offset, appends the items and moves
 * the offset forward. Size changes and scroll changes start a new load only while proload.Can is
 * true, and they set it false before calling. The selected list decides which app bar buttons show
 * and supplies the items for the edit, delete and move actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
#pragma warning disable 1998

namespace GALDELIX.Interface.Videos
{
	public sealed partial class VideosAlbumPage : AdvancedPage
	{
		private readonly HoverPressed hoverPressed = new HoverPressed();
		private int partion;
		private bool loaded;
		public string owner_id;
		public string album_id;
		public readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();
		public readonly Proload proload = new Proload();

		public VideosAlbumPage()
		{
			InitializeComponent();
			StaticObjects.Window.Changed += CurrentOnSizeChanged;

			CurrentOnSizeChanged(null, null);
		}

		private bool is_size_change_need;
		private async void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			// The page size is updated before the guard, so calls that return early still record
			// the new window size.
			partion = Functions.GetPartion(30);

			if (is_size_change_need)
				return;

			is_size_change_need = true;
			// && binds tighter than ||, so the wait goes on while the frame has no current page,
			// whatever is_actual_page is.
			while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this
				   && is_actual_page)
			{
				await Task.Delay(100);
			}

			if (is_actual_page)
			{
				// The flag is cleared only here, so while is_actual_page stays false, later resize
				// calls return at the guard.
				is_size_change_need = false;
				viewer_content.Height = StaticObjects.Window.Height - 144;
				if (viewer_content.Visibility == Visibility.Visible)
					VideosCompress.CheckHeights(items, "items", viewer.Margin.Top, viewer_content.Margin.Bottom, true);

				partion = Functions.GetPartion(30);

				// More items are fetched when the window now holds more than have been loaded.
				// Example: offset 30 after one page; the window grows so partion becomes 40, and
				// 40 > 30 starts a load.
				if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
				{
					progress_b.Visibility = Visibility.Visible;
					proload.Can = false;
					LoadVideos();
				}
			}
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
		{
			Functions.ScrollByKey(viewer, args, null, this);
		}

		public void ClearSelection()
		{
			// The loop ends only once VideosVideo.OnHolding has taken items out of selected.
			while (selected.Count > 0)
			{
				VideosVideo.OnHolding(this, selected[0], true);
			}
		}

		public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
		{
			// The parameter is an array: element 0 carries the encoded owner and album ids, and
			// element 1 is the title.
			string[] arguments = (string[])e.Parameter;
			owner_id = Functions.GetMaterialId(arguments[0]);
			album_id = Functions.GetMaterialId(arguments[0], false);
			header.Text = arguments[1];
			Animations.FeatheredEnter(new List<FrameworkElement> { header, viewer_content });
			// Only the first navigation loads, so returning to the page keeps the items already
			// shown.
			if (!loaded)
			{
				loaded = true;
				LoadVideos();
			}
		}

		private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (proload.Can)
			{
				progress_b.Visibility = Visibility.Visible;
				proload.Can = false;
				LoadVideos();
			}
		}

		private void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// The layout is brought up to date before the scroll, so the jump to the top uses
			// current sizes.
			viewer.UpdateLayout();
			viewer.ChangeView(0, null, null);
		}

		private async void LoadVideos()
		{
			bool error = false;
			try
			{
				int prev_count = items.ItemsCollection.Count;
				string response;
				// The "tagged" album is read through getUserVideos instead of the album query.
				if (album_id != "tagged")
					response = await API.video.get(owner_id, partion.ToString(), proload.Offset.ToString(), null, "1",
						null, album_id);
				else
					response = await API.video.getUserVideos(owner_id, partion.ToString(), proload.Offset.ToString());
				var r = JToken.Parse(response)["response"];
				// Items can be edited only in the user's own albums other than "tagged". An owner
				// id starting with '-' selects the group context.
				items.AddItems(r["items"]
					.Select(token => VideosVideo.Create(token, this,
						owner_id == API.UserId && album_id != "tagged", hoverPressed,
						owner_id[0] != '-' ? "videos_user" : "videos_group", false)).ToList());

				progress_b.Visibility = Visibility.Collapsed;
				proload.Offset += partion;

				// Example: partion 30 and count 45. The first load sets offset 30, and 45 > 30
				// keeps Can true. The next load sets offset 60, so Can becomes false.
				proload.Can = (int)r["count"] > proload.Offset;
				VideosCompress.CheckHeights(items, "items", viewer.Margin.Top,
					viewer_content.Margin.Bottom, true);
				VideosPage.CheckNuller(this);

				// -1 is passed for the first page, and the old count is passed for later pages.
				Animations.ItemsViewAdding(items, prev_count == 0 ? -1 : prev_count);

				// The bottom bar hint appears after the first page. It is placed near the middle
				// of the window and moved 45 further when the menu bar is visible.
				if (prev_count == 0 && album_id != "tagged")
					Common.Services.Training.Show(StaticObjects.InputMode == "touch"
						? Localizations.Long_TrainingsBottomBarByTouch
						: Localizations.Long_TrainingsBottomBarByMouse, new Thickness(
							Math.Round(StaticObjects.Window.Width / 2) - 39 + (Common.Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 45 : 0),
							StaticObjects.Window.Height - 5, 0, 0), "bottombar",
						VerticalAlignment.Bottom, true);
			}
			catch
			{
				error = true;
			}

			// Any failure is retried every 500 ms while the page is actual. progress_b stays
			// visible, since only success collapses it.
			if (error && is_actual_page)
			{
				await Task.Delay(500);
				LoadVideos();
			}
		}

		private void AppBar_OnOpened(object sender, object e)
		{
			if (album_id == "tagged" || owner_id != API.UserId)
				BottomAppBar.ShowCloseWithAnim(false, true, false);

			// Album actions are shown with no selection, and item actions only when something is
			// selected.
			btn_aedit.Visibility = btn_adelete.Visibility = selected.Count == 0
				? Visibility.Visible : Visibility.Collapsed;
			btn_edit.Visibility = btn_delete.Visibility = btn_move.Visibility = btn_clear.Visibility
				= btn_deleteF.Visibility = selected.Count > 0
				? Visibility.Visible : Visibility.Collapsed;
		}

		private void Btn_clear_OnClick(object sender, RoutedEventArgs e)
		{
			ClearSelection();
		}

		private void Btn_edit_OnClick(object sender, RoutedEventArgs e)
		{
			// Only the first selected item is edited.
			VideosOperations.editVideo((string[])selected[0].Content.Tag,
				(JToken)selected[0].Content.Resources["JSON"], this);
		}

		private void Btn_delete_OnClick(object sender, RoutedEventArgs e)
		{
			VideosOperations.DeleteVideo((FrameworkElement)sender, this, items, viewer, viewer_content);
		}

		public async void ChangeListName(AdvancedPopup popup, string p)
		{
			// The header changes before the request, and errors are ignored, so the new title
			// stays even if the request fails.
			popup.IsOpen = false;
			Functions.CloseBars();
			header.Text = p;

			try
			{
				await API.video.editAlbum(album_id, p);
				VideosOperations.UpdateAlbumsOnAllPages();
			}
			catch { }
		}

		private async void Btn_move_OnClick(object sender, RoutedEventArgs e)
		{
			var album = await VideosOperations.MoveToAlbum(null, null, null, hoverPressed,
				btn_move.Column, album_id);
			// The tags are copied before ClearSelection empties selected.
			var photos = selected.Select(item =>
				(string[])item.Content.Tag).ToList();
			ClearSelection();

			// Videos are added only when the returned album is not empty and differs from the
			// current one. The first two tag entries are sent for each video.
			if (album != "" && album != album_id)
			{
				foreach (var photo in photos)
					await API.video.addToAlbum(API.UserId, album, photo[0], photo[1]);

				VideosOperations.UpdateAlbumsOnAllPages();
			}
		}

		private void Btn_aedit_OnClick(object sender, RoutedEventArgs e)
		{
			VideosOperations.Btn_aedit_OnClick(this);
		}

		private void Btn_adelete_OnClick(object sender, RoutedEventArgs e)
		{
			VideosOperations.Btn_adelete_OnClick(sender, this);
		}

		private void Btn_deleteF_OnClick(object sender, RoutedEventArgs e)
		{
			VideosOperations.Btn_deleteF_OnClick(this, false);
		}

		private void Header_OnHover(FrameworkElement element)
		{
			// The header dims to 0.8 on hover and 0.4 on press, and it returns to 1 otherwise.
			header.Opacity = 0.8;
		}

		private void Header_OnNormal(FrameworkElement element)
		{
			header.Opacity = 1;
		}

		private void Header_OnPressed(FrameworkElement element)
		{
			header.Opacity = 0.4;
		}
	}
}
