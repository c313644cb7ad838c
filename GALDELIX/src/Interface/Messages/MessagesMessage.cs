/*
 * Builds the on-screen form of one conversation message as a Grid: an avatar, two tails and a body
 * that holds the time, the text, a photo block and other attachments. Forwarded messages nest
 * inside as copies of this same class. The constructor reads the message JSON and fills the body
 * by attachment type. It then hooks Sizechanged to the page's sizechanged event and runs it once,
 * so widths follow the window. Forwarded entries start with an empty name and avatar and are
 * queued in the static fwd_objects list, which UpdateFwds fills with one users request, retrying
 * while the page is current. SetSelection toggles a selected look and blocks taps through can_tap,
 * and GetActionMessageHint turns a chat service action into plain text plus a Paragraph of profile
 * links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Gifts;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Profile;
using Newtonsoft.Json.Linq;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;

namespace GALDELIX.Interface.Messages
{
    public sealed partial class MessagesMessage : Grid
    {
        /// <summary>
        /// Row 1 of the body. Sizechanged caps its MaxWidth and MaxHeight and lays its photos out
        /// again.
        /// </summary>
        private readonly Grid photo_atts;
        /// <summary>
        /// Owning page; its widths and MessageId type drive Sizechanged, and its sizechanged event
        /// triggers it.
        /// </summary>
        private readonly MessagesPage page;
        /// <summary>
        /// Message this one is forwarded inside, or null for a top-level message. A non-null value
        /// hides the avatar, tails and unread mark, and narrows the photo limit by 12.
        /// </summary>
        private readonly MessagesMessage fwd_parent;

        /// <summary>
        /// Each entry of lst is { user id string, name TextBlock, avatar BImage }, the shape GetFwd
        /// queues. The ids are merged through Functions.AddToPoint with a comma separator and sent
        /// in one API.users.get request.
        /// </summary>
        public static async void UpdateFwds(List<object[]> lst, MessagesPage page)
        {
            bool failed = false;
            try
            {
                Dictionary<string, object[]> al = null;
                // With an empty list no request is made and al stays null, which is harmless
                // because the loop below then has nothing to visit.
                if (lst.Count != 0)
                {
                    string response = await API.users.get(lst.Aggregate("", (current, user) => Functions.AddToPoint(current, (string)user[0], ",")), "photo_50,photo_100");
                    // Maps each returned user id to { display name, 50-pixel avatar }, looked up
                    // below by the id in the entry.
                    al = JToken.Parse(response)["response"].ToDictionary(u => (string)u["id"], u => new object[]
                    {
                        Functions.GetName(u), Functions.GetAva(u, "50")
                    });
                }
                // An entry whose id is missing from the response is skipped and keeps its empty
                // name and avatar.
                foreach (var a in lst)
                {
                    object[] u;
                    if (!al.TryGetValue((string)a[0], out u)) continue;
                    ((TextBlock)a[1]).Text = (string)u[0];
                    ((BImage)a[2]).Source = (BitmapImage)u[1];
                }
            }
            catch
            {
                // Any failure, whether network, parse or cast, ends up here and leads to the retry
                // below.
                failed = true;
            }
            // Retries every 500 ms with the same list for as long as the page stays current. The
            // call is not awaited, so each retry runs on its own.
            if (failed && page.is_actual_page)
            {
                await Task.Delay(500);
                UpdateFwds(lst, page);
            }
        }


        /// <summary>
        /// Shared by all messages: GetFwd adds one { user id, name TextBlock, avatar BImage } entry
        /// per forwarded message, and nothing in this class removes entries.
        /// </summary>
        public static List<object[]> fwd_objects = new List<object[]>();
        /// <summary>
        /// Raised at the end of each Sizechanged run, after the widths and coef are updated.
        /// </summary>
        public EventHandler sizechanged;
        public RichTextBlock body;
        /// <summary>
        /// Width of the body grid (Children[2]) as of the last Sizechanged run.
        /// </summary>
        public double coef;
        /// <summary>
        /// False while the message is selected. It stops the avatar, sticker and forwarded-head
        /// taps from navigating.
        /// </summary>
        public bool can_tap = true;

        /// <summary>
        /// Message id (0 for a forwarded copy, which has none), its date as unix time, the id of
        /// its sender and its text as the server sent it.
        /// </summary>
        public readonly int id, date, UserID;
        public readonly string MessageText;

        /// <summary>
        /// Builds one message of the list. users holds chat members by id as { name, avatar, sex,
        /// accusative name } and is null in a dialog; fwd_parent is the message this one is
        /// forwarded in. Children keep the order the page reads them by: 0 the sender's avatar
        /// (chats only), 1 the left tail (incoming), 2 the body, 3 the right tail (outgoing); they
        /// sit in auto columns, so hiding the avatar and tail of a grouped message lets the body
        /// move left by their width, which CheckIntervals makes up with the margin.
        /// </summary>
        public MessagesMessage(JToken msg, Dictionary<string, object[]> users, ConvId mesid, HoverPressed hoverPressed, MessagesPage pg, MessagesMessage parent)
        {
            page = pg;
            fwd_parent = parent;
            // Forwarded copies carry no id and get 0.
            id = msg["id"] != null ? (int)msg["id"] : 0;
            date = (int)msg["date"];
            // from_id wins over user_id. int.Parse below throws if neither holds a number.
            string uid = (string)(msg["from_id"] ?? msg["user_id"]);
            UserID = int.Parse(uid);
            // A missing body becomes "", which collapses the text block further down.
            MessageText = (string)msg["body"] ?? "";
            // The server sends out and read_state as flags compared as strings, so only "1" counts
            // as outgoing.
            bool outgoing = (string)msg["out"] == "1";
            bool chat = mesid.Type == ConvType.Chat;

            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            // Four auto columns: avatar, left tail, body and right tail. A collapsed element takes
            // no width.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Outgoing and incoming messages differ only in this fill, which the body and both
            // tails share.
            var fill = outgoing ? Brushes.VK_225_236_248 : Brushes.VK_240_242_245;

            // The avatar shows only for top-level messages in chats. Its image comes from users
            // when the sender is listed there.
            var ava = new BImage(true) { Height = 40, Width = 40, Margin = new Thickness(0, 0, 2, 0), VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true, Visibility = chat && fwd_parent == null ? Visibility.Visible : Visibility.Collapsed };
            if (users != null && users.ContainsKey(uid))
                ava.Source = (BitmapImage)users[uid][1];
            ava.Tapped += (o, e) =>
            {
                if (can_tap) StaticObjects.RootFrame.Navigate(typeof(ProfilePage), uid);
            };
            CursorEffect.Set(ava);

            // Its three auto rows hold the time and text (row 0), the photos (row 1) and the other
            // attachments (row 2).
            var mesg = new Grid { Background = fill, VerticalAlignment = VerticalAlignment.Top, Padding = new Thickness(12, 8, 12, 10) };
            mesg.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mesg.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mesg.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Body children: 0 the time, 1 the text, 2 the photo block, 3 the other attachments,
            // and 4 the unread mark of an outgoing message, which the long poll removes once the
            // message is read.
            mesg.Children.Add(new TextBlock { Text = MessagesPage.GetDate(date, true), FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top });
            // The time and the text both sit in row 0. The time is right-aligned, and the 50 right
            // margin keeps wrapped text clear of it.
            body = new RichTextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_Black, TextWrapping = TextWrapping.Wrap, IsTextSelectionEnabled = false, IsColorFontEnabled = false, Margin = new Thickness(0, 0, 50, 0) };
            RichTextParser.SetText(body, MessageText);
            if (MessageText == "") body.Visibility = Visibility.Collapsed;
            mesg.Children.Add(body);
            photo_atts = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 6, 0, 0), Visibility = Visibility.Collapsed };
            Grid.SetRow(photo_atts, 1);
            mesg.Children.Add(photo_atts);
            // The negative side margins reach 20 past the body's 12 padding on each side. For this
            // reason the sticker and gift images add a left margin of 20.
            var attachs = new StackPanel { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(-20, 0, -20, 0) };
            Grid.SetRow(attachs, 2);
            mesg.Children.Add(attachs);
            // The unread dot is added only to top-level outgoing messages with read_state "0". Its
            // negative margins push it into the bottom-right corner.
            if (outgoing && (string)msg["read_state"] == "0" && fwd_parent == null)
                mesg.Children.Add(new Windows.UI.Xaml.Shapes.Ellipse { Width = 8, Height = 8, Fill = Brushes.VK_93_128_168, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 0, -6, -4) });

            var atts = msg["attachments"];
            if (atts != null)
            {
                // Counts photos and videos together and gives the total to every video attachment.
                // Videos also get both panels, photo_atts and attachs.
                int cnt = atts.Count(a => (string)a["type"] == "photo" || (string)a["type"] == "video");
                foreach (var a in atts)
                    switch ((string)a["type"])
                    {
                        case "photo":
                            NewsAttachments.AddPhotoAttach(a, photo_atts, this);
                            break;
                        case "video":
                            NewsAttachments.AddVideoAttach(a, cnt, hoverPressed, attachs, photo_atts, "messages", this);
                            break;
                        case "audio":
                            attachs.Children.Add(new NewsAudio().Get(a["audio"], null, false, "messages", this, this));
                            break;
                        case "doc":
                            var doc = a["doc"];
                            attachs.Children.Add(NewsAttachments.GetAttach("Attachments/doc", Functions.ToViewText((string)doc["title"], TextWrapping.NoWrap), Localizations.Document + ' ' + ((string)doc["ext"]).ToUpper() + ", " + Functions.GetFileSize((int)doc["size"]), () => Links.OpenLink(new Uri((string)doc["url"]), true, false), hoverPressed, this, null, doc));
                            break;
                        case "link":
                            NewsAttachments.AddLinkAttach(a["link"], attachs, hoverPressed);
                            break;
                        case "wall":
                            var post = a["wall"];
                            // The post id is the owner id (to_id, else from_id), an underscore and
                            // the post id, so owner 12 and post 5 give "12_5".
                            string post_id = (string)(post["to_id"] ?? post["from_id"]) + "_" + (string)post["id"];
                            attachs.Children.Add(NewsAttachments.GetAttach("Attachments/post", Localizations.Post, Functions.ToViewText((string)post["text"] ?? "", TextWrapping.NoWrap), () => Links.OpenLink(new Uri(Functions.CheckUrl(null) + "/wall" + post_id), false, false), hoverPressed, this));
                            break;
                        case "sticker":
                            var sticker = a["sticker"];
                            // Any scale other than 100 takes the 256 sticker image, otherwise the
                            // 128 one. Types not listed in this switch are ignored.
                            var image = new Image { Stretch = Stretch.Uniform, Height = 128, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(20, 0, 0, 0), Source = ImagesCache.Get((string)sticker["photo_" + (StaticObjects.Window.Scale != 100 ? "256" : "128")]) };
                            // A sticker opens its set in the smiles panel of the page.
                            image.Tapped += (o, e) => { if (can_tap) page.Emoji_button_OnTapped((string)sticker["product_id"]); };
                            CursorEffect.Set(image);
                            attachs.Children.Add(image);
                            break;
                        case "gift":
                            var gift = a["gift"];
                            // Same scale rule as stickers, with 256 or 96 pixel thumbnails.
                            attachs.Children.Add(new Image { Stretch = Stretch.Uniform, Height = 96, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(20, 0, 0, 0), Source = ImagesCache.Get((string)gift["thumb_" + (StaticObjects.Window.Scale != 100 ? "256" : "96")]) });
                            break;
                    }
            }
            // The map comes after all attachments. The last argument tells AddMap whether the
            // message had no attachments.
            if (msg["geo"] != null)
                NewsAttachments.AddMap(msg["geo"], hoverPressed, this, attachs, null, atts == null);
            if (msg["fwd_messages"] != null)
                attachs.Children.Add(GetFwd(msg["fwd_messages"], users, mesid, hoverPressed));
            // The photo block stays collapsed unless some attachment put a child into it.
            if (photo_atts.Children.Count > 0)
                photo_atts.Visibility = Visibility.Visible;

            var left_tail = Tail(true, fill);
            var right_tail = Tail(false, fill);
            Children.Add(ava);
            Children.Add(left_tail);
            Children.Add(mesg);
            Children.Add(right_tail);
            Grid.SetColumn(left_tail, 1);
            Grid.SetColumn(mesg, 2);
            Grid.SetColumn(right_tail, 3);
            // Incoming top-level messages show the left tail and outgoing top-level ones the right
            // tail. Forwarded copies show neither.
            left_tail.Visibility = outgoing || fwd_parent != null ? Visibility.Collapsed : Visibility.Visible;
            right_tail.Visibility = outgoing && fwd_parent == null ? Visibility.Visible : Visibility.Collapsed;
            // Dialogs get a 10 left margin because they have no avatar column.
            Margin = new Thickness(chat ? 0 : 10, 0, 0, 0);

            // Every instance, forwarded copies included, subscribes to the page here. The
            // immediate call sets the first widths.
            page.sizechanged += Sizechanged;
            Sizechanged(null, null);
        }

        /// <summary>
        /// The small triangle beside the body, pointing to the sender's side.
        /// </summary>
        private static Windows.UI.Xaml.Shapes.Path Tail(bool left, Brush fill)
        {
            // For the left tail the points are (10,0), (0,0), (10,12): a vertical edge at x=10
            // meets the body, and the tip points to the top-left. The right tail mirrors it with
            // (0,0), (10,0), (0,12).
            var figure = new PathFigure { StartPoint = new Windows.Foundation.Point(left ? 10 : 0, 0), IsClosed = true };
            figure.Segments.Add(new LineSegment { Point = new Windows.Foundation.Point(left ? 0 : 10, 0) });
            figure.Segments.Add(new LineSegment { Point = new Windows.Foundation.Point(left ? 10 : 0, 12) });
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return new Windows.UI.Xaml.Shapes.Path { Fill = fill, Width = 10, Height = 12, VerticalAlignment = VerticalAlignment.Top, Data = geometry };
        }

        /// <summary>
        /// Nudges the message sideways, so the messages of one sender can be found in the list.
        /// </summary>
        public void Push()
        {
            // Children[3] is the right tail, so a visible one means an outgoing top-level message
            // and gets an offset of -12. Every other message gets 12.
            Animations.ScrollAnimation(this, fwd_parent == null && Children[3].Visibility == Visibility.Visible ? -12 : 12, 0);
        }

        private void Sizechanged(object sender, EventArgs e)
        {
            // Available width: the content width minus the conversation list, plus 26 in chats.
            double width = StaticObjects.Window.ContentWidth - page.conv_cont.Width + (page.MessageId.Type != ConvType.Chat ? 0 : 26);
            // At 920 or less the list width is added back, so the full content width is used.
            if (StaticObjects.Window.ContentWidth <= 920) width += page.conv_cont.Width;
            double MAX_WIDTH = width - page.boxer.Margin.Left - page.boxer.Margin.Right + 4;
            double max2 = MAX_WIDTH - 30;
            double MSG_WIDTH = page.MessageId.Type != ConvType.Chat ? MAX_WIDTH - 24 : (max2 - 24);
            // Gives up before layout produces real sizes, when the computed width is negative.
            if (MSG_WIDTH < 0) return;
            // Example: content 1000, list 300, boxer margins 20 and 20. A dialog gets MAX 664,
            // then MSG 640 and a body of 660. A chat gets width 726, MAX 690, max2 660, MSG 636
            // and also a body of 660.
            if (page.MessageId.Type != ConvType.Chat)
            {
                MAX_WIDTH -= 4;
                max2 -= 4;
            }

            // The photo block is square-capped at the message width, 12 less inside forwarded
            // copies, and never more than 470.
            photo_atts.MaxWidth = photo_atts.MaxHeight = fwd_parent == null ? MSG_WIDTH : MSG_WIDTH - 12;
            if (photo_atts.MaxWidth > 470) photo_atts.MaxWidth = photo_atts.MaxHeight = 470;
            // Only top-level messages get an explicit body width. A forwarded copy's body lives in
            // its parent's container.
            if (fwd_parent == null) ((FrameworkElement)Children[2]).Width = page.MessageId.Type != ConvType.Chat ? MAX_WIDTH : max2;
            if (photo_atts.Visibility == Visibility.Visible)
            {
                photo_atts.MaxWidth = photo_atts.MaxHeight = fwd_parent == null ? MSG_WIDTH : MSG_WIDTH - 12;
                if (photo_atts.MaxWidth > 470) photo_atts.MaxWidth = photo_atts.MaxHeight = 470;
                // Lays the photos out again to fit the new limits.
                PhotosContainer.Calculate(photo_atts);
            }
            coef = ((FrameworkElement)Children[2]).Width;
            // Listeners run after coef and the widths are up to date.
            if (sizechanged != null) sizechanged(null, null);
        }

        private Grid GetFwd(JToken fwd_messages, Dictionary<string, object[]> active_chat_info, ConvId mesid, HoverPressed hoverPressed)
        {
            // Holds the header, a 2-wide vertical line on the left and the stack of forwarded
            // messages, which is indented by 12 to clear the line.
            var canvas = new Grid { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, -1, 0, 4) };
            var fwd_header = new TextBlock { Text = Localizations.ForwardedMessages, FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_139_143_148 };
            var border = new Border { Width = 2, BorderThickness = new Thickness(2), Margin = new Thickness(1, 20, 0, -4), BorderBrush = Brushes.VK_195_203_212, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch };
            var msgs = new Grid { Margin = new Thickness(12, 22, 0, -8) };
            // first is false only during the first iteration, so only the first entry gets a 0 top
            // margin and every later one gets 7.
            bool first = false;
            foreach (var fwd in fwd_messages)
            {
                var container = new Grid { Margin = new Thickness(0, first ? 7 : 0, 0, 5) };

                var head = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Background = Brushes.VK_Transparent, IsTapEnabled = true };
                var name = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_71_116_168, Margin = new Thickness(36, -2, 0, 0) };
                var date = new TextBlock { Text = MessagesPage.GetDate((int)fwd["date"], false), FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(36, 17, 0, 0) };
                var ava = new BImage(true) { Height = 30, Width = 30 };
                head.Children.Add(ava);
                head.Children.Add(name);
                head.Children.Add(date);
                //Messages
                var msg = new MessagesMessage(fwd, active_chat_info, mesid, hoverPressed, page, this);
                // Only the body grid is kept. It is detached from the copy, made transparent and
                // placed under a head of avatar, name and date.
                var messg = (Grid)msg.Children[2];
                msg.Children.Remove(messg);
                messg.Background = Brushes.VK_Transparent;
                // The -12 cancels the body's own left padding, and the 27 top leaves room for the
                // head's name and date lines.
                messg.Margin = new Thickness(-12, 27, 0, -3);

                container.Children.Add(head);
                container.Children.Add(messg);
                msgs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(container, msgs.RowDefinitions.Count - 1);
                msgs.Children.Add(container);
                // The name and avatar start empty. This entry lets UpdateFwds fill them by user
                // id.
                fwd_objects.Add(new object[] { (string)fwd["user_id"], name, ava });
                head.Tapped += (o, e) =>
                {
                    // Checks can_tap on this message, or on the message it sits in when this one
                    // is itself forwarded.
                    if ((fwd_parent == null && can_tap) || (fwd_parent != null && fwd_parent.can_tap)) StaticObjects.RootFrame.Navigate(typeof(ProfilePage), (string)fwd["user_id"]);
                };
                CursorEffect.Set(head);
                first = true;
            }
            canvas.Children.Add(fwd_header);
            canvas.Children.Add(border);
            canvas.Children.Add(msgs);
            return canvas;
        }

        /// <summary>
        /// Children[2] is the body grid and Children[1] and [3] are the tails. The new brush keeps
        /// the current body color and changes only its alpha.
        /// </summary>
        public void SetSelection(bool select)
        {
            var mesg = (Grid)Children[2];
            var color = ((SolidColorBrush)mesg.Background).Color;
            if (select)
            {
                // The corner mark is a 36 by 36 triangle in the top-right, with a check image 4 in
                // from the same corner.
                var sel1 = new Polygon { Fill = Brushes.VK_88_133_184, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Points = new PointCollection { new Windows.Foundation.Point(0, 0), new Windows.Foundation.Point(36, 0), new Windows.Foundation.Point(36, 36) } };
                var sel2 = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/selected"), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 4, 4, 0), VerticalAlignment = VerticalAlignment.Top };
                mesg.Children.Add(sel1);
                mesg.Children.Add(sel2);
                // A row span of int.MaxValue covers every row of the body, so both marks sit over
                // the whole bubble.
                Grid.SetRowSpan(sel2, int.MaxValue);
                Grid.SetRowSpan(sel1, int.MaxValue);

                var border0 = (Windows.UI.Xaml.Shapes.Path)Children[3];
                var border1 = (Windows.UI.Xaml.Shapes.Path)Children[1];
                Windows.UI.Xaml.Media.SolidColorBrush fill;
                // Alpha 128 turns the body and both tails half transparent.
                mesg.Background = fill = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb(128, color.R, color.G, color.B));
                border1.Fill = border0.Fill = fill;
                // Blocks navigation from this message while it is selected.
                can_tap = false;
            }
            else
            {
                // Removes the last two children of the body, which are the two marks only if a
                // select call came first and nothing was added after them.
                mesg.Children.RemoveAt(mesg.Children.Count - 1);
                mesg.Children.RemoveAt(mesg.Children.Count - 1);
                var border0 = (Windows.UI.Xaml.Shapes.Path)Children[3];
                var border1 = (Windows.UI.Xaml.Shapes.Path)Children[1];
                Windows.UI.Xaml.Media.SolidColorBrush fill;
                mesg.Background = fill = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb(255, color.R, color.G, color.B));
                border1.Fill = border0.Fill = fill;
                can_tap = true;
            }
        }

        /// <summary>
        /// profiles maps user id to the array layout used by the constructor. A missing user_id key
        /// throws from the dictionary indexer. The result is { plain text, Paragraph }. Unknown
        /// actions give "" and an empty Paragraph.
        /// </summary>
        public static object[] GetActionMessageHint(JToken msg, Dictionary<string, object[]> profiles)
        {
            string action = "";
            var action_par = new Paragraph();
            string user_1_name = (string)profiles[(string)msg["user_id"]][0];
            // The gender is the first int in the profile array, or 0 when none is found. Only 1
            // selects the _F strings; any other value selects _M.
            int user_1_gender = profiles[(string)msg["user_id"]].Where(s => s.GetType() == typeof(int)).Cast<int>().FirstOrDefault();
            string user_2_name = "";
            // A second user applies only when action_mid names someone other than the actor.
            if (msg["action_mid"] != null && (string)msg["user_id"] != (string)msg["action_mid"])
            {
                object[] user_2 = profiles[(string)msg["action_mid"]];
                // Takes the last element of the second user's array, the accusative name in the
                // users layout.
                user_2_name = (string)user_2[user_2.Count() - 1];
            }
            switch ((string)msg["action"])
            {
                case "chat_photo_update":
                    {
                        // The != 1 test is the same choice as the == 1 tests below, with the
                        // branches swapped.
                        string hint = user_1_gender != 1 ? Localizations.changedConversationCover_M : Localizations.changedConversationCover_F;
                        action = user_1_name + " " + hint;
                        action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        break;
                    }
                case "chat_photo_remove":
                    {
                        string hint = user_1_gender == 1 ? Localizations.deleteConversationCover_F : Localizations.deleteConversationCover_M;
                        action = user_1_name + " " + hint;
                        action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        break;
                    }
                case "chat_create":
                    {
                        string hint = user_1_gender == 1 ? Localizations.createTheConversation_F : Localizations.createTheConversation_M;
                        action = user_1_name + " " + hint;
                        action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        break;
                    }
                case "chat_title_update":
                    {
                        // The new title is appended in double quotes after the gendered phrase.
                        string hint = (user_1_gender == 1 ? Localizations.changedConversationNameTo_F : Localizations.changedConversationNameTo_M) + " \"" + Functions.ToViewText((string)msg["action_text"], TextWrapping.NoWrap) + "\"";
                        action = user_1_name + " " + hint;
                        action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        break;
                    }
                case "chat_invite_user":
                    {
                        // An invite of oneself reads as a return, and a kick of oneself further
                        // down reads as leaving. Both name only the actor.
                        if ((string)msg["user_id"] == (string)msg["action_mid"])
                        {
                            string hint = user_1_gender == 1 ? Localizations.returnedToConversation_F : Localizations.returnedToConversation_M;
                            action = user_1_name + " " + hint;
                            action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        }
                        else
                        {
                            string hint = user_1_gender == 1 ? Localizations.PersonJoinedConversation_F : Localizations.PersonJoinedConversation_M;
                            action = user_1_name + " " + hint + " " + user_2_name;
                            action_par = GetPar(user_1_name, (string)msg["user_id"], hint, user_2_name, (string)msg["action_mid"]);
                        }
                        break;
                    }
                case "chat_kick_user":
                    {
                        if ((string)msg["user_id"] == (string)msg["action_mid"])
                        {
                            string hint = user_1_gender == 1 ? Localizations.leftConversation_F : Localizations.leftConversation_M;
                            action = user_1_name + " " + hint;
                            action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        }
                        else
                        {
                            string hint = user_1_gender == 1 ? Localizations.removed_F : Localizations.removed_M;
                            action = user_1_name + " " + hint + " " + user_2_name;
                            action_par = GetPar(user_1_name, (string)msg["user_id"], hint, user_2_name, (string)msg["action_mid"]);
                        }
                        break;
                    }
            }
            // The plain text is "name1 hint", or "name1 hint name2" when a second user is
            // involved.
            return new object[] { action, action_par };
        }

        /// <summary>
        /// Builds the same sentence as the plain text, but with each name as an in-text link that
        /// opens that user's profile.
        /// </summary>
        private static Paragraph GetPar(string name1, string id1, string hint, string name2 = null, string id2 = null)
        {
            var par2 = new Paragraph();
            var h1 = InTextLink.GetContainer(name1);
            h1.Click += (o, e) =>
            {
                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id1);
            };
            par2.Inlines.Add(h1);
            // The trailing space is added only when a second name follows, so the run stays "
            // hint" or becomes " hint ".
            par2.Inlines.Add(new Run { Text = " " + hint + (name2 != null ? " " : "") });
            if (name2 != null)
            {
                var h2 = InTextLink.GetContainer(name2);
                h2.Click += (o, e) =>
                {
                    StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id2);
                };
                par2.Inlines.Add(h2);
            }
            return par2;
        }
    }
}
