/*
 * Switches the messages page to another conversation (or refreshes the current one) by resetting
 * the body view, filling the header with the peer's or chat's name, status and avatar, and then
 * loading the message history from cache or from the server. SetBody writes `MessageId`,
 * `active_chat_info` and the per-conversation `cache` entries. UpdateInputLabel waits on
 * `active_chat_info` for chats, and Boxer_TextChanged reads `MessageId` to send typing activity.
 * After every await, SetBody re-checks `MessageId` so that a late response does not overwrite a
 * newer selection. Any failure inside SetBody schedules a retry after 500 ms.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;


namespace GALDELIX.Interface.Messages {
    public sealed partial class MessagesPage : AdvancedPage {
        public async void SetBody(ConvId id, string title, bool updates, bool refresh = false, bool repeat = false) {
            bool failed = false;
            try {
                // Reselecting the open conversation with no flags in a narrow window (920 or less)
                // only switches the snapped layout, so the body is not reloaded.
                if (!repeat && MessageId != null && MessageId.Id == id.Id && MessageId.Type == id.Type && !updates && !refresh && StaticObjects.Window.ContentWidth <= 920) {
                    ChangeSnappedMode(true);
                    return;
                }

                // Runs when the conversation changed or any flag is set. The `|` operators
                // evaluate every operand, but all operands are plain bools.
                if ((MessageId == null || MessageId.Id != id.Id || MessageId.Type != id.Type) | updates | refresh | repeat) {
                    // An `updates` call only refreshes header data; the full reset below belongs
                    // to a real switch, a refresh or a retry.
                    if (!updates) {
                        if (!refresh) {
                            // The draft and cache are saved while `MessageId` still points to the
                            // conversation being left. A refresh skips this step.
                            MessagesOperations.SaveInputed(this);
                            MessagesOperations.SaveCache(this);
                        }

                        MessageId = id; //чтобы определялся канал при кнопках дальше
                        // Marks the matching list entry by giving its first child the selected
                        // background and showing it. Every other entry is collapsed.
                        foreach (var item in items_conv.ItemsCollection) {
                            var item_id = (ConvId)((FrameworkElement)item.Content).Tag;
                            if (item_id.Id == id.Id && item_id.Type == id.Type) {
                                ((Grid)((Panel)item.Content).Children[0]).Background = Brushes.VK_218_225_232;
                                ((Panel)item.Content).Children[0].Visibility = Visibility.Visible;
                            } else {
                                ((Grid)((Panel)item.Content).Children[0]).Background = Brushes.VK_235_237_240;
                                ((Panel)item.Content).Children[0].Visibility = Visibility.Collapsed;
                            }
                        }

                        // Paging is disabled while the list is cleared. It is re-enabled with
                        // offset 0 further down, so no page request runs against a half-reset
                        // list.
                        proload_body.Can = false;
                        items_body.ClearItems();
                        // The chained assignment sets both `unreaded` and `MaxHeight` to 0.
                        items_body.MaxHeight = unreaded = 0;
                        active_chat_info.Clear();
                        inputers.Clear();
                        input_indicators.Text = "";
                        input_indicator_cont.Visibility = Visibility.Collapsed;
                        if (need_update_input_global != null) { need_update_input_global(null, null); }
                        typing.Stop();
                        UpdateInputLabel();
                        selected_messages.Clear();
                        BottomAppBar.IsSticky = false;
                        Functions.CloseBars();
                        proload_body.Offset = 0;
                        proload_body.Can = true;
                        can_check_body_view = false;
                        items_body_proloader.Visibility = Visibility.Visible;
                        items_body_proloader.Margin = new Thickness(items_body_proloader.Margin.Left, items_body_proloader.Margin.Top, items_body_proloader.Margin.Right, -4);
                        // Resetting to 1970 makes the 8-second throttle in Boxer_TextChanged pass
                        // on the first keystroke in the new conversation.
                        last_inputer = new DateTime(1970, 1, 1);
                        nobody.Visibility = Visibility.Collapsed;

                        barer.Visibility = body_content.Visibility = Visibility.Visible;
                        CheckNullerBody();
                        if (bio_my_name.Text == "") { UpdateMyBio(); }

                        bio_our_ava.SetImages(null, null, null, null);
                        bio_our_name.Text = bio_our_onl.Text = "";
                        bio_our_onl_m.Tag = null;
                        bio_our_onl_m.Visibility = Visibility.Collapsed;
                        if (title != null) { bio_our_name.Text = title; }
                        // Ids starting with '-' get the email placeholder avatar. The user-detail
                        // block below also skips them.
                        if (id.Id[0] == '-') {
                            bio_our_ava.SetImages(ImagesCache.Get("Holders/email100"), null, null, null);
                        }
                        Animations.EnterContent(bio_our, 0, 20, false, 1000, 400);

                        ChangeSnappedMode(true);
                        MessagesOperations.LoadInputed(this);
                    }

                    // For non-chat conversations, the profile is fetched only on a switch and only
                    // when no cached header exists.
                    if (id.Type != ConvType.Chat) {
                        if (!updates && !MessagesOperations.HasCache(this)) {
                            string json = await API.users.get(id.Id, "photo_100,photo_max,online,last_seen,sex");
                            JToken data = JToken.Parse(json)["response"][0];
                            // The user may have picked another conversation during the await.
                            // Returning here keeps that conversation's header intact.
                            if (MessageId != null && (id.Id != MessageId.Id || id.Type != MessageId.Type)) { return; } //если уже неактуально
                            bio_our_name.Text = Functions.GetName(data);
                            if (id.Id[0] != '-') {
                                bio_our_ava.SetImages(Functions.GetAva(data, "100"), null, null, null);
                                // An `online` value of "0" leaves the status empty so the
                                // last-seen text below can fill it. Any other value shows
                                // "Online".
                                bio_our_onl.Text = (string)data["online"] == "0" ? "" : "Online";
                                bio_our_onl_m.Visibility = data["online_mobile"] != null ? Visibility.Visible : Visibility.Collapsed;
                                // The Tag carries the sex and the last-seen time string, or null
                                // when `last_seen` is absent.
                                bio_our_onl_m.Tag = new object[] { (string)data["sex"], data["last_seen"] != null ? (string)data["last_seen"]["time"] : null };
                                if (bio_our_onl.Text == "" && data["last_seen"] != null) {
                                    // Sex "1" selects the `lastSeen_F` prefix. Any other value,
                                    // including a missing one, selects `lastSeen_M`.
                                    bio_our_onl.Text = (string)data["sex"] == "1" ? Localizations.lastSeen_F + " " : Localizations.lastSeen_M + " ";
                                    bio_our_onl.Text += Functions.CalcDateWas((string)data["last_seen"]["time"], false, true);
                                    // Platform values 6 and 7 hide the mobile marker. Every other
                                    // value shows it.
                                    bio_our_onl_m.Visibility = (int)data["last_seen"]["platform"] == 6 || (int)data["last_seen"]["platform"] == 7 ? Visibility.Collapsed : Visibility.Visible;
                                }
                            }
                        }
                    } else if (updates || !MessagesOperations.HasCache(this)) {
                        BitmapImage ava1 = null, ava2 = null, ava3 = null, ava4 = null;
                        // One execute call returns a two-element array: the chat with its members,
                        // and the users referenced by the members' `invited_by` fields. The id is
                        // inserted into the script text as is.
                        string execute = "var a=API.messages.getChat({chat_id:" + id.Id + ",fields:\"photo_50,photo_100,photo_max,online\"});var b=API.users.get({\"user_ids\":a.users@.invited_by,fields:\"sex\"});return[a,b];";
                        string json = await API.execute.run(execute);
                        JToken data = JToken.Parse(json)["response"];
                        // Both flags are taken after the await. The response is applied to the
                        // visible header, the cache entry, both, or neither.
                        bool is_current = MessageId != null && id.Id == MessageId.Id && id.Type == MessageId.Type;
                        bool has_cache = MessagesOperations.HasCache(this, id);
                        // In this branch the type is always Chat, so the key is "c" followed by
                        // the id.
                        string key = (id.Type == ConvType.Chat ? "c" : id.Type == ConvType.User ? "d" : "e") + id.Id;
                        if (!is_current && !has_cache) { return; }

                        if (data != null) {
                            Dictionary<string, object[]> chat_members = new Dictionary<string, object[]>();
                            // Maps each inviter id to its name and its sex, with 0 when sex is
                            // missing.
                            Dictionary<string, object[]> inviters = data[1].ToDictionary(x => (string)x["id"], x => new object[] { Functions.GetName(x), x["sex"] != null ? (int)x["sex"] : 0 });
                            foreach (JToken member in data[0]["users"]) {
                                string invited_by = (string)member["invited_by"];
                                // A member whose `invited_by` is not among the inviters throws
                                // here. That exception reaches the outer catch, which triggers the
                                // retry.
                                string inviter_name = (string)inviters[invited_by][0];
                                int inviter_sex = (int)inviters[invited_by][1];
                                // Entry layout: name, 60px avatar, inviter name, admin id, inviter
                                // sex, inviter id, and status. Status is "0" for offline, "1" for
                                // online and "2" for online with `online_mobile` set. A duplicate
                                // member id makes Add throw.
                                chat_members.Add((string)member["id"], new object[] { Functions.GetName(member), Functions.GetAva(member, "60"), inviter_name, (string)data[0]["admin_id"], inviter_sex, invited_by, (int)member["online"] == 0 ? "0" : member["online_mobile"] == null ? "1" : "2" });
                            }

                            // An empty string stands for zero members. Otherwise the count picks
                            // one of three localized noun forms, for example 3 with the matching
                            // member form.
                            string masters = chat_members.Count == 0 ? "" : Functions.GetPadegedPhrase(chat_members.Count, Localizations.member1, Localizations.member2, Localizations.member3);
                            string chat_title = Functions.ToViewText((string)data[0]["title"], TextWrapping.NoWrap);

                            if (is_current) {
                                active_chat_info = chat_members;
                                bio_our_onl.Text = masters;
                                bio_our_name.Text = chat_title;
                            }

                            if (has_cache) {
                                // Cache slots used here: 3 holds members, 4 holds the title and 5
                                // holds the member phrase. Slot 7 gets the avatars further down.
                                cache[key][3] = chat_members;
                                cache[key][5] = masters;
                                cache[key][4] = chat_title;
                            }

                            // A chat photo takes priority when present. At scale 100 the code
                            // reads `photo_100`; at any other scale it reads `photo_200`.
                            if (data[0]["photo_100"] != null) {
                                ava1 = ImagesCache.Get((string)data[0]["photo_" + (StaticObjects.Window.Scale == 100 ? "100" : "200")]);
                            } else {
                                Dictionary<string, JToken> users = data[0]["users"].ToDictionary(x => (string)x["id"], x => x);

                                // The composite avatar depends on the member count. With 3
                                // members, removing the current user leaves 2, shown as two 100px
                                // images. With 4, it leaves 3: one 100px and two 50px images. With
                                // 5 or more, the first four remaining users are shown at 50px.
                                // With 1 or 2 members, nobody is removed.
                                if (users.Count > 0) {
                                    switch (users.Count) {
                                        case 1:
                                            ava1 = Functions.GetAva(users.Values.ElementAt(0), "100");
                                            break;
                                        case 2:
                                            ava1 = Functions.GetAva(users.Values.ElementAt(0), "100");
                                            ava2 = Functions.GetAva(users.Values.ElementAt(1), "100");
                                            break;
                                        case 3:
                                            users.Remove(API.UserId);
                                            ava1 = Functions.GetAva(users.Values.ElementAt(0), "100");
                                            ava2 = Functions.GetAva(users.Values.ElementAt(1), "100");
                                            break;
                                        case 4:
                                            users.Remove(API.UserId);
                                            ava1 = Functions.GetAva(users.Values.ElementAt(0), "100");
                                            ava2 = Functions.GetAva(users.Values.ElementAt(1), "50");
                                            ava3 = Functions.GetAva(users.Values.ElementAt(2), "50");
                                            break;
                                        default:
                                            users.Remove(API.UserId);
                                            ava1 = Functions.GetAva(users.Values.ElementAt(0), "50");
                                            ava2 = Functions.GetAva(users.Values.ElementAt(1), "50");
                                            ava3 = Functions.GetAva(users.Values.ElementAt(2), "50");
                                            ava4 = Functions.GetAva(users.Values.ElementAt(3), "50");
                                            break;
                                    }
                                } else {
                                    ava1 = ImagesCache.Get("Holders/group100");
                                }
                            }
                        } else {
                            // When the response has no data, the group placeholder is used. During
                            // an update, the typing state and the cached member list are also
                            // cleared.
                            ava1 = ImagesCache.Get("Holders/group100");
                            if (updates) {
                                if (is_current) {
                                    active_chat_info.Clear();
                                    inputers.Clear();
                                    input_indicators.Text = "";
                                    input_indicator_cont.Visibility = Visibility.Collapsed;
                                    if (need_update_input_global != null) { need_update_input_global(null, null); }
                                    typing.Stop();
                                    UpdateInputLabel();
                                }

                                if (has_cache) {
                                    cache[key][3] = new Dictionary<string, object[]>();
                                }
                            }
                        }

                        if (is_current) {
                            bio_our_ava.SetImages(ava1, ava2, ava3, ava4);
                        }

                        if (has_cache) {
                            cache[key][7] = new BitmapImage[] { ava1, ava2, ava3, ava4 };
                        }
                    }

                    // LoadCache returns false when nothing is cached, and then LoadBody fetches
                    // the history. Updates never reload the body.
                    if (!updates && !MessagesOperations.LoadCache(this)) {
                        LoadBody();
                    }
                }

                if (!updates) {
                    // The input box gets focus without raising the on-screen keyboard. The 1 ms
                    // delay lets pending UI work finish before focusing.
                    boxer.PreventKeyboardDisplayOnProgrammaticFocus = true;
                    await Task.Delay(1);
                    boxer.Focus(FocusState.Programmatic);
                }
            } catch {
                // Every exception is swallowed here, and only the retry below acts on it.
                failed = true;
            }

            // Retries continue every 500 ms while the page is still actual. Passing `repeat: true`
            // skips the early exit and forces the reset block again.
            if (!failed || !is_actual_page) return;
            await Task.Delay(500);
            SetBody(id, title, updates, refresh: refresh, repeat: true);
        }

        /// <summary>
        /// Copies the global typing list of the open conversation into `inputers`, but only when
        /// that conversation's list entry currently shows its typing indicator.
        /// </summary>
        async void UpdateInputLabel() {
            try {
                foreach (var item in items_conv.ItemsCollection) {
                    ConvId item_id = (ConvId)((FrameworkElement)item.Content).Tag;
                    if (item_id.Type == MessageId.Type && item_id.Id == MessageId.Id && ((MessagesConversation)item.Content).inputs.Visibility == Visibility.Visible) {
                        // This key uses "d" for users and "c" for everything else, unlike the
                        // cache key, which uses "e" for other types.
                        List<MessagesConversation.GlobalInputer> need_list = input_global[(item_id.Type == ConvType.User ? "d" : "c") + item_id.Id];
                        if (item_id.Type == ConvType.Chat) {
                            // For chats, this polls every 10 ms until SetBody fills
                            // `active_chat_info`, the user leaves the conversation, or the page
                            // stops being actual.
                            while (MessageId.Id == item_id.Id && MessageId.Type == item_id.Type && active_chat_info.Count == 0 && is_actual_page) {
                                await Task.Delay(10);
                            }
                            // Each typer's time is inserted or overwritten, so repeated events for
                            // one user keep only the latest time.
                            foreach (var item2 in need_list) {
                                if (inputers.ContainsKey(item2.UserId)) {
                                    inputers[item2.UserId] = item2.Time;
                                } else {
                                    inputers.Add(item2.UserId, item2.Time);
                                }
                            }
                        } else {
                            // Non-chat conversations use only the first entry. An empty list
                            // throws, and the catch below swallows it.
                            if (inputers.ContainsKey(need_list[0].UserId)) {
                                inputers[need_list[0].UserId] = need_list[0].Time;
                            } else {
                                inputers.Add(need_list[0].UserId, need_list[0].Time);
                            }
                        }
                    }
                }
            } catch {
            }
        }

        async void Boxer_TextChanged(object sender, TextChangedEventArgs e) {
            try {
                // Typing activity is sent at most once every 8 seconds while the box is non-empty.
                // For example, keystrokes at 0 s, 5 s and 9 s send at 0 s and 9 s only.
                if (CanSendTyping && boxer.Text != "" && (DateTime.Now - last_inputer).TotalSeconds >= 8) {
                    last_inputer = DateTime.Now; //чтобы не отправлялись пачкой по 10 раз
                    // User conversations pass their id as the user argument, chats pass theirs as
                    // the chat argument, and any other type passes nulls.
                    await API.messages.setActivity(MessageId.Type == ConvType.User ? MessageId.Id : null, MessageId.Type == ConvType.Chat ? MessageId.Id : null, "typing");
                } else {
                    // This return also skips SaveInputed. The draft is therefore saved only after
                    // a typing request was attempted, whether it succeeded or threw.
                    return;
                }
            } catch {
            }

            MessagesOperations.SaveInputed(this);
        }
    }
}
