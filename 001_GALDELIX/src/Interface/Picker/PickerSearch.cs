using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Input;
using GALDELIX.Common.Controls;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.Storage;
using GALDELIX.Common;
using GALDELIX.Common.Types;
using GALDELIX.Common.Types.VKSpecifics;
using GALDELIX.API;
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
            var box = se as TextBox;

            var text = box.Text;
            // Queries longer than two characters wait 20 ms, shorter ones 200 ms.
            var offset = text.Length > 2 ? 20 : 200;

            await Task.Delay(offset);

            // Drops stale input: if the user typed again during the delay, a newer call handles
            // the newer text.
            if (box.Text != text) return;
            
            var search = await API.g.audio.searchAsync(text);

            // The recent-search type follows page.mode: "audio" is recorded as Audio, any other
            // mode as Video.
            Registrar.MarkRecent(text, page.mode=="audio"?Registrar.SearchType.Audio:Registrar.SearchType.Video);

            var al = new ApiList<VideosVideo>();

            al.DoParse = token => page.mode == "video" ? (ItemsViewItem)VideosVideo.Create(token, page, false, page.hoverPressed, "unknown", true) : AudiosAudio.GetAudio(token, false, page.hoverPressed, null);
                

            for (var i = 0; i < search.items.Count; i++)
            {
                var jt = search.items[i];

                ItemsViewItem cc = page.mode=="video"? (ItemsViewItem)VideosVideo.Create(jt, page, false, page.hoverPressed, "unknown", true,true): AudiosAudio.GetAudio(jt, false, page.hoverPressed);

                // Tapping and holding both go to page.OnHolding, so either gesture selects the
                // entry.
                cc.Tapped += (o, e) => page.OnHolding(cc);
                cc.Holding += (o, e) => page.OnHolding(cc);
            }

            page.mediaList_Search.ItemsSource = search.items;
        }
    }
}
