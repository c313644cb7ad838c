/*
 * Wraps remote API methods for audio and video as thin async calls. Each method builds a
 * dictionary of parameter names mapped to the string arguments it was given. It hands that
 * dictionary, with a dotted method name such as "audio.add", to RunAsync in the API partial class.
 * The audio methods return RunAsync's reply string unchanged and leave parsing to the caller,
 * while the two searchAsync methods in g parse that reply as JSON and wrap its "response" member
 * in ApiItems. No state is kept between calls, so they can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Windows.UI.Popups;
using Windows.Web.Http;
using System.Threading.Tasks;

namespace GALDELIX.Common.Core {
    public static partial class API {
        /// <summary>
        /// Methods whose reply comes back read: the items of its response.
        /// </summary>
        public static class g {
            /// <summary>
            /// This class is separate from API.audio further down; callers reach it as API.g.audio,
            /// and it holds only the parsed search.
            /// </summary>
            public static class audio {
                public static async Task<GALDELIX.Common.Types.ApiItems> searchAsync(string q) {
                    // The reply string is awaited before parsing; JToken.Parse throws if it is not
                    // valid JSON, and nothing checks for an error member before "response" is read
                    // and passed to ApiItems.
                    return new GALDELIX.Common.Types.ApiItems(Newtonsoft.Json.Linq.JToken.Parse(await RunAsync("audio.search", new Dictionary<string, string> {
                                     { "q", q },
                    }))["response"]);
                }
            }
            public static class video {
                /// <summary>
                /// Follows the same path as the audio search, differing only in the remote method
                /// name "video.search".
                /// </summary>
                public static async Task<GALDELIX.Common.Types.ApiItems> searchAsync(string q) {
                    return new GALDELIX.Common.Types.ApiItems(Newtonsoft.Json.Linq.JToken.Parse(await RunAsync("video.search", new Dictionary<string, string> {
                                     { "q", q },
                    }))["response"]);
                }
            }
        }
        public static partial class audio {
            /// <summary>
            /// Arguments go into the dictionary exactly as given, null included, since a Dictionary
            /// accepts null values; whatever happens to them afterwards is up to RunAsync.
            /// </summary>
            public static async Task<string> add(string owner_id, string audio_id) {
                return await RunAsync("audio.add", new Dictionary<string, string> {
                                     { "owner_id", owner_id },
{ "audio_id", audio_id },
                });
            }
            public static async Task<string> addAlbum(string title) {
                return await RunAsync("audio.addAlbum", new Dictionary<string, string> {
                                     { "title", title },
                });
            }
            public static async Task<string> delete(string owner_id, string audio_id) {
                return await RunAsync("audio.delete", new Dictionary<string, string> {
                                     { "owner_id", owner_id },
{ "audio_id", audio_id },
                });
            }
            public static async Task<string> deleteAlbum(string album_id) {
                return await RunAsync("audio.deleteAlbum", new Dictionary<string, string> {
                                     { "album_id", album_id },
                });
            }
            /// <summary>
            /// All seven keys are always added, so a caller changing only the title still supplies
            /// every other argument; flags such as no_search travel as strings too.
            /// </summary>
            public static async Task<string> edit(string owner_id, string audio_id, string artist, string title, string text, string genre_id, string no_search) {
                return await RunAsync("audio.edit", new Dictionary<string, string> {
                                     { "owner_id", owner_id },
{ "audio_id", audio_id },
{ "artist", artist },
{ "title", title },
{ "text", text },
{ "genre_id", genre_id },
{ "no_search", no_search },
                });
            }
            public static async Task<string> editAlbum(string album_id, string title) {
                return await RunAsync("audio.editAlbum", new Dictionary<string, string> {
                                     { "album_id", album_id },
{ "title", title },
                });
            }
            /// <summary>
            /// count and offset are text, not numbers: passing "10" and "20" forwards those exact
            /// strings, with no conversion or range check here.
            /// </summary>
            public static async Task<string> get(string owner_id, string count, string offset, string album_id, string audio_ids) {
                return await RunAsync("audio.get", new Dictionary<string, string> {
                                     { "owner_id", owner_id },
{ "count", count },
{ "offset", offset },
{ "album_id", album_id },
{ "audio_ids", audio_ids },
                });
            }
            public static async Task<string> getLyrics(string lyrics_id) {
                return await RunAsync("audio.getLyrics", new Dictionary<string, string> {
                                     { "lyrics_id", lyrics_id },
                });
            }
            /// <summary>
            /// only_eng, genre_id, count and offset are forwarded verbatim in the same
            /// name-to-value form as the other methods.
            /// </summary>
            public static async Task<string> getPopular(string only_eng, string genre_id, string count, string offset) {
                return await RunAsync("audio.getPopular", new Dictionary<string, string> {
                                     { "only_eng", only_eng },
{ "genre_id", genre_id },
{ "count", count },
{ "offset", offset },
                });
            }
            public static async Task<string> getRecommendations(string user_id, string count, string offset) {
                return await RunAsync("audio.getRecommendations", new Dictionary<string, string> {
                                     { "user_id", user_id },
{ "count", count },
{ "offset", offset },
                });
            }
            /// <summary>
            /// The dictionary is empty, so only the method name "audio.getUploadServer" reaches
            /// RunAsync.
            /// </summary>
            public static async Task<string> getUploadServer() {
                return await RunAsync("audio.getUploadServer", new Dictionary<string, string> {
                });
            }
            public static async Task<string> moveToAlbum(string album_id, string audio_ids) {
                return await RunAsync("audio.moveToAlbum", new Dictionary<string, string> {
                                     { "album_id", album_id },
{ "audio_ids", audio_ids },
                });
            }
            /// <summary>
            /// The three values are forwarded unchanged; nothing here checks that server, audio and
            /// hash belong together.
            /// </summary>
            public static async Task<string> save(string server, string audio, string hash) {
                return await RunAsync("audio.save", new Dictionary<string, string> {
                                     { "server", server },
{ "audio", audio },
{ "hash", hash },
                });
            }
            /// <summary>
            /// Sends the single audio value as given and returns the raw reply string, like the
            /// other audio methods.
            /// </summary>
            public static async Task<string> setBroadcast(string audio) {
                return await RunAsync("audio.setBroadcast", new Dictionary<string, string> {
                                     { "audio", audio },
                });
            }
        }
        public static partial class board {
        }
    }
}
