using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.Web.Http;
using Windows.Web.Http.Filters;
using Windows.Web.Http.Headers;

namespace GALDELIX.Common.Core
{
    #region Executing Method

    public static partial class API
    {
        public static partial class execute
        {
            /// <summary>
            /// Some simple methods to execute none simple GALDELIX API code
            /// </summary>
            /// <param name="code">Code that will be executed on GALDELIX server.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> executeCode(string code)
            {
                // The method name string is passed unchanged as the API method; every wrapper in
                // this file relies on API.RunAsync to add transport details, so only the
                // per-method parameters are listed here.
                string result = await API.RunAsync("execute", new Dictionary<string, string>
                {
                    {"code", code }
                });
                // The reply is returned as raw JSON without parsing or error checks, so callers
                // must detect API error objects themselves.
                return result;
            }

            /// <summary>
            /// user_id is sent as given; no format or emptiness check happens here, so an empty
            /// string reaches the server unchanged.
            /// </summary>
            public static async Task<string> isDebugUser(string user_id)
            {
                string result = await API.RunAsync("execute.isDebugUser", new Dictionary<string, string>
                {
                    {"user_id", user_id }
                });
                return result;
            }

            /// <summary>
            /// All four values travel as separate string parameters in one request; their order in
            /// the dictionary does not matter because they are sent by key.
            /// </summary>
            public static async Task<string> trackVisitor(string system, string app, string localization, string input_mode)
            {
                string result = await API.RunAsync("execute.trackVisitor", new Dictionary<string, string>
                {
                    {"system", system }, {"app", app }, {"localization", localization }, {"input_mode", input_mode }
                });
                return result;
            }
        }

        #endregion Executing Method

        /// <summary>
        /// Every bookmark wrapper below takes numbers as strings, so callers format count and
        /// offset themselves, for example "20" and "40" to read the third page of twenty.
        /// </summary>
        public static class fave
        {
            /// <summary>
            /// Adds the specified community to user's bookmarks.
            /// </summary>
            /// <param name="group_id">Community ID.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> addGroup(string group_id)
            {
                string result = await API.RunAsync("fave.addGroup", new Dictionary<string, string>
                {
                    {"group_id", group_id }
                });
                return result;
            }

            /// <summary>
            /// Adds a user to user's bookmarks.
            /// </summary>
            /// <param name="user_id">User ID.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> addUser(string user_id)
            {
                string result = await API.RunAsync("fave.addUser", new Dictionary<string, string>
                {
                    {"user_id", user_id }
                });
                return result;
            }

            /// <summary>
            /// Returns a list of user's link bookmarks.
            /// </summary>
            /// <param name="count">Number of bookmarks to return.</param>
            /// <param name="offset">Offset needed to return a specific subset of bookmarks.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> getLinks(string count, string offset)
            {
                // count and offset page through the list: offset "0" with count "50" gives items 1
                // to 50, offset "50" the next 50.
                string result = await API.RunAsync("fave.getLinks", new Dictionary<string, string>
                {
                    {"count", count }, {"offset", offset }
                });
                return result;
            }

            /// <summary>
            /// Returns a list of user's photo bookmarks.
            /// </summary>
            /// <param name="count">Number of bookmarks to return.</param>
            /// <param name="offset">Offset needed to return a specific subset of bookmarks.</param>
            /// <param name="photo_sizes">Return photo URLs in photo_* properties</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> getPhotos(string count, string offset, string photo_sizes)
            {
                // photo_sizes is forwarded as text, so the flag value must already be in the form
                // the server expects, such as "1".
                string result = await API.RunAsync("fave.getPhotos", new Dictionary<string, string>
                {
                    {"count", count }, {"offset", offset }, {"photo_sizes", photo_sizes }
                });
                return result;
            }

