/*
 * Runs the comment form of a media view page: it opens the sticker panel, keeps the form placed
 * against the visible content, sizes it around the text box and attachments, and posts comments.
 * Send builds one execute script that adds the comment and reads back the newest comment and user
 * names. It then appends that comment to the page's item list and rebuilds the form through
 * ClearForm. All state lives on the MediaViewPage passed in. can_send_comments stops a second text
 * send while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using GALDELIX.Interface.Picker;
using GALDELIX.Interface.Publishing;
using GALDELIX.Interface.Smiles;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using GALDELIX.Common.Services;
using Windows.UI.Popups;
using Windows.UI;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Interface.MediaView
{
    public static partial class MediaViewForm
    {
        public async static void OpenSmiles(MediaViewPage page,string set_id)
        {
            // Stops when CheckStickers returns true for the set, or when the full form is not
            // shown.
            if (await SmilesPage.CheckStickers(set_id)||!page.fullform)
                return;

            // A picked sticker goes to Send, which skips the empty-text and in-progress checks.
            // Because a sticker send never calls ClearForm, typed text and attachments stay in the
            // form.
            new SmilesPage().Show(page.smilespanel, page.boxer, (t) =>
            {
                Send(page, t);
            },set_id);
        }

        public async static void GoUpdateForm(Grid form,MediaViewPage page,bool express=false)
        {
            bool noscrl = false;
            bool scroll = true;
            // The loop ends once the page gets another form or stops being the actual page, so
            // each new form needs its own loop.
            while ((form == page.form && page.is_actual_page) && scroll)
            {
                if (page.popupp.IsOpen)
                {
                    if (page.form == null)
                        return;

                    // When the viewer sits above a threshold near the bottom (38 when the border's
                    // top margin is 30, else 108) and can scroll, the form is pinned to the window
                    // bottom. For example, windowh 800 and form height 120 give a top margin of
                    // 680.
                    if (page.viewer.VerticalOffset < page.viewer.ScrollableHeight
                        - (page.brd.Margin.Top == 30 ? 38 : 108) && page.viewer.ScrollableHeight != 0)
                    {
                        page.form.Margin = new Thickness(page.form.Margin.Left, page.windowh - page.form.Height, 0, 0);
                    }
                    else
                    {
                        var openedh = page.viewer.ScrollableHeight;
                        var new_margin = page.windowh - page.form.Height;

                        // A scrollable height of zero means the content is shorter than the
                        // window, so the form is placed against the centred content instead.
                        if (openedh == 0)
                        {
                            page.brd.UpdateLayout();
                            // Polls every 10 ms until layout gives the border a height, because
                            // the centring below is computed from ActualHeight.
                            while (page.brd.ActualHeight == 0)
                            {
                                await Task.Delay(10);
                                page.brd.UpdateLayout();
                            }

                            var page_actual_h = page.brd.ActualHeight;
                            if (page_actual_h > GALDELIX.Common.Core.StaticObjects.Window.Height - (page.brd.Margin.Top * 2))
                                page_actual_h += 28;
                            // With windowh 800, content 400 and form 120, the content spans 200 to
                            // 600. This gives (800 - 400) / 2 + 400 - 120 = 480, so the form's
                            // bottom lines up with the content's bottom.
                            new_margin = Math.Round((page.windowh - page_actual_h) / 2 + page_actual_h - page.form.Height);
                            if (page.viewer.ScrollableHeight > 0)
                            {
                                if (form == null || form.Visibility == Visibility.Collapsed)
                                    new_margin += 13;
                            }
                        }

                        page.form.Margin = new Thickness(page.form.Margin.Left, new_margin, 0, 0);
                    }

                    page.holder.Visibility = page.form.Visibility = Visibility.Visible;
                    page.InputOnShowing(null, null);
                }

                // In express mode the body runs once and the loop ends.
                if (express)
                    scroll = false;

                // The first pass waits 10 ms and every later pass waits 100 ms.
                await Task.Delay(noscrl ? 100 : 10);
                noscrl = true;
            }
        }

        static void ClearForm(MediaViewPage page)
        {
            // The indices are read before removal so that CreateForm can put the new form and
            // holder back at the same positions.
            int formind = page.back.Children.IndexOf(page.form);
            int holderind = page.grid.Children.IndexOf(page.holder);
            page.back.Children.Remove(page.form);
            page.grid.Children.Remove(page.holder);

            page.attachs = null;
            page.answer = null;
            page.form_bottom = null;
            page.smilespanel = null;
            page.boxer.atts = null;
            page.boxer.hoverPressed = null;
            page.boxer.media = null;
            page.boxer.tagss.Clear();
            CreateForm(page,formind, holderind);
            // OpenSmiles does nothing while fullform is false.
            page.fullform = false;
        }

        public async static void Send(MediaViewPage page,string sticker=null)
        {
            // A text send needs no request in progress (cts is null), sending allowed, and either
            // attachments or non-empty text.
            if (sticker == null && (page.cts != null || !page.can_send_comments || (page.attachs.Children.Count == 0&&page.boxer.Text==""))) return;

            // The flag is cleared before the request. It is set again at the end, except when a
            // successful topic-start send returns early.
            page.can_send_comments = false;
            try
            {
                // Joins the attachment grids' Tag strings with AddToPoint, starting from an empty
                // string.
                string attas = page.attachs.Children.Cast<Grid>().Select(a => (string)a.Tag).Aggregate("", (current, tg) => current.AddToPoint(tg));
                string method = "wall.addComment";
                string methodprefx = "post_id";
                string methodtext = "text";
                string methodget = "wall";
                // Wall is the default; photo and video change the method name, the id parameter
                // and the text parameter.
                if (page.mode == "photo")
                {
                    method = "photos.createComment";
                    methodprefx = "photo_id";
                    methodtext = "message";
                    methodget = "photos";
                }
                if (page.mode == "video")
                {
                    method = "video.createComment";
                    methodprefx = "video_id";
                    methodtext = "message";
                    methodget = "video";
                }
                // The script adds the comment (a) and reads one comment sorted newest first (b).
                // It then looks up the reply and author users in dative case (c) and returns [b,
                // c, a], so index 2 holds the add result.
                string response = "var a=API." + method + "({owner_id:" + page.owner_id + "," + methodprefx + ":" + page.id + "," + methodtext + ":\"" + page.boxer.Text.PrepareForExecute() + "\",reply_to_comment:\"" + page.answer + "\",attachments:\"" + attas + "\"" + (sticker == null ? "" : ",sticker_id:" + sticker) + (page.access_key == null ? "" : ",access_key:\"" + page.access_key + "\"") + "});var b=API." + methodget + ".getComments({owner_id:" + page.owner_id + "," + methodprefx + ":" + page.id + ",need_likes:1,count:1,photo_sizes:1,extended:1,sort:\"desc\"" + (page.access_key == null ? "" : ",access_key:\"" + page.access_key + "\"") + "});var c=API.users.get({user_ids:b.items@.reply_to_user+b.items@.from_id,name_case:\"dat\"}); return[b,c,a];";
                if (page.mode == "topic")
                {
                    // The topic variant uses board calls keyed by group_id and topic_id, without a
                    // reply target or access key.
                    response = "var a=API.board.addComment({group_id:" + page.owner_id + ",topic_id:" + page.id + ",text:\"" + page.boxer.Text.PrepareForExecute() + "\",attachments:\"" + attas + "\"" + (sticker == null ? "" : ",sticker_id:" + sticker) + "});var b=API.board.getComments({group_id:" + page.owner_id + ",topic_id:" + page.id + ",need_likes:1,count:1,photo_sizes:1,extended:1,sort:\"desc\"});var c=API.users.get({user_ids:b.items@.from_id,name_case:\"dat\"});return[b,c,a];";
                }
                string megaresponse = await GALDELIX.Common.Core.API.execute.run(response);
                var resp = Newtonsoft.Json.Linq.JToken.Parse(megaresponse)["response"];
                // For a topic start, success only means a response was returned; the page is
                // reversed instead of appending a comment.
                if (page.mode == "topic" && page.topic_start)
                {
                    if (resp != null)
                        page.Reverse(null, null);
                    else
                    {
                        Error();
                        page.can_send_comments = true;
                    }
                    return;
                }
                // Only wall mode checks for a comment_id. The other modes go straight on, and a
                // failed add surfaces through the catch below.
                if (page.mode == "photo" || page.mode == "video" || page.mode == "topic" || resp[2]["comment_id"] != null)
                {

                    // Dative-case names from c, keyed by user id.
                    var dict_profiles = resp[1].ToDictionary(u => (string)u["id"], u => Functions.GetName(u));

                    resp = resp[0];
                    var groups = resp["groups"];

                    var profiles = resp["profiles"].ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u), Functions.GetAva(u, "50"), Functions.GetAva(u, "100") });

                    // Groups are keyed as "-" plus their id, so they cannot clash with user ids in
                    // the same dictionary.
                    foreach (var u in groups)
                    {
                        profiles.Add("-" + (string)u["id"], new object[] { Functions.ToViewText((string)u["name"], TextWrapping.NoWrap), Functions.GetAva(u, "50", false), Functions.GetAva(u, "100", false) });
                    }

                    // Sorting newest first with count 1 makes items[0] the comment just added.
                    page.items.AddItems(new List<GALDELIX.Common.Controls.ItemsViewItem> { MediaViewComment.GetComment(resp["items"][0], profiles, dict_profiles, page) });
                    page.proload.Offset++;
                    page.comments_count++;
                    page.bck.Visibility = page.bck_pro.Visibility = Visibility.Collapsed;
                    page.bck_progr.Visibility = Visibility.Visible;
                    page.CheckCommentsNuller();

                    if (sticker == null)
                        ClearForm(page);

                    page.viewer.UpdateLayout();
                    // Layout is updated first so that ScrollableHeight includes the new comment
                    // before scrolling to the end.
                    page.viewer.ChangeView(null, page.viewer.ScrollableHeight, null);
                }
                else
                    Error();

            }
            catch
            {
                // Any failure, such as a missing response or index, shows the same message.
                Error();
            }
            page.can_send_comments = true;
        }

        static async void Error()
        {
            // Callers do not await this, so the message shows while Send goes on.
            await Functions.GetSimpleMessage(Localizations.PostingOfThisCommentFailed).ShowAsync();
        }

        public static void CheckAttachs(MediaViewPage page)
        {
            page.boxer.UpdateLayout();

            // Attachments sit below the text box, at top 30 plus the box height.
            page.attachs.Margin = new Thickness(92, 30 + page.boxer.ActualHeight, 0, 0);
            // A box of 40 with attachments gives 79 + 40 + 119 = 238, and the holder becomes 236.
            page.form.Height = 79 + page.boxer.ActualHeight + ((page.attachs.Children.Count == 0) ? 0 : 119);

            // The link is hidden when there are exactly two attachments.
            page.hyper.Visibility = page.attachs.Children.Count == 2 ? Visibility.Collapsed : Visibility.Visible;
            page.holder.Height = page.form.Height - 2;
        }
    }
}
