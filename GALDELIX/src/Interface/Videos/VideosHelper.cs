using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;

namespace GALDELIX.Interface.Videos
{
    public static class VideosHelper
    {
        /// <summary>
        /// The videos of a reply's items, each carrying the tile create makes for it (as its
        /// annotation): a list takes the tiles (AddItems), HistoryData keeps the data.
        /// </summary>
        public static JArray GetVideosFromGroup(JArray items, Func<JToken, ItemsViewItem> create)
        {
            foreach (var video in items)
                video.AddAnnotation(create(video));
            return items;
        }

        /// <summary>
        /// Builds the first page of search results: the tiles of the owner's own group come first,
        /// then, only when both groups have entries, the "global search" header of the given tile
        /// width, then everything else in the server's order.
        /// </summary>
        public static List<ItemsViewItem> GetVideosFromGroup(IEnumerable<JToken> items, Func<JToken, bool> is_own, Func<JToken, ItemsViewItem> create, double width)
        {
            List<JToken> all = items.ToList();
            List<JToken> own = all.Where(is_own).ToList();
            List<ItemsViewItem> result = own.Select(create).ToList();
            if (own.Count > 0 && own.Count < all.Count)
                VideosPage.GetHeader(ref result, width);
            result.AddRange(all.Where(v => !own.Contains(v)).Select(create));
            return result;
        }

        /// <summary>
        /// A list's items (source, as its ItemsSource gives them) with the tiles of video after
        /// them.
        /// </summary>
        public static object AddItems(object source, JArray video)
        {
            var items = new List<ItemsViewItem>((IEnumerable<ItemsViewItem>)source ?? new ItemsViewItem[0]);
            items.AddRange(video.Select(v => v.Annotation<ItemsViewItem>()).Where(i => i != null));
            return items;
        }
    }
}
