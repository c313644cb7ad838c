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
    }
}
