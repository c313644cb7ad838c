/*
 * Shows a content element as an overlay by adding this full-size grid to the grid that holds
 * Bar.Current, and closes it by removing it again, so IsOpen is read from that parent's children
 * rather than stored. Opening records the current page and registers the popup in Overlays under
 * it unless CanSimpleClose is set. Opening raises Opened and closing raises Closed, each followed
 * by IsOpenChanged. Light dismissal comes from three handlers attached in the constructor: a press
 * on the popup's own background, Escape while it is topmost, and a window size change.
 * RunDestruction detaches them and drops the Overlays entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Services.Menu;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace GALDELIX.Common.Controls
{
    public partial class AdvancedPopup : Grid
    {
        /// <summary>
        /// Page that was current when the popup last opened, used as the key of its Overlays entry;
        /// null when no page was current or the popup has not opened yet.
        /// </summary>
        private AdvancedPage pg = null;

        public EventHandler<object> Closed;
        public EventHandler<object> Opened;
        public EventHandler<bool> IsOpenChanged;

        /// <summary>
        /// Read on opening to give the popup a transparent background, which makes its empty area
        /// receive presses; each dismiss handler checks it again.
        /// </summary>
        public bool IsLightDismissEnabled;
        /// <summary>
        /// When true, opening skips the Overlays registration and closing calls
        /// RunDestruction(false), so after such a close the popup no longer reacts to presses,
        /// Escape or resizes.
        /// </summary>
        public bool CanSimpleClose = false;

        public FrameworkElement Child
        {
            set
            {
                // Clearing first keeps the child at index 0, where the getter and the Margin
                // setter look for it; the getter assumes a child has been set.
                this.Children.Clear();
                this.Children.Add(value);
                value.VerticalAlignment = VerticalAlignment.Top;
                value.HorizontalAlignment = HorizontalAlignment.Left;
                value.Margin = this._margin;
            }
            get
            {
                return ((FrameworkElement)Children[0]);
            }
        }

        public bool IsOpen
        {
            get { return ((Grid)((FrameworkElement)Bar.Current).Parent).Children.Contains(this); }
            set
            {
                Grid parent = (Grid)((FrameworkElement)Bar.Current).Parent;
                // Asking for the state it is already in returns early, so no event fires twice and
                // the popup is never added to the parent twice.
                if (value && parent.Children.Contains(this))
                {
                    return;
                }
                if (!value && !parent.Children.Contains(this))
                {
                    return;
                }
                if (value)
                {
                    AntiPane.Run();
                    Background = IsLightDismissEnabled ? Brushes.VK_Transparent : null;
                    parent.Children.Add(this);
                }
                else
                {
                    parent.Children.Remove(this);
                    if (this.CanSimpleClose)
                    {
                        this.RunDestruction(false);
                    }
                }
                // Events fire after the parent's children have changed, so handlers that read
                // IsOpen already see the new state.
                if (!value && this.Closed != null)
                {
                    this.Closed((object)this, (object)null);
                }
                if (value && this.Opened != null)
                {
                    this.Opened((object)this, (object)null);
                }
                if (this.IsOpenChanged != null)
                {
                    this.IsOpenChanged((object)this, value);
                }
                if (value)
                {
                    // With no current page nothing is registered and pg is cleared; this return
                    // comes after the events have already fired.
                    if (!StaticObjects.RootFrame.HasCurrentPage)
                    {
                        this.pg = null;
                        return;
                    }
                    this.pg = StaticObjects.RootFrame.CurrentPage.Page;
                    if (!this.CanSimpleClose)
                    {
                        Overlays.Add(this.pg, this);
                    }
                }
            }
        }

        public TransitionCollection ChildTransitions
        {
            set
            {
                this.ChildrenTransitions = value;
            }
        }

        private Thickness _margin;
        /// <summary>
        /// The stored value goes to the child rather than the popup, so the popup keeps filling the
        /// parent while its content is offset; the Child setter applies it to a child set later.
        /// </summary>
        public Thickness Margin
        {
            get
            {
                return this._margin;
            }

            set
            {
                this._margin = value;
                if (this.Children.Count > 0)
                {
                    ((FrameworkElement)this.Children[0]).Margin = value;
                }
            }
        }

        public AdvancedPopup()
        {
            // The popup spans the whole root grid; while it is light-dismissible its transparent
            // background (set when it opens) catches the presses that dismiss it.
            Grid.SetColumnSpan(this, int.MaxValue);
            Grid.SetRowSpan(this, int.MaxValue);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            PointerPressed += BackgroundPointerPressed;
            StaticObjects.Window.Changed += Changed;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }

        /// <summary>
        /// Detaches the popup's handlers and drops it from its page's overlays; with close set it is
        /// also closed first.
        /// </summary>
        public void RunDestruction(bool close = true)
        {
            if (close && IsOpen)
            {
                // Closing would come back here for a popup that closes simply.
                CanSimpleClose = false;
                IsOpen = false;
            }

            // Handlers are detached even when the popup was already closed, since the window and
            // dispatcher events would otherwise keep calling into it.
            PointerPressed -= BackgroundPointerPressed;
            StaticObjects.Window.Changed -= Changed;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            Overlays.Remove(pg, this);
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            // Escape acts only on a light-dismissible popup that Functions.IsTopPopup reports as
            // topmost.
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && this.IsLightDismissEnabled && e.VirtualKey == Windows.System.VirtualKey.Escape && Functions.IsTopPopup(this))
            {
                e.Handled = true;
                // The key is marked handled before this check, so Escape is consumed even when
                // another element sits above the popup in the parent grid and nothing closes.
                if (((Grid)((FrameworkElement)Bar.Current).Parent).Children.IndexOf(this) < ((Grid)((FrameworkElement)Bar.Current).Parent).Children.Count - 1)
                {
                    return;
                }
                this.IsOpen = false;
            }
        }

        private void Changed(object sender, WindowSizeChangedEventArgs e)
        {
            // Any window size change closes a light-dismissible popup; other popups stay open.
            if (IsLightDismissEnabled)
            {
                IsOpen = false;
            }
        }

        private void BackgroundPointerPressed(object o, PointerRoutedEventArgs e)
        {
            // Presses inside the child bubble up here with a child element as source, so only a
            // press on a popup's own background, whose source type is exactly AdvancedPopup,
            // dismisses it.
            if (this.IsLightDismissEnabled && ((RoutedEventArgs)e).OriginalSource.GetType() == typeof(AdvancedPopup))
            {
                this.IsOpen = false;
            }
        }
    }
}
