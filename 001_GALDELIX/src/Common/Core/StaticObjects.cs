using Windows.Storage;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Feedback;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.News;
using Windows.Foundation.Collections;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Common.Core {
	/// <summary>
	/// App-wide state shared by every page, held in static fields.
	/// </summary>
	public sealed class StaticObjects {
		private static readonly FontFamily _SegoeUISymbol = new FontFamily("Segoe UI Symbol");
		/// <summary>
		/// Values written here persist in the app's local settings across launches.
		/// </summary>
		public static readonly IPropertySet AppSet = ApplicationData.Current.LocalSettings.Values;
		public static readonly WindowState Window = new WindowState();
		public static bool ctrl_pressed = false, shift_pressed = false;
		/// <summary>
		/// Stays null until the main frame is created; profile alerts wait on it.
		/// </summary>
		public static AdvancedFrame RootFrame = null;
		public static bool BirthdaysToastShowed = false;
		public static JToken Stickers;
		public static JToken RecentStickers;
		public static JToken StickersSettings;
		public static JToken Exports;
		public static JToken StickersPromoted;
		/// <summary>
		/// Counters that, like the push session, let newer work make older async work stale.
		/// </summary>
		public static int AuthSession;
		public static int AppSession;
		public static string InputMode;
		public static string NewStickers;
		public static NewsPage newsPage;
		public static MessagesPage messagesPage;
		public static FontFamily SegoeUISymbol => _SegoeUISymbol;
	}
}
