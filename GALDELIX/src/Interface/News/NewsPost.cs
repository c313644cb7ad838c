/*
 * Builds a feed card for one wall post from its JSON object and lays it out inside a fixed-width
 * list item. Get is the entry point. It calls the private constructor, which adds the author line,
 * the text and, through AddAttachments, the attachment rows. For a top-level post, Get then calls
 * AddFooter and finally measures the finished card. Each entry of copy_history becomes a nested
 * NewsPost built with repost set, so it gets no footer. info maps an id to an array whose slot 0
 * is the display name and slot 1 the avatar; owner_id and id feed every API call and link the
 * card's handlers make.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.Profile;
using Newtonsoft.Json.Linq;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.News
{
    /// <summary>
    /// One wall post as a feed card. Its children stand in the order NewsCompress,
    /// FeedbackComments and MediaViewManage count on: 0 the author line, 1 the text (both in row 0),
    /// 2 the attachments (row 2; row 1 is left for the "show full" link), then in the last row the
    /// like, comment and repost buttons, the "more" button on the right and the footer's top line.
    /// A repost inside a post is a NewsPost too, with the first three children only. Tag holds the
    /// post date, which the news page compares with the dates of newer posts.
    /// </summary>
    public sealed class NewsPost : Grid
    {
        /// <summary>
        /// Set once in the constructor and read later by the tap handlers of Get and AddFooter. It
        /// stays null when the post object has none of source_id, owner_id or to_id.
        /// </summary>
        public string owner_id;
        public string id;

        /// <summary>
        /// Kept as a field so the constructor can adjust its margins after AddAttachments has
        /// filled atts.
        /// </summary>
        private readonly RichTextBlock text;
        private readonly StackPanel atts;

        /// <summary>
        /// page, items, progress_b and nullerr are the list the card stands in, which a deleted post
        /// leaves; page is null outside the news page. source is passed on to the media viewer and
        /// the audio rows; repost builds the inner card of a repost, without buttons.
        /// </summary>
        public static ItemsViewItem Get(JToken n, Dictionary<string, object[]> info, NewsPage page, HoverPressed hoverPressed, Proload proload,
            ItemsView items, ProgressBar progress_b, TextBlock nullerr, string source = "unknown", bool repost = false, MediaViewPage bind = null, MessagesMessage mes_parent = null)
        {
            // The card is 510 wide and the item 520, which leaves 10 of room around the card.
            var post = new NewsPost(n, info, hoverPressed, source, repost, bind, mes_parent);
            var item = new ItemsViewItem { Content = post, FixedWidth = 520 };
            // The footer needs the item so the comment button can open the post for it and a
            // deleted post can remove it from items.
            if (!repost)
                post.AddFooter(n, item, page, hoverPressed, proload, items, progress_b, nullerr, source);
            // A tap on the card that no part of it took ("show full", "show N attachments") opens
            // the post, as the comment button does; in the viewer (bind) the post is open already.
            // Only a post: a notification's photo, video or topic (its "type") is no wall post.
            if (!repost && bind == null && (string)(n["type"] ?? "post") == "post")
                post.Tapped += (o, e) => new MediaViewPage().Show(post.owner_id, post.id, 0, item, "post", null, null, false, source, false, false, source);
            // Measured only after the footer and every attachment are in place, so the height
            // covers the whole card, plus 10.
            item.FixedHeight = Functions.GetRealSize(post).Height + 10;
            return item;
        }

        private NewsPost(JToken n, Dictionary<string, object[]> info, HoverPressed hoverPressed, string source, bool repost, MediaViewPage bind, MessagesMessage mes_parent)
        {
            // Feed items name the owner source_id and the post post_id; walls, bookmarks and
            // reposts use owner_id (to_id in older answers) and id.
            owner_id = (string)(n["source_id"] ?? n["owner_id"] ?? n["to_id"]);
            // An id is only read here; nothing below checks it for null before building links and
            // API calls from it.
            id = (string)(n["post_id"] ?? n["id"]);
            var from_id = (string)(n["from_id"] ?? owner_id);
            // A post with no from_id, or with an author missing from info, shows the owner in the
            // author line; a group post without from_id, for example, shows the group.
            if (from_id == null || !info.ContainsKey(from_id))
                from_id = owner_id;
            // Stored as the raw date string, or null when the post has no date.
            Tag = (string)n["date"];
            // NaN lets a repost card size to its container instead of a fixed 510.
            Width = repost ? double.NaN : 510;
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = repost ? HorizontalAlignment.Stretch : HorizontalAlignment.Left;
            Background = repost ? Brushes.VK_Transparent : Brushes.VK_White;
            Margin = repost ? new Thickness(20, 0, 20, 0) : new Thickness(0);
            // Row 0 holds the author line and text, row 1 stays free, row 2 holds the attachments
            // and row 3 holds the footer.
            for (var i = 0; i < 4; i++)
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Author line
            var size = repost ? 40 : 50;
            // from_id can still be null here when owner_id was null, and Dictionary.ContainsKey
            // throws on a null key, hence the empty-string fallback.
            var author = info.ContainsKey(from_id ?? "") ? info[from_id] : null;
            var header = new Grid
            {
                Height = size,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = repost ? new Thickness(0, 4, 0, 0) : new Thickness(20, 20, 20, 0),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent
            };
            var ava = new BImage(true) { Width = size, Height = size, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            // Slot 1 of an info entry must hold a BitmapImage or this cast throws; without an
            // author the avatar stays empty and the name blank.
            if (author != null)
                ava.Source = (BitmapImage)author[1];
            header.Children.Add(ava);
            // The name starts size + 11 from the left, just past the avatar, e.g. 61 on a
            // top-level post.
            header.Children.Add(new TextBlock
            {
                FontSize = repost ? 14.667 : 21.333,
                CharacterSpacing = repost ? 20 : 10,
                FontWeight = repost ? FontWeights.SemiBold : FontWeights.SemiLight,
                Foreground = Brushes.VK_73_120_173,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = author != null ? (string)author[0] : "",
                Margin = new Thickness(size + 11, repost ? 1 : -3, 0, 0)
            });
            // The date sits under the name, 28 down on a top-level post and 21 on a repost.
            header.Children.Add(new TextBlock
            {
                FontSize = 12,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                Text = n["date"] != null ? Functions.CalcDateWas((string)n["date"], false, true) : "",
                Margin = new Thickness(size + 11, repost ? 21 : 28, 0, 0)
            });
            CursorEffect.Set(header);
            // The three callbacks set three opacity levels, 0.8, 1 and 0.4, on the author line.
            hoverPressed.Set(header, e => header.Opacity = 0.8, e => header.Opacity = 1, e => header.Opacity = 0.4);
            header.Tapped += (o, e) =>
            {
                // Returning before e.Handled is set leaves the tap unclaimed, so handlers further
                // out still receive it.
                if (mes_parent != null && !mes_parent.can_tap)
                    return;
                // Marking the tap handled stops it from reaching the card's own Tapped handler,
                // which would otherwise open the post as well.
                e.Handled = true;
                // Inside the media viewer, navigation goes through the viewer's own GoToPage
                // instead of the root frame.
                if (bind == null)
                    StaticObjects.RootFrame.Navigate(typeof(ProfilePage), from_id);
                else
                    bind.GoToPage(typeof(ProfilePage), from_id);
            };
            Children.Add(header);

            // Text; with nothing under it the bottom margin is pulled up, which NewsCompress reads
            // as -9 when it places the "show full" link.
            var raw = (string)n["text"] ?? "";
            // The text shares row 0 with the author line, so its top margin clears the header: 50
            // + 32 = 82 on a top-level post and 40 + 14 = 54 on a repost.
            text = new RichTextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_Black,
                LineHeight = 20,
                TextWrapping = TextWrapping.Wrap,
                IsTextSelectionEnabled = false,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(repost ? 0 : 20, size + (repost ? 14 : 32), repost ? 0 : 20, 15)
            };
            RichTextParser.SetText(text, raw);
            Children.Add(text);

            // Attachments
            atts = new StackPanel { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(repost ? -20 : 0, 0, repost ? -20 : 0, 0) };
            // On a repost the -20 side margins offset the 20 side margins of the repost card
            // itself.
            Grid.SetRow(atts, 2);
            Children.Add(atts);
            // This must run after atts is added and before the margin fix below, which reads how
            // many rows AddAttachments produced.
            AddAttachments(n, info, hoverPressed, source, bind, mes_parent);

            // A top-level post with no text and with attachments gets a text margin of (20, 62,
            // 20, 0); with text but no attachments it keeps 82 on top and gets -9 at the bottom.
            if (raw == "")
                text.Margin = new Thickness(text.Margin.Left, text.Margin.Top - 20, text.Margin.Right, atts.Children.Count > 0 ? 0 : -9);
            else if (atts.Children.Count == 0)
                text.Margin = new Thickness(text.Margin.Left, text.Margin.Top, text.Margin.Right, -9);
        }

        private void AddAttachments(JToken n, Dictionary<string, object[]> info, HoverPressed hoverPressed, string source, MediaViewPage bind, MessagesMessage mes_parent)
        {
            // Copied into a List so the photo items below can be appended without changing the
            // JSON.
            var attachs = (n["attachments"] ?? new JArray()).ToList();
            // Photo items of the feed hold their new photos and tagged photos instead of attachments.
            foreach (var photos in new[] { n["photos"], n["photo_tags"] }.Where(p => p != null && p["items"] != null))
                attachs.AddRange(photos["items"].Select(p => (JToken)new JObject { { "type", "photo" }, { "photo", p } }));

            // The 470 limit is the room PhotosContainer.Calculate lays the tiles into: the card's
            // 510 width less the 20 margins on each side.
            var photos_cont = new Grid
            {
                MaxHeight = 470,
                MaxWidth = 470,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(20, 0, 20, 0)
            };
            // Counted over the whole list before the loop, so every video receives the same total
            // whatever its position.
            var blocks = attachs.Count(a => (string)a["type"] == "photo" || (string)a["type"] == "posted_photo" || (string)a["type"] == "video");
            foreach (var a in attachs)
            {
                var type = (string)a["type"];
                // An attachment keeps its data under a key named by its type; when that key is
                // absent, the attachment object itself is used.
                var body = a[type] ?? a;
                switch (type)
                {
                    case "photo":
                    case "posted_photo":
                        // Photos go only into the photo grid; the grid joins atts after the loop.
                        NewsAttachments.AddPhotoAttach(body, photos_cont, mes_parent);
                        break;
                    case "video":
                        NewsAttachments.AddVideoAttach(body, blocks, hoverPressed, atts, photos_cont, source, mes_parent);
                        break;
                    case "audio":
                        var audio = new NewsAudio().Get(body, bind, false, source, null, mes_parent);
                        // The AttType resource records the row's kind, as it does below for the
                        // photo block, reposts and the signer.
                        audio.Resources.Add("AttType", "audio");
                        atts.Children.Add(audio);
                        break;
                    case "doc":
                        // For a body with ext "pdf", the second line reads the localized Document
                        // word, then "PDF", a comma and the formatted size.
                        atts.Children.Add(NewsAttachments.GetAttach("Attachments/doc", Functions.ToViewText((string)body["title"], TextWrapping.NoWrap),
                            Localizations.Document + " " + ((string)body["ext"] ?? "").ToUpper() + ", " + Functions.GetFileSize((int)body["size"]),
                            () => Links.OpenLink(new Uri((string)body["url"]), true), hoverPressed, mes_parent, null, body));
                        break;
                    case "link":
                        NewsAttachments.AddLinkAttach(body, atts, hoverPressed);
                        break;
                    case "poll":
                        // An anonymous poll (anonymous == 1) shows a label instead of its vote
                        // count; a missing votes field counts as "0". The row has no tap action.
                        atts.Children.Add(NewsAttachments.GetAttach("Attachments/post", Functions.ToViewText((string)body["question"], TextWrapping.NoWrap),
                            body["anonymous"] != null && (int)body["anonymous"] == 1 ? Localizations.AnonymousPoll : Functions.AsLongNumber((string)body["votes"] ?? "0", false),
                            null, hoverPressed, mes_parent, body));
                        break;
                    case "note":
                    case "page":
                        // When view_url is absent, the address is built from the ids: a page with
                        // group_id 5 and id 7 ends in "page-5_7", and a note with owner_id 3 and
                        // id 9 ends in "note3_9". The scheme follows API.Https.
                        var url = (string)body["view_url"] ?? "http" + (API.Https ? "s" : "") + "://vk.com/" + (type == "note" ? "note" + (string)body["owner_id"] + "_" + (string)body["id"] : "page-" + (string)body["group_id"] + "_" + (string)body["id"]);
                        atts.Children.Add(NewsAttachments.GetAttach("Attachments/post", Functions.ToViewText((string)body["title"], TextWrapping.NoWrap),
                            type == "note" ? Localizations.Note : Localizations.Page, () => Links.OpenLink(new Uri(url), true), hoverPressed, mes_parent));
                        break;
                }
            }

            // The photo block goes first, where NewsCompress looks for it.
            if (photos_cont.Children.Count > 0)
            {
                // Added only when at least one photo or video tile went in; an empty grid is never
                // inserted.
                photos_cont.Resources.Add("AttType", "photoblock");
                // Inserted at index 0 after all other rows exist, so it comes before the audio,
                // document, link, poll and page rows.
                atts.Children.Insert(0, photos_cont);
                // Runs after insertion; with three square photos, for example, Calculate makes one
                // row of 154 x 154 tiles, since (470 - 2 * 4) / 3 = 154.
                PhotosContainer.Calculate(photos_cont);
            }

            // The last argument is true only when no other attachment row came before the map.
            if (n["geo"] != null)
                NewsAttachments.AddMap(n["geo"], hoverPressed, mes_parent, atts, bind, atts.Children.Count == 0);

            // The source of a repost, and its own sources after it.
            var history = n["copy_history"];
            // The first entry is tagged "repost" and the later ones "podrepost"; each nested card
            // recurses through its own copy_history in turn.
            if (history != null)
                for (var i = 0; i < history.Count(); i++)
                {
                    var inner = new NewsPost(history[i], info, hoverPressed, source, true, bind, mes_parent);
                    inner.Resources.Add("AttType", i == 0 ? "repost" : "podrepost");
                    // The 2-wide left border, with the 12 padding, draws a bar beside the quoted
                    // post.
                    inner.BorderBrush = Brushes.VK_201_207_214;
                    inner.BorderThickness = new Thickness(2, 0, 0, 0);
                    inner.Padding = new Thickness(12, 0, 0, 0);
                    atts.Children.Add(inner);
                }

            // A signer is shown only when their name is in info.
            if (n["signer_id"] != null && info.ContainsKey((string)n["signer_id"]))
            {
                var signer_id = (string)n["signer_id"];
                var signer = new TextBlock
                {
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = Brushes.VK_73_120_173,
                    Text = (string)info[signer_id][0],
                    Margin = new Thickness(20, 0, 20, 0),
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                signer.Resources.Add("AttType", "signer");
                CursorEffect.Set(signer);
                hoverPressed.Set(signer, e => signer.Opacity = 0.8, e => signer.Opacity = 1, e => signer.Opacity = 0.4);
                signer.Tapped += (o, e) =>
                {
                    // Handled keeps the card's own handler from also opening the post.
                    e.Handled = true;
                    StaticObjects.RootFrame.Navigate(typeof(ProfilePage), signer_id);
                };
                atts.Children.Add(signer);
            }

            // Starts at 1, so the first attachment sits right under the text.
            for (var i = 1; i < atts.Children.Count; i++)
            {
                var child = (FrameworkElement)atts.Children[i];
                // Adds 20 to whatever top margin the row already had, so a row at 0 moves to 20
                // and a row at 4 moves to 24.
                child.Margin = new Thickness(child.Margin.Left, child.Margin.Top + 20, child.Margin.Right, child.Margin.Bottom);
            }
        }

        /// <summary>
        /// Likes, comments and reposts on the left, the "more" menu on the right and the top line.
        /// </summary>
        private void AddFooter(JToken n, ItemsViewItem item, NewsPage page, HoverPressed hoverPressed, Proload proload, ItemsView items, ProgressBar progress_b, TextBlock nullerr, string source)
        {
            // Any of these may be missing; a missing count is treated as "0".
            var likes = n["likes"];
            var comments = n["comments"];
            var reposts = n["reposts"];
            // The like counts as the user's own only when user_likes is exactly 1.
            var liked = likes != null && likes["user_likes"] != null && (int)likes["user_likes"] == 1;

            var left = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Height = 37, Margin = new Thickness(12, 0, 0, 0) };
            left.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            left.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            left.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The icon name ends in "1" when the post is liked and in "0" when it is not.
            var like = GetButton("Posts/like" + (liked ? "1" : "0"), likes != null ? (string)likes["count"] : "0", hoverPressed);
            // GetButton puts the icon at index 0 and the count at index 1.
            var like_count = (TextBlock)like.Children[1];
            like_count.Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148;
            like.Tapped += async (o, e) =>
            {
                e.Handled = true;
                // The state is read from the count's brush, not from a stored flag: the grey brush
                // means not liked, so each tap flips the state.
                liked = like_count.Foreground == Brushes.VK_139_143_148;
                ((Image)like.Children[0]).Source = ImagesCache.Get("Posts/like" + (liked ? "1" : "0"));
                like_count.Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148;
                // An empty count is read as 0: liking turns "" into "1", and unliking turns "1"
                // into 0, which is then shown blank.
                like_count.Text = (int.Parse(like_count.Text == "" ? "0" : like_count.Text) + (liked ? 1 : -1)).ToString();
                if (like_count.Text == "0")
                    like_count.Text = "";
                // The icon and count change before the request; if it fails, the exception is
                // dropped and the new state stays on screen.
                try
                {
                    if (liked)
                        await API.likes.add("post", owner_id, id, null);
                    else
                        await API.likes.delete("post", owner_id, id, null);
                }
                catch
                {
                }
            };
            left.Children.Add(like);

            var comment = GetButton("Posts/comment", comments != null ? (string)comments["count"] : "0", hoverPressed);
            // Column 1 puts the comment button between the like and repost buttons.
            Grid.SetColumn(comment, 1);
            // Comments can't be opened on a post whose comments are closed and empty.
            if (comments != null && comments["can_post"] != null && (int)comments["can_post"] == 0 && (int)comments["count"] == 0)
                comment.Visibility = Visibility.Collapsed;
            comment.Tapped += (o, e) =>
            {
                e.Handled = true;
                // This is the same call the card tap makes in Get, except the third argument is 1
                // instead of 0.
                new MediaViewPage().Show(owner_id, id, 1, item, "post", null, null, false, source, false, false, source);
            };
            left.Children.Add(comment);

            var repost = GetButton("Posts/share", reposts != null ? (string)reposts["count"] : "0", hoverPressed);
            Grid.SetColumn(repost, 2);
            repost.Tapped += async (o, e) =>
            {
                e.Handled = true;
                // The count only grows when Sharing reports some result other than None.
                var result = await new Sharing().Go(null, new[] { "post", owner_id, id }, true, false, null, Localizations.PostSending);
                if (result != Sharing.SharingResult.None)
                {
                    var count = (TextBlock)repost.Children[1];
                    // An empty count is read as 0, so the first repost shows "1".
                    count.Text = (int.Parse(count.Text == "" ? "0" : count.Text) + 1).ToString();
                }
            };
            left.Children.Add(repost);
            Grid.SetRow(left, 3);
            Children.Add(left);

            // Right-aligned and 50 wide, in the same row as the left buttons.
            var more = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Height = 37, Width = 50, IsTapEnabled = true, Background = Brushes.VK_Transparent };
            more.Children.Add(new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/points", false) });
            CursorEffect.Set(more);
            hoverPressed.Set(more, e => more.Opacity = 0.8, e => more.Opacity = 1, e => more.Opacity = 0.4);
            more.Tapped += async (o, e) =>
            {
                e.Handled = true;
                // The link is built at tap time from owner_id and id, with https when API.Https is
                // set.
                var link = "http" + (API.Https ? "s" : "") + "://vk.com/wall" + owner_id + "_" + id;
                var variants = new Dictionary<string, string> { { Localizations.CopyLink, "copy" } };
                // The post's can_delete wins when present; otherwise deleting is offered only on
                // posts whose owner is the current user. The menu offers delete or report, never
                // both.
                var can_delete = n["can_delete"] != null ? (int)n["can_delete"] == 1 : owner_id == API.UserId;
                if (can_delete)
                    variants.Add(Localizations.DeletePost, "delete");
                else
                    variants.Add(Localizations.Report, "report");
                // A dismissed menu yields null, so the switch matches no case and nothing happens.
                var choice = await SelectionMenu.ShowAsync(more, variants, new Windows.Foundation.Rect());
                switch (choice?[1])
                {
                    case "copy":
                        var package = new Windows.ApplicationModel.DataTransfer.DataPackage();
                        package.SetText(link);
                        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
                        break;
                    case "report":
                        await Functions.ReportMaterial("post", owner_id + "_" + id, more, false, new Windows.Foundation.Rect());
                        break;
                    case "delete":
                        // The post is deleted only after the confirmation's Click fires.
                        var accept = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisPost, Localizations.DeletePost, 272, 144, Functions.GetRealRect(more), new Thickness(-1));
                        accept.Click += async (s, a) =>
                        {
                            try
                            {
                                // The card leaves the list only after the delete call succeeds; on
                                // failure the card stays and the error is dropped.
                                await API.wall.delete(owner_id, id);
                                items.RemoveItem(item);
                                // One fewer post is now loaded, so the offset drops by one but
                                // never below zero.
                                if (proload != null && proload.Offset > 0)
                                    proload.Offset--;
                                // Runs only when the list came with its progress bar and
                                // empty-list text; outside the news page, page is null and null
                                // search and list values are passed on.
                                if (progress_b != null && nullerr != null)
                                    NewsPage.CheckNuller(items, progress_b, nullerr, page?.searcher, page?.list);
                            }
                            catch
                            {
                            }
                        };
                        break;
                }
            };
            Grid.SetRow(more, 3);
            Children.Add(more);

            // The line shares row 3 with the buttons and draws the separator above them. It
            // ignores hits so taps still reach the buttons.
            var line = new Border { Height = 37, VerticalAlignment = VerticalAlignment.Top, BorderBrush = Brushes.VK_228_231_235, BorderThickness = new Thickness(0, 1, 0, 0), IsHitTestVisible = false };
            Grid.SetRow(line, 3);
            Children.Add(line);
        }

        /// <summary>
        /// An icon with its count; a zero count shows no number.
        /// </summary>
        private static Grid GetButton(string icon, string count, HoverPressed hoverPressed)
        {
            // Children are added in a fixed order, the icon first and the count second, which the
            // footer handlers index into.
            var button = new Grid { IsTapEnabled = true, Background = Brushes.VK_Transparent, Margin = new Thickness(8, 0, 8, 0) };
            button.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            button.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            button.Children.Add(new Image { Stretch = Stretch.None, Source = ImagesCache.Get(icon), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 10, 0, 0) });
            var text = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiBold,
                Foreground = Brushes.VK_139_143_148,
                Text = count == null || count == "0" ? "" : count,
                Margin = new Thickness(4, 10, 0, 0)
            };
            Grid.SetColumn(text, 1);
            button.Children.Add(text);
            CursorEffect.Set(button);
            hoverPressed.Set(button, e => button.Opacity = 0.8, e => button.Opacity = 1, e => button.Opacity = 0.4);
            return button;
        }
    }
}
