/*
 * Groups nine photo calls into the partial photos class. Every method builds a dictionary whose
 * keys equal its parameter names, in parameter order, and awaits RunAsync with a dotted method
 * name. No method checks, converts or drops its arguments, so null or empty strings are passed on
 * as given.
 */
namespace GALDELIX.Common.Core {
	public static partial class API {
		public static partial class photos {
			/// <summary>
			/// The access_key value is passed alongside the owner and photo identifiers, with no
			/// check that it belongs to them.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> copy (string owner_id, string photo_id, string access_key) {
				return await RunAsync ("photos.copy", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "photo_id", photo_id }, { "access_key", access_key }, });
			}
			public static async System.Threading.Tasks.Task<string> makeCover (string album_id, string photo_id) {
				return await RunAsync ("photos.makeCover", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, { "photo_id", photo_id }, });
			}
			/// <summary>
			/// Only the destination album is named; the photo's current album is not sent.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> move (string owner_id, string target_album_id, string photo_id) {
				return await RunAsync ("photos.move", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "target_album_id", target_album_id }, { "photo_id", photo_id }, });
			}
			public static async System.Threading.Tasks.Task<string> report (string owner_id, string photo_id, string reason) {
				return await RunAsync ("photos.report", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "photo_id", photo_id }, { "reason", reason }, });
			}
			/// <summary>
			/// This has the same shape as report but is keyed by comment_id instead of photo_id, so
			/// calling the wrong one sends the identifier under a valid but wrong key.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> reportComment (string owner_id, string comment_id, string reason) {
				return await RunAsync ("photos.reportComment", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "comment_id", comment_id }, { "reason", reason }, });
			}
			/// <summary>
			/// The photos_list, server and hash values are forwarded as plain strings, in whatever
			/// format the caller supplies.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> save (string album_id, string server, string photos_list, string hash, string photo_sizes) {
				return await RunAsync ("photos.save", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, { "server", server }, { "photos_list", photos_list }, { "hash", hash }, { "photo_sizes", photo_sizes }, });
			}
			public static async System.Threading.Tasks.Task<string> saveMessagesPhoto (string server, string photo, string hash, string photo_sizes) {
				return await RunAsync ("photos.saveMessagesPhoto", new System.Collections.Generic.Dictionary<string, string> { { "server", server }, { "photo", photo }, { "hash", hash }, { "photo_sizes", photo_sizes }, });
			}
			public static async System.Threading.Tasks.Task<string> saveOwnerPhoto (string server, string photo, string hash, string photo_sizes) {
				return await RunAsync ("photos.saveOwnerPhoto", new System.Collections.Generic.Dictionary<string, string> { { "server", server }, { "photo", photo }, { "hash", hash }, { "photo_sizes", photo_sizes }, });
			}
			/// <summary>
			/// This is the only save variant that takes user_id and group_id, and its dictionary
			/// holds both keys even when one value is empty or null.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> saveWallPhoto (string server, string photo, string hash, string user_id, string photo_sizes, string group_id) {
				return await RunAsync ("photos.saveWallPhoto", new System.Collections.Generic.Dictionary<string, string> { { "server", server }, { "photo", photo }, { "hash", hash }, { "user_id", user_id }, { "photo_sizes", photo_sizes }, { "group_id", group_id }, });
			}
		}
	}
}
