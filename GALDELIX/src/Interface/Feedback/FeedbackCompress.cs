/*
 * Groups and sizes the feedback list held in an ItemsView. CheckSpoilers first undoes any earlier
 * grouping by reinserting the hidden items stored under each visible "show others" menu. It then
 * scans for runs of adjacent items sharing type and feedback value and lets WorkWithCopies remove
 * the extra items of qualifying runs. Finally it shows a menu on each run's first item, which
 * keeps the removed items for the next restore. CheckHeight resets each item's master element,
 * lays the list out with temporary height and padding, spreads each column's leftover window
 * height across its items, then lays it out again with the final values.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Popups;
using GALDELIX.Common.Core;
using GALDELIX.Common.Controls;
using System.Linq;
using Windows.UI.Xaml;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml.Controls;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Feedback
{
    public static class FeedbackCompress
    {
        /// <summary>
        /// The restore pass skips items with no Tag or whose first child is a Border. For the
        /// others the last child is the menu, and its Tag holds at index 0 the list of [item, JSON]
        /// pairs removed earlier.
        /// </summary>
        public static void CheckSpoilers(FeedbackPage page, ItemsView lenta)
        {
            var advanceds = new Dictionary<ItemsViewItem, List<object[]>>();
            for (int i = 0; i < lenta.ItemsCollection.Count; i++)
            {
                var item = lenta.ItemsCollection[i];
                if (item.IsDecorative) continue;
                if (item.Content.Tag == null) continue;
                if (item.Content.Children[0].GetType() == typeof(Border)) continue;

                var stackpanel_menu = (FrameworkElement)item.Content.Children[item.Content.Children.Count - 1];
                if (stackpanel_menu.Visibility == Visibility.Visible)
                {
                    stackpanel_menu.Visibility = Visibility.Collapsed;
                    // The stored items go back right after their group's first item, and the 50
                    // added to that item's height when the menu was shown is taken off again.
                    lenta.InsertItems(i + 1, ((List<object[]>)((object[])stackpanel_menu.Tag)[0])
                        .Select(rt =>
                        {
                            return (ItemsViewItem)rt[0];
                        }).ToList());
                    item.FixedHeight -= 50;
                }
            }

            //Spoilers
            string last_type = "";
            string last_feedback = "";
            int last_count = 0;
            for (int i = 0; i < lenta.ItemsCollection.Count; i++)
            {
                var item = lenta.ItemsCollection[i];
                if (item.IsDecorative)
                {
                    WorkWithCopies(last_count, last_type, ref i, ref advanceds, page, lenta);
                    last_type = last_feedback = "";
                    last_count = 0;
                    continue;
                }

                var n = (JToken)item.Content.Tag;
                var n_type = (string)n["type"];
                var n_feedback = n["feedback"].ToString();

                if (last_type != "")
                {
                    // On a mismatch the run that ended at i - 1 is passed on, and the current item
                    // starts a new run with a count of 0.
                    if (last_type == n_type && n_feedback == last_feedback) last_count++;
                    else
                    {
                        n = (JToken)lenta.ItemsCollection[i - 1].Content.Tag;
                        WorkWithCopies(last_count, (string)n["type"], ref i, ref advanceds, page, lenta);
                        last_count = 0;
                    }
                }

                last_type = n_type;
                last_feedback = n_feedback;
            }
            // The final run has no following item to close it, so it is flushed with the list
            // length as its end index.
            var end = lenta.ItemsCollection.Count;
            WorkWithCopies(last_count, last_type, ref end, ref advanceds, page, lenta);

            foreach (var advance in advanceds.Keys)
            {
                // Keys are the runs' first items, which stayed in the list. The menu text gives
                // the hidden count with one of three localized word forms picked by
                // GetPadegedPhrase, and the height grows by 50 for the menu row.
                var item = lenta.ItemsCollection[lenta.ItemsCollection.IndexOf(advance)];
                var menu = item.Content;
                menu = (Grid)menu.Children[menu.Children.Count - 1];
                menu.Visibility = Visibility.Visible;
                menu.Tag = new object[] { advanceds[advance], item };
                ((TextBlock)menu.Children[1]).Text = Localizations.ShowOther + " " +
                    Functions.GetPadegedPhrase(advanceds[advance].Count, Localizations.feed1, Localizations.feed2, Localizations.feed3);
                item.FixedHeight += 50;
                CursorEffect.Set(menu, null);
            }
        }

        /// <summary>
        /// i is the index just past the run and copies its count of extra items. Only runs with
        /// more than one extra item (three or more items) whose type is outside the listed comment,
        /// reply, mention, wall and topic types are folded, and nothing happens if any candidate is
        /// in page.opened_spoilers. For example, a run at indices 3 to 6 closed at i = 7 gives
        /// copies = 3: items 6, 5 and 4 are removed, the list is keyed under item 3, and i becomes
        /// 4, where the former item 7 now sits.
        /// </summary>
        public static void WorkWithCopies(int copies, string n_type, ref int i, ref Dictionary<ItemsViewItem, List<object[]>> advanceds, FeedbackPage page, ItemsView lenta)
        {
            if (copies > 1 && n_type != "comment_post" && n_type != "comment_photo" && n_type != "comment_video" &&
                n_type != "reply_comment" && n_type != "reply_comment_photo" && n_type != "reply_comment_video" &&
                n_type != "mention_comments" && n_type != "mention_comment_photo" && n_type != "mention_comment_video" &&
                n_type != "wall" && n_type != "wall_publish" && n_type != "mention" && n_type != "reply_topic")
            {
                var rm_items_l = new List<object[]>();
                for (int p = i - 1; p >= i - copies; p--)
                {
                    rm_items_l.Add(new object[] { lenta.ItemsCollection[p], lenta.ItemsCollection[p].Content.Tag });
                }

                if (rm_items_l.All(k => !page.opened_spoilers.Contains((JToken)k[1])))
                {
                    if (rm_items_l.Count > 0) lenta.RemoveItems(rm_items_l.Select(k => ((ItemsViewItem)k[0])).ToList());
                    advanceds.Add(lenta.ItemsCollection[i - copies - 1], rm_items_l);
                    i -= copies;
                }
            }
        }

        /// <summary>
        /// The master element is the last child of child 1's grid when the first child is a Border;
        /// otherwise it is the child third from the end. Any height set by an earlier call is
        /// cleared and the item re-measured at its natural size plus 10.
        /// </summary>
        public static void CheckHeight(FeedbackPage page, ItemsView lenta, ScrollViewer viewer)
        {
            foreach (var item in lenta.ItemsCollection)
            {
                if (item.IsDecorative) continue;
                var masteritem = item.Content.Children[0].GetType() == typeof(Border) ?
                    (FrameworkElement)((Grid)item.Content.Children[1]).Children[((Grid)item.Content.Children[1]).Children.Count - 1] : //nonspoiler
                    (FrameworkElement)item.Content.Children[item.Content.Children.Count - 3]; //spoiler
                if (masteritem.Height != 0)
                {
                    masteritem.Height = 0;
                    item.FixedHeight = item.Content.GetRealSize().Height + 10;
                }
            }

            // The first layout uses 28 bottom padding and a height 138 below the window, so the
            // columns report their natural heights.
            lenta.Padding = new Thickness(lenta.Padding.Left, lenta.Padding.Top, lenta.Padding.Right, 28);
            lenta.Height = StaticObjects.Window.Height - 138;
            lenta.RearrangeAllItems();
            foreach (var column in lenta.VirtColumns)
            {
                // This gives the leftover space per item. For example, with window 800, viewer top
                // margin 100, column height 500 and bottom margin 0, (800 - 100 - 500 - 0 - 2) / 3
                // items rounds to 66, which is added to each item and given to its master element.
                var height = Math.Round((StaticObjects.Window.Height - viewer.Margin.Top - column.CalculatedHeight -
                    lenta.Margin.Bottom - 2) / column.VirtItems.Count(v => !v.IsDecorative));
                if (height > 0) foreach (var vItem in column.VirtItems.Where(vItem => !vItem.IsDecorative))
                    {
                        vItem.FixedHeight += height;
                        var masterItem = vItem.Content.Children[0].GetType() == typeof(Border) ?
                            (FrameworkElement)((Grid)vItem.Content.Children[1]).Children[((Grid)vItem.Content.Children[1]).Children.Count - 1] : //nonspoiler
                            (FrameworkElement)vItem.Content.Children[vItem.Content.Children.Count - 3]; //spoiler
                        masterItem.Height = height;
                    }
            }
            // The final layout uses no bottom padding and a height 110 below the window.
            lenta.Padding = new Thickness(lenta.Padding.Left, lenta.Padding.Top, lenta.Padding.Right, 0);
            lenta.Height = StaticObjects.Window.Height - 110;
            lenta.RearrangeAllItems();
        }
    }
}
