/*
 * Forwards group lookups to API.RunAsync by naming the remote method and passing a dictionary that
 * maps each parameter name to its string argument, then returns the awaited string.
 */
namespace GALDELIX.Common.Core
{
    using System.Collections.Generic;

    public static partial class API
    {
        public static partial class groups
        {
            public static async System.Threading.Tasks.Task<string> get(string user_id
                , string filter, string count, string offset, string fields, string extended)
            {
                return await API.RunAsync("groups.get", new Dictionary<string, string>
                {
                    {"user_id", user_id},
                    {"filter", filter},
                    {"count", count},
                    {"offset", offset},
                    {"fields", fields},
                    {"extended", extended}});
            }

            /// <summary>
            /// fields defaults to null, yet its key is still added with that null value, so
            /// RunAsync always receives both keys.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> getById(string group_id, string fields = null)
            {
                return await API.RunAsync("groups.getById", new Dictionary<string, string>
                {
                    {"group_id", group_id},
                    {"fields", fields}});
            }
        }
    }
}
