/*
 * Shows a paged, horizontally scrolling list of people or pages. When navigated to with a string
 * array it lists the likes or shares of an item; otherwise the parameter is a one-letter type
 * followed by an owner id, and the page lists members, followers, contacts, links or noteworthy
 * pages. OnNavigatedTo reads the parameter and starts LikesProload, which calls the matching API,
 * adds the items and advances proload's offset by partion. Scrolling or a resize fetches more
 * pages while proload.Can is true. Mode changes bump mode_session and restart through ReloadList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface
{
    /// <summary>
    /// Page that builds its whole visual tree in code and switches its API source and item template
    /// by the type and id fields set during navigation.
    /// </summary>
    public sealed class PeoplePage : AdvancedPage
    {
        //controls
        Grid header_cont;
        Grid viewer_content;
        Grid modes;
        TextBlock header_s;
        TextBlock nuller;
        ProgressBar progress_b;
        Button mode1;
        Button mode2;
        Button mode3;
        ScrollViewer viewer;
        ItemsView list;
        Image modes_hide;
        /// <summary>
        /// Page size sent as the count of each request and added to proload.Offset after it;
        /// recomputed from Functions.GetPartion(40) on every window change.
        /// </summary>
        int partion;

        //vars
        string _mode = "all";

        /// <summary>
        /// Every assignment, even of the same value, increments mode_session, so a load started
        /// before the change can tell it is stale.
        /// </summary>
        private string mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                mode_session++;
            }
        }

        /// <summary>
        /// Shared paging state: Offset is how many items have been requested so far, and Can gates
        /// whether the next scroll or resize may start another load.
        /// </summary>
        readonly Proload proload = new Proload();
        readonly HoverPressed hoverPressed = new HoverPressed();
        int mode_session;
        /// <summary>
        /// Set while Current_SizeChanged waits for this page to become current, so repeated window
        /// events start at most one waiting loop.
        /// </summary>
        bool is_size_change_need;

        /// <summary>
        /// Owner, item id and one-letter type from the navigation parameter; id stays null unless
        /// the page lists likes, and most branches test id == null to tell the two uses apart.
        /// </summary>
        string owner_id;
        string id;
        string type;

        public PeoplePage()
        {
            // Calling the handler once right away sets partion synchronously before its first
            // await, so it is ready when OnNavigatedTo starts the first load.
            InitializeComponent();

            StaticObjects.Window.Changed += Current_SizeChanged;

            Current_SizeChanged(null, null);
        }

        /// <summary>
        /// Builds the header (title, collapsible mode buttons, arrow), the progress bar and the
        /// scroll viewer whose content grid holds the list and the empty-state text; heights use
        /// the window height minus 148.
        /// </summary>
        private void InitializeComponent()
        {
            Grid modes_cover;

            Content = new Grid
            {
                Background = Brushes.VK_237_242_247,
                Children =
                {
                    (header_cont = new Grid
                    {
						IsTapEnabled = true,
                        Background = Brushes.VK_Transparent,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Margin = new Thickness(80, 47, 0, 0),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Auto },
                        },
                        Children =
                        {
                            (header_s = new TextBlock
                            {
                                FontSize = 36.667,
                                CharacterSpacing = 10,
                                FontWeight = FontWeights.Light,
                                Foreground = Brushes.VK_58_72_89,
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                            }),
                            (modes_hide = new Image
                            {
                                Stretch = Stretch.None,
                                Source = ImagesCache.Get("Others/arrowDownDarkBig"),
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Margin = new Thickness(18, 18, 0, 0),
                                Visibility = Visibility.Collapsed
                            }),
                            (modes = new Grid
                            {
                                Margin = new Thickness(15, 1, 0, 0),
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Children =
                                {
                                    (modes_cover = new Grid
                                    {
                                        VerticalAlignment = VerticalAlignment.Stretch,
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        Margin = new Thickness(-8, -1, 0, -5),
                                        IsTapEnabled = true,
                                        Background = Brushes.VK_Transparent,
                                    }),
                                    new Grid
                                    {
                                        ColumnDefinitions =
                                        {
                                            new ColumnDefinition { Width = GridLength.Auto },
                                            new ColumnDefinition { Width = GridLength.Auto },
                                            new ColumnDefinition { Width = GridLength.Auto },
                                        },
                                        Children =
                                        {
                                            (mode1 = new Button
                                            {
                                                Style = (Style)Application.Current.Resources["QButtonStyle"],
                                                Height = 38,
                                            }),
                                            (mode3 = new Button
                                            {
                                                Style = (Style)Application.Current.Resources["ButtonStyle"],
                                                Height = 38,
                                            }),
                                            (mode2 = new Button
                                            {
                                                Style = (Style)Application.Current.Resources["ButtonStyle"],
                                                Height = 38,
                                                Visibility = Visibility.Collapsed,
                                            })
                                        }
                                    }
                                }
                            })
                        },
                    }),

                    (progress_b = new ProgressBar
                    {
                        MinHeight = 5,
                        Margin = new Thickness(0, 2, 0, 0),
                        IsIndeterminate = true,
                        VerticalAlignment = VerticalAlignment.Top,
                        Style = (Style)Application.Current.Resources["ProgressBarStyleCustom"]
                    }),

                    (viewer = new ScrollViewer
                    {
                        Margin = new Thickness(0, 110, 0, 0),
                        Style = (Style)Application.Current.Resources["ViewerHorizontal"]
                    })
                }
            };

            hoverPressed.Set(header_s, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);

            viewer_content = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(80, 0, 60, 38),
                Background = Brushes.VK_White,
                Visibility = Visibility.Collapsed,
                Children =
                {
                    (list = new ItemsView
                    {
                        Padding = new Thickness(0, 0, 10, 0)
                    }),

                    (nuller = new TextBlock
                    {
                        Margin = new Thickness(20, 21, 20, 0),
                        LineHeight = 25,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_139_143_148,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                    })
                }
            };

            //modes
            mode1.Click += ButtonBase_OnClick1;
            mode3.Click += ButtonBase_OnClick3;
            mode2.Click += ButtonBase_OnClick2;

            //cursors
            CursorEffect.Set(mode1);
            CursorEffect.Set(mode3);
            CursorEffect.Set(mode2);

            //viewer
            Functions.CreateProloading(viewer, Viewer_OnViewChanged, false, false);
            viewer.Content = viewer_content;

            Grid.SetColumn(mode1, 0);
            Grid.SetColumn(mode3, 1);
            Grid.SetColumn(mode2, 2);

            Grid.SetColumn(header_s, 0);
            Grid.SetColumn(modes_hide, 1);
            Grid.SetColumn(modes, 1);

            //ClickActions
            header_s.Tapped += Header_OnTapped;

            CursorEffect.Set(header_s);
            CursorEffect.Set(modes_hide);
			
			modes_cover.PointerEntered += UIElement_OnPointerHandleC;
			modes_cover.PointerExited += UIElement_OnPointerHandleC;
			modes_cover.PointerPressed += UIElement_OnPointerHandleC;
			modes_cover.PointerReleased += UIElement_OnPointerHandleC;
			modes_cover.PointerCanceled += UIElement_OnPointerHandleC;
			modes_cover.PointerCaptureLost += UIElement_OnPointerHandleC;
			modes_cover.Tapped += (o, e) => { e.Handled = true; };

            viewer_content.Height = StaticObjects.Window.Height - 148;
			
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        }

        /// <summary>
        /// Forwards accelerator keys to Functions.ScrollByKey so the keyboard scrolls this page's
        /// viewer.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated(Windows.UI.Core.CoreDispatcher sender, Windows.UI.Core.AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(viewer, args, null, this);
        }

        /// <summary>
        /// Polls every 100 ms until the root frame shows this page or the page is no longer actual;
        /// only then are sizes recomputed and, if needed, another page loaded.
        /// </summary>
        async void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            partion = Functions.GetPartion(40);

            if (is_size_change_need)
                return;

            is_size_change_need = true;

            // By operator precedence this loops while no page is current, or while another page is
            // current and this one is still actual.
            while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page)
                await Task.Delay(100);

            if (!is_actual_page)
                return;

            is_size_change_need = false;

            partion = Functions.GetPartion(40);
            viewer_content.Height = StaticObjects.Window.Height - 148;

            // A larger page size can exceed what was already loaded: with Offset 40 and a new
            // partion of 60, the next request asks for 60 items from offset 40.
            if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;

                CheckNuller();

                proload.Can = false;
                LikesProload();
            }

            CheckMinWidth();

            CheckHeaderButton();
        }

        /// <summary>
        /// Only pageable types (not c, l or i) show mode buttons; if the header is too wide for the
        /// window, the buttons are replaced by the arrow, which opens a menu in Header_OnTapped.
        /// </summary>
        async void CheckHeaderButton()
        {
            if (type != "c" && type != "l" && type != "i")
            {
                header_cont.Visibility = Visibility.Visible;
                modes.Visibility = Visibility.Visible;
                modes_hide.Visibility = Visibility.Collapsed;

                header_cont.Margin = new Thickness(80, 47, 0, 0);
                header_cont.UpdateLayout();

                // ActualWidth stays 0 until the header has been measured, so the width check waits
                // for layout in 50 ms steps.
                while (header_cont.ActualWidth == 0)
                {
                    await Task.Delay(50);
                    header_cont.UpdateLayout();
                }

                // With ContentWidth 700 and a 600-wide header, 600 + 140 > 700, so the buttons
                // collapse; if the title alone is still too wide, a right margin of 148 limits it.
                if (header_cont.ActualWidth + 140 > StaticObjects.Window.ContentWidth)
                {
                    if (modes.Visibility == Visibility.Visible)
                    {
                        modes.Visibility = Visibility.Collapsed;
                        modes_hide.Visibility = Visibility.Visible;
                        header_cont.UpdateLayout();
                    }

                    if (header_cont.ActualWidth + 140 > StaticObjects.Window.ContentWidth)
                        header_cont.Margin = new Thickness(80, 47, 148, 0);
                }
            }
        }

        /// <summary>
        /// An array parameter means likes of an item; a string parameter like "g123" gives type "g"
        /// and owner_id "123". Texts are set and the first load starts only while the list content
        /// is still hidden.
        /// </summary>
        public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            if (e.Parameter != null)
            {
                if (e.Parameter.GetType() == typeof(string[]))
                {
                    string[] m = (string[])e.Parameter;

                    //Для карточки
                    owner_id = m[0];
                    id = m[1];
                    type = m[2];

                    mode2.Visibility = Visibility.Visible;

                    header_s.Text = Localizations.Likes;
                    nuller.Text = Localizations.NoLikes;

                    mode1.Content = Localizations.All;
                    mode3.Content = Localizations.Friends;
                    mode2.Content = Localizations.Shared;
                }
                else
                {
                    // The first character is the type and the rest is the owner id.
                    string par = (string)e.Parameter;
                    type = par.Remove(1); //Тип
                    owner_id = par.Remove(0, 1); //ID

                    mode2.Visibility = Visibility.Visible;

                    // The Uncertain mode exists only for type "e"; other member lists offer just
                    // All and Friends.
                    if (type != "e")
                        mode3.Visibility = Visibility.Collapsed;

                    mode1.Content = Localizations.All;
                    mode3.Content = Localizations.Uncertain;
                    mode2.Content = Localizations.Friends;

                    // Contacts, links and noteworthy pages have no modes, so both the buttons and
                    // the arrow are hidden.
                    if (type == "c" || type == "l" || type == "i")
                        modes.Visibility = modes_hide.Visibility = Visibility.Collapsed;
                }
            }

            if (viewer_content.Visibility == Visibility.Collapsed)
            {
                if (id == null)
                {
                    if (type == "g" || type == "e")
                    {
                        header_s.Text = Localizations.Members;
                        nuller.Text = Localizations.NoMembers;
                    }

                    if (type == "p")
                    {
                        header_s.Text = Localizations.Followers;
                        nuller.Text = Localizations.NoFollowers;
                    }

                    if (type == "c")
                        header_s.Text = Localizations.Contacts;

                    if (type == "l")
                        header_s.Text = Localizations.Links;

                    if (type == "i")
                        header_s.Text = Localizations.NoteworthyPages;
                }

                LikesProload();
            }

            Animations.FeatheredEnter(new List<FrameworkElement> { header_s, modes, modes_hide, viewer_content }, true);

            CheckHeaderButton();
        }

        /// <summary>
        /// Fires from the proloading scroll hook; clearing Can before the call keeps further scroll
        /// events from starting a second overlapping load.
        /// </summary>
        private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
        {
            if (proload.Can)
            {
                progress_b.Visibility = Visibility.Visible;

                proload.Can = false;
                LikesProload();
            }
        }

        /// <summary>
        /// Loads one page for the current type and mode. The session captured first lets a finished
        /// request that is stale skip the progress, empty-text and paging updates; any exception
        /// retries after 500 ms while the page and session are unchanged.
        /// </summary>
        async void LikesProload()
        {
            int session = mode_session;
            bool is_err = false;

            try
            {
                int old_count = list.ItemsCollection.Count;

                JToken r = null;

                ///Чьи-то лайки
                if (id != null)
                    r = JToken.Parse(await API.likes.getList(type, owner_id, id, partion.ToString(), proload.Offset.ToString(), "1", "photo_100,photo_max,activity,online", mode == "shares" ? "copies" : "likes", mode == "friends" ? "1" : "0"))["response"];
                else
                {
                    //Участники сообщества и подписчики
                    if (type == "g" || type == "p" || type == "e")
                        r = JToken.Parse(await API.groups.getMembers(owner_id, partion.ToString(), proload.Offset.ToString(), mode == "all" ? null : mode, "photo_100,photo_max,online"))["response"];

                    //Контакты сообщества
                    if (type == "c")
                        r = JToken.Parse(await API.execute.run(@"var a=API.groups.getById({group_id:" + owner_id.Remove(0, 1) + @",fields:""contacts""})[0].contacts;var b=API.users.get({user_ids:a@.user_id,fields:""photo_100,photo_max""});return[a,b];"))["response"];

                    //Ссылки сообщества
                    if (type == "l")
                        r = JToken.Parse(await API.groups.getById(owner_id.Remove(0, 1), "links"))["response"][0]["links"];

                    //Избранные страницы пользователя
                    if (type == "i")
                        r = JToken.Parse(await API.users.getSubscriptions(owner_id, "1", "photo_100,photo_max,status"))["response"];
                }

                // Member, follower and noteworthy-page results carry an items array rendered by
                // GetGroupItem; contacts and links are built by GetItem.
                if (type != "c" && type != "l")
                    list.AddItems(r["items"].Select(GetGroupItem).ToList());
                else
                {
                    // Maps each user id to its name and 60-pixel avatar so GetItem can fill a
                    // contact's row; links get an empty map.
                    Dictionary<string, object[]> info = (type == "c" && r[1] != null ? r[1].ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u), Functions.GetAva(u, "60") }) : new Dictionary<string, object[]>());

                    List<ItemsViewItem> items = (type == "c" ? r[0] : r).Select(js => GetItem(js, hoverPressed, type, info)).ToList();

                    list.AddItems(items);
                }

                viewer_content.Visibility = Visibility.Visible;

                if (session == mode_session)
                {
                    progress_b.Visibility = Visibility.Collapsed;
                    CheckNuller();

                    if (old_count == 0)
                        Animations.EnterContent(viewer_content);
                    else
                        Animations.ItemsViewAdding(list, old_count);

                    // Paging continues only for member-style lists: with count 95 and partion 40,
                    // Offset goes 40, 80, 120 and Can turns false after the third page.
                    proload.Offset += partion;

                    proload.Can = (type != "c" && type != "l" && type != "i" && (int)r["count"] > proload.Offset);
                    CheckMinWidth();
                }
            }
            catch
            {
                is_err = true;
            }

            if (is_err && is_actual_page && session == mode_session)
            {
                await Task.Delay(500);
                LikesProload();
            }
        }

        /// <summary>
        /// Keeps the content at least as wide as the window minus 140, never under 260:
        /// ContentWidth 350 gives 210, so 260 is used.
        /// </summary>
        void CheckMinWidth()
        {
            double width = StaticObjects.Window.ContentWidth - 140;
            viewer_content.MinWidth = width >= 260 ? width : 260;
        }

        /// <summary>
        /// Starts the list over from offset 0; Can stays false so scrolling cannot trigger a load
        /// during the reload, and the visible progress bar keeps the empty text hidden.
        /// </summary>
        void ReloadList()
        {
            proload.Offset = 0;
            proload.Can = false;

            list.ClearItems();

            viewer_content.Visibility = Visibility.Collapsed;
            progress_b.Visibility = Visibility.Visible;

            CheckNuller();

            LikesProload();
        }

        /// <summary>
        /// Builds a 360 by 80 row for a contact or link. The description joins desc, phone and
        /// email through Functions.AddToPoint, skipping missing or empty values.
        /// </summary>
        private static ItemsViewItem GetItem(JToken js, HoverPressed hoverPressed, string type, Dictionary<string, object[]> info)
        {
            string uid = (string)js["user_id"];

            string desc = (js["desc"] != null && (string)js["desc"] != "") ? ((string)js["desc"]).ToViewText() : "";

            if (js["phone"] != null && (string)js["phone"] != "")
                desc = Functions.AddToPoint(desc, ((string)js["phone"]).ToViewText());

            if (js["email"] != null && (string)js["email"] != "")
                desc = Functions.AddToPoint(desc, ((string)js["email"]).ToViewText());

            Grid item = new Grid
            {
                Width = 360,
                Height = 80,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Margin = new Thickness(10, 10, 0, 0),
                Children =
                {
                    new BImage(true)
                    {
                        // Links use their own photo or a link placeholder; contacts with a user id
                        // use the avatar from info, those without one get an email placeholder.
                        Height = 60,
                        Width = 60,
                        Source = type == "l" ? (js["photo_100"] != null ? ImagesCache.Get((string)js["photo_100"]) : ImagesCache.Get("Holders/link60")) : uid != null ? (BitmapImage)info[uid][1] : ImagesCache.Get("Holders/email60"),
                        Margin = new Thickness(10, 10, 0, 0),
                    },

                    new TextBlock
                    {
                        Text = type == "l" ? ((string)js["name"]).ToViewText() : uid != null ? (string)info[uid][0] : "",
                        IsColorFontEnabled = false,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_46_48_51,
                        Margin = new Thickness(80, 16, 10, 0),
                        TextTrimming = TextTrimming.CharacterEllipsis
                    },

                    new TextBlock
                    {
                        Text = desc,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        Margin = new Thickness(81, 47, 10, 0),
                        TextTrimming = TextTrimming.CharacterEllipsis
                    }
                }
            };

            // Only rows with a target are tappable: links open their url, contacts navigate to
            // ProfilePage with the user id.
            if (uid != null || type == "l")
            {
                item.Tapped += (o, e) =>
                {
                    if (type == "l")
                        Links.OpenLink(new Uri((string)js["url"]));
                    else
                        StaticObjects.RootFrame.Navigate(typeof(ProfilePage), uid);
                };

                // The hover handlers leave the background alone while it is the pressed brush, so
                // hovering does not overwrite the pressed state.
                hoverPressed.Set(item,
                    e => { if (((Grid)e).Background != Brushes.VK_88_133_184) ((Grid)e).Background = Brushes.VK_240_242_245; },
                    e => { if (((Grid)e).Background != Brushes.VK_88_133_184) ((Grid)e).Background = Brushes.VK_Transparent; });

                CursorEffect.Set(item);
                TiltEffect.Set(item);
            }

            // A contact without a user id has an empty name line, so its description moves up into
            // that space.
            if (uid == null && type == "c")
                ((TextBlock)item.Children[2]).Margin = new Thickness(81, 31, 10, 0);

            return new ItemsViewItem { FixedWidth = 360, FixedHeight = 80, Content = item };
        }

        ItemsViewItem GetGroupItem(JToken f) => new ItemsViewItem { FixedWidth = 360, FixedHeight = 80, Content = CommunitiesGroup.Get(f, hoverPressed, false, true) };

        //Functions

        void CheckNuller()
        {
            // The empty-state text shows only once loading has finished and the list is empty, and
            // animates only when it goes from hidden to shown.
            if (progress_b.Visibility == Visibility.Collapsed && list.ItemsCollection.Count == 0)
            {
                if (nuller.Visibility == Visibility.Collapsed)
                {
                    nuller.Visibility = Visibility.Visible;
                    Animations.FeatheredEnter(new List<FrameworkElement> { nuller }, false);
                }
            }
            else
                nuller.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// With the mode buttons collapsed, the title opens a menu mirroring them and routes the
        /// choice to the same click handlers; otherwise tapping the title scrolls back to the
        /// start.
        /// </summary>
        async void Header_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            if (modes_hide.Visibility == Visibility.Visible)
            {
                var dic = new Dictionary<string, string> { { Localizations.All, null }, { Localizations.Friends, null }, { Localizations.Shared, null } };

                if (id == null)
                {
                    dic = new Dictionary<string, string> { { Localizations.All, null } };

                    if (type == "e")
                        dic.Add(Localizations.Uncertain, null);

                    dic.Add(Localizations.Friends, null);
                    
                }

                // The menu is placed below the title and shifted right by 90 when the menu bar is
                // visible.
                string[] r = await SelectionMenu.ShowAsync(null, dic, new Rect(81 + (GALDELIX.Common.Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0), 96, 0, 0), false);

                if (r != null)
                {
                    if (r[0] == Localizations.All)
                        ButtonBase_OnClick1(null, null);

                    if ((id != null && r[0] == Localizations.Friends) || (id == null && r[0] == Localizations.Uncertain))
                        ButtonBase_OnClick3(null, null);

                    if ((id != null && r[0] == Localizations.Shared) || (id == null && r[0] == Localizations.Friends))
                        ButtonBase_OnClick2(null, null);
                }
            }
            else
            {
                viewer.UpdateLayout();
                viewer.ChangeView(0, null, null);
            }
        }

        /// <summary>
        /// Marks pointer events on the cover behind the mode buttons as handled so they stop there
        /// instead of bubbling up to the enclosing header grid.
        /// </summary>
        private static void UIElement_OnPointerHandleC(object sender, PointerRoutedEventArgs e) { e.Handled = true; }

        private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
        {
            // Each mode handler ignores taps while a load is showing progress or when the mode is
            // already chosen, then restyles the buttons so the chosen one uses QButtonStyle.
            if (progress_b.Visibility == Visibility.Collapsed && mode != "all")
            {
                mode = "all";

                mode1.Style = (Style)Application.Current.Resources["QButtonStyle"];
                mode2.Style = (Style)Application.Current.Resources["ButtonStyle"];
                mode3.Style = (Style)Application.Current.Resources["ButtonStyle"];

                ReloadList();
            }
        }

        private void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
        {
            // The same button means shares for a likes list and friends for a member list;
            // ButtonBase_OnClick3 likewise means friends or unsure.
            string ss = (id != null ? "shares" : "friends");

            if (progress_b.Visibility == Visibility.Collapsed && mode != ss)
            {
                mode = ss;

                mode1.Style = (Style)Application.Current.Resources["ButtonStyle"];
                mode2.Style = (Style)Application.Current.Resources["QButtonStyle"];
                mode3.Style = (Style)Application.Current.Resources["ButtonStyle"];

                ReloadList();
            }
        }

        private void ButtonBase_OnClick3(object sender, RoutedEventArgs e)
        {
            string ss = (id != null ? "friends" : "unsure");

            if (progress_b.Visibility == Visibility.Collapsed && mode != ss)
            {
                mode = ss;

                mode1.Style = (Style)Application.Current.Resources["ButtonStyle"];
                mode2.Style = (Style)Application.Current.Resources["ButtonStyle"];
                mode3.Style = (Style)Application.Current.Resources["QButtonStyle"];

                ReloadList();
            }
        }
    }
}
