using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Friends
{
    public static class FriendsSearch
    {
        /// <summary>
        /// A call with a sender is a change of the query and starts from the first result; a call
        /// without one, from the scroll handler, loads the next page of the same query. The
        /// friends of page.uid are searched on the server, a page of partion at a time.
        /// </summary>
        public static async void BoxOnTextChanged(FriendsPage page, object sender = null)
        {
            // A text change takes a new session number, so a call that finishes after a newer
            // one has started drops its results.
            if (sender != null)
                page.search_session++;
            var session = page.search_session;
            await Task.Delay(50);
            if (session != page.search_session)
                return;

            string search_text = page.searcher.Box.Text.Trim();

            // An empty query hides the results and brings back the lists.
            if (search_text == "")
            {
                page.viewer.Visibility = Visibility.Visible;
                page.viewer_search.Visibility = Visibility.Collapsed;
                page.header_s.Text = Localizations.Friends;
                page.proheader.Visibility = Visibility.Visible;
                page.proload_search.Can = false;
                page.list_search.ClearItems();
                page.nuller_search.Visibility = Visibility.Collapsed;
                page.progress_b.Visibility = page.viewer_content.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                page.CheckHeaderButton();
                return;
            }
            if (sender != null)
            {
                page.viewer.Visibility = Visibility.Collapsed;
                page.viewer_search.Visibility = Visibility.Visible;
                page.header_s.Text = Localizations.Search;
                page.proheader.Visibility = Visibility.Collapsed;
                page.proload_search.Offset = 0;
                page.proload_search.Can = false;
                page.list_search.ClearItems();
                page.nuller_search.Visibility = Visibility.Collapsed;
                page.progress_b.Visibility = Visibility.Visible;
                page.CheckHeaderButton();
            }

            bool failed = false;
            try
            {
                var res = JToken.Parse(await API.execute.run("return API.friends.search({user_id:" + page.uid + ",q:\"" + Functions.PrepareForExecute(search_text) +
                    "\",fields:\"online,photo_100,photo_max,occupation\",count:" + page.partion + ",offset:" + page.proload_search.Offset + "});"))["response"];
                if (session != page.search_session)
                    return;
                var results = res["items"].ToList();
                var before = page.list_search.ItemsCollection.Count;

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
                page.list_search.AddItems(list);
                page.progress_b.Visibility = Visibility.Collapsed;
                if (before == 0)
                    Animations.EnterContent(page.viewer_search_content, 20, 0, false);
                else
                    Animations.ItemsViewAdding(page.list_search, before);
                page.proload_search.Offset += page.partion;
                page.proload_search.Can = (int)res["count"] > page.proload_search.Offset;
                // The empty notice shows only when the query found nobody.
                page.nuller_search.Visibility = page.list_search.ItemsCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            catch { failed = true; }
            if (failed && page.is_actual_page && session == page.search_session)
            {
                await Task.Delay(500);
                BoxOnTextChanged(page);
            }
        }
    }
}
