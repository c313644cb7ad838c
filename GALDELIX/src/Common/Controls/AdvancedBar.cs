/*
 * Shows and hides a full-window overlay that holds one content Grid pinned to the top or bottom
 * edge, by adding it to or removing it from the parent Grid of Menu.Bar.Current. Requests go
 * through IsOpen, which sets margins and calls SetIsOpen; that waits for Menu.Bar.Current, drops
 * redundant requests and hands off to ShowCloseWithAnim for the animated add or remove. Edge
 * gestures, mouse right-taps, Escape, window changes and navigation toggle or close the bar,
 * mostly only when IsSticky is false. can_close stops further closes while a close animation runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Input;
using Windows.Foundation.Metadata;
using Windows.Graphics.Display;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;

namespace GALDELIX.Common.Controls
{
	public sealed class AdvancedBar : Grid
	{
		/// <summary>
		/// Raised right after the bar is attached and before the show animation, with this bar as
		/// sender and null args.
		/// </summary>
		public EventHandler Opened { get; set; }

		/// <summary>
		/// When set, gestures toggle the bar only while this page is current, and navigating away
		/// closes it.
		/// </summary>
		public AdvancedPage ParentPage;

		private bool _IsSticky;
		public bool IsSticky
		{
			get { return _IsSticky; }
			set
			{
				// A null background is not hit-testable in XAML, so a sticky bar lets taps reach
				// the page, while a transparent one catches them.
				Background = value ? null : Core.Brushes.VK_Transparent;
				_IsSticky = value;
			}
		}

		/// <summary>
		/// Content is always Children[0]; the setter replaces every child and reapplies the stored
		/// alignment and background, so values set earlier are kept.
		/// </summary>
		public Grid Content
		{
			get
			{
				if (Children.Count == 0) return null;

				return (Grid)Children[0];
			}
			set
			{
				Children.Clear(); Children.Add(value);

				value.VerticalAlignment = ContentVerticalAlignment;
				value.Background = ContentBackground;
			}
		}

		private bool can_close;
		public bool IsOpen
		{
			get
			{
				// Open means attached to the root Grid; this throws while Menu.Bar.Current is
				// null.
				return ((Grid)Menu.Bar.Current.Parent).Children.Contains(this);
			}
			set
			{
				Margin = new Thickness(StaticObjects.Window.ContentWidth == StaticObjects.Window.Width ? 0 : 90, 0, 0, this == Menu.Full.Top ? 100 : 0); // kostyl'!

				SetIsOpen(value);
			}
		}

		private async void SetIsOpen(bool value)
		{
			while (Menu.Bar.Current == null) await Task.Delay(1);

			var root = (Grid)Menu.Bar.Current.Parent;
			// Opening is skipped when the root's last child is an AdvancedPopup or the bar is
			// already attached; closing is skipped when it is not attached.
			if ((value && root.Children[root.Children.Count - 1].GetType() == typeof(AdvancedPopup))
				|| (value && root.Children.Contains(this))
				|| (!value && !root.Children.Contains(this))
				) return;

			ShowCloseWithAnim(value);
		}

		public async void ShowCloseWithAnim(bool open, bool express_close = false, bool full = false)
		{
			var root = (Grid)Menu.Bar.Current.Parent;

			if (open)
			{
				await Task.Delay(1);

				// Checked again after yielding, because another open may have attached the bar
				// during the delay.
				if (root.Children.Contains(this)) return;

				// Clears the negative top and bottom margin that the close animation leaves
				// behind.
				Content.Margin = new Thickness(Content.Margin.Left, 0, Content.Margin.Right, 0);
				root.Children.Add(this);

				Opened?.Invoke(this, null);

				// Height is measured after attaching; a 200-high bottom bar gives ShowEdgeUI(this,
				// 0, 200), a top bar gives -200.
				int height = Convert.ToInt32(Functions.GetRealSize(Content).Height);
				Animations.ShowEdgeUI(this, 0, ContentVerticalAlignment == VerticalAlignment.Bottom ? height : -height);
			}
			else
			{
				if (!can_close) return;

				if (!full && this == Menu.Full.Top && StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page.BottomAppBar != null)
					StaticObjects.RootFrame.CurrentPage.Page.BottomAppBar.IsOpen = false;

				if (!express_close)
				{
					UpdateLayout();
					int size = Convert.ToInt32(Content.ActualHeight);

					// A 150-high bottom bar gets Bottom = -150 and ShowEdgeUI gets -150; a top bar
					// gets Top = -150 and +150; other alignments keep both margins.
					Content.Margin = new Thickness(Content.Margin.Left,
												   ContentVerticalAlignment != VerticalAlignment.Top ? Content.Margin.Top : -size,
												   Content.Margin.Right,
												   ContentVerticalAlignment != VerticalAlignment.Bottom ? Content.Margin.Bottom : -size);

					Animations.ShowEdgeUI(this, 0, ContentVerticalAlignment == VerticalAlignment.Bottom ? -size : size);

					// Any close arriving during the 367 ms wait returns early.
					can_close = false;
					await Task.Delay(367);
				}

				root.Children.Remove(this);

				can_close = true;
			}
		}

		private VerticalAlignment _ContentVerticalAlignment = VerticalAlignment.Bottom;
		public VerticalAlignment ContentVerticalAlignment
		{
			get { return _ContentVerticalAlignment; }
			set
			{
				// Keeps an existing child's alignment in step with the stored value.
				if (this.Children.Count > 0)
				{
					((Grid)this.Children[0]).VerticalAlignment = value;
				}

				_ContentVerticalAlignment = value;
			}
		}

		//Colors
		private SolidColorBrush _ContentBackground;
		public SolidColorBrush ContentBackground
		{
			get { return _ContentBackground; }
			set
			{
				if (this.Children.Count > 0)
				{
					((Grid)this.Children[0]).Background = value;
				}

				_ContentBackground = value;
			}
		}

		/// <summary>
		/// Spans every row and column of its parent Grid; navigation is hooked only if
		/// Menu.Full.Top already exists here.
		/// </summary>
		public AdvancedBar()
		{
			can_close = true;

			//top & bottom
			Grid.SetColumnSpan(this, int.MaxValue);
			Grid.SetRowSpan(this, int.MaxValue);

			HorizontalAlignment = HorizontalAlignment.Stretch;
			VerticalAlignment = VerticalAlignment.Stretch;

			//bg
			Background = Brushes.VK_Transparent;
			IsTapEnabled = true;

			var edge = EdgeGesture.GetForCurrentView();
			edge.Starting += GOnStarting;
			// A canceled edge gesture toggles the bar just like a started one.
			edge.Canceled += GOnStarting;

			StaticObjects.Window.Changed += Changed;
			StaticObjects.Window.VisibilityChanged += Changed;

			if (Menu.Full.Top != null) StaticObjects.RootFrame.OnNavigation += OnNavigation;

			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

			InitRight();
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			// Only an open, non-sticky bar that is the top popup closes, and the key is marked
			// handled.
			if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape // Esc
				&& IsOpen && !IsSticky && Functions.IsTopPopup(this))
			{
				e.Handled = true;
				IsOpen = false;
			}
		}

		private bool need_open_on_nav = false;
		private void OnNavigation(object sender, AdvancedPage obj)
		{
			// By precedence, a bar without ParentPage closes on every navigation; a page-bound one
			// closes only when open and another page is shown.
			if (ParentPage == null || obj != ParentPage && IsOpen)
			{
				ShowCloseWithAnim(false, true);
				if (ParentPage != null && IsSticky)
				{
					need_open_on_nav = true;
				}
			}
			// A sticky bar closed by leaving its page reopens once that page is shown again.
			if (ParentPage != null && obj == ParentPage && !IsOpen && need_open_on_nav)
			{
				need_open_on_nav = false;
				IsOpen = true;
			}
		}

		private void Changed(object sender, WindowSizeChangedEventArgs e)
		{
			// Sticky bars only recompute the left margin, keeping top, right and bottom.
			if (!IsSticky)
			{
				IsOpen = false;
				return;
			}

			Margin = new Thickness(StaticObjects.Window.ContentWidth == StaticObjects.Window.Width ? 0 : 90, Margin.Top, Margin.Right, Margin.Bottom); // kostyl'!
		}

		private void GOnStarting(EdgeGesture sender, EdgeGestureEventArgs args)
		{
			if (!IsSticky)
			{
				//костыль от создания лишнего поповера на отдельной NavigationPage
				if (ParentPage == null ||
				    StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page == ParentPage)
					IsOpen = !IsOpen;
			}
		}

		private async void InitRight()
		{
			while (Menu.Bar.Current == null) await Task.Delay(1);

			((Grid)Menu.Bar.Current.Parent).RightTapped += GenlayoutOnRightTapped;
		}

		private void GenlayoutOnRightTapped(object sender, RightTappedRoutedEventArgs e)
		{
			// Only mouse right-taps toggle the bar.
			if (e.PointerDeviceType != PointerDeviceType.Mouse) return;
			if (!IsSticky)
			{
				//костыль от создания лишнего поповера на отдельной NavigationPage
				if (ParentPage == null ||
				    StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page == ParentPage)
					IsOpen = !IsOpen;
			}
		}

		public async void RunDestruction()
		{
		}
	}
}
