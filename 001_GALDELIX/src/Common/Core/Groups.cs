namespace GALDELIX.Common.Core
{
    using System.Collections.Generic;

    public static partial class API
    {
        public static partial class groups
        {
            /// <summary>
            /// The six arguments map one to one onto keys of the same name; nothing is defaulted,
            /// so each caller chooses filter, paging and extended itself.
            /// </summary>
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
            /// Returns the raw response text for group_id with the requested fields; no parsing
            /// happens here.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> getById(string group_id, string fields)
            {
                return await API.RunAsync("groups.getById", new Dictionary<string, string>
                {
                    {"group_id", group_id},
                    {"fields", fields}});
            }

            /// <summary>
            /// Paging works through count and offset; reading all members takes repeated calls with
            /// a growing offset, driven by the caller.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> getMembers(string group_id
                , string count, string offset, string filter, string fields)
            {
                return await API.RunAsync("groups.getMembers", new Dictionary<string, string>
                {
                    {"group_id", group_id},
                    {"count", count},
                    {"offset", offset},
                    {"filter", filter},
                    {"fields", fields}});
            }

            /// <summary>
            /// group_id and user_id are both sent under their own keys with no check here that
            /// either is present.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> invite(string group_id, string user_id)
            {
                return await API.RunAsync("groups.invite", new Dictionary<string, string>
                {
                    {"group_id", group_id},
                    {"user_id", user_id}});
            }

            /// <summary>
            /// not_sure is forwarded as given, so its format is whatever the service accepts for
            /// groups.join.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> join(string group_id, string not_sure)
            {
                return await API.RunAsync("groups.join", new Dictionary<string, string>
                {
                    {"group_id", group_id},
                    {"not_sure", not_sure}});
            }

            public static async System.Threading.Tasks.Task<string> leave(string group_id)
            {
                return await API.RunAsync("groups.leave", new Dictionary<string, string>
                {
                    {"group_id", group_id}});
            }

            /// <summary>
            /// Search terms in q go into the dictionary unescaped; any encoding of the query is
            /// left to API.RunAsync.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> search(string q, string type
                , string country_id, string city_id, string count, string offset)
            {
                // Paging here also uses count and offset passed as strings, the same way as in get
                // and getMembers.
                return await API.RunAsync("groups.search", new Dictionary<string, string>
                {
                    {"q", q},
                    {"type", type},
                    {"country_id", country_id},
                    {"city_id", city_id},
                    {"count", count},
                    {"offset", offset}});
            }
        }
    }
}
