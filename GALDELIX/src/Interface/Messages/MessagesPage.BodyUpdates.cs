/*
 * Loads and refreshes the message pane of the open conversation, toggles message selection for the
 * bottom app bar, and keeps the typing indicator current. UpdateBody fetches one page of history
 * in a single execute request, turns it into message or service views, and puts them at the top of
 * items_body while holding the scroll position. ClearAndLoadBody resets paging, selection and
 * cache, reloads the conversation list, waits for its first page, then reopens the current
 * conversation and reconnects long polling. RunInputUpdater reschedules itself every 750 ms while
 * the page is current, removing typing entries older than six seconds.
 */
using Bing.Maps;
using HockeyApp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.Foundation;
using Windows.UI.Input;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Interface.Messages
{
    public sealed partial class MessagesPage: AdvancedPage
    {
        /// <summary>
        /// Loads the next page of older messages of the open conversation (UpdateBody).
        /// </summary>
        public void LoadBody() => UpdateBody();

        /// <summary>
        /// Being async void, callers cannot await this method; any exception in the try block turns
        /// into a retry below instead.
        /// </summary>
        public async void UpdateBody()
        {
            bool failed = false;
            try
            {
                int noted = items_body.ItemsCollection.Count;
                var height = viewer_body.ScrollableHeight;
                var id = MessageId;
                // One execute call does three things: it reads history from proload_body.Offset,
                // for chats it fetches the users who sent or acted in those messages, and it marks
                // the conversation read from the first returned item's id.
                var response = await API.execute.run("var a=API.messages.getHistory({offset:" + proload_body.Offset + ",count:" + partion + ",photo_sizes:1," +
                    (MessageId.Type == ConvType.Chat ? "chat_id:" : "user_id:") + MessageId.Id + "});var b=" + (MessageId.Type == ConvType.Chat ? "API.users.get({user_ids:a.items@.user_id+a.items@.action_mid,fields:\"photo_50,photo_100,sex,first_name_acc,last_name_acc\"})" : "[]") + ";var c=API.messages.markAsRead({" + (MessageId.Type == ConvType.Chat ? "chat_id:" : "user_id:") + MessageId.Id + ",start_message_id:a.items[0].id});return[a,b,c];");
                JToken jResponse = JToken.Parse(response)["response"];
                // The conversation may have changed while awaiting; the response is then dropped
                // without a retry, because a plain return does not set failed.
                if (id.Id != MessageId.Id || id.Type != MessageId.Type)
                    return;
                items_body.MaxHeight = double.PositiveInfinity;
                Dictionary<string, object[]> users = null;
                // Each user id maps to name, 50 px avatar, sex (0 when missing) and accusative
                // name ("" when missing); for non-chat conversations users stays null.
                if (MessageId.Type == ConvType.Chat)
                    users = jResponse[1].ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u, null), Functions.GetAva(u, "50", true, false),
                        u["sex"] != null ? (int)u["sex"] : 0,
                        u["first_name_acc"] != null ? Functions.GetName(u, "acc") : "" });
                // View checks stay off while items are inserted and the scroll is restored, and
                // come back on near the end of the try block.
                can_check_body_view = false;
                List<ItemsViewItem> values = new List<ItemsViewItem>();
                foreach (JToken jMessage in jResponse[0]["items"])
                {
                    Grid general;
                    double mheight;
                    if (jMessage["action"] == null)
                    {
                        var messageClass = new MessagesMessage(jMessage, users, MessageId, hoverPressed, this, null);
                        mheight = Functions.GetRealSize(messageClass).Height;
                        // Slot 6 of this array is the selection flag that SelectButton toggles;
                        // only normal messages get this seven-slot Tag and a Holding handler.
                        messageClass.Tag = new object[] { (string)jMessage["id"], new DateTime(1970, 1, 1).AddSeconds((int)jMessage["date"]).ToLocalTime(),
                            (string)jMessage["from_id"], mheight, (int)jMessage["out"], false, false };
                        new LongRightTapped(messageClass).Holding += (s, a) => SelectButton(messageClass);
                        messageClass.Tapped += GeneralOnTapped;
                        general = messageClass;
                    }
                    else
                    {
                        var getHint = MessagesMessage.GetActionMessageHint(jMessage, users);
                        general = new MessagesService((Paragraph)getHint[1], this)
                        {
                            Tag = new object[] { (string)jMessage["id"], new DateTime(1970, 1, 1).AddSeconds((int)jMessage["date"]).ToLocalTime() }
                        };
                        // Service (action) messages are not measured and always take a fixed 36
                        // px.
                        mheight = 36;
                    }
                    // Inserting each item at index 0 reverses the response order inside values
                    // before the whole batch goes to the top of the list.
                    values.Insert(0, new ItemsViewItem()
                    {
                        Content = general,
                        FixedHeight = mheight
                    });
                }
                items_body.InsertItems(0, values);
                proload_body.Offset += partion;
                // For example, with count 45 and partion 20, Offset goes 20, 40, 60, so Can stays
                // true after the first two loads and turns false after the third.
                proload_body.Can = (int)jResponse[0]["count"] > proload_body.Offset;
                items_body_proloader.Visibility = proload_body.Can ? Visibility.Visible : Visibility.Collapsed;
                items_body_proloader.Margin = new Thickness(items_body_proloader.Margin.Left, items_body_proloader.Margin.Top,
                    items_body_proloader.Margin.Right, items_body.ItemsCollection.Count == 0 ? -4 : 8);
                CheckNullerBody();
                JToken jUnreaded = jResponse[0]["unread"];
                // The unread count is taken only from the first page of a conversation.
                if (noted == 0 && jUnreaded != null)
                    unreaded = (int)jUnreaded;
                MessagesOperations.CheckIntervals(this);
                viewer_body.UpdateLayout();
                // Later pages keep the same message in view: with an old scrollable height of 1000
                // at offset 0 and a new one of 1800, the view moves to 800. The first page scrolls
                // to the bottom instead.
                viewer_body.ChangeView(null, noted > 0 ? viewer_body.ScrollableHeight - height + viewer_body.VerticalOffset : viewer_body.ScrollableHeight, null, true);
                if (noted == 0)
                    Animations.EnterContent(items_body, 0, 10, false, 1000, 400);
                // Forward views collected while building the messages are updated here, then the
                // shared list is emptied.
                MessagesMessage.UpdateFwds(MessagesMessage.fwd_objects.ToList(), this);
                MessagesMessage.fwd_objects.Clear();
                can_check_body_view = true;
                // On the first page, only the first matching entry in the conversation list is
                // updated.
                if (noted == 0)
                    foreach (ItemsViewItem item in items_conv.ItemsCollection.Where(X => X.Tag is ConvId && ((ConvId)X.Tag).Id == id.Id && ((ConvId)X.Tag).Type == id.Type))
                    {
                        ((MessagesConversation)item.Content).UpdateMessage(null, null, null, null, null, null, 0, "0", item);
                        break;
                    }
                // When fewer messages are unread than a page holds, the view jumps to 25 px above
                // the first service item that has four children.
                if (jUnreaded != null && (int)jUnreaded < partion)
                    foreach (var item in items_body.ItemsCollection.Where(v => v.Content.GetType() == typeof(MessagesService) && ((Panel)v.Content).Children.Count == 4))
                    {
                        viewer_body.UpdateLayout();
                        viewer_body.ChangeView(null, Canvas.GetTop(item.View) - 25, null, true);
                        break;
                    }
            }
            catch
            {
                failed = true;
            }
            // A failed load retries after 500 ms through LoadBody, repeating for as long as the
            // page stays current.
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                LoadBody();
            }
        }

        public async void ClearAndLoadBody()
        {
            // updating_session is incremented before anything is cleared or reloaded.
            updating_session++;

            // Both lists start again from offset 0 and cannot load more until their loads set Can
            // again.
            proload_body.Offset = proload_conv.Offset = 0;
            proload_body.Can = proload_conv.Can = false;

            ClearSelection();
            items_conv.ClearItems();
            items_body.ClearItems();
            cache.Clear();

            conv_proload.Visibility = items_body_proloader.Visibility = Visibility.Visible;

            LoadConvs();
            CheckConvNuller();
            CheckNullerBody();
            
            // Wait until the conversation list has loaded its first page (LoadConvs puts Load_Id
            // back to -1 when it is done, also when the list is empty or the load failed) before
            // reopening the current conversation.
            while (proload_conv.Load_Id >= 0)
                await Task.Delay(100);

            // SetBody runs only when a conversation was open, using the name still shown in
            // bio_our_name.
            if (this.MessageId != null)
                this.SetBody(this.MessageId, bio_our_name.Text, false, true, false);

            // Long polling reconnects last, after the lists have been reset and reloaded.
            MessagesLongPoll.LongPollConnect(this, false);
        }
        public async void SelectButton(MessagesMessage message)
        {
            TopAppBar.IsOpen = false;
            // Slot 6 of the message Tag records whether the message is selected; each call flips
            // it and keeps selected_messages in step.
            if (!(bool)((object[])message.Tag)[6])
            {
                message.SetSelection(true);
                ((object[])message.Tag)[6] = true;
                selected_messages.Add(message);
                BottomAppBar.IsOpen = BottomAppBar.IsSticky = true;
            }
            else
            {
                message.SetSelection(false);
                ((object[])message.Tag)[6] = false;
                selected_messages.Remove(message);
                await Task.Delay(1);
                // Once the last selection is removed, the bottom bar stops being sticky and the
                // bars close; otherwise it stays open and sticky.
                if (selected_messages.Count == 0)
                {
                    BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
                else
                    BottomAppBar.IsOpen = BottomAppBar.IsSticky = true;
            }
            // Called on both paths, so the app bar is refreshed after every toggle.
            AppBar_OnOpened(null, null);
        }

        public async void RunInputUpdater()
        {
            try
            {
                var stopped = new List<ConvId>();
                // Keys in input_global start with 'd' for a direct conversation and otherwise a
                // chat, followed by the id; each list holds entries with a Time.
                for(int i = 0; i < input_global.Keys.Count; i++)
                {
                    var key = input_global.Keys.ToList()[i];
                    for(int j = 0; j != -1 && j < input_global[key].Count; j++)
                    {
                        // Entries older than six seconds are removed, and every removal adds that
                        // conversation to stopped, so a conversation can appear there more than
                        // once.
                        if((DateTime.Now - input_global[key][j].Time).TotalSeconds > 6)
                        {
                            input_global[key].RemoveAt(j);
                            if (input_global[key].Count == 0)
                            {
                                input_global.Remove(key);
                                i = -1;
                                // Setting j to -2 makes it -1 after the increment, so the inner
                                // loop stops on the j != -1 test before it looks up the removed
                                // key; i = -1 restarts the outer scan over the changed key set.
                                j = -2;
                            }
                            else
                            {
                                if (input_global[key].Count > j)
                                    input_global[key].RemoveAt(j);
                                // j becomes 0 after the increment, so the same list is scanned
                                // again from its start.
                                j = -1;
                            }
                            stopped.Add(new ConvId()
                            {
                                Id = key.Remove(0, 1),
                                Type = key[0] == 'd' ? ConvType.General : ConvType.Chat
                            });
                        }
                    }
                }
                // A second pass drops any key whose list is empty, restarting after each removal.
                for (int i = 0; i < input_global.Keys.Count; i++)
                {
                    var key = input_global.Keys.ToList()[i];
                    if(input_global[key].Count == 0)
                    {
                        input_global.Remove(key);
                        i = -1;
                    }
                }
                if (need_update_input_global != null)
                    foreach (ConvId id in stopped)
                        need_update_input_global(null, id);
                // inputers maps a typing user's key to their last typing time and uses the same
                // six-second limit; removing an entry restarts the scan.
                for (int i = 0; i < inputers.Keys.Count; i++)
                {
                    var key = inputers.Keys.ToArray()[i];
                    if ((DateTime.Now - inputers[key]).TotalSeconds > 6)
                    {
                        inputers.Remove(key);
                        i = -1;
                    }
                }
                if (inputers.Count > 0)
                {
                    // With one typer in a non-chat conversation, the text is the part of the
                    // header name up to its first space; a name with no space gives an empty
                    // string there. In a chat it uses the first slot of active_chat_info for that
                    // user. With several typers, names go through AppendChatMemberName and commas
                    // become ", ".
                    input_indicators.Text = "      " + (inputers.Count == 1 ? (MessageId.Type != ConvType.Chat ?
                        bio_our_name.Text.Remove(bio_our_name.Text.IndexOf(' ') + 1) + Localizations.isTyping :
                        ((string)active_chat_info[inputers.Keys.ToArray()[0]][0]) + " " + Localizations.isTyping) :
                        inputers.Keys.Aggregate("", AppendChatMemberName).Replace(",", ", ") + " " + Localizations.areTyping) + "..";
                    input_indicator_cont.Visibility = Visibility.Visible;
                    if (need_update_input_global != null)
                        need_update_input_global(null, MessageId);
                    typing.Start();
                }
                else
                {
                    input_indicators.Text = "";
                    input_indicator_cont.Visibility = Visibility.Collapsed;
                    if (need_update_input_global != null)
                        need_update_input_global(null, MessageId);
                    typing.Stop();
                }
            }
            catch { }

            await Task.Delay(750);

            // Every pass schedules the next one, whether it succeeded or failed, until
            // is_actual_page is false.
            if (is_actual_page)
                RunInputUpdater();
        }
    }
}
