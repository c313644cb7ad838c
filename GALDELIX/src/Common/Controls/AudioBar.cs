using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Newtonsoft.Json.Linq;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// The full audio player along the bottom of the window: cover, title and artist, previous,
    /// play/pause and next, the progress line with the buffered part under it, and the toggles of
    /// shuffle, loop, broadcast and volume, which keep their state in the Parameters_Audio*
    /// settings. It is built when the first track plays and opened from the mini player.
    /// </summary>
    public sealed class AudioBar : Grid
    {
        public static AudioBar Current;
        public static Image playpause_icon;
        public static Grid cover;
        public static TextBlock title;
        public static TextBlock artist;
        public static Grid progress;
        public static Grid progr_bck;
        public static BarButton words;
        public static BarButton add;
        /// <summary>
        /// The play order from before the list was shuffled; empty while it is not shuffled.
        /// </summary>
        public static readonly List<AudioPlayer.AudioTrack> reserve_list = new List<AudioPlayer.AudioTrack>();

        /// <summary>
        /// The popup that shows the bar; null while it is hidden.
        /// </summary>
        public AdvancedPopup fullPopup;

        private static Grid position;
        private static BarButton shuffle, loop, broadcast, volume;

        private AudioBar()
        {
            Height = 120;
            Background = Brushes.VK_45_56_69;
            Visibility = Visibility.Collapsed;

            cover = new Grid { Width = 72, Height = 72, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(20, 24, 0, 0) };
            cover.Children.Add(new Image { Stretch = Stretch.UniformToFill, Source = ImagesCache.Get("Holders/track100", false) });
            cover.Children.Add(new Image { Stretch = Stretch.UniformToFill });
            Children.Add(cover);

            Children.Add(title = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_White, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(110, 30, 0, 0), MaxWidth = 300, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top });
            Children.Add(artist = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_157_167_178, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(110, 52, 0, 0), MaxWidth = 300, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top });

            // Previous, play/pause and next in the middle.
            var controls = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 22, 0, 0) };
            controls.Children.Add(GetControl(new TextBlock { Text = "\uE100", FontFamily = StaticObjects.SegoeUISymbol, FontSize = 20, Foreground = Brushes.VK_White }, () => AudioPlayer.Previous()));
            playpause_icon = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Audios/pause") };
            controls.Children.Add(GetControl(playpause_icon, PlayPause));
            controls.Children.Add(GetControl(new TextBlock { Text = "\uE101", FontFamily = StaticObjects.SegoeUISymbol, FontSize = 20, Foreground = Brushes.VK_White }, () => AudioPlayer.Next()));
            Children.Add(controls);

            // The toggles on the right; each one's label says what a tap does.
            var bar = new Grid { Width = 600, Height = 88, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 8, 20, 0) };
            bar.Children.Add(words = new BarButton { Tag = Localizations.Lyrics, Column = 0, Content = "\uE132" });
            bar.Children.Add(add = new BarButton { Tag = Localizations.Add, Column = 1, Content = "\uE109" });
            bar.Children.Add(shuffle = new BarButton { Column = 2, Content = "\uE14B" });
            bar.Children.Add(loop = new BarButton { Column = 3, Content = "\uE1CD" });
            bar.Children.Add(broadcast = new BarButton { Column = 4, Content = "\uE12B" });
            bar.Children.Add(volume = new BarButton { Tag = Localizations.Volume, Column = 5, Content = "\uE15D" });
            words.Click += WordsOnClick;
            add.Click += AddOnClick;
            shuffle.Tapped += ShuffleOnTapped;
            loop.Click += (o, e) => Toggle("Parameters_AudioLoop", false);
            broadcast.Click += (o, e) =>
            {
                Toggle("Parameters_AudioBroadcast", true);
                if (AudioPlayer.CurrentTracksList != null) AudioPlayer.SetCurrentBroadcast(AudioPlayer.CurrentTracksList.Current);
            };
            volume.Click += VolumeOnClick;
            Children.Add(bar);

            // The progress line: the buffered part under the played part; a tap moves playback
            // to that point.
            progress = new Grid { Height = 6, VerticalAlignment = VerticalAlignment.Bottom, Background = Brushes.VK_41_51_64, IsTapEnabled = true, Margin = new Thickness(0, 0, 0, 8) };
            progress.Children.Add(progr_bck = new Grid { Width = 0, HorizontalAlignment = HorizontalAlignment.Left, Background = Brushes.VK_50_62_77 });
            progress.Children.Add(position = new Grid { Width = 0, HorizontalAlignment = HorizontalAlignment.Left, Background = Brushes.VK_157_167_178 });
            progress.Tapped += (o, e) =>
            {
                var media = AudioPlayer.MediaE;
                if (media == null || !media.NaturalDuration.HasTimeSpan || progress.ActualWidth == 0) return;
                media.Position = TimeSpan.FromMilliseconds(media.NaturalDuration.TimeSpan.TotalMilliseconds * e.GetPosition(progress).X / progress.ActualWidth);
            };
            CursorEffect.Set(progress);
            Children.Add(progress);

            AudioPlayer.PositionChanged += (o, e) =>
            {
                var media = AudioPlayer.MediaE;
                if (Visibility == Visibility.Visible && media.NaturalDuration.HasTimeSpan && media.NaturalDuration.TimeSpan.TotalMilliseconds > 0)
                    position.Width = progress.ActualWidth * media.Position.TotalMilliseconds / media.NaturalDuration.TimeSpan.TotalMilliseconds;
            };

            UpdateToggles();
        }

        /// <summary>
        /// Builds the bar when the first track plays.
        /// </summary>
        public static void FirstUsing()
        {
            if (Current != null)
                return;

            Current = new AudioBar();
            AudioPlayer.GenControl.IsEnabled = AudioPlayer.GenControl.IsPlayEnabled = AudioPlayer.GenControl.IsPauseEnabled = AudioPlayer.GenControl.IsNextEnabled = AudioPlayer.GenControl.IsPreviousEnabled = true;
        }

        /// <summary>
        /// Opens the bar over the bottom of the page, sliding up unless told to appear at once.
        /// </summary>
        public static void Show(bool anim)
        {
            if (Current == null || Current.fullPopup != null)
                return;

            Current.Width = StaticObjects.Window.ContentWidth;
            Current.Visibility = Visibility.Visible;
            Current.fullPopup = new AdvancedPopup { IsLightDismissEnabled = true, CanSimpleClose = true, Margin = new Thickness(StaticObjects.Window.Width - StaticObjects.Window.ContentWidth, StaticObjects.Window.Height - Current.Height, 0, 0) };
            Current.fullPopup.Child = Current;
            Current.fullPopup.Closed += (o, e) =>
            {
                // The bar leaves the closed popup, so the next Show can host it again.
                Current.fullPopup.Children.Remove(Current);
                Current.fullPopup = null;
                Current.Visibility = Visibility.Collapsed;
            };
            Current.fullPopup.IsOpen = true;
            if (anim) Animations.ShowEdgeUI(Current, 0, (int)Current.Height);
        }

        public static void Hide()
        {
            if (Current == null || Current.fullPopup == null)
                return;

            // Closing runs the Closed handler above, which forgets the popup and hides the bar.
            Current.fullPopup.IsOpen = false;
        }

        /// <summary>
        /// Hides the bar and empties it when the player is reset.
        /// </summary>
        public static void Clear()
        {
            Hide();
            if (Current == null)
                return;

            title.Text = artist.Text = "";
            ((Image)cover.Children[1]).Source = ImagesCache.Empty;
            progr_bck.Width = position.Width = 0;
            reserve_list.Clear();
        }

        /// <summary>
        /// A tap turns shuffle on or off. Called with no sender, on each new track while the
        /// setting is on, it shuffles a list that is not shuffled yet.
        /// </summary>
        public static void ShuffleOnTapped(object sender, TappedRoutedEventArgs e)
        {
            var list = AudioPlayer.CurrentTracksList;
            if (sender != null)
                Toggle("Parameters_AudioShuffle", false);

            var on = (bool?)StaticObjects.AppSet["Parameters_AudioShuffle"] ?? false;
            if (list == null)
                return;

            if (on && reserve_list.Count == 0)
            {
                // The playing track goes first and the rest follow in random order.
                reserve_list.AddRange(list.List);
                var random = new Random();
                var rest = list.List.Where(t => t != list.Current).OrderBy(t => random.Next()).ToList();
                list.List.Clear();
                list.List.Add(list.Current);
                list.List.AddRange(rest);
            }
            else if (!on && reserve_list.Count > 0)
            {
                list.List.Clear();
                list.List.AddRange(reserve_list);
                reserve_list.Clear();
            }
        }

        private static void PlayPause()
        {
            var media = AudioPlayer.MediaE;
            if (media.CurrentState == MediaElementState.Paused || media.CurrentState == MediaElementState.Stopped || media.CurrentState == MediaElementState.Closed) media.Play();
            else media.Pause();
        }

        private static async void WordsOnClick(object sender, RoutedEventArgs e)
        {
            var track = AudioPlayer.CurrentTracksList?.Current;
            if (track == null || track.LyricsId == null)
                return;

            try
            {
                var text = (string)JToken.Parse(await API.audio.getLyrics(track.LyricsId))["response"]["text"];
                await Functions.GetSimpleMessage(track.Artist + " — " + track.Title + "\n\n" + text.ToViewText(TextWrapping.Wrap)).ShowAsync();
            }
            catch
            {
                await Functions.GetSimpleMessage(Localizations.ServerConnectionError).ShowAsync();
            }
        }

        private static async void AddOnClick(object sender, RoutedEventArgs e)
        {
            var track = AudioPlayer.CurrentTracksList?.Current;
            if (track == null)
                return;

            // The button stays off after a success, so the same track is not added twice.
            add.SetEnabled(false);
            try
            {
                if (JToken.Parse(await API.audio.add(track.OwnerId, track.Id))["response"] == null)
                    throw new Exception();
            }
            catch
            {
                add.SetEnabled(true);
                await Functions.GetSimpleMessage(Localizations.AddingOfThisAudioFailed).ShowAsync();
            }
        }

        /// <summary>
        /// Mutes and unmutes; the volume itself stays as saved in Parameters_AudioVolume.
        /// </summary>
        private static void VolumeOnClick(object sender, RoutedEventArgs e)
        {
            var media = AudioPlayer.MediaE;
            media.IsMuted = !media.IsMuted;
            StaticObjects.AppSet["Parameters_AudioMute"] = media.IsMuted;
            StaticObjects.AppSet["Parameters_AudioVolume"] = media.Volume;
            UpdateToggles();
        }

        private static void Toggle(string key, bool unset)
        {
            StaticObjects.AppSet[key] = !((bool?)StaticObjects.AppSet[key] ?? unset);
            UpdateToggles();
        }

        private static void UpdateToggles()
        {
            var shuffled = (bool?)StaticObjects.AppSet["Parameters_AudioShuffle"] ?? false;
            var looped = (bool?)StaticObjects.AppSet["Parameters_AudioLoop"] ?? false;
            // Broadcasting is on while the setting is unset, as SetCurrentBroadcast reads it.
            var broadcasted = (bool?)StaticObjects.AppSet["Parameters_AudioBroadcast"] ?? true;
            var muted = (bool?)StaticObjects.AppSet["Parameters_AudioMute"] ?? false;

            shuffle.Tag = shuffled ? Localizations.ShuffleOff : Localizations.ShuffleOn;
            loop.Tag = looped ? Localizations.LoopOff : Localizations.LoopOn;
            broadcast.Tag = broadcasted ? Localizations.DoNotBroadcast : Localizations.Broadcast;
            shuffle.Opacity = shuffled ? 1 : 0.6;
            loop.Opacity = looped ? 1 : 0.6;
            broadcast.Opacity = broadcasted ? 1 : 0.6;
            volume.Opacity = muted ? 0.6 : 1;
            foreach (var b in new[] { shuffle, loop, broadcast })
                if (b.Content is StackPanel face) ((TextBlock)face.Children[1]).Text = (string)b.Tag;
        }

        private static Grid GetControl(FrameworkElement icon, Action action)
        {
            icon.HorizontalAlignment = HorizontalAlignment.Center;
            icon.VerticalAlignment = VerticalAlignment.Center;
            var result = new Grid { Width = 60, Height = 60, IsTapEnabled = true, Background = Brushes.VK_Transparent, Children = { icon } };
            CursorEffect.Set(result);
            new HoverPressed().Set(result, e => result.Opacity = 0.8, e => result.Opacity = 1, e => result.Opacity = 0.4);
            result.Tapped += (o, e) => action();
            return result;
        }
    }
}
