/*
 * Keeps the messages page's layout in step with window resizes and the on-screen keyboard. On a
 * resize, the width picks one of three bands (above 1260, above 920, or narrower), and each band
 * sets column widths and margins. In the narrow band both columns sit side by side inside the
 * horizontally scrolling general_viewer, and ScrollToBody and ChangeSnappedMode slide it between
 * the conversation list and the message body. Several handlers poll with Task.Delay until this
 * page is the root frame's current page. WaitWhileNoThis does that wait and uses the viewchangings
 * list to turn away a second waiting call under the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services.Menu;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.Storage.Pickers;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Messages
{
    public sealed partial class MessagesPage : AdvancedPage
    {
        /// <summary>
        /// Scrolls general_viewer to its right end, which shows the message body in the narrow
        /// band. It then puts the body viewer at its bottom and the conversation and search viewers
        /// at their tops.
        /// </summary>
        private async void ScrollToBody()
        {
            general_viewer.UpdateLayout();
            // ChangeView is repeated every 10 ms until the offset is within 100 px of the end.
            // When ScrollableWidth is 0, as in the wider bands, the test is 0 < -100 and the loop
            // never runs.
            while (general_viewer.HorizontalOffset < general_viewer.ScrollableWidth - 100)
            {
                await Task.Delay(10);
                general_viewer.ChangeView(general_viewer.ScrollableWidth, null, null);
            }

            viewer_body.UpdateLayout();
            viewer_body.ChangeView(null, viewer_body.ScrollableHeight, null);

            viewer_conv.UpdateLayout();
            viewer_conv.ChangeView(null, 0, null);

            viewer_search.UpdateLayout();
            viewer_search.ChangeView(null, 0, null);
        }

        /// <summary>
        /// Returns false at once if a call under the same name is already waiting. Otherwise it
        /// waits until this page is current or is_actual_page turns false, and returns true in both
        /// cases.
        /// </summary>
        private async Task<bool> WaitWhileNoThis(string function)
        {
            if (viewchangings.Contains(function))
                return false;

            viewchangings.Add(function);
            while (is_actual_page && (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this))
                await Task.Delay(10);

            viewchangings.Remove(function);
            return true;
        }

        /// <summary>
        /// Leaves the event alone if the page is not current or the input box is unfocused.
        /// Otherwise it pads the body by the keyboard height, drops viewer_body's top margin and
        /// hides bio_our_dop.
        /// </summary>
        private async void InputPane_Showing(InputPane sender, InputPaneVisibilityEventArgs e)
        {
            if (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this)
                return;

            try
            {
                if (boxer.FocusState == FocusState.Unfocused)
                    return;

                // Measured before the margins change, so it reflects the position before the
                // keyboard shrinks the view. For example, with a window height of 800, anything
                // less than 400 px from the bottom counts as at the bottom.
                bool at_bottom = viewer_body.ScrollableHeight - viewer_body.VerticalOffset < StaticObjects.Window.Height / 2;
                body_content.Margin = new Thickness(0, 0, 0, Functions.GetInputPaneHeight(e.OccludedRect));
                viewer_body.Margin = new Thickness(viewer_body.Margin.Left, 0, viewer_body.Margin.Right, viewer_body.Margin.Bottom);
                bio_our_dop.Visibility = Visibility.Collapsed;

                if (at_bottom)
                {
                    viewer_body.UpdateLayout();
                    // The scrollable height keeps changing while the new margin takes effect, so
                    // the jump to the bottom is repeated without animation until it is within 10
                    // px. Any exception thrown in this block is discarded.
                    while (viewer_body.ScrollableHeight - 10 > viewer_body.VerticalOffset && is_actual_page)
                    {
                        await Task.Delay(1);
                        viewer_body.ChangeView(null, viewer_body.ScrollableHeight, null, true);
                    }
                }
            }
            catch { }
        }

        private async void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // partion is recomputed on every event, even those that return early below, and is
            // doubled when the content width is 920 or less.
            partion = Functions.GetPartion(20);
            if (StaticObjects.Window.ContentWidth <= 920)
                partion = partion * 2;

            if (is_size_change_need)
                return;

            // Only one call at a time gets past this flag. Events that arrive while it waits
            // return after updating partion.
            is_size_change_need = true;
            while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
                await Task.Delay(100);

            if (!is_actual_page)
                return;

            is_size_change_need = false;

            // Can is cleared before the load starts, so another resize cannot start a second
            // conversation load while Can stays false.
            if (items_conv.ItemsCollection.Count > 0 && loaded && partion > proload_conv.Offset && proload_conv.Can)
            {
                proload_conv.Can = false;
                LoadConvs();
            }

            if (items_body.ItemsCollection.Count > 0 && loaded && partion > proload_body.Offset && proload_body.Can)
            {
                proload_body.Can = false;
                LoadBody();
            }

            while (Bar.Current == null)
                await Task.Delay(10);

            // Wide band: at a content width of 1500, the conversation column is 410 and the body
            // gets 1090. Both bio panels show.
            if (StaticObjects.Window.ContentWidth > 1260)
            {
                general_viewer.HorizontalScrollMode = ScrollMode.Disabled;
                general_viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                bio_our.Visibility = Visibility.Visible;
                conv_cont.Width = 410;
                dialog_search.Width = 340;
                body_cont.Width = StaticObjects.Window.ContentWidth - conv_cont.Width;
                bio_my.Visibility = Visibility.Visible;
                boxer.Margin = new Thickness(225, 0, 215, 0);
                items_body_proloader.Margin = new Thickness(225, -10, 215, -4);
                items_body.Margin = new Thickness(174, 0, 174, 0);
                input_indicator_cont.Margin = new Thickness(225, -27, 215, 6);
                atts_cont.Margin = new Thickness(225, 0, 215, 16);
                // The huge margin pushes bio_our_dop out of view in the wider bands.
                bio_our_dop.Margin = new Thickness(double.MaxValue, double.MaxValue, 0, 0);
                att_button.Margin = new Thickness(174, 0, 0, 0);
                viewer_body.Margin = new Thickness(0, 50, 0, 40);
                send_button.Margin = new Thickness(0, 0, 165, 0);
                smiles.Margin = new Thickness(0, 10, 225, 0);
                nuller_body.Margin = new Thickness(225, 0, 0, 33);
            }
            else if (StaticObjects.Window.ContentWidth > 920)
            {
                // Middle band: at a content width of 1000, the conversation column is 300 and the
                // body gets 700. bio_my is hidden.
                general_viewer.HorizontalScrollMode = ScrollMode.Disabled;
                general_viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                bio_our.Visibility = Visibility.Visible;
                conv_cont.Width = 300;
                dialog_search.Width = 230;
                body_cont.Width = StaticObjects.Window.ContentWidth - conv_cont.Width;
                bio_my.Visibility = Visibility.Collapsed;
                bio_our_dop.Margin = new Thickness(double.MaxValue, double.MaxValue, 0, 0);
                boxer.Margin = new Thickness(225, 0, 71, 0);
                items_body_proloader.Margin = new Thickness(225, -10, 71, -4);
                items_body.Margin = new Thickness(178, 0, 30, 0);
                input_indicator_cont.Margin = new Thickness(225, -27, 71, 6);
                atts_cont.Margin = new Thickness(225, 0, 71, 16);
                send_button.Margin = new Thickness(0, 0, 21, 0);
                smiles.Margin = new Thickness(0, 10, 81, 0);
                nuller_body.Margin = new Thickness(225, 0, 0, 33);
                att_button.Margin = new Thickness(174, 0, 0, 0);
            }
            else
            {
                // Narrow band: each column is as wide as the window, so general_viewer holds two
                // screens side by side and its horizontal offset picks which one shows. The search
                // box is 60 narrower than the column.
                var width = StaticObjects.Window.ContentWidth;
                general_viewer.HorizontalScrollMode = ScrollMode.Enabled;
                general_viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                conv_cont.Width = body_cont.Width = width;
                bio_my.Visibility = bio_our.Visibility = Visibility.Collapsed;
                boxer.Margin = items_body_proloader.Margin = new Thickness(71, 0, 71, 0);
                items_body.Margin = new Thickness(20, 0, 27, 0);
                input_indicator_cont.Margin = new Thickness(71, -4, 71, 3);
                atts_cont.Margin = new Thickness(71, 0, 71, 12);
                send_button.Margin = new Thickness(0, 0, 27, 0);
                att_button.Margin = new Thickness(27, 0, 0, 0);
                viewer_body.Margin = new Thickness(0, 100, 0, 20);
                bio_our_dop.Margin = new Thickness(20, 0, 0, 0);
                dialog_search.Width = conv_cont.Width - 60;
                smiles.Margin = new Thickness(0, 10, 81, 0);
                nuller_body.Margin = new Thickness(71, 0, 0, 33);
            }

            // Subscribers receive null for both the sender and the arguments.
            sizechanged?.Invoke(null, null);

            if (items_body.ItemsCollection.Count > 0)
            {
                // The body offset is saved before the items are remeasured, so it can be restored
                // afterwards.
                var offset = viewer_body.VerticalOffset;
                foreach (var item in items_body.ItemsCollection.Where(v => v.Content.GetType() == typeof(MessagesMessage)))
                {
                    // The cast assumes each message's Tag is an object array. The new height is
                    // written both to FixedHeight and to element 3 of that array.
                    var tag = (object[])((FrameworkElement)item.Content).Tag;
                    tag[3] = item.FixedHeight = Functions.GetRealSize(item.Content).Height;
                }

                MessagesOperations.CheckIntervals(this);
                items_body.RearrangeAllItems();

                // The offset is restored only once the page is current. If another resize is
                // already waiting under this name, this call skips the restore.
                if (await WaitWhileNoThis("Current_SizeChanged"))
                    viewer_body.ChangeView(null, offset, null, true);
            }

            general_viewer.UpdateLayout();
            // Re-applies the current horizontal offset without animation, against the width that
            // has just been laid out.
            general_viewer.ChangeView(general_viewer.HorizontalOffset, null, null, true);
        }

        /// <summary>
        /// Slides to the message body when mes is true, or to the conversation list when it is
        /// false. It only acts in the narrow band, and the loop ends within 10 px of the target
        /// edge.
        /// </summary>
        private async void ChangeSnappedMode(bool mes)
        {
            if (!await WaitWhileNoThis("ChangeSnappedMode"))
                return;

            if (StaticObjects.Window.ContentWidth > 920)
                return;

            general_viewer.UpdateLayout();
            while (mes && general_viewer.HorizontalOffset < general_viewer.ScrollableWidth - 10 || !mes && general_viewer.HorizontalOffset > 10)
            {
                await Task.Delay(10);
                general_viewer.UpdateLayout();
                general_viewer.ChangeView(mes ? general_viewer.ScrollableWidth : 0, null, null);
            }
        }
    }
}
