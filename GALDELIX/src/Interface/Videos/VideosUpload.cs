/*
 * Lets the user add videos to a VideosPage in three ways: by link, by uploading a picked file, or
 * by uploading a camera capture. A header menu in plus_tapped opens either the link popup
 * (AddByLink) or a full-window upload overlay (UploadVideo). In the overlay, BtnOnClick swaps the
 * settings form for a file-choosing step, then saves the video, sends the file with a progress bar
 * and inserts a new item at the top of the list. The static page and exist fields and
 * page.upload_popup tie the overlay to the Escape and window-resize handlers, and the overlay
 * popup's Tag carries the CancellationTokenSource that every close path cancels. Camera captures
 * wait in captured and shall_upload until CameraUploadLoad finds the signed-in user's own videos
 * page shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Threading;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.Media.Capture;
using Windows.Networking.BackgroundTransfer;
using Windows.Storage;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace GALDELIX.Interface.Videos
{
    public static class VideosUpload
    {
	    /// <summary>
	    /// Set by every UploadVideo call; the Escape and resize handlers reach the overlay only
	    /// through this field, so they act on the form opened most recently.
	    /// </summary>
	    private static VideosPage page;
	    /// <summary>
	    /// Close image of the latest overlay: back.Tapped compares the tapped element with it, and
	    /// UploadSizeChanged keeps it 60 px from the right edge.
	    /// </summary>
	    private static Image exist;
		/// <summary>
		/// Dispatches by comparing the first element of the menu result with the localized labels;
		/// a null result does nothing. The catch only sees exceptions raised before the called
		/// async void methods first await.
		/// </summary>
		public static async void plus_tapped(VideosPage p)
		{
			try
			{
				// Only the keys matter here; each value is a single space.
				var res = await SelectionMenu.ShowAsync(p.header_dop, new Dictionary<string, string>() {{Localizations.UploadVideo, " "}, { Localizations.AddViaLink, " " }, { Localizations.CreateAlbum, " " }});
				if (res != null)
				{
					if (res[0] == Localizations.UploadVideo)
						UploadVideo(p);
					if (res[0] == Localizations.AddViaLink)
						AddByLink(null, null, p);
					if (res[0] == Localizations.CreateAlbum)
						VideosOperations.NewAlbum(p);
				}
			}
			catch
			{
			}
        }
        /// <summary>
        /// Two modes chosen by p. With null, it builds and opens the link popup. That popup's
        /// button and Enter key call it again with the popup and the typed link, which does the
        /// actual adding.
        /// </summary>
        private static async void AddByLink(AdvancedPopup p, string link, VideosPage pg)
        {
	        if (p != null)
	        {
		        // Closing first makes later Enter presses do nothing, because the KeyDown handler
		        // requires popup.IsOpen.
		        p.IsOpen = false;
		        bool failed = false;
		        try
		        {
			        // Saving with the link returns upload_url; a GET of that address completes the
			        // adding, and its reply must contain "response" or the attempt counts as
			        // failed.
			        string save = await API.video.save(link: link);
			        JToken rsp = JToken.Parse(save)["response"];
			        string upload = await API.Client.GetStringAsync(new Uri((string)rsp["upload_url"]));
			        if (upload.Contains("response"))
			        {
				        // Counted before insertion: an empty list makes ItemsViewAdding get -1/-1,
				        // otherwise 0/1.
				        int was_count = pg.items.ItemsCollection.Count;
				        List<ItemsViewItem> item = new List<ItemsViewItem>();
				        // Fetches the new video by an owner_video id, e.g. owner_id 123 and
				        // video_id 456 give "123_456".
				        string video = await API.video.get(videos: $"{rsp["owner_id"]}_{rsp["video_id"]}", count: "1");
				        // Owner flag is true when the page's uid is the signed-in user; a uid
				        // starting with '-' selects "videos_group", any other "videos_user".
				        ItemsViewItem created = VideosVideo.Create(JToken.Parse(video)["response"]["items"][0], pg, pg.uid == API.UserId, pg.hoverPressed, pg.uid[0] != '-' ? "videos_user" : "videos_group", false);
				        item.Add(created);
				        pg.items.InsertItems(0, item);
				        // The inserted item shifts the list by one, so proload's Offset grows by
				        // one too.
				        pg.proload.Offset++;
				        VideosCompress.CheckHeights(pg.items, "items", pg.viewer.Margin.Top, pg.viewer_content.Margin.Bottom, false, 206, 208);
				        VideosPage.CheckNuller(pg);
				        Animations.ItemsViewAdding(pg.items, was_count == 0 ? -1 : 0, was_count == 0 ? -1 : 1);
				        pg.Header_OnTapped(null, null);
			        }
			        else
				        failed = true;
		        }
		        catch
		        {
			        failed = true;
		        }
		        // Set when the reply lacks "response" or any step throws; the message appears
		        // after the popup has already closed.
		        if (failed)
			        await Functions.GetSimpleMessage(Localizations.AddingOfThisVideoFailed).ShowAsync();
	        }
	        else
	        {
		        AdvancedPopup popup = new AdvancedPopup {IsLightDismissEnabled = true};
		        Border brd = new Border
		        {
			        Width = 422,
			        Height = 166,
			        BorderThickness = new Thickness(2),
			        BorderBrush = Brushes.VK_58_72_89,
			        Background = Brushes.VK_White
		        };
		        Grid g = new Grid {Children = {new TextBlock{FontSize = 21.333,  CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_58_72_89, Text = Localizations.PasteVideoLink, Margin = new Thickness(20, 21, 0, 0)}}};
				TextBox tbx = new TextBox { VerticalAlignment = VerticalAlignment.Top, IsColorFontEnabled = false, IsSpellCheckEnabled = false, IsTextPredictionEnabled = false, HorizontalAlignment = HorizontalAlignment.Stretch, Height = 32, Margin = new Thickness(20, 60, 20, 0), Style = (Style)Application.Current.Resources["TextBoxStyle"]};
			    Button btn = new Button { VerticalAlignment = VerticalAlignment.Bottom, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 0, 17, 17), Content = Localizations.AddVideo, Style = (Style) Application.Current.Resources["QButtonStyleDis"], IsEnabled = false};
			    g.Children.Add(tbx);
			    g.Children.Add(btn);
			    CursorEffect.Set(btn);
			    // Horizontal position comes from GetPopupMargin relative to header_dop's screen
			    // rect; the top is fixed at 87.
			    popup.Margin = new Thickness(Functions.GetPopupMargin(422, 166, Functions.GetRealRect(pg.header_dop), ref popup).Left, 87, 0, 0);
			    popup.Child = brd;
			    brd.Child = g;
			    popup.ChildTransitions = new TransitionCollection {new PopupThemeTransition {FromVerticalOffset = -5}};
			    popup.IsOpen = true;
		        // The button is enabled only while the box has text; Enter also needs text and an
		        // open popup.
		        tbx.TextChanged += (o, y) => { btn.IsEnabled = tbx.Text != "";  };
				btn.Click += (o, y) => { AddByLink(popup, tbx.Text, pg); };
				tbx.KeyDown += (o, y) => { if (y.Key == VirtualKey.Enter && tbx.Text != "" && popup.IsOpen)  AddByLink(popup, tbx.Text, pg);};
				// Focus is requested after a short await, so it runs after the popup has opened
				// and this call has yielded.
				await Task.Delay(1);
				tbx.Focus(FocusState.Programmatic);
			}
		}
		/// <summary>
		/// Builds the dimmed full-window overlay with the settings form centred in a 490×624
		/// border. upload_inited stays false until a file is picked, which lets a backdrop tap
		/// close at once.
		/// </summary>
		public static void UploadVideo(VideosPage p)
		{
			page = p;
			page.upload_inited = false;
			CancellationTokenSource cts = new CancellationTokenSource();
			// The Tag lets the Escape handler recover this source from the popup alone.
			AdvancedPopup popup = new AdvancedPopup { Tag = cts };
			// Tag = true marks the backdrop: the Tapped handler treats any tapped element whose
			// Tag is a bool as the background.
			Canvas back = new Canvas { Height = StaticObjects.Window.Height, Width = StaticObjects.Window.Width, Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102), Tag = true};
			page.upload_popup = back;
			// Centring example: a 1280×800 window gives left round(790/2)=395 and top
			// round(176/2)=88.
			Border brd = new Border { Width = 490, BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26), BorderThickness = new Thickness(2), Background = Brushes.VK_White, Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - 624) / 2), 0, 0) };
			Grid grd1 = new Grid
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				Height = 624,
				Children =
				{
					new TextBlock {Text = Localizations.NewVideo, FontSize = 26.667, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.VK_71_116_168, Margin = new Thickness(28, 27, 0, 0)},
					new TextBlock {Text = Localizations.Settings, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.VK_71_116_168, Margin = new Thickness(28, 271, 0, 0)},
					new TextBlock {Text = Localizations.Title, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.VK_139_143_148, Margin = new Thickness(28, 78, 0, 0)},
					new TextBlock {Text = Localizations.Description, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.VK_139_143_148, Margin = new Thickness(28, 159, 0, 0)},
					new Grid {Height = 70, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, Background = Brushes.VK_240_242_245}
				}
			};
			TextBox title = new TextBox { Style = (Style)Application.Current.Resources["TextBoxStyle"], Height = 32, IsColorFontEnabled = false, IsSpellCheckEnabled = true, IsTextPredictionEnabled = true, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(28, 100, 28, 0)};
			TextBox desc = new TextBox { Style = (Style)Application.Current.Resources["TextBoxStyle"], Height = 52, IsColorFontEnabled = false, IsSpellCheckEnabled = true, IsTextPredictionEnabled = true, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(28, 181, 28, 0)};

			ComboBox privacy_view = new ComboBox { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(28, 315, 28, 0), Header = Localizations.WhoCanViewThisVideo_, Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]};
			ComboBox privacy_comment = new ComboBox { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(28, 396, 28, 0), Header = Localizations.WhoCanCommentOnThisVideo_, Style = (Style)Application.Current.Resources["ComboBoxStyleLight"] };

			CheckBox cycle = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(23, 472, 0, 0), Content = Localizations.Loop };
			CheckBox wall_post = new CheckBox { Style = (Style)Application.Current.Resources["CheckBoxStyle"], VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(23, 509, 0, 0), Content = Localizations.PostOnMyPage };
			Button btn2 = new Button { Style = (Style)Application.Current.Resources["QButtonStyle"], HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 0, 25, 16), Height = 38, Content = Localizations.UploadVideo};

			grd1.Children.Add(title);
			grd1.Children.Add(desc);
			grd1.Children.Add(privacy_view);
			grd1.Children.Add(privacy_comment);
			grd1.Children.Add(cycle);
			grd1.Children.Add(wall_post);
			grd1.Children.Add(btn2);

			// Both lists share one order, so SelectedIndex 0–3 maps to that order; for example,
			// FriendsOnly is sent as "1".
			Functions.SetupComboBox(privacy_view, new []{Localizations.AllUsers, Localizations.FriendsOnly, Localizations.FriendsAndTheirFriends, Localizations.OnlyMe});
			Functions.SetupComboBox(privacy_comment, new[] { Localizations.AllUsers, Localizations.FriendsOnly, Localizations.FriendsAndTheirFriends, Localizations.OnlyMe });

			CursorEffect.Set(cycle);
			CursorEffect.Set(wall_post);
			CursorEffect.Set(privacy_view);
			CursorEffect.Set(privacy_comment);
			// Every item is cast to ComboBoxItem, so SetupComboBox must fill the boxes with
			// ComboBoxItem instances.
			foreach (var x in privacy_comment.Items)
				CursorEffect.Set((ComboBoxItem)x);
			foreach (var x in privacy_view.Items)
				CursorEffect.Set((ComboBoxItem)x);
			brd.Child = grd1;

			popup.Child = back;
			back.Children.Add(brd);

			exist = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/closeOverlay", false), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(back.Width - 60, 40, 0, 0), Opacity = 0.4 };
			p.hoverPressed.Set(exist, e => exist.Opacity = 0.6, e => exist.Opacity = 0.4, e => exist.Opacity = 0.8);
			CursorEffect.Set(exist);
			back.Children.Add(exist);

			back.Tapped += async (o, e) =>
			{
				// Taps inside the form hit elements without a bool Tag and are ignored here.
				FrameworkElement ovr = (FrameworkElement) e.OriginalSource;
				if (ovr == exist || (ovr.Tag != null && ovr.Tag.GetType() == typeof(bool)))
				{
					Windows.Foundation.Point pos = e.GetPosition(StaticObjects.RootFrame);
					// Closes without asking when the close image is tapped or no upload has
					// started. Otherwise a one-entry menu at the tap point asks first, and any
					// non-null choice closes.
					bool close = ovr == exist || !page.upload_inited;
					if (!close)
					{
						var res = await SelectionMenu.ShowAsync(null, new Dictionary<string, string>() { { Localizations.Close, null } }, new Windows.Foundation.Rect(pos.X, pos.Y, 0, 0), true);
						close = res != null;
					}
					if (close)
					{
						CloseUpload(popup, back, brd);
						// The check keeps a second close path from cancelling and disposing the
						// same source again. Cancelling stops the Uploader.Run that received this
						// source.
						if (!cts.IsCancellationRequested)
						{
							cts.Cancel();
							cts.Dispose();
						}
					}
				}
			};
			popup.IsOpen = true;
			CursorEffect.Set(btn2);
			Animations.FadeIn(back);
			Animations.PopupInAnimation(brd);
			// The button, Enter in the title, and Ctrl+Enter in the description all lead to the
			// same second step.
			btn2.Click += (a, b) =>
			{
				BtnOnClick(brd, title, desc, wall_post, cycle, popup, back, cts, privacy_view, privacy_comment);
			};
			title.KeyDown += (o, y) =>
			{
				if (y.Key == VirtualKey.Enter && popup.IsOpen)
					BtnOnClick(brd, title, desc, wall_post, cycle, popup, back, cts, privacy_view, privacy_comment);
			};
			desc.KeyDown += async (o, y) =>
			{
				if (y.Key == VirtualKey.Enter && popup.IsOpen)
				{
					if (StaticObjects.ctrl_pressed)
						BtnOnClick(brd, title, desc, wall_post, cycle, popup, back, cts, privacy_view, privacy_comment);
					else
					{
						// Briefly enabling AcceptsReturn lets this Enter insert a line break;
						// switching it off afterwards keeps plain Enter from being taken as text
						// later.
						desc.AcceptsReturn = true;
						await Task.Delay(1);
						desc.AcceptsReturn = false;
					}
				}
			};
			// Both handlers work through the static page field, not through locals of this call.
			StaticObjects.Window.Changed += UploadSizeChanged;
			var coreDispatcher = Window.Current.CoreWindow.Dispatcher;
			coreDispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
			popup.Closed += (o, e) =>
			{
				if (popup != null)
					popup.IsOpen = false;
			};
		}
	    /// <summary>
	    /// Runs for every accelerator key but acts only on Escape key-down while the overlay's
	    /// popup is topmost. It finds the popup as upload_popup's parent and the source in that
	    /// popup's Tag. Any exception is ignored, including the one from a null page before any
	    /// form has opened.
	    /// </summary>
	    private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
	    {
		    try
		    {
			    if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup((AdvancedPopup)page.upload_popup.Parent))
			    {
				    e.Handled = true;
					CancellationTokenSource cts = (CancellationTokenSource) ((AdvancedPopup) page.upload_popup.Parent).Tag;
					CloseUpload((AdvancedPopup)page.upload_popup.Parent, page.upload_popup, (Border)((Canvas)page.upload_popup).Children[0]);
					if (!cts.IsCancellationRequested)
					{
						cts.Cancel();
						cts.Dispose();
					}
				}
		    }
		    catch
		    {
			}
	    }
	    /// <summary>
	    /// Replaces the form with the file-choosing step. The form controls passed in stay alive
	    /// and are read only after a file is picked, so their values are taken at that moment.
	    /// </summary>
	    private static void BtnOnClick(Border brd, TextBox title, TextBox desc, CheckBox wall_post, CheckBox cycle, AdvancedPopup popup, Canvas back, CancellationTokenSource cts, ComboBox privacy_view, ComboBox privacy_comment)
        {
            Grid btm;
            StackPanel grd1 = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Children =
            {
                new TextBlock {Text = Localizations.NewVideo, FontSize = 26.667, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_71_116_168, Margin = new Thickness(28, 28, 0, 0)},
                new TextBlock {Text = Localizations.ChooseVideoFileFromYourComputer, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light,
                    Foreground = Brushes.VK_71_116_168, LineHeight = 25, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(28, 12, 28, 0)},
                new TextBlock {Text = Localizations.Long_VideoRules, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_Black, LineHeight = 20, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(28, 8, 28, 0)},
                (btm = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, Background = Brushes.VK_240_242_245, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0,23,0,0)})
            } };
            Button btn2 = new Button { Style = (Style)Application.Current.Resources["QButtonStyle"], HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0,16,25,16), Height = 38, Content = Localizations.ChooseFile};
            btm.Children.Add(btn2);
            brd.Child = grd1;
            // UpdateLayout makes ActualHeight reflect the new, shorter content before re-centring
            // vertically; the left margin is kept. Example: window height 800 and content height
            // 400 give a top of 200.
            brd.UpdateLayout();
            brd.Margin = new Thickness(brd.Margin.Left, Math.Round((StaticObjects.Window.Height - brd.ActualHeight) / 2), 0, 0);
            btn2.Click += async (a, b) =>
            {
                // Returns null when the picker is cancelled; then nothing changes and the button
                // stays.
                var file = await new Windows.Storage.Pickers.FileOpenPicker
                {
                    CommitButtonText = Localizations.Select,
                    SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.VideosLibrary,
                    ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail,
                    FileTypeFilter = { ".avi", ".mp4", ".3gp", ".mpeg", ".mov", ".mp3", ".flv", ".wmv" }
                }.PickSingleFileAsync();
                if (file != null)
                {
                    //Работа с интерфейсом
                    page.upload_inited = true;
                    btn2.Visibility = Visibility.Collapsed;
                    Border lineBrd = new Border {Height = 32, Width = 299, BorderThickness = new Thickness(2), BorderBrush = Brushes.VK_196_200_204, Margin = new Thickness(0, 15, 0, 0), VerticalAlignment = VerticalAlignment.Top};
                    btm.Children.Add(lineBrd);
                    // The inner grid is the progress fill, whose width the upload callback sets;
                    // the -2 margin lets it cover the border.
                    lineBrd.Child = new Grid { Background = Brushes.VK_88_133_184, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(-2) };
                    btm.Children.Add(new TextBlock { Text = Localizations.UploadingMayTakeSeveralMinutes, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Margin = new Thickness(0, 59, 0, 0), Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Center});
                    btm.Children.Add(new TextBlock { Text = Localizations.Long_DoNotCloseThisWindow, FontSize = 14.667, CharacterSpacing = 20, Margin = new Thickness(28, 79, 28, 18), FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap, LineHeight = 20 });
                    bool failed = false;
                    try
                    {
                        // Empty title or description is sent as null, checkboxes as "1"/"0", and
                        // privacy as the selected index in text form.
                        string save = await API.video.save(title.Text == "" ? null : title.Text, desc.Text == "" ? null : desc.Text, wall_post.IsChecked == true ? "1" : "0", cycle.IsChecked == true ? "1" : "0", null, privacy_view.SelectedIndex.ToString(), privacy_comment.SelectedIndex.ToString());
                        JToken rsp = JToken.Parse(save)["response"];
                        // Progress example: 5 MB of 20 MB sent gives
                        // round(299×0.25)=round(74.75)=75 px. The overlay's source lets a close
                        // cancel the transfer.
                        string file_info = await Uploader.Run(file, r => ((Grid)lineBrd.Child).Width = Math.Round(299 * (Convert.ToDouble(r.BytesSent) / Convert.ToDouble(r.TotalBytesToSend))), Uploader.SizeLimits.gb2, (string)rsp["upload_url"], "video_file", cts, true);
                        // Success means the returned JSON reports a size above zero. The list item
                        // is then built locally from the save reply, with zero views and duration
                        // "0", because the video is not fetched again.
                        if ((int)JToken.Parse(file_info)["size"] > 0)
                        {
                            int was_count = page.items.ItemsCollection.Count;
                            page.items.InsertItems(0, new List<ItemsViewItem> { VideosVideo.Create(new JObject { { "owner_id", (string)rsp["owner_id"] }, { "id", (string)rsp["video_id"] }, { "title", (string)rsp["title"] }, { "views", 0 }, { "duration", "0" } }, page, page.uid == API.UserId, page.hoverPressed, page.uid[0] != '-' ? "videos_user" : "videos_group", false) });
                            page.proload.Offset++;
                            VideosCompress.CheckHeights(page.items, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom, false, 206, 208);
                            VideosPage.CheckNuller(page);
                            Animations.ItemsViewAdding(page.items, was_count == 0 ? -1 : 0, was_count == 0 ? -1 : 1);
                            page.Header_OnTapped(null, null);
                        }
                    }
                    catch
                    {
                        failed = true;
                    }
                    // The overlay closes whether the upload succeeded or failed. The error message
                    // is skipped when the user cancelled, so a cancelled transfer that throws
                    // stays silent.
                    CloseUpload(popup, back, brd);
                    if (failed && !cts.IsCancellationRequested)
                        await Functions.GetSimpleMessage(Localizations.AddingOfThisVideoFailed).ShowAsync();
                }
            };
            CursorEffect.Set(btn2);
            Animations.PopupInAnimation(brd);
        }
        /// <summary>
        /// The popup closes only when the fade-out storyboard completes, so the overlay stays
        /// visible while it fades.
        /// </summary>
        private static void CloseUpload(AdvancedPopup popup, Canvas back, Border brd)
        {
            Animations.PopupOutAnimation(brd);
            Storyboard sb_close = Animations.FadeOut(back);
            sb_close.Completed += (o, e) => { if (popup != null) popup.IsOpen = false; };
        }
        /// <summary>
        /// A capture waiting to be uploaded to the signed-in user's videos: the
        /// CameraCaptureUIMode number it was taken in (2 for a video); 0 when none waits.
        /// </summary>
        public static int shall_upload;
        /// <summary>
        /// Capture from CameraUpload, held until CameraUploadLoad takes it.
        /// </summary>
        private static StorageFile captured;

        /// <summary>
        /// Opens the upload form on the videos page shown now; its second step picks the file.
        /// </summary>
        public static void FileUpload()
        {
            // The cast throws when the current page is not a VideosPage.
            UploadVideo((VideosPage)StaticObjects.RootFrame.CurrentPage.Page);
        }

        /// <summary>
        /// Records with the camera in the CameraCaptureUIMode that mode numbers ("2": a video) for
        /// the signed-in user's videos. The capture waits in shall_upload and goes up at once when
        /// the user's videos page is still the one shown, else on that page's next visit.
        /// </summary>
        public static async void CameraUpload(string mode)
        {
            // The mode string must parse as an integer. A cancelled capture returns null and
            // leaves any capture still waiting untouched.
            var file = await new CameraCaptureUI().CaptureFileAsync((CameraCaptureUIMode)int.Parse(mode));
            if (file == null) return;
            captured = file;
            shall_upload = int.Parse(mode);
            CameraUploadLoad(mode);
        }

        /// <summary>
        /// Uploads the waiting capture when it was taken in this mode and the signed-in user's
        /// videos page is shown, without the form: ShowProToast tells of it while it runs, and the
        /// video then opens the list of ShowProToast.itemsPage.
        /// </summary>
        public static async void CameraUploadLoad(string mode)
        {
            var shown = StaticObjects.RootFrame.HasCurrentPage ? StaticObjects.RootFrame.CurrentPage.Page as VideosPage : null;
            if (captured == null || shall_upload != int.Parse(mode) || shown == null || shown.uid != API.UserId) return;
            // Both fields are cleared before the await, so a repeated call cannot upload the same
            // capture twice.
            var file = captured;
            captured = null;
            shall_upload = 0;
            // Response is cast with as, so a result that is not a JObject yields null and nothing
            // is inserted.
            var video = (await ShowProToast.Show(UploadFile(file))).Response as JObject;
            var pg = ShowProToast.itemsPage;
            // ShowProToast.itemsPage is read after the upload and must still be the signed-in
            // user's page.
            if (video == null || pg == null || pg.uid != API.UserId) return;
            int was_count = pg.items.ItemsCollection.Count;
            pg.items.InsertItems(0, new List<ItemsViewItem> { VideosVideo.Create(video, pg, true, pg.hoverPressed, "videos_user", false) });
            pg.proload.Offset++;
            VideosCompress.CheckHeights(pg.items, "items", pg.viewer.Margin.Top, pg.viewer_content.Margin.Bottom, false, 206, 208);
            VideosPage.CheckNuller(pg);
            Animations.ItemsViewAdding(pg.items, was_count == 0 ? -1 : 0, was_count == 0 ? -1 : 1);
        }

        /// <summary>
        /// Saves a new video and sends the file to its upload address; the result is the video as
        /// a list takes it. A file the server did not take fails.
        /// </summary>
        private static async Task<JObject> UploadFile(StorageFile file)
        {
            // Saves with no arguments, so no title, description or privacy values are sent.
            JToken rsp = JToken.Parse(await API.video.save())["response"];
            // The progress callback does nothing, and the fresh source is never cancelled.
            string file_info = await Uploader.Run(file, r => { }, Uploader.SizeLimits.gb2, (string)rsp["upload_url"], "video_file", new CancellationTokenSource(), true);
            // A size of zero or less throws, with the server reply as the message, to the awaiting
            // caller.
            if ((int)JToken.Parse(file_info)["size"] <= 0) throw new InvalidOperationException(file_info);
            return new JObject { { "owner_id", (string)rsp["owner_id"] }, { "id", (string)rsp["video_id"] }, { "title", (string)rsp["title"] }, { "views", 0 }, { "duration", "0" } };
        }

        /// <summary>
        /// Resizes the backdrop to the window and keeps the close image 60 px from the right. The
        /// border is re-centred by content type: the file step (StackPanel) by its measured height
        /// with the left margin kept, the form step by its fixed 490×624 size.
        /// </summary>
        private static void UploadSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            exist.Margin = new Thickness(StaticObjects.Window.Width - 60, 40, 0, 0);
            page.upload_popup.Width = StaticObjects.Window.Width;
            page.upload_popup.Height = StaticObjects.Window.Height;
            Border brd = (Border) page.upload_popup.Children[0];
            brd.UpdateLayout();
            brd.Margin = brd.Child.GetType() == typeof(StackPanel)
                ? new Thickness(brd.Margin.Left, Math.Round((StaticObjects.Window.Height - brd.ActualHeight) / 2), 0, 0)
                : new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - 624) / 2), 0, 0);
        }
    }
}