            /// <summary>
            /// Returns a list of user's post bookmarks.
            /// </summary>
            /// <param name="count">Number of bookmarks to return.</param>
            /// <param name="offset">Offset needed to return a specific subset of bookmarks.</param>
            /// <param name="extended">1 — to return Wall wall, Wall profiles and Video video fields.</param>
            /// <param name="photo_sizes">Return photo URLs in photo_* properties</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> getPosts(string count, string offset, string extended, string photo_sizes)
            {
                // extended and photo_sizes are independent flags; each is sent even when the
                // caller passes a value meaning "off".
                string result = await API.RunAsync("fave.getPosts", new Dictionary<string, string>
                {
                    {"count", count }, {"offset", offset }, {"extended", extended }, {"photo_sizes", photo_sizes }
                });
                return result;
            }

            /// <summary>
            /// Returns a list of user's user bookmarks.
            /// </summary>
            /// <param name="count">Number of bookmarks to return.</param>
            /// <param name="offset">Offset needed to return a specific subset of bookmarks.</param>
            /// <param name="fields">Additional profile fields, see profile fields. Profile fields to return. By default: 'first_name, last_name, sex, bdate, city, country, photo_50, photo_100, photo_200_orig, photo_200, photo_400_orig, photo_max, photo_max_orig, online, online_mobile, lists, domain, has_mobile, contacts, connections,'</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> getUsers(string count, string offset, string fields)
            {
                // fields is a single comma-separated string; the dictionary holds one value per
                // key, so multiple fields cannot be passed as separate entries.
                string result = await API.RunAsync("fave.getUsers", new Dictionary<string, string>
                {
                    {"count", count }, {"offset", offset }, {"fields", fields }
                });
                return result;
            }

            /// <summary>
            /// Returns a list of user's video bookmarks.
            /// </summary>
            /// <param name="count">Number of bookmarks to return.</param>
            /// <param name="offset">Offset needed to return a specific subset of bookmarks.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> getVideos(string count, string offset)
            {
                string result = await API.RunAsync("fave.getVideos", new Dictionary<string, string>
                {
                    {"count", count }, {"offset", offset }
                });
                return result;
            }

            /// <summary>
            /// Removes the specified community from the user's bookmarks.
            /// </summary>
            /// <param name="group_id">Community ID.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> removeGroup(string group_id)
            {
                // Removal mirrors addGroup and uses the same group_id key, so an ID accepted by
                // addGroup can be passed here unchanged.
                string result = await API.RunAsync("fave.removeGroup", new Dictionary<string, string>
                {
                    {"group_id", group_id }
                });
                return result;
            }

            /// <summary>
            /// Removes link from the user's bookmarks.
            /// </summary>
            /// <param name="link_id">
            /// Link ID. Note that this ID is a string starting with a number; this is different from the format in other methods.
            ///
            /// Example: -94849_5143997</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> removeLink(string link_id)
            {
                // link_id is kept as a string because its form, as in the documented example,
                // contains a sign and an underscore and would not fit a numeric type.
                string result = await API.RunAsync("fave.removeLink", new Dictionary<string, string>
                {
                    {"link_id", link_id }
                });
                return result;
            }

            /// <summary>
            /// Removes the specified user from the user's bookmarks.
            /// </summary>
            /// <param name="user_id">User ID.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> removeUser(string user_id)
            {
                string result = await API.RunAsync("fave.removeUser", new Dictionary<string, string>
                {
                    {"user_id", user_id }
                });
                return result;
            }
        }

        public static partial class friends
        {
            /// <summary>
            /// Adds the requesting user to the current user's friend list, or approves a received friend request.
            /// </summary>
            /// <param name="user_id">ID of the user whose friend request is to be approved or to whom a friend request should be sent.</param>
            /// <returns>JSON string that describes result of executing given GALDELIX API code</returns>
            public static async Task<string> add (string user_id)
            {
                // The same call both sends a new request and approves a received one; which
                // happens depends on the server-side state between the two users, not on any
                // argument here.
                string result = await API.RunAsync("friends.add", new Dictionary<string, string>
                {
                    {"user_id", user_id }
                });
                return result;
            }
        }
    }
}
