/*
 * Builds the cards of the feedback feed as XAML Grids, with their tap, hover and cursor handlers
 * already wired in. GetAvasFeed makes the card for an event by one or more people, and GetPostFeed
 * makes the card for a comment, reply or post. Both take the shared HoverPressed helper, the
 * FeedbackPage, and its ItemsView and ScrollViewer, so that tap handlers can change the feed
 * later. A tap leads either to a profile page through the root frame or to the media viewer
 * through AvasFeedPost, which Open and the comments button also call. The page's opened_spoilers
 * collection is written from tap handlers, and FeedbackCompress.CheckHeight runs again after
 * hidden items are inserted.
 */
using Bing.Maps;
using HockeyApp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.DataTransfer;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.Profile;
using Windows.UI.Xaml.Navigation;
using GALDELIX.Interface.MediaView;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Text;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Feedback
{
    /// <summary>
    /// Методы постройки элементов и раскладок
    /// </summary>
    public static class FeedbackFeeds
    {
        /// <summary>
        /// Opens the media viewer for a post owned by oid with the given id; comms is passed
        /// through as the comment count. Only the tag mode and topic-start flag vary per call.
        /// </summary>
        private static void AvasFeedPost(string tag_mode, string oid, string id, int comms, bool need_topic_start)
        {
            // Every argument but oid, id, comms, tag_mode and need_topic_start is a literal, so
            // all callers open the viewer the same way apart from these five.
            new MediaView.MediaViewPage().Show(
                                    oid, id, comms, null,
                                    tag_mode, null, null, need_topic_start,
                                    "unknown", false, true, "unknown");
        }

        /// <summary>
        /// Expects a Grid whose first child holds the item's contents; any other element type
        /// throws on the cast, and an empty Grid throws on the index. Collapsing only hides the
        /// child, it does not remove it.
        /// </summary>
        private static readonly Action<FrameworkElement> exiting = e =>
        {
            (((Grid)e).Children[0]).Visibility = Visibility.Collapsed;
        };

        /// <summary>
        /// The card of a notification from one or more people (follows, accepted requests, likes,
        /// reposts): the first one named, the others as small avatars, and on the right a preview of
        /// the item (image, or its text, or its date). Children: 0 the body, then the filler that
        /// FeedbackCompress.CheckHeight stretches, the bottom line and the hidden "show others" row
        /// that FeedbackCompress.CheckSpoilers fills. Tag is the notification. A tap opens the
        /// item (type, pid, id) in the media viewer, with comms passed on, or the first person's
        /// page when there is no item.
        /// </summary>
        public static Grid GetAvasFeed(BitmapImage ava, string name, Dictionary<string, BitmapImage> others, int sex, string text_m, string text_f, string text_s,
            string date, string icon, BitmapImage image, string text, string text_date, string main, string pid, string id, string type, JToken a, Size size, int comms,
            HoverPressed hoverPressed, FeedbackPage page, ItemsView lenta, ScrollViewer viewer)
        {
            var result = new Grid { Width = 510, Background = Brushes.VK_White, Tag = a, IsTapEnabled = true };
            // The four Auto rows hold body, filler, bottom line and menu, the rows 0 to 3 that are
            // set below.
            for (var i = 0; i < 4; i++)
                result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var body = new Grid { Margin = new Thickness(20, 20, 20, 20) };
            // A preview column exists if there is an image or an item type; a type without an
            // image gets the text or date preview instead.
            var has_preview = image != null || type != null;
            // The right margin reserves the preview width plus a 20 gap. An image 100 wide gives
            // 120, a text preview 150, and no preview 0.
            var right = has_preview ? (image != null ? Math.Min(130, size.Width) : 130) + 20 : 0;
            body.Children.Add(new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get(icon == "like" ? "Posts/like1" : icon == "repost" ? "Posts/share" : icon == "follow" ? "Others/friendPlusButton" : "Others/friendButton", false),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 16, 0, 0)
            });
            // The left margin of 30 leaves room for the icon. The text column's left margin of 91
            // is then 30 plus the 50-wide avatar plus an 11 gap.
            var photo = new BImage(true) { Width = 50, Height = 50, Source = ava, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(30, 0, 0, 0), IsTapEnabled = true };
            body.Children.Add(photo);
            // The wording, the date and the others' avatars stack to the right of the avatar.
            var line = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(91, -1, right, 0), VerticalAlignment = VerticalAlignment.Top };
            var action = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_Black,
                TextWrapping = TextWrapping.Wrap
            };
            action.Inlines.Add(new Windows.UI.Xaml.Documents.Run { Text = name, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_73_120_173 });
            // With others the run reads name, the word for "and others", their count, and the
            // plural text. For example, three others give " <andOther> 3 <text_s>". With no others
            // the gendered text is used: text_f when sex is 1, otherwise text_m.
            action.Inlines.Add(new Windows.UI.Xaml.Documents.Run { Text = (others.Count > 0 ? " " + Localizations.andOther + " " + others.Count : "") + " " + (others.Count > 0 ? text_s : sex == 1 ? text_f : text_m) });
            line.Children.Add(action);
            line.Children.Add(new TextBlock { Text = Functions.CalcDateWas(date, false, true), FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(0, 4, 0, 0) });
            if (others.Count > 0)
            {
                var avas = new WrapPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 8, 0, 0) };
                foreach (var other in others)
                {
                    // Each extra person becomes a 32×32 avatar keyed by the dictionary key, which
                    // is the id handed to ProfilePage.
                    var small = new BImage(true) { Width = 32, Height = 32, Source = other.Value, Margin = new Thickness(0, 0, 5, 5), IsTapEnabled = true };
                    small.Tapped += (o, e) =>
                    {
                        // Marking the tap handled keeps the routed Tapped event from bubbling up
                        // to the card, which would otherwise open the item as well.
                        e.Handled = true;
                        StaticObjects.RootFrame.Navigate(typeof(ProfilePage), other.Key);
                    };
                    CursorEffect.Set(small);
                    avas.Children.Add(small);
                }
                line.Children.Add(avas);
            }
            body.Children.Add(line);
            photo.Tapped += (o, e) =>
            {
                // Handled for the same reason as the small avatars: the card's own tap must not
                // also fire.
                e.Handled = true;
                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), main);
            };
            CursorEffect.Set(photo);

            if (has_preview)
            {
                FrameworkElement preview;
                if (image != null)
                    preview = new Image { Source = image, Stretch = Stretch.UniformToFill, Width = Math.Min(130, size.Width), Height = size.Width > 0 ? Math.Min(130, size.Width) * size.Height / size.Width : 98 };
                else
                    preview = new TextBlock
                    {
                        Width = 130,
                        MaxHeight = 80,
                        FontSize = 12,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        TextWrapping = TextWrapping.Wrap,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Text = !string.IsNullOrEmpty(text) ? Functions.ToViewText(text, TextWrapping.Wrap) : text_date != null && text_date != "" ? Functions.CalcDateWas(text_date, false, true) : ""
                    };
                preview.VerticalAlignment = VerticalAlignment.Top;
                preview.HorizontalAlignment = HorizontalAlignment.Right;
                body.Children.Add(preview);
            }
            result.Children.Add(body);

            // Starts at zero height so the card has only its natural height until the feed
            // stretches it.
            var filler = new Grid { Height = 0 };
            Grid.SetRow(filler, 1);
            result.Children.Add(filler);
            // The separator sits at the bottom of row 2, under the filler, so stretching the
            // filler pushes the line down with it.
            var bottom = new Border { Height = 1, Background = Brushes.VK_228_231_235, VerticalAlignment = VerticalAlignment.Bottom };
            Grid.SetRow(bottom, 2);
            result.Children.Add(bottom);

            // Opens the runs of the same notification that CheckSpoilers hid under this card, and
            // remembers them so the next check leaves them open.
            var menu = new Grid { Height = 50, Visibility = Visibility.Collapsed, IsTapEnabled = true, Background = Brushes.VK_247_250_252 };
            menu.Children.Add(new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/showList", false), HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(20, 0, 0, 0) });
            // This label's text is left empty here and is set when the row is filled.
            menu.Children.Add(new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_73_120_173, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(44, 0, 20, 0) });
            Grid.SetRow(menu, 3);
            result.Children.Add(menu);
            menu.Tapped += (o, e) =>
            {
                e.Handled = true;
                // The tag is expected to be an array of two: the list of hidden entries and the
                // feed item that owns this card. Each entry is an array of its feed item and its
                // notification token.
                var tag = (object[])menu.Tag;
                var hidden = (List<object[]>)tag[0];
                var owner = (ItemsViewItem)tag[1];
                menu.Visibility = Visibility.Collapsed;
                // The 50 subtracted matches the height of the row that was just collapsed.
                owner.FixedHeight -= 50;
                foreach (var h in hidden)
                    page.opened_spoilers.Add((JToken)h[1]);
                // The hidden items go in right after the owner, in their stored order, so they
                // appear directly beneath this card.
                lenta.InsertItems(lenta.ItemsCollection.IndexOf(owner) + 1, hidden.Select(h => (ItemsViewItem)h[0]).ToList());
                // Heights are checked again because the inserted items change the feed's layout.
                FeedbackCompress.CheckHeight(page, lenta, viewer);
            };
            hoverPressed.Set(menu, e => menu.Opacity = 0.8, e => menu.Opacity = 1, e => menu.Opacity = 0.4);

            CursorEffect.Set(result);
            // Hovering the card dims only the body, so the separator and the menu row keep full
            // opacity.
            hoverPressed.Set(result, e => body.Opacity = 0.8, e => body.Opacity = 1, e => body.Opacity = 0.4);
            result.Tapped += (o, e) =>
            {
                // The item opens only when type, pid and id are all present. A "topic" with zero
                // comments is opened with the topic-start flag set.
                if (type != null && pid != null && id != null)
                    AvasFeedPost(type, pid, id, comms, type == "topic" && comms == 0);
                else
                    StaticObjects.RootFrame.Navigate(typeof(ProfilePage), main);
            };
            return result;
        }

        /// <summary>
        /// The card of a comment, reply, mention or wall post by one person: the author, the context
        /// line (top, then the item's text) that opens daily {kind, owner, id, comms}, the text,
        /// a line for its attachments, and the like (like {"like"|"unlike", type, owner_id}),
        /// reply (reply {kind, owner, id}; popup {kind, owner, item, comment, from} answers the
        /// comment itself) and comments (cmt) buttons unless no_actions. Children: 0 the frame
        /// Border, 1 the content, whose last child is the filler FeedbackCompress.CheckHeight
        /// stretches; viewed drops the frame's top line under the "viewed" separator. Tag is the
        /// notification.
        /// </summary>
        public static Grid GetPostFeed(BitmapImage ava, string name, string date, string top, string text, string body_text, int attachments, string from_id,
            string[] cmt, string[] daily, bool viewed, string[] reply, string[] like, string[] popup, JToken a, bool no_actions,
            HoverPressed hoverPressed, FeedbackPage page, ItemsView lenta, ScrollViewer viewer)
        {
            var result = new Grid { Width = 510, Background = Brushes.VK_White, Tag = a };
            // The Border has no row and spans the whole card; its one-pixel top line is the only
            // visible part.
            result.Children.Add(new Border { BorderBrush = Brushes.VK_228_231_235, BorderThickness = new Thickness(0, viewed ? 0 : 1, 0, 0) });
            var content = new Grid { Margin = new Thickness(20, 20, 20, 10) };
            // The six rows are header, context, text, attachments, filler (row 4) and actions (row
            // 5), so the filler stretches space above the buttons.
            for (var i = 0; i < 6; i++)
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            result.Children.Add(content);

            // The transparent background makes the empty parts of the header hit-testable, so a
            // tap anywhere in it opens the author's profile.
            var header = new Grid { IsTapEnabled = true, Background = Brushes.VK_Transparent, Height = 50, HorizontalAlignment = HorizontalAlignment.Left };
            header.Children.Add(new BImage(true) { Width = 50, Height = 50, Source = ava, HorizontalAlignment = HorizontalAlignment.Left });
            header.Children.Add(new TextBlock { Text = name, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_73_120_173, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(61, -3, 0, 0) });
            header.Children.Add(new TextBlock { Text = Functions.CalcDateWas(date, false, true), FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(61, 28, 0, 0) });
            header.Tapped += (o, e) => StaticObjects.RootFrame.Navigate(typeof(ProfilePage), from_id);
            CursorEffect.Set(header);
            hoverPressed.Set(header, e => header.Opacity = 0.8, e => header.Opacity = 1, e => header.Opacity = 0.4);
            content.Children.Add(header);

            if (top != "" || text != "")
            {
                var context = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(0, 12, 0, 0), IsTapEnabled = daily != null };
                // A separating space is added only when both top and text are non-empty.
                context.Inlines.Add(new Windows.UI.Xaml.Documents.Run { Text = top + (top != "" && text != "" ? " " : "") });
                context.Inlines.Add(new Windows.UI.Xaml.Documents.Run { Text = text ?? "", Foreground = Brushes.VK_73_120_173 });
                Open(context, daily, hoverPressed);
                Grid.SetRow(context, 1);
                content.Children.Add(context);
            }

            // Long text is capped at 200 pixels and ends with an ellipsis instead of growing the
            // card.
            var body = new TextBlock { Text = body_text ?? "", FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_Black, TextWrapping = TextWrapping.Wrap, MaxHeight = 200, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(0, 10, 0, 0), IsTapEnabled = daily != null };
            Open(body, daily, hoverPressed);
            Grid.SetRow(body, 2);
            content.Children.Add(body);

            if (attachments > 0)
            {
                // The count and three localized forms of "attachment" are passed on to build a
                // phrase such as the count followed by the matching word.
                var atts = new TextBlock { Text = Functions.GetPadegedPhrase(attachments, Localizations.attachment1, Localizations.attachment2, Localizations.attachment3), FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_73_120_173, Margin = new Thickness(0, 8, 0, 0), IsTapEnabled = daily != null };
                Open(atts, daily, hoverPressed);
                Grid.SetRow(atts, 3);
                content.Children.Add(atts);
            }

            if (!no_actions)
            {
                var actions = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 12, 0, 0) };
                if (like != null)
                {
                    // The first element "unlike" means the item is already liked, so the button
                    // starts checked.
                    var liked = like[0] == "unlike";
                    var button = GetAction(liked ? Localizations.Like + " ✓" : Localizations.Like, hoverPressed);
                    button.Tapped += async (o, e) =>
                    {
                        e.Handled = true;
                        // The state and label flip before the request, so the button answers at
                        // once. Exceptions from the request are caught, and the flipped state is
                        // kept.
                        liked = !liked;
                        button.Text = liked ? Localizations.Like + " ✓" : Localizations.Like;
                        // The third element is split at the first underscore from index 1 on. For
                        // example, "-123_456" gives owner "-123" and item "456".
                        var owner = like[2].Remove(like[2].IndexOf('_', 1));
                        var item = like[2].Remove(0, like[2].IndexOf('_', 1) + 1);
                        try
                        {
                            if (liked)
                                await API.likes.add(like[1], owner, item, null);
                            else
                                await API.likes.delete(like[1], owner, item, null);
                        }
                        catch
                        {
                        }
                    };
                    actions.Children.Add(button);
                }
                if (reply != null)
                {
                    var button = GetAction(Localizations.Reply, hoverPressed);
                    button.Tapped += (o, e) =>
                    {
                        e.Handled = true;
                        // Adds this notification to the same opened_spoilers collection that the
                        // menu row writes to.
                        page.opened_spoilers.Add(a);
                        // The viewer answers the comment: comms 2 with {comment, from, name, owner,
                        // first name}; without it, it opens the item at its comments.
                        if (popup != null)
                            new MediaViewPage().Show(popup[1], popup[2], 2, null, popup[0], null,
                                new[] { popup[3], popup[4], name, popup[1], name.Contains(" ") && !popup[4].StartsWith("-") ? name.Remove(name.IndexOf(' ')) : name },
                                false, "feedback", false, false, "feedback");
                        else
                            new MediaViewPage().Show(reply[1], reply[2], 1, null, "post", null, null, false, "feedback", false, false, "feedback");
                    };
                    actions.Children.Add(button);
                }
                if (cmt != null)
                {
                    var button = GetAction(Localizations.Comments, hoverPressed);
                    button.Tapped += (o, e) =>
                    {
                        e.Handled = true;
                        // cmt[3] must hold a number, because int.Parse throws on anything else.
                        // The topic-start flag is always false from this button.
                        AvasFeedPost(cmt[0], cmt[1], cmt[2], int.Parse(cmt[3]), false);
                    };
                    actions.Children.Add(button);
                }
                Grid.SetRow(actions, 5);
                content.Children.Add(actions);
            }

            var filler = new Grid { Height = 0 };
            Grid.SetRow(filler, 4);
            content.Children.Add(filler);
            return result;
        }

        /// <summary>
        /// Makes a blue link-style text button with the shared cursor and hover effects. The caller
        /// attaches the Tapped handler, and the right margin of 24 spaces the buttons in their row.
        /// </summary>
        private static TextBlock GetAction(string text, HoverPressed hoverPressed)
        {
            var button = new TextBlock { Text = text, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_73_120_173, Margin = new Thickness(0, 0, 24, 0), IsTapEnabled = true };
            CursorEffect.Set(button);
            hoverPressed.Set(button, e => button.Opacity = 0.8, e => button.Opacity = 1, e => button.Opacity = 0.4);
            return button;
        }

        /// <summary>
        /// A tap on the element opens {kind, owner, id, comms} in the media viewer.
        /// </summary>
        private static void Open(FrameworkElement element, string[] target, HoverPressed hoverPressed)
        {
            // A null target leaves the element as it is, with no cursor, hover or tap. This
            // matches callers setting IsTapEnabled only when daily is non-null.
            if (target == null)
                return;
            CursorEffect.Set(element);
            // The hover callbacks change the element they receive, so one lambda set works for any
            // element passed in.
            hoverPressed.Set(element, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
            element.Tapped += (o, e) =>
            {
                e.Handled = true;
                // Unlike the avatar card, any "topic" opens with the topic-start flag, whatever
                // its comment count. target[3] must parse as an integer.
                AvasFeedPost(target[0], target[1], target[2], int.Parse(target[3]), target[0] == "topic");
            };
        }
    }
}
