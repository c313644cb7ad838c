/*
 * Sizes a panel of friend lists to fill the window height below its scroll viewer. It removes a
 * filler element left by an earlier call, makes every child visible again and restores pinned
 * heights. It then measures the panel against the space left. If the panel is too tall, it shows
 * the "more" grid and hides children from the end until the panel fits. Otherwise, it appends a
 * filler grid sized to the leftover height. The add button and search grid are hidden for users
 * other than API.UserId, and the add button is also hidden when it ends the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Core;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
namespace GALDELIX.Interface.Friends
{
    public static class FriendsCompress
    {
        public static void CheckListsSpoiler(StackPanel lists, string uid, Grid lists_morer, ScrollViewer viewer, Grid viewer_content, Grid pluser_btn, Grid search_friends, bool audio_bar = false)
        {
            // Removes only the first child whose Tag is a double, which is the filler appended
            // below with Tag 0.0, then breaks before enumeration continues over the changed
            // collection.
            foreach (FrameworkElement lst in lists.Children.Cast<FrameworkElement>().Where((FrameworkElement l) => l.Tag is double))
            {
                lists.Children.Remove(lst);
                break;
            }
            pluser_btn.Visibility = Visibility.Visible;
            foreach (FrameworkElement item in lists.Children)
            {
                item.Visibility = Visibility.Visible;
                // A positive MinHeight is moved into Height and reset to zero, so the filler's
                // minimum from a previous pass does not hold.
                if (item.MinHeight > 0.0)
                {
                    item.Height = item.MinHeight;
                    item.MinHeight = 0.0;
                }
            }
            if (uid != API.UserId)
            {
                if (search_friends != null)
                {
                    search_friends.Visibility = Visibility.Collapsed;
                }
                if (lists.Children.IndexOf(pluser_btn) == lists.Children.Count - 1)
                {
                    pluser_btn.Visibility = Visibility.Collapsed;
                }
            }
            lists_morer.Visibility = Visibility.Collapsed;
            lists.UpdateLayout();
            // Space left below the panel, counting 82 for the audio bar. Example: window 800,
            // viewer top margin 60, content bottom margin 10, no bar, panel 500 gives 230.
            double Height2 = StaticObjects.Window.Height - viewer.Margin.Top - viewer_content.Margin.Bottom - (double)(audio_bar ? 82 : 0) - lists.ActualHeight;
            int ListBottomMargin = 1;
            if (Height2 < 0.0)
            {
                lists_morer.Visibility = Visibility.Visible;
                int i = lists.Children.Count - 1;
                lists.UpdateLayout();
                // This pass keeps 50 units of room for the visible "more" grid. Each loop hides
                // child i, counting back from the last child, and measures the panel again.
                while (lists.ActualHeight > StaticObjects.Window.Height - viewer.Margin.Top - viewer_content.Margin.Bottom - 50.0 - (double)(audio_bar ? 82 : 0))
                {
                    lists.Children[i].Visibility = Visibility.Collapsed;
                    lists.UpdateLayout();
                    i--;
                }
            }
            else
            {
                Grid margin_bottom2 = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = Brushes.VK_White,
                    Width = 272.0,
                    Margin = new Thickness(2.0, 2.0, 0.0, 0.0),
                    Tag = 0.0
                };
                Grid margin_bottom = margin_bottom2;
                lists.Children.Add(margin_bottom);
                // With the filler appended, the add button is the last real item when its index
                // equals Count - 2.
                ListBottomMargin = 2;
                if (pluser_btn.Visibility == Visibility.Visible && lists.Children.IndexOf(pluser_btn) == lists.Children.Count - ListBottomMargin)
                {
                    Height2 += 54.0;
                }
                // The filler's height is the leftover space minus its 2-unit top margin, floored
                // at zero. For example, 230 gives 228. MinHeight is set too, so the restore step
                // above resizes it on the next call.
                double num = (margin_bottom.MinHeight = ((Height2 >= 2.0) ? (Height2 - 2.0) : 0.0));
                margin_bottom.Height = num;
            }
            // A null search_friends also hides the add button when it is the last item, whatever
            // the user id.
            if (search_friends == null && lists.Children.IndexOf(pluser_btn) == lists.Children.Count - ListBottomMargin)
            {
                pluser_btn.Visibility = Visibility.Collapsed;
            }
        }
    }
}
