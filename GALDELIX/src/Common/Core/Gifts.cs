/*
 * Exposes two gift calls, delete and send, each forwarding a method name and a dictionary of its
 * string arguments to API.RunAsync and returning the awaited string.
 */
namespace GALDELIX.Common.Core
{
    using System.Collections.Generic;

    public static partial class API
    {
        public static class gifts
        {
            public static async System.Threading.Tasks.Task<string> delete(string id, string gift_hash)
            {
                return await API.RunAsync("gifts.delete", new Dictionary<string, string>
                {
                    {"id", id},
                    {"gift_hash", gift_hash}});
            }

            /// <summary>
            /// Each of the eight arguments, flags such as no_inapp and confirm included, is a
            /// string stored under its own key; none is validated or converted before the call.
            /// </summary>
            public static async System.Threading.Tasks.Task<string> send(string user_ids
                , string gift_id, string guid, string message, string privacy, string section, string no_inapp, string confirm)
            {
                return await API.RunAsync("gifts.send", new Dictionary<string, string>
                {
                    {"user_ids", user_ids},
                    {"gift_id", gift_id},
                    {"guid", guid},
                    {"message", message},
                    {"privacy", privacy},
                    {"section", section},
                    {"no_inapp", no_inapp},
                    {"confirm", confirm}});
            }
        }
    }
}
