/*
 * Runs its own page history as a list of page descriptions and an index, and shows the current
 * description's page as its content. Navigate drops any forward entries, appends a new description
 * and shows its page. GoBack moves the index back, then destroys and drops the last entry.
 * RemoveBackEntry drops the entry just before the current one. Before a page is left it gets a
 * navigating-from call that can cancel the move. After arriving, the new page's navigated-to hook
 * and OnNavigation fire on its next Loaded. Each constructed frame also starts a static setup that
 * sends the Back key and the mouse side button to the root frame's GoBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services.Menu;

namespace GALDELIX.Common.Controls
{
    public sealed class AdvancedFrame : ContentControl
    {
        //Статические методы
        private static async void Initialize()
        {
            while (Bar.Current == null) await Task.Delay(10);

            // Runs after the menu bar exists, because the pointer handler needs the bar's parent
            // grid. Each frame built runs this setup again and adds another pair of handlers.
            Windows.UI.Xaml.Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += (o, args) =>
            {

                object fe = FocusManager.GetFocusedElement();
                // The types are matched exactly, so a subclass of TextBox is not skipped. Keys
                // aimed at these text controls, or already handled, are ignored so Backspace still
                // edits text.
                if (fe != null && (fe.GetType() == typeof(TextBox) || fe.GetType() == typeof(PasswordBox) || fe.GetType() == typeof(EmojiTextBox) || fe.GetType() == typeof(RichEditBox) || fe.GetType() == typeof(PageSearchBox) || args.Handled))
                    return;

                // Only KeyDown navigates, so one press goes back once and the KeyUp that follows
                // does nothing.
                if (args.EventType == Windows.UI.Core.CoreAcceleratorKeyEventType.KeyDown)
                    if (args.VirtualKey == Windows.System.VirtualKey.Back || (int)(args.VirtualKey) == 166)
                    {
                        args.Handled = true;
                        BackPressed();
                    }
            };

            Grid genlayout = (Grid)Services.Menu.Bar.Current.Parent;

            genlayout.PointerPressed += async (o, e) =>
            {
                // Every press records the pointer kind; any device that is not a mouse, pen
                // included, counts as "touch".
                StaticObjects.InputMode = e.Pointer.PointerDeviceType == Windows.Devices.Input.PointerDeviceType.Mouse ? "mouse" : "touch";

                if (e.Pointer.PointerDeviceType == Windows.Devices.Input.PointerDeviceType.Mouse)
                {
                    Windows.UI.Input.PointerPointProperties ppp = e.GetCurrentPoint(null).Properties;
                    // Both side buttons are swallowed, but only XButton1 goes back.
                    if (ppp.IsXButton1Pressed || ppp.IsXButton2Pressed)
                    {
                        e.Handled = true;

                        if (ppp.IsXButton1Pressed)
                            BackPressed();

                        // Hit testing is switched off on the whole layout for 100 ms after a
                        // side-button press.
                        genlayout.IsHitTestVisible = false;
                        await Task.Delay(100);
                        genlayout.IsHitTestVisible = true;
                    }
                }
            };
        }

        /// <summary>
        /// Goes back on the root frame, not on the frame that hooked the key. It does nothing while
        /// the topmost layout child carries a HorizontalAlignment value as its Tag.
        /// </summary>
        private static async void BackPressed()
        {
            while (Bar.Current == null)
                await Task.Delay(1);

            var genlayout = (Grid)Services.Menu.Bar.Current.Parent;

            // The bar is itself a child of this grid, so the list is never empty here.
            var last = (FrameworkElement)genlayout.Children[genlayout.Children.Count - 1];
            if (last.Tag != null && last.Tag.GetType() == typeof(HorizontalAlignment))
                return;

            StaticObjects.RootFrame.GoBack();
        }

        //Поля
        public EventHandler<AdvancedPage> OnNavigation;

        /// <summary>
        /// -1 means the history is empty; the first Navigate makes it 0.
        /// </summary>
        public int CurrentIndex = -1;
        /// <summary>
        /// Entries after CurrentIndex are forward entries, and the next Navigate discards them.
        /// </summary>
        public readonly List<AdvancedPage.Description> Pages = new List<AdvancedPage.Description>();
        public int ClearingSession = 0;

        //Свойства

        public AdvancedPage.Description PreviousPage
        {
            get
            {
                if (CurrentIndex <= 0) return null;
                return Pages[CurrentIndex - 1];
            }
        }

        public AdvancedPage.Description CurrentPage
        {
            get
            {
                if (Pages.Count <= 0) return null;
                return Pages[CurrentIndex];
            }
        }

        public bool HasCurrentPage => CurrentPage != null && CurrentPage.Page != null;

        /// <summary>
        /// The frame's moves as the menu follows them.
        /// </summary>
        public Moves Go => new Moves(this);

        //Методы
        public async void GoBack()
        {
            // The delay lets the caller return before any navigation happens. Because the method
            // is async void, callers can't await it or catch its exceptions.
            await Task.Delay(1);
            if (CurrentIndex <= 0) return;
            Functions.CheckBar(PreviousPage.Type, true);

            // If the current page sets Cancel, the index and the history stay as they were.
            if (CallOnNavigatingFrom(CurrentPage, NavigationMode.Back, null, Pages[CurrentIndex - 1].Type)) return;

            if (CurrentIndex > 0)
            {
                // Example: with Pages [A,B,C] and index 2, the index becomes 1 and B is shown; C
                // is then destroyed and removed, leaving [A,B].
                CurrentIndex--;
                var to = CurrentPage;
                Content = to.GetPage(this);
                CallOnNavigatedTo(to, NavigationMode.Back);
            }
            Pages[Pages.Count - 1].Page.RunDestruction();
            Pages.RemoveAt(Pages.Count - 1);
            Bar.CheckTopButton();
        }

        public async void Navigate(Type type, object parameter = null, AdvancedPage instance = null)
        {
            await Task.Delay(1);
            // Bars are closed and the old page asked to leave only when a page is already showing.
            if (HasCurrentPage) Functions.CloseBars();

            Functions.CheckBar(type, true);

            if (HasCurrentPage && CallOnNavigatingFrom(CurrentPage, NavigationMode.Forward, parameter, type)) return;

            // Example: with Pages [A,B,C] and index 0, C and then B are removed, leaving [A].
            // Adding D gives [A,D] at index 1.
            for (var i = Pages.Count - 1; i > CurrentIndex; i--)
                Pages.Remove(Pages[i]);

            var desc = new AdvancedPage.Description(type, parameter);

            Pages.Add(desc);
            CurrentIndex++;

            // A supplied instance is stored on the description and shown as it is; otherwise
            // GetPage creates the page.
            Content = instance == null ? desc.GetPage(this) : desc.Page = instance;

            CallOnNavigatedTo(desc, NavigationMode.New);
            Bar.CheckTopButton();
        }

        /// <summary>
        /// Drops the entry before the current page from the history, so Back skips it.
        /// </summary>
        public void RemoveBackEntry()
        {
            if (CurrentIndex <= 0)
                return;

            // Example: with [A,B,C] and index 2, B is destroyed and removed, giving [A,C] at index
            // 1, so Back then goes to A.
            Pages[CurrentIndex - 1].Page?.RunDestruction();
            Pages.RemoveAt(CurrentIndex - 1);
            CurrentIndex--;
            Bar.CheckTopButton();
        }

        /// <summary>
        /// Returns true when the page cancelled. The old page's overlays are switched off only when
        /// the move goes ahead, and GetPage creates the page if the description has none.
        /// </summary>
        private bool CallOnNavigatingFrom(AdvancedPage.Description description, NavigationMode mode, object par, Type newpagetype)
        {
            var args = new NavigatingCancelEventArgs()
            {
                NavigationMode = mode,
                Parameter = par,
                PageType = newpagetype,
            };
            description.GetPage(this).InternalOnNavigatingFrom(args);
            if (!args.Cancel) Common.Core.Overlays.ChangeAll(description.GetPage(this), false);
            return args.Cancel;
        }

        private void CallOnNavigatedTo(AdvancedPage.Description description, NavigationMode mode)
        {
            var args = new NavigationEventArgs()
            {
                NavigationMode = mode,
                Parameter = description.Parameter,
            };
            // The flag makes the body run on the first Loaded only. The handler stays attached, so
            // each visit back to a page adds one more spent handler.
            var can = true;
            description.GetPage(this).Loaded += (o, e) =>
            {
                if (!can) return;
                description.GetPage(this).InternalOnNavigatedTo(args);
                Common.Core.Overlays.ChangeAll(description.GetPage(this), true);

                // Raised with a null sender and the page object of the arriving description.
                if (OnNavigation != null) OnNavigation(null, description.Page);

                can = false;
            };
        }

        public void UpdateScale()
        {
            // Without custom scaling, the size and transform are left untouched.
            if (StaticObjects.Window.IsCustomScaling)
            {
                Height = StaticObjects.Window.Height;
                Width = StaticObjects.Window.Width;

                var st = new Windows.UI.Xaml.Media.ScaleTransform();
                // Scale is in percent, so 140 becomes a factor of 1.4.
                st.ScaleX = StaticObjects.Window.Scale / 100.0;
                st.ScaleY = StaticObjects.Window.Scale / 100.0;

                RenderTransform = st;
            }
        }

        //Классы
        public sealed class NavigationEventArgs
        {
            public NavigationMode NavigationMode { get; internal set; }
            public object Parameter { get; internal set; }
            /// <summary>
            /// The part of the page a navigation asks for by name, when its parameter is text
            /// (e.g. "camera" or "file" on the videos page); null otherwise.
            /// </summary>
            public string Page => Parameter as string;
        }

        /// <summary>
        /// Go builds a new Moves on every access; each one holds only its frame.
        /// </summary>
        public sealed class Moves
        {
            private readonly AdvancedFrame frame;

            internal Moves(AdvancedFrame frame)
            {
                this.frame = frame;
            }

            /// <summary>
            /// Marks in the menu the section of the page the frame shows next; a page that is no
            /// section of the menu (the sign-in page) leaves no mark.
            /// </summary>
            public void SetMenu()
            {
                // Declared null first so the lambda can unsubscribe itself. It then reacts to the
                // next OnNavigation only, and passes null when no section's entry 3 matches the
                // page type.
                EventHandler<AdvancedPage> next = null;
                next = (o, page) =>
                {
                    frame.OnNavigation -= next;
                    Functions.SetMenuSelection((string)Bar.Sections.FirstOrDefault(s => (Type)s[3] == page.GetType())?[0]);
                };
                frame.OnNavigation += next;
            }
        }

        public sealed class NavigatingCancelEventArgs
        {
            public NavigationMode NavigationMode { get; internal set; }
            /// <summary>
            /// Only Cancel is read back by the frame, so a page that changes Parameter here does
            /// not change the navigation.
            /// </summary>
            public object Parameter { get; set; }
            public Type PageType { get; internal set; }
            public bool Cancel { get; set; }
        }

        /// <summary>
        /// Initialize is not awaited, so the constructor returns before any key or pointer handler
        /// is attached.
        /// </summary>
        public AdvancedFrame()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;

            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;

            Initialize();
            UpdateScale();
        }
    }
}
