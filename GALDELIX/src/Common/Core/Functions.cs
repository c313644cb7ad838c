using HockeyApp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Authorization = GALDELIX.Interface.Authorization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GALDELIX.Common;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Feedback;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Settings;
using Windows.ApplicationModel;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Security.Cryptography;
using Windows.Storage;
using Windows.UI.Notifications;
using Windows.UI.ViewManagement;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Core
{
	/// <summary>
	/// Вспомогательный класс, содержит в себе множество статичных функций используемых в разных местах проекта.
	/// </summary>
	public static class Functions
	{
		public static double GetInputPaneHeight(this Rect inputPaneRect)
		{
			// With custom scaling, the pane height is converted from system pixels back to 100%
			// units, e.g. 420 / 140 * 100 = 300.
			if (StaticObjects.Window.IsCustomScaling)
				return inputPaneRect.Height / StaticObjects.Window.OriginalScale * 100;

			return inputPaneRect.Height;
		}

		/// <summary>
		/// The element holding this one: its logical parent, else its parent in the visual tree.
		/// </summary>
		public static FrameworkElement GetParent(this FrameworkElement element)
		{
			return element.Parent as FrameworkElement ?? VisualTreeHelper.GetParent(element) as FrameworkElement;
		}

		/// <summary>
		/// The resource under key, looked up as XAML does, from these resources out to the app's;
		/// at each level the merged dictionary named dictionary (its Source ends with
		/// "/dictionary.xaml") is searched first. Null when no level holds it.
		/// </summary>
		public static T Get<T>(this ResourceDictionary resources, string key, string dictionary) where T : class
		{
			foreach (var level in new[] { resources, Application.Current.Resources })
			{
				var named = level.MergedDictionaries.FirstOrDefault(d => d.Source != null && d.Source.AbsolutePath.EndsWith("/" + dictionary + ".xaml", StringComparison.OrdinalIgnoreCase));
				if (named != null && named.ContainsKey(key))
					return named[key] as T;
				if (level.ContainsKey(key))
					return level[key] as T;
			}
			return null;
		}

		/// <summary>
		/// Returns the display scale in percent. With custom scaling on, the ResolutionScale enum's
		/// numeric value is used directly ("D" format), e.g. Scale140Percent gives 140. Otherwise
		/// only 100 and 140 are recognised, and every other scale falls through to 180.
		/// </summary>
		public static int GetSystemScale()
		{
			if (StaticObjects.Window.IsCustomScaling)
				return int.Parse(DisplayInformation.GetForCurrentView().ResolutionScale.ToString("D"));

			switch (DisplayInformation.GetForCurrentView().ResolutionScale)
			{
				case ResolutionScale.Scale140Percent:
					return 140;
				case ResolutionScale.Scale100Percent:
					return 100;
			}

			return 180;
		}

		/// <summary>
		/// Функция подготавливает строку для выполнения VKScript. На пример: Экранирование кавычек.
		/// </summary>
		/// <returns></returns>
		public static string PrepareForExecute(this string s)
		{
			// Backslashes are escaped first, so an input that already contains \" stays inside the
			// string literal.
			return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		/// <summary>
		/// Ожидает закрытия панели IME и 50 мс для плавности.
		/// </summary>
		/// <returns></returns>
		public static async Task WaitForPaneClosing()
		{
			InputPane pane= InputPane.GetForCurrentView();
			// Polls every 1 ms until the OS reports the pane height as zero. If the pane never
			// closes, the loop never ends.
			while (pane.OccludedRect.Height > 0)
				await Task.Delay(1);

			await Task.Delay(50);
		}

		/// <summary>
		/// Проверяет, является ли последним в стеке открытых попапов.
		/// </summary>
		public static bool IsTopPopup(FrameworkElement popup)
		{
			// The menu bar's parent Grid is the host that popups get added to. The last child is
			// the one drawn on top.
			Grid p = (Grid)GALDELIX.Common.Services.Menu.Bar.Current.Parent;
			// A non-null popup counts as top only when it is the last child and, if it is an
			// AdvancedPopup, is still open.
			if (popup != null && (popup.GetType() != typeof(AdvancedPopup) || ((AdvancedPopup)popup).IsOpen) && p.Children[p.Children.Count - 1] == popup)
				return true;

			// With no popup, the page counts as top when the last child is not an AdvancedPopup.
			// This throws if the host Grid has no children.
			if (popup == null && p.Children[p.Children.Count - 1].GetType() != typeof(AdvancedPopup))
				return true;

			return false;
		}

		/// <summary>
		/// Whether the page itself, with no popup over it, is on top.
		/// </summary>
		public static bool IsTopPopup() => IsTopPopup(null);

		/// <summary>
		/// Добавляет хинт к основным элементам пользовательского интерфейса.
		/// </summary>
		/// <param name="e">На какой элемент добавить хинт</param>
		/// <param name="h">Содержимое хинта</param>
		public static void AddHint(FrameworkElement e, string h)
		{
			ToolTip t = new ToolTip();
			t.Content = h;

			ToolTipService.SetToolTip(e, t);
		}

		/// <summary>
		/// Добавляет возможность появления копирования по долгому нажатию на основных элементах пользовательского интерфейса.
		/// </summary>
		/// <param name="el">На какой элемент добавить</param>
		/// <param name="text">Что будет копироваться</param>
		public static void CreateLongRightCopyMenu(FrameworkElement el, string text)
		{
			new LongRightTapped(el).Holding += async (o, e) =>
			{
				// Any choice from the one-item menu means "copy". Null means the menu was
				// dismissed.
				string[] vars = await SelectionMenu.ShowAsync(el, new Dictionary<string, string> { { Localizations.CopyLink, "" } });
				if (vars != null)
				{
					DataPackage d = new DataPackage();
					d.SetText(text);
					Clipboard.SetContent(d);
				}
			};
		}

		/// <summary>
		/// Проверяет, является ли строка числом.
		/// </summary>
		public static bool IsNum(string s)
		{
			int o;
			return int.TryParse(s, out o);
		}

		/// <summary>
		/// Закрывает все панели действий GALDELIX.NET (BottomAppBar и TopAppBar).
		/// </summary>
		public static void CloseBars()
		{
			if (!StaticObjects.RootFrame.HasCurrentPage)
				return;

			AdvancedPage page = StaticObjects.RootFrame.CurrentPage.Page;
			if (page.BottomAppBar != null)
				page.BottomAppBar.IsOpen = false;
			if (page.TopAppBar != null)
				page.TopAppBar.IsOpen = false;
		}

		/// <summary>
		/// Преобразовывает из формата приватности GALDELIX.NET в формат приватности GALDELIX API.
		/// </summary>
		public static string ConvertPrivacy(string type, int value = 0)
		{
			// A non-null type maps a string to a code ("nobody" and "users" both become "3"). A
			// null type maps a code back to a string, and 3 becomes "nobody". Unknown input in
			// either direction returns "".
			if (type != null)
				switch (type)
				{
					case "nobody":
						return "3";
					case "all":
						return "0";
					case "friends":
						return "1";
					case "friends_of_friends":
						return "2";
					case "users":
						return "3";
				}
			else
				switch (value)
				{
					case 3:
						return "nobody";
					case 0:
						return "all";
					case 1:
						return "friends";
					case 2:
						return "friends_of_friends";
				}

			return "";
		}

		/// <summary>
		/// Заменяет регулярное выражение в строке на установленный текст.
		/// </summary>
		public static string ReplaceByRegex(this string source, string what, string to)
		{
			// The pattern is compiled on every call, and 'what' is read as a regular expression,
			// not literal text.
			Regex r = new Regex(what);
			return r.Replace(source, to);
		}

		/// <summary>
		/// Настраивает ComboBox и добавляет вариации в него.
		/// </summary>
		public static void SetupComboBox(ComboBox combo, string[] vars, int index = -1)
		{
			foreach (ComboBoxItem cbi in vars.Select(s => { ComboBoxItem k = new ComboBoxItem(); k.Content = s; k.Style = (Style)Application.Current.Resources["ComboBoxItemStyle"]; return k; }))
			{
				combo.Items.Add(cbi);
				CursorEffect.Set(cbi);
			}

			if (index > -1)
				combo.SelectedIndex = index;
		}

		/// <summary>
		/// Получает медиасслыки для фотографии в максимальном формате
		/// </summary>
		/// <param name="json">Внутри объекта с параметрами фотографии (photo)</param>
		/// <returns></returns>
		public static string[] GetMaxPhotoSize(JToken json)
		{
			string[] r;

			// Tries size letters from the largest down and returns the first present as {src,
			// width, height}. Returns null if the photo has none of them.
			if ((r = GetSize(json, "w")) != null)
				return r;
			if ((r = GetSize(json, "z")) != null)
				return r;
			if ((r = GetSize(json, "y")) != null)
				return r;
			if ((r = GetSize(json, "x")) != null)
				return r;
			if ((r = GetSize(json, "m")) != null)
				return r;
			if ((r = GetSize(json, "s")) != null)
				return r;

			return null;
		}

		/// <summary>
		/// Проверка панели IME и подгонка указанной панели под него.
		/// </summary>
		public static void CheckPopupPane(AdvancedPopup popup)
		{
			if (popup == null)
				return;

			InputPane pane = InputPane.GetForCurrentView();
			// The original margin is kept under the "Pane" resource key. That key also marks the
			// popup as already lifted, so a second call while the pane is open does nothing.
			if (pane.OccludedRect.Height > 0 && !popup.Resources.ContainsKey("Pane"))
			{
				popup.Resources.Add("Pane", popup.Margin);
				var child = popup.Child;
				// Layout is forced so ActualHeight is current before the popup's bottom is placed
				// 5 px above the input pane.
				child.UpdateLayout();
				// Top = window height − pane height − 5 − popup height. For example, 768 − 300 − 5
				// − 200 = 263. Right and Bottom are reset to 0.
				popup.Margin = new Thickness(popup.Margin.Left, StaticObjects.Window.Height - pane.OccludedRect.GetInputPaneHeight() - 5 - child.ActualHeight, 0, 0);
			}
			else if (pane.OccludedRect.Height == 0 && popup.Resources.ContainsKey("Pane"))
			{
				popup.Margin = (Thickness)popup.Resources["Pane"];
				popup.Resources.Remove("Pane");
			}
		}

		/// <summary>
		/// Вычисляет охват области для попапа.
		/// </summary>
		public static Thickness GetPopupMargin(double width, double height, Rect rect, ref AdvancedPopup popup)
		{			
			// Centres the popup horizontally over the rect and puts its bottom edge at the rect's
			// top. For example, rect X=100, W=40, popup width 200: 120 − 100 = 20.
			Thickness m = new Thickness(Math.Round(rect.X + rect.Width / 2), rect.Y, 0, 0);
			m.Left -= Math.Round(width / 2);
			m.Top -= height;
			// Keeps 5 px from the left edge, plus 90 px when the side menu bar is visible.
			if (m.Left < 5 + (Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0))
				m.Left = 5 + (Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0);
			// The right-edge clamp runs after the left clamp. A popup wider than the window
			// therefore ends up hanging off the left side.
			if (m.Left + width + 5 > StaticObjects.Window.Width)
				m.Left = StaticObjects.Window.Width - width - 5;
			// If there is no room above, the popup flips below the rect with a 10 px gap, and its
			// transition slides in from above instead of below.
			if (m.Top < 5)
			{
				m.Top = rect.Y + rect.Height + 10;
				popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5} };
			}
			else
				popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5} };
			return m;
		}

		/// <summary>
		/// Показывает простое сообщение.
		/// </summary>
		public static PopupNotification GetSimpleMessage(string text)
		{
			return new PopupNotification(text) { Commands = { new Windows.UI.Popups.UICommand(Localizations.Close) } };
		}

		/// <summary>
		/// Функция инициализирует некоторые параметры окна, устанавливает обработчики изменения размеров и отображения.
		/// </summary>
		public static void InitWindowParameters()
		{
			Rect bounds = Window.Current.Bounds;
			StaticObjects.Window.IsVisible = Window.Current.Visible;
			StaticObjects.Window.Width = bounds.Width;
			StaticObjects.Window.Height = bounds.Height;

			Window.Current.SizeChanged += (o, e) =>
			{
				bounds = Window.Current.Bounds;
				StaticObjects.Window.Width = bounds.Width;
				StaticObjects.Window.Height = bounds.Height;

				// Re-evaluates whether the side menu fits the new width. need_invoke is false
				// because Changed is raised right after.
				if (StaticObjects.RootFrame != null && StaticObjects.RootFrame.HasCurrentPage)
					CheckBar(StaticObjects.RootFrame.CurrentPage.Type, false);

				if (StaticObjects.Window.SizeChanged != null)
					StaticObjects.Window.SizeChanged(o, e);

				if (StaticObjects.Window.Changed != null)
					StaticObjects.Window.Changed(o, e);

				// Runs with no null check on RootFrame, unlike the check a few lines above.
				StaticObjects.RootFrame.UpdateScale();
			};

			Window.Current.VisibilityChanged += (o, e) =>
			{
				// The tile and badge are reset whenever visibility changes, so notifications shown
				// while the app was away are dropped once it is seen.
				ClearTile();

				StaticObjects.Window.IsVisible = Window.Current.Visible;

				if (StaticObjects.Window.VisibilityChanged != null)
					StaticObjects.Window.VisibilityChanged(o, null);
			};
		}

		public static void ClearTile()
		{
			// Tile and badge updaters can throw. That failure is ignored because clearing them is
			// not essential.
			try
			{
				TileUpdateManager.CreateTileUpdaterForApplication().Clear();
				BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Открывает всплывающее меню настроек.
		/// </summary>
		public static void OpenSettingsFlyout(int back_mode)
		{
			Services.Menu.Full.HideAll(false);
			new SettingsPage(back_mode).Show();
		}

		/// <summary>
		/// Преобразовывает локальный адрес изображения в стандартное представление.
		/// </summary>
		public static string ToLocalUri(string s)
		{
			// Turns "ms-appx:/Assets/Images/Holders/user50.png" into "Holders/user50" by removing
			// the 23-character prefix and everything from the first dot. Other strings are
			// returned unchanged.
			if (s.StartsWith("ms-appx:/Assets/Images/"))
			{
				s = s.Remove(0, 23);
				s = s.Remove(s.IndexOf('.'));
			}
			return s;
		}

		/// <summary>
		/// Обновляет данные профиля.
		/// </summary>
		public static async void UpdateBios()
		{
			try
			{
				// Only the first user object is used. Its avatars are stored as cache keys in the
				// order name, 50, 100, max.
				JToken r = JToken.Parse(await API.users.get(null, "photo_50,photo_100,photo_max")).Value<JArray>("response").First();
				((IDictionary<string, Object>)StaticObjects.AppSet)["Account_Data"] = new string[] { GetName(r), ToLocalUri(GetAva(r, "50", true).UriSource.OriginalString), ToLocalUri(GetAva(r, "100", true).UriSource.OriginalString), ToLocalUri(GetAva(r, "max", true).UriSource.OriginalString) };
				Services.Menu.Full.CheckAva();
				Services.Menu.Bar.Current.CheckAva();

				if (StaticObjects.messagesPage != null)
					StaticObjects.messagesPage.UpdateMyBio();

				foreach (AdvancedPage.Description p in StaticObjects.RootFrame.Pages.Where(p => p.Type == typeof(GALDELIX.Interface.Profile.ProfilePage)))
					((ProfilePage)p.Page).ava.Source = GetAva(r, "max", true);
			}
			catch
			{
				// Any failure is retried every 500 ms for as long as a token exists. Logging out
				// (token set to null) is the only thing that stops the retries.
				if (API.AccessToken != null)
				{
					await Task.Delay(500);
					UpdateBios();
				}
			}
		}

		/// <summary>
		/// Получает размер куска памяти в байтах и переводит его в более удобные для восприятия пользователем единицы измерения.
		/// </summary>
		public static string GetFileSize(int bites)
		{
			// Integer division truncates, so 1535 bytes gives "1 KB". Negative input is shown in
			// bytes.
			if (bites < 1024)
				return bites + " " + Localizations.B;
			else if (bites < 1048576)
				return bites / 1024 + " " + Localizations.KB;
			else if (bites < 1073741824)
				return bites / 1048576 + " " + Localizations.MB;
			return bites / 1073741824 + " " + Localizations.GB;
		}

		/// <summary>
		/// Запрашивает и форматирует версию приложения какой надо.
		/// </summary>
		public static string GetAppVersion(bool integer = false)
		{
			PackageVersion pv = Package.Current.Id.Version;
			if (integer)
				return (pv.Major) + (pv.Minor < 10 ? "0" + pv.Minor : pv.Minor.ToString()) + (pv.Build < 10 ? "0" + pv.Build : pv.Build.ToString());
			return string.Format("{0}.{1}.{2}", pv.Major, pv.Minor, pv.Build);
		}

		/// <summary>
		/// Запрашивает версию операционной системы.
		/// </summary>
		public static async Task<string> GetOSVersion()
		{
			string lastOperationSystem = string.Empty;
			WebView webView = new WebView();
			TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
			// The user agent is read from a throwaway WebView because the script only exists after
			// NavigationCompleted. TrySet* makes later completions harmless.
			webView.NavigationCompleted += async delegate
			{

				try
				{
					lastOperationSystem = "";
					string userAgent = await webView.InvokeScriptAsync("GetUserAgent", null);
					int indexOfWindows = userAgent.ToLower().IndexOf("windows");
					// The check is "> 0", not ">= 0", so a user agent that starts with "windows"
					// is not matched. When no "windows … ;" segment is found, the result is "".
					if (indexOfWindows > 0)
					{
						int indexStartSeparator = userAgent.IndexOf(";", indexOfWindows);
						if (indexStartSeparator > indexOfWindows)
						{
							lastOperationSystem = userAgent.Substring(indexOfWindows, indexStartSeparator - indexOfWindows);
						}
					}
					tcs.TrySetResult(lastOperationSystem);
					lastOperationSystem = null;
				}
				catch (Exception ex)
				{
					tcs.TrySetException(ex);
				}
			};
			webView.NavigateToString("<html><head><script type='text/javascript'>function GetUserAgent(){return navigator.userAgent;}</script></head></html>");
			return await tcs.Task;
		}

		/// <summary>
		/// Функция реализует в себе удаление первого упоминания страницы в контенте.
		/// </summary>
		/// <param name="replace">Если не требуется полное удаление, а только замена на ссылку</param>
		public static string RemoveMention(this string s, bool replace)
		{
			// Tags like [id5:bp-1_2|Name] are first reduced to [id5|Name]. When replace is false,
			// every [id|club…|text] tag is then flattened to its text, not just the first one.
			s = Regex.Replace(s, "\\[(id|club)(\\d+):bp\\-(\\d+)_(\\d+)\\|([^\\]]+)\\]", "[$1$2|$5]");
			return replace ? s : Regex.Replace(s, "\\[(id|club)(\\d+)\\|(.*?)\\]", "$3");
		}

		/// <summary>
		/// Получает подходящий размер фотографии.
		/// </summary>
		/// <param name="json">Вложение в формате JSON, содержащее данные о фотографии</param>
		/// <param name="type">Тип размера, представленный одной буквой</param>
		public static string[] GetSize(this JToken json, string type)
		{
			// The JSON must be an array of size entries. The first entry whose "type" equals the
			// given letter wins.
			return json.Where(r => (string)r["type"] == type).Select(r => new[] { (string)r["src"], (string)r["width"], (string)r["height"] }).FirstOrDefault();
		}

		/// <summary>
		/// Вычисляет левый отступ для попапа.
		/// </summary>
		/// <param name="x">Левый отступ относительно правого угла оригинального элемента</param>
		public static double GetPopupLeft(double x)
		{
			if (Services.Menu.Bar.Current.Visibility == Visibility.Visible)
				x += 90;
			return x;
		}

		/// <summary>
		/// Функция реализует переход между страницами из <b>соответствующих</b> кликов на левом меню GALDELIX.NET.
		/// </summary>
		/// <param name="clearing">true - если требуется полная очистка стека</param>
		public static void NavigateMenu(Type page, object tag, bool clearing, bool fromMenu = false)
		{
			if (clearing)
			{
				// Selecting News again while the cached news page is already current only resets
				// it if it is the sole page. Otherwise it animates and the stack is cleared.
				if (page == typeof(NewsPage) && StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(NewsPage) && StaticObjects.RootFrame.CurrentPage.Page == StaticObjects.newsPage)
				{
					if (StaticObjects.RootFrame.Pages.Count == 1)
					{
						((NewsPage)StaticObjects.RootFrame.CurrentPage.Page).Reset();
						return;
					}

					((NewsPage)StaticObjects.RootFrame.CurrentPage.Page).NavigationAnim();
				}

				if (page == typeof(MessagesPage) && StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(MessagesPage) && StaticObjects.RootFrame.CurrentPage.Page == StaticObjects.messagesPage)
				{
					if (StaticObjects.RootFrame.Pages.Count == 1)
					{
						((MessagesPage)StaticObjects.RootFrame.CurrentPage.Page).HeaderOnTapped(null, null);
						return;
					}

					((MessagesPage)StaticObjects.RootFrame.CurrentPage.Page).NavigationAnim();
				}

				// The stack is cleared before the menu code is chosen. The code maps the page type
				// to the Tag used on the menu items.
				ClearStack(page);

				string s = "";
				if (page == typeof(MessagesPage))
					s = "messages";
				if (page == typeof(FriendsPage))
					s = "friends";
				if (page == typeof(CommunitiesPage))
					s = "groups";
				if (page == typeof(GALDELIX.Interface.Photos.PhotosPage))
					s = "photo";
				if (page == typeof(GALDELIX.Interface.Videos.VideosPage))
					s = "video";
				if (page == typeof(AudiosPage))
					s = "audio";
				if (page == typeof(GALDELIX.Interface.Bookmarks))
					s = "bookmarks";
				if (page == typeof(FeedbackPage))
					s = "feedback";
				if (page == typeof(NewsPage))
					s = "news";
				if (page == typeof(ProfilePage))
					s = "profile";

				SetMenuSelection(s);
			}
			else if (fromMenu)
			{
				// From the menu, the cached News and Messages instances are reused only when no
				// page of that type is already in the stack.
				if (page == typeof(NewsPage) || page == typeof(MessagesPage))
				{
					if (!StaticObjects.RootFrame.Pages.Any(p => p.Type == page))
						StaticObjects.RootFrame.Navigate(page, tag, page == typeof(NewsPage) ? StaticObjects.newsPage : StaticObjects.messagesPage);
					else
						StaticObjects.RootFrame.Navigate(page, tag, null);

					return;
				}
			}
			
			StaticObjects.RootFrame.Navigate(page, tag, null);
		}

		/// <summary>
		/// Извлекает идентификатор материала из строковой записи.
		/// </summary>
		/// <param name="owner">true - извлечь идентификатор категории</param>
		/// <returns></returns>
		public static string GetMaterialId(string s, bool owner = true)
		{
			// For "12_34_56", owner gives "12" and otherwise gives "34". The input must contain
			// '_' or Remove throws.
			if (owner)
				return s.Remove(s.IndexOf('_'));

			string id = s.Remove(0, s.IndexOf('_') + 1);
			if (id.Contains("_"))
				id = id.Remove(id.IndexOf('_'));
			return id;
		}

		/// <summary>
		/// Получает имя и фамилию пользователя из объекта JSON.
		/// </summary>
		/// <param name="names">Объект JSON</param>
		/// <param name="add">Приставка к словам first_name и last_name. Таким образом при указании значения в параметре, к каждому ключу будет прибавлен знак подчеркивания (_) и указанный текст</param>
		/// <returns></returns>
		public static string GetName(this JToken names, string add = null)
		{
			var first = (string)names["first_name" + (add == null ? "" : "_" + add)];
			if (first == null)
				return null;
			// With add = "gen", the keys read are first_name_gen and last_name_gen. A missing
			// first name returns null.
			return first + ' ' + (string)names["last_name" + (add == null ? "" : "_" + add)];
		}

		/// <summary>
		/// Получает подходящую аву.
		/// </summary>
		/// <param name="avas">JSON объект, содержащий в себе все данные об какой-либо аве</param>
		/// <param name="size">Размер авы, который будет прибавлен к параметру photo_</param>
		/// <param name="user">Является ли автором пользователем (если нет, то группой)</param>
		/// <returns></returns>
		public static BitmapImage GetAva(this JToken avas, string size = "100", bool user = true, bool micro = false)
		{
			BitmapImage ava = null;

			// s is the size requested from JSON and u is the placeholder suffix. "60" reads
			// photo_100 and "max" uses 200 placeholders.
			string s = size;
			string u = size;
			if (s == "60")
				s = "100";
			if (u == "max")
				u = "200";
			// On scaled screens a larger source is requested, 50→100 and 100→max (groups get 200).
			// This is skipped for micro avatars and for the 60 size.
			if (!micro && u != "60" && StaticObjects.Window.Scale != 100)
				switch (s)
				{
					case "50":
						s = "100";
						break;
					case "100":
						if (u != "60")
							s = user ? "max" : "200";
						break;
				}

			// Links containing "camera_"/"community_" (or "deactivated_") are swapped for local
			// placeholders. A missing key also gets the ban placeholder.
			if (avas["photo_" + s] != null)
				if (user)
				{
					string link = (string)avas["photo_" + s];
					if (link.Contains("camera_"))
						ava = ImagesCache.Get("Holders/user" + u, false);
					if (link.Contains("deactivated_"))
						ava = ImagesCache.Get("Holders/ban" + u, false);
					if (ava == null)
						ava = ImagesCache.Get(link, false);
				}
				else
				{
					string link = (string)avas["photo_" + s];
					if (link.Contains("community_"))
						ava = ImagesCache.Get("Holders/group" + u, false);
					if (link.Contains("deactivated_"))
						ava = ImagesCache.Get("Holders/ban" + u, false);
					if (ava == null)
						ava = ImagesCache.Get(link, false);
				}
			else
				ava = ImagesCache.Get("Holders/ban" + u, false);

			return ava;
		}

		/// <summary>
		/// Получает размер одного куска 4 х 4 из всей фотографии для заполнения экрана на всех пропорциях.
		/// </summary>
		/// <param name="b">кол-во фото верт. и гориз. на один экран</param>
		public static int GetPartion(int b)
		{
			// Scales b with the content area relative to the 1049088-pixel reference used as the
			// divisor.
			return Convert.ToInt32(b * StaticObjects.Window.ContentWidth * StaticObjects.Window.Height / 1049088);
		}

		/// <summary>
		/// Конвертация продолжительности аудиозаписи из секунд в человекочитаемый формат (12:44).
		/// </summary>
		public static string Duration(string dur, bool can_0 = false)
		{
			string result = "";
			string hours, minutes, seconds;

			if (dur == "0")
			{
				if (can_0)
					return "0:00";

				return "";
			}

			// Any fractional part is cut off. For example, "125.7" becomes 125 s, shown as "2:05".
			// 3725 s gives "1:02:05", since minutes are padded only when hours are present.
			if (dur.Contains('.'))
				dur = dur.Remove(dur.IndexOf('.'));
			if (dur.Contains(','))
				dur = dur.Remove(dur.IndexOf(','));

			TimeSpan d = TimeSpan.FromSeconds(long.Parse(dur));
			hours = (d.Hours + d.Days * 24).ToString();
			minutes = d.Minutes.ToString();
			seconds = d.Seconds.ToString();

			if (hours != "0")
				result = hours + ":";

			// '&' here is a non-short-circuit logical AND. Both sides are always evaluated.
			if (minutes.Length <= 1 & result != "")
				result += "0" + minutes + ":";
			else
				result += minutes + ":";

			if (seconds.Length <= 1)
				result += "0" + seconds;
			else
				result += seconds;

			return result;
		}

		/// <summary>
		/// Функция, создающая привязку одного параметра к другому среди элементов интерфейса.
		/// </summary>
		/// <param name="Source">Откуда брать данные для привязки</param>
		/// <param name="Target">Кому их давать</param>
		/// <param name="PropertyName">Имя параметра источника</param>
		/// <param name="Property">Параметр</param>
		public static void CreateBinding(Object Source, DependencyObject Target, String PropertyName, DependencyProperty Property)
		{
			var binding = new Windows.UI.Xaml.Data.Binding();
			binding.Source = Source;
			binding.Path = new PropertyPath(PropertyName);
			binding.Mode = Windows.UI.Xaml.Data.BindingMode.OneWay;
			binding.UpdateSourceTrigger = Windows.UI.Xaml.Data.UpdateSourceTrigger.PropertyChanged;

			Windows.UI.Xaml.Data.BindingOperations.SetBinding(Target, Property, binding);
		}

		/// <summary>
		/// Преобразовывает текст для вывода на экран. Заместо &amp;amp и &amp;lt с &amp;gt пишет человекочитаемый текст &amp;, &lt; и &gt;
		/// </summary>
		public static string ToViewText(this string s, TextWrapping w = TextWrapping.NoWrap)
		{
			s = WebUtility.HtmlDecode(s);
			if (w == TextWrapping.NoWrap)
				s = s.Replace("\n", " ");
			return s;
		}

		/// <summary>
		/// Конвертирует Unix Time в читаемый текст изменения (сегодня в 18:30, 10 октября и т. д.).
		/// </summary>
		/// <param name="up">Будет ли слово начинаться с большой буквы</param>
		/// <param name="can_express">За последние 4 часа писать точное время, на пример "3 часа назад"</param>
		public static string CalcDateWas(this string unix, bool up, bool can_express = true)
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);
			DateTime now = DateTime.Now;
			string result;

			// Unix seconds are interpreted as UTC. "now" is local, and both are compared in local
			// time.
			double sortDate = double.Parse(unix);

			epoch = epoch.AddSeconds(sortDate);
			DateTime date = epoch.ToLocalTime();
			TimeSpan passed = now - date;

			if (can_express && passed.TotalHours <= 4)
			{
				if (passed.TotalMinutes < 60)
				{
					// Counts between 5 and 20 minutes always use minuteAgo3. Outside that range,
					// the plural form comes from GetPadegedPhrase.
					if (Math.Round(passed.TotalMinutes) <= 1)
						result = Localizations.minuteAgo1;
					else if (Math.Round(passed.TotalMinutes) < 5 || Math.Round(passed.TotalMinutes) > 20)
						result = GetPadegedPhrase(Convert.ToInt32(passed.TotalMinutes), Localizations.minuteAgo1, Localizations.minuteAgo2, Localizations.minuteAgo3);
					else result = Convert.ToInt32(passed.TotalMinutes) + " " + Localizations.minuteAgo3;
				}
				else
				{
					if (Math.Round(passed.TotalHours) == 1)
						result = Localizations.hourAgo1;
					else
						result = Convert.ToInt32(passed.TotalHours) + " " + Localizations.hourAgo2;
				}
			}
			else if (date.Year == now.Year)
			{
				if (date.Day == now.Day && date.Month == now.Month)
					result = Localizations.todayAt + " " + date.ToString("t");
				else
				{
					result = date.ToString("M") + " " + Localizations.At + " " + date.ToString("t");
					// "Yesterday" is only detected within the same month. The 1st of a month never
					// recognises the last day of the previous month.
					if (date.Day == now.Day - 1 && date.Month == now.Month)
						result = Localizations.yesterdayAt + " " + date.ToString("t");
				}
			}
			else
			{
				result = date.ToString("D");
				if (result.Contains(","))
					result = result.Remove(0, result.IndexOf(',') + 2);
				if (result.EndsWith(" г."))
					result = result.Remove(result.Length - 3);
			}

			if (up)
				result = result[0].ToString().ToUpper() + result.Remove(0, 1);

			return result;
		}

		/// <summary>
		/// Добавляет текст к строке с разделителем.
		/// </summary>
		/// <returns></returns>
		public static string AddToPoint(this string basis, string adding, string separator = ",")
		{
			if (basis == "")
				return adding;
			return basis + separator + adding;
		}

		/// <summary>
		/// Осуществляет выход пользователя из аккаунта.
		/// </summary>
		public static async Task LogOut()
		{
			if (Services.Menu.Bar.Current.bdays != null)
			{
				Services.Menu.Bar.Current.buttons.Children.Remove(Services.Menu.Bar.Current.bdays);
				Services.Menu.Bar.Current.bdays = null;
			}

			Services.Menu.Full left = (Services.Menu.Full)Services.Menu.Full.Left.Child;
			Services.Menu.Full top = (Services.Menu.Full)(object)Services.Menu.Full.Top.Content;
			if (left.bdays != null)
			{
				left.gen.Children.Remove(left.bdays);
				left.bdays = null;
			}
			if (top.bdays != null)
			{
				top.gen.Children.Remove(top.bdays);
				top.bdays = null;
			}

			// Incrementing the session counter lets pending async work from the old account
			// recognise it is stale.
			StaticObjects.AuthSession++;
			StaticObjects.newsPage = null;
			StaticObjects.messagesPage = null;

			SettingsDebug.IsDebugUser = 0;

			Functions.ClearStack(null);
			AudioBar.Hide();
			AudioPlayer.ReInitializeAudioPlayer();
			Notifications.Disconnect();

			// Credentials are cleared before the settings and cache are wiped, which also ends
			// UpdateBios retries.
			API.Secret = null;
			API.UserId = null;
			API.AccessToken = null;
			API.Https = false;

			// The matching keys are copied with ToList first, so removing them does not disturb the
			// enumeration.
			foreach (string key in StaticObjects.AppSet.Keys.Where(key => key.StartsWith("Account_")).ToList()) // очищаем в хранилище данные авторизации.
				((IDictionary<string, Object>) StaticObjects.AppSet).Remove(key);

			ClearTile(); // очистка плиток и баджей.

			// Only files in the temp folder root are deleted. Subfolders such as map data are left
			// alone.
			IReadOnlyList<StorageFile> temp = await ApplicationData.Current.TemporaryFolder.GetFilesAsync(); // очищаем кэш
			foreach (StorageFile file in temp)
				await file.DeleteAsync();

			StaticObjects.RootFrame.Navigate(typeof(Authorization), null);

			SetMenuSelection(null);
		}

		/// <summary>
		/// Получает ключ из словаря по значению.
		/// </summary>
		public static string KeyByValue(Dictionary<string, string> dict, string value)
		{
			List<string> lst = dict.Values.ToList();
			// If several keys share the value, the key of the first occurrence is returned. If
			// none match, the result is null.
			return lst.Where(v => v == value).Select(v => dict.Keys.ToList()[lst.IndexOf(v)]).FirstOrDefault();
		}

		/// <summary>
		/// Осуществляет выпадающий список жалоб и отправляет ее при успехе.
		/// </summary>
		/// <param name="mode">video, video_comment, photo, photo_comment, post, post_comment</param>
		/// <param name="ids">идентификаторы материала: для фотографий и видеозаписей в формате oid_id, для комментариев pid_id, для стены oid_pid или oid_cid (с учетом комментариев), для пользователей uid (формат последний не реализован)</param>
		/// <param name="pos">порция меню - FrameworkElement для вознесения меню к элементу</param>
		/// <param name="rct">порция меню - Rect для вознесения меню к области</param>
		public static async Task<bool> ReportMaterial(string mode, string ids, FrameworkElement pos, bool need_margin = false, Rect rct = default)
		{
			bool result = false;
			string reason = null;
			try
			{
				// Each menu item maps to a reason code. vars[1] holds the chosen code, and the
				// explicit rect is used only when pos is null.
				string[] vars = await SelectionMenu.ShowAsync(pos, new Dictionary<string, string> { { Localizations.ReportSpam, "0" }, { Localizations.VerbalAbuse, "6" }, { Localizations.AdultContent, "5" }, { Localizations.DrugsAdvocacy, "4" }, { Localizations.ChildPornography, "1" }, { Localizations.Extremism, "3" } }, pos == null ? rct : new Rect(), need_margin);
				if (vars != null)
					reason = vars[1];

				if (reason != null)
				{
					switch (mode)
					{
						case "video":
							// ids is split at its first '_': the owner is before it and the item
							// id is after it. Unknown modes still show the "sent" message.
							await API.video.report(ids.Remove(ids.IndexOf('_')), ids.Remove(0, ids.IndexOf('_') + 1), reason);
							break;
						case "video_comment":
							await API.video.reportComment(ids.Remove(ids.IndexOf('_')), ids.Remove(0, ids.IndexOf('_') + 1), reason);
							break;
						case "photo":
							await API.photos.report(ids.Remove(ids.IndexOf('_')), ids.Remove(0, ids.IndexOf('_') + 1), reason);
							break;
						case "photo_comment":
							await API.photos.reportComment(ids.Remove(ids.IndexOf('_')), ids.Remove(0, ids.IndexOf('_') + 1), reason);
							break;
						case "post":
							await API.wall.reportPost(ids.Remove(ids.IndexOf('_')), ids.Remove(0, ids.IndexOf('_') + 1), reason);
							break;
						case "post_comment":
							await API.wall.reportComment(ids.Remove(ids.IndexOf('_')), ids.Remove(0, ids.IndexOf('_') + 1), reason);
							break;
					}

					await Functions.GetSimpleMessage(Localizations.Long_ReportWasSended).ShowAsync();
					result = true;
				}
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// Очищает стек страниц до начальной позиции. Так же может выполнять очистку верхнего меню до начальной страницы.
		/// </summary>
		public static void ClearStack(Type newPage)
		{
			// Every page is destroyed before the stack is emptied. The current page also gets one
			// last NavigatingFrom.
			foreach (AdvancedPage.Description p in StaticObjects.RootFrame.Pages)
				p.Page.RunDestruction();
			if (StaticObjects.RootFrame.HasCurrentPage)
				try
				{
					StaticObjects.RootFrame.CurrentPage.Page.OnNavigatingFrom(newPage == null ? null : new AdvancedFrame.NavigatingCancelEventArgs { PageType = newPage });
				}
				catch
				{
				}
			// Bumping ClearingSession lets pending navigation work detect that the stack was
			// reset.
			StaticObjects.RootFrame.ClearingSession++;
			StaticObjects.RootFrame.Pages.Clear();
			StaticObjects.RootFrame.CurrentIndex = -1;
		}

		/// <summary>
		/// Получает падеж слова. p1 - 1 объект, p2 - 2 объекта, p3 - много объектов.
		/// </summary>
		public static string GetPadegedPhrase(int i, string p1, string p2, string p3)
		{
			string num = i.ToString();
			// Zero always gives "No <many>". English uses the singular only for 1 (and negatives).
			if (i == 0)
				return Localizations.No + " " + p3;

			if (API.Lang == "en")
				return i <= 1 ? num + " " + p1 : num + " " + p3;

			// Russian plural rules: 11–14 (tens digit 1) take p3, a last digit of 1 takes p1 (21 →
			// p1), and 2–4 take p2 (23 → p2).
			if (i > 9)
			{
				if (num[num.Length - 2] != '1')
				{
					if (num[num.Length - 1] == '1')
						return num + " " + p1;
					if (num[num.Length - 1] == '2' | num[num.Length - 1] == '3' | num[num.Length - 1] == '4')
						return num + " " + p2;
				}
			}
			else
			{
				if (num[num.Length - 1] == '1')
					return num + " " + p1;
				if (num[num.Length - 1] == '2' | num[num.Length - 1] == '3' | num[num.Length - 1] == '4')
					return num + " " + p2;
			}

			return num + " " + p3;
		}

		/// <summary>
		/// Проверяет нужно ли скрывать левое меню для ширины окна пользователя.
		/// </summary>
		public static void CheckBar(Type tp, bool need_invoke = true)
		{
			if (GALDELIX.Common.Services.Menu.Bar.Current == null)
				return;

			bool first = StaticObjects.Window.MenuShowed;

			// The side menu is shown only at 768 px or wider, and never on the Authorization page.
			bool l = StaticObjects.Window.Width >= 768;
			if (tp == typeof(Authorization))
				l = false;

			if (!l)
			{
				StaticObjects.Window.MenuShowed = false;
				Services.Menu.Bar.Current.Visibility = Visibility.Collapsed;

				Services.Menu.Full.HideAll(false);
				
				if (tp != typeof (Authorization))
				{
					// The hint is centred: half the width minus 39. The 45 px offset never applies
					// here, because the bar was collapsed just above.
					Training.Show(StaticObjects.InputMode != "touch" ? Localizations.Long_TrainingsTopBarByMouse : Localizations.Long_TrainingsTopBarByTouch, new Thickness(Math.Round(StaticObjects.Window.Width / 2) - 39 + (Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 45 : 0), 15, 0, 0), "topbar", VerticalAlignment.Top, false, HorizontalAlignment.Left);
				}
			}
			else
			{
				Services.Menu.Bar.Current.Visibility = Visibility.Visible;
				StaticObjects.Window.MenuShowed = true;
			}

			// Changed is raised only when the menu's visibility actually changed.
			if (need_invoke && first != StaticObjects.Window.MenuShowed)
				StaticObjects.Window.Changed(null, null);
		}

		/// <summary>
		/// Управляет установкой выделения пунктов левого меню.
		/// </summary>
		public static async void SetMenuSelection(string code)
		{
			// Waits until all three menus exist, checking every 100 ms, because selection may be
			// requested during startup.
			while (Services.Menu.Bar.Current == null || Services.Menu.Full.Left == null || Services.Menu.Full.Top == null)
				await Task.Delay(100); // ждем, может быть еще загрузится.

			// In the bar, the code is the first element of an object[] Tag. In the full menus, Tag
			// is the string itself. A null code clears every highlight.
			foreach (Grid g in Services.Menu.Bar.Current.buttons.Children.Cast<FrameworkElement>().Where(b => b.GetType() == typeof(Grid) && ((Grid)b).Children[0].GetType() == typeof(Grid)).Cast<Grid>())
			{
				g.Children[0].Visibility = Visibility.Collapsed;

				if (code != null && (string)((object[])g.Tag)[0] == code)
					g.Children[0].Visibility = Visibility.Visible;
			}
			StackPanel p = (StackPanel)((ScrollViewer)((Services.Menu.Full)Services.Menu.Full.Left.Child).Children[0]).Content;

			foreach (Grid g in p.Children.Cast<UIElement>().Where(b => b.GetType() == typeof(Grid)).Cast<Grid>().Where(b => b.Children[0].GetType() == typeof(Grid)).Cast<Grid>())
			{
				g.Children[0].Visibility = Visibility.Collapsed;

				if (code != null && (string)g.Tag == code)
					g.Children[0].Visibility = Visibility.Visible;
			}

			p = (StackPanel)((ScrollViewer)((Panel)(object)Services.Menu.Full.Top.Content).Children[0]).Content;
			foreach (Grid g in p.Children.Cast<UIElement>().Where(b => b.GetType() == typeof(Grid)).Cast<Grid>().Where(b => b.Children[0].GetType() == typeof(Grid)).Cast<Grid>())
			{
				g.Children[0].Visibility = Visibility.Collapsed;

				if (code != null && (string)g.Tag == code)
					g.Children[0].Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Конвертирует длинное число в читаемый вид. На пример "12 981 561".
		/// </summary>
		public static string AsLongNumber(this string s, bool standart = true)
		{
			char sep = ' ';
			if (API.Lang == "en")
				sep = ',';

			string add = "";
			if (!standart)
			{
				// With standart false, everything from the first space on is kept aside. For
				// example, "12981561 views" formats the digits and then adds " views" back.
				add = s.Remove(0, s.IndexOf(' '));
				s = s.Remove(s.IndexOf(' '));
			}

			int count = 0;
			string result = "";
			for (int i = s.Length - 1; i >= 0; i--)
			{
				result = result.Insert(0, s[i].ToString());
				count++;
				// A separator is added before each group of three digits. One added before the
				// first digit is removed afterwards, for example ",123,456" becomes "123,456".
				// Empty input throws.
				if (count == 3)
				{
					result = result.Insert(0, sep.ToString());
					count = 0;
				}
			}
			if (result[0] == ' ' | result[0] == ',') result = result.Remove(0, 1);

			if (!standart)
				result += add;

			return result;
		}

		/// <summary>
		/// Получает реальный размер элемента с помощью обновления раскладки.
		/// </summary>
		public static Size GetRealSize(this FrameworkElement element)
		{
			Thickness t = element.Margin;
			// The margin is dropped while measuring so DesiredSize reflects only the element
			// itself, then restored.
			element.Margin = new Thickness(0, 0, 0, 0);
			element.Measure(new Size(Double.MaxValue, Double.MaxValue));
			Size result = element.DesiredSize;
			element.Margin = t;

			return result;
		}

		/// <summary>
		/// Получает реальную позицию элемента с учетом различных масштабирований.
		/// </summary>
		public static Point GetRealPosition(this FrameworkElement element)
		{
			Point r = element.TransformToVisual(null).TransformPoint(new Point());
			if (StaticObjects.Window.IsCustomScaling)
			{
				// Converts scaled screen coordinates back to 100% units. For example, X=280 at
				// 140% gives 200.
				r.X = r.X / StaticObjects.Window.Scale * 100;
				r.Y = r.Y / StaticObjects.Window.Scale * 100;
			}
			return r;
		}

		/// <summary>
		/// Получает размеры и позицию элемента с учетом различных масштабирований.
		/// </summary>
		public static Rect GetRealRect(this FrameworkElement element)
		{
			if (element == null)
				return new Rect();

			Point r = element.TransformToVisual(null).TransformPoint(new Point());
			// The top is moved up 5 px so popups anchored to it keep a gap.
			r.Y -= 5;
			if (StaticObjects.Window.IsCustomScaling)
			{
				r.X = r.X / StaticObjects.Window.Scale * 100;
				r.Y = r.Y / StaticObjects.Window.Scale * 100;
			}
			return new Rect(r, new Size(element.ActualWidth, element.ActualHeight));
		}

		/// <summary>
		/// Создает событие догрузки новыми порциями информации в ScrollViewer.
		/// </summary>
		public static void CreateProloading(this ScrollViewer viewer, EventHandler<ScrollViewerViewChangingEventArgs> handler, bool vertical = false, bool inverse = false)
		{
			viewer.ViewChanging += (o, e) =>
			{
				if (!vertical)
				{
					double e_offset = e.NextView.HorizontalOffset;
					// Further data loads once scrolling forward gets within three window-lengths
					// of the end. In inverse mode this happens within three lengths of the start.
					if (e_offset > viewer.HorizontalOffset && e_offset > viewer.ScrollableWidth - StaticObjects.Window.Width * 3)
						handler(o, e);
				}
				else
				{
					bool ok = false;
					double e_offset = e.NextView.VerticalOffset;

					if (!inverse && e_offset > viewer.VerticalOffset && e_offset > viewer.ScrollableHeight - StaticObjects.Window.Height * 3)
						ok = true;
					if (inverse && e_offset < viewer.VerticalOffset && e_offset < StaticObjects.Window.Height * 3)
						ok = true;

					if (ok)
						handler(o, e);
				}
			};
		}

		/// <summary>
		/// Код, проверяющий пришедшую ссылку.
		/// </summary>
		public static string CheckUrl(JToken p)
		{
			// A null, non-string or empty link falls back to the site root, using https when the
			// API is in HTTPS mode.
			if (p == null || p.Type != JTokenType.String || (string)p == "")
				return "http" + (API.Https ? "s" : "") + "://vk.com";
			return (string)p;
		}

		/// <summary>
		/// Получает текущее время в формате Unix Time со смещением в секундах.
		/// </summary>
		public static string GetUnixTime(int offset = 0)
		{
			return Math.Round((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + offset).ToString();
		}

		/// <summary>
		/// Отлавливает нажатие клавиш для управления плавной прокруткой.
		/// </summary>
		/// <param name="popup">Если задан попап, то управление будет работать на попапами</param>
		/// <param name="page">Если задана страница, то управление будет работать на всей страницей</param>
		public static void ScrollByKey(this ScrollViewer viewer, AcceleratorKeyEventArgs e, AdvancedPopup popup = null, AdvancedPage page = null)
		{
			if (viewer == null || StaticObjects.RootFrame == null)
				return;

			if (popup != null && !IsTopPopup(popup))
				return;

			// Page scrolling reacts only when this page is current and no overlay sits above the
			// AntiPane.
			if (popup == null && (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != page || ((Grid)(Services.Menu.Bar.Current.Parent)).Children[((Grid)(Services.Menu.Bar.Current.Parent)).Children.Count - 1].GetType() != typeof(AntiPane)))
				return;

			var focusedElement = FocusManager.GetFocusedElement();
			// In text inputs, only PageUp/PageDown scroll. All other keys stay with the editor.
			if (focusedElement != null && e.VirtualKey != Windows.System.VirtualKey.PageDown && e.VirtualKey != Windows.System.VirtualKey.PageUp)
				if (focusedElement.GetType() == typeof(TextBox) || focusedElement.GetType() == typeof(PasswordBox) || focusedElement.GetType() == typeof(EmojiTextBox) || focusedElement.GetType() == typeof(RichEditBox) || focusedElement.GetType() == typeof(PageSearchBox) || e.Handled)
					return;

			if (e.EventType == Windows.UI.Core.CoreAcceleratorKeyEventType.KeyDown)
			{
				// Marking the event handled stops other listeners from scrolling again.
				e.Handled = true;

				viewer.UpdateLayout();
				if (viewer.VerticalScrollMode != ScrollMode.Disabled)
				{
					if (e.VirtualKey == Windows.System.VirtualKey.PageDown || e.VirtualKey == Windows.System.VirtualKey.Down)
						viewer.ChangeView(null, viewer.VerticalOffset + viewer.ActualHeight, null);
					if (e.VirtualKey == Windows.System.VirtualKey.PageUp || e.VirtualKey == Windows.System.VirtualKey.Up)
						viewer.ChangeView(null, viewer.VerticalOffset - viewer.ActualHeight, null);
					if (e.VirtualKey == Windows.System.VirtualKey.Home)
						viewer.ChangeView(null, 0, null);
					if (e.VirtualKey == Windows.System.VirtualKey.End)
						viewer.ChangeView(null, viewer.ScrollableHeight, null);
				}
				if (viewer.HorizontalScrollMode != ScrollMode.Disabled)
				{
					if (e.VirtualKey == Windows.System.VirtualKey.PageDown || e.VirtualKey == Windows.System.VirtualKey.Right)
						viewer.ChangeView(viewer.HorizontalOffset + viewer.ActualWidth, null, null);
					if (e.VirtualKey == Windows.System.VirtualKey.PageUp || e.VirtualKey == Windows.System.VirtualKey.Left)
						viewer.ChangeView(viewer.HorizontalOffset - viewer.ActualWidth, null, null);
					if (e.VirtualKey == Windows.System.VirtualKey.Home)
						viewer.ChangeView(0, null, null);
					if (e.VirtualKey == Windows.System.VirtualKey.End)
						viewer.ChangeView(viewer.ScrollableWidth, null, null);
				}
			}
		}

		/// <summary>
		/// The orientation the pages lay posts out for: the view's own in full screen, otherwise
		/// always landscape, so only a full-screen rotation counts as an orientation change.
		/// </summary>
		public static ApplicationViewOrientation GetLayoutOrientation()
		{
			var view = ApplicationView.GetForCurrentView();
			return view.IsFullScreen ? view.Orientation : ApplicationViewOrientation.Landscape;
		}

		/// <summary>
		/// Получает идентификатор устройства. Шифрованные данные.
		/// </summary>
		public static string GetDeviceId()
		{
			// The token is package-specific, so other apps get different values on the same
			// device.
			return CryptographicBuffer.EncodeToBase64String(Windows.System.Profile.HardwareIdentification.GetPackageSpecificToken(null).Id);
		}
		
		/// <summary>
		/// Очищает временную папку приложения, кроме данных Bing.Maps.
		/// </summary>
		public static async void ClearTemp()
		{
			try
			{
				IReadOnlyList<IStorageItem> roaming = await ApplicationData.Current.TemporaryFolder.GetItemsAsync();
				for (int i = 0; i < roaming.Count; i++)
				{
					if (roaming[i].Name == "Bing.Maps")
						continue;

					await roaming[i].DeleteAsync();
					// Deleting an item does not shrink the snapshot list, so the loop simply moves on
					// to the next index.
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Runs the action on the object and hands the object back, so an object can be set up
		/// inside the expression that makes it.
		/// </summary>
		public static T Apply<T>(this T e, Action<T> a)
		{
			a(e);
			return e;
		}

		/// <summary>
		/// Turns the window's input off while a request blocks it, and back on.
		/// </summary>
		public static void ChangeEnabling(bool enabled)
		{
			StaticObjects.root.IsHitTestVisible = enabled;
			if (enabled)
				AntiPane.Run();
		}

		/// <summary>
		/// Stops the viewer's inertia, so a jump made by ChangeView lands at once.
		/// </summary>
		public static void DisableAnimation(this ScrollViewer viewer)
		{
			viewer.IsScrollInertiaEnabled = false;
		}

		public static void EnableAnimation(this ScrollViewer viewer)
		{
			viewer.IsScrollInertiaEnabled = true;
		}

		/// <summary>
		/// Получить значение по ключу из словаря.
		/// </summary>
		public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
		{
			TValue result;
			if (!dictionary.TryGetValue(key, out result))
				return default(TValue);
			return result;
		}
	}

	/// <summary>
	/// Functions.IsTopPopup in the form popup.IsTopPopup().
	/// </summary>
	public static class PopupExtensions
	{
		public static bool IsTopPopup(this FrameworkElement popup) => Functions.IsTopPopup(popup);
	}
}
