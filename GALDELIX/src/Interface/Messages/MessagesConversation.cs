using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Newtonsoft.Json.Linq;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Messages
{
    /// <summary>
    /// Row of the conversation list. Its children keep the order the page and the long poll read
    /// them by: 0 the selection background (its Tag holds the id of the last message), 1 the
    /// avatar, 2 the title with the online badge, 3 the last message with its date and the typing
    /// line, 4 the unread counter, the mute icon and the read-state icon.
    /// </summary>
    public sealed class MessagesConversation : Grid
    {
        /// <summary>
        /// One typing user of a conversation, as the long poll records it in page.input_global.
        /// </summary>
        public sealed class GlobalInputer
        {
            public string UserId;
            public DateTime Time;
        }

        readonly MessagesPage page;
        readonly Grid selection, title_block, message_block, state_block;
        readonly TextBlock title, body, hint, date, unread_text;
        readonly BImage sender_ava;
        readonly Image online, ignore, state;
        readonly Border unread;

        /// <summary>
        /// Typing line shown in place of the last message while someone types.
        /// </summary>
        public readonly TextBlock inputs;

        /// <summary>
        /// Chat members known to be typing, by user id, with their names.
        /// </summary>
        public Dictionary<string, string> inputers = new Dictionary<string, string>();

        /// <summary>
        /// Date of the last message (unix time), used to keep the list sorted.
        /// </summary>
        public int Date;

        public string Title { get { return title.Text; } }

        /// <summary>
        /// Builds a row from one messages.getDialogs item; users holds users.get results by id.
        /// </summary>
        public MessagesConversation(JToken dialog, Dictionary<string, JToken> users, MessagesPage pg)
        {
            page = pg;
            var msg = dialog["message"];
            string uid = (string)msg["user_id"];
            ConvId id;
            if (msg["chat_id"] != null)
                id = new ConvId { Id = (string)msg["chat_id"], Type = ConvType.Chat };
            else if (uid[0] == '-')
                id = new ConvId { Id = uid, Type = ConvType.Email };
            else
                id = new ConvId { Id = uid, Type = ConvType.Dialog };
            Tag = id;

            Height = 72;
            VerticalAlignment = VerticalAlignment.Top;
            Background = Brushes.VK_Transparent;
            IsTapEnabled = true;

            Children.Add(selection = new Grid { Background = Brushes.VK_235_237_240, Visibility = Visibility.Collapsed });

            var ava = new ChatAva { Height = 50, Width = 50, Margin = new Thickness(20, 11, 0, 0) };
            Children.Add(ava);

            Children.Add(title_block = new Grid { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(82, 12, 90, 0), ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Auto } } });
            title_block.Children.Add(title = new TextBlock { FontSize = 17.333, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_46_48_51, TextTrimming = TextTrimming.CharacterEllipsis, TextWrapping = TextWrapping.NoWrap, IsColorFontEnabled = false });
            title_block.Children.Add(online = new Image { Stretch = Stretch.None, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(7, 11, 0, 0), Visibility = Visibility.Collapsed });
            Grid.SetColumn(online, 1);

            Children.Add(message_block = new Grid { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(82, 38, 50, 0) });
            message_block.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            message_block.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            message_block.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            message_block.Children.Add(sender_ava = new BImage(true) { Height = 20, Width = 20, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Top, Visibility = Visibility.Collapsed });
            var texts = new StackPanel { Orientation = Orientation.Horizontal };
            texts.Children.Add(body = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextTrimming = TextTrimming.CharacterEllipsis, TextWrapping = TextWrapping.NoWrap, IsColorFontEnabled = false });
            texts.Children.Add(hint = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_73_120_173, TextWrapping = TextWrapping.NoWrap });
            message_block.Children.Add(texts);
            Grid.SetColumn(texts, 1);
            message_block.Children.Add(inputs = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextTrimming = TextTrimming.CharacterEllipsis, Visibility = Visibility.Collapsed });
            Grid.SetColumnSpan(inputs, 2);
            message_block.Children.Add(date = new TextBlock { FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(8, 2, 0, 0) });
            Grid.SetColumn(date, 2);

            Children.Add(state_block = new Grid { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 14, 20, 0) });
            state_block.Children.Add(unread = new Border { MinWidth = 22, Height = 22, Padding = new Thickness(6, 0, 6, 0), Background = Brushes.VK_93_128_168, Visibility = Visibility.Collapsed, Child = unread_text = new TextBlock { FontSize = 12, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center } });
            state_block.Children.Add(ignore = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/muted"), Margin = new Thickness(0, 0, 30, 0), Visibility = Visibility.Collapsed });
            state_block.Children.Add(state = new Image { Stretch = Stretch.None, Source = ImagesCache.Empty, Margin = new Thickness(0, 30, 0, 0) });

            // Title, picture and online state come from the conversation kind: a chat has its own
            // title and photo (or the group placeholder), a dialog its user, an email conversation
            // the email placeholder.
            if (id.Type == ConvType.Chat)
            {
                title.Text = Functions.ToViewText((string)msg["title"], TextWrapping.NoWrap);
                ava.SetImages(msg["photo_100"] != null ? ImagesCache.Get((string)msg["photo_" + (StaticObjects.Window.Scale == 100 ? "100" : "200")]) : ImagesCache.Get("Holders/group100"), null, null, null);
            }
            else if (id.Type == ConvType.Email)
            {
                title.Text = Functions.ToViewText((string)msg["title"], TextWrapping.NoWrap);
                ava.SetImages(ImagesCache.Get("Holders/email100"), null, null, null);
            }
            else if (users.ContainsKey(uid))
            {
                var user = users[uid];
                title.Text = Functions.GetName(user);
                ava.SetImages(Functions.GetAva(user, "100"), null, null, null);
                SetOnline((string)user["online"] == "1", user["online_mobile"] != null);
            }

            int unix = (int)msg["date"];
            string snippet = GetConvHint(msg);
            // Action messages of chats (invites, renames) have no body; their hint is written
            // from the sender and the member the action names.
            if (msg["action"] != null && users.ContainsKey(uid))
            {
                var names = new Dictionary<string, object[]>();
                foreach (var u in new[] { uid, (string)msg["action_mid"] }.Where(u => u != null && users.ContainsKey(u)).Distinct())
                    names.Add(u, new object[] { Functions.GetName(users[u]), users[u]["sex"] != null ? (int)users[u]["sex"] : 0, Functions.GetName(users[u]) });
                if (msg["action_mid"] == null || names.ContainsKey((string)msg["action_mid"]))
                    snippet = (string)MessagesMessage.GetActionMessageHint(msg, names)[0];
            }
            UpdateMessage((string)msg["id"], MessagesPage.GetDate(unix, false),
                id.Type == ConvType.Chat && users.ContainsKey(uid) ? Functions.GetAva(users[uid], "50") : null,
                Functions.ToViewText((string)msg["body"], TextWrapping.NoWrap), snippet,
                (string)msg["read_state"] == "0" ? (string)msg["out"] == "0" ? "bck" : "arrow" : (string)msg["out"] == "0" ? "none" : "ok",
                unix, dialog["unread"] != null ? (string)dialog["unread"] : "0", null);

            var push = msg["push_settings"];
            SetIgnore(push != null && push["disabled_until"] != null);

            Tapped += OnTapped;
            CursorEffect.Set(this);
            page.need_update_input_global += OnInputGlobal;
            UpdateInputs();
        }

        /// <summary>
        /// Opens this conversation on the page (or forwards the selected messages into it).
        /// </summary>
        void OnTapped(object sender, TappedRoutedEventArgs e)
        {
            page.ConvTapped((ConvId)Tag, title.Text, false);
        }

        /// <summary>
        /// Changes what the row shows of its last message; a null (or, for unix, 0) argument keeps
        /// the current value. state is "bck" (unread incoming: the row is highlighted), "arrow"
        /// (unread outgoing), "none" (read incoming) or "ok" (read outgoing); unread is the count of
        /// unread messages as text. When item is given, the row moves up to keep the list ordered by
        /// date.
        /// </summary>
        public void UpdateMessage(string mid, string date_text, BitmapImage ava, string body_text, string hint_text, string state_text, int unix, string unread_count, ItemsViewItem item)
        {
            if (mid != null)
                selection.Tag = mid;
            if (date_text != null)
                date.Text = date_text;
            if (body_text != null)
            {
                body.Text = body_text;
                hint.Text = hint_text ?? "";
                // The hint follows the text after a space when both are there.
                hint.Margin = new Thickness(body_text != "" && hint.Text != "" ? 5 : 0, 0, 0, 0);
                sender_ava.Source = ava;
                sender_ava.Visibility = ava != null ? Visibility.Visible : Visibility.Collapsed;
            }
            if (state_text != null)
            {
                Background = state_text == "bck" ? Brushes.VK_237_242_247 : Brushes.VK_Transparent;
                state.Source = state_text == "arrow" ? ImagesCache.Get("Others/messageRead0") : state_text == "ok" ? ImagesCache.Get("Others/messageRead1") : ImagesCache.Empty;
            }
            if (unread_count != null)
            {
                unread_text.Text = unread_count;
                unread.Visibility = unread_count != "0" && unread_count != "" ? Visibility.Visible : Visibility.Collapsed;
                // A read conversation loses its highlight with its counter.
                if (unread.Visibility == Visibility.Collapsed && Background == Brushes.VK_237_242_247)
                    Background = Brushes.VK_Transparent;
            }
            if (unix != 0)
            {
                Date = unix;
                if (item != null)
                {
                    var list = page.items_conv.ItemsCollection;
                    int from = list.IndexOf(item);
                    int to = list.TakeWhile(i => i != item && ((MessagesConversation)i.Content).Date >= unix).Count();
                    if (from > to)
                    {
                        page.items_conv.RemoveItem(item);
                        page.items_conv.InsertItems(to, new List<ItemsViewItem> { item });
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the mute icon (notifications of this conversation are switched off).
        /// </summary>
        public void SetIgnore(bool ignored)
        {
            ignore.Visibility = ignored ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the online badge of a dialog; mobile picks the phone badge.
        /// </summary>
        public void SetOnline(bool is_online, bool mobile)
        {
            online.Visibility = is_online ? Visibility.Visible : Visibility.Collapsed;
            online.Source = ImagesCache.Get("Others/" + (mobile ? "onlineMobile" : "online"));
            online.Margin = new Thickness(7, mobile ? 6 : 11, 0, 0);
        }

        /// <summary>
        /// The page raises need_update_input_global with the conversation whose typers changed, or
        /// with null when all of them may have.
        /// </summary>
        void OnInputGlobal(object sender, ConvId id)
        {
            var own = (ConvId)Tag;
            if (id == null || (id.Id == own.Id && (id.Type == ConvType.Chat) == (own.Type == ConvType.Chat)))
                UpdateInputs();
        }

        /// <summary>
        /// Puts the typing line in place of the last message while page.input_global lists typers
        /// for this conversation ("c" + id for chats, "d" + id otherwise).
        /// </summary>
        void UpdateInputs()
        {
            var own = (ConvId)Tag;
            List<GlobalInputer> typers;
            if (page.input_global.TryGetValue((own.Type == ConvType.Chat ? "c" : "d") + own.Id, out typers) && typers.Count > 0)
            {
                if (own.Type != ConvType.Chat)
                    inputs.Text = Localizations.isTyping + "..";
                else
                {
                    var names = typers.Select(t => inputers.ContainsKey(t.UserId) ? inputers[t.UserId] : page.MessageId != null && page.MessageId.Id == own.Id && page.active_chat_info.ContainsKey(t.UserId) ? (string)page.active_chat_info[t.UserId][0] : null).Where(n => n != null).ToList();
                    inputs.Text = names.Count == 0 ? Localizations.isTyping + ".." : string.Join(", ", names) + " " + (names.Count == 1 ? Localizations.isTyping : Localizations.areTyping) + "..";
                }
                inputs.Visibility = Visibility.Visible;
                sender_ava.Opacity = body.Opacity = hint.Opacity = 0;
            }
            else
            {
                inputs.Visibility = Visibility.Collapsed;
                sender_ava.Opacity = body.Opacity = hint.Opacity = 1;
            }
        }

        /// <summary>
        /// Short description of what a message carries besides its text: its forwarded messages,
        /// sticker, gift, map, wall post, link, or the number and kind of its attachments ("2
        /// photos"); empty when it has none. Also used for comments.
        /// </summary>
        public static string GetConvHint(JToken msg)
        {
            var atts = msg["attachments"];
            if (atts != null && atts.HasValues)
            {
                var types = atts.Select(a => (string)a["type"]).ToList();
                string first = types[0];
                if (first == "sticker")
                    return Localizations.Sticker;
                if (first == "gift")
                    return Localizations.Gift;
                if (first == "wall")
                    return Localizations.Post;
                if (first == "link")
                    return Localizations.Link;
                // Attachments of one kind are counted ("3 photos"); mixed ones are counted as
                // attachments.
                if (types.All(t => t == first))
                    switch (first)
                    {
                        case "photo":
                            return Functions.GetPadegedPhrase(types.Count, Localizations.photo1, Localizations.photo2, Localizations.photo3);
                        case "video":
                            return Functions.GetPadegedPhrase(types.Count, Localizations.video1, Localizations.video2, Localizations.video3);
                        case "audio":
                            return Functions.GetPadegedPhrase(types.Count, Localizations.audio1, Localizations.audio2, Localizations.audio3);
                        case "doc":
                            return Functions.GetPadegedPhrase(types.Count, Localizations.document1, Localizations.document2, Localizations.document3);
                    }
                return Functions.GetPadegedPhrase(types.Count, Localizations.attachment1, Localizations.attachment2, Localizations.attachment3);
            }
            if (msg["geo"] != null)
                return Localizations.Map;
            var fwd = msg["fwd_messages"];
            if (fwd != null && fwd.HasValues)
                return fwd.Count() == 1 ? Localizations.ForwardedMessage : Localizations.ForwardedMessages;
            return "";
        }
    }
}
