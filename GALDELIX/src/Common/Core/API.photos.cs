/*
 * Exposes each remote photo operation as a static method that packs its string arguments into a
 * name-to-value dictionary and passes it, with a dotted method name such as "photos.get", to
 * RunAsync, then returns the awaited string result. No method here validates, converts or parses
 * anything. Callers format ids, counts and flags as text themselves and interpret the reply. The
 * methods share no state and need no particular call order.
 */
namespace GALDELIX.Common.Core
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using GALDELIX;
    using GALDELIX.Common;
    using Windows.Storage.Streams;
    using Windows.System.UserProfile;
    using System.Net.Http;

	public static partial class API
	{
		public static partial class photos
		{
			/// <summary>
			/// Dictionary keys are the exact parameter names sent with the method name; a
			/// collection initializer throws ArgumentException on a repeated key, so each key must
			/// appear only once when parameters are added.
			/// </summary>
			public static async Task<string> createAlbum(string title, string description, string comment_privacy, string privacy)
			{
				return await RunAsync("photos.createAlbum", new Dictionary<string, string> { { "title", title }, { "description", description }, { "comment_privacy", comment_privacy }, { "privacy", privacy } });
			}
			/// <summary>
			/// All three keys are added even when a value is null, because Dictionary allows null
			/// values; what RunAsync does with a null access_key is up to RunAsync.
			/// </summary>
			public static async Task<string> delete(string owner_id, string photo_id, string access_key)
			{
				return await RunAsync("photos.delete", new Dictionary<string, string> { { "owner_id", owner_id }, { "photo_id", photo_id }, { "access_key", access_key } });
			}
			public static async Task<string> deleteAlbum(string album_id)
			{
				return await RunAsync("photos.deleteAlbum", new Dictionary<string, string> { { "album_id", album_id } });
			}
			public static async Task<string> deleteComment(string owner_id, string comment_id, string access_key)
			{
				return await RunAsync("photos.deleteComment", new Dictionary<string, string> { { "owner_id", owner_id }, { "comment_id", comment_id }, { "access_key", access_key } });
			}
			/// <summary>
			/// Only photo_id and caption are passed, so this call never touches album or privacy
			/// fields.
			/// </summary>
			public static async Task<string> edit(string photo_id, string caption)
			{
				return await RunAsync("photos.edit", new Dictionary<string, string> { { "photo_id", photo_id }, { "caption", caption } });
			}
			public static async Task<string> editAlbum(string album_id, string title, string description, string comment_privacy, string privacy)
			{
				return await RunAsync("photos.editAlbum", new Dictionary<string, string> { { "album_id", album_id }, { "title", title }, { "description", description }, { "comment_privacy", comment_privacy }, { "privacy", privacy } });
			}
			/// <summary>
			/// Every optional argument defaults to the empty string, not null, so all seven keys
			/// are always present. Numbers arrive as text: a caller asking for fifty items passes
			/// count "50", not 50.
			/// </summary>
			public static async Task<string> get(string owner_id = "", string album_id = "", string count = "", string offset = "", string photo_sizes = "", string rev = "", string extended = "")
			{
				return await RunAsync("photos.get", new Dictionary<string, string> { { "owner_id", owner_id }, { "album_id", album_id }, { "count", count }, { "offset", offset }, { "photo_sizes", photo_sizes }, { "rev", rev }, { "extended", extended } });
			}
			/// <summary>
			/// Same defaulting as get: omitted arguments still go in as empty strings under their
			/// keys, including album_ids.
			/// </summary>
			public static async Task<string> getAlbums(string owner_id = "", string count = "", string offset = "", string photo_sizes = "", string need_covers = "", string need_system = "", string album_ids = "")
			{
				return await RunAsync("photos.getAlbums", new Dictionary<string, string> { { "owner_id", owner_id }, { "count", count }, { "offset", offset }, { "photo_sizes", photo_sizes }, { "need_covers", need_covers }, { "need_system", need_system }, { "album_ids", album_ids } });
			}
			public static async Task<string> getAll(string owner_id = "", string count = "", string offset = "", string photo_sizes = "", string extended = "")
			{
				return await RunAsync("photos.getAll", new Dictionary<string, string> { { "owner_id", owner_id }, { "count", count }, { "offset", offset }, { "photo_sizes", photo_sizes }, { "extended", extended } });
			}
			/// <summary>
			/// photos is forwarded as one value; any list of identifiers must already be joined
			/// into that single string by the caller.
			/// </summary>
			public static async Task<string> getById(string photos, string photo_sizes = "")
			{
				return await RunAsync("photos.getById", new Dictionary<string, string> { { "photos", photos }, { "photo_sizes", photo_sizes } });
			}
			public static async Task<string> getChatUploadServer(string chat_id)
			{
				return await RunAsync("photos.getChatUploadServer", new Dictionary<string, string> { { "chat_id", chat_id } });
			}
			/// <summary>
			/// The dictionary is empty, so the method name alone identifies the request.
			/// </summary>
			public static async Task<string> getMessagesUploadServer()
			{
				return await RunAsync("photos.getMessagesUploadServer", new Dictionary<string, string> { });
			}
			/// <summary>
			/// Like getMessagesUploadServer, this sends no parameters besides the method name.
			/// </summary>
			public static async Task<string> getOwnerPhotoUploadServer()
			{
				return await RunAsync("photos.getOwnerPhotoUploadServer", new Dictionary<string, string> { });
			}
			public static async Task<string> getUploadServer(string album_id)
			{
				return await RunAsync("photos.getUploadServer", new Dictionary<string, string> { { "album_id", album_id } });
			}
			/// <summary>
			/// This call uses the key user_id where the other listing methods use owner_id, and it
			/// adds a sort parameter.
			/// </summary>
			public static async Task<string> getUserPhotos(string user_id = "", string count = "", string offset = "", string sort = "", string photo_sizes = "")
			{
				return await RunAsync("photos.getUserPhotos", new Dictionary<string, string> { { "user_id", user_id }, { "count", count }, { "offset", offset }, { "sort", sort }, { "photo_sizes", photo_sizes } });
			}
			/// <summary>
			/// Takes a single group_id and, like the other upload-server calls, returns RunAsync's
			/// reply without parsing it.
			/// </summary>
			public static async Task<string> getWallUploadServer(string group_id)
			{
				return await RunAsync("photos.getWallUploadServer", new Dictionary<string, string> { { "group_id", group_id } });
			}
		}
	}
}
