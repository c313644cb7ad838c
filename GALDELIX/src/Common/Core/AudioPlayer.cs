/*
 * Runs app-wide audio playback through one MediaElement and mirrors its state to the system media
 * controls, the AudioBar control and any open AudiosPage. InitializeAudioPlayer must run first: it
 * binds MediaE, hooks its state, end and download events, and starts a polling loop. PlayAudio is
 * the central entry point. It stores the list and container in static fields, refreshes every
 * display, then streams the track or plays a cached copy while saving the file to an "audios"
 * folder. Next, Previous, Ended and the system buttons all call PlayAudio again with the same
 * list, and ReInitializeAudioPlayer clears that shared state.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.News;
using Windows.ApplicationModel.Core;
using Windows.Media;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Storage.FileProperties;

namespace GALDELIX.Common.Core {
    /// <summary>
    /// Provides audio player functionality.
    /// </summary>
    public static class AudioPlayer {
        /// <summary>
        /// Gets or sets the file reference for the default audio player image.
        /// </summary>
        /// <remarks>
        /// Use to provide a holder for media that doesn't have embedded art or otherwise
        /// isn't able to provide an image during playback (such as music streamed from a service.)
        /// </remarks>
        public static RandomAccessStreamReference AudioPlayerNuller;
        /// <summary>
        /// Gets or sets the MediaElement for the provider MediaElement.
        /// </summary>
        public static MediaElement MediaE;
        /// <summary>
        /// Gets or sets the backing list of playable content.
        /// </summary>
        public static AudioTracksList CurrentTracksList = null;
        /// <summary>
        /// Provides an event that reports when the current track is changed.
        /// </summary>
        public static EventHandler TrackChanged = null;
        /// <summary>
        /// Raised by PositionSync with a null sender and null args, only when the sampled position
        /// differs from the previous sample.
        /// </summary>
        public static EventHandler PositionChanged = null;
        /// <summary>
        /// Instance of the Windows system media controls and associated services.
        /// </summary>
        public static SystemMediaTransportControls GenControl = SystemMediaTransportControls.GetForCurrentView();
        /// <summary>
        /// Last position read by PositionSync, compared on the next pass to detect movement.
        /// </summary>
        private static TimeSpan pos = TimeSpan.Zero;
        /// <summary>
        /// Container passed to PlayAudio; Next and Previous pass it back in so the highlighted post
        /// entry follows the track.
        /// </summary>
        private static StackPanel post_container = null;
        /// <summary>
        /// Has currently playing track been added to play stats
        /// </summary>
        private static bool added_to_stats = false;

        /// <summary>
        /// Создает слушателя событий для проигрывателя.
        /// </summary>
        public static async void InitializeAudioPlayer() {
            // Assumes the MediaElement is the first child of the first child of the window
            // content; any other tree shape makes this cast or lookup fail.
            MediaE = (MediaElement)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(Window.Current.Content, 0), 0);
            // Maps each MediaElement state onto the system control status and decides whether the
            // play/pause icon should show "playing".
            MediaE.CurrentStateChanged += delegate (object o, RoutedEventArgs y) {
                // Stays true for Opening, Buffering and Playing, so the icon shows pause while a
                // track is loading as well as while it plays.
                bool flag2 = true;
                string a = ((BitmapImage)AudioBar.playpause_icon.Source).UriSource.OriginalString;
                if (MediaE.CurrentState == MediaElementState.Buffering || MediaE.CurrentState == MediaElementState.Opening) {
                    GenControl.PlaybackStatus = MediaPlaybackStatus.Changing;
                }

                if (MediaE.CurrentState == MediaElementState.Playing) {
                    GenControl.PlaybackStatus = MediaPlaybackStatus.Playing;
                }

                if (MediaE.CurrentState == MediaElementState.Paused) {
                    GenControl.PlaybackStatus = MediaPlaybackStatus.Paused;
                    flag2 = false;
                }

                if (MediaE.CurrentState == MediaElementState.Stopped) {
                    GenControl.PlaybackStatus = MediaPlaybackStatus.Stopped;
                    flag2 = false;
                }

                if (MediaE.CurrentState == MediaElementState.Closed) {
                    GenControl.PlaybackStatus = MediaPlaybackStatus.Closed;
                    flag2 = false;
                }

                // Swaps the icon only when it disagrees with the state: a "play" icon while
                // playing becomes pause, and a "pause" icon while paused, stopped or closed
                // becomes play.
                if ((a.Contains("play") && flag2) || (a.Contains("pause") && !flag2)) {
                    AudioBar.playpause_icon.Source = flag2 ? ImagesCache.Get("Audios/pause") : ImagesCache.Get("Audios/play");
                }

                // Every open AudiosPage refreshes its current-track icon on each state change.
                foreach (AdvancedPage.Description pagesone in StaticObjects.RootFrame.Pages.Where(e => e.Type == typeof(AudiosPage))) {
                    ((AudiosPage)pagesone.Page).CheckCurrentTrackIcon();
                }
            };
            MediaE.MediaEnded += delegate (object o, RoutedEventArgs e) {
                Ended();
            };
            MediaE.AutoPlay = true;
            // The holder image is loaded only after the handlers above are attached, so a state
            // change can arrive before AudioPlayerNuller is set.
            AudioPlayerNuller = RandomAccessStreamReference.CreateFromFile(await StorageFile.GetFileFromApplicationUriAsync(new System.Uri("ms-appx:///Assets/Images/Holders/track100.png")));
            // Draws buffered progress as a fraction of the progress bar width, e.g. ActualWidth
            // 300 and DownloadProgress 0.5 give a width of 150; skipped while the bar is hidden.
            MediaE.DownloadProgressChanged += delegate (object o, RoutedEventArgs e) {
                if (AudioBar.Current.Visibility == Visibility.Visible) {
                    AudioBar.progress.UpdateLayout();
                    AudioBar.progr_bck.Width = AudioBar.progress.ActualWidth * MediaE.DownloadProgress;
                }
            };
            PositionSync();
        }

        /// <summary>
        /// Self-rescheduling poll of about 25 ms that keeps running for the life of the app once
        /// started.
        /// </summary>
        private static async void PositionSync() {
            if (PositionChanged != null && MediaE.Position != pos) {
                PositionChanged.Invoke(null, null);
            }
            pos = MediaE.Position;

            // Records one play stat per track once the position reaches 10 seconds; PlayAudio
            // resets added_to_stats for each new track. The key is "OwnerId_Id", and a null Source
            // is sent as "unknown".
            if (!added_to_stats && pos.TotalSeconds >= 10) {
                added_to_stats = true;
                Stats.audio_play(CurrentTracksList.Current.OwnerId + "_" + CurrentTracksList.Current.Id, CurrentTracksList.Current.Source ?? "unknown");
            }
            await Task.Delay(25);
            PositionSync();
        }

        /// <summary>
        /// Выполняет воспроизведение треков.
        /// </summary>
        /// <param name="list">Инстанция класса, содержащая в себе все трэки.</param>
        /// <param name="container">Контейнер для отображения состояния трека.</param>
        /// <param name="new_list">Обновить список воспроизведения.</param>
        public static async void PlayAudio(AudioTracksList list, StackPanel container = null, bool new_list = true) {
            // A fresh list clears AudioBar's reserve list, while Next and Previous pass false so
            // it is kept.
            if (new_list) {
                AudioBar.reserve_list.Clear();
            }
            // A missing volume setting leaves the current volume unchanged.
            double? n2 = (double?)StaticObjects.AppSet["Parameters_AudioVolume"];
            if (n2 != null) {
                double vol = (double)n2;
                MediaE.Volume = vol;
            }

            // Only turns mute on; a false or missing setting never unmutes here.
            bool? n1 = (bool?)StaticObjects.AppSet["Parameters_AudioMute"];
            if (n1 != null) {
                bool v = (bool)n1;
                if (v == true) {
                    MediaE.IsMuted = true;
                }
            }

            // Resetting the stat flag before anything else lets PositionSync count this track once
            // its position passes 10 seconds.
            added_to_stats = false;
            AudioBar.FirstUsing();
            CurrentTracksList = list;
            post_container = container;

            AudioTrack track = list.Current;
            AudioBar.title.Text = track.Title;
            AudioBar.artist.Text = track.Artist;
            AudioBar.words.SetEnabled(track.LyricsId != null);
            // The add button is shown only for tracks whose owner is not the current user.
            AudioBar.add.Visibility = (track.OwnerId != API.UserId ? Visibility.Visible : Visibility.Collapsed);
            AudioBar.add.SetEnabled(true);
            ((Image)AudioBar.cover.Children[1]).Source = ImagesCache.Empty;

            GenControl.DisplayUpdater.MusicProperties.Title = track.Title;
            GenControl.DisplayUpdater.MusicProperties.Artist = track.Artist;
            // The holder image is shown first; the real cover replaces it later if the downloaded
            // file has an embedded thumbnail.
            GenControl.DisplayUpdater.Thumbnail = AudioPlayerNuller;
            GenControl.DisplayUpdater.Update();

            SetCurrentBroadcast(track);
            foreach (var page in StaticObjects.RootFrame.Pages.Where(e => e.Type == typeof(AudiosPage))) {
                ((AudiosPage)page.Page).CheckCurrentTrack();
            }
            if (TrackChanged != null) {
                TrackChanged.Invoke(null, null);
            }
            // Non-cached tracks start streaming at once from their URI; cached ones get their
            // source further down from a local copy.
            if (!track.IsCached) {
                MediaE.Source = track.File;
            }
            UpdatePostContainer();
            Services.Menu.Audio.UpdateAudio();
            Services.Menu.Audio.UpdateAudio((Full)Full.Top.Content);
            Services.Menu.Audio.UpdateAudio((Full)(object)Full.Left.Child);

            // When the shuffle setting is on, the shuffle tap handler runs on every PlayAudio
            // call, including Next and Previous.
            bool? n3 = (bool?)StaticObjects.AppSet["Parameters_AudioShuffle"];
            if (n3 != null) {
                bool v = (bool)n3;
                if (v == true) {
                    AudioBar.ShuffleOnTapped(null, null);
                }
            }

            try {
                StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("audios", CreationCollisionOption.OpenIfExists);
                IStorageItem audio = await folder.TryGetItemAsync(track.OwnerId + "_" + track.Id);

                // A missing cache setting counts as enabled.
                bool? n4 = (bool?)StaticObjects.AppSet["Settings_AudioCache"];
                StorageFile bufferFile;
                // The permanent local folder is used when the track is marked cached, caching is
                // on or unset, or a file for it already exists there; otherwise the file goes to
                // the temporary folder.
                if (track.IsCached || n4 == null || (bool)n4 == true || audio != null) {
                    bufferFile = await folder.CreateFileAsync(track.OwnerId + "_" + track.Id, CreationCollisionOption.OpenIfExists);
                    if (track.IsCached) {
                        // A cached track plays from a copy named "OwnerId_Id.mp3" in the temporary
                        // folder, replacing any earlier copy.
                        MediaE.Source = new Uri((await bufferFile.CopyAsync(ApplicationData.Current.TemporaryFolder, bufferFile.Name + ".mp3", NameCollisionOption.ReplaceExisting)).Path);
                    }
                }
                else {
                    folder = await ApplicationData.Current.TemporaryFolder.CreateFolderAsync("audios", CreationCollisionOption.OpenIfExists);
                    bufferFile = await folder.CreateFileAsync(track.OwnerId + "_" + track.Id, CreationCollisionOption.OpenIfExists);
                }
                if (bufferFile != null) {
                    var bufferFileProperties = await bufferFile.GetBasicPropertiesAsync();
                    // Downloads when the file is empty or its "_info" file is missing, then writes
                    // the track's Json to that file.
                    if (bufferFileProperties.Size == 0 || await folder.TryGetItemAsync(track.OwnerId + "_" + track.Id + "_info") == null) {
                        Stream outputStream = await bufferFile.OpenStreamForWriteAsync();
                        Stream inputStream = await API.Client.GetStreamAsync(track.File);
                        await inputStream.CopyToAsync(outputStream);
                        outputStream.Dispose();
                        StorageFile info = await folder.CreateFileAsync(track.OwnerId + "_" + track.Id + "_info", CreationCollisionOption.OpenIfExists);
                        await FileIO.WriteTextAsync(info, track.Json);
                    }
                    // The awaits above can span a track change, so the cover is only applied when
                    // this track is still current; otherwise the method returns.
                    if (track.OwnerId == CurrentTracksList.Current.OwnerId && track.Id == CurrentTracksList.Current.Id) {
                        IStorageItem target = await folder.TryGetItemAsync(bufferFile.Name + ".mp3");
                        if (target != null) {
                            await target.DeleteAsync();
                        }
                        // Gives the file a temporary ".mp3" extension, so that "5_10" becomes
                        // "5_10.mp3" and a music thumbnail can be read; any file already using
                        // that name is deleted first.
                        await bufferFile.RenameAsync(bufferFile.Name + ".mp3");
                        // Thumbnail size follows display scale: 72 × 150 / 100 gives 108 pixels.
                        var thumb = await bufferFile.GetThumbnailAsync(ThumbnailMode.MusicView, Convert.ToUInt32(72 * StaticObjects.Window.Scale / 100));
                        if (thumb != null && thumb.Type == ThumbnailType.Image) {
                            var image = new BitmapImage();
                            image.SetSource(thumb);
                            ((Image)AudioBar.cover.Children[1]).Source = image;
                            GenControl.DisplayUpdater.Thumbnail = RandomAccessStreamReference.CreateFromStream(thumb);
                            GenControl.DisplayUpdater.Update();
                        }
                        // Drops the last four characters, so "5_10.mp3" becomes "5_10" again and
                        // later lookups by "OwnerId_Id" still find it.
                        await bufferFile.RenameAsync(bufferFile.Name.Remove(bufferFile.Name.Length - 4));
                    }
                    else {
                        return;
                    }
                }
                bufferFile = null;
                folder = null;
            }
            catch {
            }
        }

        /// <summary>
        /// Finds the first post entry whose Grid Tag matches the current track's owner_id and id,
        /// restyles its title and artist, shows its progress grid and slider, then stops.
        /// </summary>
        private static void UpdatePostContainer() {
            if (post_container == null)
                return;
            foreach (UIElement element in post_container.Children) {
                if (element.GetType() == typeof(Grid)) {
                    Grid audioobj = (Grid)element;
                    // Only Grids with at least three children whose third child is a Slider count
                    // as audio entries.
                    if (audioobj.Children.Count > 2 && audioobj.Children[2].GetType() == typeof(Slider)) {
                        JToken tag = (JToken)(element as Grid).Tag;
                        if ((string)tag["owner_id"] == CurrentTracksList.Current.OwnerId && (string)tag["id"] == CurrentTracksList.Current.Id) {
                            RichTextBlock title = (RichTextBlock)((Grid)audioobj.Children[0]).Children[1];
                            TextBlock artist = (TextBlock)((Grid)audioobj.Children[0]).Children[2];
                            Grid pb = (Grid)audioobj.Children[1];
                            Slider slider = (Slider)audioobj.Children[2];

                            title.FontSize = 14.667;
                            title.CharacterSpacing = 20;
                            title.FontWeight = Windows.UI.Text.FontWeights.SemiLight;
                            title.Margin = new Thickness(41, -1, 0, 0);
                            artist.Margin = new Thickness(8, -1, 0, 0);
                            pb.Visibility = slider.Visibility = Visibility.Visible;

                            // The title's Tag carries the NewsAudio passed to NewsAudio.Init.
                            NewsAudio.Init.Invoke((NewsAudio)title.Tag);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles all events from main buttons.
        /// </summary>
        /// <param name="b">Queried button.</param>
        public static async void ButtonPressed(SystemMediaTransportControlsButton b) {
            // Runs the action on the main view's dispatcher so MediaE is touched on its UI thread;
            // buttons not listed here do nothing.
            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => {
                switch (b) {
                    case SystemMediaTransportControlsButton.Next:
                        Next();
                        break;
                    case SystemMediaTransportControlsButton.Pause:
                        MediaE.Pause();
                        break;
                    case SystemMediaTransportControlsButton.Play:
                        MediaE.Play();
                        break;
                    case SystemMediaTransportControlsButton.Previous:
                        Previous();
                        break;
                    case SystemMediaTransportControlsButton.Stop:
                        MediaE.Stop();
                        break;
                }
            });
        }

        /// <summary>
        /// Wraps backwards: from index 0 it goes to the last track. If Current is not in List,
        /// IndexOf returns -1 and the last track is chosen too.
        /// </summary>
        public static void Previous() {
            int p = CurrentTracksList.List.IndexOf(CurrentTracksList.Current);
            CurrentTracksList.Current = (p > 0 ? CurrentTracksList.List[p - 1] : CurrentTracksList.List[CurrentTracksList.List.Count - 1]);
            PlayAudio(CurrentTracksList, post_container, false);
        }

        /// <summary>
        /// Wraps forwards: from the last index it goes to index 0. If Current is not in List,
        /// IndexOf returns -1 and index 0 is chosen.
        /// </summary>
        public static void Next() {
            int n = CurrentTracksList.List.IndexOf(CurrentTracksList.Current);
            CurrentTracksList.Current = (n < CurrentTracksList.List.Count - 1 ? CurrentTracksList.List[n + 1] : CurrentTracksList.List[0]);
            PlayAudio(CurrentTracksList, post_container, false);
        }

        /// <summary>
        /// With the loop setting on, the same track plays again; otherwise playback stops and moves
        /// to the next track, wrapping at the end.
        /// </summary>
        private static void Ended() {
            bool? n = (bool?)StaticObjects.AppSet["Parameters_AudioLoop"];
            if (n != null && (bool)n == true) {
                MediaE.Play();
            }
            else {
                MediaE.Stop();
                AudioPlayer.Next();
            }
        }

        /// <summary>
        /// Stops playback, clears the static list, container and TrackChanged subscribers, blanks
        /// and disables the system controls, and clears the menus and AudioBar; any exception is
        /// swallowed.
        /// </summary>
        public static void ReInitializeAudioPlayer() {
            try {
                MediaE.Stop();
                MediaE.Tag = MediaE.Source = null;
                TrackChanged = null;
                post_container = null;
                CurrentTracksList = null;
                AudioPlayer.GenControl.DisplayUpdater.ClearAll();
                AudioPlayer.GenControl.DisplayUpdater.Update();
                AudioPlayer.GenControl.IsEnabled = false;
                Services.Menu.Audio.ClearAudio();
                Services.Menu.Audio.ClearAudio((Full)Full.Top.Content);
                Services.Menu.Audio.ClearAudio((Full)(object)Full.Left.Child);
                GALDELIX.Common.Controls.AudioBar.Clear();
            }
            catch {
            }
        }

        /// <summary>
        /// Sends "OwnerId_Id" as the broadcast status unless the setting is explicitly false; a
        /// missing setting counts as on, and failures are ignored.
        /// </summary>
        public static async void SetCurrentBroadcast(AudioTrack track) {
            try {
                bool? n1 = (bool?)StaticObjects.AppSet["Parameters_AudioBroadcast"];
                if (n1 == null || (bool)n1 == true) {
                    await API.audio.setBroadcast(track.OwnerId + "_" + track.Id);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Next and Previous find their position with IndexOf on Current, so Current is expected to
        /// be an item of List.
        /// </summary>
        public sealed class AudioTracksList {
            public AudioTrack Current {
                get; set;
            }
            public List<AudioTrack> List = new List<AudioTrack>();
        }

        /// <summary>
        /// Track data used by PlayAudio: OwnerId and Id form the cache file name and the stat key,
        /// File is both the stream source and the download URL, and Json is written to the "_info"
        /// file.
        /// </summary>
        public sealed class AudioTrack {
            public FrameworkElement Object {
                get; set;
            }
            public bool IsCached {
                get; set;
            }
            public string OwnerId {
                get; set;
            }
            public string Id {
                get; set;
            }
            public string Title {
                get; set;
            }
            public string Artist {
                get; set;
            }
            public string LyricsId {
                get; set;
            }
            public string Json {
                get; set;
            }
            public int Duration {
                get; set;
            }
            public System.Uri File {
                get; set;
            }
            public string Source {
                get; set;
            }
        }

        /// <summary>
        /// Deletes only the permanent local "audios" folder; files in the temporary folder stay,
        /// and the next PlayAudio recreates the folder.
        /// </summary>
        public static async void ClearCache() {
            StorageFolder audios = await ApplicationData.Current.LocalFolder.TryGetItemAsync("audios") as StorageFolder;
            if (audios != null)
                await audios.DeleteAsync();
        }
    }
}
