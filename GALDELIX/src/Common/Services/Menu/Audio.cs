/*
 * Builds and drives the mini player's track carousel, either on the shared Bar or on a given Full
 * panel. UpdateAudio fills a horizontal StackPanel with previous, current and next tiles from
 * GetAudioElement and scrolls so the middle tile shows, and viewChanged turns a scroll near either
 * edge into Previous or Next. InitEvents must run to hook MOnCurrentStateChanged and
 * PositionChanged, which refresh the play/pause images in icons_audio and the progress widths in
 * progresses_audio. Those two static collections collect tiles from every target and are emptied
 * only for the Bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.ApplicationModel.AppService;
using GALDELIX.Common.Services;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Foundation.Collections;

using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

#pragma warning disable CS0618 // Тип или член устарел
#pragma warning disable CS0169
#pragma warning disable CS1998
#pragma warning disable CS4014

namespace GALDELIX.Common.Services.Menu
{
    public static class Audio
    {
        #region --Members--
        /// <summary>
        /// Set false while a track switch is pending, so the scroll events that follow in the 250
        /// ms delay are ignored.
        /// </summary>
        private static bool can_view_changed = true;

        /// <summary>
        /// Every play/pause Image made by GetAudioElement, whichever panel holds it.
        /// </summary>
        public static readonly List<Image> icons_audio = new List<Image>();
        /// <summary>
        /// Maps each centre tile's progress grid to its full width as text: "90", "300", or "full",
        /// which PositionChanged turns into the window width at each update.
        /// </summary>
        public static readonly Dictionary<Grid, string> progresses_audio = new Dictionary<Grid, string>();
        #endregion

        #region --Public--
        #region --Helpers--
        #region .Update
        /// <summary>
        /// Обновление треков на панели аудиоплеера
        /// </summary>
        public async static void UpdateAudio(Full f = null)
        {

            var audio = f != null ? f.audio : Bar.Current.audio;
            if (f == null)
            {
                // Only the Bar case clears; a Full update appends to the shared lists, so the
                // Bar's tiles keep receiving updates.
                icons_audio.Clear();
                progresses_audio.Clear();
            }

            audio.Visibility = Visibility.Visible;
            audio.IsEnabled = true;
            // Each call installs a new StackPanel instead of reusing the old one.
            if (f != null) f.audio_content = new StackPanel() { Orientation = Orientation.Horizontal };
            else Bar.Current.audio_content = new StackPanel() { Orientation = Orientation.Horizontal };
            var audio_content = f != null ? f.audio_content : Bar.Current.audio_content;


            var track = AudioPlayer.CurrentTracksList;
            // Current goes in first, previous is inserted at 0 and next appended, giving previous,
            // current, next. With 5 tracks and current at index 0, previous wraps to index 4 and
            // next is index 1; at index 4 next wraps to 0. If Current is not found, index -1 picks
            // the last track as previous and the first as next.
            audio_content.Children.Add(GetAudioElement(track.Current, f, true));
            var index = track.List.IndexOf(track.Current);
            audio_content.Children.Insert(0, GetAudioElement(index > 0 ? track.List[index - 1] : track.List[track.List.Count - 1], f));
            audio_content.Children.Add(GetAudioElement(index < track.List.Count - 1 ? track.List[index + 1] : track.List[0], f));
            // When the scroller's panel is empty, the new content is set and one delay lets layout
            // run before ChangeView, which needs a scrollable extent.
            if (((StackPanel)audio.Content).Children.Count == 0)
            {
                audio.Content = audio_content;
                await Task.Delay(1);
            }
            // Jumping by one tile width (90 on the Bar, 300 or window width on Full) puts the
            // middle tile in view.
            if (f == null) audio.ChangeView(90, null, null, true);
            else audio.ChangeView(f.IsLeft ? 300 : StaticObjects.Window.Width, null, null, true);
            audio.Content = audio_content;

            Training.Show(StaticObjects.InputMode != "touch" ? Localizations.Long_TrainingsAudioSwitchByMouse : Localizations.Long_TrainingsAudioSwitchByTouch,
                new Thickness(6, StaticObjects.Window.Height - 87, 0, 0), "miniplayer", VerticalAlignment.Bottom, false, HorizontalAlignment.Left);
            await Task.Delay(1);
            // ChangeView may not take effect before layout, so the jump is repeated every 10 ms
            // until the offset leaves the 10 px band that viewChanged treats as the left edge.
            while (audio.HorizontalOffset < 10)
            {
                if (f == null) audio.ChangeView(90, null, null, true);
                else audio.ChangeView(f.IsLeft ? 300 : StaticObjects.Window.Width, null, null, true);
                await Task.Delay(10);
            }
        }
        #endregion

        #region .Clear
        /// <summary>
        /// Очищает список треков на панельке
        /// </summary>
        public static void ClearAudio(Full f = null)
        {
            // The existing content is emptied rather than replaced, and the scroller is hidden
            // until UpdateAudio makes it visible again.
            var audio = f != null ? f.audio : Bar.Current.audio;
            var audio_content = f != null ? f.audio_content : Bar.Current.audio_content;
            if (f == null)
            {
                icons_audio.Clear();
                progresses_audio.Clear();
            }
            audio_content.Children.Clear();
            audio.Visibility = Visibility.Collapsed;
        }
        #endregion
        #endregion

        #region MediaPlayer's events
        public static void MOnCurrentStateChanged(object sender, RoutedEventArgs e)
        {
            var mediaElement = AudioPlayer.MediaE;
            // Shows the "play" image while paused, stopped or closed, and "pause" in any other
            // state.
            var source = ImagesCache.Get("Audios/" + (mediaElement.CurrentState == MediaElementState.Paused || mediaElement.CurrentState == MediaElementState.Stopped || mediaElement.CurrentState == MediaElementState.Closed ? "play" : "pause"));
            foreach (var icon in icons_audio)
            {
                icon.Source = source;
            }
        }
        #endregion


        #region --Elements--
        /// <summary>
        /// Tile width matches the scroll offsets in UpdateAudio. Children are button, title,
        /// artist; a centre tile then gets its progress grid at index 0, shifting the others up by
        /// one.
        /// </summary>
        public static Grid GetAudioElement(AudioPlayer.AudioTrack track, Full f, bool center = false)
        {
            var el = new Grid() { Width = f != null ? f.IsLeft ? 300 : StaticObjects.Window.Width : 90, Height = 82, IsTapEnabled = true, Background = Brushes.VK_Transparent };

            var btn = new Grid() { Height = 20, Width = 20, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true, Background = Brushes.VK_Transparent, Margin = new Thickness(0, 12, 0, 0) };
            var icon = new Image() { Stretch = Stretch.None, Source = ImagesCache.Get("Audios/pause") };
            btn.Children.Add(icon);
            el.Children.Add(btn);
            el.Children.Add(new TextBlock() { FontSize = 12, CharacterSpacing = 20, FontWeight = Windows.UI.Text.FontWeights.SemiBold, Foreground = Brushes.VK_157_167_178, Text = track.Title, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(10, 41, 10, 0), TextAlignment = TextAlignment.Center });
            el.Children.Add(new TextBlock() { FontSize = 12, CharacterSpacing = 20, FontWeight = Windows.UI.Text.FontWeights.SemiLight, Foreground = Brushes.VK_157_167_178, Text = track.Artist, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(10, 59, 10, 0), TextAlignment = TextAlignment.Center });

            CursorEffect.Set(el);

            #region button player events
            var m = AudioPlayer.MediaE;
            btn.Tapped += (object o, TappedRoutedEventArgs e) =>
            {
                // Marking the tap handled keeps it from reaching the tile's own Tapped handler, so
                // play/pause does not also toggle AudioBar.
                e.Handled = true;
                if (m.CurrentState == MediaElementState.Paused || m.CurrentState == MediaElementState.Stopped || m.CurrentState == MediaElementState.Closed) m.Play();
                else m.Pause();
            };

            el.Tapped += (object o, TappedRoutedEventArgs e) =>
            {
                // A tile tap closes Full panels, then shows AudioBar if it is collapsed, otherwise
                // hides it only when it has a full popup.
                if (f != null) Full.HideAll(false);
                if (GALDELIX.Common.Controls.AudioBar.Current.Visibility == Visibility.Collapsed)
                    GALDELIX.Common.Controls.AudioBar.Show(true);
                else if (GALDELIX.Common.Controls.AudioBar.Current.fullPopup != null) GALDELIX.Common.Controls.AudioBar.Hide();
            };

            icons_audio.Add(icon);
            var audio = f != null ? f.audio : Bar.Current.audio;
            // The handlers are registered on the Bar's hoverPressed even for Full tiles, and they
            // recolour the whole scroller, not just the tile.
            Bar.Current.hoverPressed.Set(btn, (e) =>
            {
                btn.Opacity = .8;
                audio.Background = Brushes.VK_50_62_77;
            }, (e) =>
            {
                btn.Opacity = 1;
                audio.Background = Brushes.VK_45_56_69;
            }, (e) =>
            {
                btn.Opacity = .4;
                audio.Background = Brushes.VK_50_62_77;
            });
            #endregion

            // This must run before the centre insertion below, because indexes 1 and 2 mean title
            // and artist only until the progress grid is inserted at 0.
            if (f != null)
            {
                btn.HorizontalAlignment = HorizontalAlignment.Left;
                (el.Children[2] as TextBlock).TextAlignment = (el.Children[1] as TextBlock).TextAlignment = TextAlignment.Left;
                (el.Children[2] as TextBlock).FontSize = (el.Children[1] as TextBlock).FontSize = 14.667;
                btn.Margin = new Thickness(34, 31, 0, 0);
                (el.Children[1] as TextBlock).Margin = new Thickness(66, 24, 38, 0);
                (el.Children[2] as TextBlock).Margin = new Thickness(66, 44, 38, 0);
            }

            if (center)
            {
                // Starts at width 0; PositionChanged widens it as playback advances.
                var t = new Grid() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch, Background = Brushes.VK_41_51_64, Width = 0 };
                el.Children.Insert(0, t);
                progresses_audio.Add(t, f != null ? f.IsLeft ? "300" : "full" : "90");
            }
            return el;
        }

        public static Grid GetOpacityE(Full f)
        {
            // Returns the first tile whose first child is below 0.9 opacity; for side tiles that
            // is the button, dimmed to .8 or .4 by hover/press, for the centre tile the progress
            // grid. Returns null when none match.
            return (f != null ? f.audio_content : Bar.Current.audio_content).Children.Cast<Grid>().FirstOrDefault(e => e.Children[0].Opacity < .9);
        }
        #endregion

        #region AudioPlayer's events
        /// <summary>
        /// Инициализация событий аудиоплеера
        /// </summary>
        public async static void InitEvents()
        {
            // Polls every millisecond until the media element exists; being async void, callers do
            // not wait for the handlers to be attached.
            while (AudioPlayer.MediaE == null)
                await Task.Delay(1);
            var audioPlayer = AudioPlayer.MediaE;
            audioPlayer.CurrentStateChanged += Audio.MOnCurrentStateChanged;
            AudioPlayer.PositionChanged += Audio.PositionChanged;
        }

        public static void PositionChanged(object sender, EventArgs e)
        {
            try
            {
                var el = AudioPlayer.MediaE;
                foreach (var pair in progresses_audio.Keys)
                {
                    var w = progresses_audio[pair];
                    var value = (w != "full" ? double.Parse(w) : StaticObjects.Window.Width);
                    // Width is the played fraction times the full width: 30 s of 120 s on the Bar
                    // gives 0.25 × 90 = 22.5. Any exception in the loop is swallowed by the empty
                    // catch.
                    pair.Width = (el.Position.TotalMilliseconds / el.NaturalDuration.TimeSpan.TotalMilliseconds) * value;
                }
            }
            catch { }
        }

        public async static void viewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            if (!can_view_changed) return;

            var audio = Bar.Current.audio;
            var audio_content = Bar.Current.audio_content;

            // Target priority is Bar, then an open Top Full, then an open Left Full, each
            // overriding the one before.
            if (Full.Top.IsOpen)
            {
                var f = Full.Top.Content as Full;
                audio = f.audio;
                audio_content = f.audio_content;
            }

            if (Full.Left.IsOpen)
            {
                var f = Full.Left.Child as Full;
                audio = f.audio;
                audio_content = f.audio_content;
            }

            // Only in-progress scrolling counts, so the final settle and the programmatic jumps in
            // UpdateAudio do not switch tracks.
            if (audio_content.Children.Count == 0 || !e.IsIntermediate) return;
            int c = 0;
            // Within 10 px of the left end means previous (c = 1), within 10 px of the right end
            // means next (c = 2). Disabling the scroller stops further dragging; UpdateAudio sets
            // IsEnabled back to true.
            if (audio.HorizontalOffset < 10)
            {
                audio.IsEnabled = false;
                c = 1;
            }
            else if (audio.HorizontalOffset > (audio.ScrollableWidth - 10))
            {
                audio.IsEnabled = false;
                c = 2;
            }
            if (c != 0)
            {
                can_view_changed = false;
                await Task.Delay(250);
                if (c == 1) AudioPlayer.Previous();
                else AudioPlayer.Next();
                can_view_changed = true;
            }
        }
        #endregion
        #endregion
    }
}
