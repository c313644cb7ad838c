/*
 * Builds a video card for the media viewer: a header with the title and menu button, a player
 * area, an optional description, and a footer with the owner name, date and view count. The
 * "files" entries decide what the player area holds. YouTube links get an embedded WebView, and
 * other external or flv sources get a preview with an open-in-browser button. Everything else is
 * marked for MediaElement playback, and taps are handed to PlayerOnTapped. Two self-rescheduling
 * async loops run only while the viewer page is actual: PositionSync mirrors the media position
 * into the progress slider every 25 ms, and RunHidingCheck hides the control panel and cursor
 * after 4 seconds without input. Flag pairs coordinate the handlers: can_pos and can_change_pos
 * keep programmatic slider writes from acting as seeks, and the static DisplayRequest with
 * req_actived is requested and released in step with playback and released again in
 * RunDestruction.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.ApplicationModel;
using Windows.Devices.Input;
using Windows.Foundation;
using Windows.Globalization;
using Windows.Security.Authentication.OnlineId;
using Windows.Storage;
using Windows.System;
using Windows.Storage.Streams;
using Windows.System.Display;
using Windows.UI.Core;
using Windows.UI.Input;
using GALDELIX.Interface.Profile;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using HttpMethod = Windows.Web.Http.HttpMethod;
using HttpRequestMessage = Windows.Web.Http.HttpRequestMessage;
using Windows.UI.Xaml.Shapes;

namespace GALDELIX.Interface.MediaView
{
    /// <summary>
    /// Страница встроенного видеоплеера
    /// </summary>
    public sealed partial class MediaViewPlayer : Grid
    {
        /// <summary>
        /// Static, so every player instance shares one display request; req_actived, also static,
        /// records whether it is currently requested, so RequestActive and RequestRelease stay
        /// paired across instances.
        /// </summary>
        private static readonly DisplayRequest req = new DisplayRequest();
        /// <summary>
        /// Quality label passed with the "middle" statistics event in PositionSync.
        /// </summary>
        private string quality = "unknown";
        /// <summary>
        /// Set once the "start" play event is sent, so the YouTube autoplay path and the browser
        /// button report it at most once per player.
        /// </summary>
        private bool stats_sended;
        /// <summary>
        /// Set once the "middle" event is sent, the first time playback passes half of the
        /// duration.
        /// </summary>
        private bool medium_sended;
        /// <summary>
        /// Public switch read before restoring the arrow cursor; the cursor is also restored
        /// whenever it is currently hidden (null), whatever this flag says.
        /// </summary>
        public bool CanChangeCursor = true;
        /// <summary>
        /// When non-null, this popup instead of the viewer's popupp must be topmost for
        /// auto-hiding, and it is the one the Escape handler checks.
        /// </summary>
        private AdvancedPopup popup;
        private readonly HoverPressed hoverPressed = new HoverPressed();
        /// <summary>
        /// Non-null while the fullscreen container exists; it is resized to the window in
        /// ParentOnNeedSizeChanged and required by the Escape handler.
        /// </summary>
        private Grid full_cont;
        private Grid panel;
        private Grid volume;
        private Grid playpause;
        private readonly Grid player;
        private readonly Grid full;
        public MediaElement media;
        /// <summary>
        /// Created only for YouTube external links and null otherwise, hence the null-conditional
        /// call in RunDestruction.
        /// </summary>
        private readonly WebView view;
        private Image volume_img;
        private TextBlock volume_tx;
        /// <summary>
        /// Cleared by PositionSync while it writes the slider, so ProgressOnValueChanged ignores
        /// those programmatic changes instead of seeking.
        /// </summary>
        private bool can_pos = true;
        /// <summary>
        /// Cleared while the user drags the progress slider; this suspends PositionSync updates and
        /// direct seeking until the manipulation completes.
        /// </summary>
        private bool can_change_pos = true;
        /// <summary>
        /// Cleared while the pointer is over or pressing the control panel, so RunHidingCheck keeps
        /// the panel visible.
        /// </summary>
        private bool can_hide_panel = true;
        private bool inited;
        /// <summary>
        /// Set when this player paused the app's audio player, so RunDestruction resumes it.
        /// </summary>
        private bool need_audio;
        /// <summary>
        /// True while the pointer is inside the cursor area; RunHidingCheck hides the cursor only
        /// then.
        /// </summary>
        private bool can_hide_cursor = true;
        /// <summary>
        /// True when the video plays in a MediaElement rather than in a WebView or the browser.
        /// </summary>
        private readonly bool mediae;
        private Slider progr;
        private TextBlock progr1;
        private TextBlock progr2;
        private Image full_btn;
        private TimeSpan pos;
        private readonly MediaViewPage parent;
        /// <summary>
        /// Starting at 1970 makes the idle time huge from the first check, so RunHidingCheck treats
        /// the controls as idle until input is recorded.
        /// </summary>
        private DateTime last_input = new DateTime(1970, 1, 1);
        /// <summary>
        /// Rotation in degrees, always 0, 90, 180 or 270: Rotate cycles through these, and
        /// ParentOnNeedSizeChanged steps back 90 only before calling Rotate again.
        /// </summary>
        private int current_rotation;
        private static bool req_actived;
        /// <summary>
        /// Play state that SavePosition restores after its delay: true resumes, false pauses.
        /// </summary>
        private bool pos_play = true;
        /// <summary>
        /// Central play/pause overlay for touch input; its images follow the media state in
        /// MediaOnCurrentStateChanged.
        /// </summary>
        private ImageButton touch_play;

        /// <summary>
        /// Builds every row at once from the video JSON, reading files, title, player for external
        /// sources, photo_640 or photo_320, description, owner_id, date and views. autoplay starts
        /// the YouTube WebView or the MediaElement path immediately, and source is passed through
        /// to the statistics calls.
        /// </summary>
        public MediaViewPlayer(MediaViewPage pr, JToken data, string owner_name, bool autoplay, string source)
        {
            parent = pr;
            Width = 756;
            var files = data["files"];
            // Three auto-height rows. Row 0 holds both the header and the player, whose 76 px top
            // margin places it under the 80 px header. Row 1 holds the optional description, and
            // row 2 the owner, date and views line.
            RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
            RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
            RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
            var desc_cont = new Grid
            {
                Height = 80,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Background = Brushes.VK_31_31_31,
                Margin = new Thickness(0, 0, 0, -4)
            };
            desc_cont.Children.Add(new TextBlock
            {
                Margin = new Thickness(30, 29, 113, 0),
                IsColorFontEnabled = false,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                TextTrimming = TextTrimming.CharacterEllipsis,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Text = Functions.ToViewText((string) data["title"], TextWrapping.NoWrap),
                Foreground = Brushes.VK_195_195_195
            });
            Grid button_cont = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent,
                Margin = new Thickness(0, 0, 0, -5)
            };
            var ic_right_button = new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/points"),
                Margin = new Thickness(20, 32, 34, 32)
            };
            CursorEffect.Set(button_cont);
            button_cont.Children.Add(ic_right_button);
            // Hover dims the button to 0.8, leaving restores 1, and pressing dims the whole
            // container to 0.4.
            hoverPressed.Set(button_cont, e => e.Opacity = 0.8, e => e.Opacity = 1, e => button_cont.Opacity = 0.4);
            button_cont.Tapped += ButtonContOnTapped;
            // The viewer's menu is anchored to the page's button, which for a video is this one.
            parent.button = ic_right_button;
            desc_cont.Children.Add(button_cont);
            Grid.SetRow(desc_cont, 0);
            Children.Add(desc_cont);
            // 752 x 424 is the base size; ParentOnNeedSizeChanged keeps this ratio when the width
            // changes.
            player = new Grid
            {
                Width = 752,
                Height = 424,
                Margin = new Thickness(0, 76, 0, 0),
                Background = Brushes.VK_31_31_31,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                IsTapEnabled = true
            };
            var player_bck = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Background = Brushes.VK_Black,
                IsTapEnabled = true
            };
            player.Children.Add(player_bck);
            //плеер
            if (((JObject) files).Properties().Any(f => f.Name.ToLower().Contains("flv")) || files["external"] != null)
            {
                var uri = (string) data["player"];
                if (files["external"] != null && ((string) files["external"]).Contains("youtube.com"))
                {
                    view = new WebView {DefaultBackgroundColor = Brushes.VK_Black.Color, Language = ApplicationLanguages.PrimaryLanguageOverride};
                    player.Children.Add(view);
                    // With autoplay, autoplay=1 is appended with & when the player URI already has
                    // a query and with ? otherwise: a URI ending in ?id=5 gets &autoplay=1, and
                    // one without ? gets ?autoplay=1.
                    HttpRequestMessage msg = new HttpRequestMessage(HttpMethod.Get, new Uri(uri + (autoplay ? (uri.Contains("?") ? "&" : "?") + "autoplay=1" : "")));
                    // A user agent of a single space is skipped rather than sent as a header.
                    if (API.UserAgent != " ")
                        msg.Headers.Add("user-agent", API.UserAgent);
                    view.NavigateWithHttpRequestMessage(msg);
                    if (autoplay && !stats_sended)
                    {
                        stats_sended = true;
                        Stats.video_play(pr.owner_id + "_" + pr.id, "unknown", "start", source);
                    }
                    // When the viewer popup closes, the same request object is pointed at the
                    // plain player URI without autoplay and navigated again, replacing the loaded
                    // page.
                    parent.popupp.IsOpenChanged += (o, e) =>
                    {
                        if (!e)
                        {
                            msg.RequestUri = new Uri(uri);
                            view.NavigateWithHttpRequestMessage(msg);
                        }
                    };
                    // Fullscreen hotspot in the bottom-right corner; its 0.01 opacity keeps it
                    // nearly invisible until FullOnHover raises it to 1.
                    full = new Grid
                    {
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Height = 28, Width = 30,
                        IsTapEnabled = true,
                        Background = Brushes.VK_Transparent,
                        Margin = new Thickness(0, 0, 0, 4),
                        Opacity = 0.01
                    };
                    full.Children.Add(full_btn = new Image {Stretch = Stretch.None, Source = ImagesCache.Get("Video/full")});
                    player.Children.Add(full);
                    full.Tapped += FullButtonOnTapped;
                    hoverPressed.Set(full, FullOnHover, FullOnLeave, null);
                    CursorEffect.Set(full, this);
                    // Pauses the app's audio player while the embedded video is shown and records
                    // it in need_audio, so RunDestruction can resume it.
                    if (AudioPlayer.MediaE.CurrentState == MediaElementState.Playing)
                    {
                        need_audio = true;
                        AudioPlayer.MediaE.Pause();
                    }
                    // Keeps the display on while the embedded page is shown; the static flag
                    // avoids a second RequestActive when another player already holds the request.
                    if (!req_actived)
                    {
                        req.RequestActive();
                        req_actived = true;
                    }
                }
                else
                {
                    // Not playable in the app: the preview photo (640 if present, else 320), a
                    // dark overlay, an error icon, a message and a button that opens the link in
                    // the browser.
                    player_bck.Children.Add(new Image
                    {
                        Stretch = Stretch.Uniform,
                        Source = ImagesCache.Get((string) data["photo_" + (data["photo_640"] != null ? "640" : "320")]),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        UseLayoutRounding = false
                    });
                    player_bck.Children.Add(new Grid
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Background = Brushes.GetOpacity(Brushes.VK_Black, 102)
                    });
                    player_bck.Children.Add(new Image
                    {
                        Stretch = Stretch.None,
                        Source = ImagesCache.Get("Video/error"),
                        Margin = new Thickness(0, 0, 0, 100)
                    });
                    player_bck.Children.Add(new TextBlock
                    {
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_White,
                        TextAlignment = TextAlignment.Left,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Text = Localizations.Long_BrowserVideo,
                        Margin = new Thickness(0, 36, 0, 0)
                    });
                    var button = new Button
                                 {
                                     VerticalAlignment = VerticalAlignment.Center,
                                     HorizontalAlignment = HorizontalAlignment.Center,
                                     Content = Localizations.OpenInBrowser,
                                     Style = (Style) Application.Current.Resources["ButtonWhiteStyle"],
                                     Margin = new Thickness(0, 124, 0, 0)
                                 };
                    player_bck.Children.Add(button);
                    CursorEffect.Set(button, this);
                    button.Click += (o, e) =>
                        {
                            // Opens the same autoplay-adjusted URI externally, pauses in-app audio
                            // without recording need_audio, and reports "start" once.
                            Links.OpenLink(new Uri(uri + (autoplay ? (uri.Contains("?") ? "&" : "?") + "autoplay=1" : "")), true, false);
                            if (AudioPlayer.MediaE.CurrentState == MediaElementState.Playing)
                            {
                                AudioPlayer.MediaE.Pause();
                            }
                            if (stats_sended) return;
                            stats_sended = true;
                            Stats.video_play(pr.owner_id + "_" + pr.id, "unknown", "start", source);
                        };
                }
            }
            else
            {
                // MediaElement path: only the preview, overlay and a play button are built now,
                // and a tap anywhere on the player calls PlayerOnTapped with the files, data, page
                // and source.
                mediae = true;
                player.Children.Add(new Image
                {
                    Stretch = Stretch.Uniform,
                    Source = ImagesCache.Get((string) data["photo_" + (data["photo_640"] != null ? "640" : "320")]),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    UseLayoutRounding = false
                });
                player.Children.Add(new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Background = Brushes.GetOpacity(Brushes.VK_Black, 102)
                });
                player.Children.Add(new ImageButton {HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center});
                ((ImageButton) player.Children[player.Children.Count - 1]).Update(ImagesCache.Get("Buttons/VideoPlay/base"), ImagesCache.Get("Buttons/VideoPlay/hover"), ImagesCache.Get("Buttons/VideoPlay/pressed"), true);
                CursorEffect.Set(player, this);
                player.Tapped += (o, e) => PlayerOnTapped(files, data, pr, source);
            }
            Grid.SetRow(player, 0);
            Children.Add(player);
            // The description row is added unless the value is exactly the empty string.
            if ((string) data["description"] != "")
            {
                var desc = new Grid
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Background = Brushes.VK_31_31_31,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(0, -4, 0, 0)
                    };
                var va = new RichTextBlock
                {
                    IsColorFontEnabled = false,
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_195_195_195,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(30, 21, 30, 20)
                };
                desc.Children.Add(va);
                RichTextParser.SetText(va, Functions.ToViewText((string) data["description"], TextWrapping.NoWrap), 3);
                Grid.SetRow(desc, 1);
                Children.Add(desc);
            }
            // Footer row: the owner name and date size to their content, and the views text takes
            // the remaining star column, aligned right.
            Grid last_line = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(30, 21, 30, 0)
            };
            last_line.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            last_line.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            last_line.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            TextBlock nickname = new TextBlock
            {
                FontSize = 21.333,
                IsColorFontEnabled = false,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_73_120_173,
                Text = owner_name,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            Grid.SetColumn(nickname, 0);
            CursorEffect.Set(nickname);
            hoverPressed.Set(nickname, e => e.Opacity = 0.8, e => e.Opacity = 1, e=> e.Opacity = 0.4);
            // Tapping the owner name navigates the viewer to the profile page with the video's
            // owner_id.
            nickname.Tapped += (o, e) => parent.GoToPage(typeof (ProfilePage), (string) data["owner_id"]);
            last_line.Children.Add(nickname);
            TextBlock date = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                Text = Functions.CalcDateWas((string) data["date"], false, true),
                Margin = new Thickness(10, 6, 10, 0)
            };
            Grid.SetColumn(date, 1);
            last_line.Children.Add(date);
            TextBlock views = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                Margin = new Thickness(0, 6, 3, 0),
                Text = Functions.GetPadegedPhrase((int) data["views"], Localizations.view1, Localizations.view2, Localizations.view3),
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn(views, 2);
            last_line.Children.Add(views);
            Grid.SetRow(last_line, 2);
            Children.Add(last_line);
            // The handler rescales the player whenever the viewer signals a size change.
            parent.NeedSizeChanged += ParentOnNeedSizeChanged;
            // Autoplay in the MediaElement path behaves as if the player had been tapped.
            if (autoplay && mediae)
                PlayerOnTapped(files, data, pr, source);
        }

        /// <summary>
        /// Plays from Paused, Stopped or Closed; any other state, such as Opening, Buffering or
        /// Playing, is paused.
        /// </summary>
        private void MediaOnTapped(object sender, TappedRoutedEventArgs e)
        {
            if (media.CurrentState == MediaElementState.Paused ||
                media.CurrentState == MediaElementState.Stopped || media.CurrentState == MediaElementState.Closed)
                media.Play();
            else
                media.Pause();
        }

        /// <summary>
        /// Only mouse movement counts as input here. It resets the idle timer, shows the panel and
        /// restores the arrow cursor if allowed or currently hidden.
        /// </summary>
        private void PlayerOnPointerMoved(object sender, PointerRoutedEventArgs e)
        {
            if (e.Pointer.PointerDeviceType != PointerDeviceType.Mouse) return;
            last_input = DateTime.Now;
            panel.Visibility = Visibility.Visible;
            if (CanChangeCursor || Window.Current.CoreWindow.PointerCursor == null)
                Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
        }

        /// <summary>
        /// Advances the rotation 90 degrees through the cycle 0, 90, 180, 270, 0. The size limits
        /// are reset to infinity first. For quarter turns, the player's height and width become the
        /// media's max width and height so the turned frame fits: in a 752 x 424 player the media
        /// is bounded to 424 wide and 752 high. Layout is forced so ActualWidth and ActualHeight
        /// are current for the rotation centre.
        /// </summary>
        private void Rotate()
        {
            media.MaxHeight = media.MaxWidth = double.PositiveInfinity;
            switch (current_rotation)
            {
                case 0:
                    current_rotation = 90;
                    player.UpdateLayout();
                    media.MaxWidth = player.ActualHeight;
                    media.MaxHeight = player.ActualWidth;
                    media.UpdateLayout();
                    media.RenderTransform = new RotateTransform {Angle = 90, CenterX = media.ActualWidth / 2, CenterY = media.ActualHeight / 2};
                    break;
                case 90:
                    current_rotation = 180;
                    media.UpdateLayout();
                    media.RenderTransform = new RotateTransform {Angle = 180, CenterX = media.ActualWidth / 2, CenterY = media.ActualHeight / 2};
                    break;
                case 180:
                    current_rotation = 270;
                    player.UpdateLayout();
                    media.MaxWidth = player.ActualHeight;
                    media.MaxHeight = player.ActualWidth;
                    media.UpdateLayout();
                    media.RenderTransform = new RotateTransform {Angle = 270, CenterX = media.ActualWidth / 2, CenterY = media.ActualHeight / 2};
                    break;
                case 270:
                    current_rotation = 0;
                    // Back to 0: an identity transform removes the rotation, and the size limits
                    // stay at infinity from the reset above.
                    media.RenderTransform = new MatrixTransform();
                    break;
            }
        }

        /// <summary>
        /// Polls every 100 ms by awaiting and calling itself. After more than 4000 ms without
        /// input, with the panel visible and not hovered, it hides the panel and touch overlay. It
        /// does so only when the relevant popup is topmost and the media is not paused; otherwise
        /// it restarts the idle timer, so hiding waits another 4 seconds.
        /// </summary>
        private async void RunHidingCheck()
        {
            TimeSpan sp = DateTime.Now - last_input;
            if (sp.TotalMilliseconds > 4000 && panel.Visibility == Visibility.Visible && can_hide_panel)
            {
                // The fullscreen popup must be topmost when it exists; otherwise the viewer's
                // popupp must be.
                if ((popup == null && Functions.IsTopPopup(parent.popupp) || popup != null && Functions.IsTopPopup(popup)) && media.CurrentState != MediaElementState.Paused)
                {
                    AntiPane.Run();
                    panel.Visibility = Visibility.Collapsed;
                    touch_play.Visibility = Visibility.Collapsed;
                    // The cursor is hidden only in non-touch input mode and while the pointer is
                    // inside the cursor area.
                    if (StaticObjects.InputMode != "touch" && can_hide_cursor)
                        Window.Current.CoreWindow.PointerCursor = null;
                }
                else
                    last_input = DateTime.Now;
            }
            // Ending here once the page is no longer actual stops the polling loop.
            if (!parent.is_actual_page) return;
            await Task.Delay(100);
            RunHidingCheck();
        }

        /// <summary>
        /// Mirrors playback into the progress slider and time labels every 25 ms while the page is
        /// actual, skipping updates during a drag. can_pos is cleared around the writes so the
        /// resulting ValueChanged is not taken as a seek. Example: at 30 s of a 120 s video, the
        /// slider is set to 25 and the right label to "-" followed by the formatted 90 s.
        /// </summary>
        private async void PositionSync(MediaViewPage page, string source)
        {
            if (can_change_pos)
            {
                double duration = media.NaturalDuration.TimeSpan.TotalMilliseconds;
                can_pos = false;
                // A zero duration skips the division and shows 0:00 on both labels.
                if (duration != 0)
                {
                    progr.Value = media.Position.TotalMilliseconds/duration*100;
                    progr1.Text = Functions.Duration(media.Position.TotalSeconds.ToString(), true);
                    progr2.Text = "-" + Functions.Duration((duration/1000 - media.Position.TotalSeconds).ToString(), true);
                    // Sends the "middle" event once, the first time the position passes half the
                    // duration.
                    if (!medium_sended && media.Position.TotalMilliseconds > duration/2)
                    {
                        medium_sended = true;
                        Stats.video_play(page.owner_id + "_" + page.id, quality, "middle", source);
                    }
                }
                else
                {
                    progr.Value = 0;
                    progr1.Text = "0:00";
                    progr2.Text = "-0:00";
                }
                can_pos = true;
            }
            await Task.Delay(25);
            if (page.is_actual_page)
                PositionSync(page, source);
        }

        /// <summary>
        /// Pauses playback on any window visibility change.
        /// </summary>
        private void VisibilityChanged(object sender, WindowSizeChangedEventArgs e)
        {
            media.Pause();
        }

        /// <summary>
        /// After a 100 ms delay, resumes or pauses according to pos_play, restoring the earlier
        /// play state.
        /// </summary>
        private async void SavePosition(object sender, RoutedEventArgs e)
        {
            await Task.Delay(100);
            if (pos_play) media.Play();
            else media.Pause();
        }

        /// <summary>
        /// Escape on key down leaves fullscreen, but only while the viewer popup is open, the
        /// fullscreen popup is topmost and full_cont exists. The key is marked handled first, so
        /// handlers that check Handled skip it.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            if (args.EventType != CoreAcceleratorKeyEventType.KeyDown || args.VirtualKey != VirtualKey.Escape || !parent.popupp.IsOpen || !Functions.IsTopPopup(popup) || full_cont == null) return;
            args.Handled = true;
            FullOnTapped(null, null);
        }

        /// <summary>
        /// Builds a 30 x 30 round control: an ellipse with a translucent black fill first, then the
        /// icon image on top as the second child. Hover raises the fill from 26 to 38, pressing
        /// raises it to 51, and leaving restores 26.
        /// </summary>
        private Grid GetButton(string icon)
        {
            var grid = new Grid {Height = 30, Width = 30, IsTapEnabled = true, Background = Brushes.VK_Transparent};
            var el = new Ellipse {Height = 30, Width = 30, Fill = Brushes.GetOpacity(Brushes.VK_Black, 26)};
            grid.Children.Add(el);
            grid.Children.Add(new Image {Stretch = Stretch.None, Source = ImagesCache.Get(icon)});
            CursorEffect.Set(grid, this);
            hoverPressed.Set(grid, e => el.Fill = Brushes.GetOpacity(Brushes.VK_Black, 38), e=> el.Fill = Brushes.GetOpacity(Brushes.VK_Black, 26), e => el.Fill = Brushes.GetOpacity(Brushes.VK_Black, 51));
            return grid;
        }

        /// <summary>
        /// Tears the player down: stops the media, detaches the key and visibility handlers,
        /// resumes the audio player if this player paused it, blanks the WebView and releases the
        /// shared display request. It then drops backgrounds and resources and, after 100 ms,
        /// forces a full garbage collection. Any exception is swallowed, so the steps after a
        /// failure are skipped.
        /// </summary>
        public async void RunDestruction()
        {
            try
            {
                media?.Stop();
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= OnAcceleratorKeyActivated;
                StaticObjects.Window.VisibilityChanged -= VisibilityChanged;
                if (need_audio)
                    AudioPlayer.MediaE.Play();
                // Navigating to about:blank unloads the embedded page.
                view?.NavigateWithHttpRequestMessage(new HttpRequestMessage(HttpMethod.Get, new Uri("about:blank")));
                if (req_actived)
                {
                    req.RequestRelease();
                    req_actived = false;
                }
                if(player != null)
                    player.Background = null;
                if(full != null)
                    full.Background = null;
                Resources.Clear();
                DataContext = null;
                await Task.Delay(100);
                // Collects, waits for finalizers, then collects again, so objects released by
                // finalizers are reclaimed in the second pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch { }
        }

        /// <summary>
        /// Space toggles playback while the viewer popup is open and topmost. The key is left alone
        /// when focus is in an EmojiTextBox or RichEditBox or when another handler already handled
        /// it, so typing a space still works.
        /// </summary>
        private void OnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            if (!parent.popupp.IsOpen) return;
            if (args.EventType != CoreAcceleratorKeyEventType.KeyDown || args.VirtualKey != VirtualKey.Space || !Functions.IsTopPopup(parent.popupp)) return;
            var o = FocusManager.GetFocusedElement();
            if (o != null)
            {
                if (o.GetType() == typeof (EmojiTextBox) || o.GetType() == typeof(RichEditBox) || args.Handled)
                    return;
            }
            args.Handled = true;
            // The play/pause icon decides: its source URI contains "pause" while the media plays
            // (as set in MediaOnCurrentStateChanged), so the media pauses; otherwise it plays. The
            // icon must be the second child of playpause.
            if (((BitmapImage) ((Image) playpause.Children[1]).Source).UriSource.OriginalString.Contains("pause"))
                media.Pause();
            else
                media.Play();
        }

        /// <summary>
        /// Opens a light-dismiss popup above the volume button with a mute toggle and a vertical
        /// slider on a percent scale. Changes go to the media and are stored in AppSet under
        /// Parameters_VideoVolume and Parameters_VideoMute.
        /// </summary>
        private void VolumeOnTapped(object sender, TappedRoutedEventArgs y)
        {
            AdvancedPopup pp = new AdvancedPopup {IsLightDismissEnabled = true,ChildTransitions = new TransitionCollection {new PopupThemeTransition {FromVerticalOffset = 5}}};
            Border brd = new Border
            {
                BorderBrush = Brushes.VK_58_72_89,
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White,
                Height = 250,
                Width = 74
            };
            Grid grd = new Grid();
            Image img = new Image
            {
                Stretch = Stretch.None,
                Source = StaticObjects.AppSet.ContainsKey("Parameters_VideoMute") && (bool)StaticObjects.AppSet["Parameters_VideoMute"] ? ImagesCache.Get("Audios/volumeOff") : ImagesCache.Get("Audios/volumeOn"),
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 21, 0, 0)
            };
            grd.Children.Add(img);
            Slider reg = new Slider {Orientation = Orientation.Vertical, Style = (Style)Application.Current.Resources["SliderStyleLight"], HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 62, 0, 20) };
            // Wheel up adds 10 and wheel down subtracts 10; the slider's own range clamps the
            // result.
            reg.PointerWheelChanged += (o, e) =>
            {
                if (e.GetCurrentPoint(null).Properties.MouseWheelDelta > 0)
                    reg.Value += 10;
                else
                    reg.Value -= 10;
            };
            CursorEffect.Set(reg);
            grd.Children.Add(reg);
            // Set before ValueChanged is attached, so opening the popup neither writes the setting
            // back nor unmutes. A null stored volume gives 0.5, shown as 50.
            reg.Value = ((double?)StaticObjects.AppSet["Parameters_VideoVolume"] ?? 0.5) * 100;
            reg.ValueChanged += (a, b) =>
            {
                // A slider value of 37.6 sets Volume to 0.376, shows "38" and stores 0.376; moving
                // the slider while muted also unmutes.
                media.Volume = reg.Value / 100;
                volume_tx.Text = Math.Round(reg.Value).ToString();
                StaticObjects.AppSet["Parameters_VideoVolume"] = reg.Value / 100;
                if ((bool?) StaticObjects.AppSet["Parameters_VideoMute"] == true)
                {
                    StaticObjects.AppSet["Parameters_VideoMute"] = media.IsMuted = false;
                    img.Source = ImagesCache.Get("Audios/volumeOn");
                    volume_img.Source = ImagesCache.Get("Audios/sound");
                }
            };
            brd.Child = grd;
            pp.Child = brd;
            Point pos = Functions.GetRealPosition(volume);
            // Places the popup 2 px left of the button and 255 px above it, which is the 250 px
            // border height plus 5 px.
            pp.Margin = new Thickness(pos.X - 2, pos.Y - 255, 0, 0);
            hoverPressed.Set(img, e => img.Opacity = 0.8, e => img.Opacity = 1, e => img.Opacity = 0.4);
            // Toggles mute, keeping the stored flag, media.IsMuted and both icons (popup and
            // panel) in step.
            img.Tapped += (o, e) =>
            {
                if ((bool?) StaticObjects.AppSet["Parameters_VideoMute"] == true)
                {
                    StaticObjects.AppSet["Parameters_VideoMute"] = media.IsMuted = false;
                    img.Source = ImagesCache.Get("Audios/volumeOn");
                    volume_img.Source = ImagesCache.Get("Audios/sound");
                    return;
                }
                StaticObjects.AppSet["Parameters_VideoMute"] = media.IsMuted = true;
                img.Source = ImagesCache.Get("Audios/volumeOff");
                volume_img.Source = ImagesCache.Get("Audios/mute");
            };
            pp.IsOpen = true;
        }

        /// <summary>
        /// Menu actions for the parent page are handled by MediaViewManage.
        /// </summary>
        private void ButtonContOnTapped(object o, TappedRoutedEventArgs e)
        {
            MediaViewManage.ButtonCont(parent);
        }

        private void FullButtonOnTapped(object sender, TappedRoutedEventArgs e)
        {
            // Hovering left the hotspot fully opaque, so it is dimmed back to 0.01 before
            // switching to fullscreen.
            full.Opacity = 0.01;
            FullOnTapped(null, null);
        }

        private void FullOnHover(FrameworkElement element)
        {
            full.Opacity = 1;
        }

        private void FullOnLeave(FrameworkElement element)
        {
            full.Opacity = 0.01;
        }

        /// <summary>
        /// After a 1 ms delay, matches the viewer border's width and keeps the player 4 px narrower
        /// at the 752:424 ratio. It also stretches any fullscreen container to the window. Example:
        /// a border width of 1004 gives a 1000 px player that is 564 px high (424 x 1000 / 752 =
        /// 563.8, rounded).
        /// </summary>
        private async void ParentOnNeedSizeChanged(object o, EventArgs e)
        {
            await Task.Delay(1);
            Width = parent.brd.Width;
            player.Width = Width - 4;
            player.Height = Math.Round(424*player.Width/752);
            if (full_cont != null)
            {
                full_cont.Width = StaticObjects.Window.Width;
                full_cont.Height = StaticObjects.Window.Height;
            }
            // A rotated video is stepped back 90 degrees so Rotate reapplies the same angle with
            // bounds from the new size: 180 becomes 90, and Rotate returns it to 180.
            if (current_rotation <= 0) return;
            current_rotation -= 90;
            Rotate();
        }

        /// <summary>
        /// A mouse tap toggles playback by the icon, then shows the controls. Any other pointer
        /// hides the panel if it was visible and stops there. If the panel was hidden, it is shown
        /// along with the central play overlay in touch input mode.
        /// </summary>
        private void MediaPlayerOnTapped(object sender, TappedRoutedEventArgs e)
        {
            bool is_touch = true;
            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (((BitmapImage) ((Image) playpause.Children[1]).Source).UriSource.OriginalString.Contains("pause"))
                    media.Pause();
                else
                    media.Play();
            }
            else
            {
                if (panel.Visibility == Visibility.Visible)
                {
                    AntiPane.Run();
                    panel.Visibility = Visibility.Collapsed;
                    touch_play.Visibility = Visibility.Collapsed;
                    is_touch = false;
                }
            }
            if (!is_touch) return;
            last_input = DateTime.Now;
            panel.Visibility = Visibility.Visible;
            if (StaticObjects.InputMode != "touch")
            {
                if (CanChangeCursor || Window.Current.CoreWindow.PointerCursor == null)
                    Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
            }
            else touch_play.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// When the popup closes, playback pauses and the arrow cursor is restored if allowed or
        /// currently hidden.
        /// </summary>
        private void PopupOnIsOpenChanged(object sender, bool is_open)
        {
            if (is_open) return;
            media.Pause();
            if (CanChangeCursor || Window.Current.CoreWindow.PointerCursor == null)
                Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
        }

        /// <summary>
        /// Volume button shades: translucent black 38 on hover, transparent on leave and 51 on
        /// press, matching GetButton.
        /// </summary>
        private void VolumeOnHover(FrameworkElement element)
        {
            volume.Background = Brushes.GetOpacity(Brushes.VK_Black, 38);
        }

        private void VolumeOnLeave(FrameworkElement element)
        {
            volume.Background = Brushes.VK_Transparent;
        }

        private void VolumeOnPressed(FrameworkElement element)
        {
            volume.Background = Brushes.GetOpacity(Brushes.VK_Black, 51);
        }

        /// <summary>
        /// Same icon-based toggle as the Space key handler.
        /// </summary>
        private void PlayPauseOnTapped(object sender, TappedRoutedEventArgs e)
        {
            if (((BitmapImage) ((Image) playpause.Children[1]).Source).UriSource.OriginalString.Contains("pause"))
                media.Pause();
            else
                media.Play();
        }

        /// <summary>
        /// Keeps the panel icon, the touch overlay and the display request in step with playback.
        /// Paused, Stopped and Closed show play images and release the request. Every other state
        /// shows pause images and requests the display stay on, with req_actived preventing
        /// duplicate calls.
        /// </summary>
        private void MediaOnCurrentStateChanged(object sender, RoutedEventArgs e)
        {
            var img = (Image) playpause.Children[1];
            string state;
            if (media.CurrentState == MediaElementState.Paused ||
                media.CurrentState == MediaElementState.Stopped || media.CurrentState == MediaElementState.Closed)
            {
                state = "play";
                if (req_actived)
                {
                    req.RequestRelease();
                    req_actived = false;
                }
                touch_play.Update(ImagesCache.Get("Buttons/VideoPlay/base"), ImagesCache.Get("Buttons/VideoPlay/hover"), ImagesCache.Get("Buttons/VideoPlay/pressed"), false);
            }
            else
            {
                state = "pause";
                if (!req_actived)
                {
                    req.RequestActive();
                    req_actived = true;
                }
                touch_play.Update(ImagesCache.Get("Buttons/VideoPause/base"), ImagesCache.Get("Buttons/VideoPause/hover"), ImagesCache.Get("Buttons/VideoPause/pressed"), false);
            }
            img.Source = ImagesCache.Get("Video/" + state);
        }

        private void RotateOnTapped(object sender, TappedRoutedEventArgs e)
        {
            Rotate();
        }

        /// <summary>
        /// A negative wheel delta moves the progress forward 10 points and a positive one moves it
        /// back, the reverse of the volume slider; the change then seeks through
        /// ProgressOnValueChanged.
        /// </summary>
        private void ProgressOnPointerWheelChanged(object sender, PointerRoutedEventArgs e)
        {
            if (e.GetCurrentPoint(null).Properties.MouseWheelDelta < 0)
                progr.Value += 10;
            else
                progr.Value -= 10;
        }

        /// <summary>
        /// Seeks to the slider's percentage of the duration and plays, but only for user changes
        /// outside a drag. Example: 40 on a 200000 ms video seeks to 80000 ms. Changes in states
        /// other than Playing, Paused or Stopped are ignored.
        /// </summary>
        private void ProgressOnValueChanged(object sender, RangeBaseValueChangedEventArgs e)
        {
            if (!can_pos || !can_change_pos) return;
            if (media.CurrentState == MediaElementState.Playing
                || media.CurrentState == MediaElementState.Paused
                || media.CurrentState == MediaElementState.Stopped)
            {
                media.Position = new TimeSpan(0, 0, 0, 0,
                    Convert.ToInt32(media.NaturalDuration.TimeSpan.TotalMilliseconds*e.NewValue/100));
                media.Play();
                last_input = DateTime.Now;
            }
        }

        /// <summary>
        /// A drag suspends both position mirroring and per-change seeking, so only the final value
        /// seeks.
        /// </summary>
        private void ProgressOnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            can_change_pos = false;
        }

        /// <summary>
        /// Ends a drag with a single seek to the slider's final value, unless PositionSync is
        /// mid-update, and then re-enables syncing.
        /// </summary>
        private void ProgressOnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            if (can_pos)
            {
                if (media.CurrentState == MediaElementState.Playing
                    || media.CurrentState == MediaElementState.Paused
                    || media.CurrentState == MediaElementState.Stopped)
                {
                    media.Position = new TimeSpan(0, 0, 0, 0,
                        Convert.ToInt32(media.NaturalDuration.TimeSpan.TotalMilliseconds*progr.Value/100));
                    media.Play();
                    last_input = DateTime.Now;
                }
            }
            can_change_pos = true;
        }

        /// <summary>
        /// Hovering or pressing the panel blocks auto-hide; leaving allows it again.
        /// </summary>
        private void PanelOnHover(FrameworkElement element)
        {
            can_hide_panel = false;
        }

        private void PanelOnLeave(FrameworkElement element)
        {
            can_hide_panel = true;
        }

        private void PanelOnPressed(FrameworkElement element)
        {
            can_hide_panel = false;
        }

        /// <summary>
        /// Being inside the cursor area lets RunHidingCheck hide the cursor; leaving it keeps the
        /// cursor visible.
        /// </summary>
        private void CursorAreaOnHover(FrameworkElement element)
        {
            can_hide_cursor = true;
        }

        private void CursorAreaOnLeave(FrameworkElement element)
        {
            can_hide_cursor = false;
        }

        private void CursorAreaOnPressed(FrameworkElement element)
        {
            can_hide_cursor = true;
        }
    }
}
