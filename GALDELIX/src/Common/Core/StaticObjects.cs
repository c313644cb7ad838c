using System;
using System.Linq;
using Windows.Storage;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Feedback;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.News;
using Windows.Foundation.Collections;
using Windows.Networking.Connectivity;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using GALDELIX.Common.Services;
using GALDELIX.Common.Services.Menu;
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
		/// <summary>
		/// The messages page the frame shows, else the shared one (messagesPage).
		/// </summary>
		public static MessagesPage MessagesPage => (RootFrame != null && RootFrame.HasCurrentPage ? RootFrame.CurrentPage.Page as MessagesPage : null) ?? messagesPage;
		public static FontFamily SegoeUISymbol => _SegoeUISymbol;
		/// <summary>
		/// Set while the window is too narrow for the messages page to show the list and the
		/// conversation side by side.
		/// </summary>
		public static bool isSnapped;
		/// <summary>
		/// Runs requests that show their progress in the window (see RequestsPoster).
		/// </summary>
		public static readonly RequestsPoster loader = new RequestsPoster();
		/// <summary>
		/// Raised when the network connection comes or goes, on the window's thread.
		/// </summary>
		public static EventHandler ConnectionChanged;
		/// <summary>
		/// The window's thread, whose key events the pages listen to.
		/// </summary>
		public static CoreDispatcher Dispatcher => Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher;
		/// <summary>
		/// The window's key events (Dispatcher.AcceleratorKeyActivated). Pages add their handler on
		/// every visit; a handler added again is held once.
		/// </summary>
		public static event Windows.Foundation.TypedEventHandler<CoreDispatcher, AcceleratorKeyEventArgs> AcceleratorKeyActivated
		{
			add { Dispatcher.AcceleratorKeyActivated -= value; Dispatcher.AcceleratorKeyActivated += value; }
			remove { Dispatcher.AcceleratorKeyActivated -= value; }
		}
		/// <summary>
		/// Shows the back arrow of the bar while there is a page to go back to.
		/// </summary>
		public static void ActivateBackButtons(Bar bar) => Bar.CheckTopButton();
		/// <summary>
		/// The panels at the right edge of the window (AdvancedFlyout: the settings and the like)
		/// as one element: Visible while one is open. Set to Collapsed it hides every one of them;
		/// set to Visible it opens the settings charm, the right bar.
		/// </summary>
		public static readonly RightMenu RightMenu = new RightMenu();
		/// <summary>
		/// The screen of another owner (a community or another user) that the page on screen was
		/// opened for, read from its navigation parameter {owner id, name}; null on your own.
		/// </summary>
		public static GroupScreen GroupScreen => RootFrame != null && RootFrame.HasCurrentPage && RootFrame.CurrentPage.Parameter is string[] owner && owner.Length > 1 ? new GroupScreen(owner[0]) : null;

		private static Grid _root;
		/// <summary>
		/// The window's content, built on first use: child 0 holds the media element the audio
		/// player takes, then come the frame, the menu bar, and the focus sink that every popup
		/// and bar is added after.
		/// </summary>
		public static Grid root => _root ?? (_root = CreateRoot());
		/// <summary>
		/// The window's root, which holds the pages: its resources are the ones every page sees.
		/// </summary>
		public static Grid RootPage => root;

		private static Grid CreateRoot()
		{
			// The palette has no colours until Update runs, and the window sizes are read before
			// anything is laid out.
			Brushes.Update();
			Functions.InitWindowParameters();
			Window.Scale = Functions.GetSystemScale();
			// The menus read their titles and hints once, as they are built: the language is set
			// first (the launch touches the root before its own SetLocalization).
			App.SetLocalization();

			var grid = new Grid { Background = Brushes.VK_237_242_247 };
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.Children.Add(new Grid { Width = 0, Height = 0, Children = { new MediaElement { AudioCategory = Windows.UI.Xaml.Media.AudioCategory.BackgroundCapableMedia } } });

			RootFrame = new AdvancedFrame();
			Grid.SetColumn(RootFrame, 1);
			grid.Children.Add(RootFrame);
			grid.Children.Add(new Bar());
			Full.Create();
			grid.Children.Add(new AntiPane());

			Dispatcher.AcceleratorKeyActivated += App.DispatcherOnAcceleratorKeyActivated;
			Audio.InitEvents();
			AudioPlayer.GenControl.ButtonPressed += (o, e) => AudioPlayer.ButtonPressed(e.Button);
			var dispatcher = Dispatcher;
			NetworkInformation.NetworkStatusChanged += async o => await dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => ConnectionChanged?.Invoke(null, null));
			return grid;
		}
	}

	/// <summary>
	/// The panels open at the right edge of the window (StaticObjects.RightMenu).
	/// </summary>
	public sealed class RightMenu {
		public Visibility Visibility {
			get { return Panels().Any() ? Visibility.Visible : Visibility.Collapsed; }
			set {
				if (value == Visibility.Visible)
					Windows.UI.ApplicationSettings.SettingsPane.Show();
				else
					foreach (var panel in Panels().ToList())
						panel.Hide();
			}
		}

		private static System.Collections.Generic.IEnumerable<AdvancedFlyout> Panels() => StaticObjects.root.Children.OfType<AdvancedFlyout>();
	}

	/// <summary>
	/// The screen of an owner whose content a page shows (StaticObjects.GroupScreen): info.uid is
	/// the owner's id.
	/// </summary>
	public sealed class GroupScreen {
		public sealed class Info {
			public string uid;
		}

		public readonly Info info;

		public GroupScreen(string uid) {
			info = new Info { uid = uid };
		}
	}
}
