/*
 * Runs a debounced news search for a NewsPage and appends the resulting posts to its list. Each
 * call bumps page.search_session and rechecks it after every await, so an older call stops once a
 * newer keystroke or reload has begun. Results come from the newsfeed search API or from a saved
 * page passed in walls_dop, and freshly fetched pages are cached in page.walls along with their
 * next_from cursor. If an exception is thrown, the same call is retried after 500 ms while the
 * page is still current and no newer session has started.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Xaml;

namespace GALDELIX.Interface.News
{
    public static class NewsSearch
    {
        /// <summary>
        /// proloading means the next page is being fetched; walls is a scroll offset to restore,
        /// with -1 meaning none; walls_dop is a cached entry holding items, info and the cursor.
        /// </summary>
        public async static void BoxOnTextChanged(NewsPage page, bool proloading = false, double walls = -1, object[] walls_dop = null)
        {
            if (page.list != "search")
                return;
            var wall_session = 0;
            var error = false;
            try
            {
                // Incrementing the counter invalidates every pending call that captured an earlier
                // value.
                page.search_session++;
                if (page.searcher.Box.Text == "" && page.list == "search")
                {
                    page.progress_b.Visibility = Visibility.Collapsed;
                    page.items.ClearItems();
                    return;
                }
                wall_session = page.search_session;
                // This is a debounce. Typing "a" then "b" quickly sets the session to 1 and then
                // 2, so after the delay the first call sees 2 != 1 and returns.
                await Task.Delay(500);
                if (wall_session != page.search_session)
                    return;

                page.progress_b.Visibility = Visibility.Visible;
                NewsPage.CheckNuller(page.items, page.progress_b, page.nullerr, page.searcher, page.list);
                if (!proloading)
                {
                    page.proload.Can = false;
                    // walls of -1 means a fresh search, so the list, cached pages, offset and cursor
                    // are reset; otherwise a saved scroll position is being restored.
                    if (walls == -1)
                    {
                        page.items.ClearItems();
                        page.walls.Clear();
                        page.proload.Offset = 0;
                        page.next_from = null;
                    }
                }

                if (wall_session != page.search_session)
                    return;

                List<JToken> walls_items;
                Dictionary<string, object[]> info;
                string next_from;
                if (walls_dop == null)
                {
                    // The request takes page.partion as the page size and page.next_from as the
                    // cursor, which is null for the first page.
                    var wall_request = JToken.Parse(await API.newsfeed.search(page.searcher.Box.Text, "1", page.partion.ToString(), "0", page.next_from, "1"))["response"];

                    if (wall_session != page.search_session)
                        return;

                    walls_items = wall_request["items"].ToList();
                    // The author lookup is keyed by id, and each entry holds the name, the 50
                    // avatar, sex (-1 if absent) and the 100 avatar.
                    info = wall_request["profiles"].ToDictionary(n => (string)n["id"], n => new object[]
                    {
                        Functions.GetName(n), Functions.GetAva(n, "50"),
                        
                        n["sex"] == null ? -1 : (int)n["sex"],
                        Functions.GetAva(n, "100")
                        
                    });
                    foreach (var n in wall_request["groups"])
                    {
                        // Group keys get a "-" prefix, so group 5 becomes "-5" and cannot collide
                        // with profile 5; the sex slot holds 0.
                        info.Add("-" + (string)n["id"], new object[]
                        {
                            Functions.ToViewText((string)n["name"], TextWrapping.NoWrap),
                            Functions.GetAva(n, "50", false, false),
                            0,
                            Functions.GetAva(n, "100", false, false)
                        });
                    }
                    next_from = (string)wall_request["next_from"];
                }
                else
                {
                    walls_items = (List<JToken>)walls_dop[0];
                    info = (Dictionary<string, object[]>)walls_dop[1];
                    next_from = (string)walls_dop[2];
                }

                // An empty cursor marks the end, which keeps proload disabled.
                if (next_from == null)
                    next_from = "";

                if (wall_session != page.search_session)
                    return;

                page.progress_b.Visibility = Visibility.Collapsed;
                var N = walls_items.Select(n => NewsPost.Get(n, info, page, page.hoverPressed, page.proload, page.items, page.progress_b, page.nullerr)).ToList();
                page.next_from = next_from;
                // The count is taken before adding, so the animation starts at the first new item,
                // or gets -1 when the list was empty.
                var total_count = page.items.ItemsCollection.Count;
                page.items.AddItems(N);
                NewsCompress.CheckBottomLine(page.items, page.hoverPressed);

                page.proload.Can = N.Count > 0 && page.next_from != "";
                NewsPage.CheckNuller(page.items, page.progress_b, page.nullerr, page.searcher, page.list);

                if (walls == -1)
                {
                    Animations.ItemsViewAdding(page.items, total_count == 0 ? -1 : total_count);

                    // Only fresh loads are cached, so restoring from the cache never adds
                    // duplicate entries.
                    page.walls.Add(new object[] { walls_items, info, page.next_from });
                    page.proload.Offset += page.partion;
                }

                if (walls != -1)
                {
                    // Layout is updated first so that the restored items have a height and the
                    // saved offset can be reached.
                    page.viewer.UpdateLayout();
                    page.viewer.ChangeView(walls, null, null, true);
                }
            }
            catch
            {
                error = true;
            }
            if (error && page.is_actual_page && wall_session == page.search_session)
            {
                await Task.Delay(500);
                if (wall_session != page.search_session)
                    return;
                else
                    BoxOnTextChanged(page, proloading, walls, walls_dop);
            }
        }
    }
}
