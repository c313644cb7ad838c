/*
 * Handles the message composer's keys, the attachment menu and the network send with its retry
 * prompt. Enter either calls Send or lets one line break into the text box, and Tab opens the
 * emoji panel. The attachment button shows one or two menus, then uploads a file, opens the gift
 * store, or opens a picker page. It polls until that page closes, then moves the grids left in
 * picker_obj into atts. SendOperation posts a sticker or a message and, on failure, offers to run
 * again with the same arguments and guid.
 */
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Gifts;
using GALDELIX.Interface.Picker;
using GALDELIX.Interface.Publishing;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.System;
using Windows.UI;
using Windows.UI.Input.Inking;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using NavigationEventArgs = Windows.UI.Xaml.Navigation.NavigationEventArgs;

namespace GALDELIX.Interface.Messages {
	public sealed partial class MessagesPage : AdvancedPage {
		private async void input_OnKeyDown(object sender, KeyRoutedEventArgs e) {
			if (e.Key == VirtualKey.Enter) {
				bool? sendButtons = (bool?) StaticObjects.AppSet["Settings_SendButtons"];
				// A setting of false means Ctrl+Enter sends. True or null means Enter sends unless
				// Shift is held; for example, with the setting null and Shift up, Enter sends.
				if ((sendButtons == false && StaticObjects.ctrl_pressed) || (sendButtons != false && !StaticObjects.shift_pressed)) {
					e.Handled = true;
					Send(null);
				}
				else {
					// AcceptsReturn is on only for this one keypress, so this Enter adds a line
					// break while an Enter that sends adds nothing.
					boxer.AcceptsReturn = true;
					await Task.Delay(1);
					boxer.AcceptsReturn = false;
				}
			}
			if (e.Key == VirtualKey.Tab) {
				e.Handled = true;
				Emoji_button_OnTapped(null);
			}
		}

		private async void Attachment_button_OnTapped(object sender, RoutedEventArgs e) {
			if (sender == send_button) Send(null);

			if (sender == att_button) {
				Dictionary<string, string> variants = new Dictionary<string, string> { { Localizations.Photo_, "photo" }, { Localizations.Video, "video" }, { Localizations.Audio, "audio" }, { Localizations.Document, "doc" } };
				// Map is offered only if every current attachment is a doc, photo, audio, video or
				// poll. An empty list passes All, so Map is offered then too.
				if (atts.Children.All(UI => {
					string type = (UI as FrameworkElement)?.Tag as string;
					return type == "doc" || type == "photo" || type == "audio" || type == "video" || type == "poll";
				}))
					variants.Add(Localizations.Map_, "map");
				// At 10 attachments the menu is cleared, but the gift entry below is still added,
				// so a user chat then offers only Gift.
				if (atts.Children.Count == 10)
					variants = new Dictionary<string, string>();
				if (MessageId.Type == ConvType.User && MessageId.Id != API.UserId)
					variants.Add(Localizations.Gift, "gift");
				if (variants.Count == 0) return;

				string[] att1 = await Common.Services.SelectionMenu.ShowAsync(att_button, variants);
				if (att1 == null) return;
				// The second element holds the chosen value, such as "photo" or "gift".
				string att = att1[1];

				if (att == "photo" || att == "doc" || att == "video") {
					Dictionary<string, string> atts2 = new Dictionary<string, string>();
					if (att == "photo") {
						atts2.Add(Localizations.FromDisk, "photo_file");
						atts2.Add(Localizations.FromCamera, "camera_file");
						atts2.Add(Localizations.FromPhotos, "photo");
					}
					if (att == "doc") {
						atts2.Add(Localizations.FromDisk, "doc_file");
						atts2.Add(Localizations.FromDocs, "doc");
					}
					if (att == "video") {
						atts2.Add(Localizations.FromDisk, "video_file");
						atts2.Add(Localizations.FromCamera, "videocamera_file");
						atts2.Add(Localizations.FromVideos, "video");
					}

					string[] att2 = await Common.Services.SelectionMenu.ShowAsync(att_button, atts2);
					// Closing the second menu leaves att null, and the next branch returns on
					// that.
					att = att2?[1];
				}
				if (att == "photo_file" ||
					att == "camera_file" ||
					att == "doc_file" ||
					att == null ||
					att == "video_file" ||
					att == "videocamera_file" ||
					att == "gift") {
					if (att == null) return;
					if (att == "gift")
						new GiftsStore().Show(MessageId.Id, ((BImage) bio_our_ava.Children[0]).Source, bio_our_name.Text, null);
					else
						PublishingAttach.FileUploader(att.Contains("photo") || att == "camera_file" ? "photo" : att.Contains("doc") ? "doc" : "video", hoverPressed, atts, API.UserId, new Grid(), new TextBox(), new Button(), null, this, att == "camera_file" || att == "videocamera_file", false, true, atts_cont, null);
					return;
				}

				// picker_obj starts empty for the picker to fill. The third argument is the number
				// of free slots, so 3 attachments leave 7.
				picker_obj = new List<Grid>();
				CanNavigationAnim = false;
				StaticObjects.RootFrame.Navigate(att == "map" ? typeof(Map) : typeof(PickerPage), new object[] { att, this, 10 - atts.Children.Count, false });
				await Task.Delay(100);
				// Checks every 100 ms until a page is shown that is not the picker or map page,
				// that is, once the user has gone back.
				while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Type == (att == "map" ? typeof(Map) : typeof(PickerPage)))
					await Task.Delay(100);

				// Grids whose Tag_Name pair matches an attachment already shown are skipped, so
				// none is added twice.
				foreach (Grid p in picker_obj.Select(p => new { p, exists = atts.Children.OfType<Grid>().Any(UI => $"{UI.Tag}_{UI.Name}" == $"{p.Tag}_{p.Name}") }).Where(@t => !@t.exists).Select(@t => @t.p)) {
					atts.Children.Add(p);
					PublishingAttach.AddAttachRemove(p, () => {
						atts.Children.Remove(p);
						atts_cont.Visibility = atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
						MessagesOperations.SaveInputed(this);
					}, hoverPressed, att == "photo" || att == "video" || att == "map");
					// Layout is updated first so ScrollableWidth counts the new item before
					// scrolling to the end.
					atts_cont.UpdateLayout();
					atts_cont.ChangeView(atts_cont.ScrollableWidth, null, null);
				}
				atts_cont.Visibility = atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
				MessagesOperations.SaveInputed(this);
			}
		}

		private static async void SendOperation(string sticker, string ch, string di, string body, string attts, string fwd, string lat, string longs, string guid) {
			bool error = false;
			try {
				string response = sticker != null
					? await API.messages.sendSticker(ch, di, sticker, guid)
					: await API.messages.send(ch, di, body, attts, fwd, lat, longs, guid);
				// A response value of zero or less, or any exception while sending or parsing,
				// counts as a failure.
				if ((int) JToken.Parse(response)["response"] <= 0) error = true;
			}
			catch { error = true; }
			if (error) {
				PopupNotification popup = Functions.GetSimpleMessage(Localizations.SendingOfThisMessageFailed);
				popup.Commands.Clear();
				popup.Commands.Add(new UICommand(Localizations.Repeat));
				popup.Commands.Add(new UICommand(Localizations.Cancel));
				string r = await popup.ShowAsync();
				// Repeat calls this method again with the same guid; Cancel ends without sending.
				if (r == Localizations.Repeat) SendOperation(sticker, ch, di, body, attts, fwd, lat, longs, guid);
			}
		}
	}
}
