using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Input;
using GALDELIX.Common.Controls;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.Storage;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Videos;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Interface.Picker
{
    public static class PickerSearch
    {
        /// <summary>
        /// Handler for picker search box text changes; async void, so exceptions thrown after an
        /// await are not returned to the caller.
        /// </summary>
        public static async void BoxOnTextChanged(PickerPage page, object se)
        {
            // Further pages of the same search come with no sender, and read the search box.
            var box = se as TextBox ?? page.searcher.Box;

            var text = box.Text;
            // Queries longer than two characters wait 20 ms, shorter ones 200 ms.
            var offset = text.Length > 2 ? 20 : 200;

            await Task.Delay(offset);

            // Drops stale input: if the user typed again during the delay, a newer call handles
            // the newer text.
            if (box.Text != text) return;

            // A new query starts over; an empty one goes back to the user's own list.
            var session = se != null ? ++page.search_session : page.search_session;
            if (se != null)
            {
                page.list_search.ClearItems();
                page.proload_search.Offset = 0;
            }
            page.viewer.Visibility = text == "" ? Visibility.Visible : Visibility.Collapsed;
            page.viewer_search.Visibility = text == "" ? Visibility.Collapsed : Visibility.Visible;
            page.progress_b.Visibility = text == "" ? Visibility.Collapsed : Visibility.Visible;
            if (text == "")
            {
                page.CheckNuller();
                return;
            }

            var search = JToken.Parse(await API.execute.run("return API." + (page.mode == "audio" ? "audio" : "video") + ".search({q:\"" + Functions.PrepareForExecute(text) + "\",count:" + page.partion + ",offset:" + page.proload_search.Offset + "});"))["response"];
            if (session != page.search_session) return;

            // The recent-search type follows page.mode: "audio" is recorded as Audio, any other
            // mode as Video.
            Registrar.MarkRecent(text, page.mode=="audio"?Registrar.SearchType.Audio:Registrar.SearchType.Video);

            var al = new ApiList<ItemsViewItem>();

            al.DoParse = token => page.mode == "video" ? (ItemsViewItem)VideosVideo.Create(token, page, false, page.hoverPressed, "unknown", true) : AudiosAudio.GetAudio(token, false, page.hoverPressed, null);
                

            for (var i = 0; i < search["items"].Count(); i++)
            {
                var jt = search["items"][i];

                ItemsViewItem cc = al.DoParse(jt);

                // Tapping and holding both go to page.OnHolding, so either gesture selects the
                // entry.
                cc.Content.Tapped += (o, e) => page.OnHolding(cc);
                new LongRightTapped(cc.Content).Holding += (o, e) => page.OnHolding(cc);
                al.Add(cc);
            }

            var count = page.list_search.ItemsCollection.Count;
            page.list_search.AddItems(al);
            if (page.mode == "video")
                VideosCompress.CheckHeights(page.list_search, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + page.viewer.Margin.Bottom, true, 206, 208);
            else
                VideosCompress.CheckHeights(page.list_search, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + 120, false, 73, 75);
            Animations.ItemsViewAdding(page.list_search, count == 0 ? -1 : count);
            page.proload_search.Offset += page.partion;
            page.proload_search.Can = (int)search["count"] > page.proload_search.Offset;
            page.progress_b.Visibility = Visibility.Collapsed;
            page.CheckNuller();
        }
    }

    /// <summary>
    /// Items of an API list, made from their JSON by DoParse.
    /// </summary>
    public sealed class ApiList<T> : List<T>
    {
        public Func<JToken, T> DoParse;
    }

    /// <summary>
    /// Keeps the last searches of each kind in the app settings, newest first.
    /// </summary>
    public static class Registrar
    {
        public enum SearchType { Audio, Video }

        private const int Kept = 10;

        public static void MarkRecent(string text, SearchType type)
        {
            var key = "Search_Recent" + type;
            var recent = ((string[])StaticObjects.AppSet[key] ?? new string[0]).Where(t => t != text).Take(Kept - 1).ToList();
            recent.Insert(0, text);
            StaticObjects.AppSet[key] = recent.ToArray();
        }
    }
}
