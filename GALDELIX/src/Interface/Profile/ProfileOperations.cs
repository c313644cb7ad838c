/*
 * Handles two interactions on the profile page: editing the status through a small popup, and
 * closing the upload overlay. Status_OnTapped builds a popup under the status text and fills it
 * with the current status. Its button and the Enter key both lead to ChangeStatus, which closes
 * the popup, updates the shown status and sends the text through API.status.set. While the popup
 * is open it is kept in ProfilePage.current_popup and IsOpenPopup, which the pointer and input
 * pane handlers read; the Closed handler detaches those handlers and clears that state.
 * UploadSizeChanged and DispatcherOnAcceleratorKeyActivated work on ProfilePage.upload_popup,
 * whose parent popup carries a CancellationTokenSource in its Tag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services.Menu;

namespace GALDELIX.Interface.Profile
{
    public static class ProfileOperations
    {
        public static async void Status_OnTapped(ProfilePage page)
        {
            Rect r = Functions.GetRealRect(page.status);
            // The popup starts 38 px left of the status text, but never further left than 5, or 95
            // while Bar is visible. Example: status at X=60 with Bar visible gives 22, which is
            // raised to 95.
            double x = r.X - 38;
            if (x < 5 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0)) 
                x = 5 + (Bar.Current.Visibility == Visibility.Visible ? 90 : 0);

            var popup = new AdvancedPopup
            {
                IsLightDismissEnabled = true,
                Margin = new Thickness(x, r.Y + r.Height + 1, 0, 0)
            };

            var border = new Border
            {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_White
            };

            var grid = new Grid();
            grid.Children.Add(new TextBlock
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                Text = Localizations.TypeStatusMessage,
                Margin = new Thickness(20, 21, 0, 0)
            });

            var tbx = new TextBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                IsColorFontEnabled = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                Style = (Style)Application.Current.Resources["TextBoxStyle"],
                IsTextPredictionEnabled = true,
                IsSpellCheckEnabled = true
            };

            var btn = new Button
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.EditStatusMessage,
                Style = (Style)Application.Current.Resources["QButtonStyleDis"]
            };

            grid.Children.Add(tbx);
            grid.Children.Add(btn);
            CursorEffect.Set(btn);

            popup.Child = border;
            border.Child = grid;
            popup.ChildTransitions = new TransitionCollection {new PopupThemeTransition {FromVerticalOffset = -5}};
            popup.IsOpen = true;

            // The 71_116_168 foreground marks the placeholder that ChangeStatus shows for an empty
            // status, so in that case the box starts empty. The caret is then placed at the end of
            // the text.
            tbx.Text = page.@status.Foreground == Brushes.VK_71_116_168 ? "" : RichTextParser.GetText(page.@status);
            tbx.SelectionStart = tbx.Text.Length;
            btn.Click += (o, y) => ChangeStatus(popup, tbx.Text, page);
            tbx.KeyDown += (o, y) =>
            {
                // The IsOpen check stops Enter from calling ChangeStatus again once the popup has
                // closed.
                if (y.Key == VirtualKey.Enter && popup.IsOpen)
                    ChangeStatus(popup, tbx.Text, page);
            };

            ProfilePage.current_popup = popup;
            // The host dismisses the popup on a press outside its box. The host is kept here,
            // because on Closed the popup has already left it.
            var host = (Panel) popup.Parent;
            // Passing true means presses that other elements already handled still reach the
            // dismiss check.
            host.AddHandler(UIElement.PointerPressedEvent, new PointerEventHandler(DismissLightDismissPopups), true);
            ProfilePage.IsOpenPopup = true;

            var pane = InputPane.GetForCurrentView();
            pane.Showing += PaneOnShowing;
            pane.Hiding += PaneOnHiding;
            popup.Closed += (o, e) =>
            {
                // Setting popup to null at the end makes this cleanup run only once, even if
                // Closed is raised again.
                if (popup != null)
                {
                    var par = host;
                    // A new delegate for the same static method compares equal to the one that was
                    // added, so this removes it.
                    par.RemoveHandler(UIElement.PointerPressedEvent, new PointerEventHandler(DismissLightDismissPopups));
                    pane.Showing -= PaneOnShowing;
                    pane.Hiding -= PaneOnHiding;
                    ProfilePage.current_popup = null;
                    ProfilePage.IsOpenPopup = false;
                    popup = null;
                }
            };

            // The short delay defers the focus request until after the current dispatch.
            await Task.Delay(1);
            tbx.Focus(FocusState.Pointer);
        }

        /// <summary>
        /// A press on the host outside the status box closes the status popup.
        /// </summary>
        private static void DismissLightDismissPopups(object sender, PointerRoutedEventArgs e)
        {
            var popup = ProfilePage.current_popup;
            if (popup == null || !ProfilePage.IsOpenPopup || !popup.IsLightDismissEnabled)
                return;
            var box = popup.Child;
            // The position is measured relative to the box, so any coordinate below 0 or beyond
            // ActualWidth or ActualHeight is outside it. Example: with the 302-wide box, a press
            // at X=-4 closes the popup.
            var p = e.GetCurrentPoint(box).Position;
            if (p.X < 0 || p.Y < 0 || p.X > box.ActualWidth || p.Y > box.ActualHeight)
                popup.IsOpen = false;
        }

        private static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            // Showing and hiding both pass the current popup to Functions.CheckPopupPane, so it is
            // checked again on either change of the input pane.
            Functions.CheckPopupPane(ProfilePage.current_popup);
        }

        private static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            Functions.CheckPopupPane(ProfilePage.current_popup);
        }

        private static async void ChangeStatus(AdvancedPopup popup, string p, ProfilePage page)
        {
            // Closing first raises the Closed cleanup. An empty string shows EditStatusMessage in
            // the placeholder colour, but the raw text, even when empty, is still sent. The
            // display is updated whatever the API call does, and failures are swallowed.
            popup.IsOpen = false;
            if (p == "")
            {
                RichTextParser.SetText(page.@status, Localizations.EditStatusMessage, 1);
                page.status.Foreground = Brushes.VK_71_116_168;
            }
            else
            {
                RichTextParser.SetText(page.@status, p, 1);
                page.status.Foreground = Brushes.VK_102_102_102;
            }

            try
            {
                await API.status.set(p);
            }
            catch
            {
            }
        }

        public static void UploadSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // The overlay is stretched to the window, and its second child is placed 60 px from
            // the right edge.
            ProfilePage.upload_popup.Width = StaticObjects.Window.Width;
            ProfilePage.upload_popup.Height = StaticObjects.Window.Height;
            ((FrameworkElement) ((Panel) ProfilePage.upload_popup).Children[1]).Margin =
                new Thickness(ProfilePage.upload_popup.Width - 60, 40, 0, 0);
            var brd = (Border) ((Panel) ProfilePage.upload_popup).Children[0];
            // UpdateLayout runs before ActualHeight is read, so the box is centred using its
            // current height. It assumes a width of 490. Example: a 1280x800 window with a
            // 300-high box gives margins of 395 and 250.
            brd.UpdateLayout();
            ((FrameworkElement) ((Panel) ProfilePage.upload_popup).Children[0]).Margin = new Thickness(
                Math.Round((StaticObjects.Window.Width - 490)/2), Math.Round((StaticObjects.Window.Height - brd.ActualHeight)/2), 0, 0);
        }

        public static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                // This acts only on an Escape key-down while the overlay's parent popup is the top
                // popup. Any exception, such as a null upload_popup or a Tag that is not a token
                // source, is swallowed by the catch.
                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup((AdvancedPopup)((Panel) ProfilePage.upload_popup).Parent))
                {
                    e.Handled = true;
                    CancellationTokenSource cts = (CancellationTokenSource)((FrameworkElement)((Panel) ProfilePage.upload_popup).Parent).Tag;
                    var popup = (AdvancedPopup) ((Panel) ProfilePage.upload_popup).Parent;
                    CloseUpload(popup, ProfilePage.upload_popup, (Border)((Panel)ProfilePage.upload_popup).Children[0]);

                    // The token is cancelled and disposed only if it has not been cancelled
                    // already.
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                        cts.Dispose();
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        private static void CloseUpload(AdvancedPopup popup, Canvas back, Border brd)
        {
            // The box plays its pop-out animation and the backdrop fades over 400 ms. The popup is
            // closed only when the fade storyboard completes, so the overlay stays visible while
            // it animates.
            Animations.PopupOutAnimation(brd);
            Storyboard sb = Animations.FadeOut(back, 400);
            sb.Completed += (o, e) =>
            {
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            };
        }
    }
}
