global using Menu = GALDELIX.Common.Services.Menu;

using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Feedback;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Search;
using GALDELIX.Interface.Videos;
using Newtonsoft.Json.Linq;
using Windows.UI.Notifications;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Common.Services.Menu
{
    /// <summary>
    /// The narrow menu at the left edge of the window, 90 wide: the back button or the user's
    /// avatar on top, the sections with their counters, today's birthdays and the mini player. Its
    /// parent grid is the window's root, which every popup and bar is added to.
    /// </summary>
    public sealed class Bar : Grid
    {
        /// <summary>
        /// The sections of the menu, shared with Full: code (the Tag SetMenuSelection looks for),
        /// glyph, title, the page it opens (null for an action) and the slot of its counter in
        /// Account_Counters (-1 for none).
        /// </summary>
        internal static readonly object[][] Sections =
        {
            new object[] { "news", "\uE12A", (Func<string>)(() => Localizations.News), typeof(NewsPage), -1 },
            new object[] { "messages", "\uE119", (Func<string>)(() => Localizations.Messages), typeof(MessagesPage), 1 },
            new object[] { "friends", "\uE125", (Func<string>)(() => Localizations.Friends), typeof(FriendsPage), 2 },
            new object[] { "groups", "\uE12B", (Func<string>)(() => Localizations.Communities), typeof(CommunitiesPage), 3 },
            new object[] { "photo", "\uE114", (Func<string>)(() => Localizations.Photos), typeof(PhotosPage), -1 },
            new object[] { "video", "\uE116", (Func<string>)(() => Localizations.Videos), typeof(VideosPage), -1 },
            new object[] { "audio", "\uE189", (Func<string>)(() => Localizations.Audios), typeof(AudiosPage), -1 },
            new object[] { "bookmarks", "\uE1CF", (Func<string>)(() => Localizations.Bookmarks), typeof(GALDELIX.Interface.Bookmarks), -1 },
            new object[] { "feedback", "\uE134", (Func<string>)(() => Localizations.Feedback), typeof(FeedbackPage), 0 },
            new object[] { "search", "\uE11A", (Func<string>)(() => Localizations.Search), null, -1 },
            new object[] { "settings", "\uE115", (Func<string>)(() => Localizations.Settings), null, -1 }
        };

        public static Bar Current;

        /// <summary>
        /// Raised once the first bar is built; pages made before that wait for it.
        /// </summary>
        public static EventHandler Initialized;

        public readonly HoverPressed hoverPressed = new HoverPressed();
        public readonly StackPanel buttons;
        public readonly ScrollViewer audio;
        public StackPanel audio_content = new StackPanel { Orientation = Orientation.Horizontal };
        public FrameworkElement bdays;

        private readonly Grid top;
        private readonly BImage ava;
        private readonly TextBlock back;

        public Bar()
        {
            Width = 90;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Stretch;
            Background = Brushes.VK_45_56_69;

            buttons = new StackPanel();

            // The top place shows the back arrow while the frame can go back, and the user's
            // avatar, which opens the profile, otherwise.
            top = new Grid { Height = 90, IsTapEnabled = true, Background = Brushes.VK_Transparent };
            top.Children.Add(ava = new BImage(true) { Width = 50, Height = 50, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });
            top.Children.Add(back = new TextBlock { Text = "\uE112", FontFamily = StaticObjects.SegoeUISymbol, FontSize = 24, Foreground = Brushes.VK_157_167_178, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed });
            top.Tapped += (o, e) =>
            {
                if (back.Visibility == Visibility.Visible) StaticObjects.RootFrame.GoBack();
                else if (API.AccessToken != null) Functions.NavigateMenu(typeof(ProfilePage), API.UserId, true, true);
            };
            CursorEffect.Set(top);
            hoverPressed.Set(top, e => top.Opacity = 0.8, e => top.Opacity = 1, e => top.Opacity = 0.4);
            buttons.Children.Add(top);

            foreach (var section in Sections)
                buttons.Children.Add(GetButton(section));

            Children.Add(new ScrollViewer
            {
                Content = buttons,
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
                HorizontalScrollMode = ScrollMode.Disabled,
                Margin = new Thickness(0, 0, 0, 82)
            });

            Children.Add(audio = GetAudioViewer());

            Current = this;
            CheckAva();
            UpdateInds();
            Initialized?.Invoke(this, null);
        }

        /// <summary>
        /// Shows the back arrow in the top place while there is a page to go back to.
        /// </summary>
        public static void CheckTopButton()
        {
            if (Current == null || StaticObjects.RootFrame == null)
                return;

            var can_back = StaticObjects.RootFrame.CurrentIndex > 0;
            Current.back.Visibility = can_back ? Visibility.Visible : Visibility.Collapsed;
            Current.ava.Visibility = can_back ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Shows the user's small avatar saved in Account_Data; nothing while no one is signed in.
        /// </summary>
        public void CheckAva()
        {
            var data = (string[])StaticObjects.AppSet["Account_Data"];
            ava.Source = data == null ? null : ImagesCache.Get(data[1], false);
        }

        /// <summary>
        /// Writes the counters saved in Account_Counters onto the sections' badges.
        /// </summary>
        public void UpdateInds()
        {
            foreach (var button in buttons.Children.OfType<Grid>().Where(b => b.Tag is object[]))
                SetBadge((TextBlock)((object[])button.Tag)[1], (int)((object[])button.Tag)[2]);
        }

        /// <summary>
        /// Shows the friends whose birthday is today under the sections; the first time in a run
        /// they also go out as a toast.
        /// </summary>
        public void UpdateBDays(List<JToken> list)
        {
            if (bdays != null)
                buttons.Children.Remove(bdays);
            bdays = null;

            if (list.Count == 0)
                return;

            bdays = GetBDays(list, false);
            buttons.Children.Add(bdays);

            if (!StaticObjects.BirthdaysToastShowed)
            {
                StaticObjects.BirthdaysToastShowed = true;
                var xml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText02);
                var texts = xml.GetElementsByTagName("text");
                texts[0].AppendChild(xml.CreateTextNode(Localizations.Birthdays + " " + Localizations.Today.ToLower()));
                texts[1].AppendChild(xml.CreateTextNode(string.Join(", ", list.Select(u => Functions.GetName(u)))));
                ToastNotificationManager.CreateToastNotifier().Show(new ToastNotification(xml));
            }
        }

        /// <summary>
        /// The mini player at the bottom of a menu; Audio.UpdateAudio fills it while a track plays.
        /// </summary>
        internal static ScrollViewer GetAudioViewer()
        {
            var audio = new ScrollViewer
            {
                Height = 82,
                VerticalAlignment = VerticalAlignment.Bottom,
                Background = Brushes.VK_45_56_69,
                HorizontalScrollMode = ScrollMode.Enabled,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                VerticalScrollMode = ScrollMode.Disabled,
                VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Visibility = Visibility.Collapsed,
                Content = new StackPanel { Orientation = Orientation.Horizontal }
            };
            audio.ViewChanged += Audio.viewChanged;
            return audio;
        }

        /// <summary>
        /// Sets a badge to the count kept in the given slot of Account_Counters; zero hides it.
        /// </summary>
        internal static void SetBadge(TextBlock badge, int slot)
        {
            var counters = (int[])StaticObjects.AppSet["Account_Counters"];
            var count = slot < 0 || counters == null ? 0 : counters[slot];
            badge.Text = count > 99 ? "99+" : count.ToString();
            badge.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Opens what a section stands for: its page with a fresh history, the express search or
        /// the settings.
        /// </summary>
        internal static void Open(object[] section)
        {
            Full.HideAll(false);
            if (API.AccessToken == null)
                return;

            switch ((string)section[0])
            {
                case "search":
                    SearchExpress.Show(true);
                    break;
                case "settings":
                    // Opened in the app, so Back closes it instead of turning to the system pane.
                    Functions.OpenSettingsFlyout(2);
                    break;
                default:
                    Functions.NavigateMenu((Type)section[3], null, true, true);
                    break;
            }
        }

        /// <summary>
        /// The birthdays element: one friend opens that friend's profile, several the friends list.
        /// </summary>
        internal static Grid GetBDays(List<JToken> list, bool wide)
        {
            var result = new Grid { Height = wide ? 60 : 90, IsTapEnabled = true, Background = Brushes.VK_Transparent };
            result.Children.Add(new TextBlock { Text = "\uE170", FontFamily = StaticObjects.SegoeUISymbol, FontSize = 22, Foreground = Brushes.VK_157_167_178, HorizontalAlignment = wide ? HorizontalAlignment.Left : HorizontalAlignment.Center, VerticalAlignment = wide ? VerticalAlignment.Center : VerticalAlignment.Top, Margin = wide ? new Thickness(30, 0, 0, 0) : new Thickness(0, 20, 0, 0) });
            result.Children.Add(new TextBlock
            {
                Text = list.Count == 1 ? Functions.GetName(list[0]) : Localizations.Birthdays + ": " + list.Count,
                FontSize = 12,
                FontWeight = FontWeights.SemiBold,
                Foreground = Brushes.VK_157_167_178,
                TextTrimming = TextTrimming.CharacterEllipsis,
                HorizontalAlignment = wide ? HorizontalAlignment.Left : HorizontalAlignment.Center,
                VerticalAlignment = wide ? VerticalAlignment.Center : VerticalAlignment.Top,
                Margin = wide ? new Thickness(70, 0, 10, 0) : new Thickness(6, 56, 6, 0)
            });
            result.Tapped += (o, e) =>
            {
                Full.HideAll(false);
                if (list.Count == 1) StaticObjects.RootFrame.Navigate(typeof(ProfilePage), (string)list[0]["id"]);
                else Functions.NavigateMenu(typeof(FriendsPage), null, true, true);
            };
            CursorEffect.Set(result);
            return result;
        }

        /// <summary>
        /// A section of the bar: child 0 is the selection mark, the Tag holds the code, the badge
        /// and the counter slot.
        /// </summary>
        private Grid GetButton(object[] section)
        {
            var badge = new TextBlock { FontSize = 12, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_White, Margin = new Thickness(50, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Visibility = Visibility.Collapsed };
            var button = new Grid { Height = 70, IsTapEnabled = true, Background = Brushes.VK_Transparent, Tag = new object[] { section[0], badge, section[4] } };
            button.Children.Add(new Grid { Width = 4, HorizontalAlignment = HorizontalAlignment.Left, Background = Brushes.VK_157_167_178, Visibility = Visibility.Collapsed });
            button.Children.Add(new TextBlock { Text = (string)section[1], FontFamily = StaticObjects.SegoeUISymbol, FontSize = 22, Foreground = Brushes.VK_157_167_178, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 14, 0, 0) });
            button.Children.Add(new TextBlock { Text = ((Func<string>)section[2])(), FontSize = 11, Foreground = Brushes.VK_157_167_178, TextTrimming = TextTrimming.CharacterEllipsis, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(4, 46, 4, 0) });
            button.Children.Add(badge);

            Functions.AddHint(button, ((Func<string>)section[2])());
            CursorEffect.Set(button);
            hoverPressed.Set(button, e => button.Background = Brushes.VK_50_62_77, e => button.Background = Brushes.VK_Transparent, e => button.Background = Brushes.VK_41_51_64);
            button.Tapped += (o, e) => Open(section);
            return button;
        }
    }
}
