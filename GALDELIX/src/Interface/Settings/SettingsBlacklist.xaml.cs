/*
 * Shows the user's blocked list in two overlay popups: first a loading popup with a progress ring
 * while one execute request fetches a page of banned ids with their profiles, then, once that
 * closes, a scrollable list built from the response. Paging state (offset, whether more remain,
 * page size) lives in shared fields, and further pages are requested through the viewer's
 * proloading callback and appended as rows. Each row's unblock link removes the row and then calls
 * the API. Each popup subscribes to window-size and key events while open and unsubscribes on
 * close, and the list handlers read the manage_* fields that OpenPopup sets.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Image = Windows.UI.Xaml.Controls.Image;

namespace GALDELIX.Interface.Settings
{
    /// <summary>
    /// Окно со списком пользователей, занесённых в черный список
    /// </summary>
    public sealed partial class SettingsBlacklist
    {
        /// <summary>
        /// One helper instance shared by the close icons of both popups and by every row's unblock
        /// link.
        /// </summary>
        private readonly HoverPressed hoverPressed = new HoverPressed();

        /// <summary>
        /// The loading popup; PpOnClosed resets it to null, and ClosePP and the Escape handler
        /// check it for null.
        /// </summary>
        private AdvancedPopup pp;

        public SettingsBlacklist()
        {
        }

        #region Pp

        /// <summary>
        /// Отображает список заблокированных
        /// </summary>
        public async void Show()
        {
            try
            {
                pp = new AdvancedPopup();
                #region Back

                // Full-window dimmed layer; its bool Tag marks it as a surface whose tap closes
                // the popup.
                var back = new Grid
                {
                    Height   = StaticObjects.Window.Height,
                    Width    = StaticObjects.Window.Width,
                    Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                    Tag      = true
                };
                // Only the Tag's type is checked, not its value: back and exist carry true, while
                // the centered Border has no Tag, so taps on the box itself do not close it.
                back.Tapped += (a, b) =>
                {
                    var src = (FrameworkElement) b.OriginalSource;
                    if (src.Tag == null || src.Tag.GetType() != typeof (bool))
                        return;
                    ClosePP();
                };

                #endregion

                #region Popup

                var popup = new Border
                {
                    Width             = 604,
                    BorderBrush       = Brushes.GetOpacity(Brushes.VK_Black, 26),
                    BorderThickness   = new Thickness(2),
                    Background        = Brushes.VK_White,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // Both handlers are removed again in PpOnClosed when the popup closes.
                StaticObjects.Window.Changed += CurrentOnSizeChanged;
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

                #endregion

                #region Exist

                var exist = new Image
                {
                    Stretch             = Stretch.None,
                    Source              = ImagesCache.Get("Others/closeOverlay"),
                    Tag                 = true,
                    VerticalAlignment   = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin              = new Thickness(0, 40, 40, 0),
                    Opacity             = 0.4
                };
                hoverPressed.Set(exist, e => exist.Opacity = 0.6, e => exist.Opacity = 0.4, e => exist.Opacity = 0.8);
                CursorEffect.Set(exist);
                exist.Tapped += (a, b) => ClosePP();

                #endregion

                // The Border must stay the first child, because ClosePP finds it as Children[0] to
                // animate it out.
                back.Children.Add(popup);
                back.Children.Add(exist);

                pp.Child  = back;
                pp.IsOpen = true;

                Animations.FadeIn(back, 400);
                Animations.PopupInAnimation(popup, 0, 5);
                // Sizes the layer to the window at once; the handler ignores both arguments, so
                // nulls are enough.
                CurrentOnSizeChanged(null, null);

                #region Progress

                // The ring fills the otherwise empty box, and its MinHeight gives the loading box
                // its height.
                popup.Child = new ProgressRing
                {
                    Height     = 40,
                    Width      = 40,
                    Foreground = Brushes.VK_88_133_184,
                    IsActive   = true,
                    Margin     = new Thickness(20),
                    MinHeight  = 375
                };

                #endregion

                pp.Closed += PpOnClosed;

                #region Load

                try
                {
                    // The script asks for partion banned entries starting at proload.Offset, then
                    // loads those users' names and 50/100 pixel photos, and returns a pair:
                    // json[0] is the total banned count and json[1] the user array.
                    var json =
                        JToken.Parse(await
                            API.execute.run(
                                "var a=API.account.getBanned({count:" + partion + ",offset:" + proload.Offset +
                                "});var b=API.users.get({user_ids:a.items@.id,fields:\"photo_50,photo_100\"});return[a.count,b];"))["response"];

                    // The loading popup is closed before the list opens; on any failure it is only
                    // closed, so no list appears.
                    ClosePP();
                    OpenPopup(json);
                }
                catch
                {
                    ClosePP();
                }

                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Закрывает окно загрузки списка
        /// </summary>
        private void ClosePP()
        {
            // Nothing to do when the loading popup was never opened or has already closed.
            if (pp == null)
                return;

            // Relies on the structure built in Show: a Grid child whose first child is the Border.
            Animations.PopupOutAnimation(((Border) ((Grid) pp.Child).Children[0]));
            var fade = Animations.FadeOut(pp.Child);
            // IsOpen is cleared only after the fade ends, so the popup and its handlers stay live
            // until then.
            fade.Completed += (o, e) =>
            {
                if (pp != null)
                    pp.IsOpen = false;
            };
        }

        /// <summary>
        /// The loading window is gone: its size and Escape handlers go with it.
        /// </summary>
        private void PpOnClosed(object sender, object e)
        {
            // pp is set to null last, after both handlers are gone, so their null checks stop any
            // late call.
            StaticObjects.Window.Changed -= CurrentOnSizeChanged;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            pp = null;
        }

        /// <summary>
        /// Закрывает окно списка: fades it out, then closes it and stops its loading, resizing and
        /// keys.
        /// </summary>
        private void CloseManage(AdvancedPopup popup, Border brd, Grid back)
        {
            // Clearing this flag stops ProloadRun from retrying a failed load after the list is
            // closed.
            is_actual_page = false;
            StaticObjects.Window.Changed -= Changed;
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated2;
            Animations.PopupOutAnimation(brd);
            var fade = Animations.FadeOut(back, 400);
            // The popup stays open until the fade-out finishes so the animation is visible.
            fade.Completed += (o, e) => popup.IsOpen = false;
        }

        /// <summary>
        /// Действие, выполняемое при смене размера окна
        /// </summary>
        private void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // Only subscribed while pp is open, so pp is expected to be non-null here.
            var box = (Grid) pp.Child;
            box.Height = StaticObjects.Window.Height;
            box.Width = StaticObjects.Window.Width;
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // Reacts only to an Escape key-down while the loading popup is the topmost popup;
            // Handled stops other listeners from acting on the same key.
            if (pp == null || args.EventType != CoreAcceleratorKeyEventType.KeyDown || args.VirtualKey != VirtualKey.Escape ||
                !Functions.IsTopPopup(pp))
                return;
            args.Handled = true;
            ClosePP();
        }

        #endregion

        #region Manage

        private AdvancedPopup mg_popup;

        /// <summary>
        /// Border of the list popup; the key handler walks up its Parent chain to reach the scroll
        /// viewer, back grid and popup.
        /// </summary>
        private Border manage_popup;

        /// <summary>
        /// Scroll viewer of the list, resized in Changed and scrolled by keys.
        /// </summary>
        private ScrollViewer manage_viewer;

        /// <summary>
        /// Dimmed full-window layer of the list, resized in Changed.
        /// </summary>
        private Grid manage_back;

        /// <summary>
        /// Holds three header elements, then the nuller placeholder, then the person rows; with no
        /// rows it has exactly 4 children, which the Count == 4 checks rely on.
        /// </summary>
        private StackPanel grid;

        /// <summary>
        /// Открыть список
        /// </summary>
        private void OpenPopup(JToken json)
        {
            try
            {
                var popup = new AdvancedPopup {CanSimpleClose = false};

                #region Back

                var back = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                    Tag = true
                };

                #endregion

                #region Viewer

                // Sized to the window explicitly; Changed keeps it in step with later resizes.
                var viewer = new ScrollViewer
                {
                    Height = StaticObjects.Window.Height,
                    Width = StaticObjects.Window.Width,
                    Style = (Style) Application.Current.Resources["ViewerVertical"],
                    Tag = true
                };

                #endregion

                #region Popup

                // Aligned to the top so the list grows downward inside the viewer; Changed sets
                // its width and margin.
                var brd = new Border
                {
                    Width = 604,
                    BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
                    BorderThickness = new Thickness(2),
                    Background = Brushes.VK_White,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                grid = new StackPanel {Margin = new Thickness(0, 0, 0, 8)};

                // Colored band 79 high with a -79 bottom margin, so it takes no space in the stack
                // and the title below is drawn over it.
                grid.Children.Add(new Grid {VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch, Background = Brushes.VK_93_128_168, Height = 79, Margin = new Thickness(0, -1, 0, -79)});
                grid.Children.Add(new TextBlock
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.Light,
                    Foreground = Brushes.VK_White,
                    Text = Localizations.Blacklist,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    TextTrimming = TextTrimming.WordEllipsis,
                    Margin = new Thickness(28, 29, 28, 42)
                });

                // The -19 top margin pulls the description panel up into the title's 42-pixel
                // bottom margin.
                grid.Children.Add(new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch, Background = Brushes.VK_239_241_243, Margin = new Thickness(0, -19, 0, 12) });
                ((Grid)grid.Children.Last()).Children.Add(new TextBlock
                {
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.Light,
                    Foreground = Brushes.VK_102_102_102,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(28, 21, 28, 16),
                    Text = Localizations.Long_BlacklistAdding,
                    LineHeight = 28
                });

                foreach (var person in json[1])
                    AddPerson(person);

                // The offset advances by the requested page size, not by rows received; more can
                // load while the total exceeds it. Example with 40 blocked and partion 15: offset
                // 15 then 30 keep Can true, and 45 sets it false.
                proload.Offset += partion;
                proload.Can = (int) json[0] > proload.Offset;

                // Placeholder text shown only while the list holds no rows.
                nuller = new TextBlock
                {
                    Margin = new Thickness(28, 9, 0, 15),
                    Text = Localizations.NoBlocked,
                    Visibility = Visibility.Collapsed,
                    Foreground = Brushes.VK_139_143_148,
                    FontSize = 21.333,
                    CharacterSpacing = 10,
                    FontWeight = FontWeights.Light
                };
                grid.Children.Add(nuller);

                #endregion

                // Nesting is back, then viewer, then brd, then grid; the key handler depends on
                // this exact Parent chain.
                back.Children.Add(viewer);
                viewer.Content = brd;
                brd.Child = grid;

                #region Exist

                var exist = new Image
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/closeOverlay"),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 40, 40, 0),
                    Opacity = 0.4,
                    Tag = true
                };
                hoverPressed.Set(exist, e => exist.Opacity = 0.6, e => exist.Opacity = 0.4, e => exist.Opacity = 0.8);
                CursorEffect.Set(exist);
                #endregion

                #region Events

                back.Tapped += (o, e) =>
                {
                    var src = e.OriginalSource;
                    // Closes when the tap came from the close image, or from a Grid whose first
                    // child is a ScrollContentPresenter, which this check treats as the empty area
                    // of the scroll viewer around the box.
                    if (src == exist || (src.GetType() == typeof (Grid) && ((Grid) src).Children.Count > 0 &&
                                         ((Grid) src).Children[0].GetType() == typeof (ScrollContentPresenter)))
                        CloseManage(popup, brd, back);
                };

                #endregion

                // Added after the viewer so the close image is drawn above the scrolling content.
                back.Children.Add(exist);

                popup.Child = back;
                popup.IsOpen = true;

                Animations.FadeIn(back, 400);
                Animations.PopupInAnimation(brd, 0, 5);

                #region Size changed

                #region Fields

                // Stored for Changed and the key handler; CloseManage removes both subscriptions.
                manage_popup = brd;
                manage_back = back;
                manage_viewer = viewer;
                mg_popup = popup;

                StaticObjects.Window.Changed += Changed;
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;

                #endregion

                // Applies the current window size and the popup width rule right away.
                Changed(null, null);

                #endregion

                #region ExistStrict

                // Four children means only the header and the placeholder, so the first page was
                // empty.
                nuller.Visibility = grid.Children.Count == 4 ? Visibility.Visible : Visibility.Collapsed;

                #endregion

                #region Viewer

                // Registers proloading as the callback that asks for the next page.
                Functions.CreateProloading(viewer, proloading, true, false);

                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Действие, выполняемое при прокрутке
        /// </summary>
        private void proloading(object sender, ScrollViewerViewChangingEventArgs e)
        {
            // Can is cleared before loading, so repeated scroll events cannot start parallel
            // requests; ProloadRun sets it again from the returned total.
            if (!proload.Can)
                return;

            proload.Can = false;
            // Hides the placeholder while another page is loading.
            nuller.Visibility = Visibility.Collapsed;
            ProloadRun();
        }

        /// <summary>
        /// Подгружает следующую часть списка
        /// </summary>
        private async void ProloadRun()
        {
            // On failure the load is retried every 500 ms while the list is still open; Can stays
            // false until one attempt succeeds.
            var error = false;

            // Попытка загрузить следующую часть списка
            try
            {
                var json =
                    JToken.Parse(await
                        API.execute.run(
                            "var a=API.account.getBanned({count:" + partion + ",offset:" + proload.Offset +
                            "});var b=API.users.get({user_ids:a.items@.id,fields:\"photo_50,photo_100\"});return[a.count,b];"))[
                            "response"];

                // New rows are appended after the placeholder, at the end of the stack.
                foreach (var person in json[1])
                    AddPerson(person);

                #region Load new

                proload.Offset += partion;
                proload.Can = (int) json[0] > proload.Offset;

                #endregion
            }
            catch
            {
                error = true;
            }

            if (!error)
                return;

            // Each retry is a fresh call after the delay; closing the list clears is_actual_page
            // and ends the chain.
            await Task.Delay(500);
            if (is_actual_page)
            {
                ProloadRun();
            }
        }

        #region AddPerson

        /// <summary>
        /// Добавляет пользователя
        /// </summary>
        private void AddPerson(JToken user)
        {
            // Row layout: avatar and name on the left inside box, unblock link aligned right in
            // the same row.
            Grid result;
            result = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(28, 8, 28, 12),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent
            };
            var box = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent
            };
            box.Children.Add(new BImage(true)
            {
                Source = Functions.GetAva(user, "60"),
                Height = 60,
                Width = 60
            });
            result.Children.Add(box);
            // The 73-pixel left margin places the name just right of the 60-pixel avatar.
            box.Children.Add(new TextBlock
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_46_48_51,
                Margin = new Thickness(73, 6, 0, 0),
                Text = Functions.GetName(user),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            var link = new TextBlock
            {
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(0, 12, 7, 0),
                Text = Localizations.Unblock,
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiBold,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            result.Children.Add(link);
            hoverPressed.Set(link, e => link.Opacity = 0.8, e => link.Opacity = 1, e => link.Opacity = 0.4);
            grid.Children.Add(result);
            TiltEffect.Set(box);
            CursorEffect.Set(box);
            CursorEffect.Set(link);
            box.Tapped += (o, e) => { };
            link.Tapped += async (o, e) =>
            {
                // The row is removed before the request, so the list updates without waiting; the
                // placeholder reappears when the last row goes, and an error from unbanUser is
                // ignored.
                grid.Children.Remove(result);
                nuller.Visibility = grid.Children.Count == 4 ? Visibility.Visible : Visibility.Collapsed;
                // Удаление
                try
                {
                    // The user's id is passed to the API as a string.
                    await API.account.unbanUser((string) user["id"]);
                }
                catch
                {
                }
            };
        }

        #endregion

        #region AcceleratorKey

        private void DispatcherOnAcceleratorKeyActivated2(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                // Recovers the popup by walking up from the Border through the viewer and back
                // grid; any exception here, such as fields not yet set, is swallowed.
                var pp = (AdvancedPopup) ((Grid) ((ScrollViewer) manage_popup.Parent).Parent).Parent;
                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape &&
                    Functions.IsTopPopup(pp))
                {
                    e.Handled = true;
                    // The back grid is the viewer's parent, so the same objects as the tap handler
                    // are passed to CloseManage.
                    CloseManage(pp, manage_popup, ((ScrollViewer) manage_popup.Parent).Parent as Grid);
                }

                // Forwarded for every key event, whether or not Escape closed the list.
                Functions.ScrollByKey(manage_viewer, e, pp);
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Действие, выполняемое при смене размеров окна
        /// </summary>
        private void Changed(object sender, WindowSizeChangedEventArgs e)
        {
            // Page size is recomputed on resize, so the next request uses the new value.
            partion = Functions.GetPartion(15);

            // Свойства окна
            manage_viewer.Height = manage_back.Height = StaticObjects.Window.Height;
            manage_viewer.Width = manage_back.Width = StaticObjects.Window.Width;

            // Свойства элемента
            if (StaticObjects.Window.Width >= 604 + 200)
            {
                manage_popup.Width = 604;
                manage_popup.Margin = new Thickness(0, 30, 0, 30);
            }
            else
            {
                manage_popup.Width = StaticObjects.Window.Width + 4;
                manage_popup.Margin = new Thickness(0, 100, 0, 100);
            }
        }

        #endregion

        #region Locked

        /// <summary>
        /// Shared paging state: Offset for the next request and Can for whether another page may
        /// load.
        /// </summary>
        private readonly Proload proload = new Proload();

        /// <summary>
        /// Number of entries asked for per request, taken from Functions.GetPartion(15).
        /// </summary>
        private int partion = Functions.GetPartion(15);

        /// <summary>
        /// Stays true while the list is open; CloseManage clears it to stop load retries.
        /// </summary>
        private bool is_actual_page = true;

        /// <summary>
        /// Placeholder text shown when the list holds no rows.
        /// </summary>
        private TextBlock nuller;

        #endregion
    }
}
