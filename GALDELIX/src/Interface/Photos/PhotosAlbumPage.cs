/*
 * Shows the photos of one album in a scrolling list and loads them in batches. The batch size
 * comes from the window size, and the proload object holds both the next offset and a flag that
 * allows one load at a time. Navigation, scrolling and window resizes each start the next load by
 * clearing that flag and calling AlbumsProload. Each load adds items, sets the flag again from the
 * total count and refreshes the empty-state placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace GALDELIX.Interface.Photos
{
	public sealed partial class PhotosAlbumPage : AdvancedPage
	{
		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args) { Functions.ScrollByKey(viewer, args, null, this); }

		private int partion;
		public string album_id;
		public string owner_id;
		private bool is_size_change_need;
		public static AdvancedPopup current_popup;
		public static Canvas upload_popup;
		public int counts;

		private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			// The batch size is refreshed before the early return, so it stays current even while
			// an earlier resize is still waiting.
			partion = Functions.GetPartion(35);
			if (is_size_change_need)
				return;
			is_size_change_need = true;
			// Since && binds tighter than ||, this waits while no page is current, or while
			// another page is current and this one is still active.
			while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
				await Task.Delay(100);
			if (is_actual_page)
			{
				is_size_change_need = false;
				viewer_content.Height = StaticObjects.Window.Height - 148;
				list_bck.MinWidth = StaticObjects.Window.ContentWidth - 140;
				partion = Functions.GetPartion(35);
				// A larger window can need more items than have loaded. After the first batch the
				// offset equals the old batch size, so a bigger new batch size starts one more
				// load.
				if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
				{
					progress_b.Visibility = Visibility.Visible;
					proload.Can = false;
					AlbumsProload();
				}
				if (viewer_content.Visibility == Visibility.Visible)
					CheckNuller();

				CheckHeaderButton();
			}
		}

		public PhotosAlbumPage()
		{
			InitializeComponent();
			StaticObjects.Window.Changed += Current_SizeChanged;

			Current_SizeChanged(null, null);
		}

		private async void CheckHeaderButton()
		{
			await Task.Delay(50);
			filter_btn_hint.Visibility = Visibility.Visible;
			headers.Margin = new Thickness(0, 0, 0, 0);
			headers.UpdateLayout();
			filter_btn.UpdateLayout();
			// Until the first layout pass, ActualWidth reads zero, so the width check below would
			// always pass.
			while (headers.ActualWidth == 0)
			{
				await Task.Delay(50);
				headers.UpdateLayout();
				filter_btn.UpdateLayout();
			}
			// When the title, the filter button and a 200-pixel reserve do not fit, the hint is
			// hidden and the title gets a 60-pixel right margin.
			if (headers.ActualWidth + filter_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
			{
				filter_btn_hint.Visibility = Visibility.Collapsed;
				headers.Margin = new Thickness(0, 0, 60, 0);
			}
		}


		public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
		{
			if (e.Parameter != null)
			{
				// The parameter is expected as title, owner id and album id, in that order.
				var parameter = (string[])e.Parameter;

				headers.Text = parameter[0];
				owner_id = parameter[1];
				album_id = parameter[2];

				// Filtering is offered only for the user's own ordinary albums, not the "_all",
				// "_user", "-7" or "-15" ids.
				if (owner_id != API.UserId || album_id == "_all" || album_id == "_user" || album_id == "-7" || album_id == "-15")
					filter_btn.Visibility = Visibility.Collapsed;
			}
			Animations.FeatheredEnter(new List<FrameworkElement> { headers, filter_btn, viewer_content }, true);
			if (viewer_content.Visibility == Visibility.Collapsed)
				AlbumsProload();
		}

		private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			// Clearing the flag before the request keeps further scroll events from starting a
			// second load at the same time.
			if (!proload.Can) return;
			progress_b.Visibility = Visibility.Visible;
			proload.Can = false;
			AlbumsProload();
		}

		public readonly Proload proload = new Proload();
		public readonly HoverPressed hoverPressed = new HoverPressed();
		public readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();

		private async void AlbumsProload()
		{
			// The count before adding decides between the first-entry animation and the animation
			// for appended items.
			int count = lists.ItemsCollection.Count;
			JToken d = null;
			try
			{
				if (album_id[0] != '_')
				{
					var result = await API.photos.get(owner_id, album_id, partion.ToString(), proload.Offset.ToString(), "1", "1", "0");
					d = JToken.Parse(result)["response"];
				}
				else if (album_id == "_all")
				{
					var result = await API.photos.getAll(owner_id, partion.ToString(), proload.Offset.ToString(), "1", "0");
					d = JToken.Parse(result)["response"];
				}
				else if (album_id == "_user")
				{
					var result = await API.photos.getUserPhotos(owner_id, partion.ToString(), proload.Offset.ToString(), "0", "1");
					d = JToken.Parse(result)["response"];
				}

				counts = (int)d["count"];

				viewer_content.Visibility = Visibility.Visible;

				lists.AddItems(((IEnumerable<JToken>)d["items"]).Select(CreatePhotoItem).ToList());

				progress_b.Visibility = Visibility.Collapsed;

				if (count == 0)
					Animations.EnterContent(viewer_content, 20, 0);
				else
					Animations.ItemsViewAdding(lists, count);

				CheckNuller();

				proload.Offset += partion;
				// For example, with a total of 100 and a batch of 30, the offset goes 30, 60, 90,
				// 120, and loading stops after the fourth batch.
				proload.Can = counts > proload.Offset;
			}
			catch
			{
				if (is_actual_page)
				{
					// Any failure is retried every 500 ms while the page stays active.
					await Task.Delay(500);
					AlbumsProload();
				}
			}
		}

		public void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			viewer.UpdateLayout();
			viewer.ChangeView(0, null, null);
		}

		public void CheckNuller()
		{
			if (progress_b.Visibility == Visibility.Collapsed && lists.ItemsCollection.Count == 0)
			{
				// Returning here keeps an already visible placeholder from replaying its entry
				// animation.
				if (nuller.Visibility != Visibility.Collapsed) return;
				nuller.Visibility = Visibility.Visible;
				Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
			}
			else nuller.Visibility = Visibility.Collapsed;
		}
		private void AppBar_OnOpened(object sender, object e)
		{
			if (selected.Count == 0)
				BottomAppBar.ShowCloseWithAnim(false, true, false);
		}

		public void Btn_clear_OnClick(object sender, RoutedEventArgs e)
		{
			// This loop only ends if OnHoldingPhoto removes the item from selected.
			while (selected.Count > 0)
				PhotosObjects.OnHoldingPhoto(selected[0], this);
		}
	}
}
