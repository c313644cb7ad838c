/*
 * Groups remote method wrappers under nested static classes of the partial API class. Each wrapper
 * puts its arguments into a dictionary keyed by parameter name, pairs it with a dotted method name
 * such as "polls.addVote", awaits RunAsync with both and returns the string it yields.
 */
namespace GALDELIX.Common.Core
{
    using System.Threading.Tasks;
    using System.Collections.Generic;
    
    public static partial class API
    {
        public static class polls
        {
            /// <summary>
            /// The three identifiers are forwarded as strings unchanged, with no parsing or checks
            /// here.
            /// </summary>
            public static async Task<string> addVote(string owner_id, string poll_id, string answer_id)
            => await RunAsync("polls.addVote", new Dictionary<string, string>(){{ "owner_id", owner_id }, { "poll_id", poll_id }, { "answer_id", answer_id }});
        }
    
        public static class status
        {
            public static async Task<string> set(string text)
            => await RunAsync("status.set", new Dictionary<string, string>(){{ "text", text }});
        }
    
        public static partial class store
        {
            public static async Task<string> activateProduct(string type, string product_id)
            => await RunAsync("store.activateProduct", new Dictionary<string, string>(){{ "type", type }, { "product_id", product_id }});
            /// <summary>
            /// Forwards all five arguments as they are, under keys matching their parameter names.
            /// </summary>
            public static async Task<string> buyProduct(string type, string product_id, string no_inapp, string guid, string confirm)
            => await RunAsync("store.buyProduct", new Dictionary<string, string>(){{ "type", type }, { "product_id", product_id }, { "no_inapp", no_inapp }, { "guid", guid }, { "confirm", confirm }});
            /// <summary>
            /// Takes the same arguments as activateProduct and differs only in the method name
            /// passed to RunAsync.
            /// </summary>
            public static async Task<string> deactivateProduct(string type, string product_id)
            => await RunAsync("store.deactivateProduct", new Dictionary<string, string>(){{ "type", type }, { "product_id", product_id }});
        }
    
    }
}
