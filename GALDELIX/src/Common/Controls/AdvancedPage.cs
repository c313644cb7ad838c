/*
 * Base for pages shown by AdvancedFrame. It holds the top bar, the bottom bar and the content as
 * dependency properties, and it exposes navigation hooks that the frame calls through internal
 * wrappers. While the page is alive, the bottom bar's left margin follows the menu through the
 * window's Changed event. That subscription starts in the constructor, or on Bar.Initialized if no
 * menu bar exists yet, and RunDestruction ends it. The nested Description records one history
 * entry's type and parameter and creates its page lazily, reusing shared News and Messages pages
 * in some cases.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;
using Windows.UI.Xaml.Controls.Primitives;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Common.Core;
using Windows.System.Profile;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Messages;
using System.Runtime.Serialization;

namespace GALDELIX.Common.Controls
{
    [ContentProperty(Name = "Content")]
    public class AdvancedPage : Control
    {
        //Поля
        public bool CanNavigationAnim = true;
        public bool is_actual_page = true;

        public static readonly DependencyProperty TopAppBarProperty = DependencyProperty.Register("TopAppBar", typeof(AdvancedBar), typeof(AdvancedPage), new PropertyMetadata(null));
        public static readonly DependencyProperty BottomAppBarProperty = DependencyProperty.Register("BottomAppBar", typeof(AdvancedBar), typeof(AdvancedPage), new PropertyMetadata(null));
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(FrameworkElement), typeof(AdvancedPage), new PropertyMetadata(null));

        //Свойства
        public AdvancedBar TopAppBar
        {
            get { return (AdvancedBar)GetValue(TopAppBarProperty); }
            set { SetValue(TopAppBarProperty, value); }
        }

        public AdvancedBar BottomAppBar
        {
            get { return (AdvancedBar)GetValue(BottomAppBarProperty); }
            // Setting the bottom bar applies the margin at once, without waiting for a window
            // change.
            set { SetValue(BottomAppBarProperty, value); Current_SizeChanged(null, null); }
        }
        public FrameworkElement Content
        {
            get { return (FrameworkElement)GetValue(ContentProperty); }
            set
            {
                SetValue(ContentProperty, value);
                // The type check is exact. Any content other than an Authorization gets Full.Top
                // as its top bar, and a null value throws here.
                if (value.GetType() != typeof(GALDELIX.Interface.Authorization))
                    TopAppBar = Full.Top;
            }
        }

        //Методы

        protected internal virtual void InternalOnNavigatedTo(AdvancedFrame.NavigationEventArgs e) => OnNavigatedTo(e);
        /// <summary>
        /// The frame calls only these wrappers, so a subclass can override them to act around the
        /// public hooks.
        /// </summary>
        protected internal virtual void InternalOnNavigatingFrom(AdvancedFrame.NavigatingCancelEventArgs e) => OnNavigatingFrom(e);

        public virtual void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e) { }
        public virtual void OnNavigatingFrom(AdvancedFrame.NavigatingCancelEventArgs e) { }

        /// <summary>
        /// The frame calls this when it drops a page from its history, ending the window
        /// subscription.
        /// </summary>
        public virtual void RunDestruction() => StaticObjects.Window.Changed -= Current_SizeChanged;

        public AdvancedPage()
        {
            Style = (Style)Application.Current.Resources["GeneralStyle"];

            if (Bar.Current != null)
            {
                StaticObjects.Window.Changed += Current_SizeChanged;
                Current_SizeChanged(null, null);
            }
            else Bar.Initialized += BarInitialized;
        }

        private void BarInitialized(object sender, EventArgs e)
        {
            // Unsubscribes first so this runs once, then catches the margin up immediately.
            Bar.Initialized -= BarInitialized;
            StaticObjects.Window.Changed += Current_SizeChanged;
            Current_SizeChanged(null, null);
        }

        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            if (BottomAppBar != null)
            {
                // The left margin is 90 while the menu is shown, else 0. Sender and args are
                // unused, which is why the method is called with nulls.
                BottomAppBar.Margin = new Thickness(StaticObjects.Window.MenuShowed ? 90 : 0, 0, 0, 0);
            }
        }

        //Классы
        public sealed class Description
        {
            public Description(Type pageType, object parameter)
            {
                Type = pageType;
                Parameter = parameter;
            }

            //Экземплярные

            [DataMember]
            public Type Type { get; set; }
            public object Parameter { get; set; }

            public AdvancedPage Page { get; set; }

            public AdvancedPage GetPage(AdvancedFrame frame)
            {
                // Once created, the page is cached and returned on every later call.
                if (Page != null)
                    return Page;

                if (Type == typeof(NewsPage))
                {
                    // This checks the root frame's history, not the frame passed in. In Navigate
                    // the entry is added before GetPage runs, so opening News as the first page
                    // sees a Count of 1 and gets the shared static page. From another page it sees
                    // 2 and gets a fresh one.
                    if (StaticObjects.RootFrame.Pages.Count > 1)
                        return Page = (AdvancedPage)Activator.CreateInstance(typeof(NewsPage));
                    else
                    {
                        if (StaticObjects.newsPage == null)
                            StaticObjects.newsPage = (Interface.News.NewsPage)Activator.CreateInstance(typeof(NewsPage));
                        return Page = StaticObjects.newsPage;
                    }
                }
                else if (Type == typeof(MessagesPage))
                {
                    // Same rule as News: the shared MessagesPage is used only when the root
                    // history holds at most one entry.
                    if (StaticObjects.RootFrame.Pages.Count > 1)
                        return Page = (AdvancedPage)Activator.CreateInstance(typeof(MessagesPage));
                    else
                    {
                        if (StaticObjects.messagesPage == null)
                            StaticObjects.messagesPage = (Interface.Messages.MessagesPage)Activator.CreateInstance(typeof(MessagesPage));
                        return Page = StaticObjects.messagesPage;
                    }
                }
                else
                    return Page = (AdvancedPage)Activator.CreateInstance(Type);
            }
        }
    }
}
