/*
 * Turns a JSON array of feedback entries into a list of ItemsViewItem rows. Grouped likes, shares,
 * follows and friend acceptances are built with FeedbackFeeds.GetAvasFeed, while comments,
 * replies, mentions and wall posts are built with FeedbackFeeds.GetPostFeed. Per-sender data comes
 * from the profiles dictionary, keyed by id string, whose arrays are read as a string at index 0,
 * a BitmapImage at index 1 and an int at index 2. When express is null the loop also keeps paging
 * state on the FeedbackPage. A divider row is inserted where already-viewed entries begin, and
 * page, lenta, viewer and page.hoverPressed are only passed through to the feed builders.
 */
using Bing.Maps;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Interface.Feedback;

namespace GALDELIX.Interface.Feedback
{
    /// <summary>
    /// Stateless holder for the single conversion method; everything it changes lives on the
    /// FeedbackPage argument and the ref flag.
    /// </summary>
    public static class FeedbackData
    {
        /// <summary>
        /// Walks it in order and returns one row per recognised entry, plus divider rows.
        /// last_viewed is a date threshold where -1 means no divider; it is passed by value, so
        /// resetting it inside affects only this call. can_walls_add is set to false for the caller
        /// when paging stops. Any from_id absent from profiles makes the dictionary lookup throw
        /// KeyNotFoundException.
        /// </summary>
        public static List<ItemsViewItem> Get(JToken it, Dictionary<string, object[]> profiles, FeedbackPage page, JToken express, int last_viewed, ref bool can_walls_add, ItemsView lenta, ScrollViewer viewer)
        {
            var items = new List<ItemsViewItem>();
            foreach (var a in it)
            {
                // Paging bookkeeping runs only when express is null. In that mode entries are
                // expected in non-increasing date order, and page.last_date holds the oldest date
                // accepted so far.
                if (express == null)
                {
                    var date = (int)a["date"];
                    // An entry newer than page.last_date ends the walk: further loading is
                    // switched off on page.proload and through can_walls_add, and the rest of the
                    // batch is dropped. Example: with last_date 1000 and dates 990, 980, 985, rows
                    // are built for 990 and 980, then the walk stops at 985 with last_date left at
                    // 980.
                    if (date > page.last_date)
                    {
                        page.proload.Can = false;
                        can_walls_add = false;
                        break;
                    }

                    // Each accepted entry lowers last_date and re-enables loading, so the next
                    // entry or batch is compared against this date.
                    page.last_date = date;
                    page.proload.Can = true;
                }

                bool viewed = false;
                // The first entry dated at or below last_viewed marks where viewed entries start.
                // Resetting last_viewed to -1 makes this check fire at most once per call.
                if (last_viewed != -1 && (int)a["date"] <= last_viewed)
                {
                    last_viewed = -1;
                    // The divider is added only when at least one unviewed row precedes it. If the
                    // very first entry is already viewed, no divider appears in this call at all.
                    if (items.Count > 0)
                    {
                        // Header grid of 510 by 48 holding the ViewedFeedbackItems caption. Its
                        // row is 520 by 58, the same 10 extra units that regular rows get at the
                        // end of the loop.
                        var viewedGrid = new Grid
                        {
                            Height = 48,
                            Background = Brushes.VK_247_250_252,
                            Width = 510
                        };
                        viewedGrid.Children.Add(new TextBlock { FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight, Margin = new Thickness(20, 12, 0, 0), Text = Localizations.ViewedFeedbackItems, Foreground = Brushes.VK_139_143_148 });
                        // Two decorative rows go in ahead of the viewed entry: first a zero-width
                        // item whose FixedHeight is Double.MaxValue, then the header itself.
                        items.Add(new ItemsViewItem { FixedWidth = 0, FixedHeight = Double.MaxValue, IsDecorative = true });
                        items.Add(new ItemsViewItem { FixedHeight = 58, FixedWidth = 520, Content = viewedGrid, IsDecorative = true });
                        // viewed is true only for the entry directly after the divider, and only
                        // GetPostFeed receives it.
                        viewed = true;
                    }
                }

                Grid element = null;
                // The type checks below are independent ifs over distinct strings, so at most one
                // branch sets element.
                var type = (string)a["type"];
                var feedback = a["feedback"];
                var parent = a["parent"];
                if (type == "follow" || type == "friend_accepted")
                {
                    var items_ = feedback["items"];
                    // Maps each sender's from_id to the BitmapImage at profiles[id][1];
                    // ToDictionary throws ArgumentException if one from_id appears twice in items.
                    // The key at index 0 of Keys becomes main and is removed, so profiles_ holds
                    // only the other senders, passed alongside main's own profile values.
                    var profiles_ = items_.ToDictionary(v => (string)v["from_id"], v => (BitmapImage)profiles[(string)v["from_id"]][1]);
                    var users = profiles_.Keys.ToArray();
                    var main = users[0];
                    profiles_.Remove(main);
                    // Follow and friend_accepted share one builder call, with each localized text
                    // triple chosen by type. No preview image, text or target ids are passed.
                    element = FeedbackFeeds.GetAvasFeed((BitmapImage)profiles[main][1], (string)profiles[main][0], profiles_, (int)profiles[main][2],
                        type == "follow" ? Localizations.startedFollowingYou_M : Localizations.acceptedYourFriendRequest_M,
                        type == "follow" ? Localizations.startedFollowingYou_F : Localizations.acceptedYourFriendRequest_F,
                        type == "follow" ? Localizations.startedFollowingYou_S : Localizations.acceptedYourFriendRequests,
                        (string)a["date"], type == "follow" ? "follow" : "friend", null, null, null, main, null, null, null, a, new Size(0, 0), 0, page.hoverPressed, page, lenta, viewer);

                }

                if (type == "like_post" || type == "copy_post")
                {
                    var items_ = feedback["items"];
                    var profiles_ = items_.ToDictionary(v => (string)v["from_id"], v => (BitmapImage)profiles[(string)v["from_id"]][1]);
                    var users = profiles_.Keys.ToArray();
                    var main = users[0];
                    profiles_.Remove(main);

                    BitmapImage image = null;
                    // Only the first attachment of the parent post is examined. A photo uses its
                    // "m" size, and a video uses its photo_130 image at a fixed 130 by 98. Any
                    // other attachment type, or none at all, leaves image null and the size at 0
                    // by 0.
                    var attachment_ = parent["attachments"];
                    var attsize = new Size(0, 0);
                    if (attachment_ != null)
                    {
                        if ((string)attachment_[0]["type"] == "photo")
                        {
                            // GetSize returns strings: the first is passed to ImagesCache.Get, and
                            // the next two are parsed with Double.Parse as width and height.
                            // Example: a result of key, "130" and "97" gives a Size of 130 by 97.
                            var sizeatt = attachment_[0]["photo"]["sizes"].GetSize("m");
                            image = ImagesCache.Get(sizeatt[0], false);
                            attsize = new Size(Double.Parse(sizeatt[1]), Double.Parse(sizeatt[2]));
                        }

                        if ((string)attachment_[0]["type"] == "video")
                        {
                            image = ImagesCache.Get((string)attachment_[0]["video"]["photo_130"], false);
                            attsize = new Size(130, 98);
                        }
                    }

                    // The target is parent to_id and id with kind "post", and the post's text and
                    // date go in as the preview.
                    element = FeedbackFeeds.GetAvasFeed((BitmapImage)profiles[main][1], (string)profiles[main][0], profiles_, (int)profiles[main][2],
                        type == "like_post" ? Localizations.likedYourPost_M : Localizations.sharedYourPost_M,
                        type == "like_post" ? Localizations.likedYourPost_F : Localizations.sharedYourPost_F,
                        type == "like_post" ? Localizations.likedYourPost_S : Localizations.sharedYourPost_S,
                        (string)a["date"], type == "like_post" ? "like" : "repost",
                        image, (string)parent["text"], (string)parent["date"],
                        main, (string)parent["to_id"], (string)parent["id"], "post", a, attsize, 0, page.hoverPressed, page, lenta, viewer);
                }

                if (type == "like_photo" || type == "copy_photo")
                {
                    var sizePhoto = parent["sizes"];
                    // When sizes is missing on the parent, they are read from the nested photo.
                    if (sizePhoto == null)
                        sizePhoto = parent["photo"]["sizes"];
                    var items_ = feedback["items"];
                    var profiles_ = items_.ToDictionary(v => (string)v["from_id"], v => (BitmapImage)profiles[(string)v["from_id"]][1]);
                    var users = profiles_.Keys.ToArray();
                    var main = users[0];
                    profiles_.Remove(main);

                    // The photo preview always uses the "m" size from whichever sizes list was
                    // found, with empty preview text and a null date.
                    var sizeatt = sizePhoto.GetSize("m");
                    element = FeedbackFeeds.GetAvasFeed((BitmapImage)profiles[main][1], (string)profiles[main][0], profiles_, (int)profiles[main][2],
                        type == "like_photo" ? Localizations.likedYourPhoto_M : Localizations.sharedYourPhoto_M,
                        type == "like_photo" ? Localizations.likedYourPhoto_F : Localizations.sharedYourPhoto_F,
                        type == "like_photo" ? Localizations.likedYourPhoto_S : Localizations.sharedYourPhoto_S,
                        (string)a["date"], type == "like_photo" ? "like" : "repost",
                        ImagesCache.Get(sizeatt[0], false), "", null,
                        main, (string)parent["owner_id"], (string)parent["id"], "photo", a, new Size(Double.Parse(sizeatt[1]), Double.Parse(sizeatt[2])), 0, page.hoverPressed, page, lenta, viewer);
                }

                if (type == "like_video" || type == "copy_video")
                {
                    var items_ = feedback["items"];
                    var profiles_ = items_.ToDictionary(v => (string)v["from_id"], v => (BitmapImage)profiles[(string)v["from_id"]][1]);
                    var users = profiles_.Keys.ToArray();
                    var main = users[0];
                    profiles_.Remove(main);

                    // Videos skip the size lookup. The preview is parent photo_130 at a fixed 130
                    // by 98, with the title flattened to one line by NoWrap.
                    element = FeedbackFeeds.GetAvasFeed((BitmapImage)profiles[main][1], (string)profiles[main][0], profiles_, (int)profiles[main][2],
                        type == "like_video" ? Localizations.likedYourVideo_M : Localizations.sharedYourVideo_M,
                        type == "like_video" ? Localizations.likedYourVideo_F : Localizations.sharedYourVideo_F,
                        type == "like_video" ? Localizations.likedYourVideo_S : Localizations.sharedYourVideo_S,
                        (string)a["date"], type == "like_video" ? "like" : "repost",
                        ImagesCache.Get((string)parent["photo_130"], false), ((string)parent["title"]).ToViewText(TextWrapping.NoWrap), "",
                        main, (string)parent["owner_id"], (string)parent["id"], "video", a, new Size(130, 98), 0, page.hoverPressed, page, lenta, viewer);
                }

                // Comment likes reuse the attachment preview logic on the liked comment's own
                // attachments, but their target ids come from the object the comment sits on.
                if (type == "like_comment" || type == "like_comment_photo" || type == "like_comment_video" || type == "like_comment_topic")
                {
                    var items_ = feedback["items"];
                    var profiles_ = items_.ToDictionary(v => (string)v["from_id"], v => (BitmapImage)profiles[(string)v["from_id"]][1]);
                    var users = profiles_.Keys.ToArray();
                    var main = users[0];
                    profiles_.Remove(main);

                    BitmapImage image = null;
                    var attachment_ = parent["attachments"];
                    var attsize = new Size(0, 0);
                    if (attachment_ != null)
                    {
                        if ((string)attachment_[0]["type"] == "photo")
                        {
                            var sizeatt = attachment_[0]["photo"]["sizes"].GetSize("m");
                            image = ImagesCache.Get(sizeatt[0], false);
                            attsize = new Size(Double.Parse(sizeatt[1]), Double.Parse(sizeatt[2]));
                        }

                        if ((string)attachment_[0]["type"] == "video")
                        {
                            image = ImagesCache.Get((string)attachment_[0]["video"]["photo_130"], false);
                            attsize = new Size(130, 98);
                        }
                    }

                    // pid, id and type_ come from the post, photo, video or topic under parent,
                    // chosen by type. Posts use to_id as the owner, while the other three use
                    // owner_id. The 1 passed after attsize is the only non-zero value this method
                    // passes in that position.
                    string pid = null;
                    string id = null;
                    string type_ = "";
                    if (type == "like_comment")
                    {
                        pid = (string)parent["post"]["to_id"];
                        id = (string)parent["post"]["id"];
                        type_ = "post";
                    }
                    if (type == "like_comment_photo")
                    {
                        pid = (string)parent["photo"]["owner_id"];
                        id = (string)parent["photo"]["id"];
                        type_ = "photo";
                    }
                    if (type == "like_comment_video")
                    {
                        pid = (string)parent["video"]["owner_id"];
                        id = (string)parent["video"]["id"];
                        type_ = "video";
                    }
                    if (type == "like_comment_topic")
                    {
                        pid = (string)parent["topic"]["owner_id"];
                        id = (string)parent["topic"]["id"];
                        type_ = "topic";
                    }
                    element = FeedbackFeeds.GetAvasFeed((BitmapImage)profiles[main][1], (string)profiles[main][0], profiles_, (int)profiles[main][2],
                    Localizations.likedYourComment_M, Localizations.likedYourComment_F, Localizations.likedYourComment_S,
                    (string)a["date"], "like",
                    image, (string)parent["text"], (string)parent["date"],
                    main, pid, id, type_, a, attsize, 1, page.hoverPressed, page, lenta, viewer);
                }
                
                // All remaining kinds are single entries from one sender, feedback.from_id, built
                // with GetPostFeed. The ph arrays stay null unless a branch below sets them.
                if (type == "comment_post" || type == "comment_photo" || type == "comment_video" || type == "reply_comment" || type == "reply_comment_photo" || type == "reply_comment_video" || type == "mention_comments" || type == "mention_comment_photo" || type == "mention_comment_video" || type == "wall" || type == "wall_publish" || type == "mention" || type == "reply_topic")
                {
                    string[] phCmtArg = null;
                    string[] phDailyArg = null;
                    string[] phLikeArg = null;
                    string[] phReplyArg = null;
                    string[] phPopupArg = null;
                    // hasAttachments counts a geo block as one, plus one for each attachment.
                    // Example: geo with two attachments gives 3.
                    var hasAttachments = 0;
                    var user = (string)feedback["from_id"];
                    if (feedback["geo"] != null)
                        hasAttachments++;
                    if (feedback["attachments"] != null)
                        hasAttachments = hasAttachments + feedback["attachments"].Count();

                    var top = "";
                    var text = "";
                    if (type == "reply_comment" || type == "reply_comment_photo" || type == "reply_comment_video" || type == "mention_comments" || type == "mention_comment_photo" || type == "mention_comment_video" || type == "wall" || type == "wall_publish" || type == "mention" || type == "reply_topic")
                    {
                        if (type == "reply_comment" || type == "reply_comment_photo" || type == "reply_comment_video" || type == "mention_comments" || type == "mention_comment_photo" || type == "mention_comment_video" || type == "reply_topic")
                        {
                            // mention_comment_video, mention_comment_photo and mention_comments
                            // get their own headers, while every reply kind gets
                            // inReplyToYourComment. The body is the parent title for reply_topic
                            // and mention_comment_video, and Localizations.photo2 for
                            // mention_comment_photo. Otherwise it is the parent text with mentions
                            // removed, falling back to the parent's date when that text is empty.
                            top = type == "mention_comment_video" ? Localizations.inCommentsOnVideo : type == "mention_comment_photo" ? Localizations.inCommentsOn : type == "mention_comments" ? Localizations.inCommentsOnPost : Localizations.inReplyToYourComment;
                            text = type == "reply_topic" || type == "mention_comment_video" ? ((string)parent["title"]).ToViewText(TextWrapping.NoWrap) : type == "mention_comment_photo" ? Localizations.photo2 : ((string)parent["text"] != "" ? ((string)parent["text"]).ToViewText(TextWrapping.NoWrap).RemoveMention(false) : ((string)parent["date"]).CalcDateWas(false, false));
                            // In this branch phCmtArg and phDailyArg refer to the same array
                            // instance. For reply_comment the target is the post under parent; for
                            // mention_comments it is the parent itself.
                            if (type == "reply_comment" || type == "mention_comments")
                                phCmtArg = phDailyArg = new string[] { "post", type == "mention_comments" ? (string)parent["to_id"] : (string)parent["post"]["to_id"], type == "mention_comments" ? (string)parent["id"] : (string)parent["post"]["id"], "1" };
                            if (type == "reply_comment_photo" || type == "mention_comment_photo")
                            {
                                // The photo may be nested under parent.photo or be the parent
                                // itself, and the nested one is used when present.
                                var att = parent;
                                if (att["photo"] != null)
                                    att = att["photo"];
                                phCmtArg = phDailyArg = new string[] { "photo", (string)att["owner_id"], (string)att["id"], "0" };
                            }
                            if (type == "reply_comment_video" || type == "mention_comment_video")
                            {
                                var vid = type == "reply_comment_video" ? parent["video"] : parent;
                                phCmtArg = phDailyArg = new string[] { "video", (string)vid["owner_id"], (string)vid["id"], "1" };
                            }
                            if (type == "reply_topic")
                                phCmtArg = phDailyArg = new string[] { "topic", (string)parent["owner_id"], (string)parent["id"], "0" };
                        }
                        // Wall kinds show no body text. The header is onYourWall for wall,
                        // newsItemSuggestedByYou for wall_publish, and empty for mention. Only
                        // phDailyArg is set, from feedback's own to_id and id, so phCmtArg stays
                        // null.
                        if (type == "wall" || type == "wall_publish" || type == "mention")
                        {
                            if (type == "wall")
                            {
                                top = Localizations.onYourWall;
                                text = "";
                            }
                            else
                                top = text = "";
                            if (type == "wall_publish")
                                top = Localizations.newsItemSuggestedByYou;
                            phDailyArg = new string[] { "post", (string)feedback["to_id"], (string)feedback["id"], "0" };
                        }
                    }
                    else
                    {
                        // For plain comments, photo and video get their own headers. Posts get
                        // toYourPost, followed by a space and from2 when the post text is empty,
                        // because the body then shows the post's date instead.
                        top = type == "comment_photo" || type == "comment_video" ? type == "comment_photo" ? Localizations.toYour : Localizations.toYourVideo : Localizations.toYourPost + ((string)parent["text"] != "" ? "" : " " + Localizations.from2);
                        text = type == "comment_photo" || type == "comment_video" ? type == "comment_photo" ? Localizations.Photo_.ToLower() : ((string)parent["title"]).ToViewText(TextWrapping.NoWrap) : ((string)parent["text"] != "" ? ((string)parent["text"]).ToViewText(TextWrapping.NoWrap).RemoveMention(false) : ((string)parent["date"]).CalcDateWas(false, false));
                        // Unlike the reply branch, phDailyArg and phCmtArg here are separate
                        // arrays that differ only in the last element: "1" for phDailyArg and "0"
                        // for phCmtArg.
                        if (type == "comment_post")
                        {
                            phDailyArg = new string[] { "post", (string)parent["to_id"], (string)parent["id"], "1" };
                            phCmtArg = new string[] { "post", (string)parent["to_id"], (string)parent["id"], "0" };
                        }
                        if (type == "comment_photo")
                        {
                            phDailyArg = new string[] { "photo", (string)parent["owner_id"], (string)parent["id"], "1" };
                            phCmtArg = new string[] { "photo", (string)parent["owner_id"], (string)parent["id"], "0" };
                        }
                        if (type == "comment_video")
                        {
                            phDailyArg = new string[] { "video", (string)parent["owner_id"], (string)parent["id"], "1"};
                            phCmtArg = new string[] { "video", (string)parent["owner_id"], (string)parent["id"], "0" };
                        }
                    }

                    // The like, reply and popup arrays are filled after top and text, one block
                    // per object kind. reply_comment reads the post under parent; the other two
                    // kinds read the parent itself.
                    if (type == "comment_post" || type == "mention_comments" || type == "reply_comment")
                    {
                        var owner = type == "reply_comment" ? parent["post"] : parent;
                        // phLikeArg holds the action matching the current state, the item kind,
                        // and the owner and comment ids joined by an underscore. The action is
                        // unlike when user_likes is 1 and like otherwise. Example: to_id "12" and
                        // id "34" give "12_34".
                        phLikeArg = new string[] { (int)feedback["likes"]["user_likes"] == 1 ? "unlike" : "like", "comment", (string)owner["to_id"] + "_" + (string)feedback["id"] };
                        // phReplyArg is always set for comment_post. For the other two kinds it is
                        // set only if the post's to_id equals API.UserId, or the post reports
                        // can_delete or can_edit as 1.
                        if (type == "comment_post" || (string)owner["to_id"] == API.UserId || (owner["can_delete"] != null && (int)owner["can_delete"] == 1 || (owner["can_edit"] != null && (int)owner["can_edit"] == 1)))
                        {
                            phReplyArg = new string[] { "wall_comment", (string)owner["to_id"], (string)feedback["id"] };
                        }
                        // phPopupArg is always set for comment_post; the other two kinds need the
                        // post's comments.can_post to be 1.
                        if (type == "comment_post" || (int)owner["comments"]["can_post"] == 1)
                        {
                            phPopupArg = new string[] { "post", (string)owner["to_id"], (string)owner["id"], (string)feedback["id"], (string)feedback["from_id"] };
                        }
                    }

                    if (type == "comment_photo" || type == "mention_comment_photo" || type == "reply_comment_photo")
                    {
                        // Photo comments follow the same pattern as post comments, except that
                        // reply needs comment_photo or the photo owner being API.UserId, and
                        // phPopupArg is set unconditionally.
                        var photo = type == "reply_comment_photo" ? parent["photo"] : parent;
                        phLikeArg = new string[] { (int)feedback["likes"]["user_likes"] == 1 ? "unlike" : "like", "photo_comment", (string)photo["owner_id"] + "_" + (string)feedback["id"] };
                        if (type == "comment_photo" || (string)photo["owner_id"] == API.UserId)
                        {
                            phReplyArg = new string[] { "photo_comment", (string)photo["owner_id"], (string)feedback["id"] };
                        }
                        phPopupArg = new string[] { "photo", (string)photo["owner_id"], (string)photo["id"], (string)feedback["id"], (string)feedback["from_id"] };
                    }

                    if (type == "comment_video" || type == "mention_comment_video" || type == "reply_comment_video")
                    {
                        // Same rules as the photo block; for reply_comment_video the video is read
                        // from under parent.
                        var video = type == "reply_comment_video" ? parent["video"] : parent;
                        phLikeArg = new string[] { (int)feedback["likes"]["user_likes"] == 1 ? "unlike" : "like", "video_comment", (string)video["owner_id"] + "_" + (string)feedback["id"] };
                        if (type == "comment_video" || (string)video["owner_id"] == API.UserId)
                        {
                            phReplyArg = new string[] { "video_comment", (string)video["owner_id"], (string)feedback["id"] };
                        }
                        phPopupArg = new string[] { "video", (string)video["owner_id"], (string)video["id"], (string)feedback["id"], (string)feedback["from_id"] };
                    }

                    if (type == "wall" || type == "wall_publish" || type == "mention")
                    {
                        // Wall kinds like the post itself, so the key uses feedback's to_id and
                        // id. wall_publish never gets phReplyArg, and no wall kind gets
                        // phPopupArg.
                        phLikeArg = new string[] { (int)feedback["likes"]["user_likes"] == 1 ? "unlike" : "like", "post", (string)feedback["to_id"] + "_" + (string)feedback["id"] };
                        if (type != "wall_publish")
                            if (type == "wall" || (string)feedback["to_id"] == API.UserId || (feedback["can_delete"] != null && (int)feedback["can_delete"] == 1 || (feedback["can_edit"] != null && (int)feedback["can_edit"] == 1)))
                                phReplyArg = new string[] { "wall", (string)feedback["to_id"], (string)feedback["id"] };
                    }
                    
                    if (type == "reply_topic")
                    {
                        // Topic replies get only like and popup arrays, and the like key uses
                        // feedback's owner_id rather than the parent's.
                        phLikeArg = new string[] { (int)feedback["likes"]["user_likes"] == 1 ? "unlike" : "like", "topic_comment", (string)feedback["owner_id"] + "_" + (string)feedback["id"] };
                        phPopupArg = new string[] { "topic", (string)parent["owner_id"], (string)parent["id"], (string)feedback["id"], (string)feedback["from_id"] };
                    }

                    // The first two arguments come from profiles[user], so the sender of every
                    // such entry must be present in profiles.
                    element = FeedbackFeeds.GetPostFeed((BitmapImage)profiles[user][1], (string)profiles[user][0],
                        (string)a["date"], top, text, ((string)feedback["text"]).ToViewText(TextWrapping.Wrap), hasAttachments, (string)feedback["from_id"],
                        phCmtArg, phDailyArg, viewed, phReplyArg, phLikeArg, phPopupArg, a, false, page.hoverPressed, page, lenta, viewer);
                }

                // Rows are 520 wide and as tall as the built element measures plus 10. Example: an
                // element 200 high gives a FixedHeight of 210. An entry of unrecognised type
                // leaves element null and adds no row, although the paging and divider steps above
                // have already run for it.
                if (element != null)
                    items.Add(new ItemsViewItem { Content = element, FixedWidth = 520, FixedHeight = element.GetRealSize().Height + 10 });
            }

            // The list is empty when the first entry already fails the date check.
            return items;
        }
    }
}
