/*
 * Runs the app's lifecycle: start-up, resume, search, protocol and share activations, the settings
 * charm, global keyboard shortcuts and a repeating online/status refresh. OnLaunched waits for the
 * window, sets up crash reporting and the root content, picks the language, starts the refresh
 * loop and navigates to the messages or sign-in page. SetOnliner makes one batched API call,
 * stores the account, counters and sticker data in StaticObjects, then calls itself again after a
 * delay. StaticObjects.AppSession is the shared counter that ends older refresh loops: Resuming
 * increments it, and a loop stops once its captured value no longer matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Globalization;
using Windows.Graphics.Display;
using Windows.System;
using Windows.System.UserProfile;
using Windows.UI.ApplicationSettings;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Notifications;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Networking.BackgroundTransfer;
using Windows.UI;
using Windows.Media.Core;
using Newtonsoft.Json.Linq;
using HockeyApp;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Search;

namespace GALDELIX
{
    /// <summary>
    /// Предоставляет зависящее от приложения поведение, дополняющее класс Application по умолчанию.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// Read once, when the class is first used; a missing setting yields null, which falls back
        /// to false.
        /// </summary>
        public static bool PushDisabled = (bool?)StaticObjects.AppSet["Debug_PushDisabled"] ?? false;
        /// <summary>
        /// Set by OnLaunched after the window is activated; OnSearchActivated waits for it, and
        /// InitializeHockeyApp returns early once it is true.
        /// </summary>
        public static bool IsLaunched = false;
        /// <summary>
        /// Set when the app is activated as a share target.
        /// </summary>
        public static bool IsSharing = false;
        public static bool IsInitialized = false;
        /// <summary>
        /// The constructor wires the Resuming handler and the debug overlays. Both overlays read
        /// app settings and stay off when a setting is absent.
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            this.Resuming += (o, e) =>
            {
                // Bumping the session ends any refresh loop started before the suspend. For
                // example, a loop that captured session 3 sees 4 here and stops at its next check,
                // so only the loop started on the following lines keeps running.
                StaticObjects.AppSession++;
                Brushes.Update();
                // push is false on resume, so the notification registration, the birthday list and
                // the debug-user check are skipped.
                SetOnliner(false);

                // Every open messages page and news page gets its updating_session bumped before
                // its poller is restarted, the same counter pattern as AppSession.
                foreach (var page in StaticObjects.RootFrame.Pages.Where(p => p.Type == typeof(MessagesPage)))
                {
                    ((MessagesPage)page.Page).updating_session++;
                    MessagesLongPoll.LongPollRun((MessagesPage)page.Page, true);
                }

                foreach (var page in StaticObjects.RootFrame.Pages.Where(p => p.Type == typeof(NewsPage)))
                {
                    ((NewsPage)page.Page).updating_session++;
                    ((NewsPage)page.Page).RunUpdater(false);
                }
            };

            Application.Current.DebugSettings.EnableFrameRateCounter = (bool?)StaticObjects.AppSet["Debug_FPS"] ?? false;

            Application.Current.DebugSettings.EnableRedrawRegions = (bool?)StaticObjects.AppSet["Debug_RedrawMap"] ?? false;
        }
        /// <summary>
        /// async void, so the platform does not wait for it. It polls every 100 ms until
        /// StaticObjects.Window is set, because later code, such as the key handler, reads its
        /// width.
        /// </summary>
        protected async override void OnLaunched(LaunchActivatedEventArgs args)
        {
            while(StaticObjects.Window == null) await Task.Delay(100);

            // This runs before IsLaunched is set, so only the first launch configures crash
            // reporting.
            InitializeHockeyApp();

            InputPane.GetForCurrentView().Showing += (o, e) => { e.EnsuredFocusedElementInView = true; }; //Сохранение фокуса поля при вызове сенсорной клавиатуры
            InputPane.GetForCurrentView().Hiding += (o, e) => { e.EnsuredFocusedElementInView = true; };  //Сохранение фокуса поля при скрытии сенсорной клавиатуры

            // The audio player and the cached logo wait until the root element has loaded.
            StaticObjects.root.Loaded += (s, er) => { AudioPlayer.InitializeAudioPlayer(); ImagesCache.Get("logo30", false); };

            // The root must be the window content before Activate, or an empty window would be
            // shown.
            Window.Current.Content = StaticObjects.root;
            Window.Current.Activate();

            IsLaunched = true;
            // Not awaited, but everything before its final Task.Delay runs synchronously. The
            // language is therefore already set when the next line reads the title from
            // Localizations.
            SetLocalization();
            ApplicationView.GetForCurrentView().Title = Localizations.VKApp;

            // The commands are rebuilt each time the settings pane opens, so they reflect the
            // sign-in state at that moment.
            SettingsPane.GetForCurrentView().CommandsRequested += RightBarOpened;

            StaticObjects.RootFrame.Go.SetMenu();

            // However the app was left before, a signed-in user gets the online loop and the
            // messages page; without a token the sign-in page opens.
            if (API.AccessToken != null) SetOnliner(true);
            // A launch from a notification opens what it points at instead.
            if (API.AccessToken != null && !string.IsNullOrEmpty(args.Arguments) && await Notifications.ToastClickedWork(args.Arguments, 1, true)) return;
            StaticObjects.RootFrame.Navigate(API.AccessToken != null ? typeof(MessagesPage) : typeof(Authorization));
        }
        /// <summary>
        /// Signed-out users get nothing. Otherwise it waits until launch has finished and the menu
        /// bar is attached to a parent. The query is shown only when the last child of that Grid is
        /// an AntiPane, the same test the key handler uses.
        /// </summary>
        protected async override void OnSearchActivated(SearchActivatedEventArgs args)
        {
            if (API.AccessToken == null) return;
            while (!IsLaunched || Menu.Bar.Current == null || Menu.Bar.Current.Parent == null) await Task.Delay(100);
            if (((Grid)Menu.Bar.Current.Parent).Children.Last().GetType() == typeof(Common.Controls.AntiPane)) SearchExpress.Show(false, args.QueryText);
        }
        /// <summary>
        /// Global key handler. KeyDown and KeyUp keep StaticObjects.ctrl_pressed and shift_pressed
        /// in step with the physical keys, so other code can test the modifiers. Help works before
        /// sign-in; the other shortcuts need a token.
        /// </summary>
        public static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown)
            {
                if (e.VirtualKey == VirtualKey.Control) StaticObjects.ctrl_pressed = true;

                if (e.VirtualKey == VirtualKey.Shift)   StaticObjects.shift_pressed = true;

                if (Menu.Bar.Current == null) return;

                if (e.VirtualKey == VirtualKey.F1 || e.VirtualKey == VirtualKey.Help)
                {
                    // The support page is opened over https when the current page is the sign-in
                    // page or API.Https is set, and over http otherwise.
                    Links.OpenLink(new Uri("http"+((StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(Authorization)) || API.Https ? "s" : "") + "://vk.com/support?act=new_mobile"), true);
                }

                if (API.AccessToken == null) return;

                // Any exception here, such as the bar's parent not being a Grid, is swallowed, so
                // a key press never ends the handler with an error.
                try
                {
                    var parent = (Grid)Menu.Bar.Current.Parent;
                    if (parent.Children[parent.Children.Count-1].GetType() == typeof(GALDELIX.Common.Controls.AntiPane))
                    {
                        if (e.VirtualKey == VirtualKey.GoHome) Functions.NavigateMenu(typeof(NewsPage), null, false);

                        if (e.VirtualKey == VirtualKey.Favorites) Functions.NavigateMenu(typeof(Interface.Bookmarks), null, false);

                        if (e.VirtualKey == VirtualKey.Search) SearchExpress.Show(false);

                        // The Menu (Alt) key opens the left full menu in windows at least 768
                        // pixels wide. In narrower windows it opens the current page's top app
                        // bar, if the page has one.
                        if (e.VirtualKey == VirtualKey.Menu && !e.KeyStatus.IsMenuKeyDown)
                        {
                            if (StaticObjects.Window.Width >= 768)
                                Menu.Full.ShowLeft();
                            else
                                if (StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page.TopAppBar != null) StaticObjects.RootFrame.CurrentPage.Page.TopAppBar.IsOpen = true;
                        }
                    }
                    else
                    {
                        // When the last child is something other than an AntiPane, the same key
                        // instead closes whichever full menu pane is open.
                        if (e.VirtualKey == VirtualKey.Menu && !e.KeyStatus.IsMenuKeyDown)
                            if (Menu.Full.Top.IsOpen || Menu.Full.Left.IsOpen) Menu.Full.HideAll(false);
                    }
                }
                catch { }
            }

            // Modifier flags are cleared only on KeyUp, so they stay true while the key is held.
            if (e.EventType == CoreAcceleratorKeyEventType.KeyUp)
            {
                if (e.VirtualKey == VirtualKey.Control) StaticObjects.ctrl_pressed = false;
                if (e.VirtualKey == VirtualKey.Shift)   StaticObjects.shift_pressed = false;
            }
        }
        /// <summary>
        /// The list is cleared first, then filled with the community link, which opens a profile
        /// page with a fixed id, and the support link. Settings is added only when signed in.
        /// </summary>
        private static void RightBarOpened(SettingsPane sender, SettingsPaneCommandsRequestedEventArgs e)
        {
            e.Request.ApplicationCommands.Clear();
            e.Request.ApplicationCommands.Add(new SettingsCommand(Guid.NewGuid(), Localizations.OfficialCommunity, o => { StaticObjects.RootFrame.Navigate(typeof(Interface.Profile.ProfilePage), "-55666643"); }));
            e.Request.ApplicationCommands.Add(new SettingsCommand(Guid.NewGuid(), Localizations.Support, o => { Links.OpenLink(new Uri("http" + ((StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(Authorization)) || API.Https ? "s" : "") + "://vk.com/support?act=new_mobile"), true); }));
            if (API.AccessToken != null)
                e.Request.ApplicationCommands.Add(new SettingsCommand(Guid.NewGuid(), Localizations.Settings, o => { Functions.OpenSettingsFlyout(0); }));
        }
        /// <summary>
        /// A saved Settings_Language always wins. Otherwise the region picks the language and the
        /// result is saved, so the next start takes the first branch. The delay is the only await,
        /// so callers that await get a task that completes after it.
        /// </summary>
        public async static Task SetLocalization()
        {
            var language = (string)StaticObjects.AppSet["Settings_Language"];
            if (language != null)
            {
                ApplicationLanguages.PrimaryLanguageOverride = language;
                API.Lang = language;
            }
            else
            {
                var force = false;
                var region = RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLower();
                // For example, region "KZ" lowers to "kz" and selects Russian; "by" selects
                // Belarusian and "ua" Ukrainian. These checks use non-short-circuit |, so every
                // comparison is evaluated.
                if (region == "az" | region == "am" | region == "kg" | region == "md" | region == "tj" | region == "tm" | region == "uz" | region == "ru" | region == "kz")
                {
                    StaticObjects.AppSet["Settings_Language"] = API.Lang = "ru"; ApplicationLanguages.PrimaryLanguageOverride = "ru";
                    force = true;
                }
                if (region == "by") { StaticObjects.AppSet["Settings_Language"] = API.Lang = "be"; ApplicationLanguages.PrimaryLanguageOverride = "be"; force = true; }
                if (region == "ua") { StaticObjects.AppSet["Settings_Language"] = API.Lang = "uk"; ApplicationLanguages.PrimaryLanguageOverride = "uk"; force = true; }

                // Any other region falls back to English, which is also saved.
                if (!force)
                {
                    StaticObjects.AppSet["Settings_Language"] = "en";
                    ApplicationLanguages.PrimaryLanguageOverride = "en";
                    API.Lang = "en";
                }
            }
            await Task.Delay(1);
        }
        /// <summary>
        /// Only protocol activations with the ms-accountpictureprovider scheme are handled. They
        /// set the Windows account picture from the signed-in user's largest photo.
        /// </summary>
        protected async override void OnActivated(IActivatedEventArgs args)
        {
            if (args.Kind == ActivationKind.Protocol)
            {
                if (((ProtocolActivatedEventArgs)args).Uri.Scheme == "ms-accountpictureprovider")
                {
                    if (API.AccessToken != null)
                    {
                        // Index 3 of Account_Data is the "max" photo written by SetOnliner. It is
                        // either a full URI or the name of a bundled PNG under Assets/Images.
                        var s = ((string[])StaticObjects.AppSet["Account_Data"])[3];
                        if (s.Contains("://"))
                        {
                            // The remote image is downloaded into memory, copied into an in-memory
                            // random-access stream through a DataWriter, stored and flushed before
                            // the system reads it.
                            var mem = new MemoryStream();
                            (await API.Client.GetStreamAsync(s)).CopyTo(mem);
                            var imgStream = new Windows.Storage.Streams.InMemoryRandomAccessStream();
                            var output = imgStream.GetOutputStreamAt(0);
                            var dw = new Windows.Storage.Streams.DataWriter(output);
                            await Task.Factory.StartNew(() => dw.WriteBytes(mem.ToArray()));
                            await dw.StoreAsync();
                            await output.FlushAsync();
                            await UserInformation.SetAccountPictureFromStreamAsync(imgStream);
                        }
                        else
                        {
                            var imageFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri("ms-appx:///Assets/Images/" + s + ".png"));
                            var success = await UserInformation.SetAccountPictureAsync(imageFile);
                        }
                    }
                    // If the app was started only for this activation, and was neither running nor
                    // suspended before, it exits afterwards.
                    if (args.PreviousExecutionState != ApplicationExecutionState.Running && args.PreviousExecutionState != ApplicationExecutionState.Suspended) Application.Current.Exit();
                }
            }
        }
        /// <summary>
        /// Share-target activation runs in its own window.
        /// </summary>
        protected async override void OnShareTargetActivated(ShareTargetActivatedEventArgs args)
        {
            IsSharing = true;
            // The share window opens on its own: it gets the language and the window's root, which
            // the form's flyout stands in, as the launch does.
            await SetLocalization();
            Window.Current.Content = StaticObjects.root;
            Window.Current.Activate();
            await new Sharing().Go(args.ShareOperation, null, true, args.ShareOperation.Data.Properties.ContainsKey("GALDELIX"), null, Localizations.PostSending);

        }
        /// <summary>
        /// One refresh cycle; later cycles are started by the method itself. push adds the
        /// notification and birthday data and is used only for the first cycle after launch or
        /// sign-in. auth, when given, is the sign-in page that is released once the data has
        /// arrived.
        /// </summary>
        public static async void SetOnliner(bool push, Authorization auth = null)
        {
            // The captured session value ties this cycle to the current app session; every later
            // step checks it.
            int session = StaticObjects.AppSession;
            bool api_err = false;

            try
            {
                while (Menu.Bar.Current == null) await Task.Delay(10);
                // "[]" from Stats.GetStats means there are no stats to send, so the script uses an
                // empty array instead of a trackEvents call.
                string location = Stats.GetStats();
                // Without push, d is a literal empty array, so response index 3 is always an empty
                // array and the notification popup below is skipped.
                string device = push ? "API.internal.getNotifications({device:\"unknown\",os:\"" + (await Functions.GetOSVersion()) + "\",app_version:\"" + Functions.GetAppVersion(false) + "\",locale:\"" + API.Lang + "\",input_mode:\"" + (StaticObjects.InputMode ?? "unknown") + "\"})" : "[]";
                // A single execute script. Its response array holds, in order: 0 user, 1 counters,
                // 2 active stickers, 3 notifications, 4 recent stickers, 5 stock for purchased
                // stickers, 6 promoted stickers, 7 new-items flag, and 8 friends only when push is
                // true.
                string output = await API.execute.run(
                "var a=API.account.setOnline();"+
                "var b=API.users.get({fields:\"photo_50,photo_100,photo_max,exports\"});" +
                "var c=API.account.getCounters({filter:\"friends,messages,notifications,groups\"});" +
                "var st=API.store.getProducts({type:\"stickers\",filters:\"active\",extended:1,no_inapp:1});" +
                "var d="+device+";" +
                "var st3=API.messages.getRecentStickers();" +
                "var st4=API.store.getProducts({type:\"stickers\",extended:1,filters:\"purchased\",no_inapp:1});" +
                "var st5=API.store.getStockItems({type:\"stickers\",product_ids:st4.items@.id,no_inapp:1});" +
                "var stat="+(location == "[]" ? "[]" : "API.stats.trackEvents({events:\"" + Functions.PrepareForExecute(location) + "\"})")+";" +
                "var fr=API.friends.get({order:\"hints\",fields:\"bdate,photo_50\"}).items;" +
                "var dr=API.store.hasNewItems({type:\"stickers\",no_inapp:1});" +
                "var st6=API.store.getStockItems({type:\"stickers\",filters:\"promoted\",no_inapp:1});" +
                "return[b,c,st,d,st3,st5,st6,dr"+(push ? ",fr" : "")+"];");

                // If a resume or sign-out happened during the call, the result is dropped and
                // nothing reschedules, because a newer loop, if any, owns the refresh.
                if (session == StaticObjects.AppSession && API.AccessToken != null)
                {
                    var raw = JToken.Parse(output);
                    // Processing goes ahead unless the response both has an error and mentions
                    // authorization failed.
                    if (raw["error"] == null || !output.Contains("authorization failed"))
                    {
                        var resp = raw["response"];
                        var info = resp[0][0];

                        // The layout is name, then local URIs of the 50, 100 and max-size photos;
                        // OnActivated reads index 3.
                        StaticObjects.AppSet["Account_Data"] = new string[]
                        {
                            Functions.GetName(info),
                            Functions.ToLocalUri(Functions.GetAva(info, "50", true, false).UriSource.OriginalString),
                            Functions.ToLocalUri(Functions.GetAva(info, "100", true, false).UriSource.OriginalString),
                            Functions.ToLocalUri(Functions.GetAva(info, "max", true, false).UriSource.OriginalString)
                        };

                        Menu.Full.CheckAva();
                        Menu.Bar.Current.CheckAva();

                        if (StaticObjects.messagesPage != null) StaticObjects.messagesPage.UpdateMyBio();

                        // Slots are 0 notifications, 1 messages, 2 friends, 3 groups. A counter
                        // missing from the response stays 0, and a non-object response leaves all
                        // four at zero.
                        int[] c = new int[4];

                        if (resp[1].GetType() == typeof(Newtonsoft.Json.Linq.JObject))
                        {
                            var v = resp[1];
                            if (v["messages"]      != null) c[1] = (int)v["messages"];
                            if (v["notifications"] != null) c[0] = (int)v["notifications"];
                            if (v["friends"]       != null) c[2] = (int)v["friends"];
                            if (v["groups"]        != null) c[3] = (int)v["groups"];
                        }

                        #region Exports
                        // Exports holds the whole user object from response index 0.
                        StaticObjects.Exports = resp[0][0];
                        #endregion

                        #region Stickers
                        StaticObjects.Stickers = resp[2];
                        #endregion

                        #region RecentStickers
                        StaticObjects.RecentStickers = resp[4];
                        #endregion

                        #region StickersSettings
                        StaticObjects.StickersSettings = resp[5]["items"];
                        #endregion

                        #region StickersPromoted
                        StaticObjects.StickersPromoted = resp[6]["items"];
                        #endregion

                        #region NewStickers
                        StaticObjects.NewStickers = (string)resp[7];
                        #endregion

                        StaticObjects.AppSet["Account_Counters"] = c;

                        // Birthdays are matched against today as day.month without leading zeros.
                        // For example, on 7 March t is "7.3"; a bdate of "7.3.1990" has three
                        // parts and is cut to "7.3", so it matches, while "7.3" is kept as is.
                        if (push)
                        {
                            JToken friends = resp[8];
                            List<JToken> bdays = new List<JToken>();
                            string t = DateTime.Now.Day + "." + DateTime.Now.Month;

                            foreach (var i in friends)
                                if (i["bdate"] != null)
                                {
                                    var b = (string)i["bdate"];
                                    if (b.Split(new char[] { '.' }).Count() > 2) b = b.Remove(b.LastIndexOf('.'));
                                    if (b == t) bdays.Add(i);
                                }

                            // The same list goes to the bar and to both full-menu containers, left
                            // and top.
                            Menu.Bar.Current.UpdateBDays(bdays);
                            ((Menu.Full)(Menu.Full.Left.Child)).UpdateBDays(bdays);
                            ((Menu.Full)(Menu.Full.Top.Content)).UpdateBDays(bdays);
                        }

                        Menu.Full.UpdateInds();
                        Menu.Bar.Current.UpdateInds();

                        if (push) Notifications.Connect(auth == null);

                        // Only the first notification is shown. Confirm opens the link stored as
                        // the command's Id, and any failure while building or showing it is
                        // ignored.
                        try { if (push && ((JArray)resp[3]).Count > 0) {
                                PopupNotification dlg = Functions.GetSimpleMessage(Functions.ToViewText((string)resp[3][0]["message"], TextWrapping.Wrap));
                                dlg.Commands.Clear();
                                dlg.Commands.Add(new UICommand(Localizations.Confirm, (command) => { Links.OpenLink(new Uri((string)command.Id), true); }) { Id = ((string)resp[3][0]["link"]) });
                                dlg.Commands.Add(new UICommand(Localizations.Hide, null));
                                await dlg.ShowAsync();
                        }} catch { }

                        // The sign-in page may continue only after the first successful refresh.
                        if (auth != null) auth.can_next = true;

                        // The refresh period is 15000 ms. The push path spends 2000 ms in the two
                        // pauses below and subtracts them, so the cycle stays about 15 s.
                        int f = 15000;

                        if (push)
                        {
                            // Visitor tracking and the debug-user check each follow a one-second
                            // pause, and their failures are ignored.
                            await Task.Delay(1000);

                            try
                            {
                                await API.execute.trackVisitor(await Functions.GetOSVersion(), Functions.GetAppVersion(false), API.Lang, StaticObjects.InputMode ?? "unknown");
                            }
                            catch { }

                            await Task.Delay(1000);

                            try
                            {
                                string isDebugUser = await API.execute.isDebugUser(API.UserId);
                                Interface.Settings.SettingsDebug.IsDebugUser = (int)JToken.Parse(isDebugUser)["response"];
                            }
                            catch { }

                            f -= 2000;
                        }

                        // The session and token are checked before and after the wait. A resume or
                        // sign-out during those 15 s stops the chain instead of starting a second
                        // loop.
                        if (session == StaticObjects.AppSession && API.AccessToken != null) await Task.Delay(f);

                        if (session == StaticObjects.AppSession && API.AccessToken != null)
                        {
                            // Later cycles always run without push.
                            SetOnliner(false);
                            location = null;
                        }
                    }
                }
            }
            catch { api_err = true; }

            // A failed call or parse retries the same arguments after 500 ms while the user is
            // still signed in and the session is unchanged.
            if (api_err && API.AccessToken != null && session == StaticObjects.AppSession) { await Task.Delay(500); SetOnliner(push, auth); }
        }
        /// <summary>
        /// Returns at once once IsLaunched is set. The key comes from application resources,
        /// pending crash reports are sent, and any failure is ignored so start-up continues.
        /// </summary>
        public static async void InitializeHockeyApp()
        {
            if (IsLaunched) return;

            try
            {
                string key = (string)Application.Current.Resources["HockeyAppKey"];
                HockeyClient.Current.Configure(key);
                await HockeyClient.Current.SendCrashesAsync(true);
            }
            catch { }
        }
    }
}
