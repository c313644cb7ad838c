namespace GALDELIX.Common.Core {
	public static partial class API {
		public static partial class photos {
			/// <summary>
			/// The access_key is sent next to owner_id and photo_id for the photo being copied.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> copy (string owner_id, string photo_id, string access_key) {
				return await RunAsync ("photos.copy", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "photo_id", photo_id }, { "access_key", access_key }, });
			}
			public static async System.Threading.Tasks.Task<string> createAlbum (string title, string description, string comment_privacy, string privacy) {
				return await RunAsync ("photos.createAlbum", new System.Collections.Generic.Dictionary<string, string> { { "title", title }, { "description", description }, { "comment_privacy", comment_privacy }, { "privacy", privacy }, });
			}
			/// <summary>
			/// Same three parameters as copy; the owner, photo and key identify one photo.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> delete (string owner_id, string photo_id, string access_key) {
				return await RunAsync ("photos.delete", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "photo_id", photo_id }, { "access_key", access_key }, });
			}
			public static async System.Threading.Tasks.Task<string> deleteAlbum (string album_id) {
				return await RunAsync ("photos.deleteAlbum", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, });
			}
			public static async System.Threading.Tasks.Task<string> deleteComment (string owner_id, string comment_id, string access_key) {
				return await RunAsync ("photos.deleteComment", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "comment_id", comment_id }, { "access_key", access_key }, });
			}
			public static async System.Threading.Tasks.Task<string> edit (string photo_id, string caption) {
				return await RunAsync ("photos.edit", new System.Collections.Generic.Dictionary<string, string> { { "photo_id", photo_id }, { "caption", caption }, });
			}
			public static async System.Threading.Tasks.Task<string> editAlbum (string album_id, string title, string description, string comment_privacy, string privacy) {
				return await RunAsync ("photos.editAlbum", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, { "title", title }, { "description", description }, { "comment_privacy", comment_privacy }, { "privacy", privacy }, });
			}
			/// <summary>
			/// count and offset page through the results; rev and extended are forwarded as given
			/// and are not checked here.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> get (string owner_id, string album_id, string count, string offset, string photo_sizes, string rev, string extended) {
				return await RunAsync ("photos.get", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "album_id", album_id }, { "count", count }, { "offset", offset }, { "photo_sizes", photo_sizes }, { "rev", rev }, { "extended", extended }, });
			}
			public static async System.Threading.Tasks.Task<string> getAlbums (string owner_id, string count, string offset, string photo_sizes, string need_covers, string need_system, string album_ids) {
				return await RunAsync ("photos.getAlbums", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "count", count }, { "offset", offset }, { "photo_sizes", photo_sizes }, { "need_covers", need_covers }, { "need_system", need_system }, { "album_ids", album_ids }, });
			}
			public static async System.Threading.Tasks.Task<string> getAll (string owner_id, string count, string offset, string photo_sizes, string extended) {
				return await RunAsync ("photos.getAll", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "count", count }, { "offset", offset }, { "photo_sizes", photo_sizes }, { "extended", extended }, });
			}
			/// <summary>
			/// photos is a single string that may list several photos; this wrapper passes it
			/// unchanged, so the caller builds the list.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> getById (string photos, string photo_sizes) {
				return await RunAsync ("photos.getById", new System.Collections.Generic.Dictionary<string, string> { { "photos", photos }, { "photo_sizes", photo_sizes }, });
			}
			/// <summary>
			/// Upload servers come in several kinds: chat, messages, owner photo, album and wall.
			/// Each reply feeds the matching save call below, which repeats the server and hash
			/// values taken from the upload step.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> getChatUploadServer (string chat_id) {
				return await RunAsync ("photos.getChatUploadServer", new System.Collections.Generic.Dictionary<string, string> { { "chat_id", chat_id }, });
			}
			/// <summary>
			/// No parameters, so an empty dictionary is sent.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> getMessagesUploadServer () {
				return await RunAsync ("photos.getMessagesUploadServer", new System.Collections.Generic.Dictionary<string, string> { });
			}
			/// <summary>
			/// Its reply pairs with saveOwnerPhoto; the owner is not sent as a parameter.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> getOwnerPhotoUploadServer () {
				return await RunAsync ("photos.getOwnerPhotoUploadServer", new System.Collections.Generic.Dictionary<string, string> { });
			}
			/// <summary>
			/// Its reply pairs with save, which must get the same album_id.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> getUploadServer (string album_id) {
				return await RunAsync ("photos.getUploadServer", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, });
			}
			public static async System.Threading.Tasks.Task<string> getUserPhotos (string user_id, string count, string offset, string sort, string photo_sizes) {
				return await RunAsync ("photos.getUserPhotos", new System.Collections.Generic.Dictionary<string, string> { { "user_id", user_id }, { "count", count }, { "offset", offset }, { "sort", sort }, { "photo_sizes", photo_sizes }, });
			}
			/// <summary>
			/// Its reply pairs with saveWallPhoto; group_id should match the one passed there.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> getWallUploadServer (string group_id) {
				return await RunAsync ("photos.getWallUploadServer", new System.Collections.Generic.Dictionary<string, string> { { "group_id", group_id }, });
			}
			public static async System.Threading.Tasks.Task<string> makeCover (string album_id, string photo_id) {
				return await RunAsync ("photos.makeCover", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, { "photo_id", photo_id }, });
			}
			/// <summary>
			/// target_album_id is the album the photo moves into; the source album is not sent.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> move (string owner_id, string target_album_id, string photo_id) {
				return await RunAsync ("photos.move", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "target_album_id", target_album_id }, { "photo_id", photo_id }, });
			}
			/// <summary>
			/// reason is forwarded as a raw string; its allowed values are set by the server.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> report (string owner_id, string photo_id, string reason) {
				return await RunAsync ("photos.report", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "photo_id", photo_id }, { "reason", reason }, });
			}
			public static async System.Threading.Tasks.Task<string> reportComment (string owner_id, string comment_id, string reason) {
				return await RunAsync ("photos.reportComment", new System.Collections.Generic.Dictionary<string, string> { { "owner_id", owner_id }, { "comment_id", comment_id }, { "reason", reason }, });
			}
			/// <summary>
			/// server, photos_list and hash come from the upload reply, not from the user. Sending
			/// values from another upload, or reusing old ones, is left for the server to reject.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> save (string album_id, string server, string photos_list, string hash, string photo_sizes) {
				return await RunAsync ("photos.save", new System.Collections.Generic.Dictionary<string, string> { { "album_id", album_id }, { "server", server }, { "photos_list", photos_list }, { "hash", hash }, { "photo_sizes", photo_sizes }, });
			}
			/// <summary>
			/// Second step after getMessagesUploadServer; photo, server and hash are the upload's
			/// results.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> saveMessagesPhoto (string server, string photo, string hash, string photo_sizes) {
				return await RunAsync ("photos.saveMessagesPhoto", new System.Collections.Generic.Dictionary<string, string> { { "server", server }, { "photo", photo }, { "hash", hash }, { "photo_sizes", photo_sizes }, });
			}
			/// <summary>
			/// Second step after getOwnerPhotoUploadServer; photo, server and hash are the upload's
			/// results.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> saveOwnerPhoto (string server, string photo, string hash, string photo_sizes) {
				return await RunAsync ("photos.saveOwnerPhoto", new System.Collections.Generic.Dictionary<string, string> { { "server", server }, { "photo", photo }, { "hash", hash }, { "photo_sizes", photo_sizes }, });
			}
			/// <summary>
			/// Second step after getWallUploadServer. Both user_id and group_id are always sent,
			/// even when one is null or empty, and the server decides which one applies.
			/// </summary>
			public static async System.Threading.Tasks.Task<string> saveWallPhoto (string server, string photo, string hash, string user_id, string photo_sizes, string group_id) {
				return await RunAsync ("photos.saveWallPhoto", new System.Collections.Generic.Dictionary<string, string> { { "server", server }, { "photo", photo }, { "hash", hash }, { "user_id", user_id }, { "photo_sizes", photo_sizes }, { "group_id", group_id }, });
			}
		}
	}
}
