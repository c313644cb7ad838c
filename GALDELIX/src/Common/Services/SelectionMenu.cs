/*
 * Shows a light-dismiss popup menu with one row per key of the given dictionary and returns the
 * chosen pair as { key, value }, or null when the menu closes without a pick. ShowAsync builds the
 * rows, sizes them to the widest one and waits for any previous pane to close. It then places the
 * popup below the anchor, clamped to the window, or above the anchor when it would run off the
 * bottom. It polls the shared result until a tap or a close changes it. The static popup and
 * viewer are also read by the key handler, which scrolls the list while the menu is open.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services.Menu;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace GALDELIX.Common.Services
{
    public static class SelectionMenu
    {
        /// <summary>
        /// Shared with DispatcherOnAcceleratorKeyActivated; each call to ShowAsync replaces both.
        /// </summary>
        private static AdvancedPopup pp;
        private static ScrollViewer viewer;

        public static async Task<string[]> ShowAsync(FrameworkElement rect, Dictionary<string, string> variants, Rect rct = default, bool need_margin = false, bool closeOnPointerLeave = true)
        {
            // An empty array means no outcome yet; a tap replaces it with a two-element pair, and
            // a close without a pick replaces it with null.
            var result = new string[] { };

            pp = new AdvancedPopup
            {
                IsLightDismissEnabled = true
            };

            var border = new Border
            {
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_White,
                BorderThickness = new Thickness(2)
            };

            viewer = new ScrollViewer
            {
                Style = (Style)Application.Current.Resources["ViewerVertical"],
                Margin = new Thickness(0, 5, 0, 5),
                VerticalScrollMode = ScrollMode.Auto,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };

            var itemsView = new ItemsView
            {
                Orientation = Orientation.Vertical
            };

            viewer.Content = itemsView;

            pp.Child = border;
            border.Child = viewer;

            var list = new List<ItemsViewItem>();
            var width = 0.0;


            var he = new HoverPressed();
            foreach (var t in variants.Keys)
            {
                // The row's label, captured by the Tapped handler to look up the value returned
                // for this row.
                var s = t;

                var gen = new Grid
                {
                    Height = 40,
                    IsTapEnabled = true,
                    Background = Brushes.VK_Transparent
                };

                gen.Children.Add(new TextBlock
                {
                    Text = s,
                    IsColorFontEnabled = false,
                    FontSize = 14.667,
                    Margin = new Thickness(20, 12, 20, 0),
                    CharacterSpacing = 20,
                    Foreground = Brushes.VK_58_72_89,
                    FontWeight = FontWeights.SemiBold
                });

                // The three callbacks set the row's background and text colors for the states
                // HoverPressed reports: light grey, transparent, or dark with white text.
                he.Set(gen, e =>
                {
                    gen.Background = Brushes.VK_240_242_245;
                    ((TextBlock)gen.Children[0]).Foreground = Brushes.VK_58_72_89;
                }, e =>
                {
                    gen.Background = Brushes.VK_Transparent;
                    ((TextBlock)gen.Children[0]).Foreground = Brushes.VK_58_72_89;
                }, e =>
                {
                    gen.Background = Brushes.VK_58_72_89;
                    ((TextBlock)gen.Children[0]).Foreground = Brushes.VK_White;
                });

                CursorEffect.Set(gen);

                gen.Tapped += (o, e) =>
                {
                    // Tapping only records the pick; the popup is closed after the wait loop below
                    // sees it.
                    result = new[] { s, variants[s] };
                };
                
                // Tracks the widest row so every row, and the viewer, can share one width.
                var rect1 = gen.GetRealSize();
                var wid = rect1.Width;

                if (wid > width)
                {
                    width = wid;
                }

                list.Add(new ItemsViewItem
                {
                    FixedHeight = 40,
                    Content = gen
                });
            }

            foreach (var t in list)
            {
                var o = t;
                // Gives every row the widest width so the rows line up.
                o.Content.Width = o.FixedWidth = width;
            }

            viewer.Width = width;

            itemsView.AddItems(list);

            pp.Closed += (sender, o) =>
            {
                // Runs its body at most once, and only when there is at least one entry; with no
                // entries the result is left as it is.
                // A menu closed without a pick gives null, which ends the wait below; a pick made
                // before the close stays.
                foreach (var _ in variants.Keys)
                {
                    if (result != null && result.Length == 0) result = null;
                    break;
                }
            };

            // Widens the frame by its 2-pixel border on each side before the popup is placed.
            width += 4;

            // ждать закрытия предыдущего меню
            await Functions.WaitForPaneClosing();


            Rect r;
            if (rect != null)
            {
                r = rect.GetRealRect();
            }
            else
            {
                r = rct; // только для root-элемента
            }

            // A zero-size anchor is treated as a point, and the popup's corner goes exactly there.
            // Otherwise the popup is centred 10 pixels below the anchor. For example, anchor X
            // 100, Y 50, W 80, H 30 and width 154 give a left of round(100 + 40 - 79) = 61 and a
            // top of 90.
            pp.Margin = r.Width == 0 && r.Height == 0
                ? new Thickness(r.X, r.Y, 0, 0)
                : new Thickness(Math.Round(r.X + r.Width / 2 - (width + 4) / 2), Math.Round(r.Y + 10 + r.Height), 0, 0);

            if (need_margin)
            {
                // Shifts the popup left by half its width and down by 7 pixels.
                pp.Margin = new Thickness(pp.Margin.Left - width / 2, pp.Margin.Top + 7, pp.Margin.Right, pp.Margin.Bottom);
            }

            pp.ChildTransitions = new TransitionCollection
            {
                new PopupThemeTransition
                {
                    FromVerticalOffset  = -5
                }
            };

            // Keeps a 5-pixel gap from the left edge, plus 90 pixels when the Bar is visible.
            if (pp.Margin.Left < 5 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0))
            {
                pp.Margin = new Thickness(5 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0), pp.Margin.Top, 0, 0);
            }

            if (pp.Margin.Left > StaticObjects.Window.Width - 5 - width)
            {
                pp.Margin = new Thickness(StaticObjects.Window.Width - 5 - width, pp.Margin.Top, 0, 0);
            }

            if (pp.Margin.Top < 5)
            {
                pp.Margin = new Thickness(pp.Margin.Left, 5, 0, 0);
            }

            // 14 - padding верхний и нижний
            var height = 14 + list.Count * 40;

            // если рамка выходит за пределы экрана по высоте, то корректируем положение.
            if (pp.Margin.Top > StaticObjects.Window.Height - height - 5)
            {
                // For example, with 3 rows the height is 134, so the top becomes the anchor's Y
                // minus 139 and the popup opens above the anchor.
                pp.Margin = new Thickness(pp.Margin.Left, r.Y - height - 5, 0, 0);

                // Reverses the slide-in direction to match the popup opening above the anchor.
                pp.ChildTransitions = new TransitionCollection
                {
                    new PopupThemeTransition
                    {
                        FromVerticalOffset  = 5
                    }
                };
            }

            // Resets the pointer to the arrow before the menu appears.
            Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);

            pp.IsOpen = true;

            // A mouse leaving the menu dismisses it, unless the caller keeps it open.
            if (closeOnPointerLeave)
                border.PointerExited += (o, e) =>
                {
                    // Only mouse pointers trigger this, so touch and pen leaving the border do not
                    // close the menu.
                    if (e.Pointer.PointerDeviceType == Windows.Devices.Input.PointerDeviceType.Mouse && pp != null)
                        pp.IsOpen = false;
                };

            // Subscribed only while the menu is open; it is removed again after the wait.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

            // Polls every 50 ms until a tap sets the pair or a close sets null.
            while (result != null && result.Length == 0)
            {
                await Task.Delay(50);
            }

            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;

            // Closes the popup after a tap; if it is already closed, setting this again has no
            // visible effect.
            if (pp != null)
            {
                pp.IsOpen = false;
            }
            
            return result;
        }

        /// <summary>
        /// Forwards key presses to Functions.ScrollByKey with the current viewer and popup.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender,
            AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(viewer, args, pp);
        }
    }
}
