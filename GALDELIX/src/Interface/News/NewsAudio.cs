/*
 * Builds a tappable row for one audio track from a JSON token and keeps that row in step with the
 * shared AudioPlayer while its track is current. Get creates the grid (play icon, artist and title
 * text, duration, a download-progress bar and a seek slider) and wires the slider and tap
 * handlers. A tap builds a playlist from the sibling rows in the parent StackPanel, starts
 * playback, switches the row to its larger playing layout and calls Init to subscribe to player
 * events. The player callbacks then update the icon, slider, remaining time and progress bar. When
 * another track becomes current, TrackChanged restores the compact layout and RunDestruction
 * unsubscribes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Messages;
using GALDELIX.Common.Controls;

namespace GALDELIX.Interface.News
{
    public sealed partial class NewsAudio
    {
        /// <summary>
        /// Top line of the row. Its Tag is a bool flag that PositionChanged sets to false while it
        /// moves the slider itself, so that ValueChanged does not seek the player in response to
        /// that update.
        /// </summary>
        private Grid res;
        /// <summary>
        /// Its Tag is a bool flag that is false while the user drags the slider. PositionChanged
        /// and ValueChanged both skip their work while it is false.
        /// </summary>
        private TextBlock duration;
        private RichTextBlock title;
        private Slider position;
        private Grid progr_bck;
        /// <summary>
        /// Together with id, identifies this row's track. Every player callback compares these
        /// against AudioPlayer.CurrentTracksList.Current.
        /// </summary>
        private string owner_id;
        private string id;
        private GALDELIX.Common.Controls.ImageButton icon;
        /// <summary>
        /// True while the player handlers are subscribed. Init checks it to avoid subscribing
        /// twice, and the layout wait loop in MediaEOnDownloadProgressChanged stops once it turns
        /// false.
        /// </summary>
        private bool is_actual_page;
        /// <summary>
        /// Set while a layout wait loop is running, so later progress events return instead of
        /// starting a second loop.
        /// </summary>
        private bool waiting;
        /// <summary>
        /// Raw duration string from the token, in seconds. PositionChanged parses it with
        /// int.Parse, and TrackChanged reformats it to reset the label.
        /// </summary>
        private string dr;

        /// <summary>
        /// All fields are assigned here, so this must run before any handler fires. When comment is
        /// true, each bound page's coef is reduced by 64 in the slider width.
        /// </summary>
        public Grid Get(JToken a, MediaViewPage bind, bool comment, string source, MessagesMessage bind2 = null, MessagesMessage mes_parent = null)
        {
            dr = (string)a["duration"];
            owner_id = (string)a["owner_id"];
            id = (string)a["id"];
            var d = Functions.Duration(dr, false);
            Grid panel = new Grid();
            panel.VerticalAlignment = VerticalAlignment.Top;
            panel.HorizontalAlignment = HorizontalAlignment.Stretch;
            panel.Margin = new Thickness(20, 0, 20, 0);
            panel.IsTapEnabled = true;
            panel.Background = Brushes.VK_Transparent;
            // The token is kept on the panel. AudioTapped reads it back from this row and from
            // every sibling row when building a playlist.
            panel.Tag = a;
            res = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Tag = true
            };
            res.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            res.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto});
            // The icon starts as Play. AudioTapped decides between playing and pausing by checking
            // whether the icon's image path contains "Play".
            icon = new GALDELIX.Common.Controls.ImageButton(ImagesCache.Get("Buttons/Play/base", false), 
                ImagesCache.Get("Buttons/Play/hover", false), 
                ImagesCache.Get("Buttons/Play/pressed", false), true);
            icon.HorizontalAlignment =  HorizontalAlignment.Left;
            icon.VerticalAlignment = VerticalAlignment.Top;
            // This is the compact layout. AudioTapped switches it to size 14.667, and TrackChanged
            // restores it. AudioTapped treats a rounded FontSize of 15 as meaning the row is
            // already in its playing layout.
            title = new RichTextBlock
                {
                    Margin = new Thickness(41, 3, 0, 0),
                    FontSize = 21.333,
                    Foreground = Brushes.VK_46_48_51,
                    IsColorFontEnabled = false,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.Light,
                    IsTextSelectionEnabled = false,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    TextWrapping = TextWrapping.NoWrap,
                    Tag = this
                };
            duration = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                Text = d,
                Margin = new Thickness(8, 8, 0, 0),
                Tag = true
            };
            Paragraph paragraph1 = new Paragraph();
            title.Blocks.Add(paragraph1);
            // The artist is shown in its own colour, followed by an en dash and the title in the
            // default colour.
            Run run1 = new Run { Text = Functions.ToViewText((string)a["artist"], TextWrapping.NoWrap), Foreground = Brushes.VK_71_116_168 };
            paragraph1.Inlines.Add(run1);
            Run run2 = new Run {Text = " – " + Functions.ToViewText((string)a["title"], TextWrapping.NoWrap)};
            paragraph1.Inlines.Add(run2);
            // Download-progress bar. Its width is a fraction of the slider width, and its Tag
            // holds the full width as a double.
            progr_bck = new Grid
                {
                    Height = 5,
                    Background = Brushes.VK_88_133_184,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(42, 26, 0, 0),
                    Visibility = Visibility.Collapsed
                };
            // The slider value is a percentage of the track length. Its handlers divide by 100,
            // and the slider stays hidden until the row is played.
            position = new Slider
                {
                    Style = (Style)Application.Current.Resources["SliderStyleLight"],
                    Margin = new Thickness(41, 10, 0, 0),
                    Height = 20,
                    Visibility = Visibility.Collapsed,
                    ThumbToolTipValueConverter = new SliderValueConverter(),
                    Opacity = 0.85,
                    ManipulationMode = ManipulationModes.All
                };
            // A negative wheel delta moves forward 10 and a positive one moves back 10. Each
            // change goes through ValueChanged and therefore seeks.
            position.PointerWheelChanged += (o, e) =>
            {
                if (e.GetCurrentPoint(null).Properties.MouseWheelDelta < 0)
                    position.Value += 10;
                else
                    position.Value -= 10;
            };
            // Example: bind.coef 100, comment true and no bind2 gives 428 + (100 - 64) = 464.
            int minus = comment ? 64 : 0;
            double w;
            position.Width = w = 428 + ((bind != null) ? (bind.coef - minus) : 0) + ((bind2 != null) ? (bind2.coef - minus) : 0);
            // The size handlers below multiply this stored width by the player's DownloadProgress.
            progr_bck.Tag = w;
            if (bind != null)
            {
                // Recomputes the widths when the bound page resizes. Any exception is swallowed.
                bind.NeedSizeChanged += (o, e) =>
                {
                    try
                    {
                        position.Width = 428 + bind.coef - minus;
                        progr_bck.Width = ((double)progr_bck.Tag) * AudioPlayer.MediaE.DownloadProgress;
                    }
                    catch { }
                };
            }
            if (bind2 != null)
            {
                bind2.sizechanged += (o, e) =>
                {
                    try
                    {
                        position.Width = 428 + bind2.coef - minus;
                        progr_bck.Width = ((double)progr_bck.Tag) * AudioPlayer.MediaE.DownloadProgress;
                    }
                    catch { }
                };
            }
            // The icon and title share column 0. The title's left margin of 41 leaves room for the
            // icon underneath it.
            Grid.SetColumn(icon, 0);
            Grid.SetColumn(title, 0);
            Grid.SetColumn(duration, 1);
            res.Children.Add(icon);
            res.Children.Add(title);
            res.Children.Add(duration);
            // The child order is res, progr_bck, position. AudioTapped recognises rows by exactly
            // three children with a Slider at index 2, so this order must stay.
            panel.Children.Add(res);
            panel.Children.Add(progr_bck);
            panel.Children.Add(position);
            CursorEffect.Set(panel, null);
            // Seeks only when neither flag is cleared: the change is not PositionChanged's own
            // update and not part of a drag. Example: NaturalDuration of 200000 ms and NewValue 25
            // set Position to 50000 ms.
            position.ValueChanged += (o, e) =>
            {
                if ((bool)res.Tag && (bool)duration.Tag)
                {
                    if (AudioPlayer.MediaE.CurrentState == Windows.UI.Xaml.Media.MediaElementState.Playing ||
                        AudioPlayer.MediaE.CurrentState == Windows.UI.Xaml.Media.MediaElementState.Paused ||
                        AudioPlayer.MediaE.CurrentState == Windows.UI.Xaml.Media.MediaElementState.Stopped)
                    {
                        // A parent message whose can_tap is false blocks seeking.
                        if (mes_parent != null && !mes_parent.can_tap)
                            return;
                        AudioPlayer.MediaE.Position =
                            new TimeSpan(0, 0, 0, 0,
                                Convert.ToInt32(AudioPlayer.MediaE.NaturalDuration.TimeSpan.TotalMilliseconds *
                                                e.NewValue/100));
                        AudioPlayer.MediaE.Play();
                    }
                }
            };
            // While the user drags, ValueChanged and PositionChanged are suspended so the thumb
            // follows the pointer instead of the playback position.
            position.ManipulationStarted += (o, e) =>
            {
                duration.Tag = false;
            };
            // On release it seeks once to the final slider value, then re-enables position
            // tracking.
            position.ManipulationCompleted += (o, e) =>
            {
                if ((bool)res.Tag)
                {
                    if (AudioPlayer.MediaE.CurrentState == Windows.UI.Xaml.Media.MediaElementState.Playing ||
                        AudioPlayer.MediaE.CurrentState == Windows.UI.Xaml.Media.MediaElementState.Paused ||
                        AudioPlayer.MediaE.CurrentState == Windows.UI.Xaml.Media.MediaElementState.Stopped)
                    {
                        AudioPlayer.MediaE.Position =
                            new TimeSpan(0, 0, 0, 0,
                                         Convert.ToInt32(AudioPlayer.MediaE.NaturalDuration.TimeSpan.TotalMilliseconds *
                                         position.Value / 100));
                        AudioPlayer.MediaE.Play();
                    }
                }
                duration.Tag = true;
            };
            // AudioTapped copies this into each AudioTrack.Source when it builds the playlist from
            // sibling rows.
            panel.Resources.Add("Source", source); 
            panel.Tapped += (o, e) =>
            {
                if (mes_parent != null && !mes_parent.can_tap) return;
                AudioTapped(o, e);
            };
            return panel;
        }

        /// <summary>
        /// Does nothing while this row's track is still current. Otherwise it restores the compact
        /// layout, the Play icon and the full duration text, then unsubscribes.
        /// </summary>
        private void TrackChanged(object sender, EventArgs eventArgs)
        {
            if (AudioPlayer.CurrentTracksList.Current.OwnerId != owner_id || AudioPlayer.CurrentTracksList.Current.Id != id)
            {
                title.FontSize = 21.333;
                title.CharacterSpacing = 10;
                title.FontWeight = FontWeights.Light;
                title.Margin = new Thickness(41, 3, 0, 0);
                duration.Margin = new Thickness(8, 8, 0, 0);
                position.Visibility = progr_bck.Visibility = Visibility.Collapsed;
                icon.Update(ImagesCache.Get("Buttons/Play/base", false),
                ImagesCache.Get("Buttons/Play/hover", false),
                ImagesCache.Get("Buttons/Play/pressed", false), true);
                duration.Text = Functions.Duration(dr, false);
                RunDestruction();
            }
        }

        /// <summary>
        /// Subscribes this instance's handlers to the shared player. The early return stops a
        /// second tap from adding duplicate handlers.
        /// </summary>
        public static readonly Action<NewsAudio> Init = (e) =>
            {
                if (e.is_actual_page) return;
                AudioPlayer.MediaE.CurrentStateChanged += e.MediaEOnCurrentStateChanged;
                AudioPlayer.MediaE.DownloadProgressChanged += e.MediaEOnDownloadProgressChanged;
                AudioPlayer.PositionChanged += e.PositionChanged;
                AudioPlayer.TrackChanged += e.TrackChanged;
                e.is_actual_page = true;
            };

        /// <summary>
        /// Undoes Init: the row stops following the player until it is played again.
        /// </summary>
        private void RunDestruction()
        {
            AudioPlayer.MediaE.CurrentStateChanged -= MediaEOnCurrentStateChanged;
            AudioPlayer.MediaE.DownloadProgressChanged -= MediaEOnDownloadProgressChanged;
            AudioPlayer.PositionChanged -= PositionChanged;
            AudioPlayer.TrackChanged -= TrackChanged;
            is_actual_page = false;
        }

        /// <summary>
        /// Moves the slider and the remaining-time label for this row's track unless a drag is in
        /// progress. Example: total 200000 ms at position 50000 ms gives value 25; with dr "200"
        /// and 50 s played, the label is "-" plus Duration("150", true). Any exception is
        /// swallowed.
        /// </summary>
        private void PositionChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                if (AudioPlayer.CurrentTracksList.Current.OwnerId != owner_id ||
                    AudioPlayer.CurrentTracksList.Current.Id != id ||
                    !(bool)duration.Tag) return;
                var total_ms = AudioPlayer.MediaE.NaturalDuration.TimeSpan.TotalMilliseconds;
                res.Tag = false;
                // A zero length yields 0 instead of dividing by zero.
                position.Value = total_ms != 0 ? AudioPlayer.MediaE.Position.TotalMilliseconds/total_ms*100 : 0;
                duration.Text = "-" +
                    Functions.Duration(
                        (int.Parse(dr) - AudioPlayer.MediaE.Position.TotalSeconds).ToString(), true);
                res.Tag = true;
            }
            catch { }
        }

        /// <summary>
        /// Mirrors the player bar's play/pause icon onto this row, but only when this row's track
        /// is current.
        /// </summary>
        private async void MediaEOnCurrentStateChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            if (AudioPlayer.CurrentTracksList != null &&
                AudioPlayer.CurrentTracksList.Current != null &&
                AudioPlayer.CurrentTracksList.Current.OwnerId == owner_id &&
                AudioPlayer.CurrentTracksList.Current.Id == id)
            {
                // Yields once before the bar icon is read.
                await Task.Delay(1);
                // If the bar's image path contains "play" the row shows Play, otherwise Pause.
                string a = ((Windows.UI.Xaml.Media.Imaging.BitmapImage)GALDELIX.Common.Controls.AudioBar.playpause_icon.Source).
                           UriSource.OriginalString.ToLower().Contains("play") ? "Play" : "Pause";
                icon.Update(ImagesCache.Get("Buttons/" + a + "/base", false),
                ImagesCache.Get("Buttons/" + a + "/hover", false),
                ImagesCache.Get("Buttons/" + a + "/pressed", false), true);
            }
        }

        /// <summary>
        /// Scales the progress bar to the slider's real width, e.g. 428 × 0.5 gives 214.
        /// </summary>
        private async void MediaEOnDownloadProgressChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            if (AudioPlayer.CurrentTracksList.Current.OwnerId == owner_id &&
                AudioPlayer.CurrentTracksList.Current.Id == id)
            {
                position.UpdateLayout();
                // The slider may not be laid out yet right after it becomes visible. The loop
                // polls every 10 ms while the row is subscribed, and other events arriving
                // meanwhile return at once.
                if (position.ActualWidth == 0)
                {
                    if (waiting)
                        return;
                    waiting = true;
                    while (((is_actual_page) && (position.ActualWidth == 0)))
                    {
                        await Task.Delay(10);
                        position.UpdateLayout();
                    }
                    waiting = false;
                    // The row was unsubscribed during the wait, so the bar is left unchanged.
                    if (!is_actual_page)
                        return;
                }
                progr_bck.Width = position.ActualWidth * AudioPlayer.MediaE.DownloadProgress;
            }
        }

        /// <summary>
        /// Marks the tap handled and ignores taps that start on a Rectangle or a Thumb, so using
        /// the slider does not toggle playback.
        /// </summary>
        private void AudioTapped(object sender, TappedRoutedEventArgs y)
        {
            y.Handled = true;
            if (y.OriginalSource.GetType() == typeof (Windows.UI.Xaml.Shapes.Rectangle) 
                || y.OriginalSource.GetType() == typeof(Thumb))
                return;
            var uc = (Grid) sender;
            var audio = (JToken) uc.Tag;
            // If the icon shows Play, playback starts or resumes; otherwise it pauses.
            if ((icon.img.UriSource.OriginalString.Contains("Play")))
            {
                // A new playlist is built when there is no list, when another track is current, or
                // when this row is not already in its playing layout.
                if (AudioPlayer.CurrentTracksList == null ||
                    AudioPlayer.CurrentTracksList.Current.OwnerId != (string)audio["owner_id"] ||
                    AudioPlayer.CurrentTracksList.Current.Id != (string) audio["id"] || 
                    Math.Round(title.FontSize) != 15)
                {
                    var playlist = new AudioPlayer.AudioTracksList();
                    // Rows are taken from the parent StackPanel in display order and matched by
                    // the shape Get builds. The tapped row becomes Current.
                    foreach (
                        var j in
                            ((StackPanel) ((Panel) sender).Parent).Children.Where(
                                b =>
                                    b.GetType() == typeof (Grid) &&
                                    ((Grid) b).Children.Count == 3 &&
                                    ((Grid) b).Children[2].GetType() == typeof (Slider)))
                    {
                        var song = (JToken) ((FrameworkElement) (Grid) j).Tag;
                        var track = new AudioPlayer.AudioTrack
                        {
                            Artist = Functions.ToViewText((string)song["artist"], TextWrapping.NoWrap),
                            Duration = (int) song["duration"],
                            Id = (string) song["id"],
                            File = new Uri(Functions.CheckUrl(song["url"])),
                            Title = Functions.ToViewText((string)song["title"], TextWrapping.NoWrap),
                            OwnerId = (string) song["owner_id"],
                            Object = uc,
                            Json = song.ToString(),
                            LyricsId = song["lyrics_id"] != null ? (string) song["lyrics_id"] : null,
                            Source = (string) ((FrameworkElement) j).Resources["Source"]
                        };
                        playlist.List.Add(track);
                        if (j == uc)
                        {
                            playlist.Current = track;
                        }
                    }
                    // After handing the playlist to the player, the row switches to the playing
                    // layout, shows the slider and bar, and subscribes through Init.
                    AudioPlayer.PlayAudio(playlist, (StackPanel)((Panel)sender).Parent, true);
                    title.FontSize = 14.667;
                    title.CharacterSpacing = 20;
                    title.FontWeight = FontWeights.SemiLight;
                    title.Margin = new Thickness(41, -1, 0, 0);
                    duration.Margin = new Thickness(8, -1, 0, 0);
                    position.Visibility = progr_bck.Visibility = Visibility.Visible;
                    Init(this);
                }
                else
                {
                    // This track is already loaded and the row is in its playing layout, so it
                    // just resumes.
                    AudioPlayer.MediaE.Play();
                }
            }
            else
            {
                AudioPlayer.MediaE.Pause();
            }
        }
    }
}
