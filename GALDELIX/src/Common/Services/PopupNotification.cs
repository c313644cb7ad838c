/*
 * Shows a modal message overlay with a row of command buttons and waits for the user to pick one.
 * The constructor builds a window-sized translucent grid that holds a white band with the message
 * text and an empty button panel. ShowAsync fills the panel from Commands and hooks the resize and
 * Escape/Enter key handlers. It then opens and fades in the popup and polls until a click or key
 * sets the result. It runs the matching command's Invoked handler, starts the fade-out and returns
 * the chosen label, unhooking the handlers once the fade completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Popups;

using Windows.System;
using Windows.Foundation;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Common.Services
{
	public sealed class PopupNotification
	{
		private readonly AdvancedPopup popup;

		/// <summary>
		/// Stays null until a button click or Escape/Enter stores a command label, which ends
		/// ShowAsync's wait loop; nothing in this class clears it once set.
		/// </summary>
		private string result;

		private readonly Grid back;

		private readonly StackPanel buttons;

		/// <summary>
		/// Order matters: Enter always picks index 0, and Escape picks index 1 when there are at
		/// least two commands.
		/// </summary>
		public readonly List<UICommand> Commands = new List<UICommand>();

		public PopupNotification(string content)
		{
			popup = new AdvancedPopup();
			// Sized to the window so the translucent layer covers the whole view; Changed keeps
			// that size in step while the popup is shown.
			Grid grid = new Grid
			{
				Height = StaticObjects.Window.Height,
				Width = StaticObjects.Window.Width,
				Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
				Tag = true
			};
			back = grid;
			// The negative side margins push the 2-pixel left and right borders just past the
			// band's edges, so mainly the top and bottom lines show.
			Border border = new Border
			{
				BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
				BorderThickness = new Thickness(2.0),
				Background = Brushes.VK_White,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(-2.0, 0.0, -2.0, 0.0)
			};
			Border border2 = border;
			StackPanel stackPanel = new StackPanel
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Top,
				MaxWidth = 680.0,
				Margin = new Thickness(20.0, 0.0, 20.0, 0.0)
			};
			StackPanel stackPanel2 = stackPanel;
			popup.Child = back;
			back.Children.Add(border2);
			border2.Child = stackPanel2;
			TextBlock textBlock = new TextBlock
			{
				Foreground = Brushes.VK_Black,
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				Text = content,
				TextWrapping = TextWrapping.Wrap,
				LineHeight = 20.0,
				Margin = new Thickness(0.0, 22.0, 0.0, 14.0)
			};
			TextBlock textBlock2 = textBlock;
			StackPanel stackPanel3 = new StackPanel
			{
				Orientation = Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top
			};
			buttons = stackPanel3;
			stackPanel2.Children.Add(textBlock2);
			stackPanel2.Children.Add(buttons);
		}

		private void Changed(object sender, WindowSizeChangedEventArgs e)
		{
			back.Height = StaticObjects.Window.Height;
			back.Width = StaticObjects.Window.Width;
		}

		public async Task<string> ShowAsync()
		{
			buttons.Children.Clear();
			foreach (Button btnView in Commands.Select(delegate(UICommand c)
			{
				Button button = new Button
				{
					Content = c.Label,
					Height = 38.0,
					HorizontalAlignment = HorizontalAlignment.Right,
					Margin = new Thickness(16.0, 0.0, -4.0, 22.0)
				};
				return button;
			}))
			{
				PopupNotification popupNotification = this;
				Button btn = btnView;
				// Children.Count is zero only for the first button added, so that one gets
				// "QButtonStyle" and every later one gets "ButtonStyle".
				btn.Style = (Style)Application.Current.Resources[((buttons.Children.Count == 0) ? "Q" : "") + "ButtonStyle"];
				buttons.Children.Add(btn);
				CursorEffect.Set(btn, null);
				Button clickButton = btn;
				clickButton.Click += delegate
				{
					// The label doubles as the result, so commands with equal labels can't be told
					// apart.
					popupNotification.result = (string)btn.Content;
				};
			}
			WindowState window = StaticObjects.Window;
			// Changed is attached only for the popup's lifetime and removed in the fade-out's
			// Completed handler.
			window.Changed = (WindowSizeChangedEventHandler)Delegate.Combine((Delegate)window.Changed, (Delegate)new WindowSizeChangedEventHandler(Changed));
			CoreDispatcher dispatcher = Window.Current.CoreWindow.Dispatcher;
			dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
			popup.IsOpen = true;
			Animations.FadeIn(back, 400);
			// Polls every 10 ms instead of awaiting an event; clicks and key handlers run on the
			// same dispatcher, so they can set result between delays.
			while (result == null)
			{
				await Task.Delay(10);
			}
			// The picked command's own handler runs, as a message dialog's would.
			UICommand picked = Commands.FirstOrDefault(c => c.Label == result);
			if (picked != null && picked.Invoked != null)
				picked.Invoked(picked);
			Storyboard storyboard = Animations.FadeOut(back, 400);
			// Teardown waits for the 400 ms fade so the overlay stays visible while it fades;
			// ShowAsync returns without waiting for it.
			storyboard.Completed += delegate
			{
				popup.IsOpen = false;
				popup.Child = null;
				// A fresh delegate for the same method and instance compares equal to the one
				// combined earlier, so Remove detaches it.
				StaticObjects.Window.Changed = (WindowSizeChangedEventHandler)Delegate.Remove((Delegate)StaticObjects.Window.Changed, (Delegate)new WindowSizeChangedEventHandler(Changed));
				CoreDispatcher dispatcher2 = Window.Current.CoreWindow.Dispatcher;
				dispatcher2.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
			};
			return result;
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
		{
			// Keys act only while Functions.IsTopPopup reports this popup, and they are marked
			// handled so they go no further.
			if ((args.VirtualKey == VirtualKey.Escape || args.VirtualKey == VirtualKey.Enter) && Functions.IsTopPopup(popup))
			{
				args.Handled = true;
				// With commands "OK" and "Cancel", Enter yields "OK" and Escape "Cancel"; with
				// only "OK", both keys yield "OK".
				result = ((Commands.Count > 1 && args.VirtualKey != VirtualKey.Enter) ? Commands[1].Label : Commands[0].Label);
			}
		}
	}
}
