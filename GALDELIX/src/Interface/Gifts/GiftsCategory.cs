/*
 * Shows a modal overlay listing the gifts in one category, built from a JSON token: a title bar, a
 * balance strip, and a wrap panel of 96-pixel gift tiles. Show hides the store's popup, builds the
 * tree popup → back grid → scroll viewer → bordered card → stack panel, opens it, and subscribes
 * to window resizing and accelerator keys. CloseManage removes both subscriptions and then either
 * reopens the store popup or fades out and closes the store as well. Changed fits the overlay to
 * the window and spaces the tiles, and the key handler closes on Escape and forwards scrolling.
 * Show must run first, because it sets the manage_* fields and wrap that the handlers read.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Newtonsoft.Json.Linq;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Gifts
{
	public sealed partial class GiftsCategory
	{
		/// <summary>
		/// One instance wires the hover and press handlers for both the gift tiles and the close
		/// image.
		/// </summary>
		private readonly HoverPressed hoverPressed = new HoverPressed();

		/// <summary>
		/// The bordered card. The key handler and CloseManage callers reach the back grid and popup
		/// by walking its parents: ScrollViewer, then Grid, then AdvancedPopup.
		/// </summary>
		public Border manage_popup;
		private ScrollViewer manage_viewer;
		private Grid manage_back;

		private StackPanel grid;

		private string uid;
		private JToken json;
		private GiftsStore store;

		private WrapPanel wrap;
		public AdvancedPopup popup;

		public void Show(string u, JToken j, string balance, GiftsStore st, BitmapImage ava, string name, ProfilePage page)
		{
			uid = u;
			json = j;
			store = st;

			// The store's popup is hidden while this overlay is shown, and CloseManage with
			// to_store reopens it.
			store.mg_popup.IsOpen = false;

			// Any exception while building is swallowed, so Show returns without throwing.
			try
			{
				popup = new AdvancedPopup {CanSimpleClose = false};
				var back = new Grid
				{
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch,
					Background = Common.Core.Brushes.GetOpacity(Brushes.VK_6_10_15, 102), Tag = true
				};

				var viewer = new ScrollViewer
				{
					Height = StaticObjects.Window.Height,
					Width = StaticObjects.Window.Width,
					Style = (Style)Application.Current.Resources["ViewerVertical"], Tag = true
				};

				var border = new Border
				{
					Width = 604,
					BorderBrush = Common.Core.Brushes.GetOpacity(Brushes.VK_Black, 26),
					BorderThickness = new Thickness(2),
					Background = Brushes.VK_White,
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center
				};
				
				// The blue header has a bottom margin of -79, equal to its height, so the title
				// added next sits on top of it instead of below it.
				grid = new StackPanel {Margin = new Thickness(0, 0, 0, -12)};
				grid.Children.Add(new Grid
				{
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					Background = Brushes.VK_93_128_168,
					Height = 79,
					Margin = new Thickness(0, -1, 0, -79)
				});
				grid.Children.Add(new TextBlock
				{
					FontSize = 21.333,
					CharacterSpacing = 10,
					FontWeight = FontWeights.Light,
					Foreground = Brushes.VK_White,
					Text = Common.Core.Functions.ToViewText((string)json["title"], TextWrapping.NoWrap),
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Left,
					TextTrimming = TextTrimming.CharacterEllipsis,
					Margin = new Thickness(28, 29, 28, 42)
				});

				// The -19 top margin pulls the strip up into the title's 42-pixel bottom margin.
				var balanceGrid = new Grid
				{
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					Height = 48,
					Background = Brushes.VK_239_241_243,
					Margin = new Thickness(0, -19, 0, 12)
				};
				var balanceStack = new StackPanel
				{
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Top,
					Orientation = Orientation.Horizontal,
					Margin = new Thickness(0, 15, 0, 0)
				};
				balanceStack.Children.Add(new TextBlock
				{
					FontWeight = FontWeights.SemiLight,
					FontSize = 14.667,
					Foreground = Brushes.VK_58_72_89,
					CharacterSpacing = 20,
					Text = Localizations.YourBalance + ":",
					Margin = new Thickness(0, 0, 4, 0)
				});
				balanceStack.Children.Add(new TextBlock
				{
					FontWeight = FontWeights.SemiBold,
					FontSize = 14.667,
					Foreground = Brushes.VK_58_72_89,
					CharacterSpacing = 20,
					Text = balance
				});
				grid.Children.Add(balanceGrid);
				balanceGrid.Children.Add(balanceStack);

				wrap = new WrapPanel {Margin = new Thickness(36, 16, 0, 40)};

				// Each entry of json["items"] becomes one tile, in order.
				foreach (var g in json["items"])
				{
					var s = new Grid
					{
						Height = 96, Width = 96,
						Margin = new Thickness(0, 0, 12, 12),
						Background = Brushes.VK_Transparent, IsTapEnabled = true
					};
					// The thumbnail key is "thumb_256" when the window scale is exactly 180, and
					// "thumb_96" otherwise.
					s.Children.Add(new Image
					{
						Stretch = Stretch.Uniform,
						Height = 96, Width = 96,
						Source = ImagesCache.Get((string)g["gift"]["thumb_" + (StaticObjects.Window.Scale == 180 ? "256" : "96")],
							false)
					});
					// Price badge, collapsed until the pointer hovers over an enabled tile.
					var msg = new Grid
					{
						HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom,
						Height = 20, Background = Common.Core.Brushes.GetOpacity(Brushes.VK_221_228_235, 230),
						Visibility = Visibility.Collapsed,
						Margin = new Thickness(0, 0, 0, 4)
					};
					msg.Children.Add(new TextBlock
					{
						FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold,
						Foreground = Brushes.VK_70_104_140,
						Text = Common.Core.Functions.ToViewText(g["price_str"] == null ? "" : (string)g["price_str"], TextWrapping.NoWrap),
						Margin = new Thickness(7, 3, 7, 0)
					});
					s.Children.Add(msg);
					wrap.Children.Add(s);

					CursorEffect.Set(s);
					// Only the presence of the "disabled" key is tested. Any value, even false,
					// dims the tile to 0.4 and leaves it without hover or tap handlers.
					if (g["disabled"] == null)
					{
						hoverPressed.Set(s, e => msg.Visibility = Visibility.Visible, e => msg.Visibility = Visibility.Collapsed);
						s.Tapped += async (o, e) =>
						{
							// Opens the gift page, passing this category so the page can return
							// here, plus the category's "name".
							await new GiftsPage().Show(uid, g, null, this, balance, ava, name, page, (string)json["name"]);
						};
					}
					else
					{
						s.Opacity = 0.4;
					}
				}

				grid.Children.Add(wrap);
				var exist = new Image
				{
					Stretch = Stretch.None,
					Source = ImagesCache.Get("Others/closeOverlay", false),
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Right,
					Margin = new Thickness(0, 40, 40, 0),
					Opacity = 0.4, Tag = true
				};
				// The image rests at 0.4, and the two other handlers raise it to 0.6 and 0.8.
				hoverPressed.Set(exist, e => exist.Opacity = 0.6, e => exist.Opacity = 0.4, e => exist.Opacity = 0.8);
				CursorEffect.Set(exist);
				// Closes only when the tap's source is the close image, or a Grid whose first
				// child is a ScrollContentPresenter. That is the empty area of the scroll viewer
				// around the card, so taps on the card itself do not close it.
				back.Tapped += (o, e) =>
				{
					var o1 = e.OriginalSource;
					if (o1 == exist || (o1.GetType() == typeof(Grid) && ((Grid)o1).Children.Count > 0 &&
					                    ((Grid)o1).Children[0].GetType() == typeof(ScrollContentPresenter)))
						CloseManage(border, back, true);
				};

				popup.Child = back;
				back.Children.Add(viewer);
				viewer.Content = border;
				border.Child = grid;
				back.Children.Add(exist);

				popup.IsOpen = true;
				// Kept for Changed and the key handler, which run after Show returns.
				manage_popup = border;
				manage_back = back;
				manage_viewer = viewer;

				StaticObjects.Window.Changed += Changed;
				Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;
				// Runs the layout once with null arguments, which Changed does not read.
				Changed(null, null);
				Animations.PopupInAnimation(border, 0, 5);
			}
			catch
			{
				// ignored
			}
		}

		private void DispatcherOnAcceleratorKeyActivated2(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			try
			{
				// If the tree does not have this shape, a cast throws and the catch below ignores
				// the key.
				var c = (AdvancedPopup) ((Grid) ((ScrollViewer) manage_popup.Parent).Parent).Parent;

				// Escape closes the overlay only while this popup is the topmost one.
				if (e.EventType == CoreAcceleratorKeyEventType.KeyDown &&
				    e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup(c))
				{
					e.Handled = true;
					CloseManage(manage_popup, (Grid) ((ScrollViewer) manage_popup.Parent).Parent, true);
				}

				// Keys other than Escape go on to scroll the viewer.
				Functions.ScrollByKey(manage_viewer, e, c, null);
			}
			catch
			{
				// ignored
			}
		}

		private void Changed(object sender, WindowSizeChangedEventArgs e)
		{
			manage_viewer.Height = manage_back.Height = StaticObjects.Window.Height;
			manage_viewer.Width = manage_back.Width = StaticObjects.Window.Width;

			var m = 12d;
			// The threshold is 804. At that width or wider, the card keeps its fixed width of 604.
			if (StaticObjects.Window.Width >= 632 + 48 + 32 + 92)
			{
				manage_popup.Width = 604;
				manage_popup.Margin = new Thickness(0, 30, 0, 30);
			}
			else
			{
				// In a narrow window the card is 4 pixels wider than the window and gets larger
				// vertical margins.
				manage_popup.Width = StaticObjects.Window.Width + 4;
				manage_popup.Margin = new Thickness(0, 100, 0, 100);

				// c is the number of 96-pixel tiles that fit after 72 pixels are taken off the
				// width, and m spreads the leftover width over the gaps. Width 600 gives c = 5 and
				// m = (528 - 480) / 4 = 12. Width 500 gives c = 4 and m ≈ 14.67.
				var c = Math.Floor((StaticObjects.Window.Width - 48 - 24) / 96);
				m = (StaticObjects.Window.Width - 48 - 24 - c*96)/(c - 1);
			}

			// Each tile gets the spacing as its right and bottom margin.
			foreach (var child in wrap.Children)
				((FrameworkElement) child).Margin = new Thickness(0, 0, m, m);
		}

		/// <summary>
		/// Closes the category. With to_store the catalogue it was opened from shows again; without
		/// it (a gift has been sent) the catalogue closes for good too.
		/// </summary>
		public void CloseManage(Border border, Grid back, bool to_store)
		{
			// The unsubscriptions come first, so a closed overlay no longer reacts to resizing or
			// keys.
			StaticObjects.Window.Changed -= Changed;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated2;
			Animations.PopupOutAnimation(border);
			// Back to the store: the store popup is shown again with its entry animation.
			if (to_store)
			{
				popup.IsOpen = false;
				store.mg_popup.IsOpen = true;
				Animations.PopupInAnimation(store.manage_popup, 0, 5);
				return;
			}
			// After a send, the popup closes only once the 400 ms fade of the back grid completes,
			// and the store closes alongside it.
			Animations.FadeOut(back, 400).Completed += ClosePopup;
			store.CloseManage(store.mg_popup, store.manage_popup, (Grid)((ScrollViewer)store.manage_popup.Parent).Parent);
		}

		private void ClosePopup(object o, object e)
		{
			// Runs from the fade's Completed event.
			popup.IsOpen = false;
		}
	}
}
