/*
 * Runs a full-screen photo viewer in a popup. Show builds a dimmed canvas holding a FlipView with
 * one placeholder item per album photo, plus a back button and two zoom buttons, then fades it in
 * and hooks the window size, accelerator key and share events. Each item's Tag is a string array:
 * owner id, photo id, a load flag ("0" pending, "1" loaded), the access key and, once loaded, the
 * sizes JSON. A null Tag means the photo is found by its offset in the album. On every selection,
 * LoadElements sends one remote script for the selected photo and its two neighbours, then fills
 * each item's Grid: child 0 is the progress ring, child 1 the zoomable ScrollViewer and child 2
 * the info panel. Close fades out, and CloseAnimation_OnCompleted releases the events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Profile;
using Border = Windows.UI.Xaml.Controls.Border;
using Path = System.IO.Path;

namespace GALDELIX.Interface
{
	public sealed partial class PhotosView
	{
		/// <summary>
		/// Never placed in the tree. Its Visibility is bound to the back button and to every info
		/// panel, so setting it here shows or hides all of them together.
		/// </summary>
		private readonly Grid bind_blocks = new Grid();
		/// <summary>
		/// Cleared once the closing fade ends, which stops LoadElements from retrying a failed load
		/// after the viewer is gone.
		/// </summary>
		private bool is_actual_page = true;
		private readonly HoverPressed hoverPressed = new HoverPressed();
		/// <summary>
		/// Maps each "Photo N out of M" run to { album suffix text, FlipViewItem it belongs to },
		/// so counts can be rewritten after a deletion for runs whose item is still shown.
		/// </summary>
		private readonly Dictionary<Run, object[]> hints = new Dictionary<Run, object[]>();

		/// <summary>
		/// True when the user hid the panels by tapping. It keeps zooming back out to 1 from
		/// reopening them.
		/// </summary>
		private bool was_hided;

		private ImageButton back_btn;
		private AdvancedPopup popup;
		private PhotoTag tag;
		private Canvas back;
		private Grid zoom_btns;
		private FlipView flip;

		/// <summary> Создать элементы </summary>
		private async void CreateElements()
		{
			// Counts items since the last pause. A pause needs created > 100 and > tag.Index +
			// 100, so the first await comes only after tag.Index + 101 items, or never if the
			// album is shorter. Example: Index 250 gives a first pause after 351 items, then a
			// reset and another pause after each further 351.
			var created = 0;
			for (var c = 0; c < tag.AlbumCount; c++)
			{
				// With a photo list, the Tag starts as { owner, id, "0", access key or null }, and
				// "0" marks it unloaded. Without one the Tag is null, and LoadElements fetches the
				// photo by position instead.
				var item = new FlipViewItem
				{
					Tag = tag.Photos.Count > 0
						? new[] { tag.Photos[c][0], tag.Photos[c][1], "0", tag.Photos[c].Length > 2 ? tag.Photos[c][2] : null }
						: null,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch
				};

				// Child order is fixed and read by index elsewhere: 0 the ring, 1 the viewer, 2
				// the info panel that LoadElements adds later.
				var cont = new Grid
				{
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch
				};

				// Shown until the image's ImageOpened handler collapses it.
				cont.Children.Add(new ProgressRing
				{
					Height = 40,
					Width = 40,
					IsActive = true,
					Foreground = Brushes.VK_88_133_184
				});

				// Starts collapsed. LoadElements makes only the selected viewer and its two
				// neighbours visible. Zoom is limited to the 1 to 2 range used by the double-tap
				// and zoom-button handlers.
				var viewer = new ScrollViewer
				{
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch,
					VerticalScrollMode = ScrollMode.Auto,
					HorizontalScrollMode = ScrollMode.Auto,
					VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
					HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
					ZoomMode = ZoomMode.Enabled,
					MinZoomFactor = 1F,
					MaxZoomFactor = 2F,
					Visibility = Visibility.Collapsed,
					IsDoubleTapEnabled = true
				};

				// Links the selected item's info panel to the zoom level: hidden when zoomed past
				// 1, shown again at 1 unless the user hid it by tap. The false flag keeps zoom
				// from overwriting was_hided.
				viewer.ViewChanging += (o, e) =>
				{
					viewer.UpdateLayout();
					var info_block = (Grid)((Grid)((FlipViewItem)flip.SelectedItem).Content).Children[2];
					if (info_block != null)
					{
						if (viewer.ZoomFactor == 1F &&
						    !was_hided) InfoblockIsOpen(info_block, true, false);
						if (viewer.ZoomFactor > 1F) InfoblockIsOpen(info_block, false, false);
					}
				};

				// Toggles between zoom 1 and 2. When the doubled image overflows the viewer, the
				// offset is half the overflow, which centres it. Example: viewer 1000 wide, image
				// 800: 1000 − 1600 = −600, so the horizontal offset is 300.
				viewer.DoubleTapped += (o, e) =>
				{
					if (viewer.Content == null) return;
					var image = (Image)viewer.Content;
					viewer.UpdateLayout();
					if (viewer.ZoomFactor > 1F) viewer.ChangeView(null, null, 1);
					else
					{
						var left = viewer.ActualWidth -
						           image.ActualWidth * 2;
						var top = viewer.ActualHeight -
						          image.ActualHeight * 2;
						// A doubled image that still fits needs no offset, so a non-negative
						// difference becomes 0.
						left = left < 0 ? left * -1 : 0;
						top = top < 0 ? top * -1 : 0;
						viewer.ChangeView(left / 2, top / 2, 2);
					}
				};

				cont.Children.Add(viewer);
				item.Content = cont;
				flip.Items.Add(item);

				// Pausing only after the batch lets the UI run while large albums keep filling.
				// The first batch runs synchronously, so Show can select tag.Index right after the
				// call returns.
				if (++created > 100 && created > tag.Index + 100)
				{
					created = 0;
					await Task.Delay(100);
				}
			}
		}

		/// <summary> Задать цвет кнопке </summary>
		private static void SetButtonBackgroundHover(FrameworkElement e)
		{
			((Grid)e).Background = Brushes.GetOpacity(Brushes.VK_Black, 77);
		}

		/// <summary> Задать цвет кнопке </summary>
		private static void SetButtonBackgroundNormal(FrameworkElement e)
		{
			((Grid)e).Background = Brushes.GetOpacity(Brushes.VK_Black, 51);
		}

		/// <summary> Задать цвет кнопке </summary>
		private static void SetButtonBackgroundPressed(FrameworkElement e)
		{
			((Grid)e).Background = Brushes.GetOpacity(Brushes.VK_Black, 102);
		}

		/// <summary> Перехватить нажатия кнопок </summary>
		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
		{
			// Only key-down reaches the handling below, so each press acts once.
			if (args.EventType != CoreAcceleratorKeyEventType.KeyDown) return;
			// Navigation keys act only while this viewer's popup is the top one, so a menu or
			// dialog opened over it keeps its keys.
			if (Common.Core.Functions.IsTopPopup(popup))
			{
				// Escape starts the closing fade and stops any further handling of the key.
				if (args.VirtualKey == VirtualKey.Escape)
				{
					args.Handled = true;
					Close();
					return;
				}

				// Moves one photo forward. The key is marked handled only when the selection
				// actually moved, so at the last photo it passes on.
				if (args.VirtualKey == VirtualKey.Right || args.VirtualKey == VirtualKey.PageDown)
				{
					if (flip.SelectedIndex < flip.Items.Count - 1)
					{
						flip.SelectedIndex++;
						args.Handled = true;
					}
				}

				// Moves one photo back, handled only when it is not already at the first photo.
				if (args.VirtualKey == VirtualKey.Left || args.VirtualKey == VirtualKey.PageUp)
				{
					if (flip.SelectedIndex > 0)
					{
						flip.SelectedIndex--;
						args.Handled = true;
					}
				}

				// Home jumps to the first photo; End below jumps to the last. Both are handled
				// only when that changes the selection.
				if (args.VirtualKey == VirtualKey.Home && flip.SelectedIndex != 0)
				{
					flip.SelectedIndex = 0;
					args.Handled = true;
				}

				if (args.VirtualKey == VirtualKey.End &&
				    flip.SelectedIndex != flip.Items.Count - 1)
				{
					flip.SelectedIndex = flip.Items.Count - 1;
					args.Handled = true;
				}
			}

			// Popups are children of the menu bar's parent Grid, and the last child is the topmost
			// one.
			var popups = (Grid)Menu.Bar.Current.Parent;
			var top_popup = popups.Children[popups.Children.Count - 1];

			// Back keys are swallowed while this popup is on top, so they do not navigate the page
			// underneath. The viewer itself stays open.
			if (args.VirtualKey == VirtualKey.Back ||
			    args.VirtualKey == VirtualKey.GoBack)
			{
				if (top_popup.GetType() == typeof(AdvancedPopup) &&
				    top_popup == popup) args.Handled = true;
			}
		}

		/// <summary>
		/// Opens the viewer over the window at tag.Index: a flip view with one placeholder per
		/// photo of the album (tag.AlbumCount), the back button at the top left and the zoom
		/// buttons at the bottom right. Photos load around the selected one as it changes.
		/// </summary>
		public void Show(PhotoTag tag)
		{
			this.tag = tag;
			popup = new AdvancedPopup();
			// Alpha 230 of 255 dims the page beneath almost fully.
			back = new Canvas { Background = Brushes.GetOpacity(Brushes.VK_Black, 230) };
			// The −3 margin, together with the +6 size set in CurrentOnSizeChanged, lets the flip
			// view overhang the canvas by 3 px on every side.
			flip = new FlipView
			{
				Background = Brushes.VK_Transparent,
				Margin = new Thickness(-3, -3, 0, 0)
			};
			back_btn = new ImageButton { Margin = new Thickness(40, 40, 0, 0) };
			back_btn.Update(ImagesCache.Get("Buttons/Back/base"), ImagesCache.Get("Buttons/Back/hover"), ImagesCache.Get("Buttons/Back/pressed"), true);
			CursorEffect.Set(back_btn);

			// Two 19 px squares, zoom in and zoom out, side by side in the bottom right corner.
			zoom_btns = new Grid { Width = 40, Height = 19 };
			var zoom_in = GetZoomButton("+", HorizontalAlignment.Left);
			var zoom_out = GetZoomButton("\u2212", HorizontalAlignment.Right);
			zoom_btns.Children.Add(zoom_in);
			zoom_btns.Children.Add(zoom_out);

			back.Children.Add(flip);
			back.Children.Add(back_btn);
			back.Children.Add(zoom_btns);
			popup.Child = back;

			flip.Tapped += OnPhotoTapped;
			back_btn.Tapped += OnCloseTapped;
			zoom_in.Tapped += OnZoomInTapped;
			zoom_out.Tapped += OnZoomOutTapped;
			// The back button fades with the info panels, so it follows the same switch.
			Functions.CreateBinding(bind_blocks, back_btn, "Visibility", UIElement.VisibilityProperty);

			// Calling the size handler directly gives the canvas, flip view and zoom buttons their
			// sizes before the first fade-in.
			StaticObjects.Window.Changed += CurrentOnSizeChanged;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
			CurrentOnSizeChanged(null, null);
			Open();

			// CreateElements yields only past tag.Index + 100, so the selected item exists when
			// it returns here.
			CreateElements();
			// tag.Index outside the created range leaves the FlipView's own selection in place.
			if (tag.Index < flip.Items.Count)
				flip.SelectedIndex = tag.Index;
			// Hooked once the items stand and the tapped one is selected, which loads here whether
			// or not the FlipView selected an item by itself as they were added.
			flip.SelectionChanged += OnFlipSelectionChanged;
			// −1 (no selection) makes LoadElements return at once.
			LoadElements(flip.SelectedIndex);
		}

		private Grid GetZoomButton(string sign, HorizontalAlignment side)
		{
			// Tag false on the square and its text makes OnPhotoTapped ignore taps here, so
			// zooming does not also toggle the panels.
			var button = new Grid
			{
				Width = 19,
				Height = 19,
				HorizontalAlignment = side,
				IsTapEnabled = true,
				Background = Brushes.GetOpacity(Brushes.VK_Black, 51),
				Tag = false,
				Children =
				{
					new TextBlock
					{
						Text = sign,
						FontSize = 14.667,
						FontWeight = FontWeights.SemiBold,
						Foreground = Brushes.VK_White,
						HorizontalAlignment = HorizontalAlignment.Center,
						VerticalAlignment = VerticalAlignment.Center,
						Margin = new Thickness(0, -3, 0, 0),
						Tag = false
					}
				}
			};
			CursorEffect.Set(button);
			// Backgrounds at alpha 51 normal, 77 hover and 102 pressed come from the three static
			// setters above.
			hoverPressed.Set(button, SetButtonBackgroundHover, SetButtonBackgroundNormal, SetButtonBackgroundPressed);
			return button;
		}

		/// <summary>
		/// Ends the closing fade: the popup closes and the viewer lets go of the window's size,
		/// key and share events.
		/// </summary>
		private void CloseAnimation_OnCompleted(object sender, object e)
		{
			// Set first so that a LoadElements retry waiting in its 500 ms delay does not run
			// again.
			is_actual_page = false;
			popup.IsOpen = false;
			StaticObjects.Window.Changed -= CurrentOnSizeChanged;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
			// Each removal matches a subscription made in Show or Open, so a later viewer instance
			// does not leave stale handlers.
			DataTransferManager.GetForCurrentView().DataRequested -= POnDataRequested;
		}

		/// <summary> Открыть </summary>
		private void Open()
		{
			// Registered here and removed when the close fade completes, so share requests use
			// this viewer only while it is open.
			var data_manager = DataTransferManager.GetForCurrentView();
			data_manager.DataRequested += POnDataRequested;
			popup.IsOpen = true;
			Animations.FadeIn(back);
		}

		/// <summary> Поделиться </summary>
		public void POnDataRequested(DataTransferManager sender, DataRequestedEventArgs e)
		{
			var request = e.Request;
			request.Data.Properties.Title = Localizations.Photo;
			// Uses the selected item's Tag, so the link points at the photo on screen. Example:
			// Tag { "5", "77", … } gives ".../photo5_77".
			var source = (string[])((FlipViewItem)flip.SelectedItem).Tag;
			// Scheme follows API.Https. Touch input mode prefixes the host with "m.".
			var uri = new Uri(
				"http" + (API.Https ? "s" : "") + "://" +
				(StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/photo" + source[0] +
				"_" + source[1]);
			request.Data.SetWebLink(uri);
			// Adds a property named "GALDELIX" with a null value to the shared data package.
			e.Request.Data.Properties.Add("GALDELIX", null);
		}

		/// <summary> Закрыть </summary>
		private void Close()
		{
			// Teardown waits for the storyboard's Completed event, so the fade-out stays visible
			// until the popup closes.
			var sb = Animations.FadeOut(back);
			sb.Completed += CloseAnimation_OnCompleted;
		}

		/// <summary> Запрос лайков и альбома фотографии </summary>
		private static string GetLikesReq(string a, string own, string id, string b, string access_key)
		{
			// Builds a script fragment: variable a gets up to 5 likers as users with avatars, tmp
			// gets the photo, and b gets its album unless the album id is "-3". Every call here
			// passes variable names such as "i1", so id is non-null and the fragment is never
			// empty in this file.
			return id != null ? a + "=API.users.get({user_ids:API.likes.getList({type:\"photo\",owner_id:" + own + ",item_id:" + id + ",filter:\"likes\",count:5,access_key:" + access_key + "}).items,fields:\"photo_50,photo_100\"});tmp=API.photos.getById({photos:" + own + "+\"_\"+" + id + "+\"_\"+" + access_key + "})[0];if(tmp.album_id+\"\"!=\"-3\")" + b + "=API.photos.getAlbums({owner_id:tmp.owner_id,album_ids:tmp.album_id,access_key:tmp.access_key}).items[0];" : "";
		}

		/// <summary> Загрузить данные </summary>
		private async void LoadElements(int ind)
		{
			// −1 means the FlipView has no selection, so there is nothing to load.
			if (ind == -1) return;
			var tags = (string[])((FlipViewItem)flip.Items[ind]).Tag;
			// Slot 0 is the previous photo, 1 the current and 2 the next; script variables o, i
			// and a are numbered slot + 1. Null slots are skipped when the script is built.
			var addr = new string[4];
			// "." asks for a lookup by album offset, "owner_id" asks for a lookup by id, and ""
			// means the photo is already loaded. Any non-empty value left in aft below triggers a
			// fetch.
			var aft = tags == null ? "." : tags[2] == "0" ? tags[0] + "_" + tags[1] : "";
			if (aft != "")
			{
				addr[1] = aft;
				// The access key becomes a third segment, as in "5_77_key". It is split off again
				// when the script is built.
				if (tags != null && tags[3] != null) addr[1] += "_" + tags[3];
			}

			//После завершения скроллинга загружаем больше информации для соседних объектов
			if (flip.SelectedIndex > 0)
			{
				// A neighbour is queued only when unloaded, that is, when its Tag is null or its
				// flag is "0".
				tags = (string[])((FlipViewItem)flip.Items[ind - 1]).Tag;
				if (tags == null || tags[2] == "0")
				{
					var bef = tags == null ? "." : tags[0] + "_" + tags[1];
					aft = Functions.AddToPoint(aft, bef, ",");
					addr[0] = bef;
					if (tags != null && tags[3] != null) addr[0] += "_" + tags[3];
				}
			}

			// The next neighbour is checked only when the selection is not the album's last photo.
			if (flip.SelectedIndex < tag.AlbumCount - 1)
			{
				tags = (string[])((FlipViewItem)flip.Items[ind + 1]).Tag;
				if (tags == null || tags[2] == "0")
				{
					var nxt = tags == null ? "." : tags[0] + "_" + tags[1];
					aft = Functions.AddToPoint(aft, nxt, ",");
					addr[2] = nxt;
					if (tags != null && tags[3] != null) addr[2] += "_" + tags[3];
				}
			}

			// Only the selected viewer and its neighbours stay visible, each reset to zoom 1.
			// Every other viewer is collapsed.
			for (var c = 0; c < flip.Items.Count; c++)
			{
				var viewer = (ScrollViewer)((Grid)((FlipViewItem)flip.Items[c]).Content).Children[1];
				if (c == ind || c == ind - 1 || c == ind + 1)
				{
					viewer.Visibility = Visibility.Visible;
					viewer.UpdateLayout();
					viewer.ChangeView(null, null, 1);
				}
				else viewer.Visibility = Visibility.Collapsed;
			}

			// All three photos are already loaded, so no request is made.
			if (aft == "") return;

			var failed = false;
			try
			{
				var code = "";
				for (var c = 0; c < addr.Length; c++)
				{
					var ad = addr[c];
					var num = (c + 1).ToString();
					if (ad == null) continue;
					if (ad != ".")
					{
						// A known id fills o and i with the values Functions.GetMaterialId returns
						// for the true and false flags.
						code = code + "o" + num + "=\"" + Functions.GetMaterialId(ad, true) + "\";";
						code = code + "i" + num + "=\"" + Functions.GetMaterialId(ad, false) + "\";";
						// Strips the first two segments to leave the access key. Example:
						// "5_77_k1" becomes "77_k1", then "k1". "5_77" becomes "77" and then null,
						// so no a variable is set.
						ad = ad.Remove(0, ad.IndexOf('_') + 1);
						ad = ad.Contains("_") ? ad.Remove(0, ad.IndexOf('_') + 1) : null;
						if (ad != null) code = code + "a" + num + "=\"" + ad + "\";";
					}
					else
					{
						// Album position for the slot: ind − 1, ind or ind + 1. Example: ind 10,
						// slot 2 gives offset 11.
						var offset = (ind + c - 1).ToString();
						// The album kind picks the call that returns one photo at that offset: all
						// photos, photos of a user, bookmarks, or a plain album, which is read in
						// reverse order unless it is "preview".
						switch (tag.Album[1])
						{
							case "_all":
								code = code + "tr=API.photos.getAll({owner_id:\"" + tag.Album[0] + "\",count:1,offset:" + offset + ",no_service_albums:0});o" + num + "=tr.items[0].owner_id+\"\";i" + num + "=tr.items[0].id+\"\";a" + num + "=tr.items[0].access_key+\"\";";
								break;
							case "_user":
								code = code + "tr=API.photos.getUserPhotos({user_id:\"" + tag.Album[0] + "\",count:1,offset:" + offset + ",sort:0});o" + num + "=tr.items[0].owner_id+\"\";i" + num + "=tr.items[0].id+\"\";a" + num + "=tr.items[0].access_key+\"\";";
								break;
							case "bookmarks":
								code = code + "tr=API.fave.getPhotos({count:1,offset:" + offset + "});o" + num + "=tr.items[0].owner_id+\"\";i" + num + "=tr.items[0].id+\"\";a" + num + "=tr.items[0].access_key+\"\";";
								break;
							default:
								code = code + "tr=API.photos.get({owner_id:" + tag.Album[0] + ",album_id:\"" + tag.Album[1] + "\",count:1,offset:" + offset + ",rev:" + (tag.Album[1] != "preview" ? 1 : 0) + "});o" + num + "=tr.items[0].owner_id+\"\";i" + num + "=tr.items[0].id+\"\";a" + num + "=tr.items[0].access_key+\"\";";
								break;
						}
					}
				}

				// One execute call. Its return array is indexed below: 0 the photos, 1–3 likers
				// for previous, current and next, 4 users, 5–7 albums, 8 groups, 9–14 owner and id
				// pairs, 15–17 access keys. GetTO strips a leading minus from each owner for the
				// group lookup.
				var result = await API.execute.run("var o1=\"\";var i1=\"\";var a1=\"\";var o2=\"\";var i2=\"\";var a2=\"\";var o3=\"\";var i3=\"\";var a3=\"\";var tr=\"\";" + code + "var own=o1+\",\"+o2+\",\"+o3;var to1=o1;var to2=o2;var to3=o3;" + GetTO("1") + GetTO("2") + GetTO("3") + "var own_g=to1+\",\"+to2+\",\"+to3;var a=API.photos.getById({photos:o1+\"_\"+i1+\"_\"+a1+\",\"+o2+\"_\"+i2+\"_\"+a2+\",\"+o3+\"_\"+i3+\"_\"+a3,extended:1,photo_sizes:1});var b=[];var c=[];var d=[];var f=[];var g=[];var h=[];var tmp=[];" + GetLikesReq("b", "o1", "i1", "f", "a1") + GetLikesReq("c", "o2", "i2", "g", "a2") + GetLikesReq("d", "o3", "i3", "h", "a3") + "var e=API.users.get({user_ids:own,fields:\"photo_50,photo_100\"});var i=API.groups.getById({group_ids:own_g});return[a,b,c,d,e,f,g,h,i,o1,i1,o2,i2,o3,i3,a1,a2,a3];");
				var action = JToken.Parse(result)["response"];
				// The user moved on during the await. The result is dropped, because the new
				// selection triggers its own LoadElements.
				if (ind != flip.SelectedIndex) return;
				foreach (var i in action[0])
				{
					FlipViewItem item = null;
					var index = 0;
					foreach (FlipViewItem current in flip.Items)
					{
						tags = (string[])current.Tag;
						index = flip.Items.IndexOf(current);
						// An item matches either by owner and id while still unloaded, or, with a
						// null Tag, by being the first in list order within ind ± 1.
						if (tags != null && tags[0] == (string)i["owner_id"] && tags[1] == (string)i["id"] &&
						    tags[2] == "0" || tags == null && (index == ind || index == ind - 1 ||
						                                       index == ind + 1))
						{
							item = current;
							break;
						}
					}

					if (item == null) continue;

					var sizes = i["sizes"];
					// Sets the flag in the old array before the Tag is replaced with a new array
					// just below.
					if (item.Tag != null) ((string[])item.Tag)[2] = "1";
					// The new Tag is { owner, id, "1", access key, sizes JSON }, taken from the
					// script's variables for the slot matching the item's position. OnShareTapped
					// later parses element 4.
					var sourse = new[] { null, null, "1", null, sizes + "" };
					if (index == ind - 1)
					{
						sourse[0] = (string)action[9];
						sourse[1] = (string)action[10];
						sourse[3] = (string)action[15];
					}

					if (index == ind)
					{
						sourse[0] = (string)action[11];
						sourse[1] = (string)action[12];
						sourse[3] = (string)action[16];
					}

					if (index == ind + 1)
					{
						sourse[0] = (string)action[13];
						sourse[1] = (string)action[14];
						sourse[3] = (string)action[17];
					}

					item.Tag = sourse;

					var grid = (Grid)item.Content;
					var photo_viewer = (ScrollViewer)grid.Children[1];
					// Takes the first size found among "z", "y" and "x". The result is read as {
					// url, width, height }, where a "0" dimension means no cap.
					var act_low = Functions.GetSize(sizes, "z") ??
					              Functions.GetSize(sizes, "y") ?? Functions.GetSize(sizes, "x");
					var img = new Image { Source = ImagesCache.Get(act_low[0]), Stretch = Stretch.Uniform, MaxHeight = act_low[2] == "0" ? Double.MaxValue : Double.Parse(act_low[2]), MaxWidth = act_low[1] == "0" ? Double.MaxValue : Double.Parse(act_low[1]) };
					// Image height and width follow the canvas, so the image fills the window.
					// Stretch.Uniform keeps the aspect ratio within the max caps.
					Functions.CreateBinding(back, img, "Height", FrameworkElement.HeightProperty);
					Functions.CreateBinding(back, img, "Width", FrameworkElement.WidthProperty);
					// The first successful load hides the ring (child 0). A failed load asks the
					// cache again with its second argument set to true.
					img.ImageOpened += (o, p) => { grid.Children[0].Visibility = Visibility.Collapsed; };
					img.ImageFailed += (o, p) => { img.Source = ImagesCache.Get(act_low[0], true); };
					photo_viewer.Content = img;

					RichTextBlock txt = null;

					// Tag false on the panel and its children makes OnPhotoTapped skip taps on
					// them, so the panel does not hide itself.
					var info = new Grid
					{
						Width = 420,
						Margin = new Thickness(40),
						VerticalAlignment = VerticalAlignment.Bottom,
						HorizontalAlignment = HorizontalAlignment.Left,
						Tag = false
					};

					var block = new Grid
					{
						HorizontalAlignment = HorizontalAlignment.Stretch,
						Tag = false,
						Background = Brushes.GetOpacity(Brushes.VK_20_20_20, 153)
					};

					// Block rows: 0 the caption, 1 the "show full" link, 2 the author line, 3 the
					// "Photo N out of M" hint.
					block.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
					block.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					block.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					block.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					info.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					info.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

					var button_cont = new Grid
					{
						HorizontalAlignment = HorizontalAlignment.Right,
						VerticalAlignment = VerticalAlignment.Top,
						IsTapEnabled = true,
						Background = Brushes.VK_Transparent
					};
					var point = new Image
					{
						Stretch = Stretch.None,
						Source = ImagesCache.Get("Others/points"),
						Margin = new Thickness(20, 20, 20, 0)
					};

					CursorEffect.Set(button_cont);
					button_cont.Children.Add(point);

					hoverPressed.Set(button_cont, e => e.Opacity = 0.8, e => e.Opacity = 1, e => button_cont.Opacity = 0.4);
					// Marking the tap handled stops it from routing on to the flip view's
					// OnPhotoTapped.
					button_cont.Tapped += (o, e) =>
					{
						e.Handled = true;
						PhotoManage(button_cont);
					};

					block.Children.Add(button_cont);

					// Without a caption the menu button moves to row 2, beside the author. With
					// one it stays at the top right of row 0, where the caption's 42 px right
					// margin leaves space.
					var text = Functions.ToViewText((string)i["text"], TextWrapping.Wrap);
					if (text != "")
					{
						txt = new RichTextBlock
						{
							FontSize = 21.333,
							IsColorFontEnabled = false,
							Tag = false,
							CharacterSpacing = 10,
							FontWeight = FontWeights
								.Light, // FontWeights.Thin - на некоторых ОС данный стиль отображает текст импользую шрифт SegoeUI или SegoeWP
							Foreground = Brushes.VK_White,
							TextWrapping = TextWrapping.Wrap,
							Margin = new Thickness(20, 16, 42, -2),
							IsTextSelectionEnabled = false
						};
						RichTextParser.SetText(txt, text);
						block.Children.Add(txt);
						Grid.SetRow(txt, 0);
					}
					else
					{
						Grid.SetRow(button_cont, 2);
					}

					// PhotoManage reads this can_delete token to choose between Delete and Report.
					img.Tag = i["can_delete"];

					var comments_block = new Grid
					{
						VerticalAlignment = VerticalAlignment.Top,
						Tag = false,
						HorizontalAlignment = HorizontalAlignment.Left,
						Margin = new Thickness(20, 20, 20, 12)
					};

					var own = (string)i["owner_id"];
					// A leading '-' marks a group, which is looked up in the groups (action[8]) by
					// the id without the minus; otherwise the users (action[4]) are searched.
					// Example: "-42" matches group id "42". With no match, the whole list is used.
					var owners = action[own[0] != '-' ? 4 : 8];
					var user = owners.FirstOrDefault(u =>
						           own[0] != '-' && (string)u["id"] == own ||
						           own[0] == '-' && (string)u["id"] == own.Remove(0, 1)) ?? owners;

					comments_block.Children.Add(new BImage(true)
					{
						Height = 50,
						Tag = false,
						Width = 50,
						Source = Functions.GetAva(user, "50", own[0] != '-', false)
					});

					comments_block.Children.Add(new TextBlock
					{
						FontSize = 21.333,
						Tag = false,
						CharacterSpacing = 10,
						FontWeight = FontWeights.Light,
						Foreground = Brushes.VK_White,
						Margin = new Thickness(60, 1, 42, 0),
						Text = own[0] != '-'
							? Functions.GetName(user)
							: Functions.ToViewText((string)user["name"], TextWrapping.NoWrap),
						IsColorFontEnabled = false,
						TextTrimming = TextTrimming.CharacterEllipsis
					});

					comments_block.Children.Add(new TextBlock
					{
						FontSize = 14.667,
						Tag = false,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.GetOpacity(Brushes.VK_White, 115),
						Margin = new Thickness(60, 32, 0, 0),
						Text = Functions.CalcDateWas((string)i["date"], false, true),
						IsColorFontEnabled = false
					});

					block.Children.Add(comments_block);
					CursorEffect.Set(comments_block);
					TiltEffect.Set(comments_block);
					Grid.SetRow(comments_block, 2);
					// Passes the owner id with its sign, so groups keep their leading minus.
					comments_block.Tapped +=
						(o, p) => StaticObjects.RootFrame.Navigate(typeof(ProfilePage), own);

					var txtH = new RichTextBlock
					{
						FontSize = 14.667,
						IsColorFontEnabled = false,
						Tag = false,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.GetOpacity(Brushes.VK_White, 115),
						IsTextSelectionEnabled = false,
						Margin = new Thickness(20, 0, 20, 15),
						TextWrapping = TextWrapping.NoWrap,
						TextTrimming = TextTrimming.CharacterEllipsis
					};

					JToken alb = null;
					// Album token by position: 5 previous, 6 current, 7 next. An empty token
					// leaves tlt "" and the album link hidden.
					if (flip.Items.IndexOf(item) == ind - 1) alb = action[5];
					if (flip.Items.IndexOf(item) == ind) alb = action[6];
					if (flip.Items.IndexOf(item) == ind + 1) alb = action[7];
					var tlt = "";
					if (alb.HasValues)
					{
						tlt = Functions.ToViewText((string)alb["title"], TextWrapping.NoWrap);
						// Albums "-6", "-7" and "-15" are shown under localized names instead of
						// their titles.
						switch ((string)alb["id"])
						{
							case "-6":
								tlt = Localizations.ProfilePhotos;
								break;
							case "-7":
								tlt = Localizations.PhotosFromWall;
								break;
							case "-15":
								tlt = Localizations.SavedPhotos;
								break;
						}
					}

					var hnt = new Paragraph();
					var num_st = (flip.Items.IndexOf(item) + 1).ToString();
					// Example: the 3rd item of 20, in an album with a title, reads "Photo 3 out of
					// 20, album: " followed by the album link.
					var run = new Run
					{
						Text = Localizations.Photo + " " + num_st + " " +
						       Localizations.outOf + " " + tag.AlbumCount +
						       (tlt != "" ? ", " + Localizations.album1 + ": " : "")
					};
					hnt.Inlines.Add(run);
					// The suffix is kept apart so PhotoManage can rebuild the text with a new
					// total after a deletion.
					hints.Add(run, new object[] { tlt != "" ? ", " + Localizations.album1 + ": " : "", item });

					var alb_req = InTextLink.GetContainer(tlt, Brushes.VK_88_133_184);
					// Navigates with { title, owner id, album id }. Nothing happens when the album
					// token is empty.
					alb_req.Click += (o, k) =>
					{
						if (!alb.HasValues) return;
						StaticObjects.RootFrame.Navigate(typeof(PhotosAlbumPage),
							new[] { tlt, (string)alb["owner_id"], (string)alb["id"] });
					};

					if (tlt != "")
					{
						hnt.Inlines.Add(alb_req);
						// Inlines[1] is the album link added on the line above.
						hnt.Inlines[1].FontWeight = FontWeights.SemiBold;
					}

					txtH.Blocks.Add(hnt);

					block.Children.Add(txtH);
					Grid.SetRow(txtH, 3);

					var lr = new Grid
					{
						HorizontalAlignment = HorizontalAlignment.Stretch,
						Tag = false,
						Margin = new Thickness(0, 2, 0, 0),
						Height = 50,
						Background = Brushes.GetOpacity(Brushes.VK_20_20_20, 153)
					};

					// user_likes of 1 means the current user already likes the photo. This decides
					// the starting icon and count colour.
					var liked = (int)i["likes"]["user_likes"] == 1;
					var likes_text = (string)i["likes"]["count"];
					var comments = (string)i["comments"]["count"];

					var likes = new StackPanel
					{
						Orientation = Orientation.Horizontal,
						Tag = false,
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Left
					};

					var likes_left = new StackPanel
					{
						Orientation = Orientation.Horizontal,
						Tag = false,
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Left,
						Margin = new Thickness(20, 0, 12, 0),
						IsTapEnabled = true,
						Background = Brushes.VK_Transparent
					};

					var icon = new Image
					{
						Stretch = Stretch.None,
						Tag = false,
						Source = ImagesCache.Get("Posts/like" + (!liked ? "0" : "1")),
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Left,
						Margin = new Thickness(0, 10, 0, 0)
					};

					var count = new TextBlock
					{
						FontSize = 14.667,
						Tag = false,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiBold,
						Foreground = !liked ? Brushes.VK_139_143_148 : Brushes.VK_71_138_214,
						Text = likes_text,
						Margin = new Thickness(4, 17, 0, 0),
						Visibility = likes_text == "0" ? Visibility.Collapsed : Visibility.Visible
					};

					likes_left.Children.Add(icon);
					likes_left.Children.Add(count);

					var likes_count = new StackPanel
					{
						Orientation = Orientation.Horizontal,
						Tag = false,
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Left,
						IsTapEnabled = true,
						Background = Brushes.VK_Transparent,
						MaxWidth = 145
					};

					likes.Children.Add(likes_left);
					likes.Children.Add(likes_count);

					// A zero count shows no liker avatars. Otherwise the likers come from
					// action[1], [2] or [3] by position.
					if (likes_text != "0")
					{
						JToken all_likes = null;
						if (flip.Items.IndexOf(item) == ind - 1) all_likes = action[1];
						if (flip.Items.IndexOf(item) == ind) all_likes = action[2];
						if (flip.Items.IndexOf(item) == ind + 1) all_likes = action[3];

						foreach (var liker in all_likes)
						{
							var item_like = new BImage(true)
							{
								Height = 32,
								Tag = false,
								Width = 32,
								Source = Functions.GetAva(liker, "50", true, true),
								Margin = new Thickness(0, 9, 5, 0)
							};
							((FrameworkElement)item_like.Children[1]).Tag = (string)liker["id"];
							item_like.SetBackground(Brushes.GetOpacity(Brushes.VK_White, 89));
							likes_count.Children.Add(item_like);
						}
					}

					CursorEffect.Set(likes_count);
					likes_count.Tapped += OnLikesTapped;
					// The current state is read from the count colour (grey means not liked), and
					// the UI is updated before the request. The request targets the selected
					// item's Tag, and exceptions end the handler quietly.
					likes_left.Tapped += async (o, e) =>
					{
						try
						{
							liked = count.Foreground == Brushes.VK_139_143_148;
							icon.Source = ImagesCache.Get("Posts/like" + (liked ? "1" : "0"));
							count.Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148;
							// Example: count "4" becomes "5" when liking and "3" when unliking. A
							// count of "0" is hidden.
							count.Text = (int.Parse(count.Text) + (liked ? 1 : -1)).ToString();
							count.Visibility = count.Text != "0" ? Visibility.Visible : Visibility.Collapsed;
							var source = (string[])((FlipViewItem)flip.SelectedItem).Tag;
							if (liked)
							{
								var image_like = new BImage(true)
								{
									Height = 32,
									Width = 32,
									Tag = false,
									Margin = new Thickness(0, 9, 5, 0),
									Source = ImagesCache.Get(((string[])StaticObjects.AppSet["Account_Data"])[1])
								};
								((FrameworkElement)image_like.Children[1]).Tag = API.UserId;
								image_like.SetBackground(Brushes.GetOpacity(Brushes.VK_White, 89));
								// The user's own avatar goes first in the row, built from the
								// account data's second entry.
								likes_count.Children.Insert(0, image_like);
								await API.likes.add("photo", source[0], source[1], source[3]);
							}
							else
							{
								foreach (var own_like in likes_count.Children
									.Where(el => (string)((FrameworkElement)((BImage)el).Children[1]).Tag == API.UserId))
								{
									likes_count.Children.Remove(own_like);
									break;
								}

								await API.likes.delete("photo", source[0], source[1], source[3]);
							}
						}
						catch
						{
						}
					};

					var coms = new StackPanel
					{
						Orientation = Orientation.Horizontal,
						Tag = false,
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Right,
						Margin = new Thickness(20, 0, 20, 0),
						IsTapEnabled = true,
						Background = Brushes.VK_Transparent
					};

					coms.Children.Add(new Image
					{
						Stretch = Stretch.None,
						Tag = false,
						Source = ImagesCache.Get("Posts/comment"),
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Left,
						Margin = new Thickness(0, 10, 0, 0)
					});

					coms.Children.Add(new TextBlock
					{
						FontSize = 14.667,
						Tag = false,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.GetOpacity(Brushes.VK_White, 115),
						Text = comments == "0" ? "" : comments,
						Margin = new Thickness(4, 17, 0, 0)
					});

					CursorEffect.Set(likes_left);
					CursorEffect.Set(coms);
					coms.Tapped += OnCommentsTapped;

					lr.Children.Add(likes);
					lr.Children.Add(coms);

					hoverPressed.Set(likes_left, e => likes_left.Opacity = 0.8, e => likes_left.Opacity = 1, e => likes_left.Opacity = 0.4);
					hoverPressed.Set(coms, e => coms.Opacity = 0.8, e => coms.Opacity = 1, e => coms.Opacity = 0.4);

					var rep = new Image
					{
						Stretch = Stretch.None,
						Tag = false,
						Source = ImagesCache.Get("Posts/share"),
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Right,
						Margin = new Thickness(0, 10, -4, 0)
					};
					CursorEffect.Set(rep);
					rep.Tapped += OnShareTapped;
					lr.Children.Add(rep);

					hoverPressed.Set(rep, e => rep.Opacity = 0.8, e => rep.Opacity = 1, e => rep.Opacity = 0.4);

					// Columns: likes in auto column 0, share in star column 1 aligned right,
					// comments in auto column 2.
					lr.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
					lr.ColumnDefinitions.Add(new ColumnDefinition
						{ Width = new GridLength(1, GridUnitType.Star) });
					lr.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

					Grid.SetColumn(coms, 2);
					Grid.SetColumn(rep, 1);

					Grid.SetRow(block, 0);
					Grid.SetRow(lr, 1);

					info.Children.Add(block);
					info.Children.Add(lr);
					grid.Children.Add(info);

					// Binds the panel to bind_blocks, so panel toggles and the back button stay in
					// step across all loaded photos.
					Functions.CreateBinding(bind_blocks, info, "Visibility", UIElement.VisibilityProperty);

					Animations.FadeIn(info);
					if (txt == null) continue;

					// Layout must run before ActualHeight can be read. Captions taller than 254 px
					// are capped and get a "show full" link.
					block.UpdateLayout();
					if (block.ActualHeight <= 254) continue;
					block.MaxHeight = 254;
					txt.TextTrimming = TextTrimming.CharacterEllipsis;
					var show_full = new TextBlock
					{
						FontSize = 14.667,
						Tag = false,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiBold,
						Foreground = Brushes.VK_88_133_184,
						Text = Localizations.ShowFull,
						Margin = new Thickness(20, 10, 0, -5)
					};

					// Placed in row 1, under the trimmed caption. Tapping it opens the media page
					// through GoToComments(0).
					block.Children.Insert(1, show_full);
					CursorEffect.Set(show_full);
					Grid.SetRow(show_full, 1);

					hoverPressed.Set(show_full, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
					show_full.Tapped += OnShowFullTapped;
				}
			}
			catch
			{
				// Any failure while loading or building panels comes here, which leads to the
				// retry below.
				failed = true;
			}

			// Retries only after a failure, while the viewer is open and, after a 500 ms wait,
			// only if the same photo is still selected.
			if (!failed || !is_actual_page) return;

			await Task.Delay(500);

			if (ind == flip.SelectedIndex) LoadElements(ind);
		}

		/// <summary> Управление фотографией </summary>
		private async void PhotoManage(Grid btn)
		{
			try
			{
				// Menu entries map label to action key. Save is offered only for other users'
				// photos. Delete is offered for the user's own photos or when can_delete is 1;
				// otherwise Report.
				var dic = new Dictionary<string, string>();
				var current_tag = (string[])((FlipViewItem)flip.SelectedItem).Tag;
				if (current_tag[0] != API.UserId) dic.Add(Localizations.SaveToAlbum, "save");
				dic.Add(Localizations.DownloadOriginalFile, "download");
				dic.Add(Localizations.OpenInBrowser, "open");
				dic.Add(Localizations.CopyLink, "copylink");
				var img = (Image)((ScrollViewer)((Grid)((FlipViewItem)flip.SelectedItem).Content).Children[1]).Content;
				var act = (JToken)((FrameworkElement)img).Tag;
				if (current_tag[0] == API.UserId || act != null && (int)act == 1) dic.Add(Localizations.Delete, "delete");
				else dic.Add(Localizations.Report, "report");
				// The button's rectangle is taken before the menu opens and later places the
				// delete confirmation.
				var rect = Functions.GetRealRect(btn);
				var arr = await SelectionMenu.ShowAsync(btn, dic);
				// Null means the menu was dismissed. Otherwise arr[1] holds the chosen action key.
				if (arr == null) return;
				var group_id = arr[1];
				switch (group_id)
				{
					case "copylink":
						var package = new DataPackage();
						package.SetText("http" +
						                (API.Https
							                ? "s"
							                : "") + "://" +
						                (StaticObjects.InputMode !=
						                 "touch" ? "" : "m.") +
						                "vk.com/photo" + current_tag[0] + "_" +
						                current_tag[1]);
						Clipboard.SetContent(package);
						break;
					case "open":
						Links.OpenLink(new Uri("http" +
						                       (API.Https ? "s" : "") + "://" +
						                       (StaticObjects.InputMode != "touch"
							                       ? ""
							                       : "m.") + "vk.com/photo" +
						                       current_tag[0] + "_" + current_tag[1]));
						break;
					case "save":
						try
						{
							await API.photos.copy(current_tag[0], current_tag[1], current_tag[3]);
						}
						catch
						{
						}

						break;
					case "download":
						try
						{
							// Downloads from the URL of the image on screen, which is the z/y/x
							// size chosen when loading.
							var url = ((BitmapImage)img.Source).UriSource.OriginalString;
							var save_file = new FileSavePicker
							{
								SuggestedStartLocation = PickerLocationId.Downloads,
								CommitButtonText = Localizations.Save,
								SuggestedFileName = "photo" + current_tag[0] + "_" + current_tag[1]
							};
							// The file type is the URL's tail from the last dot. Example:
							// ".../abc.jpg" gives ".jpg".
							save_file.FileTypeChoices.Add("", new List<string>
							{
								url.Remove(0, url.LastIndexOf('.'))
							});
							var save = await save_file.PickSaveFileAsync();
							if (save != null)
							{
								// The response stream is copied into the picked file, and the
								// write stream is disposed afterwards.
								var sw = await save.OpenStreamForWriteAsync();
								var stream = await API.Client.GetStreamAsync(url);
								await stream.CopyToAsync(sw);
								sw.Dispose();
							}
						}
						catch
						{
						}

						break;
					case "delete":
						var text = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisPhoto,
							Localizations.DeletePhoto, 272, 144,
							rect, new Thickness(-1), 5);
						text.Click += async (y, u) =>
						{
							try
							{
								// Errors from the delete request are swallowed, so the item below
								// is removed either way.
								await API.photos.delete(current_tag[0], current_tag[1], current_tag[3]);
							}
							catch
							{
							}

							// Deleting the only photo closes the viewer. Otherwise the total drops
							// and the selected item is removed.
							if (flip.Items.Count == 1) Close();
							else
							{
								tag.AlbumCount--;
								flip.Items.Remove(flip.SelectedItem);
								// Each hint whose item is still in the flip view is rewritten with
								// the selection number and the new total.
								foreach (var run in hints.Keys.ToList().Where(IsHintOnPage))
									run.Text = Localizations.Photo + " " +
									           (flip.SelectedIndex + 1) + " " + Localizations.outOf + " " +
									           tag.AlbumCount + (string)hints[run][0];
							}
						};
						break;
					case "report":
						// A true status removes the photo from the viewer, closing it when it was
						// the last one.
						var status = await Functions.ReportMaterial("photo",
							current_tag[0] + "_" + current_tag[1], btn);
						if (status)
						{
							if (flip.Items.Count == 1) Close();
							else
							{
								tag.AlbumCount--;
								flip.Items.Remove(flip.SelectedItem);
							}
						}

						break;
				}
			}
			catch
			{
			}
		}

		/// <summary> Убрать минус из идентификатора владельца </summary>
		private static string GetTO(string p)
		{
			// Script fragment that strips a leading '-' from to{p}. Example: to1 "-42" becomes
			// "42", and "15" is unchanged.
			return "if (to" + p + ".substr(0,1)==\"-\") to" + p + "=to" + p + ".substr(1,to" + p + ".length-1);";
		}

		/// <summary> Обработчик событий размера страницы </summary>
		private async void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			// Sizes are read after a 50 ms delay from StaticObjects.Window rather than from the
			// event arguments.
			await Task.Delay(50);
			back.Height = StaticObjects.Window.Height;
			back.Width = StaticObjects.Window.Width;
			flip.Height = back.Height + 6;
			flip.Width = back.Width + 6;
			// Places the 40×19 zoom pair 2 px from the right and bottom edges. Example: 1280×720
			// gives a margin of 1238, 699.
			zoom_btns.Margin = new Thickness(back.Width - 42, back.Height - 19 - 2, 0, 0);
		}

		private async void InfoblockIsOpen(Grid block, bool is_open, bool can_change_hided = true)
		{
			// Does nothing when bind_blocks already has the requested state, so repeated zoom
			// events do not restart the fades.
			if (is_open && bind_blocks.Visibility == Visibility.Visible ||
			    !is_open && bind_blocks.Visibility == Visibility.Collapsed) return;
			if (is_open)
			{
				// Only tap-driven calls pass true and record the user's choice. Zoom-driven calls
				// leave was_hided alone.
				if (can_change_hided) was_hided = false;
				bind_blocks.Visibility = Visibility.Visible;
				Animations.FadeIn(back_btn);
				Animations.FadeIn(block);
			}
			else
			{
				if (can_change_hided) was_hided = true;
				Animations.FadeOut(back_btn);
				Animations.FadeOut(block);
				// The 400 ms wait lets the fade-outs play before the bound elements collapse.
				await Task.Delay(400);
				bind_blocks.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary> Перейти к комментариям (если 0 - фото, если 1 - комментарии)</summary>
		private void GoToComments(int comms)
		{
			var source = (string[])((FlipViewItem)flip.SelectedItem).Tag;
			// Opens the media page for the selected photo with its owner, id, mode (0 the photo, 1
			// the comments) and access key.
			new MediaViewPage().Show(source[0], source[1], comms, null, "photo", source[3]);
		}

		/// <summary> Отобразить больше на нажатие </summary>
		private void OnFlipSelectionChanged(object o, SelectionChangedEventArgs e)
		{
			// Loads the new selection and its neighbours. Viewer visibility is reset around it
			// there too.
			LoadElements(flip.SelectedIndex);
		}

		/// <summary> Закрыть фото на нажатие </summary>
		private void OnCloseTapped(object o, TappedRoutedEventArgs e)
		{
			e.Handled = true;
			Close();
		}

		/// <summary> Скрыть/отобразить информацию по окончаниии нажатия </summary>
		private async void OnPhotoTapped(object o, TappedRoutedEventArgs e)
		{
			// Yields once before reading the selection and zoom state.
			await Task.Delay(1);
			var act = (ScrollViewer)((Grid)((FlipViewItem)flip.SelectedItem).Content).Children[1];
			// Taps while zoomed are ignored, so panning does not toggle the panels.
			if (act.ZoomFactor > 1F) return;
			var ot = (FrameworkElement)e.OriginalSource;
			// Taps whose source is a Border or a Path, or an element whose Tag is false, fall on
			// controls, not the photo, and are ignored.
			if (e.OriginalSource.GetType() == typeof(Border) || e.OriginalSource.GetType() == typeof(Path)) return;
			if (ot.Tag != null && ot.Tag.GetType() == typeof(bool) && (bool)ot.Tag == false) return;
			var info_children = ((Grid)((FlipViewItem)flip.SelectedItem).Content).Children;
			// The panel exists only after LoadElements filled this item. Before that, taps do
			// nothing.
			var info = info_children.Count > 2 ? (Grid)info_children[2] : null;
			if (info != null)
				InfoblockIsOpen(info, info.Visibility == Visibility.Collapsed);
		}

		/// <summary> Обработка нажатий на картинки (увеличение/уменьшение) </summary>
		private void OnZoomInTapped(object o, TappedRoutedEventArgs e)
		{
			e.Handled = true;
			var viewer = (ScrollViewer)((Grid)((FlipViewItem)flip.SelectedItem).Content).Children[1];
			if (viewer.Content == null) return;
			// Zooms to 2 with the same centring offsets as the double-tap handler. Does nothing
			// when already at 2 or with no image yet.
			if (viewer.ZoomFactor < 2F)
			{
				viewer.UpdateLayout();
				var image = (Image)viewer.Content;
				var left = viewer.ActualWidth - image.ActualWidth * 2;
				var top = viewer.ActualHeight - image.ActualHeight * 2;
				left = left < 0 ? left * -1 : 0;
				top = top < 0 ? top * -1 : 0;
				viewer.ChangeView(left / 2, top / 2, 2);
			}
		}

		/// <summary> Обработка нажатий на картинки (увеличение/уменьшение) </summary>
		private void OnZoomOutTapped(object o, TappedRoutedEventArgs e)
		{
			e.Handled = true;
			var viewer = (ScrollViewer)((Grid)((FlipViewItem)flip.SelectedItem).Content).Children[1];
			// Returns to zoom 1 only when zoomed in.
			if (viewer.ZoomFactor > 1F) viewer.ChangeView(null, null, 1);
		}

		/// <summary> Показать список оценивших на нажатие </summary>
		private void OnLikesTapped(object o, TappedRoutedEventArgs e)
		{
			var source = (string[])((FlipViewItem)flip.SelectedItem).Tag;
			// Opens the people list with { owner, id, "photo" } for the selected photo.
			StaticObjects.RootFrame.Navigate(typeof(PeoplePage), new[] { source[0], source[1], "photo" });
		}

		/// <summary> Перейти к комментариям на нажатие </summary>
		private void OnCommentsTapped(object o, TappedRoutedEventArgs e)
		{
			GoToComments(1);
		}

		/// <summary> Поделиться по нажатию </summary>
		private async void OnShareTapped(object o, TappedRoutedEventArgs e)
		{
			var source = (string[])((FlipViewItem)flip.SelectedItem).Tag;
			var extras = source[3];
			string[] foward_url = null;
			// Element 4 of the Tag is the sizes JSON stored at load time. At scale 100, size "m"
			// is tried first and "x" is the fallback.
			var size = JToken.Parse(source[4]);
			if (StaticObjects.Window.Scale == 100) foward_url = Functions.GetSize(size, "m");
			if (foward_url == null) foward_url = Functions.GetSize(size, "x");
			var param = new[]
			{
				"photo",
				source[0],
				source[1],
				foward_url[0],
				extras
			};

			// An empty access key is passed as null.
			await new Sharing().Go(null, param, true, true,
				extras != null && extras != "" ? extras : null,
				Localizations.PhotoSending);
		}

		/// <summary> Показать полностью на нажатие </summary>
		private void OnShowFullTapped(object o, TappedRoutedEventArgs e)
		{
			GoToComments(0);
		}

		/// <summary> Находится ли фото подсказки в списке </summary>
		private bool IsHintOnPage(Run r)
		{
			// A hint counts only while its FlipViewItem is still among the flip view's items.
			return this.flip.Items.Contains(hints[r][1]);
		}
	}
}
