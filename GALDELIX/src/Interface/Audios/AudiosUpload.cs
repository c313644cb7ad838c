/*
 * Shows a modal popup for picking an .mp3 file and adding it as a new audio at the top of a page's
 * list. UploadAudio builds a dimmed canvas that holds a centered dialog. Choosing a file asks for
 * an upload server, sends the file while a progress bar fills, saves the result, and inserts the
 * returned item into the list. The popup's Tag holds a CancellationTokenSource; tapping outside
 * the dialog, the close image or Escape closes the popup and cancels that source. The static
 * fields keep the latest page and close image so the static resize and key handlers can reach
 * them, which means UploadAudio must run before those handlers fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Windows.Foundation;
using Windows.Networking.BackgroundTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static GALDELIX.Common.Core.ImagesCache;
using static GALDELIX.Common.Core.Localizations;
using static GALDELIX.Common.Core.Brushes;
using static GALDELIX.Common.Core.Functions;
using static GALDELIX.Common.Core.StaticObjects;
using static GALDELIX.Common.Core.API.audio;
using static GALDELIX.Common.Core.Uploader;
using static GALDELIX.Common.Helpers.Animations;
using static GALDELIX.Common.Helpers.CursorEffect;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Videos;

namespace GALDELIX.Interface.Audios
{
    public static class AudiosUpload
    {
        /// <summary>
        /// Page from the latest UploadAudio call; the resize and Escape handlers reach the popup
        /// through its upload_popup.
        /// </summary>
        private static AudiosPage pg;
        /// <summary>
        /// Close image of the latest popup, moved by the resize handler.
        /// </summary>
        private static Image exist;

        public static void UploadAudio(AudiosPage page)
        {
            // Stays false until a file is chosen; the backdrop tap handler uses it to decide
            // whether closing needs confirmation.
            page.upload_inited = false;
            var cts = new CancellationTokenSource();
            // Storing the token source in Tag lets the Escape handler get it back from the popup
            // alone.
            var popup = new AdvancedPopup { Tag = cts };
            // Tag = true marks the backdrop, because the tap handler treats any tapped element
            // whose Tag is a bool as an outside tap.
            var back = new Canvas { Height = StaticObjects.Window.Height, Width = StaticObjects.Window.Width, Background = VK_6_10_15.GetOpacity(102), Tag = true };
            page.upload_popup = back;
            var brd = new Border
            { Width = 490, BorderBrush = VK_Black.GetOpacity(26), BorderThickness = new Thickness(2), Background = VK_White, Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - 624) / 2), 0, 0) };
            var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            panel.Children.Add(new TextBlock { Text = NewAudio, FontSize = 26.667, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight, Foreground = VK_71_116_168, Margin = new Thickness(28, 28, 0, 0) });
            panel.Children.Add(new TextBlock { Text = ChooseAudioFileFromYourComputer, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = VK_71_116_168, LineHeight = 25, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(28, 12, 28, 0) });
            panel.Children.Add(new TextBlock { Text = Long_AudioRules, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = VK_Black, LineHeight = 20, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(28, 8, 28, 0) });
            var btm = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, Background = VK_240_242_245, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 23, 0, 0) };
            panel.Children.Add(btm);
            var btn2 = new Button
            {
                Style = (Style)Windows.UI.Xaml.Application.Current.Resources["QButtonStyle"],
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 16, 25, 16),
                Height = 38,
                Content = ChooseFile
            };
            btm.Children.Add(btn2);
            brd.Child = panel;
            btn2.Click += async (o, e) =>
            {
                var file_pick = new FileOpenPicker { CommitButtonText = Localizations.Select, SuggestedStartLocation = PickerLocationId.MusicLibrary, ViewMode = PickerViewMode.List };
                file_pick.FileTypeFilter.Add(".mp3");
                var file = await file_pick.PickSingleFileAsync();
                // The picker returns null when the user cancels, and then nothing changes.
                if (file != null)
                {
                    page.upload_inited = true;
                    var has_error = false;
                    bool blacklisted = false;
                    btn2.Visibility = Visibility.Collapsed;
                    var brdr = new Border() { Height = 32, Width = 299, BorderThickness = new Thickness(2), BorderBrush = VK_196_200_204, Margin = new Thickness(0, 15, 0, 0), VerticalAlignment = VerticalAlignment.Top };
                    btm.Children.Add(brdr);
                    // The inner grid is the progress fill; it starts with no width and its -2
                    // margin lets it cover the border's own thickness.
                    brdr.Child = new Grid { Background = VK_88_133_184, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(-2) };
                    btm.Children.Add(new TextBlock { Text = UploadingMayTakeSeveralMinutes, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Margin = new Thickness(0, 59, 0, 0), Foreground = VK_139_143_148, TextAlignment = TextAlignment.Center });
                    btm.Children.Add(new TextBlock { Text = Long_DoNotCloseThisWindow, FontSize = 14.667, CharacterSpacing = 20, Margin = new Thickness(28,79,28,18), FontWeight = FontWeights.SemiLight, Foreground=VK_139_143_148, TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap, LineHeight = 20 });
                    try
                    {
                        string audio_response = await getUploadServer();
                        // The "response" object supplies the upload_url used below.
                        JToken upload_token = JToken.Parse(audio_response)["response"];
                        string upload_response = await Run(file, (args) =>
                        {
                            // Fraction of bytes sent; for example 5 MB of 20 MB gives 0.25, so the
                            // fill becomes round(299 * 0.25) = 75 wide.
                            double percentSent = Convert.ToDouble(args.BytesSent) / Convert.ToDouble(args.TotalBytesToSend);
                            (brdr.Child as Grid).Width = Math.Round(brdr.Width * percentSent);
                        }, SizeLimits.gb2, upload_token["upload_url"].ToString(), "file", cts, true);
                        // The upload reply's server, audio and hash fields are passed unchanged to
                        // save.
                        JToken file_token = JToken.Parse(upload_response);
                        string response = await save(file_token["server"].ToString(), file_token["audio"].ToString(), file_token["hash"].ToString());
                        JToken token = JToken.Parse(response);
                        // A reply with "response" is a success; otherwise the error object decides
                        // which failure message appears.
                        if (token["response"] != null)
                        {
                            // Count is taken before inserting, so ItemsViewAdding gets -1, -1 when
                            // the list was empty and 0, 1 otherwise.
                            var isEmpty = page.list.ItemsCollection.Count;
                            page.list.InsertItems(0, new List<ItemsViewItem> { AudiosAudio.GetAudio((token["response"] as JToken), false, page.hoverPressed, page) });
                            // One item was added at the front, so the paging offset moves by one.
                            page.proload.Offset++;
                            page.CheckNuller();
                            VideosCompress.CheckHeights(page.list, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + 82, false, 73, 75);
                            ItemsViewAdding(page.list, isEmpty == 0 ? -1 : 0, isEmpty == 0 ? -1 : 1);
                            page.Header_OnTapped(null, null);
                        }
                        else
                        {
                            // Error code 270 switches the failure message to the
                            // removed-by-request text.
                            if (token["error"]["error_code"].ToString() == "270")
                                blacklisted = true;
                            has_error = true;
                        }
                    }
                    catch { has_error = true; }
                    // The popup closes on both success and failure.
                    CloseUpload(popup, back, brd);
                    // No message appears when the user cancelled the upload by closing the popup.
                    if (has_error && !cts.IsCancellationRequested)
                        await GetSimpleMessage(!blacklisted ? AddingOfThisAudioFailed : Long_AudioWasRemovedByRequest).ShowAsync();
                }
            };
            popup.Child = back;
            back.Children.Add(brd);
            // Placed 60 pixels from the backdrop's right edge.
            exist = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/closeOverlay", false), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(back.Width - 60, 40, 0, 0), Opacity = 0.4 };
            page.hoverPressed.Set(exist, (e) => { exist.Opacity = 0.6; }, (e) => { exist.Opacity = 0.4; }, (e) => { exist.Opacity = 0.8; });
            exist.Set();
            back.Children.Add(exist);
            popup.IsOpen = true;
            brd.UpdateLayout();
            // After UpdateLayout, ActualHeight is known, so the dialog is centered vertically
            // using its real height.
            brd.Margin = new Thickness(brd.Margin.Left, Math.Round((StaticObjects.Window.Height - brd.ActualHeight) / 2), 0, 0);
            back.Tapped += async (a, e) =>
            {
                var originalSource = e.OriginalSource as FrameworkElement;
                // Only taps on the close image or the bool-tagged backdrop count; taps inside the
                // dialog hit elements without such a Tag and are ignored.
                if (originalSource == exist || originalSource.Tag != null && originalSource.Tag.GetType() == typeof(bool))
                {
                    var point = e.GetPosition(StaticObjects.RootFrame);
                    // Confirmation is asked only when an upload has started and the tap was on the
                    // backdrop; a null result means the menu was dismissed, and the popup stays
                    // open.
                    if (!(originalSource == exist || !page.upload_inited))
                    {
                        string[] res = await SelectionMenu.ShowAsync(null, new Dictionary<string, string> { { Close, null } }, new Rect(point.X, point.Y, 0, 0), true);
                        if (res == null)
                            return;
                    }
                    CloseUpload(popup, back, brd);
                    // The check keeps an already cancelled source from being cancelled again.
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                        cts.Dispose();
                    }
                }
            };
            btn2.Set();
            FadeIn(back);
            PopupInAnimation(brd);
            pg = page;
            // Both handlers find this popup through pg, set just above.
            StaticObjects.Window.Changed += UploadSizeChanged;
            Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
            popup.Closed += (o, e) => { if (popup != null) popup.IsOpen = false; };
        }

        /// <summary>
        /// On Escape, closes the upload popup only when it is the topmost popup. It gets the token
        /// source from the popup's Tag and the dialog from the backdrop's first child. Any
        /// exception is swallowed, so Escape does nothing when the popup can't be reached.
        /// </summary>
        static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup(pg.upload_popup.Parent as AdvancedPopup))
                {
                    e.Handled = true;
                    var _cts = (pg.upload_popup.Parent as AdvancedPopup).Tag as CancellationTokenSource;
                    CloseUpload((pg.upload_popup.Parent as AdvancedPopup), pg.upload_popup, pg.upload_popup.Children[0] as Border);
                    if (!_cts.IsCancellationRequested)
                    {
                        _cts.Cancel();
                        _cts.Dispose();
                    }
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Resizes the backdrop to the window, moves the close image to the new right edge and
        /// centers the dialog again.
        /// </summary>
        static void UploadSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            pg.upload_popup.Width = StaticObjects.Window.Width;
            pg.upload_popup.Height = StaticObjects.Window.Height;
            exist.Margin = new Thickness(pg.upload_popup.Width - 60, 40, 0, 0);
            Border brd2 = pg.upload_popup.Children[0] as Border;
            brd2.UpdateLayout();
            // For a 1280 by 800 window and a dialog 600 high, the margin becomes left round(790 /
            // 2) = 395 and top round(200 / 2) = 100.
            brd2.Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - brd2.ActualHeight) / 2), 0, 0);
        }

        /// <summary>
        /// Plays the dialog's out animation and fades the backdrop. IsOpen is set to false only
        /// after the fade completes, so the animation stays visible.
        /// </summary>
        static void CloseUpload(AdvancedPopup popup, Canvas back, Border brd)
        {
            PopupOutAnimation(brd);
            FadeOut(back).Completed += (o, e) => { if (popup != null) popup.IsOpen = false; };
        }
    }
}
