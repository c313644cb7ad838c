/*
 * Wraps remote methods named with a "friends." prefix as static async calls: each one packs its
 * string arguments into a dictionary keyed by the parameter names, hands the method name and
 * dictionary to API.RunAsync, and returns the awaited string as it comes back. No state is kept
 * between calls, and the methods need no particular order.
 */
namespace GALDELIX.Common.Core
{
    using System.Collections.Generic;

    public static partial class API
    {
        public static partial class friends
        {
            public static async System.Threading.Tasks.Task<string> addList(string name)
            {
                return await API.RunAsync("friends.addList", new Dictionary<string, string>
                {
                    {"name", name}});
            }

            public static async System.Threading.Tasks.Task<string> delete(string user_id)
            {
                return await API.RunAsync("friends.delete", new Dictionary<string, string>
                {
                    {"user_id", user_id}});
            }

            /// <summary>
            /// Sends an empty dictionary, so the call carries only the method name and no
            /// parameters.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> deleteAllRequests()
            {
                return await API.RunAsync("friends.deleteAllRequests", new Dictionary<string, string>
                {
                    });
            }

            public static async System.Threading.Tasks.Task<string> deleteList(string list_id)
            {
                return await API.RunAsync("friends.deleteList", new Dictionary<string, string>
                {
                    {"list_id", list_id}});
            }

            public static async System.Threading.Tasks.Task<string> editList(string list_id
                , string name, string add_user_ids, string delete_user_ids)
            {
                // All four keys are always added, even when an argument is null, because
                // Dictionary accepts null values; what a null means is left to RunAsync.
                return await API.RunAsync("friends.editList", new Dictionary<string, string>
                {
                    {"list_id", list_id},
                    {"name", name},
                    {"add_user_ids", add_user_ids},
                    {"delete_user_ids", delete_user_ids}});
            }

            /// <summary>
            /// list_id defaults to null, so callers may omit it; count and offset arrive as strings
            /// rather than numbers and are not checked or converted here.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> get(string user_id
                , string order, string count, string offset, string fields, string list_id = null)
            {
                return await API.RunAsync("friends.get", new Dictionary<string, string>
                {
                    {"user_id", user_id},
                    {"order", order},
                    {"count", count},
                    {"offset", offset},
                    {"fields", fields},
                    {"list_id", list_id}});
            }
        }
    }
}
