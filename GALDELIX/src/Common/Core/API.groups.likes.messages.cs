using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALDELIX.Common.Core
{
public static partial class API
{
	public static partial class groups
	{
		///<summary>
		///Возвращает список участников сообщества, используя который можно получить информацию об основных полях их страниц.
		///</summary>
		///<param name="group_id">Идентификатор сообщества.</param>
		///<param name="count">Количество, которое необходимо вернуть.</param>
		///<param name="offset">Смещение, необходимое для выборки определенного подмножества участников.</param>
		///<param name="filter">s — руководители сообщества, service_accounts — сервисные аккаунты сообщества, friends — друзья текущего пользователя, но только в том случае, когда они являются участниками сообщества, unsure — друзья текущего пользователя, которые которые выбрали пункт «Возможно, пойду» во встрече. Обратите внимание – этот фильтр может использоваться только вместе со свойством event, то есть только в тех сообществах, которые созданы как встречи.</param>
		///<param name="fields">Список дополнительных полей, которые необходимо вернуть, см. раздел «Описание полей — users». </param>
		public async static Task<string> getMembers(string group_id, string count, string offset, string filter, string fields)
		{
			// Every wrapper in this file follows one pattern. It makes a new dictionary whose keys
			// are the wire parameter names, adds every argument under its key, and returns the raw
			// text from RunAsync without parsing it. A key repeated in one initializer would throw
			// ArgumentException when the dictionary is built, before any request is made. Numeric
			// values such as count and offset are strings, so no range check happens on this side.
			return await API.RunAsync("groups.getMembers", new Dictionary<string, string> { {"group_id", group_id}, {"count", count}, {"offset", offset}, {"filter", filter}, {"fields", fields}, });
		}
		///<summary>
		///Приглашает в группу
		///</summary>
		///<param name="group_id">Инентификатор группы.</param>
		///<param name="user_id">Идентификатор приглашаемого пользователя. </param>
		public async static Task<string> invite(string group_id, string user_id)
		{
			// This sends only the two ids. Whether the user may be invited is decided by the
			// server.
			return await API.RunAsync("groups.invite", new Dictionary<string, string> { {"group_id", group_id}, {"user_id", user_id}, });
		}
		///<summary>
		///Присоединиться к группе
		///</summary>
		///<param name="group_id">Инентификатор группы.</param>
		///<param name="not_sure">Параметр, который возвращается для групп с параметром event_start_date, если пользователь выбрал вариант Возможно, пойду на встречу. Если вы хотите присоединить пользователя в Мероприятия без указания отметки «Возможно, пойду» необхожимо сделать вызов делать вызов метода groups.join с пустым параметром not_sure, если такой параметр вообще возвращается в запросе groups.getMembers. </param>
		public async static Task<string> join(string group_id, string not_sure = "1")
		{
			// The default not_sure is "1", so calling join with only a group id always sends
			// not_sure=1. To join without that mark, pass another value explicitly. Passing null
			// still adds the key with a null value, so how it is sent then depends on RunAsync.
			return await API.RunAsync("groups.join", new Dictionary<string, string> { {"group_id", group_id}, {"not_sure", not_sure}, });
		}
		///<summary>
		///Покинуть группу
		///</summary>
		///<param name="group_id">Инентификатор группы.</param>
		public async static Task<string> leave(string group_id)
		{
			// This is the counterpart of join. It takes only the group id and has no not_sure
			// option.
			return await API.RunAsync("groups.leave", new Dictionary<string, string> { {"group_id", group_id}, });
		}
		///<summary>
		///Возвращает информацию о сообществах в соответствии с заданным критерием поиска. Функция может вернуть только общедоступые сообщества. При этом не учитываются сообщества, которые были заблокированы или удалены. На данный момент максимально можно получить первые 1000 результатов.
		///</summary>
		///<param name="q">Поисковая строка.</param>
		///<param name="type">Тип сообщества для поиска: group — группа, page — публичная страница, event — мероприятие. </param>
		///<param name="country_id">Идентификатор страны.</param>
		///<param name="city_id">Идентификатор города.</param>
		///<param name="count">Количество записей, которые необходимо вернуть.</param>
		///<param name="offset">Смещение относительно первой найденной записи. </param>
		public async static Task<string> search(string q, string type, string country_id, string city_id, string count, string offset)
		{
			// count and offset are sent as given. The 1000-result cap in the summary means that an
			// offset plus count past 1000 cannot return more results.
			return await API.RunAsync("groups.search", new Dictionary<string, string> { {"q", q}, {"type", type}, {"country_id", country_id}, {"city_id", city_id}, {"count", count}, {"offset", offset}, });
		}
	}
	///<summary>
	///Методы работы с «Мне нравится»
	///</summary>
	///<param name="access_key">строка, полученная тем же методом, что и в параметре access_key для получения фотографии, видеозаписи или записи на стене, к которой пользователь хочет добавить отметку «Мне нравится». Передавать параметр access_key необходимо, если пользователь хочет добавить отметку «Мне нравится» к закрытому типу объекта (закрытое фото, видео, запись со стены и т.п.). Если отметка «Мне нравится» добавляется для объекта из открытой группы (видео, фото и т.п.), то параметр access_key передавать не обязательно</param>
	public static class likes
	{
		///<summary>
		///Добавляет указанный объект в список «Мне нравится» текущего пользователя
		///</summary>
		///<param name="type">тип объекта, к которому пользователь хочет добавить отметку «Мне нравится». Возможные значения: post — запись на стене, comment — комментарий на стене, photo — фотография, audio — аудиозапись, video — видеозапись, note — заметка, photo_comment— комментарий к фотографии, video_comment — комментарий к видеозаписи, topic_comment — комментарий в обсуждении, sitepage — страница сайта.</param>
		///<param name="owner_id">идентификатор владельца объекта (id пользователя или id сообщества). Указывается со знаком "-" для сообществ.</param>
		///<param name="item_id">жидентификатор объекта.</param>
		public async static Task<string> add(string type, string owner_id, string item_id, string access_key)
		{
			// access_key is always added, even when the object is open and the caller has none to
			// give. What is sent for a null value is left to RunAsync. owner_id is passed as text,
			// so a community's negative id keeps its leading "-" exactly as the caller wrote it.
			return await API.RunAsync("likes.add", new Dictionary<string, string> { {"type", type}, {"owner_id", owner_id}, {"item_id", item_id}, {"access_key", access_key}, });
		}
		///<summary>
		///Удаляет указанный объект из списка «Мне нравится» текущего пользователя
		///</summary>
		///<param name="type">тип объекта, к которому пользователь хочет удалить отметку «Мне нравится». Возможные значения: post — запись на стене, comment — комментарий на стене, photo — фотография, audio — аудиозапись, video — видеозапись, note — заметка, photo_comment— комментарий к фотографии, video_comment — комментарий к видеозаписи, topic_comment — комментарий в обсуждении, sitepage — страница сайта.</param>
		///<param name="owner_id">идентификатор владельца объекта.</param>
		///<param name="item_id">идентификатор объекта.</param>
		public async static Task<string> delete(string type, string owner_id, string item_id, string access_key)
		{
			// This mirrors likes.add key for key, so a caller can undo an add by passing the same
			// four values.
			return await API.RunAsync("likes.delete", new Dictionary<string, string> { {"type", type}, {"owner_id", owner_id}, {"item_id", item_id}, {"access_key", access_key}, });
		}
		///<summary>
		///Возвращает список пользователей, добавивших «Мне нравится» к указанному объекту.
		///</summary>
		///<param name="type">тип объекта, к которому пользователь хочет добавить отметку «Мне нравится». Возможные значения: post — запись на стене, comment — комментарий на стене, photo — фотография, audio — аудиозапись, video — видеозапись, note — заметка, photo_comment— комментарий к фотографии, video_comment — комментарий к видеозаписи, topic_comment — комментарий в обсуждении, sitepage — страница сайта.</param>
		///<param name="owner_id">идентификатор владельца объекта. Указывается со знаком "-" для сообществ</param>
		///<param name="item_id">идентификатор объекта.</param>
		///<param name="count">количество возвращаемых идентификаторов.</param>
		///<param name="offset">смещение необходимое для выборки определенного подмножества идентификаторов.</param>
		///<param name="extended">1, чтобы были возвращены дополнительные поля user_likes и copied. Дополнительные поля количество лайков объекта и наличие репоста объекта от текущего пользователя.</param>
		///<param name="fields">Список дополнительных полей, которые необходимо вернуть, см. раздел «Описание полей — users».</param>
		///<param name="filter">определяет, какой список необходимо получить. Возможные значения: likes — пользователи, которые добавили отметку «Мне нравится», copies — пользователи, сделавшие репост.</param>
		public async static Task<string> getList(string type, string owner_id, string item_id, string count, string offset, string extended, string fields, string filter, string friends_only)
		{
			// friends_only has no param note above, but it is still sent under the key
			// "friends_only". All nine keys are always present, so callers pass null for the
			// options they do not want.
			return await API.RunAsync("likes.getList", new Dictionary<string, string> { {"type", type}, {"owner_id", owner_id}, {"item_id", item_id}, {"count", count}, {"offset", offset}, {"extended", extended}, {"fields", fields}, {"filter", filter}, {"friends_only", friends_only}, });
		}
	}
	///<summary>
	///Методы для работы с сообщениями
	///</summary>
	///<param name="message">текст личного сообщения.</param>
	///<param name="forward_messages">перечисленные через запятую идентификаторы сообщений, пересылаемых с сообщением (например, 521898443,521898482).</param>
	///<param name="guid">уникальный идентификатор, предназначенный для предотвращения отправки одинакового сообщения.</param>
	///<param name="sticker_id">идентификатор стикера.</param>
	public static partial class messages
	{
		///<summary>
		///Разрешает пользователю вернуться в мультидиалог. Автор приглашения должен быть другом пользователя или находиться с ним в одном сообществе, либо иметь настройку приватности «Кого могут приглашать в мультидиалог или добавлять в него полей: все пользователи».
		///</summary>
		///<param name="chat_id">идентификатор беседы.</param>
		///<param name="user_id">идентификатор пользоваля, которого необходимо вернуть в мультидиалог.</param>
		public async static Task<string> addChatUser(string chat_id, string user_id)
		{
			// The permission rules in the summary are checked by the server, not here. A refusal
			// comes back only inside the returned text.
			return await API.RunAsync("messages.addChatUser", new Dictionary<string, string> { {"chat_id", chat_id}, {"user_id", user_id}, });
		}
		///<summary>
		///Создает мультидиалог с участием указанных пользователей.
		///</summary>
		///<param name="user_ids">идентификаторы пользователей, с которыми формируется мультидиалог.</param>
		///<param name="title">название мультидиалога.</param>
		public async static Task<string> createChat(string user_ids, string title)
		{
			// user_ids is one string, not a list, so the caller must join the ids before calling.
			return await API.RunAsync("messages.createChat", new Dictionary<string, string> { {"user_ids", user_ids}, {"title", title}, });
		}
	}
}
}
