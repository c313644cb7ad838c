using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Communities;

namespace GALDELIX.Interface.Settings
{
	/// <summary>
	/// The settings flyout: the app settings other code reads (Settings_* in AppSet) and the ways
	/// to the password, blacklist and about flyouts and to logging out. back_mode 0 is the flyout
	/// opened from the system settings pane, 1 the same flyout reopened by Back from one of its
	/// flyouts, and 2 the flyout opened inside the app; the flyouts it opens get 1 or 2, so their
	/// Back comes here again.
	/// </summary>
	public sealed class SettingsPage : AdvancedFlyout
	{
		readonly int bck;
		readonly HoverPressed hoverPressed = new HoverPressed();

		public SettingsPage(int back_mode)
		{
			type = typeof(SettingsPage);
			bck = back_mode == 2 ? 2 : 1;
			// Back returns to the system settings pane, unless the flyout was opened in the app.
			FromRight = back_mode != 2;
			Title = Localizations.Settings;
			Initialize();
		}

		void Initialize()
		{
			var root = new StackPanel { Background = Brushes.VK_White, Margin = new Thickness(40, 34, 40, 34) };

			// Account
			root.Children.Add(GetHeader(Localizations.Account));
			root.Children.Add(GetLink(Localizations.ChangePassword, () => new SettingsPassword(bck).Show()));
			root.Children.Add(GetLink(Localizations.Blacklist, () => new SettingsBlacklist().Show()));
			root.Children.Add(GetLink(Localizations.LogOut, async () => await Functions.LogOut()));

			// Notifications; a setting never stored counts as on, as Notifications reads it.
			root.Children.Add(GetHeader(Localizations.NotificationsTypes));
			root.Children.Add(GetCheck(Localizations.Messages, "Settings_PushMessages", true, () => Notifications.Connect(false)));
			root.Children.Add(GetCheck(Localizations.FriendsRequests, "Settings_PushFriends", true, () => Notifications.Connect(false)));
			root.Children.Add(GetCheck(Localizations.Reply, "Settings_PushReplies", true, () => Notifications.Connect(false)));
			root.Children.Add(GetCheck(Localizations.Mentions, "Settings_PushMentions", true, () => Notifications.Connect(false)));
			root.Children.Add(GetCheck(Localizations.PreviewMessageTextInPushNotifications, "Settings_PushToastsText", true, () => Notifications.Connect(false)));
			root.Children.Add(GetCheck(Localizations.InAppNotifications, "Settings_PushToasts", true, null));

			// Sending: Enter sends, or only Ctrl+Enter does.
			root.Children.Add(GetHeader(Localizations.SendingSettings));
			var sending = GetCombo(new[] { "Enter", "Ctrl+Enter" }, (bool?)StaticObjects.AppSet["Settings_SendButtons"] == false ? 1 : 0);
			sending.SelectionChanged += (o, e) => StaticObjects.AppSet["Settings_SendButtons"] = sending.SelectedIndex == 0;
			root.Children.Add(sending);

			// General
			root.Children.Add(GetHeader(Localizations.InterfaceLanguage));
			var codes = new[] { "ru", "en", "uk", "be" };
			var language = GetCombo(new[] { "Русский", "English", "Українська", "Беларуская" }, System.Array.IndexOf(codes, (string)StaticObjects.AppSet["Settings_Language"] ?? API.Lang));
			language.SelectionChanged += async (o, e) =>
			{
				// The new language is read at the next start.
				StaticObjects.AppSet["Settings_Language"] = codes[language.SelectedIndex];
				await Functions.GetSimpleMessage(Localizations.Long_LanguageSwitchingHint).ShowAsync();
			};
			root.Children.Add(language);

			root.Children.Add(GetHeader(Localizations.MapsMode));
			var map = GetCombo(new[] { Localizations.Scheme, Localizations.Satellite }, (string)StaticObjects.AppSet["Settings_MapMode"] == "satellite" ? 1 : 0);
			map.SelectionChanged += (o, e) => StaticObjects.AppSet["Settings_MapMode"] = map.SelectedIndex == 0 ? "scheme" : "satellite";
			root.Children.Add(map);

			root.Children.Add(GetCheck(Localizations.TrafficEncryption, "Account_Https", false, () => API.Https = (bool)StaticObjects.AppSet["Account_Https"]));
			root.Children.Add(GetHint(Localizations.Long_HttpsHint));
			root.Children.Add(GetCheck(Localizations.AudioCaching, "Settings_AudioCache", true, null));
			root.Children.Add(GetLink(Localizations.ClearAudiosCaching, async () =>
			{
				AudioPlayer.ClearCache();
				await Functions.GetSimpleMessage(Localizations.Long_CacheClearing).ShowAsync();
			}));
			// Custom scaling is on while its key exists; the window scale is set again to apply it.
			var scaling = new CheckBox { Content = GetText(Localizations.CustomScaling), Style = (Style)Application.Current.Resources["CheckBoxStyle"], IsChecked = StaticObjects.Window.IsCustomScaling, Margin = new Thickness(0, 10, 0, 0) };
			scaling.Checked += (o, e) => { StaticObjects.AppSet["Settings_IsCustomScaling"] = true; StaticObjects.Window.Scale = StaticObjects.Window.OriginalScale; };
			scaling.Unchecked += (o, e) => { StaticObjects.AppSet.Remove("Settings_IsCustomScaling"); StaticObjects.Window.Scale = StaticObjects.Window.OriginalScale; };
			root.Children.Add(scaling);
			root.Children.Add(GetHint(Localizations.CustomScalingHint));

			root.Children.Add(GetLink(Localizations.About, () => new SettingsAbout(bck).Show()));

			Content = new ScrollViewer { Content = root, Style = (Style)Application.Current.Resources["ViewerVertical"] };
			Animations.EnterContent(root, 100, 0);
		}

