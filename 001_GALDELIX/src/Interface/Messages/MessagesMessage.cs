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
        private readonly Grid photo_atts;
        private readonly MessagesPage page;
        private readonly MessagesMessage fwd_parent;

        /// <summary>
        /// Fills in the name and photo of every forwarded sender with one users.get call, whose ids
        /// are joined with commas. Each entry is { user id, name TextBlock, avatar BImage }, as
        /// GetFwd adds them.
        /// </summary>
        public static async void UpdateFwds(List<object[]> lst, MessagesPage page)
        {
            bool failed = false;
            try
            {
                Dictionary<string, object[]> al = null;
                // With an empty list no request is made and al stays null, which is fine because
                // the loop below then does nothing.
                if (lst.Count != 0)
                {
                    string response = await API.users.get(lst.Aggregate("", (current, user) => Functions.AddToPoint(current, (string)user[0], ",")), "photo_50,photo_100");
                    al = JToken.Parse(response)["response"].ToDictionary(u => (string)u["id"], u => new object[]
                    {
                        Functions.GetName(u), Functions.GetAva(u, "50")
                    });
                }
                // Any entry whose id is missing from the response throws here, and the whole batch
                // is retried.
                foreach (var a in lst)
                {
                    ((TextBlock)a[1]).Text = (string)al[(string)a[0]][0];
                    ((BImage)a[2]).Source = (BitmapImage)al[(string)a[0]][1];
                }
            }
            catch
            {
                failed = true;
            }
            // A failed batch is retried every 500 ms, for as long as the page is still the current
            // one. There is no limit on the number of tries.
            if (failed && page.is_actual_page)
            {
                await Task.Delay(500);
                UpdateFwds(lst, page);
            }
        }


        public static List<object[]> fwd_objects = new List<object[]>();
        public EventHandler sizechanged;
        public RichTextBlock body;
        public double coef;
        public bool can_tap;

        /// <summary>
        /// Fits the bubble to the window. For example, with ContentWidth 1200, conv_cont 300, a
        /// chat, and boxer margins of 10 and 10: width = 1200 - 300 + 26 = 926, MAX_WIDTH = 926 -
        /// 20 + 4 = 910, max2 = 880, MSG_WIDTH = 880 - 24 = 856, and photos are capped at 470.
        /// </summary>
        private void Sizechanged(object sender, EventArgs e)
        {
            double width = StaticObjects.Window.ContentWidth - page.conv_cont.Width + (page.MessageId.Type != ConvType.Chat ? 0 : 26);
            // At 920 or narrower, conv_cont's width is added back, so its width is not taken off
            // the bubble.
            if (StaticObjects.Window.ContentWidth <= 920) width += page.conv_cont.Width;
            double MAX_WIDTH = width - page.boxer.Margin.Left - page.boxer.Margin.Right + 4;
            double max2 = MAX_WIDTH - 30;
            double MSG_WIDTH = page.MessageId.Type != ConvType.Chat ? MAX_WIDTH - 24 : (max2 - 24);
            // Stops before setting any size while the window is too narrow to give a positive
            // width.
            if (MSG_WIDTH < 0) return;
            if (page.MessageId.Type != ConvType.Chat)
            {
                MAX_WIDTH -= 4;
                max2 -= 4;
            }

            // A forwarded message sits 12 units further in than its parent, so its photos get 12
            // less.
            photo_atts.MaxWidth = photo_atts.MaxHeight = fwd_parent == null ? MSG_WIDTH : MSG_WIDTH - 12;
            if (photo_atts.MaxWidth > 470) photo_atts.MaxWidth = photo_atts.MaxHeight = 470;
            // Only a top-level bubble sets its own body width. A forwarded body is moved into the
            // parent's tree by GetFwd.
            if (fwd_parent == null) ((FrameworkElement)Children[2]).Width = page.MessageId.Type != ConvType.Chat ? MAX_WIDTH : max2;
            if (photo_atts.Visibility == Visibility.Visible)
            {
                photo_atts.MaxWidth = photo_atts.MaxHeight = fwd_parent == null ? MSG_WIDTH : MSG_WIDTH - 12;
                if (photo_atts.MaxWidth > 470) photo_atts.MaxWidth = photo_atts.MaxHeight = 470;
                PhotosContainer.Calculate(photo_atts);
            }
            // Listeners read the new body width from coef after this handler has run.
            coef = ((FrameworkElement)Children[2]).Width;
            if (sizechanged != null) sizechanged(null, null);
        }

        /// <summary>
        /// Builds the forwarded block: a header, a left bar and one row per forwarded message. Each
        /// message's body, Children[2] of a nested MessagesMessage, is moved out of it and into
        /// this block.
        /// </summary>
        private Grid GetFwd(JToken fwd_messages, Dictionary<string, object[]> active_chat_info, ConvId mesid, HoverPressed hoverPressed)
        {
            var canvas = new Grid { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, -1, 0, 4) };
            var fwd_header = new TextBlock { Text = Localizations.ForwardedMessages, FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_139_143_148 };
            var border = new Border { Width = 2, BorderThickness = new Thickness(2), Margin = new Thickness(1, 20, 0, -4), BorderBrush = Brushes.VK_195_203_212, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch };
            var msgs = new Grid { Margin = new Thickness(12, 22, 0, -8) };
            // This flag is false only for the first message, so the first one gets no 7-unit top
            // gap.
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
                var messg = (Grid)msg.Children[2];
                // The body has to be removed from its old parent before it can be added to another
                // panel.
                msg.Children.Remove(messg);
                messg.Background = Brushes.VK_Transparent;
                messg.Margin = new Thickness(-12, 27, 0, -3);

                container.Children.Add(head);
                container.Children.Add(messg);
                msgs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(container, msgs.RowDefinitions.Count - 1);
                msgs.Children.Add(container);
                // The sender's name and avatar start empty and are filled in later by UpdateFwds
                // from fwd_objects.
                fwd_objects.Add(new object[] { (string)fwd["user_id"], name, ava });
                head.Tapped += (o, e) =>
                {
                    // A forwarded header follows its parent's can_tap, so tapping opens no profile
                    // while the outer bubble is selected.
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
        /// Selecting adds a corner triangle and a check mark, sets the body and both tail paths to
        /// half opacity, and turns tapping off. Clearing removes the last two children, so nothing
        /// may be added to the body in between.
        /// </summary>
        public void SetSelection(bool select)
        {
            var mesg = (Grid)Children[2];
            var color = ((SolidColorBrush)mesg.Background).Color;
            if (select)
            {
                // The triangle's points (0,0), (36,0) and (36,36) make a 36-unit corner at the top
                // right.
                var sel1 = new Polygon { Fill = Brushes.VK_88_133_184, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Points = new PointCollection { new Windows.Foundation.Point(0, 0), new Windows.Foundation.Point(36, 0), new Windows.Foundation.Point(36, 36) } };
                var sel2 = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/selected"), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 4, 4, 0), VerticalAlignment = VerticalAlignment.Top };
                mesg.Children.Add(sel1);
                mesg.Children.Add(sel2);
                // The row span covers every row, so the mark stays at the top right whatever the
                // body's row layout.
                Grid.SetRowSpan(sel2, int.MaxValue);
                Grid.SetRowSpan(sel1, int.MaxValue);

                var border0 = (Windows.UI.Xaml.Shapes.Path)Children[3];
                var border1 = (Windows.UI.Xaml.Shapes.Path)Children[1];
                Windows.UI.Xaml.Media.SolidColorBrush fill;
                // Keeps the current RGB and changes only the alpha: 128 when selected, 255 when
                // not. Children[1] and [3] must be Path tails.
                mesg.Background = fill = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb(128, color.R, color.G, color.B));
                border1.Fill = border0.Fill = fill;
                can_tap = false;
            }
            else
            {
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
        /// Returns { plain text, Paragraph with profile links } for a chat service message. An
        /// unknown action gives an empty string and an empty paragraph.
        /// </summary>
        public static object[] GetActionMessageHint(JToken msg, Dictionary<string, object[]> profiles)
        {
            string action = "";
            var action_par = new Paragraph();
            string user_1_name = (string)profiles[(string)msg["user_id"]][0];
            // The gender is the first int in the profile entry, 0 if there is none. The value 1
            // selects the feminine forms.
            int user_1_gender = profiles[(string)msg["user_id"]].Where(s => s.GetType() == typeof(int)).Cast<int>().FirstOrDefault();
            string user_2_name = "";
            // A second name is looked up only when action_mid names a different user. The name is
            // taken from the last element of that entry.
            if (msg["action_mid"] != null && (string)msg["user_id"] != (string)msg["action_mid"])
            {
                object[] user_2 = profiles[(string)msg["action_mid"]];
                user_2_name = (string)user_2[user_2.Count() - 1];
            }
            switch ((string)msg["action"])
            {
                case "chat_photo_update":
                    {
                        // This case tests != 1 where the others test == 1, but the result is the
                        // same.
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
                        string hint = (user_1_gender == 1 ? Localizations.changedConversationNameTo_F : Localizations.changedConversationNameTo_M) + " \"" + Functions.ToViewText((string)msg["action_text"], TextWrapping.NoWrap) + "\"";
                        action = user_1_name + " " + hint;
                        action_par = GetPar(user_1_name, (string)msg["user_id"], hint);
                        break;
                    }
                case "chat_invite_user":
                    {
                        // An invite or kick where the actor is also the target reads as returning
                        // or leaving.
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
            return new object[] { action, action_par };
        }

        private static Paragraph GetPar(string name1, string id1, string hint, string name2 = null, string id2 = null)
        {
            var par2 = new Paragraph();
            var h1 = InTextLink.GetContainer(name1);
            h1.Click += (o, e) =>
            {
                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id1);
            };
            par2.Inlines.Add(h1);
            // A trailing space is added only when a second linked name follows.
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
