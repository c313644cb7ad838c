/*
 * Groups video and video-album operations as stateless async wrappers. Each method builds a fresh
 * string dictionary whose keys mirror its parameter names, passes it with a "video."-prefixed
 * method name to API.RunAsync, and returns the awaited string untouched. Nothing is validated,
 * converted or cached here, so callers own the formatting of ids, flags and counts, and any
 * parsing of the reply. Because video is declared partial, further members may be declared in
 * other declarations of API.video.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALDELIX.Common.Core;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static partial class video
        {
            /// <summary>
            /// access_key is sent next to owner_id and video_id unchanged, and a null is kept as a
            /// null value under its key.
            /// </summary>
            public static async Task<string> add(string owner_id, string video_id, string access_key)
            {
                return await API.RunAsync("video.add",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "video_id", video_id },
                        { "access_key", access_key }
                                    });
            }
            /// <summary>
            /// Only the title is sent. No owner or target key is included, so the call carries no
            /// explicit owner among its arguments.
            /// </summary>
            public static async Task<string> addAlbum(string title)
            {
                return await API.RunAsync("video.addAlbum",
                    new Dictionary<string, string>() {
                        { "title", title }
                                    });
            }
            /// <summary>
            /// Takes the same four arguments and keys as removeFromAlbum, in the same order, so the
            /// two calls can be driven with identical values.
            /// </summary>
            public static async Task<string> addToAlbum(string target_id, string album_id, string owner_id, string video_id)
            {
                return await API.RunAsync("video.addToAlbum",
                    new Dictionary<string, string>() {
                        { "target_id", target_id },
                        { "album_id", album_id },
                        { "owner_id", owner_id },
                        { "video_id", video_id }
                                    });
            }
            /// <summary>
            /// Unlike add, delete also carries target_id, which makes four keys instead of three.
            /// </summary>
            public static async Task<string> delete(string owner_id, string video_id, string access_key, string target_id)
            {
                return await API.RunAsync("video.delete",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "video_id", video_id },
                        { "access_key", access_key },
                        { "target_id", target_id }
                                    });
            }
            /// <summary>
            /// Sends album_id as the sole key, and nothing here checks that it is non-empty.
            /// </summary>
            public static async Task<string> deleteAlbum(string album_id)
            {
                return await API.RunAsync("video.deleteAlbum",
                    new Dictionary<string, string>() {
                        { "album_id", album_id }
                                    });
            }
            /// <summary>
            /// Keyed by comment_id rather than video_id, with the same owner_id and access_key pair
            /// that add uses.
            /// </summary>
            public static async Task<string> deleteComment(string owner_id, string comment_id, string access_key)
            {
                return await API.RunAsync("video.deleteComment",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "comment_id", comment_id },
                        { "access_key", access_key }
                                    });
            }
            /// <summary>
            /// Seven parameters, none optional, become seven keys. The description travels under
            /// the key "desc" here but under "description" in save, so the two must not be swapped
            /// when copying code between them.
            /// </summary>
            public static async Task<string> edit(string owner_id, string video_id, string name, string desc, string privacy_view, string privacy_comment, string repeat)
            {
                return await API.RunAsync("video.edit",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "video_id", video_id },
                        { "name", name },
                        { "desc", desc },
                        { "privacy_view", privacy_view },
                        { "privacy_comment", privacy_comment },
                        { "repeat", repeat }
                                    });
            }
            /// <summary>
            /// Pairs album_id with the new title, and the title string is passed without trimming
            /// or length checks.
            /// </summary>
            public static async Task<string> editAlbum(string album_id, string title)
            {
                return await API.RunAsync("video.editAlbum",
                    new Dictionary<string, string>() {
                        { "album_id", album_id },
                        { "title", title }
                                    });
            }
            /// <summary>
            /// Every parameter defaults to null, so get() with no arguments still sends all seven
            /// keys, each holding null. How RunAsync treats those null entries decides what the
            /// call actually requests.
            /// </summary>
            public static async Task<string> get(string owner_id = null, string count = null, string offset = null, string videos = null, string extended = null, string need_embed = null, string album_id = null)
            {
                return await API.RunAsync("video.get",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "count", count },
                        { "offset", offset },
                        { "videos", videos },
                        { "extended", extended },
                        { "need_embed", need_embed },
                        { "album_id", album_id }
                                    });
            }
            /// <summary>
            /// Has no offset parameter, unlike getUserVideos, so no offset key is ever sent from
            /// this wrapper.
            /// </summary>
            public static async Task<string> getAlbums(string owner_id, string count, string extended)
            {
                return await API.RunAsync("video.getAlbums",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "count", count },
                        { "extended", extended }
                                    });
            }
            /// <summary>
            /// Keys the owner as user_id, not owner_id as the other video calls do.
            /// </summary>
            public static async Task<string> getUserVideos(string user_id, string count, string offset)
            {
                return await API.RunAsync("video.getUserVideos",
                    new Dictionary<string, string>() {
                        { "user_id", user_id },
                        { "count", count },
                        { "offset", offset }
                                    });
            }
            /// <summary>
            /// Mirror of addToAlbum, with the same four keys in the same order, differing only in
            /// the method name passed to RunAsync.
            /// </summary>
            public static async Task<string> removeFromAlbum(string target_id, string album_id, string owner_id, string video_id)
            {
                return await API.RunAsync("video.removeFromAlbum",
                    new Dictionary<string, string>() {
                        { "target_id", target_id },
                        { "album_id", album_id },
                        { "owner_id", owner_id },
                        { "video_id", video_id }
                                    });
            }
            /// <summary>
            /// reason is passed as a string, so any code value for it is chosen and formatted by
            /// the caller.
            /// </summary>
            public static async Task<string> report(string owner_id, string video_id, string reason)
            {
                return await API.RunAsync("video.report",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "video_id", video_id },
                        { "reason", reason }
                                    });
            }
            /// <summary>
            /// Same shape as report, but keyed by comment_id instead of video_id.
            /// </summary>
            public static async Task<string> reportComment(string owner_id, string comment_id, string reason)
            {
                return await API.RunAsync("video.reportComment",
                    new Dictionary<string, string>() {
                        { "owner_id", owner_id },
                        { "comment_id", comment_id },
                        { "reason", reason }
                                    });
            }
            /// <summary>
            /// All nine parameters are optional. A named-argument call such as save(name: "clip",
            /// is_private: "1") therefore still sends the other seven keys, each with a null value.
            /// </summary>
            public static async Task<string> save(string name = null, string description = null, string wallpost = null, string repeat = null, string link = null, string privacy_view = null, string privacy_comment = null, string is_private = null, string group_id = null)
            {
                return await API.RunAsync("video.save",
                    new Dictionary<string, string>() {
                        { "name", name },
                        { "description", description },
                        { "wallpost", wallpost },
                        { "repeat", repeat },
                        { "link", link },
                        { "privacy_view", privacy_view },
                        { "privacy_comment", privacy_comment },
                        { "is_private", is_private },
                        { "group_id", group_id }
                                    });
            }
        }
    }
}
