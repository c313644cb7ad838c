/*
 * Filters the page's current friend list by the search box text and shows the matches in the
 * page's search list. After a 50 ms pause, the box text goes through FormatSearchQuery, and that
 * result sets the status text and drives the filter. Fewer than 20 matches are built into view
 * items at once. Larger sets are given to the list as an index-based getter plus a count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Controls;
using GALDELIX.UI;

namespace GALDELIX.Interface.Friends
{
    public static class FriendsSearch
    {
        public static async void BoxOnTextChanged(FriendsPage page, object sender = null)
        {
            await Task.Delay(50);

            page.search_result_total.Visibility = Visibility.Visible;
            page.search_result_status.Visibility = Visibility.Visible;

            string search_text = await UI.Strings.FormatSearchQuery(page.search_box.Text);

            page.search_result_status.Text = search_text;
            // An empty query still runs the filter below, and every string contains the empty
            // string, so every friend matches.
            if (search_text == "")
            {
                page.search_home_menu.Visibility = Visibility.Visible;
                page.search_header.Visibility = Visibility.Collapsed;
                page.search_result_total.Visibility = Visibility.Collapsed;
                page.search_result_status.Visibility = Visibility.Collapsed;
            }

            // Each friend is matched on its lowercased first_name, or on name only when first_name
            // is null.
            var results = page.current_list.Where(f => (f["first_name"] != null) ? 
                f["first_name"].ToString().ToLower().Contains(search_text) : 
                f["name"].ToString().ToLower().Contains(search_text)).ToList();

            page.search_result_total.Text = Strings.ResultSearch.ToUpper() + ": " + results.Count;

            if (results.Count == 0)
                page.search_list.ItemsSource = "";
            else
                if (results.Count < 20)
                {
                    List<ItemsViewItem> list = new List<ItemsViewItem>();
                    results.ForEach(f =>
                    {
                        list.Add(new ItemsViewItem()
                        {
                            FixedWidth = 360,
                            FixedHeight = 120,
                            Content = FriendsObjects.GetFriend(f, page.current_list, page.hoverPressed, page.selected_friends, page.uid, page, false, true)
                        });
                    });
                    page.search_list.ItemsSource = list;
                }
                else
                {
                    // The getter captures this call's results list, so with 25 matches ItemsCount
                    // is 25 and the valid indexes are 0 to 24.
                    page.search_list.ItemGetter = delegate (int i)
                    {
                        return new ItemsViewItem()
                        {
                            FixedWidth = 360,
                            FixedHeight = 120,
                            Content = FriendsObjects.GetFriend(results[i], page.current_list, page.hoverPressed, page.selected_friends, page.uid, page, false, true)
                        };
                    };
                    page.search_list.ItemsCount = results.Count;
                }
        }
    }
}
