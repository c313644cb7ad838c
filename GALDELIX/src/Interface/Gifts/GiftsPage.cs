using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Gifts
{
	/// <summary>
	/// The send-a-gift screen: the recipient, the gift with its price and the sender's balance, an
	/// optional message and the choice to show the message and the sender's name to the recipient
	/// only.
	/// </summary>
	public sealed class GiftsPage
	{
		private readonly HoverPressed hoverPressed = new HoverPressed();
		private readonly TaskCompletionSource<bool> result = new TaskCompletionSource<bool>();

		private AdvancedPopup popup;
		private Grid back;
		private ScrollViewer viewer;
		private Border brd;
		private Image exist;
		private GiftsStore store;
		private GiftsCategory category;

		/// <summary>
		/// Shows the screen for one gift of the catalogue (an item with "gift" and "price_str") and
		/// completes with true once it has been sent. The store or category it was opened from
		/// hides meanwhile and shows again when the screen is closed without sending; after a
		/// sent gift they close too and the gift joins the strip of the profile page, if any.
		/// section is the catalogue section of the gift, sent along with it.
		/// </summary>
		public Task<bool> Show(string uid, JToken gift, GiftsStore st, GiftsCategory cat, string balance, BitmapImage ava, string name, ProfilePage page, string section)
		{
			// A pack that cannot be given (none in the catalogue) leaves nothing to show.
			if (gift == null)
			{
				result.TrySetResult(false);
				return result.Task;
			}
			store = st;
			category = cat;
			if (category != null) category.popup.IsOpen = false;
			else if (store != null) store.mg_popup.IsOpen = false;

			var gift_id = (string)gift["gift"]["id"];
			var thumb = (string)gift["gift"]["thumb_256"];

			popup = new AdvancedPopup { CanSimpleClose = false };
			back = new Grid
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				Background = Brushes.VK_6_10_15.GetOpacity(102),
				Tag = true
			};
			viewer = new ScrollViewer
			{
				Height = StaticObjects.Window.Height,
				Width = StaticObjects.Window.Width,
				Style = (Style)Application.Current.Resources["ViewerVertical"],
				Tag = true
			};
			brd = new Border
			{
				Width = 604,
				BorderBrush = Brushes.VK_Black.GetOpacity(26),
				BorderThickness = new Thickness(2),
				Background = Brushes.VK_White,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};

			var panel = new StackPanel();
			// The band's negative bottom margin lets the title stand on it.
			panel.Children.Add(new Grid
			{
				Background = Brushes.VK_93_128_168,
				Height = 79,
				Margin = new Thickness(0, -1, 0, -79)
			});
			panel.Children.Add(new TextBlock
			{
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_White,
				Text = Localizations.SendGift,
				Margin = new Thickness(28, 29, 28, 42)
			});

			var recipient = new Grid { Margin = new Thickness(28, 0, 28, 0), Height = 50 };
			recipient.Children.Add(new BImage(true) { Width = 50, Height = 50, Source = ava });
			recipient.Children.Add(new TextBlock
			{
				Text = Localizations.Recipient,
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				Foreground = Brushes.VK_139_143_148,
				Margin = new Thickness(61, 2, 0, 0)
			});
			recipient.Children.Add(new TextBlock
			{
				Text = name ?? "",
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_71_116_168,
				TextTrimming = TextTrimming.CharacterEllipsis,
				Margin = new Thickness(61, 20, 0, 0)
			});
			panel.Children.Add(recipient);

			panel.Children.Add(new Image
			{
				Stretch = Stretch.Uniform,
				Height = 256,
				Width = 256,
				Source = ImagesCache.Get(thumb),
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin = new Thickness(0, 20, 0, 0)
			});
			panel.Children.Add(GetLine(Localizations.Price, Functions.ToViewText((string)gift["price_str"] ?? "", TextWrapping.NoWrap)));
			panel.Children.Add(GetLine(Localizations.YourBalance, balance));

			var message = new TextBox
			{
				PlaceholderText = Localizations.TypeMessage,
				TextWrapping = TextWrapping.Wrap,
				AcceptsReturn = true,
				Height = 70,
				IsSpellCheckEnabled = true,
				IsTextPredictionEnabled = true,
				IsColorFontEnabled = false,
				Margin = new Thickness(28, 20, 28, 0),
				Style = (Style)Application.Current.Resources["TextBoxStyle"]
			};
			panel.Children.Add(message);
			var privacy = new CheckBox
			{
				Content = Localizations.Long_GiftHint,
				Style = (Style)Application.Current.Resources["CheckBoxStyle"],
				Margin = new Thickness(25, 12, 28, 0)
			};
			panel.Children.Add(privacy);

			var bottom = new Grid { Background = Brushes.VK_240_242_245, Margin = new Thickness(0, 20, 0, 0) };
			var send = new Button
			{
				Content = Localizations.SendGift,
				Style = (Style)Application.Current.Resources["QButtonStyle"],
				HorizontalAlignment = HorizontalAlignment.Right,
				Height = 38,
				Margin = new Thickness(0, 16, 25, 16)
			};
			bottom.Children.Add(send);
			panel.Children.Add(bottom);
			CursorEffect.Set(privacy);
			CursorEffect.Set(send);

			exist = new Image
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/closeOverlay"),
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 40, 40, 0),
				Opacity = 0.4,
				Tag = true
			};
			hoverPressed.Set(exist, e => exist.Opacity = 0.6, e => exist.Opacity = 0.4, e => exist.Opacity = 0.8);
			CursorEffect.Set(exist);

			// As in the store, only the close image and the empty area around the card (the
			// viewer's own grid, which holds its ScrollContentPresenter) close the screen.
			back.Tapped += (o, e) =>
			{
				var w = e.OriginalSource;
				if (w == exist || (w.GetType() == typeof(Grid) && ((Grid)w).Children.Count > 0 && ((Grid)w).Children[0].GetType() == typeof(ScrollContentPresenter)))
					Close(false);
			};

			send.Click += async (o, e) =>
			{
				send.IsEnabled = false;
				if (await Send(uid, gift_id, message.Text, privacy.IsChecked == true, section))
				{
					AddToProfile(page, gift_id, thumb);
					Close(true);
				}
				else send.IsEnabled = true;
			};

			brd.Child = panel;
			viewer.Content = brd;
			back.Children.Add(viewer);
			back.Children.Add(exist);
			popup.Child = back;
			popup.IsOpen = true;

			StaticObjects.Window.Changed += Changed;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
			Changed(null, null);
			if (category == null && store == null)
				Animations.FadeIn(back, 400);
			Animations.PopupInAnimation(brd, 0, 5);
			return result.Task;
		}

		private static StackPanel GetLine(string label, string value) => new StackPanel
		{
			Orientation = Orientation.Horizontal,
			HorizontalAlignment = HorizontalAlignment.Center,
			Margin = new Thickness(0, 12, 0, 0),
			Children =
			{
				new TextBlock { Text = label + ":", FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_58_72_89, Margin = new Thickness(0, 0, 4, 0) },
				new TextBlock { Text = value ?? "", FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_58_72_89 }
			}
		};

		/// <summary>
		/// Sends the gift; a guid made of the time and the gift id keeps a repeated tap from paying
		/// twice. Too few votes are reported, and a service that asks for confirmation gets the
		/// same request again once the user agrees.
		/// </summary>
		private static async Task<bool> Send(string uid, string gift_id, string message, bool privacy, string section)
		{
			var guid = Functions.GetUnixTime() + gift_id;
			try
			{
				var response = JToken.Parse(await API.gifts.send(uid, gift_id, guid, message, privacy ? "1" : "0", section, "1", null));
				if (response["error"] != null)
				{
					var error = ((string)response["error"]["error_msg"] ?? "").ToLower();
					if (error.Contains("not enough money"))
					{
						await Functions.GetSimpleMessage(Localizations.Long_NoVotes).ShowAsync();
						return false;
					}
					if (error != "confirmation required") return false;

					var dialog = Functions.GetSimpleMessage(Functions.ToViewText((string)response["error"]["confirmation_text"], TextWrapping.Wrap));
					dialog.Commands.Clear();
					dialog.Commands.Add(new UICommand(Localizations.Confirm));
					dialog.Commands.Add(new UICommand(Localizations.Cancel));
					if (await dialog.ShowAsync() != Localizations.Confirm) return false;
					response = JToken.Parse(await API.gifts.send(uid, gift_id, guid, message, privacy ? "1" : "0", section, "1", "1"));
				}
				return response["response"] != null;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Puts the sent gift first in the gift strip of the recipient's open profile.
		/// </summary>
		private static void AddToProfile(ProfilePage page, string gift_id, string thumb)
		{
			if (page?.gifts_panel == null || page.gifts_panel.Children.Count < 2 || !(page.gifts_panel.Children[1] is StackPanel strip)) return;
			ProfileBlocks.GetGift(true, strip, gift_id, new Dictionary<string, BitmapImage> { { gift_id, ImagesCache.Get(thumb, false) } }, true);
		}

		/// <summary>
		/// Closes the screen. Without a sent gift the store or category it came from shows again;
		/// with one they close for good.
		/// </summary>
		private void Close(bool sent)
		{
			StaticObjects.Window.Changed -= Changed;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
			Animations.PopupOutAnimation(brd);
			if (sent || (category == null && store == null))
				Animations.FadeOut(back, 400).Completed += (o, e) => popup.IsOpen = false;
			else
				popup.IsOpen = false;

			if (category != null)
			{
				if (sent) category.CloseManage(category.manage_popup, (Grid)((ScrollViewer)category.manage_popup.Parent).Parent, false);
				else
				{
					category.popup.IsOpen = true;
					Animations.PopupInAnimation(category.manage_popup, 0, 5);
				}
			}
			else if (store != null)
			{
				if (sent) store.CloseManage(store.mg_popup, store.manage_popup, (Grid)((ScrollViewer)store.manage_popup.Parent).Parent);
				else
				{
					store.mg_popup.IsOpen = true;
					Animations.PopupInAnimation(store.manage_popup, 0, 5);
				}
			}
			result.TrySetResult(sent);
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup(popup))
			{
				e.Handled = true;
				Close(false);
			}
			Functions.ScrollByKey(viewer, e, popup);
		}

		private void Changed(object sender, WindowSizeChangedEventArgs e)
		{
			back.Height = viewer.Height = StaticObjects.Window.Height;
			back.Width = viewer.Width = StaticObjects.Window.Width;
			// The same rule as the store: a fixed 604 card from 804 up, the window's width below.
			if (StaticObjects.Window.Width >= 804)
			{
				brd.Width = 604;
				brd.Margin = new Thickness(0, 30, 0, 30);
			}
			else
			{
				brd.Width = StaticObjects.Window.Width + 4;
				brd.Margin = new Thickness(0, 100, 0, 100);
			}
		}
	}
}
