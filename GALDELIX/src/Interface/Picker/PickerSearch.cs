/*
 * Debounces a search box on a picker page and runs a video or audio search, depending on the page
 * mode. The results go into a separate search list, and the user's own list is hidden while they
 * show. A session counter on the page makes sure only the newest query fills that list. Registrar
 * records each query whose reply is accepted, keeping a short newest-first history per kind in the
 * app settings.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Input;
using GALDELIX.Common.Controls;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.Storage;
using System.Linq;
using GALDELIX.Common;
using GALDELIX.Common.Types;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Videos;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Interface.Picker
{
    public static class PickerSearch
    {
        public static async void BoxOnTextChanged(PickerPage page, object se)
        {
            var box = se as TextBox;

            var text = box.Text;
            // Short text waits longer before searching: up to two characters waits 200 ms, longer
            // text 20 ms.
            var offset = text.Length > 2 ? 20 : 200;

            await Task.Delay(offset);

            // If the box changed during the delay, the call made for the newer text handles it
            // instead.
            if (box.Text != text) return;

            // An empty query goes back to the user's own list; a reply that comes after a newer
            // query started is dropped.
            var session = ++page.search_session;
            page.viewer.Visibility = text == "" ? Visibility.Visible : Visibility.Collapsed;
            page.viewer_search.Visibility = text == "" ? Visibility.Collapsed : Visibility.Visible;
            page.progress_b.Visibility = text == "" ? Visibility.Collapsed : Visibility.Visible;
            if (text == "")
            {
                page.mediaList_Search.ItemsSource = null;
                page.CheckNuller();
                return;
            }
            
            // Any mode other than "video" searches audio.
            var search = page.mode == "video" ? await API.g.video.searchAsync(text) : await API.g.audio.searchAsync(text);
            if (session != page.search_session) return;

            Registrar.MarkRecent(text, page.mode=="audio"?Registrar.SearchType.Audio:Registrar.SearchType.Video);

            var al = new ApiList<ItemsViewItem>();

            // DoParse builds items the same way as the loop below, but attaches no Tapped or
            // Holding handlers.
            al.DoParse = token => page.mode == "video" ? (ItemsViewItem)VideosVideo.Create(token, page, false, page.hoverPressed, "unknown", true) : AudiosAudio.GetAudio(token, false, page.hoverPressed, null);
                

            for (var i = 0; i < search.items.Count; i++)
            {
                var jt = search.items[i];

                ItemsViewItem cc = page.mode=="video"? (ItemsViewItem)VideosVideo.Create(jt, page, false, page.hoverPressed, "unknown", true): AudiosAudio.GetAudio(jt, false, page.hoverPressed);

                // Both tapping and holding an item go to the page's OnHolding with that item.
                cc.Tapped += (o, e) => page.OnHolding(cc);
                cc.Holding += (o, e) => page.OnHolding(cc);
                al.Add(cc);
            }

            page.mediaList_Search.ItemsSource = al;
            if (page.mode == "video")
                VideosCompress.CheckHeights(page.list_search, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + page.viewer.Margin.Bottom, true, 206, 208);
            else
                VideosCompress.CheckHeights(page.list_search, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + 120, false, 73, 75);
            Animations.ItemsViewAdding(page.list_search, -1);
            // A stale reply returns before this point, leaving the progress bar to the newer
            // query.
            page.progress_b.Visibility = Visibility.Collapsed;
            page.CheckNuller();
        }
    }

    /// <summary>
    /// Keeps the last searches of each kind in the app settings, newest first.
    /// </summary>
    public static class Registrar
    {
        public enum SearchType { Audio, Video }

        /// <summary>
        /// Kept caps each history, so the new entry plus at most nine older ones are stored.
        /// </summary>
        private const int Kept = 10;

        public static void MarkRecent(string text, SearchType type)
        {
            // The enum name is appended, giving "Search_RecentAudio" or "Search_RecentVideo".
            var key = "Search_Recent" + type;
            // A missing setting counts as empty, and a repeat moves to the front: ["b","a","c"]
            // with "a" becomes ["b","c"], then ["a","b","c"].
            var recent = ((string[])StaticObjects.AppSet[key] ?? new string[0]).Where(t => t != text).Take(Kept - 1).ToList();
            recent.Insert(0, text);
            StaticObjects.AppSet[key] = recent.ToArray();
        }
    }
}
