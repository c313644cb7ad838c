using System;
using System.Collections.Generic;
using System.Threading.Tasks;



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Работа с вызовами API.
    /// Создание необходимых параметров вызова и их последующей валидации и обработки ответа.
    /// Класс методов основан на структуре принятой в ВК.
    /// Любой метод возвращает строку, это или ответ от сервера сразу, или ошибка, без валидации.
    /// Для обработки ошибки в приложении используется try-cath блок исключений.
    /// Кол-во запросов в одну секунду ограничено и равно трем. Это нужно учитывать при программировании.
    /// Изначально, для одного приложения лимит 3 запроса в секунду, фактически он общий для всех пользователей приложения.
    /// </summary>
    public static partial class API
    {
        /// <summary>
        /// Содержит методы по работе c сообщениями пользователей.
        /// </summary>
        public static partial class messages
        {
            #region API methods
            /// <summary>
            /// Уничтожает выбранные сообщения.
            /// </summary>
            /// <param name="message_ids">Список, разделенный запятыми, идентификаторов сообщений, которые необходимо уничтожить.</param>
            /// <returns></returns>
            public static async Task<string> delete(
                string message_ids = null)
            {
                // The identifiers must already be joined with commas into one string. No
                // splitting, trimming or de-duplication happens here. The reply is returned as raw
                // text, without parsing.
                return await API.RunAsync("messages.delete", new Dictionary<string, string>
                { { "message_ids", message_ids } });
            }

            /// <summary>
            /// Удаляет обложку чата
            /// </summary>
            /// <param name="chat_id">Идентификатор чата, для которого нужно удалить обложку.</param>
            /// <returns></returns>
            public static async Task<string> deleteChatPhoto(
                string chat_id = null)
            {
                // The reply, including any error, comes back as the unparsed string from RunAsync.
                return await API.RunAsync("messages.deleteChatPhoto", new Dictionary<string, string>
                { { "chat_id", chat_id } });
            }

            /// <summary>
            /// Уничтожает содержимое диалога.
            /// </summary>
            /// <param name="user_id">Идентификатор пользователя.</param>
            /// <param name="chat_id">Идентификатор чата, с которым необходимо уничтожить историю сообщений.</param>
            /// <returns></returns>
            public static async Task<string> deleteDialog(
                string user_id = null, string chat_id = null)
            {
                // Both keys are always added, each holding either the caller's value or null. No
                // check is made that at least one of them is set.
                return await API.RunAsync("messages.deleteDialog", new Dictionary<string, string>
                { { "user_id", user_id }, { "chat_id", chat_id } });
            }

            /// <summary>
            /// Редактирует название чата.
            /// </summary>
            /// <param name="chat_id">Идентификатор чата.</param>
            /// <param name="title">Новое название чата.</param>
            /// <returns></returns>
            public static async Task<string> editChat(
                string chat_id = null,
                string title = null)
            {
                // A null title is forwarded as is. No check stops an empty rename from being sent.
                return await API.RunAsync("messages.editChat", new Dictionary<string, string>
                { { "chat_id", chat_id }, { "title", title } });
            }

            /// <summary>
            /// Возвращает данные, необходимые для подключения к Long Poll серверу.
            /// </summary>
            /// <param name="use_ssl">1 — для использования безопасного соединения, 0 — для стандартного http-соединения.</param>
            /// <returns></returns>
            public static async Task<string> getLongPollServer(
                string use_ssl = null)
            {
                // The use_ssl value is passed as the text given, and null is the default.
                return await API.RunAsync("messages.getLongPollServer", new Dictionary<string, string>
                { { "use_ssl", use_ssl } });
            }

            /// <summary>
            /// Помечает сообщения как прочитанные, что, соответственно, убирает значения параметра new (new_message) счетчика и меняет значение unread.
            /// </summary>
            /// <param name="message_ids">Список, разделенный запятыми, идентификаторов сообщений.</param>
            /// <param name="user_id">Идентификатор пользователя.</param>
            /// <param name="chat_id">Идентификатор чата, личной переписки с которым нужно пометить как прочитанные.</param>
            /// <returns></returns>
            public static async Task<string> markAsRead(
                string message_ids = null,
                string user_id = null,
                string chat_id = null)
            {
                // All three keys are always present in the dictionary, even when the caller leaves
                // some of them out. Which combination the server accepts is not checked here.
                return await API.RunAsync("messages.markAsRead", new Dictionary<string, string>
                { { "message_ids", message_ids }, { "user_id", user_id }, { "chat_id", chat_id } });
            }

            /// <summary>
            /// Удаляет пользователя из чата.
            /// </summary>
            /// <param name="chat_id">Идентификатор чата.</param>
            /// <param name="user_id">Идентификатор пользователя.</param>
            /// <returns></returns>
            public static async Task<string> removeChatUser(
                string chat_id = null,
                string user_id = null)
            {
                // The argument order here is chat_id then user_id.
                return await API.RunAsync("messages.removeChatUser", new Dictionary<string, string>
                { { "chat_id", chat_id }, { "user_id", user_id } });
            }

            /// <summary>
            /// Возвращает результаты поиска по диалогам текущего пользователя (от более новых к более старым).
            /// </summary>
            /// <param name="q">Строка поиска.</param>
            /// <param name="limit">Максимальное кол-во возвращаемых результатов (не более чем 50).</param>
            /// <param name="fields">Перечень дополнительных полей для пользователей и сообществ в список возвращаемых профилей.</param>
            /// <returns></returns>
            public static async Task<string> searchDialogs(
                string q,
                string limit = "20",
                string fields = null)
            {
                // The limit default of "20" is forwarded as text. The documented cap of 50 is not
                // enforced here, so a larger value goes to the server unchanged. The parameter q
                // has no default and must always be supplied.
                return await API.RunAsync("messages.searchDialogs", new Dictionary<string, string>
                { { "q", q }, { "limit", limit }, { "fields", fields } });
            }

            /// <summary>
            /// Отправляет сообщение.
            /// Примечание: отправить сообщение, содержашее более 32 символов, которое не похоже на реальные слова, можно только подписавшись на рекламный сервис.
            /// Новички также не могут отправлять однообразные ссылки. Такие ограничения нужны, чтобы защитить пользователей от спама и нежелательных писем.
            /// </summary>
            /// <param name="user_id">Идентификатор пользователя, которому необходимо отправить сообщение (при групповой рассылке используйте параметр uids).</param>
            /// <param name="chat_id">Идентификатор чата, в который необходимо отправить сообщение (для отправки сообщений в беседы).</param>
            /// <param name="message">Текст сообщения, которое необходимо отправить.</param>
            /// <param name="attachment">Список объектов, приложенных к сообщению и разделенных символом "," (например: photo100172_166443618,photo66748_265827614).
            /// Возможно указать:
            /// фотографии — идентификатор фотографии, полученный при ее создании;
            /// записи со стены — идентификатор записи на стене;
            /// фотоальбомы — идентификатор альбома;
            /// аудиозаписи — идентификатор записи.
            /// </param>
            /// <param name="forward_messages">Пересылаемые сообщения. Перечисленные через запятую идентификаторы при наличии прав на чтение. Пример: 32134,4353,342354</param>
            /// <param name="lat">Географическая широта отмечаемой точки.</param>
            /// <param name="long">Географическая долгота отмечаемой точки.</param>
            /// <param name="guid">Уникальный идентификатор, предназначенный для предотвращения повторной отправки одинакового сообщения.</param>
            /// <returns></returns>
            public static async Task<string> send(
                string chat_id,
                string user_id,
                string message = null,
                string attachment = null,
                string forward_messages = null,
                string lat = null,
                string @long = null,
                string guid = null)
            {
                // chat_id comes first and user_id second, and both have no default, so every call
                // must supply both, even if only one target is meant. The parameter is named @long
                // because long is a C# keyword, but the dictionary key is the plain text "long",
                // which is the name the server receives. Every key in this initializer must stay
                // distinct. The initializer calls Dictionary.Add, which throws ArgumentException
                // on a duplicate key before any request is made.
                return await API.RunAsync("messages.send", new Dictionary<string, string>
                { { "chat_id", chat_id }, { "user_id", user_id }, { "message", message }, { "attachment", attachment }, { "forward_messages", forward_messages }, { "lat", lat }, { "long", @long }, { "guid", guid } });
            }

            /// <summary>
            /// Отправляет стикер.
            /// </summary>
            /// <param name="user_id">Идентификатор пользователя, которому необходимо отправить сообщение (при групповой рассылке используйте параметр uids).</param>
            /// <param name="chat_id">Идентификатор чата, в который необходимо отправить сообщение (для отправки сообщений в беседы).</param>
            /// <param name="sticker_id">Идентификатор стикера, который необходимо отправить.</param>
            /// <param name="guid">Уникальный идентификатор, предназначенный для предотвращения повторной отправки одинакового сообщения.</param>
            /// <returns></returns>
            public static async Task<string> sendSticker(
                string chat_id,
                string user_id,
                string sticker_id = null,
                string guid = null)
            {
                // This uses the same parameter order as send, with chat_id then user_id, and both
                // are required. The guid is forwarded as given and is never generated here.
                // Reusing one guid therefore relies entirely on the caller.
                return await API.RunAsync("messages.sendSticker", new Dictionary<string, string>
                { { "chat_id", chat_id }, { "user_id", user_id }, { "sticker_id", sticker_id }, { "guid", guid } });
            }

            /// <summary>
            /// Отображает статус «printing» («печатает») в диалоге, до вызова данного метода статус сбрасывается.
            /// </summary>
            /// <param name="user_id">Идентификатор пользователя.</param>
            /// <param name="chat_id">Идентификатор чата, в который необходимо отправить статус.</param>
            /// <param name="type">Тип статуса. Сейчас поддерживается только "typing" — «печатает».</param>
            /// <returns></returns>
            public static async Task<string> setActivity(
                string user_id,
                string chat_id,
                string type = "typing")
            {
                // Unlike send and sendSticker, this method takes user_id before chat_id, and both
                // are required. A positional call copied from send would put the chat identifier
                // under user_id. Named arguments avoid the mix-up. The type argument defaults to
                // "typing", so callers who leave it out still send a value.
                return await API.RunAsync("messages.setActivity", new Dictionary<string, string>
                { { "user_id", user_id }, { "chat_id", chat_id }, { "type", type } });
            }

            /// <summary>
            /// Позволяет загружать обложку чата.
            /// </summary>
            /// <param name="file">Содержимое файла, полностью загруженное через HTTP-форму.</param>
            /// <returns></returns>
            public static async Task<string> setChatPhoto(
                string file)
            {
                // The file argument is forwarded as a plain string. No encoding or form upload
                // happens in this method.
                return await API.RunAsync("messages.setChatPhoto", new Dictionary<string, string>
                { { "file", file } });
            }

            /// <summary>
            /// Ищет сообщения текущего пользователя по строке.
            /// </summary>
            /// <param name="q">Строка поиска.</param>
            /// <param name="offset">Смещение от первого найденного сообщения.</param>
            /// <param name="count">Сколько сообщений вернуть; 0 оставляет число по умолчанию.</param>
            /// <returns>The reply as the conversation search reads it: "response" is an array that
            /// starts with an entry of id 0 (no result, also when the request fails), followed by
            /// each message found (id, user_id, chat_id for a chat, peer_id, and the message whole
            /// under "message"); "users" holds the users those messages name, as users.get gives them.</returns>
            public static async Task<string> search(
                string q,
                int offset,
                int count)
            {
                var entries = new JArray(new JObject { ["id"] = 0, ["user_id"] = 0, ["peer_id"] = 0 });
                var users = new JArray();
                try
                {
                    // A null value is dropped by RunAsync, so a count of 0 is not sent at all.
                    var reply = JToken.Parse(await API.RunAsync("messages.search", new Dictionary<string, string>
                    { { "q", q }, { "offset", offset.ToString() }, { "count", count > 0 ? count.ToString() : null } }));
                    // The senders, and the members that chat actions name, as the dialogs load asks for them.
                    var ids = new List<string>();
                    foreach (var m in reply["response"]["items"])
                    {
                        foreach (var id in new[] { m["user_id"] ?? m["from_id"], m["action_mid"] })
                            if (id != null && !ids.Contains((string)id))
                                ids.Add((string)id);
                        var entry = new JObject { ["id"] = m["id"], ["user_id"] = m["user_id"] ?? m["from_id"] };
                        if (m["chat_id"] != null)
                            entry["chat_id"] = m["chat_id"];
                        // A chat's peer id is 2000000000 + its chat id, a dialog's the user's id.
                        entry["peer_id"] = m["peer_id"] ?? (m["chat_id"] != null ? 2000000000 + (long)m["chat_id"] : entry["user_id"]);
                        entry["message"] = m;
                        entries.Add(entry);
                    }
                    if (ids.Count > 0)
                        users = (JArray)JToken.Parse(await API.users.get(string.Join(",", ids), "photo_50,photo_100,online,sex"))["response"];
                }
                catch { }
                return new JObject { ["response"] = entries, ["users"] = users }.ToString(Formatting.None);
            }
            #endregion
        }

        /// <summary>
        /// Содержит методы по работе с новостями.
        /// </summary>
        public static partial class newsfeed
        {
            #region API methods
            /// <summary>
            /// Возвращает данные, необходимые для показа списка новостей для текущего пользователя.
            /// </summary>
            /// <param name="filters">Перечень типов возвращаемых новостей, разделенных запятой. Список возможных типов представлен ниже.
            /// post — записи на стенах;
            /// photo — фотографии;
            /// photo_tag — отметки на фотографиях;
            /// wall_photo — фотографии на стенах. friend — приложения и приглашения;
            /// note — новые заметки;
            /// audio — новые аудиозаписи;
            /// video — новые видеозаписи.
            /// Если параметр не задан, возвращаются все типы новостей, кроме photo_tag.
            /// </param>
            /// <param name="max_photos">0 — не возвращать дополнительные поля photos, photo_tags и next_from в ответе
            /// n — рекомендуемое количество фотографий постранично. Если количество отсутствует, то возвращается 4 фотографии. Максимальное количество фотографий, которое вернется, 6.
            /// Работает с параметрами filters = post, filters = photo, filters = wall_photo.
            /// </param>
            /// <param name="count">Количество новостей, которое необходимо вернуть.</param>
            /// <param name="start_from">Идентификатор начала следующей страницы результатов.
            /// Значение этого параметра возвращается в поле next_from объекта, если количество новостей, возвращенных запросом newsfeed.get, больше указанного в параметре count.
            /// Для получения следующей страницы результатов необходимо вызвать метод newsfeed.get с параметром start_from, равным полученному в ответе значению next_from.
            /// </param>
            /// <param name="photo_sizes">Устарел.</param>
            /// <param name="source_ids">Перечисленные через запятую идентификаторы публичных страниц или списков новостей из которых необходимо получить события.
            /// Если параметр задан, параметр filters игнорируется,
            /// Идентификаторы пользователей должны иметь положительные значения, идентификаторы сообществ - отрицательные значения. Число идентификаторов не ограничено.
            /// </param>
            /// <returns></returns>
            public static async Task<string> get(
                string filters = null,
                string max_photos = null,
                string count = "20",
                string start_from = null,
                string photo_sizes = "1",
                string source_ids = null)
            {
                // Unlike getComments and search, this method's photo_sizes defaults to "1", so
                // that key always carries a value unless the caller overrides it. The count
                // default of "20" is sent as text. No check is made here that it is numeric or
                // within any bound. To page, pass the next_from value from the previous reply as
                // start_from.
                return await API.RunAsync("newsfeed.get", new Dictionary<string, string>
                { { "filters", filters }, { "max_photos", max_photos }, { "count", count },
                    { "start_from", start_from }, { "photo_sizes", photo_sizes }, { "source_ids", source_ids } });
            }

            /// <summary>
            /// Возвращает данные, необходимые для показа последних комментариев в новостях текущего пользователя.
            /// </summary>
            /// <param name="count">Количество новостей, которое необходимо вернуть.</param>
            /// <param name="filters">Перечень типов возвращаемых новостей, разделенных запятой. Список возможных типов представлен ниже.
            /// post — записи на стенах;
            /// photo — фотографии.
            /// Параметры могут быть объединены через запятую. Если параметр не задан, то возвращаются все типы новостей.
            /// </param>
            /// <param name="start_time">Время в формате unixtime, начиная с которого следует возвращать новости пользователей и групп.</param>
            /// <param name="last_comments_count">Количество возвращаемых последних комментариев для каждой за комментированной записи.</param>
            /// <param name="start_from">Идентификатор начала следующей страницы результатов.
            /// Значение этого параметра возвращается в поле next_from объекта, если количество новостей, возвращенных запросом newsfeed.getComments, больше указанного в параметре count.
            /// Для получения следующей страницы результатов необходимо вызвать метод newsfeed.get с параметром start_from, равным полученному в ответе значению next_from.
            /// Если время начала в промежутке новостей для одного из источников устанавливается значение unixtime, равное времени в новости +1с.
            /// </param>
            /// <param name="photo_sizes">Устарел.</param>
            /// <returns></returns>
            public static async Task<string> getComments(
                string count = "20",
                string filters = null,
                string start_time = null,
                string last_comments_count = "3",
                string start_from = null,
                string photo_sizes = "0")
            {
                // Here photo_sizes defaults to "0" and last_comments_count defaults to "3". These
                // differ from newsfeed.get, so switching a caller between the two methods changes
                // what is sent even when no arguments change. All values stay strings, so a
                // start_time in unixtime must be formatted by the caller.
                return await API.RunAsync("newsfeed.getComments", new Dictionary<string, string>
                { { "count", count }, { "filters", filters }, { "start_time", start_time }, { "last_comments_count", last_comments_count },
                    { "start_from", start_from }, { "photo_sizes", photo_sizes } });
            }

            /// <summary>
            /// Возвращает данные, необходимые для показа списка рекомендованных новостей для текущего пользователя.
            /// Данные приходят так же как и в newsfeed.get метод.
            /// </summary>
            /// <param name="max_photos">0 — не возвращать дополнительные поля photos, photo_tags и next_from в ответе
            /// n — рекомендуемое количество фотографий постранично. Если количество отсутствует, то возвращается 4 фотографии. Максимальное количество фотографий, которое вернется, 6.
            /// Работает с параметрами filters = post, filters = photo, filters = wall_photo.
            /// </param>
            /// <param name="count">Количество новостей, которое необходимо вернуть.</param>
            /// <param name="start_from">Идентификатор начала следующей страницы результатов.
            /// Значение этого параметра возвращается в поле next_from объекта, если количество новостей, возвращенных запросом newsfeed.get, больше указанного в параметре count.
            /// Для получения следующей страницы результатов необходимо вызвать метод newsfeed.get с параметром start_from, равным полученному в ответе значению next_from.
            /// </param>
            /// <param name="photo_sizes">Устарел.</param>
            /// <returns></returns>
            public static async Task<string> getRecommended(
                string max_photos = null,
                string count = "20",
                string start_from = null,
                string photo_sizes = "1")
            {
                // The defaults match newsfeed.get for count and photo_sizes. There is no filters
                // key here, so any filter-dependent behaviour described for max_photos has nothing
                // in this call to act on.
                return await API.RunAsync("newsfeed.getRecommended", new Dictionary<string, string>
                { { "max_photos", max_photos }, { "count", count },
                    { "start_from", start_from }, { "photo_sizes", photo_sizes } });
            }

            /// <summary>
            /// Добавляет к не интересным для текущего пользователя новость.
            /// </summary>
            /// <param name="type">Тип исключаемой новости. Возможные значения: post, photo, photo_tag, wall_photo, friend_photo, note, audio, video, friend, group, page, wall_photo, user_wall, post_ads, video_ads и app_ads.
            /// </param>
            /// <param name="owner_id">Идентификатор пользователя или сообщества, в котором было совершено действие (сделана запись на стене, добавлена фотография, аудиозапись и т.п.). Идентификаторы сообществ должны быть отрицательными числами.
            /// </param>
            /// <param name="item_id">Идентификатор объекта (фотографии photo, заметки note, аудиозаписи audio, и т.п.)
            /// для типов ads, poll, friend, note, photo_tag, video, video_tag, wall_photo item_id, помеченный как сама запись (post).
            /// Данные для item_id вернется в объекте news_feed.get
            /// </param>
            /// <returns></returns>
            public static async Task<string> ignoreItem(
                string type,
                string owner_id,
                string item_id)
            {
                // All three parameters are required and have no defaults. owner_id is passed as
                // text exactly as given, so the sign convention for communities has to be applied
                // by the caller.
                return await API.RunAsync("newsfeed.ignoreItem", new Dictionary<string, string>
                { { "type", type }, { "owner_id", owner_id }, { "item_id", item_id } });
            }

            /// <summary>
            /// Осуществляет поиск по статусам новостей.
            /// </summary>
            /// <param name="q">Текст поискового запроса.</param>
            /// <param name="extended">1 — расширенный ответ, каждый найденный пост возвращается вместе с некоторыми данными о том авторе, который его опубликовал (имя, фотографии и др.)</param>
            /// <param name="count">Количество новостей, которое необходимо вернуть.
            /// При отсутствии параметра count в результаты попадает только одна запись.
            /// </param>
            /// <param name="start_time">Время в формате unixtime, начиная с которого необходимо получить статусы.</param>
            /// <param name="start_from">Идентификатор, необходимый для получения следующей страницы результатов.</param>
            /// <param name="photo_sizes">Устарел.</param>
            /// <returns></returns>
            public static async Task<string> search(
                string q,
                string extended = "1",
                string count = "20",
                string start_time = null,
                string start_from = null,
                string photo_sizes = "0")
            {
                // The extended default of "1" means the extended form is requested unless the
                // caller passes another value. The count default of "20" means the key always
                // carries a value when not overridden. The photo_sizes default matches
                // getComments, not newsfeed.get.
                return await API.RunAsync("newsfeed.search", new Dictionary<string, string>
                { { "q", q }, { "extended", extended }, { "count", count },
                    { "start_time", start_time }, { "start_from", start_from }, { "photo_sizes", photo_sizes } });
            }
            #endregion
        }
    }
}
