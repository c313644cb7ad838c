/*
 * Builds the tap-able visual tiles for attachments found in JSON tokens: videos, photos, links,
 * generic document rows, GIF documents, map or place entries, and the popups some of them open.
 * Video and photo tiles are added to a caller's photo Grid or attachment StackPanel, while
 * GetAttach returns its row for the caller to place. Most tiles are marked with an "AttType"
 * resource and wired to HoverPressed callbacks for pressed, released and leave visuals. A generic
 * row with no action opens PollOpen, which shows the answers, waits until its popup closes and
 * returns the poll JSON updated in place if a vote was tapped. GetAttach then opens it once more
 * to show the result. The poll popup and its inner scroll viewer are kept in static fields, so the
 * accelerator-key handler can scroll the newest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.MediaView;
using Windows. Foundation;
using Windows.Globalization;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.Web.Http;
using GALDELIX.Interface.Messages;
using Newtonsoft.Json.Linq;
using HttpRequestMessage = Windows.Web.Http.HttpRequestMessage;

namespace GALDELIX.Interface.News
{
    /// <summary>
    /// Stateless apart from the two poll fields below; every method builds fresh controls on each
    /// call.
    /// </summary>
    public static class NewsAttachments
    {
        #region Video
        /// <summary>
        /// With block_count 1 it builds a large 320x180 tile with a title and duration bar and adds
        /// it to attachs. Otherwise it builds a compact thumbnail with a duration badge and adds it
        /// to photos_cont. Both open the video viewer on tap.
        /// </summary>
        public static void AddVideoAttach(JToken a, int block_count, HoverPressed hoverPressed, StackPanel attachs, Grid photos_cont, string source, MessagesMessage mes_parent = null)
        {
            // The attachment may be wrapped in a "video" object or be the bare video token.
            var res = a["video"] ?? a;
            Panel photo_span;
            if (block_count == 1)
            {
                photo_span = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Thickness(20, 0, 20, -7),
                    IsTapEnabled = true,
                    Background = Brushes.VK_Transparent
                };

                // The key chosen is "photo_640" only when the window scale isn't 100 and that
                // field exists; otherwise it is "photo_320". Example: scale 140 with photo_640
                // present gives "photo_640".
                var image = new BImage(true)
                {
                    Width = 320,
                    Height = 180,
                    Source = ImagesCache.Get((string)res["photo_" + ((StaticObjects.Window.Scale != 100 && res["photo_640"] != null) ? "640" : "320")])
                };

                image.SetBackground(Brushes.VK_Black);
                photo_span.Children.Add(image);
                // The play icon and the attachment icon sit at fixed offsets inside the span, so
                // they assume the 320x180 image size set above.
                photo_span.Children.Add(new Image()
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/videoPlay"),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(130, 60, 0, 0)
                });
                // A top margin of 196 puts this icon below the 180-high thumbnail, level with the
                // title bar placed at 192.
                photo_span.Children.Add(new Image()
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/videoAttachment"),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 196, 0, 0)
                });
                // Title bar with a star column for the trimmed title and an auto column for the
                // duration, so a long title ellipses instead of pushing the duration out.
                Grid btm = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(20, 192, 0, 0)
                };

                btm.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                btm.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                // res["title"] must be present; ToString on a missing field would throw before the
                // tile is added.
                btm.Children.Add(new TextBlock()
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.Light,
                    Foreground = Brushes.VK_71_116_168,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Text = Functions.ToViewText(res["title"].ToString(), TextWrapping.NoWrap),
                    IsColorFontEnabled = false,
                });
                btm.Children.Add(new TextBlock()
                {
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_139_143_148,
                    Text = Functions.Duration((string)res["duration"], false),
                    Margin = new Thickness(6, 6, 0, 0)
                });
                // These three callbacks go to hoverPressed.Set in the order click, unclick, leave,
                // and each one changes only the title bar's opacity (0.8, 1 and 0.4).
                var markClick = new Action<FrameworkElement>((FrameworkElement e) =>
                {
                    btm.Opacity = 0.8;
                });
                var markUnclick = new Action<FrameworkElement>((FrameworkElement e) =>
                {
                    btm.Opacity = 1;

                });
                var markLeave = new Action<FrameworkElement>((FrameworkElement e) =>
                {
                    btm.Opacity = 0.4;
                });
                hoverPressed.Set(btm, markClick, markUnclick, markLeave);
                // Children 0 and 1 are the title and duration text blocks in the order they were
                // added; the columns are assigned only after both exist.
                Grid.SetColumn((FrameworkElement)btm.Children[0], 0);
                Grid.SetColumn((FrameworkElement)btm.Children[1], 1);
                photo_span.Children.Add(btm);

                attachs.Children.Add(photo_span);
                CursorEffect.Set(photo_span);
                // Only the big video tile carries "BigVideo"; compact thumbnails get no AttType
                // resource at all.
                photo_span.Resources.Add("AttType", "video");
                photo_span.Resources.Add("BigVideo", true);
            }

            else
            {
                // BImage is used as the Panel here so the duration badge can be added to its
                // Children; the Max sizes cap the thumbnail at 320x180.
                photo_span = new BImage(true)
                {
                    Source = ImagesCache.Get((string)res["photo_" + ((StaticObjects.Window.Scale != 100 && res["photo_640"] != null) ? "640" : "320")]),
                    MaxWidth = 320,
                    MaxHeight = 180
                };

                ((BImage)photo_span).SetBackground(Brushes.VK_Black);
                // Translucent black badge pinned to the bottom-right corner, 8 from the right edge
                // and 10 from the bottom.
                var khalfDuration = new Grid
                {
                    Height = 20,
                    Background = GALDELIX.Common.Core.Brushes.GetOpacity(Brushes.VK_Black, 77),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(0, 0, 8, 10)
                };
                khalfDuration.Children.Add(new TextBlock()
                {
                    Text = Functions.Duration((string)res["duration"], false),
                    FontSize = 12,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_White,
                    Margin = new Thickness(6, 3, 6, 0),
                });
                photo_span.Children.Add(khalfDuration);
                photos_cont.Children.Add(photo_span);
                CursorEffect.Set(photo_span);
            }
            // One tap handler serves both branches, since photo_span holds whichever tile was
            // built.
            photo_span.Tapped += new TappedEventHandler((object o, TappedRoutedEventArgs e) =>
            {
                // When a message parent forbids taps, the handler returns without setting Handled,
                // so the event keeps routing up the tree.
                if (mes_parent != null && !mes_parent.can_tap)
                    return;
                e.Handled = true;
                // The viewer gets the video's owner_id, id and access_key as strings, the kind
                // "video" and the caller's source string.
                new MediaViewPage().Show((string)res["owner_id"], (string)res["id"], 0, null, "video", (string)res["access_key"], null, false, "unknown", true, false, source);
            });
        }
        #endregion
        #region Photo
        /// <summary>
        /// Adds a photo tile to a photo block. The tile's MaxWidth and MaxHeight carry the photo's
        /// own size, which PhotosContainer.Calculate fits into the block; its Tag holds owner, id
        /// and access key, and a tap opens the block's photos in the viewer at this one.
        /// </summary>
        public static void AddPhotoAttach(JToken a, Grid photos_cont, MessagesMessage mes_parent = null)
        {
            // Attachments arrive wrapped in a "photo" object or as the bare photo, like videos.
            var res = a["photo"] ?? a;
            // The "x" size is preferred, with the largest size as the fallback. Index 0 of the
            // result is used as the image URL and indexes 1 and 2 as width and height.
            var size = Functions.GetSize(res["sizes"], "x") ?? Functions.GetMaxPhotoSize(res["sizes"]);
            // double.Parse throws on a non-numeric width or height, and the tile is then never
            // added.
            var photo = new BImage(true)
            {
                MaxWidth = double.Parse(size[1]),
                MaxHeight = double.Parse(size[2]),
                Source = ImagesCache.Get(size[0]),
                Tag = new[] { (string)res["owner_id"], (string)res["id"], (string)res["access_key"] }
            };
            // A light grey background shows until the image loads.
            photo.SetBackground(Brushes.VK_240_242_245);
            photos_cont.Children.Add(photo);
            CursorEffect.Set(photo);
            // The tap reads photos_cont at tap time, not at build time, so tiles added after this
            // one are still included in the album.
            photo.Tapped += (o, e) =>
            {
                // As with videos, a disallowing message parent leaves the tap unhandled.
                if (mes_parent != null && !mes_parent.can_tap)
                    return;
                e.Handled = true;
                var tag = new PhotoTag();
                // Only children whose Tag is a string[] count, so compact video thumbnails (which
                // have no such Tag) are skipped. Example: children [video, photoA, photoB],
                // tapping photoB gives Index 1 and two photos.
                foreach (var p in photos_cont.Children.OfType<FrameworkElement>().Where(p => p.Tag is string[]))
                {
                    // The index is the list count before the tapped tile is added, which is its
                    // position among the tagged tiles.
                    if (p == photo)
                        tag.Index = tag.Photos.Count;
                    tag.Photos.Add((string[])p.Tag);
                }
                // The album count equals the number of collected photos, so the viewer's list
                // covers this block only.
                tag.AlbumCount = tag.Photos.Count;
                new PhotosView().Show(tag);
            };
        }
        #endregion
        #region Link
        /// <summary>
        /// Builds a 96-high link card: an optional 90x80 preview, then title, description and host
        /// name stacked at fixed top margins 10, 41 and 66.
        /// </summary>
        public static void AddLinkAttach(JToken d, StackPanel attachs, HoverPressed hoverPressed)
        {
            Grid result = new Grid
            {
                HorizontalAlignment= HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Background = Brushes.VK_245_246_250,
                IsTapEnabled = true,
                Height = 96,
                Margin = new Thickness(12, -8, 12, -8)
            };
            // Child order matters: 0 is the preview, 1 the title, 2 the description and 3 the
            // host. The code below reaches them by these indexes.
            result.Children.Add(new BImage(d["image_src"] != null)
            {
                Width = 90,
                Height = 80,
                Margin = new Thickness(8)
            });
            // d["title"] and d["description"] must exist; ToString on a missing field throws.
            result.Children.Add(new TextBlock()
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                IsColorFontEnabled = false,
                Text = Functions.ToViewText(d["title"].ToString(), TextWrapping.NoWrap),
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(108, 10, 10, 0),
                Foreground = Brushes.VK_71_116_168
            });
            result.Children.Add(new TextBlock()
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                IsColorFontEnabled = false,
                Text = Functions.ToViewText(d["description"].ToString(), TextWrapping.NoWrap),
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(108, 41, 10, 0),
                Foreground = Brushes.VK_58_72_89
            });
            var url = d["url"].ToString();
            url = url.Remove(0, url.IndexOf("://") + 3);
            if (url.Contains("/"))
                url = url.Remove(url.IndexOf('/'));
            // Unlike the title and description, the host text keeps color fonts enabled.
            result.Children.Add(new TextBlock()
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Text = url,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(108, 66, 10, 0),
                Foreground = Brushes.VK_139_143_148
            });
            // With no image_src, the preview is collapsed and every child's left margin drops from
            // 108 to 12, so the texts start at the card's left edge.
            if (d["image_src"] != null)
                ((BImage)result.Children[0]).Source = ImagesCache.Get(d["image_src"].ToString());
            else
            {
                result.Children[0].Visibility = Visibility.Collapsed;
                foreach (FrameworkElement item in result.Children)
                    item.Margin = new Thickness(12, item.Margin.Top, item.Margin.Right, item.Margin.Bottom);
            }

            // An empty description frees its slot, so the host line moves up to 41. Without an
            // image the card also shrinks from 96 to 71.
            if(((TextBlock)result.Children[2]).Text=="")
            {
                var e = (FrameworkElement)result.Children[3];
                e.Margin= new Thickness(e.Margin.Left, 41, e.Margin.Right, e.Margin.Bottom);
                if(d["image_src"] == null)
                    result.Height -= 25;
            }

            // The tap opens the full original URL, not the shortened host text shown on the card.
            result.Tapped += new TappedEventHandler((object o, TappedRoutedEventArgs e) =>
            {
                e.Handled = true;
                Links.OpenLink(new Uri(d["url"].ToString()), false, true);
            });
            // The same full URL is what the long-press or right-click menu copies.
            Functions.CreateLongRightCopyMenu(result, d["url"].ToString());
            attachs.Children.Add(result);
            CursorEffect.Set(result);
            // Press, release and leave swap the card background between three light greys through
            // hoverPressed.
            var markClick = new Action<FrameworkElement>((FrameworkElement e) =>
            {
                result.Background = Brushes.VK_240_242_245;
            });
            var markUnclick = new Action<FrameworkElement>((FrameworkElement e) =>
            {
                result.Background = Brushes.VK_245_246_250;

            });
            var markLeave = new Action<FrameworkElement>((FrameworkElement e) =>
            {
                result.Background = Brushes.VK_228_231_235;
            });
            hoverPressed.Set(result, markClick, markUnclick, markLeave);
            // AttType is added after the card is already in attachs, so any code that reads it on
            // insertion won't see it yet.
            result.Resources.Add("AttType", "link");
        }
        #endregion
        #region Frame
        /// <summary>
        /// Returns a 62-high row with a 50x50 icon square, a title and a hint. A tap runs act, or
        /// opens poll as a popup when act is null. The caller must add the row to a panel.
        /// </summary>
        public static Grid GetAttach(string icon, string title, string hint, Action act, HoverPressed hoverPressed, MessagesMessage mes_parent = null, JToken poll = null,JToken doc=null)
        {
            // A GIF document with a photo_130 preview gets the GIF tile instead. doc["ext"] must
            // then be present, because ToLower is called on it.
            if (icon == "Attachments/doc" && doc!=null && doc["photo_130"] != null && ((string)doc["ext"]).ToLower() == "gif")
                return GetGifDoc(doc);

            // color1 to color3 are the icon square's normal, pressed and leave backgrounds. Inside
            // a message they are translucent black levels, so they tint whatever bubble colour
            // lies behind.
            var color1 = Brushes.GetOpacity(Brushes.VK_Black, 15);
            var color2 = Brushes.VK_232_233_235;
            var color3 = Brushes.VK_227_228_229;
            if(mes_parent!= null)
            {
                color1 = Brushes.GetOpacity(Brushes.VK_Black,10);
                color2 = Brushes.GetOpacity(Brushes.VK_Black, 15);
                color3 = Brushes.GetOpacity(Brushes.VK_Black, 20);
            }
            Grid result = new Grid
            {
                HorizontalAlignment= HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Height = 62,
                Margin = new Thickness(14, -6, 14, -6)
            };
            var gr = new Grid
            {
                Height = 50,
                Width = 50,
                Background = color1,
                Margin = new Thickness(6),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            // An icon containing "://" is treated as a remote URL and loaded through BImage;
            // anything else is a local asset name loaded into a plain Image.
            if (icon.Contains("://"))
                gr.Children.Add(new BImage(false)
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get(icon),
                    Height = 50,
                    Width = 50
                });
            else
                gr.Children.Add(new Image()
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get(icon),
                    Height = 50,
                    Width = 50
                });
            result.Children.Add(gr);
            result.Children.Add(new TextBlock()
            {
                FontSize = 21.333,
                IsColorFontEnabled = false,
                Foreground = Brushes.VK_46_48_51,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Text = title,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(66, 7, 10, 0)
            });
            result.Children.Add(new TextBlock()
            {
                FontSize = 14.667,
                IsColorFontEnabled = false,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Text = hint,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(66, 38, 10, 0),
                Foreground = Brushes.VK_139_143_148
            });
            // The handler is async because the poll path awaits the popup until it closes.
            result.Tapped += new TappedEventHandler(async (object o, TappedRoutedEventArgs e) =>
            {
                if (mes_parent != null && !mes_parent.can_tap)
                    return;
                // Handled is set before the action runs, so parent tap handlers never see this
                // tap.
                e.Handled = true;
                if (act != null)
                    act();
                else
                {
                    // PollOpen returns the poll only if a vote was cast. It is then stored back in
                    // the captured poll, so later taps open the voted state, and shown once more
                    // with the updated counts. The second call's result is ignored.
                    var res = await PollOpen(result, poll);
                    if(res!=null)
                    {
                        poll = res;
                        await PollOpen(result, poll);
                    }
                }
            });
            CursorEffect.Set(result);
            // Pointer feedback recolours only the icon square; the row itself stays transparent.
            var markClick = new Action<FrameworkElement>((FrameworkElement e) =>
            {
                gr.Background = color2;
            });
            var markUnclick = new Action<FrameworkElement>((FrameworkElement e) =>
            {
                gr.Background = color1;

            });
            var markLeave = new Action<FrameworkElement>((FrameworkElement e) =>
            {
                gr.Background = color3;
            });
            hoverPressed.Set(result, markClick, markUnclick, markLeave);
            // Every row from this method is marked "doc", including map, place and poll rows.
            result.Resources.Add("AttType", "doc");

            return result;
        }
        #endregion
        #region Gif
        /// <summary>
        /// Builds a 130x100 black tile with the preview image and a bottom bar holding the title
        /// and file size. A tap opens the document URL in a 450x450 web view popup.
        /// </summary>
        private static Grid GetGifDoc(JToken doc)
        {
            var result = new Grid
            {
                Width = 130,
                Height = 100,
                Background = Brushes.VK_Black,
                IsTapEnabled = true,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(20, 0, 20, 0)
            };
            result.Children.Add(new Image()
            {
                Stretch = Stretch.Uniform,
                Source = ImagesCache.Get((string)doc["photo_130"])
            });
            // The bar is 20 high and bottom-aligned, so it overlays the lower part of the preview
            // on a translucent black background.
            var btm = new Grid
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = GALDELIX.Common.Core.Brushes.GetOpacity(Brushes.VK_Black, 102),
                Height = 20
            };
            btm.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            btm.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            var textname = new TextBlock()
            {
                FontSize = 12,
                FontWeight = FontWeights.SemiLight,
                CharacterSpacing = 20,
                Foreground = Brushes.VK_White,
                Text = Functions.ToViewText(doc["title"].ToString(), TextWrapping.NoWrap),
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(7, 3, 7, 0)
            };
            // doc["size"] is cast to int before formatting, so the size must fit in an int.
            var textext= new TextBlock()
            {
                FontSize = 12,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_White,
                Text = Functions.GetFileSize((int)doc["size"]),
                Margin = new Thickness(0, 3, 7, 0)
            };
            btm.Children.Add(textname);
            btm.Children.Add(textext);
            Grid.SetColumn(textname, 0);
            Grid.SetColumn(textext, 1);
            result.Children.Add(btm);
            // This tile takes no hoverPressed or message parent, so it has no press visuals and
            // ignores can_tap.
            CursorEffect.Set(result);
            result.Resources.Add("AttType", "doc");

            result.Tapped += (o, e) =>
            {
                e.Handled = true;
                OpenWebView(doc["url"].ToString(), result, 450, 450);
            };
            return result;
        }
        #endregion
        #region WebView popup
        /// <summary>
        /// Opens a light-dismiss popup holding a w by h bordered WebView on url. The popup is
        /// positioned against parent and kept inside the window.
        /// </summary>
        private static void OpenWebView(string url, FrameworkElement parent, double w, double h)
        {
            var pop = new AdvancedPopup()
            {
                IsLightDismissEnabled = true
            };

            var WVBorder = new Border()
            {
                Width = w,
                Height = h,
                BorderBrush = Brushes.VK_58_72_89,
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White
            };

            // The page language follows the app's primary language override.
            var view = new WebView()
            {
                Margin = new Thickness(5),
                DefaultBackgroundColor = Brushes.VK_Black.Color,
                Language = ApplicationLanguages.PrimaryLanguageOverride
            };
            WVBorder.Child = view;

            // The URL is navigated twice: first plainly, then through a request message that
            // carries the API user agent. The header is added only when API.UserAgent isn't a
            // single space.
            view.Navigate(new Uri(url));
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(url));
            if (API.UserAgent != " ")
                request.Headers.Add("user-agent", API.UserAgent);
            view.NavigateWithHttpRequestMessage(request);

            pop.Child = WVBorder;

            // On close the view is navigated to an empty string, so the loaded page is replaced
            // instead of staying in memory with the closed popup.
            pop.Closed += (a, b) =>
            {
                view.NavigateToString("");
            };

            // The popup starts 5 left of the parent and ends 105 below the parent's top. Example:
            // h 450 and parent at y 600 give a top of 255, so the bottom edge is at 705, just
            // under the 100-high GIF tile.
            var pt = Functions.GetRealRect(parent);
            pop.Margin = new Thickness(pt.X-5, pt.Y + 105 - h, 0, 0);

            pop.ChildTransitions = new TransitionCollection
            {
                new PopupThemeTransition { FromVerticalOffset = 5 }
            };

            // Each edge is then clamped to keep a 5-pixel gap from the window. Example: window
            // width 800 and w 450 cap the left edge at 345.
            if (pop.Margin.Left < 5)
                pop.Margin = new Thickness(5, pop.Margin.Top, 0, 0);
            if (pop.Margin.Left > StaticObjects.Window.Width - w - 5)
                pop.Margin = new Thickness(StaticObjects.Window.Width - w - 5, pop.Margin.Top, 0, 0);
            if (pop.Margin.Top < 5)
                pop.Margin = new Thickness(pop.Margin.Left, 5, 0, 0);
            if (pop.Margin.Top > StaticObjects.Window.Height - h - 5)
                pop.Margin = new Thickness(pop.Margin.Left, StaticObjects.Window.Height - h - 5, 0, 0);

            pop.IsOpen = true;
        }
        #endregion
        #region Polls
        /// <summary>
        /// Hold the most recently opened poll popup and its answer scroll viewer. The vote handler
        /// closes poll_popup, and the key handler scrolls poll_viewer; each PollOpen call
        /// overwrites both.
        /// </summary>
        static AdvancedPopup poll_popup;
        static ScrollViewer poll_viewer;
        /// <summary>
        /// Shows the poll's answers in a popup next to el and waits until it closes. If an answer
        /// was tapped, the vote is applied to json in place and json is returned; otherwise the
        /// result is null. json must have an "answers" array.
        /// </summary>
        public async static Task<JToken> PollOpen(FrameworkElement el, JToken json)
        {
            var changed = false;
            var answ = json["answers"];

            var popup = new AdvancedPopup()
            {
                IsLightDismissEnabled = true
            };
            // Height is 55 per answer plus 30, capped at the window height minus 100. Example: 4
            // answers give 250, but a 300-high window caps it at 200. Width is 350, capped at the
            // window width.
            var Poll_hight = answ.Count() * 55 + 30;
            if (Poll_hight > StaticObjects.Window.Height - 100)
                Poll_hight = (int)(StaticObjects.Window.Height - 100);
            var Poll_width = 350;
            if (Poll_width > StaticObjects.Window.Width)
                Poll_width = (int)StaticObjects.Window.Width;
            // This outer viewer wraps the border; the answers scroll in the inner View built after
            // the loop.
            var scroll = new ScrollViewer()
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                CanContentRenderOutsideBounds = true,
                IsDoubleTapEnabled = false,
                IsRightTapEnabled = false,
                IsTapEnabled = false,
                HorizontalSnapPointsAlignment = SnapPointsAlignment.Center,
                HorizontalSnapPointsType = SnapPointsType.Optional
            };
            var bor = new Border
            {
                Width = Poll_width+5,
                Height = Poll_hight,
                Background = Brushes.VK_White,
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
            };
            // The key handler is attached for every poll opened and detached when that popup
            // closes, so keyboard scrolling works only while a poll is showing.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
            popup.Closed += (o, e) => Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            // At non-100 scales the frame becomes dark with a thicker light border.
            if (StaticObjects.Window.Scale != 100)
            {
                bor.Background = Brushes.VK_58_72_89;
                bor.BorderBrush = Brushes.VK_240_242_245;
                bor.BorderThickness = new Thickness(4);
            }
            scroll.Content = bor;

            var way = new WrapPanel
            {
                Orientation = Orientation.Vertical,
                BorderBrush = Brushes.VK_Black,
                BorderThickness = new Thickness(0),
                Colord = false,
                Width = Poll_width,
                Height = Poll_hight,
                Margin = new Thickness(5)
            };
            bor.Child = way;
            way.SendToBottom();
            var conteiner = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = Brushes.VK_Transparent,
                Margin = new Thickness(5, 15, 15, 15),
            };

            Grid result;
            // Each answer becomes a 50-high row with its text and a tooltip. In the non-null
            // branch it also gets a border and a vote tap handler.
            foreach (var a in answ)
            {
                result = new Grid
                {
                    Height = 50,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Thickness(0, 5, 5, 0),
                    MaxWidth = Poll_width-18,
                };
                var textedit = new TextBlock()
                {
                    FontSize = 24,
                    FontWeight = FontWeights.Light,
                    TextWrapping = TextWrapping.NoWrap,
                    Text = Functions.ToViewText((string)a["text"], TextWrapping.NoWrap),
                    Foreground = Brushes.VK_Black,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(18, 0, 0, 0)
                };
                var bord = new Border()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new Thickness(2),
                    Height = 48
                };
                if (StaticObjects.Window.Scale != 100)
                {
                    bord.CornerRadius = new CornerRadius(25);
                }

                // The tooltip text is reshaped by length: from 41 to 99 characters it gets a line
                // break at 40, over 100 it is cut to 100 plus "...", and exactly 100 stays as is.
                var tip = Functions.ToViewText((string)a["text"], TextWrapping.Wrap);
                if (tip.Length > 40 && tip.Length < 100)
                    tip = tip.Insert(40, Environment.NewLine);
                if (tip.Length > 100)
                    tip = tip.Substring(0, 100) + "...";
                // A second tooltip line gives the vote count, the declined word for votes and the
                // rate rounded to two places. Example: 3 votes at 42.857 give "3 ... (42.86%)".
                tip += Environment.NewLine + (int)a["votes"] + " " + Declination.GetDeclination((int)a["votes"], DeclinationCase.Human, Declination.DeclinationWord.Vote) + " (" + Math.Round((double)a["rate"], 2) + "%)";
                ToolTipService.SetToolTip(result, tip);
                if (json == null)
                {
                    result.Children.Add(textedit);
                    result.Background = Brushes.VK_245_246_250;
                }
                else
                {
                    // The user's current answer, matched by answer_id against the answer id as
                    // strings, gets the grey border background.
                    if ((string)json["answer_id"] == (string)a["id"])
                        bord.Background = Brushes.VK_240_242_245;
                    else
                        bord.Background = Brushes.VK_White;
                    result.Children.Add(textedit);
                    result.Children.Add(bord);
                    result.Background = Brushes.VK_Transparent;
                    // Voting updates json first: the poll total and this answer each get +1,
                    // answer_id is set, and every rate becomes votes / new total * 100. Example:
                    // total 9 becomes 10 and an answer at 4 becomes 5 at 50%. The votes++/votes--
                    // pair leaves the total unchanged.
                    result.Tapped += async (object sender, TappedRoutedEventArgs e) =>
                    {
                        try
                        {
                            var votes = (int)json["votes"] + 1;
                            json["answer_id"] = (string)a["id"];
                            json["votes"] = votes;
                            a["votes"] = (int)a["votes"] + 1;
                            foreach(var item in answ)
                            {
                                item["rate"] = (double)(double)item["votes"]/votes*100;
                                votes++;
                                votes--;
                            }
                            // Setting changed and closing poll_popup ends the wait loop below, so
                            // PollOpen returns the updated json. The request is sent after that,
                            // and any exception from these steps is swallowed.
                            changed = true;
                            poll_popup.IsOpen = false;
                            await API.polls.addVote((string)json["owner_id"], (string)json["id"], (string)a["id"]);
                        }
                        catch { }
                    };
                }
                conteiner.Children.Add(result);
            }

            // The inner scroll viewer holds the answer list. It is stored in poll_viewer so the
            // arrow and page keys scroll it.
            var View = new ScrollViewer();
            View.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            View.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            View.CanContentRenderOutsideBounds = true;
            View.IsDoubleTapEnabled = false;
            View.IsRightTapEnabled = false;
            View.IsTapEnabled = false;
            View.HorizontalSnapPointsAlignment = SnapPointsAlignment.Center;
            View.HorizontalSnapPointsType = SnapPointsType.Optional;
            View.Content = conteiner;
            way.Children.Add(View);
            var r = Functions.GetRealRect(el);
            poll_viewer = View;
            // When the source tile sits in the lower half of the window, the popup is placed above
            // it, moved up by the popup height plus 7. Otherwise it opens just below the
            // tile, overlapping it by 5.
            if (r.Y > StaticObjects.Window.Height / 2)
                popup.Margin = new Thickness(r.X - 5, r.Y - (Poll_hight + 7), 0, 0);
            else
                popup.Margin = new Thickness(r.X - 5, r.Y + r.Height - 5, 0, 0);
            popup.Child = scroll;
            poll_popup = popup;
            // The popup's Tag keeps the tile it was opened from.
            popup.Tag = el;
            popup.IsOpen = true;

            // Control stays here, checking IsOpen every 100 ms, until light dismiss or a vote
            // closes the popup.
            while (popup.IsOpen)
            {
                await Task.Delay(100);
            }
            if (changed)
                return json;
            else
                return null;
        }

        /// <summary>
        /// Forwards window accelerator keys to ScrollByKey with the current poll viewer and popup
        /// from the static fields.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(poll_viewer, args, poll_popup);
        }
        #endregion
        #region Map / Place
        /// <summary>
        /// A place with a non-"0" id becomes a GetAttach row labelled Place. Otherwise one_att
        /// selects a static map image, and the other case a compact pin row with the title. Every
        /// path navigates to the Map page with the coordinates string, through the viewer when one
        /// is given.
        /// </summary>
        public static void AddMap(JToken geo, HoverPressed hoverPressed,MessagesMessage msg,StackPanel atts, Interface.MediaView.MediaViewPage viewer, bool one_att)
        {
            var icon = "Attachments/map";
            string subtitle = "";
            var hint = Localizations.Map;
            var a=geo["place"];
            if (a!=null)
            {
                // The hint stays Map when the place id is "0" or there is no place. Only a real
                // place id switches the branch below to the GetAttach row.
                if ((string)a["id"] != "0")
                    hint = Localizations.Place;
                subtitle = Functions.ToViewText(a["title"].ToString(), TextWrapping.NoWrap);
                if (a["group_photo"]!=null)
                {
                    // The group photo replaces the map icon, and GetAttach loads it as a remote
                    // image when it contains "://".
                    icon = (string)a["group_photo"];
                    if (a["address"]!=null)
                        Functions.ToViewText((string)a["address"], TextWrapping.NoWrap);
                }
            }
            FrameworkElement gr;
            if (hint== Localizations.Place)
                gr = GetAttach(icon, subtitle, hint, new System.Action(() =>
                {
                    if (viewer == null)
                        StaticObjects.RootFrame.Navigate(typeof(Map), (string)geo["coordinates"]);
                    else
                        viewer.GoToPage(typeof(Map), (string)geo["coordinates"]);
                }), hoverPressed, msg);
            else
            {
                if(one_att)
                {
                    BImage result = new BImage(true)
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Height = 100,
                        Width = 249,
                        Margin = new Thickness(20, 0, 20, 0)
                    };
                    // A missing map mode setting or "scheme" gives the "Road" imagery; any other
                    // value gives "AerialWithLabels".
                    var maptype = (string)StaticObjects.AppSet["Settings_MapMode"];
                    // The coordinates field is split on a space, and its first two parts fill the
                    // map's centre point in that order.
                    var coord = ((string)geo["coordinates"]).Split(new char[] { ' ' });
                    // The Bing Maps imagery URL uses https when API.Https is set and zoom level
                    // 12. The pixel size follows the window scale: 100 gives 249x100, 140 gives
                    // 349x140 and any other scale 448x180.
                    var body = string.Format("http"+ (API.Https? "s" : "") +"://dev.virtualearth.net/REST/v1/Imagery/Map/{0}/{1},{2}/12?mapSize=" + (StaticObjects.Window.Scale == 100 ? "249,100" : StaticObjects.Window.Scale == 140 ? "349,140" : "448,180") + "&key={3}&culture={4}", (maptype == null || maptype == "scheme") ? "Road" : "AerialWithLabels", coord[0], coord[1], (string)Application.Current.Resources["MapsKey"],
ApplicationLanguages.PrimaryLanguageOverride);
                    result.Source = ImagesCache.Get(body);
                    CursorEffect.Set(result);
                    result.Resources.Add("AttType", "doc");
                    // The pin icon sits at a fixed offset on the 249x100 tile.
                    result.Children.Add(new Image()
                    {
                        Stretch = Stretch.None,
                        Source = ImagesCache.Get("Maps/point"),
                        Margin = new Thickness(113, 21, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    gr = result;
                }
                else
                {
                    var grid = new Grid
                    {
                        HorizontalAlignment= HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(20, 0, 20, 0),
                        Background = Brushes.VK_Transparent,
                        IsTapEnabled = true
                    };
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    var plc = new Image
                    {
                        Stretch = Stretch.None,
                        Source = ImagesCache.Get("Others/place"),
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left
                    };
                    grid.Children.Add(plc);
                    Grid.SetColumn(plc, 0);
                    // Without a place the row shows the localized "Map" text; otherwise it shows
                    // the place title.
                    var name = new TextBlock
                    {
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_129_133_138,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Text = a == null ? Localizations.Map : Functions.ToViewText(a["title"].ToString(), TextWrapping.NoWrap),
                        Margin = new Thickness(8, -4, 0, 0)
                    };
                    grid.Children.Add(name);
                    Grid.SetColumn(name, 1);
                    CursorEffect.Set(grid);
                    grid.Resources.Add("AttType", "doc");
                    // Unlike the video bar, these callbacks change the opacity of the element
                    // passed to them, not a captured control.
                    var markClick = new Action<FrameworkElement>((FrameworkElement e) =>
                    {
                        e.Opacity = 0.8;
                    });
                    var markUnclick = new Action<FrameworkElement>((FrameworkElement e) =>
                    {
                        e.Opacity = 1;

                    });
                    var markLeave = new Action<FrameworkElement>((FrameworkElement e) =>
                    {
                        e.Opacity = 0.4;
                    });
                    hoverPressed.Set(grid, markClick, markUnclick, markLeave);
                    gr = grid;
                }
                // The tap is attached to whichever map tile was built; the place row gets its
                // navigation through GetAttach's action instead.
                gr.Tapped += (o, e) =>
                {
                    e.Handled = true;
                    if (viewer == null)
                        StaticObjects.RootFrame.Navigate(typeof(Map), (string)geo["coordinates"]);
                    else
                        viewer.GoToPage(typeof(Map), (string)geo["coordinates"]);
                };
            }
            if(gr!=null)
                atts.Children.Add(gr);
        }
        #endregion
    }
}
