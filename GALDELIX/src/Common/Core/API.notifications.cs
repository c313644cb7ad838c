/*
 * Each method names a remote call, packs its arguments into a string dictionary and returns
 * whatever string the shared RunAsync yields.
 */
namespace GALDELIX.Common.Core {
	public static partial class API {
		public static class notifications {
			public static async System.Threading.Tasks.Task<string> get (string start_time, string start_from, string count, string photo_sizes, string filters) {
				return await RunAsync ("notifications.get", new System.Collections.Generic.Dictionary<string, string> { { "start_time", start_time }, { "start_from", start_from }, { "count", count }, { "photo_sizes", photo_sizes }, { "filters", filters }, });
			}
			public static async System.Threading.Tasks.Task<string> markAsViewed () {
				// The dictionary is empty, so only the method name sets this request apart.
				return await RunAsync ("notifications.markAsViewed", new System.Collections.Generic.Dictionary<string, string> { });
			}
		}
	}
}