		static TextBlock GetHeader(string text) => new TextBlock
		{
			Text = text,
			Foreground = Brushes.VK_58_72_89,
			FontWeight = FontWeights.SemiBold,
			FontSize = 14.667,
			CharacterSpacing = 20,
			Margin = new Thickness(0, 23, 0, 3)
		};

		static TextBlock GetText(string text) => new TextBlock { Text = text, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, TextWrapping = TextWrapping.Wrap };

		static TextBlock GetHint(string text) => new TextBlock { Text = text, FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 3, 0, 0) };

		/// <summary>
		/// A link row that hides this flyout before it acts, so two flyouts are never open together.
		/// </summary>
		TextBlock GetLink(string text, System.Action act)
		{
			var link = new TextBlock
			{
				Text = text,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				IsTapEnabled = true,
				LineHeight = 20,
				FontSize = 14.667,
				Foreground = Brushes.VK_71_116_168,
				Margin = new Thickness(0, 10, 0, 0),
				HorizontalAlignment = HorizontalAlignment.Left
			};
			link.Tapped += async (o, e) =>
			{
				Hide();
				await Task.Delay(100);
				act();
			};
			CursorEffect.Set(link);
			hoverPressed.Set(link, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			return link;
		}

		/// <summary>
		/// A check box that stores its state under key at once, then runs changed.
		/// </summary>
		static CheckBox GetCheck(string text, string key, bool unset, System.Action changed)
		{
			var check = new CheckBox
			{
				Content = GetText(text),
				Style = (Style)Application.Current.Resources["CheckBoxStyle"],
				IsChecked = (bool?)StaticObjects.AppSet[key] ?? unset,
				Margin = new Thickness(0, 10, 0, 0)
			};
			RoutedEventHandler handler = (o, e) =>
			{
				StaticObjects.AppSet[key] = check.IsChecked == true;
				changed?.Invoke();
			};
			check.Checked += handler;
			check.Unchecked += handler;
			CursorEffect.Set(check);
			return check;
		}

		static ComboBox GetCombo(string[] variants, int index)
		{
			var combo = new ComboBox { HorizontalAlignment = HorizontalAlignment.Stretch, Style = (Style)Application.Current.Resources["ComboBoxStyleLight"] };
			Functions.SetupComboBox(combo, variants, index);
			return combo;
		}
	}
}
