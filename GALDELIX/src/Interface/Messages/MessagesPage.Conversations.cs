/*
 * Refreshes one conversation row in the conversation list and polls to mark the open conversation
 * as read. UploadConversation finds the row whose Tag matches a ConvId. For a new chat event it
 * reloads the chat's title, member details and avatar; otherwise it fetches the latest message,
 * updates the row's preview and moves the row to its place, or removes it when the history is
 * empty. Failures are retried every 500 ms while is_actual_page holds. CheckReading reschedules
 * itself every second and sends a read mark when the reading flag is set and the conversation is
 * actually on screen.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Messages
{
    public sealed partial class MessagesPage : Common.Controls.AdvancedPage
    {
        #region Conversation
        /// <summary>
        /// Refreshes a conversation: its row in the list and, when it is open, its header (UploadConversation).
        /// </summary>
        public void UpdateConversation(ConvId convId, bool addNew = true, bool cached = false) => UploadConversation(convId, addNew, cached);

        /// <summary>
        /// Matching is by both Id and Type, so a user and a chat with the same numeric id are kept
        /// apart. When no row matches, only the SetBody step below runs.
        /// </summary>
        private async void UploadConversation(ConvId convId, bool addNew = true, bool cached = false)
        {
            // The open body is redrawn when the open conversation gets a new event, or whenever
            // cached is true, even if it is a different conversation.
            if (MessageId != null)
                if ((convId.Id == MessageId.Id && convId.Type == MessageId.Type && addNew) || cached)
                    this.SetBody(convId, null, true, false, false);

            bool has_error = false;

            try
            {
                // Picks the first row whose Tag is a ConvId with the same Id and Type; rows with
                // any other Tag are skipped by the null check.
                var conv = this.items_conv.ItemsCollection.Select(a => new { item = a, id = a.Tag as ConvId }).Where(a => a.id != null && a.id.Id == convId.Id && a.id.Type == convId.Type).Select(a => a.item).FirstOrDefault();
                if (conv != null)
                {
                    var b = (MessagesConversation)conv.Content;
                    if (b != null)
                    {
                        // A single execute call returns the chat and the inviter of each member as
                        // a two-element array, so outp[0] is the chat and outp[1] are the
                        // inviters.
                        if (convId.Type == Common.Helpers.ConvType.Chat && addNew)
                        {
                            var str_ = await API.execute.run("var a=API.messages.getChat({chat_id:" + convId.Id + ",fields:\"photo_50,photo_100,photo_max,online\"});var b=API.users.get({\"user_ids\":a.users@.invited_by,fields:\"sex\"});return[a,b];");
                            JToken outp = JToken.Parse(str_)["response"];
                            ChatAva chatava = (ChatAva)b.Children[1];
                            if (outp != null && outp.Type != JTokenType.Boolean)
                            {
                                var t = outp[0];
                                ((TextBlock)((Grid)b.Children[2]).Children[0]).Text = Functions.ToViewText((string)t["title"], TextWrapping.NoWrap);
                                var temp_c = new Dictionary<string, object[]>();
                                // Inviters are keyed by id so each member's invited_by can be
                                // looked up. A member whose inviter is missing from that list
                                // makes the lookup throw, which goes to the retry path.
                                var temp_d = outp[1].ToDictionary(a => (string)a["id"], a => new object[] { Functions.GetName(a, null), (int)a["sex"] });
                                foreach (var q in t["users"])
                                {
                                    string invby = (string)q["invited_by"];
                                    // Each member's entry holds, in order: name, 60 px avatar,
                                    // inviter name, chat admin id, inviter sex, inviter id and
                                    // online state. The online state is "0" when offline, "2" when
                                    // online_mobile is present and "1" otherwise.
                                    temp_c.Add((string)q["id"], new object[] { Functions.GetName(q, null), Functions.GetAva(q, "60"), (string)temp_d[invby][0], (string)t["admin_id"], (int)temp_d[invby][1], invby, (int)q["online"] == 0 ? "0" : q["online_mobile"] == null ? "1" : "2" });
                                }
                                this.active_chat_info = temp_c;

                                var users = t["users"].ToList();
                                // Members that carry an activity field are collected by id and
                                // name. They become the row's list of members currently typing.
                                b.inputers = users.Where(a => a["activity"] != null).ToDictionary(a => (string)a["id"], a => (string)temp_c[(string)a["id"]][0]);

                                // Up to four slots for a composite avatar; slots left null are
                                // passed to SetImages as empty.
                                BitmapImage[] c = new BitmapImage[4];
                                // With no chat photo the avatar is built from members. With 1 or 2
                                // members it uses each of them. With 3 it drops the first member
                                // whose user_id token equals invited_by and shows two. With 4 it
                                // shows three, and with 5 or more it shows four.
                                if (t["photo_50"] == null)
                                {
                                    if (users.Count > 0)
                                    {
                                        switch (users.Count)
                                        {
                                            case 1: c[0] = Functions.GetAva(users[0], "50"); break;
                                            case 2: c[0] = Functions.GetAva(users[0], "50"); c[1] = Functions.GetAva(users[1], "50"); break;
                                            case 3:
                                                {
                                                    // The break right after Remove stops the
                                                    // enumeration, so the changed list is never
                                                    // enumerated again.
                                                    foreach (var c1 in users.Where(a => a["user_id"] == a["invited_by"]))
                                                    { users.Remove(c1); break; }
                                                    c[0] = Functions.GetAva(users[0], "50");
                                                    c[1] = Functions.GetAva(users[1], "50");
                                                }
                                                break;
                                            case 4:
                                                {
                                                    foreach (var c1 in users.Where(a => a["user_id"] == a["invited_by"]))
                                                    { users.Remove(c1); break; }
                                                    c[0] = Functions.GetAva(users[0], "50");
                                                    c[1] = Functions.GetAva(users[1], "50", true, true);
                                                    c[2] = Functions.GetAva(users[2], "50", true, true);
                                                }
                                                break;
                                            default:
                                                {
                                                    foreach (var c1 in users.Where(a => a["user_id"] == a["invited_by"]))
                                                    { users.Remove(c1); break; }
                                                    c[0] = Functions.GetAva(users[0], "50", true, true);
                                                    c[1] = Functions.GetAva(users[1], "50", true, true);
                                                    c[2] = Functions.GetAva(users[2], "50", true, true);
                                                    c[3] = Functions.GetAva(users[3], "50", true, true);
                                                }
                                                break;
                                        }
                                    }
                                    else c[0] = ImagesCache.Get((string)t["photo_" + ((StaticObjects.Window.Scale != 100) ? "100" : "50")]);
                                }
                                else c[0] = ImagesCache.Get((string)t["photo_" + ((StaticObjects.Window.Scale != 100) ? "100" : "50")]);
                                // An empty users array overrides any photo chosen above with the
                                // group placeholder.
                                if (!t["users"].HasValues) c[0] = ImagesCache.Get("Holders/group50");
                                chatava.SetImages(c[0], c[1], c[2], c[3]);
                            }
                            else chatava.SetImages(ImagesCache.Get("Holders/group50"), null, null, null);
                        }
                        // When addNew is false, the row is rebuilt from the last message. For
                        // chats the script also loads the sender and action_mid users, so
                        // outp_[1][0] is the sender and outp_[1][1] is the action's target.
                        if (!addNew)
                        {
                            bool action_isset = false;

                            string str = await API.execute.run("var a=API.messages.getHistory({count:1," + ((convId.Type != Common.Helpers.ConvType.Chat) ? "user_id:" : "chat_id:") + convId.Id + "});var b=[];" + ((convId.Type == Common.Helpers.ConvType.Chat) ? "b=API.users.get({user_ids:a.items[0].user_id+\",\"+a.items[0].action_mid,fields:\"photo_50,photo_100,first_name_acc,last_name_acc\"});" : "") + "return[a,b];");
                            JToken outp_ = JToken.Parse(str)["response"];

                            if (outp_[0]["items"].HasValues)
                            {
                                var t = outp_[0]["items"][0];
                                var snippet = MessagesConversation.GetConvHint(t);
                                if (t["action"] != null)
                                {
                                    var temp_dict = outp_[1][0];
                                    var temp_user = outp_[1][1];
                                    var temp_ = new Dictionary<string, object[]>();
                                    // Each user entry is name, sex (0 when absent) and accusative
                                    // name ("" when absent); GetActionMessageHint reads this
                                    // dictionary to phrase service messages.
                                    temp_.Add((string)temp_dict["id"], new object[] { Functions.GetName(temp_dict), temp_dict["sex"] != null ? (int)temp_dict["sex"] : 0, temp_dict["first_name_acc"] != null ? Functions.GetName(temp_dict, "acc") : "" });
                                    temp_.Add((string)temp_user["id"], new object[] { Functions.GetName(temp_user), temp_user["sex"] != null ? (int)temp_user["sex"] : 0, temp_user["first_name_acc"] != null ? Functions.GetName(temp_user, "acc") : "" });
                                    snippet = (string)MessagesMessage.GetActionMessageHint(t, temp_)[0];
                                }

                                int date = (int)t["date"];
                                // The status mark comes from read_state and out. An unread
                                // incoming message gives "bck" and an unread outgoing one gives
                                // "arrow"; a read incoming one gives "none" and a read outgoing
                                // one gives "ok". The sender's avatar is shown only for chats.
                                b.UpdateMessage((string)t["id"], GetDate(date, false), convId.Type == Common.Helpers.ConvType.Chat ? Functions.GetAva(outp_[1][0], "50") : null, Functions.ToViewText((string)t["body"], TextWrapping.NoWrap), snippet, (string)t["read_state"] == "0" ? (string)t["out"] == "0" ? "bck" : "arrow" : (string)t["out"] == "0" ? "none" : "ok", date, null, conv);

                                // Only the first matching row is used, because of the break. If it
                                // is not conv itself, conv is put at that row's index, shifted
                                // down by one when conv sat above it, under a reorder transition.
                                foreach (var c in this.items_conv.ItemsCollection.Where(a => a.Tag is ConvId && ((ConvId)a.Tag).Id == convId.Id && ((ConvId)a.Tag).Type == convId.Type))
                                {
                                    int i = this.items_conv.ItemsCollection.IndexOf(conv);
                                    int i1 = this.items_conv.ItemsCollection.IndexOf(c);

                                    if (i != i1)
                                    {
                                        this.items_conv.ChildrenTransitions = new TransitionCollection { new ReorderThemeTransition() };
                                        this.ClearConvAnims();
                                        this.items_conv.ReplaceItem(i1 - (i < i1 ? 1 : 0), conv);
                                    }

                                    action_isset = true;

                                    break;
                                }
                            }

                            // No history was returned, so the row is faded out and removed after
                            // the 200 ms animation. Offset is lowered by one so the next page load
                            // does not skip a conversation.
                            if (!action_isset)
                            {
                                Animations.RemovingAnimation(conv.Content);
                                await Task.Delay(200);
                                this.items_conv.RemoveItem(conv);
                                this.CheckConvNuller();
                                this.proload_conv.Offset--;
                            }
                        }
                    }
                }

            }
            catch { has_error = true; }

            // Any exception above leads here. The same call is repeated after 500 ms, with the
            // same arguments, for as long as the page stays current.
            if (has_error && this.is_actual_page)
            {
                await Task.Delay(500);
                this.UpdateConversation(convId, addNew, cached);
            }
        }

        /// <summary>
        /// Clears the ReorderThemeTransition set by UploadConversation after 100 ms, so later list
        /// changes are not animated as reorders.
        /// </summary>
        private async void StabilizeConversations()
        {
            await Task.Delay(100);
            this.items_conv.ChildrenTransitions = new TransitionCollection();
        }
        #endregion
        #region Reading
        /// <summary>
        /// Polling loop: each run waits one second and calls itself again while is_actual_page is
        /// true.
        /// </summary>
        private async void CheckReading()
        {
            // Marking needs the reading flag, a visible window and this page as the frame's
            // current page.
            bool has_current_conv =
                reading &&
                StaticObjects.Window.IsVisible &&
                StaticObjects.RootFrame.HasCurrentPage &&
                StaticObjects.RootFrame.CurrentPage.Page == this;

            // At a content width of 920 or less, a horizontal offset below 100 counts as the
            // message body being off screen, so nothing is marked.
            if (StaticObjects.Window.ContentWidth <= 920 && this.general_viewer.HorizontalOffset < 100)
                has_current_conv = false;

            if (has_current_conv)
            {
                // The flag is cleared before the request, so the next tick does not send it again.
                // A failed request is not retried until reading is set again.
                reading = false;

                try
                {
                    // The message id is element 0 of the Tag array on the last row of items_body.
                    // The conversation id goes in the user slot for user conversations and in the
                    // chat slot for chats.
                    await API.messages.markAsRead((string)((object[])((FrameworkElement)this.items_body.ItemsCollection[this.items_body.ItemsCollection.Count - 1].Content).Tag)[0], MessageId.Type != ConvType.Chat ? MessageId.Id : null, MessageId.Type == ConvType.Chat ? MessageId.Id : null);
                }
                catch
                { }
            }

            await Task.Delay(1000);
            if (this.is_actual_page)
                this.CheckReading();
        }
        #endregion
    }
}
