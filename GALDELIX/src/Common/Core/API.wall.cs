/*
 * Wraps five "wall." remote methods the same way: each builds a dictionary of parameter names to
 * the caller's strings and returns the awaited string from API.RunAsync, without checking or
 * converting any value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static class wall
        {
            /// <summary>
            /// delete and pin send identical keys and differ only in the method name.
            /// </summary>
            public async static Task<String> delete(String owner_id,String post_id)
            {
                return await API.RunAsync("wall.delete", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},
                    {"post_id",post_id},
                });
            }
            public async static Task<String> deleteComment(String owner_id,String comment_id)
            {
                return await API.RunAsync("wall.deleteComment", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},
                    {"comment_id",comment_id},
                });
            }
            public async static Task<String> pin(String owner_id,String post_id)
            {
                return await API.RunAsync("wall.pin", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},
                    {"post_id",post_id},
                });
            }
            public async static Task<String> post(String owner_id,String friends_only,String message,String attachments,String services,String lat,String @long,String from_group,String signed)
            {
                return await API.RunAsync("wall.post", new Dictionary<string, string>()
                {
                    {"owner_id",owner_id},
                    {"friends_only",friends_only},
                    {"message",message},
                    {"attachments",attachments},
                    {"services",services},
                    {"lat",lat},
                    {"long",@long},
                    {"from_group",from_group},
                    {"signed",signed},
                });
            }
            /// <summary>
            /// _object avoids the object keyword while the key sent is "object"; the trailing
            /// commas in these initializers are allowed by C# and add no entries.
            /// </summary>
            public async static Task<String> repost(String _object, String message, string group_id)
            {
                return await API.RunAsync("wall.repost", new Dictionary<string, string>()
                {
                    {"object", _object}, { "message", message }, {"group_id", group_id},
                });
            }
        }
    }
}
