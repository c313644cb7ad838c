/*
 * Keeps a messages page in step with a long-poll update feed. LongPollConnect asks the API for a
 * server, key and timestamp, and builds a request URL template that holds a literal "$ts"
 * placeholder. LongPollRun sends one request and stores the new timestamp. It applies each update
 * to the open conversation, the conversation list, the per-conversation cache and the typing
 * trackers, then starts itself again for the next request. Both methods capture
 * page.updating_session and stop once it changes or the page is no longer current, so a newer
 * session ends an older loop. A reply carrying "failed" sends control back to LongPollConnect with
 * reconnect set.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;

namespace GALDELIX.Interface.Messages
{
    public static class MessagesLongPoll
    {
        /// <summary>
        /// Получает долгий сервер и таймштамп и запускает его
        /// </summary>
        /// <param name="page">Страница с сообщениями</param>
        /// <param name="reconnect">Переподключение с сохранением текущего ts</param>
        public static async void LongPollConnect(MessagesPage page, Boolean reconnect)
        {
            // This snapshot is compared after every await; if updating_session has changed by
            // then, this call drops its result instead of starting a second poll loop beside the
            // newer one.
            int session = page.updating_session;
            Boolean failed = false;
            try
            {
                // The argument is "1" or "0" depending on API.Https. The reply's "response" object
                // must carry server, key and ts; a failed request or a malformed reply throws into
                // the catch below.
                var data = JToken.Parse(await API.messages.getLongPollServer(API.Https ? "1" : "0"))["response"];
                // The page may have started a new session while the request was pending, so the
                // result is discarded in that case.
                if (page.updating_session != session) return;

                // "$ts" stays in the URL as literal text so LongPollRun can substitute the latest
                // timestamp before each request. When API.Version is a single space, the "v=...&"
                // part is left out and the query goes straight from mode to lang.
                page.longpoll_server = String.Format((!API.Https ? "http://{0}" : "https://{0}") + "?act=a_check&key={1}&ts=$ts&wait=25&mode=66&{2}lang={3}",
                                                     (String)data["server"], (String)data["key"],
                                                     API.Version != " " ? "v=" + API.Version + "&" : "",
                                                     API.Lang);
                // On reconnect the stored ts is kept, so the next request still asks for
                // everything after the last processed point; only a fresh connect takes the
                // server's ts.
                if (!reconnect) page.longpoll_ts = (String)data["ts"];
                // LongPollRun is async void and is not awaited, so this method finishes without
                // waiting for the poll loop, and the loop handles its own failures.
                LongPollRun(page);
            }
            catch
            {
                // Only a flag is set here; the retry happens outside the catch so it can await the
                // delay and recheck the session first.
                failed = true;
            }

            // Any failure, including a bad reply, retries after 500 ms for as long as the page and
            // session are current. There is no retry limit.
            if (failed && page.is_actual_page && session == page.updating_session)
            {
                // The session and page are checked again after the pause, because either may have
                // changed during it.
                await Task.Delay(500);
                if (page.is_actual_page && session == page.updating_session) LongPollConnect(page, reconnect);
            }
        }

        /// <summary>
        /// Запускает получение сообщений через долгий сервер
        /// </summary>
        /// <param name="page">Страница с сообщениями</param>
        /// <param name="rerun">Проверочный запуск: при ошибке или нескольких новых сообщениях страница обновляется целиком</param>
        public static async void LongPollRun(MessagesPage page, Boolean rerun = false)
        {
            // Same session snapshot as in LongPollConnect: each await below is followed by a check
            // against it.
            Int32 session = page.updating_session;
            // Delay before creating each incoming message. The first type-4 update in a batch
            // waits 0 ms and every later one waits 250 ms, e.g. three new messages give delays 0,
            // 250, 250.
            int reconnect_delay = 0;
            Boolean failed = false;
            try
            {
                // "$ts" in the stored template is replaced by the current longpoll_ts. A network
                // error or a body that is not JSON goes to the catch and is retried.
                var request_body = await (await API.Client.GetAsync(page.longpoll_server.Replace("$ts", page.longpoll_ts))).Content.ReadAsStringAsync();
                var updates = JToken.Parse(request_body);
                // A stale page or session ends this loop silently, with no retry and no further
                // request.
                if (!page.is_actual_page || page.updating_session != session) return;

                // In a rerun, a "failed" reply or more than one type-4 entry in the batch makes
                // the page reload as a whole instead of applying updates one by one. Example: two
                // entries whose first element is 4 give Count 2 > 1, so UpdateThis runs. No
                // further request is scheduled from here.
                if (rerun && (updates["failed"] != null || (updates["updates"].HasValues && updates["updates"].Count(o => (Int32)o[0] == 4) > 1)))
                {
                    page.UpdateThis();
                    return;
                }

                // A "failed" reply means the key or ts is no longer accepted; reconnecting with
                // reconnect = true keeps longpoll_ts, and the new connection starts its own
                // LongPollRun.
                if (updates["failed"] != null)
                {
                    if (session == page.updating_session) LongPollConnect(page, true);
                    return;
                }

                // The timestamp is stored before the updates are applied, so if applying them
                // throws, the retry asks from the new ts and this batch is not fetched again.
                page.longpoll_ts = (String)updates["ts"];
                if (updates["updates"].HasValues)
                {
                    var values = updates["updates"];
                    // Becomes true once a deleted message is found in the open conversation. It is
                    // not reset between updates, and after the loop it triggers CheckIntervals.
                    Boolean andFirstElement = false;
                    // Conversation id mapped to {ConvType, full-update flag}. It collects the list
                    // rows to refresh after the loop, at most one entry per id.
                    var send_conv = new Dictionary<String, Object[]>();
                    // Rows removed from the open conversation are gathered here and removed in one
                    // call after the loop.
                    var del_msgs = new List<ItemsViewItem>();

                    foreach (var value in values)
                    {
                        // Each update is an array whose first element is the event type; what the
                        // other positions hold depends on that type.
                        Int32 type = (Int32)value[0];

                        if (type == 2 && (Int32)value[2] == 128) // Сообщение было удалено у всех
                        {
                            var mid = (String)value[1];

                            // Удаляем сообщение в беседе
                            Boolean result = false;
                            // Matches MessagesMessage or MessagesService rows whose Tag array
                            // starts with the deleted id, and handles only the first match. result
                            // is true when that row is the last one in items_body.
                            foreach (var msg in page.items_body.ItemsCollection.Where(v => (v.Content as FrameworkElement).Tag != null && (((v.Content as FrameworkElement).Tag as Object[])[0] as String == mid && (v.Content.GetType() == typeof(MessagesMessage) || v.Content.GetType() == typeof(MessagesService)))))
                            {
                                result = page.items_body.ItemsCollection.IndexOf(msg) == page.items_body.ItemsCollection.Count - 1;
                                del_msgs.Add(msg);
                                // The paging offset of the message body is reduced by one for the
                                // removed row.
                                --page.proload_body.Offset;

                                // From this point on in the batch, later deletions refresh their
                                // list row only when they remove the last row of the open
                                // conversation.
                                andFirstElement = true;
                                break;
                            }

                            // Обновление конвертации, если сообщение было удалено последнее в беседе
                            if (result || !andFirstElement)
                            {
                                // Finds the list row whose inner grid Tag equals the deleted id
                                // and queues a non-full update for its ConvId. The break limits
                                // this to one row, and an id already queued is left as is.
                                foreach (var player in from item in page.items_conv.ItemsCollection.Where(p => ((p.Content as Grid).Children[0] as Grid).Tag as String == mid)
                                                       select (ConvId)(item.Content as FrameworkElement).Tag)
                                {
                                    if (send_conv.Keys.Contains(player.Id)) break;
                                    send_conv.Add(player.Id, new Object[] { player.Type, false });
                                    break;
                                }
                            }

                            // Убираем её из кешков
                            Boolean deleted = false;
                            // Cache values are object arrays: slot 0 holds the cached rows and
                            // slot 2 a count. The first matching row in any cached conversation is
                            // removed, and the search then stops.
                            foreach (var _conv in page.cache.Keys)
                            {
                                if (deleted) break;
                                foreach (var _message in ((List<ItemsViewItem>)page.cache[_conv][0])
                                                              .Where(v => (v.Content as FrameworkElement).Tag != null && (((v.Content as FrameworkElement).Tag as Object[])[0] as String == mid && (v.Content.GetType() == typeof(MessagesMessage) || v.Content.GetType() == typeof(MessagesService)))))
                                {
                                    ((List<ItemsViewItem>)page.cache[_conv][0]).Remove(_message);
                                    // The count in slot 2 is kept in step with the removed row.
                                    // The break right after the Remove means the enumerator is
                                    // never advanced over the changed list.
                                    page.cache[_conv][2] = (Int32)page.cache[_conv][2] - 1;
                                    deleted = true;
                                    break;
                                }
                            }
                        }
                        // This is a plain if, not an else-if, so the else-if chain for the other
                        // types starts here; a type 2 update falls through it without matching.
                        if (type == 6 || type == 7) // Сообщение в диалоге прочитано
                        {
                            // value[1] is the peer id and value[2] the highest message id the
                            // event covers.
                            var id = (String)value[1];
                            var readed = (Int32)value[2];
                            ConvId convId = null;
                            // The peer id is mapped to a ConvId in three steps. A leading '-'
                            // gives Email with the id unchanged. Otherwise a 10-character id gives
                            // Chat minus 2000000000, e.g. "2000000017" becomes "17". Anything else
                            // is a Dialog.
                            if (id[0] == '-') convId = new ConvId() { Id = id, Type = ConvType.Email };
                            if (id[0] != '-' && id.Length == 10) convId = new ConvId() { Id = (Int32.Parse(id) - 2000000000).ToString(), Type = ConvType.Chat };
                            if (convId == null) convId = new ConvId() { Id = id, Type = ConvType.Dialog };

                            Boolean main = page.MessageId != null && convId.Id == page.MessageId.Id && convId.Type == page.MessageId.Type;
                            // Cache key built from the type letter and the id, e.g. Chat 17 gives
                            // "c17" and Dialog 42 gives "d42".
                            String conv = (convId.Type == ConvType.Chat ? "c" : convId.Type == ConvType.Dialog ? "d" : "e") + convId.Id;

                            // Убираем "Не прочитано" у сообщений
                            if (type == 7 && page.MessageId != null && (main || MessagesOperations.HasCache(page, convId)))
                                foreach (var cont in (main ? page.items_body.ItemsCollection : (List<ItemsViewItem>)page.cache[conv][0])
                                                                .Where(v => (v.Content as FrameworkElement).Tag != null && v.Content.GetType() == typeof(MessagesMessage))
                                                                .Select(v => new { v = v, mid = Int32.Parse((String)((v.Content as FrameworkElement).Tag as Object[])[0]) })
                                                                .Where(a => a.mid <= readed)
                                                                .Select(a => (a.v.Content as Grid).Children[2] as Grid)
                                                                .Where(grid => grid.Children.Count == 5))
                                    cont.Children.RemoveAt(cont.Children.Count - 1);

                            // Обновляем кешки
                            if (type == 6 && MessagesOperations.HasCache(page, convId))
                                page.cache[conv][8] = 0;

                            // For the matching list rows, type 6 calls UpdateMessage with a count
                            // of "0". Type 7 swaps in the messageRead1 icon only when the icon is
                            // not ImagesCache.Empty.
                            foreach (var conversation in page.items_conv.ItemsCollection.Where(p => ((ConvId)(p.Content as FrameworkElement).Tag).Id == convId.Id && ((ConvId)(p.Content as FrameworkElement).Tag).Type == convId.Type))
                            {
                                if (type == 6) ((MessagesConversation)conversation.Content).UpdateMessage(null, null, null, null, null, null, 0, "0", conversation);
                                if (type == 7 && (((conversation.Content as Grid).Children[4] as Grid).Children[2] as Image).Source != ImagesCache.Empty)
                                    (((conversation.Content as Grid).Children[4] as Grid).Children[2] as Image).Source = ImagesCache.Get("Others/messageRead1");
                            }
                        }
                        else if (type == 8) // В сети
                        {
                            // An offset of 6 or 7 selects the plain "online" badge; any other
                            // value shows the mobile badge and the bio_our_onl_m indicator.
                            var offset = (Int32)value[2];
                            // The first character of value[1] is dropped to get the dialog id used
                            // in comparisons and cache keys.
                            var id = ((String)value[1]).Remove(0, 1);

                            if (page.MessageId != null && page.MessageId.Type == ConvType.Dialog && page.MessageId.Id == id)
                            {
                                page.bio_our_onl.Text = "Online";
                                page.bio_our_onl_m.Visibility = offset != 6 && offset != 7 ? Visibility.Visible : Visibility.Collapsed;
                                // Slot 0 of the Tag array is kept (type 9 compares it with "1" to
                                // choose the label), and slot 1 is set to the current Unix time.
                                page.bio_our_onl_m.Tag = new Object[] { ((Object[])page.bio_our_onl_m.Tag)[0], Functions.GetUnixTime() };
                            }

                            // Cache slots 5, 6 and 9 of a dialog mirror bio_our_onl.Text, the
                            // visibility of bio_our_onl_m and its Tag, so a cached dialog shows
                            // the same status when it is reopened.
                            if (MessagesOperations.HasCache(page, new ConvId() { Type = ConvType.Dialog, Id = id }))
                            {
                                id = "d" + id;
                                page.cache[id][5] = "Online";
                                page.cache[id][6] = (Object)(offset != 6 && offset != 7 ? Visibility.Visible : Visibility.Collapsed);
                                page.cache[id][9] = new Object[] { ((Object[])page.cache[id][9])[0], Functions.GetUnixTime() };
                            }

                            // Type cast to 0 selects dialog rows; only the first matching row's
                            // badge is changed. Its top margin is 6 for the mobile badge and 11
                            // otherwise.
                            foreach (var badge in from _conv in page.items_conv.ItemsCollection
                                                     .Select(v => new { v = v, convId = (ConvId)(v.Content as FrameworkElement).Tag })
                                                     .Where(a => (Int32)a.convId.Type == 0 && a.convId.Id == ((String)value[1]).Remove(0, 1))
                                                  select ((_conv.v.Content as Grid).Children[2] as Grid).Children[1] as Image)
                            {
                                badge.Visibility = Visibility.Visible;
                                badge.Source = ImagesCache.Get("Others/" + (offset != 6 && offset != 7 ? "onlineMobile" : "online"));
                                badge.Margin = new Thickness(7, offset != 6 && offset != 7 ? 6 : 11, 0, 0);
                                break;
                            }
                        }
                        else if (type == 9) // Бывший в сети
                        {
                            var id = ((String)value[1]).Remove(0, 1);
                            // When value[2] is "1", the time passed to CalcDateWas and stored in
                            // the cache comes from GetUnixTime(-900); otherwise it comes from
                            // GetUnixTime(0).
                            var stat = (String)value[2] == "1";

                            if (page.MessageId != null && page.MessageId.Type == ConvType.Dialog && page.MessageId.Id == id)
                            {
                                // Slot 0 of the stored Tag chooses the label: "1" gives lastSeen_F
                                // and any other value gives lastSeen_M.
                                page.bio_our_onl.Text = (String)((Object[])page.bio_our_onl_m.Tag)[0] == "1" ? Localizations.lastSeen_F + " " : Localizations.lastSeen_M + " ";
                                page.bio_our_onl.Text += Functions.CalcDateWas(Functions.GetUnixTime(stat ? -900 : 0), false, true);
                                page.bio_our_onl_m.Visibility = Visibility.Collapsed;
                            }

                            if (MessagesOperations.HasCache(page, new ConvId() { Type = ConvType.Dialog, Id = id }))
                            {
                                id = "d" + id;
                                page.cache[id][5] = (String)((Object[])page.cache[id][9])[0] == "1" ? Localizations.lastSeen_F + " " : Localizations.lastSeen_M + " ";
                                page.cache[id][5] += Functions.CalcDateWas(Functions.GetUnixTime(stat ? -900 : 0), false, true);
                                page.cache[id][9] = new Object[] { ((Object[])page.cache[id][9])[0], Functions.GetUnixTime(stat ? -900 : 0) };
                                page.cache[id][6] = Visibility.Collapsed;
                            }

                            // Hides the status badge of the first matching dialog row only.
                            foreach (var badge in from _conv in page.items_conv.ItemsCollection
                                                     .Select(v => new { v = v, convId = (ConvId)(v.Content as FrameworkElement).Tag })
                                                     .Where(a => (Int32)a.convId.Type == 0 && a.convId.Id == ((String)value[1]).Remove(0, 1))
                                                  select ((_conv.v.Content as Grid).Children[2] as Grid).Children[1])
                            {
                                badge.Visibility = Visibility.Collapsed;
                                break;
                            }
                        }
                        else if (type == 51) // Изменились параметры беседы
                        {
                            // The chat id is used as received, without the 2000000000 conversion
                            // applied to type 6, 7 and 4 updates.
                            var id = (String)value[1];

                            Boolean exist = false;
                            if (page.MessageId != null && page.MessageId.Type == ConvType.Chat && page.MessageId.Id == id) exist = true;
                            else if (page.items_conv.ItemsCollection.Select(p => (ConvId)(p.Content as FrameworkElement).Tag).Any(tg => tg.Type == ConvType.Chat && tg.Id == id)) exist = true;

                            // Queued with the full flag set, so after the loop UpdateConversation
                            // also receives whether the chat is cached.
                            if (exist && !send_conv.Keys.Contains(id)) send_conv.Add(id, new Object[] { ConvType.Chat, true });
                        }
                        else if (type == 61) // Кто-то печатает в диалоге
                        {
                            // Typing events are skipped in rerun batches.
                            if (rerun) continue;
                            // The typing time is recorded only when the open conversation is a
                            // non-chat one with this peer; inputers maps a user id to the last
                            // time that user was seen typing.
                            if (page.MessageId != null && page.MessageId.Type != ConvType.Chat && page.MessageId.Id == (String)value[1])
                            {
                                if (page.inputers.ContainsKey(page.MessageId.Id)) page.inputers[page.MessageId.Id] = DateTime.Now;
                                else page.inputers.Add(page.MessageId.Id, DateTime.Now);
                            }

                            // Dialog entries hold a single GlobalInputer, and for an existing key
                            // only its first element's time is refreshed.
                            if (page.input_global.ContainsKey("d" + (String)value[1])) page.input_global["d" + (String)value[1]][0].Time = DateTime.Now;
                            else page.input_global.Add("d" + (String)value[1], new List<MessagesConversation.GlobalInputer>() { new MessagesConversation.GlobalInputer() { UserId = (String)value[1], Time = DateTime.Now } });
                            // The callback is optional; when set, it is told which dialog changed.
                            if (page.need_update_input_global != null) page.need_update_input_global(null, new ConvId() { Type = ConvType.Dialog, Id = ((String)value[1]) });
                        }
                        else if (type == 62) // Кто-то печатает в беседе
                        {
                            if (rerun) continue;
                            // For chats, value[1] is the typing user and value[2] the chat.
                            if (page.MessageId != null && page.MessageId.Type == ConvType.Chat && page.MessageId.Id == (String)value[2])
                            {
                                if (page.inputers.ContainsKey((String)value[1])) page.inputers[(String)value[1]] = DateTime.Now;
                                else page.inputers.Add((String)value[1], DateTime.Now);
                            }

                            if (page.input_global.ContainsKey("c" + (String)value[2]))
                            {
                                var userId = (String)value[1];
                                Boolean add = false;
                                // Searches the chat's list by user id: a known user gets a new
                                // time, and an unknown one is appended, so each user appears once
                                // per chat.
                                for (int i = 0; i < page.input_global["c" + (String)value[2]].Count; i++)
                                    if (page.input_global["c" + (String)value[2]][i].UserId == userId)
                                    {
                                        page.input_global["c" + (String)value[2]][i].Time = DateTime.Now;
                                        add = true;
                                        break;
                                    }
                                if (!add) page.input_global["c" + (String)value[2]].Add(new MessagesConversation.GlobalInputer() { UserId = userId, Time = DateTime.Now });
                            }
                            else page.input_global.Add("c" + (String)value[2], new List<MessagesConversation.GlobalInputer>() { new MessagesConversation.GlobalInputer() { UserId = (String)value[1], Time = DateTime.Now } });
                            if (page.need_update_input_global != null) page.need_update_input_global(null, new ConvId() { Type = ConvType.Chat, Id = ((String)value[2]) });
                        }
                        else if (type == 80) // Обновились счётчики у пользователя
                        {
                            // Only slot 1 of the counters array changes; the array is written back
                            // to AppSet before the menu indicators are refreshed.
                            var counters = (Int32[])StaticObjects.AppSet["Account_Counters"];
                            counters[1] = (Int32)value[1];
                            StaticObjects.AppSet["Account_Counters"] = counters;

                            Common.Services.Menu.Bar.Current.UpdateInds();
                            Common.Services.Menu.Full.UpdateInds();
                        }
                        else if (type == 4) // Входящее сообщение
                        {
                            // value[3] is the peer id, mapped like the read events, and value[1]
                            // the message id passed to CreateNewMessage.
                            var id = (String)value[3];
                            ConvId convId = null;
                            if (id[0] == '-') convId = new ConvId() { Id = id, Type = ConvType.Email };
                            if (id[0] != '-' && id.Length == 10) convId = new ConvId() { Id = (Int32.Parse(id) - 2000000000).ToString(), Type = ConvType.Chat };
                            if (convId == null) convId = new ConvId() { Id = id, Type = ConvType.Dialog };

                            await Task.Delay(reconnect_delay);
                            // If the session changed during the delay, the whole method returns:
                            // the rest of the batch is dropped and no next request is started from
                            // here.
                            if (session != page.updating_session) return;
                            reconnect_delay = 250;
                            page.CreateNewMessage(convId, (String)value[1]);
                        }
                    }

                    // Удаление сообщений в беседе
                    if (del_msgs.Count > 0) page.items_body.RemoveItems(del_msgs);

                    // Обновление бесед
                    if (andFirstElement) MessagesOperations.CheckIntervals(page);
                    // Runs after deletions and insertions so the body's empty-state check sees the
                    // final set of rows.
                    page.CheckNullerBody();
                    foreach (var id in send_conv.Keys)
                    {
                        var convId = new ConvId() { Id = id, Type = (ConvType)send_conv[id][0] };
                        // The full flag is passed through as is; the cache flag can be true only
                        // when the full flag is also true.
                        page.UpdateConversation(convId, (Boolean)send_conv[id][1], (Boolean)send_conv[id][1] && MessagesOperations.HasCache(page, convId));
                    }
                }

                // Starts the next request; the call is not awaited, so this one finishes while the
                // loop continues in the new call.
                if (page.is_actual_page && session == page.updating_session) LongPollRun(page);
            }
            catch
            {
                failed = true;
            }

            // A failure retries after 500 ms with the same rerun value, as long as the page and
            // session are still current.
            if (failed && page.is_actual_page && session == page.updating_session)
            {
                await Task.Delay(500);
                LongPollRun(page, rerun);
            }
        }
    }
}
