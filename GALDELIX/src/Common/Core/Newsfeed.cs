/*
 * Adds three newsfeed calls to the nested partial class. Each one forwards its string arguments
 * unchanged to RunAsync, under keys that match the parameter names, and awaits the string result.
 * Any exception from RunAsync reaches the caller.
 */
namespace GALDELIX.Common.Core {
	public static partial class API {
		public static partial class newsfeed {
			public static async System.Threading.Tasks.Task<string> getRecommended (string max_photos, string count, string start_from, string photo_sizes) {
				return await RunAsync ("newsfeed.getRecommended", new System.Collections.Generic.Dictionary<string, string> { { "max_photos", max_photos }, { "count", count }, { "start_from", start_from }, { "photo_sizes", photo_sizes }, });
			}
			public static async System.Threading.Tasks.Task<string> ignoreItem (string type, string owner_id, string item_id) {
				return await RunAsync ("newsfeed.ignoreItem", new System.Collections.Generic.Dictionary<string, string> { { "type", type }, { "owner_id", owner_id }, { "item_id", item_id }, });
			}
			/// <summary>
			/// Numeric and flag arguments such as count and extended arrive as text, so the caller
			/// must format them; nothing here checks them.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> search (string q, string extended, string count, string start_time, string start_from, string photo_sizes) {
				return await RunAsync ("newsfeed.search", new System.Collections.Generic.Dictionary<string, string> { { "q", q }, { "extended", extended }, { "count", count }, { "start_time", start_time }, { "start_from", start_from }, { "photo_sizes", photo_sizes }, });
			}
		}
	}
}
