/*
 * Turns a list of feedback JSON entries into feed items. Each entry is first rendered as an
 * ordinary news post by NewsPost.Get. A tappable block showing the entry's first listed comment is
 * then added as the post's last row: author name and avatar looked up in info by from_id, date,
 * text and a hint line. The post's own children are then adjusted by index. For entries whose type
 * is not "post", the post text is blanked beforehand, and the photo, video or topic is rendered
 * into the post's third child panel instead.
 */
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Core;
using MediaView = GALDELIX.Interface.MediaView;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Messages;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Interface.Feedback
{
    public static class FeedbackComments
    {
        /// <summary>
        /// Builds one item per token in list, in list order. info maps an owner id string to an
        /// array whose element 0 is the display name and element 1 the avatar BitmapImage, so each
        /// comment's from_id must be a key there or the dictionary indexer throws.
        /// </summary>
        public static List<ItemsViewItem> Get(JToken list, Dictionary<string, object[]> info, HoverPressed hoverPressed, Proload proload,
            ItemsView items, ProgressBar progress_b, TextBlock nullerr, ref bool can_walls_add)
        {
            var new_items = new List<ItemsViewItem>();
            foreach (var n in list)
            {
                // The text is read before the token is changed, so the topic branch below can
                // still show it after NewsPost.Get has been given empty text.
                var text = (string)n["text"];
                var mode = (string)n["type"];
                // Writes into the caller's JSON: for non-post entries the post builder gets empty
                // text, and the entry's content is supplied by the type-specific branch further
                // down.
                if (mode != "post") n["text"] = "";

                var post = NewsPost.Get(n, info, null, hoverPressed, proload, items, progress_b, nullerr, "comments", false, null, null);

                var last_comment = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(21, 57, 21, 20),
                    IsTapEnabled = true,
                    Background = Brushes.VK_Transparent
                };
                // Only the first element of comments.list is displayed.
                var comment = n["comments"]["list"][0];

                // Children are added in a fixed order (name, avatar, date, comment text, hint),
                // because the layout adjustment below reaches the date block as child 2.
                last_comment.Children.Add(new TextBlock
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_73_120_173,
                    Text = (string)info[(string)comment["from_id"]][0],
                    Margin = new Thickness(61, -3, 0, 0)
                });
                last_comment.Children.Add(new BImage(true)
                {
                    Height = 50,
                    Width = 50,
                    Source = (BitmapImage)info[(string)comment["from_id"]][1]
                });
                last_comment.Children.Add(new TextBlock
                {
                    Text = Functions.CalcDateWas((string)comment["date"], false, true),
                    FontSize = 12,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Foreground = Brushes.VK_139_143_148,
                    Margin = new Thickness(61, 47, 0, 0)
                });

                var first_textblock = new TextBlock
                {
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_Black,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(61, 25, 0, 0),
                    IsColorFontEnabled = false
                };

                var second_textblock = new TextBlock
                {
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = Brushes.VK_73_120_173,
                    Margin = new Thickness(61, 25, 0, 0),
                    Text = MessagesConversation.GetConvHint(comment)
                };

                var raw = (string)comment["text"];
                // An empty comment text leaves the first block with no text, which the stacking
                // check below relies on.
                if (raw != "") first_textblock.Text = (raw.ToViewText(TextWrapping.NoWrap)).RemoveMention(false);

                last_comment.Children.Add(first_textblock);
                // With only one of text or hint present, that line stays at top 25. With both, the
                // hint moves to 45 and the date block (child 2) moves from 47 to 65, so the three
                // lines stack without overlapping.
                if (second_textblock.Text != "")
                {
                    last_comment.Children.Add(second_textblock);
                    if (first_textblock.Text != "")
                    {
                        second_textblock.Margin = new Thickness(61, 45, 0, 0);
                        ((TextBlock)last_comment.Children[2]).Margin = new Thickness(61, 65, 0, 0);
                    }
                }

                post.Content.Children.Add(last_comment);
                // int.MaxValue places the block in the post grid's last row however many rows the
                // post defines.
                Grid.SetRow(last_comment, int.MaxValue);

                CursorEffect.Set(last_comment, null);
                // The three callbacks set the block's opacity to 0.8, 1 or 0.4 as hoverPressed
                // reports pointer state.
                hoverPressed.Set(last_comment, (FrameworkElement e) =>
                {
                    last_comment.Opacity = 0.8;
                },
                (FrameworkElement e) =>
                {
                    last_comment.Opacity = 1;
                },
                (FrameworkElement e) =>
                {
                    last_comment.Opacity = 0.4;
                });

                new_items.Add(post);

                last_comment.Tapped += (object o, Windows.UI.Xaml.Input.TappedRoutedEventArgs e) => 
                {
                    // Marking the event handled keeps the tap from also reaching handlers on the
                    // surrounding post.
                    e.Handled = true;
                    var viewer = new MediaView.MediaViewPage();
                    // Posts and topics are opened by post_id and other types by id; only a post
                    // passes its built item along.
                    viewer.Show((string)n["source_id"],
                        mode == "post" || mode == "topic" ? (string)n["post_id"] : (string)n["id"],
                        1,
                        mode == "post" ? post : null,
                        mode,
                        null, null, false, "comments", false, false, "comments");
                };

                // Removing the child third from the end and inserting at Count - 2 puts the empty
                // grid at the same index. For example, with 10 children, index 7 is removed and
                // the grid goes in at 9 - 2 = 7.
                post.Content.Children.RemoveAt(post.Content.Children.Count - 3);
                post.Content.Children.Insert(post.Content.Children.Count - 2, new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right
                });
                // Non-post entries drop the border of the second-to-last child and move the
                // comment block up by 37 (top margin 57 becomes 20). They then add their own
                // content to the StackPanel at child index 2.
                if (mode != "post")
                {
                    ((Border)post.Content.Children[post.Content.Children.Count - 2]).BorderThickness = new Thickness(0);
                    last_comment.Margin = new Thickness(last_comment.Margin.Left, last_comment.Margin.Top - 37,
                        last_comment.Margin.Right, last_comment.Margin.Bottom);

                    var stackpanel = (StackPanel)post.Content.Children[2];

                    if (mode == "photo")
                    {
                        var attachments_grid = new Grid
                        {
                            MaxHeight = 470,
                            MaxWidth = 470,
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(20, 0, 20, 0)
                        };
                        // The grid is tagged with AttType before the photos are added, and
                        // PhotosContainer.Calculate runs only after AddPhotoAttach has filled it.
                        attachments_grid.Resources.Add("AttType", "photoblock");
                        stackpanel.Children.Add(attachments_grid);

                        NewsAttachments.AddPhotoAttach(n, attachments_grid, null);
                        PhotosContainer.Calculate(attachments_grid);
                    }
                    if (mode == "video")
                    {
                        NewsAttachments.AddVideoAttach(n, 1, hoverPressed, stackpanel, null, "comments", null);
                    }
                    if (mode == "topic")
                    {
                        // The topic card uses the text saved before blanking and opens the topic
                        // in MediaViewPage by post_id when tapped.
                        var attach = NewsAttachments.GetAttach("Attachments/post", text.ToViewText(TextWrapping.NoWrap), Localizations.DiscussionInCommunity, () =>
                        {
                            var viewer = new MediaView.MediaViewPage();
                            var source_id = (string)n["source_id"];
                            var post_id = (string)n["post_id"];
                            viewer.Show(source_id, post_id, 0, null, "topic", null, null, true, "unknown", false, false, "unknown");
                        }, hoverPressed, null, null, null);
                        stackpanel.Children.Add(attach);
                    }
                }
            }
            return new_items;
        }
    }
}
