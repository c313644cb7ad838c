/*
 * Registers the app for push notifications, filters incoming toasts and sends a clicked toast to
 * the matching page. Connect bumps the shared session counter, waits a second and gives up if a
 * newer Connect ran or there is no access token. It then opens the channel once, builds the event
 * list from settings and retries registration every 500 ms until the server replies. Disconnect
 * closes the channel and unregisters the stored token. Toasts that are shown get an Activated
 * handler that passes their XML to ToastClickedWork.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Networking.PushNotifications;
using Windows.UI.Core;
using Windows.UI.Notifications;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Feedback;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Common.Core {
	public static class Notifications {
		/// <summary>
		/// Each Connect compares its captured value against this counter, so only the most recent
		/// call keeps registering.
		/// </summary>
		private static int session;
		/// <summary>
		/// Reused across Connect calls; Disconnect closes and clears it, so the next Connect
		/// creates a new one.
		/// </summary>
		private static PushNotificationChannel channel;
		public static async void Connect(bool updateChannel) {
			if (App.PushDisabled) return;
			session++;
			var localSession = session;
			await Task.Delay(1000);
			// The one-second wait lets several calls made close together collapse into the last
			// one.
			if (localSession != session || API.AccessToken == null) return;
			var push = true;
			var receive = "";
			var status = "0";
			try {
				if (channel == null) {
					channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
					channel.PushNotificationReceived += channel_PushNotificationReceived;
				}
				receive = "";
				var msg = (bool?) StaticObjects.AppSet["Settings_PushMessages"];
				var friend = (bool?) StaticObjects.AppSet["Settings_PushFriends"];
				var reply = (bool?) StaticObjects.AppSet["Settings_PushReplies"];
				var mention = (bool?) StaticObjects.AppSet["Settings_PushMentions"];
				if ((bool?) StaticObjects.AppSet["Settings_PushToastsText"] == false) status = "1";
				// An unset setting reads as null and counts as on; only an explicit false leaves
				// an event out.
				if (msg == null || msg == true) receive = Functions.AddToPoint(receive, "msg");
				if (friend == null || friend == true) receive = Functions.AddToPoint(receive, "friend");
				if (reply == null || reply == true) receive = Functions.AddToPoint(receive, "reply");
				if (mention == null || mention == true) receive = Functions.AddToPoint(receive, "mention");
				// With every event turned off, the device is unregistered rather than registered.
				if (receive == "") {
					Disconnect();
					return;
				}
				// When only refreshing the channel, an unchanged URI means there is nothing to do;
				// a changed one is unregistered before the new URI is stored.
				if (updateChannel && StaticObjects.AppSet.ContainsKey("Account_PushToken")) {
					var storedToken = (string) StaticObjects.AppSet["Account_PushToken"];
					if (storedToken != channel.Uri) await API.account.unregisterDevice(storedToken);
					else return;
				}
				StaticObjects.AppSet["Account_PushToken"] = channel.Uri;
				// The loop below runs only after this line; any exception above leaves push true,
				// so no registration is tried.
				push = false;
			}
			catch {
				// ignored
			}
			// Stops once the reply has a "response" field, a newer Connect starts, or the access
			// token is cleared.
			while (localSession == session && push == false && API.AccessToken != null) {
				try {
					var deviceid = Functions.GetDeviceId();
					var uri = channel.Uri;
					var sft = status;
					var events = receive;
					var reg = JToken.Parse(await API.account.registerDevice(uri, sft, events, await Functions.GetOSVersion(), Functions.GetAppVersion(true), "unknown", deviceid))["response"];
					if (reg != null) push = true;
				}
				catch {
					// ignored
				}
				await Task.Delay(500);
			}
		}
		public static async void Disconnect() {
			// Still runs with push disabled while a channel exists, so an open channel gets
			// closed.
			if (App.PushDisabled && channel == null) return;
			try {
				if (channel != null) {
					channel.Close();
					channel = null;
				}
				await API.account.unregisterDevice((string) StaticObjects.AppSet["Account_PushToken"]);
			}
			catch {
				// ignored
			}
		}
		private static void channel_PushNotificationReceived(PushNotificationChannel sender, PushNotificationReceivedEventArgs args) {
			if (args.NotificationType != PushNotificationType.Toast) return;
			try {
				// When the toast setting is false, toasts are hidden while the window is visible.
				// Message toasts are also hidden while the messages page is on screen.
				if ((bool?) StaticObjects.AppSet["Settings_PushToasts"] == false && StaticObjects.Window.IsVisible) {
					args.Cancel = true;
				}
				else if (args.ToastNotification.Content.GetXml().Contains("msg_id=")
				&& StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(MessagesPage)
				&& StaticObjects.Window.IsVisible) {
					args.Cancel = true;
				}
				else {
					args.ToastNotification.Activated += async (o, e) => {
						await ToastClickedWork(o.Content.GetXml());
					};
				}
			}
			catch {
				// ignored
			}
		}
		public static async Task<bool> ToastClickedWork(string arg, int waiting = 0, bool launching = false) {
			// Launch strings of the form "profile" plus an id, e.g. "profile123", open profile
			// "123". This branch waits for the frame to exist, since it can run during launch.
			if (arg.StartsWith("profile")) {
				while (StaticObjects.RootFrame == null) await Task.Delay(1);
				var uid = arg.Remove(0, 7);
				Functions.NavigateMenu(typeof(ProfilePage), uid, launching);
				return true;
			}
			var handled = false;
			// A waiting value of 0 also means arg is full toast XML, so the launch attribute's
			// value is cut out (8 is the length of launch="). Any other value means arg already is
			// the launch string.
			await Task.Delay(waiting);
			// Navigation runs on the UI thread. Because the call is awaited, handled is read only
			// after the lambda has finished.
			await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => {
				try {
					if (waiting == 0) {
						arg = arg.Remove(0, arg.IndexOf("launch=\"") + 8);
						arg = arg.Remove(arg.IndexOf('"'));
					}
					arg = arg.Replace("&amp;", "&");
					if (arg.Contains("type=friend")) {
						Functions.NavigateMenu(typeof(FriendsPage), null, launching);
						handled = true;
					}
					else if (arg.Contains("msg_id")) {
						arg = arg.Remove(0, arg.IndexOf("uid=") + 4);
						if (arg.Contains("&")) arg = arg.Remove(arg.IndexOf("&"));
						ConvId conv = null;
						// A leading '-' means an email conversation. Ten characters means a chat
						// offset by 2000000000, e.g. 2000000005 becomes chat 5. Anything else is a
						// dialog.
						if (arg[0] == '-') conv = new ConvId {Id = arg, Type = ConvType.Email};
						if (arg[0] != '-' && arg.Length == 10) conv = new ConvId {Id = (int.Parse(arg) - 2000000000).ToString(), Type = ConvType.Chat};
						if (conv == null) conv = new ConvId {Id = arg, Type = ConvType.Dialog};
						// If the messages page is already shown, the conversation opens on it
						// directly and handled stays false.
						if (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Type != typeof(MessagesPage)) {
							Functions.NavigateMenu(typeof(MessagesPage), conv, launching);
							handled = true;
						}
						else ((MessagesPage) StaticObjects.RootFrame.CurrentPage.Page).ConvTapped(conv, null, true);
					}
					else if (arg.Contains("type=reply") || arg.Contains("type=mention") || (!arg.Contains("type=") && !arg.Contains("msg_id"))) {
						Functions.NavigateMenu(typeof(FeedbackPage), null, launching);
						handled = true;
					}
				}
				catch {
					// ignored
				}
			});
			// False when nothing matched, an exception was swallowed, or the conversation opened
			// in place.
			return handled;
		}
	}
}
