/*
 * Wraps the "video." family of remote methods as thin static async calls that all follow one path:
 * each method copies its string arguments into a new dictionary keyed by the remote parameter
 * names and awaits API.RunAsync with the method name, then returns the string that RunAsync
 * produces. No method parses, validates or converts anything, so numbers, flags and lists must
 * already be formatted as strings by the caller, and any decoding of the response happens after
 * the call returns. The methods keep no state of their own and may be called in any order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        /// <summary>
        /// Nested inside the partial API class so callers write API.video.get(...); a new remote
        /// method is added by copying one of these wrappers with its own method name and keys.
        /// </summary>
        public static class video
        {
            public static async Task<string> addAlbum(string title)
            {
                return await API.RunAsync("video.addAlbum", new Dictionary<string, string>()
                {
                    {"title",title}
                });
            }
            /// <summary>
            /// removeFromAlbum sends the same four keys, so the two calls differ only in the method
            /// name passed to RunAsync.
            /// </summary>
            public static async Task<string> addToAlbum(string target_id,string album_id,string owner_id,string video_id)
            {
                return await API.RunAsync("video.addToAlbum", new Dictionary<string, string>()
                {
                    {"target_id",target_id},{"album_id",album_id},{"owner_id",owner_id},{"video_id",video_id}
                });
            }
            /// <summary>
            /// Every argument lands in the dictionary even when it is null, because the dictionary
            /// accepts null values, and how such entries are sent is left to RunAsync.
            /// </summary>
            public static async Task<string> delete(string video_id,string owner_id,string access_key,string target_id)
            {
                return await API.RunAsync("video.delete", new Dictionary<string, string>()
                {
                    {"video_id",video_id},{"owner_id",owner_id},{"access_key",access_key},{"target_id",target_id}
                });
            }
            public static async Task<string> deleteAlbum(string album_id)
            {
                return await API.RunAsync("video.deleteAlbum", new Dictionary<string, string>()
                {
                    {"album_id",album_id}
                });
            }
            public static async Task<string> deleteComment(string owner_id,string comment_id,string access_key)
            {
                return await API.RunAsync("video.deleteComment", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},{"comment_id",comment_id},{"access_key",access_key}
                });
            }
            /// <summary>
            /// The caller must supply all seven values in one call, because nothing here fetches
            /// the current settings to fill in any that are left out.
            /// </summary>
            public static async Task<string> edit(string owner_id,string video_id,string name,string desc,string privacy_view,string privacy_comment,string repeat)
            {
                return await API.RunAsync("video.edit", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},{"video_id",video_id},{"name",name},{"desc",desc},{"privacy_view",privacy_view},{"privacy_comment",privacy_comment},{"repeat",repeat}
                });
            }
            public static async Task<string> editAlbum(string album_id,string title)
            {
                return await API.RunAsync("video.editAlbum", new Dictionary<string, string>()
                {
                    {"album_id",album_id},{"title",title}
                });
            }
            /// <summary>
            /// count and offset are sent as given, for example "20" and "40", so the caller does
            /// any paging arithmetic; videos, extended and need_embed are forwarded the same way,
            /// without interpretation.
            /// </summary>
            public static async Task<string> get(string owner_id,string count,string offset,string videos,string extended,string need_embed,string album_id)
            {
                return await API.RunAsync("video.get", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},{"count",count},{"offset",offset},{"videos",videos},{"extended",extended},{"need_embed",need_embed},{"album_id",album_id}
                });
            }
            public static async Task<string> getAlbums(string owner_id,string count,string extended)
            {
                return await API.RunAsync("video.getAlbums", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},{"count",count},{"extended",extended}
                });
            }
            public static async Task<string> getUserVideos(string user_id,string count,string offset)
            {
                return await API.RunAsync("video.getUserVideos", new Dictionary<string, string>()
                {
                    {"user_id",user_id},{"count",count},{"offset",offset}
                });
            }
            public static async Task<string> removeFromAlbum(string target_id,string album_id,string owner_id,string video_id)
            {
                return await API.RunAsync("video.removeFromAlbum", new Dictionary<string, string>()
                {
                    {"target_id",target_id},{"album_id",album_id},{"owner_id",owner_id},{"video_id",video_id}
                });
            }
            public static async Task<string> report(string owner_id,string video_id,string reason)
            {
                return await API.RunAsync("video.report", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},{"video_id",video_id},{"reason",reason}
                });
            }
            public static async Task<string> reportComment(string owner_id,string comment_id,string reason)
            {
                return await API.RunAsync("video.reportComment", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},{"comment_id",comment_id},{"reason",reason}
                });
            }
            /// <summary>
            /// Nine keys are built in the same order as the parameters; a dictionary initializer
            /// throws ArgumentException on a repeated key, so any key added here must be distinct.
            /// </summary>
            public static async Task<string> save(string name, string description, string wallpost, string repeat, string link, string privacy_view, string privacy_comment, string is_private, string group_id)
            {
                return await API.RunAsync("video.save", new Dictionary<string, string>()
                {
                    {"name", name }, {"description", description }, {"wallpost", wallpost }, {"repeat", repeat }, {"link", link }, {"privacy_view", privacy_view }, {"privacy_comment", privacy_comment }, {"is_private", is_private }, {"group_id", group_id }
                });
            }
        }
    }
}
