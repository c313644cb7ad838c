/*
 * Exposes user-related remote calls as static async methods. Each method pairs a dotted method
 * name with a fresh string dictionary of its arguments and awaits API.RunAsync for the raw string
 * reply. No state is kept between calls, so they can be made in any order. Paging, field selection
 * and search filters are passed through untouched as strings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALDELIX.Common.Core;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        /// <summary>
        /// Declared without partial, unlike store and video, so every member of users has to live
        /// in this one declaration.
        /// </summary>
        public static class users
        {
            /// <summary>
            /// name_case defaults to null, so callers may omit it, but the key is still added with
            /// a null value instead of being left out.
            /// </summary>
            public static async Task<string> get(string user_ids, string fields, string name_case = null)
            {
                return await API.RunAsync("users.get",
                    new Dictionary<string, string>() {
                        { "user_ids", user_ids },
                        { "fields", fields },
                        { "name_case", name_case }
                                    });
            }
            /// <summary>
            /// count and offset arrive as strings and are neither parsed nor range-checked here, so
            /// a value like "abc" reaches RunAsync unchanged.
            /// </summary>
            public static async Task<string> getFollowers(string user_id, string count, string offset, string fields)
            {
                return await API.RunAsync("users.getFollowers",
                    new Dictionary<string, string>() {
                        { "user_id", user_id },
                        { "count", count },
                        { "offset", offset },
                        { "fields", fields }
                                    });
            }
            /// <summary>
            /// extended is a plain string flag, so the caller chooses its exact text; no bool is
            /// converted on the way.
            /// </summary>
            public static async Task<string> getSubscriptions(string user_id, string extended, string fields)
            {
                return await API.RunAsync("users.getSubscriptions",
                    new Dictionary<string, string>() {
                        { "user_id", user_id },
                        { "extended", extended },
                        { "fields", fields }
                                    });
            }
            public static async Task<string> report(string user_id, string type)
            {
                return await API.RunAsync("users.report",
                    new Dictionary<string, string>() {
                        { "user_id", user_id },
                        { "type", type }
                                    });
            }
            /// <summary>
            /// Twelve filters map one-to-one onto twelve dictionary keys. The collection
            /// initializer calls Add for each entry, so the keys must stay distinct, or an
            /// ArgumentException is thrown before RunAsync is reached.
            /// </summary>
            public static async Task<string> search(string q, string count, string offset, string fields, string country, string city, string sex, string age_from, string age_to, string status, string has_photo, string online)
            {
                return await API.RunAsync("users.search",
                    new Dictionary<string, string>() {
                        { "q", q },
                        { "count", count },
                        { "offset", offset },
                        { "fields", fields },
                        { "country", country },
                        { "city", city },
                        { "sex", sex },
                        { "age_from", age_from },
                        { "age_to", age_to },
                        { "status", status },
                        { "has_photo", has_photo },
                        { "online", online }
                                    });
            }
        }
    }
}
