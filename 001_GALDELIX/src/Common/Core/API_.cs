namespace GALDELIX.Common.Core
{
    using System.Threading.Tasks;
    using System.Collections.Generic;
    
    public static partial class API
    {
        public static partial class photos
        {
            /// <summary>
            /// Each method builds a fresh dictionary keyed by the API's parameter names and returns
            /// RunAsync's raw response text unparsed, so callers handle JSON and errors themselves.
            /// </summary>
            public static async Task<string> getWallUploadServer(string group_id)
            => await RunAsync("photos.getWallUploadServer", new Dictionary<string, string>(){{ "group_id", group_id }});
            public static async Task<string> makeCover(string album_id, string photo_id)
            => await RunAsync("photos.makeCover", new Dictionary<string, string>(){{ "album_id", album_id }, { "photo_id", photo_id }});
            public static async Task<string> move(string owner_id, string target_album_id, string photo_id)
            => await RunAsync("photos.move", new Dictionary<string, string>(){{ "owner_id", owner_id }, { "target_album_id", target_album_id }, { "photo_id", photo_id }});
            /// <summary>
            /// reason is forwarded as a string without range checks; any validation of its value
            /// happens only on the server side.
            /// </summary>
            public static async Task<string> report(string owner_id, string photo_id, string reason)
            => await RunAsync("photos.report", new Dictionary<string, string>(){{ "owner_id", owner_id }, { "photo_id", photo_id }, { "reason", reason }});
            public static async Task<string> reportComment(string owner_id, string comment_id, string reason)
            => await RunAsync("photos.reportComment", new Dictionary<string, string>(){{ "owner_id", owner_id }, { "comment_id", comment_id }, { "reason", reason }});
            /// <summary>
            /// photos_list, server and hash are passed through as given, so all three must come
            /// from the same upload response or the method call has nothing matching to save.
            /// </summary>
            public static async Task<string> save(string album_id, string server, string photos_list, string hash, string photo_sizes)
            => await RunAsync("photos.save", new Dictionary<string, string>(){{ "album_id", album_id }, { "server", server }, { "photos_list", photos_list }, { "hash", hash }, { "photo_sizes", photo_sizes }});
            public static async Task<string> saveMessagesPhoto(string server, string photo, string hash, string photo_sizes)
            => await RunAsync("photos.saveMessagesPhoto", new Dictionary<string, string>(){{ "server", server }, { "photo", photo }, { "hash", hash }, { "photo_sizes", photo_sizes }});
            public static async Task<string> saveOwnerPhoto(string server, string photo, string hash, string photo_sizes)
            => await RunAsync("photos.saveOwnerPhoto", new Dictionary<string, string>(){{ "server", server }, { "photo", photo }, { "hash", hash }, { "photo_sizes", photo_sizes }});
            /// <summary>
            /// Both user_id and group_id are always added to the dictionary, even when a caller has
            /// only one of them; a null value is still placed under its key and handed to RunAsync.
            /// </summary>
            public static async Task<string> saveWallPhoto(string server, string photo, string hash, string user_id, string photo_sizes, string group_id)
            => await RunAsync("photos.saveWallPhoto", new Dictionary<string, string>(){{ "server", server }, { "photo", photo }, { "hash", hash }, { "user_id", user_id }, { "photo_sizes", photo_sizes }, { "group_id", group_id }});
    
        }
    
        public static class polls
        {
            /// <summary>
            /// answer_id is a single string, so voting for several answers needs whatever encoding
            /// the API accepts inside that one value.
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
            /// guid travels with the purchase request alongside confirm and no_inapp; all of these
            /// are sent as plain strings, so the caller formats any flag or identifier exactly as
            /// the API expects.
            /// </summary>
            public static async Task<string> buyProduct(string type, string product_id, string no_inapp, string guid, string confirm)
            => await RunAsync("store.buyProduct", new Dictionary<string, string>(){{ "type", type }, { "product_id", product_id }, { "no_inapp", no_inapp }, { "guid", guid }, { "confirm", confirm }});
            public static async Task<string> deactivateProduct(string type, string product_id)
            => await RunAsync("store.deactivateProduct", new Dictionary<string, string>(){{ "type", type }, { "product_id", product_id }});
            public static async Task<string> getStockItems(string type, string product_ids, string no_inapp)
            => await RunAsync("store.getStockItems", new Dictionary<string, string>(){{ "type", type }, { "product_ids", product_ids }, { "no_inapp", no_inapp }});
        }
    
    }
}
