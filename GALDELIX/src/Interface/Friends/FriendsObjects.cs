/*
 * Builds the tiles of a friends page: entries in the side list of friend lists, friend cards,
 * birthday headers and cards, follower rows and friend-request cards. Each builder returns a
 * styled Grid with hover, tilt, cursor and tap handlers attached. The tap handlers either navigate
 * to ProfilePage or call back into ListSelected and OnHolding. ListSelected, OnHolding and
 * ActualListsSelection share state on FriendsPage, chiefly current_list, selected_friends and the
 * lists panel. They also rely on a fixed child order inside each tile: on list entries the name
 * sits at index 1 and an optional count at index 2; on friend cards the avatar is at 0, the name
 * at 1, the info panel at 2 and a check icon, when selected, last.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System.Collections.Generic;
using GALDELIX.Common.Core;
using Newtonsoft.Json.Linq;
using System;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Text;
using GALDELIX.Common.Helpers;
using System.Linq;
using GALDELIX.Common.Services;
using GALDELIX.Common.Controls;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Friends
{

    /// <summary>
    /// Stateless helpers; all state they read or change lives on the FriendsPage and HoverPressed
    /// objects passed in.
    /// </summary>
    public static class FriendsObjects
    {
        #region ListSelection
        /// <summary>
        /// Метод предоставляет визуальный список одного из друзей.
        /// </summary>
        /// <param name="name">Имя, отображаемое в списке</param>
        /// <param name="id">ID списка, передаваемый из API VK</param>
        /// <param name="count">Количество находящихся пользователей в данном списке</param>
        /// <param name="need_select">Выбран ли список.</param>
        /// <param name="standart">Когда список стандарный, используется стандартная подсветка. Если нет, то задается собственная.</param>
        /// <param name="act">Действие, выполняемое при нажатии.</param>
        /// <returns>Визуальный список из списка друзей</returns>
        public static Grid GetList(string name, string id, string count, HoverPressed hoverPressed, ref TextBlock online_list_count, bool need_select, FriendsPage page, bool standart = true, Action<Grid> act = null)
        {
            // The list id is kept in Tag. ListSelected reads it back as the list to load, and
            // ActualListsSelection only repaints grids whose Tag is set.
            Grid g = new Grid()
            {
                Width = 272,
                Height = 48,
                Tag = id,
                Background = Brushes.VK_White,
                IsTapEnabled = true,
                Margin = new Thickness(2, 2, 0, 0)
            };
            // The collapsed border occupies index 0, so the name text is always child 1, which the
            // hover handlers below, ListSelected and ActualListsSelection all index directly.
            g.Children.Add(new Border()
            {
               BorderThickness = new Thickness(2),
               BorderBrush = Brushes.VK_218_223_229,
               Margin = new Thickness(-2,-2,-2,-2),
               VerticalAlignment = VerticalAlignment.Stretch,
               HorizontalAlignment = HorizontalAlignment.Stretch,
               Visibility = Visibility.Collapsed
            });
            // 32 × 2/3 gives a font size of about 21.33; the same scaling is applied to every size
            // in this file that is written as a product.
            g.Children.Add(new TextBlock()
            {
                Text = name,
                IsColorFontEnabled = false,
                Foreground = Brushes.VK_71_116_168,
                FontSize = 32.0 * 0.6666666666666666,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Margin = new Thickness(20, 12, 20, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,
                HorizontalAlignment = HorizontalAlignment.Left,
            });
            // With a null count the entry has only two children, and ActualListsSelection then
            // skips the count styling because it checks for exactly three.
            if (count != null)
            {
                // A count of "0" is shown as empty text. The left margin is the name's measured
                // width plus 30, so the count sits just after the name; a name 100 wide puts the
                // count at 130.
                TextBlock t = new TextBlock()
                {
                    Text = count == "0" ? "" : count,
                    FontSize = 22.0*0.6666666666666666,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_139_143_148,
                    Margin = new Thickness((g.Children[1] as TextBlock).GetRealSize().Width + 30, 18, 0, 0)
                };
                g.Children.Add(t);

                // The ref slot is filled only while it is still null, so the first entry built
                // with a count keeps it and later calls leave it unchanged.
                if (online_list_count == null)
                    online_list_count = t;
            }

            // Если список стандарный, то используем стандартную подсветку.
            if (standart)
                hoverPressed.Set(g, FriendsPage.ResultOnPointerEntered, FriendsPage.ResultOnPointerExited, null);
            else
            {
                // Иначе задаем собственную подсветку списка.
                hoverPressed.Set(g, (e) => {                
                    // On hover the grid loses its 2 px top margin and grows from 48 to 52, while
                    // the name's top margin grows from 12 to 14. The grid reaches 2 px further up,
                    // but the name stays where it was on screen.
                    g.Background = Brushes.VK_240_242_245;
                    g.Height = 52;
                    g.Margin = new Thickness(0, 0, 0, 0);
                    ((g.Children[1] as TextBlock)).Margin = new Thickness(20, 14, 20, 0);
                },
                    (e) => {
                        g.Background = Brushes.VK_White;
                        g.Height = 48;
                        g.Margin = new Thickness(0, 2, 0, 0);
                        ((g.Children[1] as TextBlock)).Margin = new Thickness(20, 12, 20, 0);
                    }, null);
                // Non-standard entries rest at a left margin of 0 instead of the 2 used by
                // standard ones, matching the exit handler above.
                g.Margin = new Thickness(0, 2, 0, 0);
            }

            // Both effects are attached after the hover handlers; each builder in this file
            // follows the same pattern for its tile.
            TiltEffect.Set(g);
            CursorEffect.Set(g, null);

            // Если список необходимо выделить.
            if (need_select)
            {
                (g.Children[1] as TextBlock).Foreground = Brushes.VK_White;
                // These are the same colors ActualListsSelection gives the active entry, so an
                // entry built pre-selected matches one selected later by a tap.
                g.Background = Brushes.VK_88_133_184;
            }

            // Если мы обращаемся к методу не после подгрузки страницы (page != null), то вызываем метод ListSelected после нажатия на список.
            if (page != null && id != null)
                g.Tapped += (o, e) => { ListSelected(page, o); };

            // Если задано действие, то выполняем его при нажатии.
            if (act != null)
                g.Tapped += (o, e) => { act(g); };
            // When both handlers are attached, they are added in order, so ListSelected runs
            // before the custom action on each tap.
            return g;
        }

        /// <summary>
        /// Выбор одного из списков.
        /// </summary>
        /// <param name="page">Страница, на которой требуется выбрать список друзей.</param>
        /// <param name="sender">Объект, предоставленный после нажатия на список.</param>
        public static void ListSelected(FriendsPage page, object sender, bool express = false, bool first = false)
        {
            // Получаем ID списка.
            string id = (sender as Grid).Tag as string;

            // Если мы указали, что метод должен работать стандартно, и данный список уже установлен, то метод не работает.
            if (!express && page.current_list == id)
                return;

            // Иначе устанавливаем выбранный пользователем список.
            page.current_list = id;

            // При выборе любого, кроме всех друзей, список запросов заявок на добавление скрывается.
            if (id == "_all")
            {
                // The requests panel comes back only for "_all", only when there are pending
                // requests (req_count neither "0" nor empty), and only if it is hidden, so
                // selecting "_all" again does not replay the animation.
                if (page.req_count.Text != "0" && page.req_count.Text != "" && page.requs.Visibility == Visibility.Collapsed)
                {
                    // The panel's visibility decides the left margin of list_cont just below: 694
                    // while it shows, 284 otherwise.
                    page.requs.Visibility = Visibility.Visible;
                    Animations.AddingAnimation(page.requs);
                }
            }
            else
            {
                // Every list other than "_all" hides the requests panel unconditionally, without
                // animation.
                page.requs.Visibility = Visibility.Collapsed;
            }

            // Добавляем отступ к списку пользователей.
            page.list_cont.Margin = new Thickness(page.requs.Visibility == Visibility.Collapsed ? 284 : 694, 2, 0, 0);

            // Проверяем минимальную ширину окна.
            page.CheckMinWidth();

            // Делаем обнуления, произведенные перед началом подгрузки.
            page.proload.Offset = 0;
            // The paging offset is reset and Can is cleared before the items and the selection are
            // dropped, so the loader chosen below starts again from offset 0 for the new list.
            page.proload.Can = false;
            // Clearing the items removes every friend card, which is why the selection list can be
            // emptied next without restoring each card's look.
            page.list.ClearItems();
            // selected_friends holds the card Grids themselves. Keeping them here would make the
            // next OnHolding call treat new cards as unselected and leave stale entries in the
            // list.
            page.selected_friends.Clear();

            // Закрываем панели, которые мы не закрываем обычными способами.
            if (page.BottomAppBar != null)
            {
                // OnHolding sets the bottom bar sticky while friends are selected, so stickiness
                // is dropped before the bars are closed; otherwise the bar could stay open with no
                // selection.
                page.BottomAppBar.IsSticky = false;
                Functions.CloseBars();
            }

            // Делаем скрытието списка пользователей и прогресса.
            page.list_cont.Visibility = Visibility.Collapsed;
            // The list stays hidden and the progress indicator visible until the loader started
            // below shows the content again.
            page.progress_b.Visibility = Visibility.Visible;

            // Проверка Нуллера.
            page.CheckNuller();

            // Если мы находимся у себя на странице, то выполняем следующее событие.
            if (page.uid == API.UserId)
            {
                // Делаем заголовок равный полю выбранного списка.
                page.proheader.Text = (((Grid)sender).Children[1] as TextBlock).Text;

                // Проводим стандартную анимацию заголовку.
                Animations.EnterContent(page.proheader, 20, 0, false, 1000, 400);

                // Проверка кнопки добавления списка
                page.CheckHeaderButton();
            }

            // По умолчанию цвет списка друзей - белый.
            page.list_cont.Background = Brushes.VK_White;

            // Тоже самое проиходит с Viewer.
            page.viewer_content.Margin = new Thickness(page.viewer_content.Margin.Left, page.viewer_content.Margin.Top, 60, page.viewer_content.Margin.Bottom);

            // Выбор метода загрузки на основе выбранного списка.
            if (id != "_birthdays" && (id != "_followers" || page.uid != API.UserId) && id != "_subscriptions")
                page.FriendsProload(first);
            else
            {
                // Если мы выбрали список дней рождений, то...
                if (id == "_birthdays")
                    page.Birthdays(null);

                // Если выбрали список своих друзей и подписчиков, то меняем фон.
                if (id == "_followers" || id == "_subscriptions")
                {
                    // Own followers and subscriptions use a different background and a right
                    // viewer margin of 38 instead of 60. Both values are reset to the defaults
                    // above on every call, so they do not carry over to the next list. Another
                    // user's "_followers" never reaches this branch: it fails the condition above
                    // and goes through FriendsProload like an ordinary list.
                    page.list_cont.Background = Brushes.VK_237_242_247;

                    // Изменяем отступ Viewer'a для скрытия лишней величины.
                    page.viewer_content.Margin = new Thickness(page.viewer_content.Margin.Left, page.viewer_content.Margin.Top, 38, page.viewer_content.Margin.Bottom);

                    // Выполняем метод загрузки, который тоже не такой же стандартый, как в остальных случаях.
                    page.SubFolls(null, null, null);
                }
            }

            // Runs after the loader starts, so the side list highlights the tapped entry even if
            // loading is still in progress.
            ActualListsSelection(sender as Grid,page);

            // Если имеется фукция помощи, то покажем её здесь.
            if (Functions.IsNum(page.current_list) && int.Parse(page.current_list) < 25 && page.uid == API.UserId)
                Training.Show(StaticObjects.InputMode != "touch" ? Localizations.Long_TrainingsBottomBarByMouse : Localizations.Long_TrainingsBottomBarByTouch, new Thickness(Math.Round(StaticObjects.Window.Width/2) - 39 + (GALDELIX.Common.Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 45 : 0), StaticObjects.Window.Height - 5, 0, 0), "bottombar", VerticalAlignment.Bottom);
        }
        #endregion
        #region FriendSelection
        /// <summary>
        /// Выбор дргуго пользователя
        /// </summary>
        /// <param name="current_list">ID текущего списка</param>
        public static Grid GetFriend(JToken j, string current_list, HoverPressed hoverPressed, List<Grid> selected_friends, string uid, FriendsPage page, bool standart = true, bool can_tap = true)
        {
            // Основа выбора пользователя
            Grid g = new Grid()
            {
                Width = 360,
                Height = 120,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Margin = new Thickness(10, 10, 0, 0),
                Tag = (string)j["id"]
            };

            // Изображение пользователя
            g.Children.Add(new BImage(true)
            {
                Height = 100,
                Width = 100,
                Source = Functions.GetAva(j),
                Margin = new Thickness(10, 10, 0, 0)
            });

            // Имя пользователя.
            g.Children.Add(new TextBlock()
            {
                Text = Functions.GetName(j),
                IsColorFontEnabled = false,
                FontSize = 32.0 * 0.6666666666666666,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(120, 11, 10, 0),
                TextTrimming = TextTrimming.CharacterEllipsis
            });

            // Внутренний блок выбора друга. В нем содержится дополнительная информация о пользователе.
            StackPanel sp = new StackPanel()
            {
                Margin = new Thickness(121, 42, 10, 0),
            };

            // Если мы выбрали не список телефонов друзей, то выполняем нижние действия, в противном случае работают другие.
            if (current_list != "_phones")
            {
                // The occupation line appears only when that object exists and has content. It may
                // wrap to two lines before trimming.
                if (j["occupation"] != null && j["occupation"].HasValues)
                    sp.Children.Add(new TextBlock()
                    {
                        Text = ((string)j["occupation"]["name"]).ToViewText(TextWrapping.NoWrap),
                        IsColorFontEnabled = false,
                        FontSize = 22.0 * 0.6666666666666666,
                        CharacterSpacing = 20,
                        LineHeight = 25,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        TextWrapping = TextWrapping.Wrap,
                        MaxLines = 2,
                        TextTrimming = TextTrimming.CharacterEllipsis
                    });
                // The "online" value must be present and castable to int; only a value of 1 adds
                // the Online line.
                if ((int)j["online"] == 1)
                {
                    sp.Children.Add(new TextBlock()
                    {
                        Text = "Online",
                        FontSize = 22.0 * 0.6666666666666666,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148
                    });
                    // The mobile icon is added whenever the key exists, whatever its value. The
                    // negative top margin pulls it up beside the Online text, and its left offset
                    // of 49 places it after that word.
                    if (j["online_mobile"] != null)
                        sp.Children.Add(new Image()
                        {
                            Stretch = Stretch.None,
                            Margin = new Thickness(49, -17, 0, 0),
                            Source = ImagesCache.Get("Others/onlineMobile", false),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top
                        });
                }
            }
            else
            {
                // On the phones list, each phone number is shown only if it is non-empty. If a
                // friend has neither number, the info panel stays empty, which OnHolding handles
                // by checking the child count.
                if (j["mobile_phone"] != null && (string)j["mobile_phone"] != "")
                    sp.Children.Add(new TextBlock()
                    {
                        Text = FriendsPage.CheckPhoneNumber(((string)j["mobile_phone"]).ToViewText(TextWrapping.NoWrap)),
                        IsColorFontEnabled = false,
                        FontSize = 22.0 * 0.6666666666666666,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        TextTrimming = TextTrimming.CharacterEllipsis
                    });
                // The home phone gets a 7 px top gap so it separates from the mobile line above.
                if (j["home_phone"] != null && (string)j["home_phone"] != "")
                    sp.Children.Add(new TextBlock()
                    {
                        Text = FriendsPage.CheckPhoneNumber(((string)j["home_phone"]).ToViewText(TextWrapping.NoWrap)),
                        IsColorFontEnabled = false,
                        FontSize = 22.0 * 0.6666666666666666,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Margin = new Thickness(0,7,0,0)
                    });
            }

            // The info panel becomes child 2. OnHolding reads the name at index 1 and this panel
            // at index 2, so the child order above must not change.
            g.Children.Add(sp);
            // Both hover handlers leave the background alone while it equals the selected brush.
            // The check compares brush objects, so selection must paint with that same shared
            // Brushes.VK_88_133_184 instance for hover not to erase it.
            hoverPressed.Set(g, (e) => { if ((e as Grid).Background != Brushes.VK_88_133_184) (e as Grid).Background = Brushes.VK_240_242_245; },
                (e) => { if ((e as Grid).Background != Brushes.VK_88_133_184) (e as Grid).Background = Brushes.VK_Transparent; }, null);

            CursorEffect.Set(g, null);

            TiltEffect.Set(g);

            // With can_tap false the card gets no tap or hold behavior at all and only reacts to
            // hover.
            if (can_tap)
            {
                g.Tapped += (o,e) => {
                    // While at least one friend is selected, a tap toggles this card's selection
                    // instead of opening the profile. Once selection starts, tapping extends it.
                    if (selected_friends.Count > 0)
                        OnHolding(g, page);
                    else
                        StaticObjects.RootFrame.Navigate(typeof(ProfilePage), (string)j["id"]);
                };
                // Long press or right tap starts selection only on the user's own page and only
                // for standard cards.
                if (uid == API.UserId && standart)
                {
                    LongRightTapped ih = new LongRightTapped(g);
                    ih.Holding += (o, e) => { OnHolding(g, page); };
                }
            }
            // The card has three children until OnHolding appends the check icon as a fourth.
            return g;
        }

        /// <summary>
        /// Выбор пользователя галочкой. (Удержание)
        /// </summary>
        public static void OnHolding(Grid result, FriendsPage page)
        {
            // Если список выбран, то действия не выполняются.
            if (page.current_list == "_followers" || page.current_list == "_subscriptions" || page.current_list == "_birthdays")
                return;

            // Если в выбранных пользователях нет данного, то мы его добавляем.
            if (!page.selected_friends.Contains(result))
            {
                // Добавляем пользователя к списку выбранных пользователей.
                page.selected_friends.Add(result);

                // Выполняем анимации выбора пользователя.
                result.Background = Brushes.VK_88_133_184;
                (result.Children[1] as TextBlock).Margin = new Thickness(120, 11, 36, 0);
                (result.Children[1] as TextBlock).Foreground = Brushes.VK_White;
                // Selection widens the name's right margin from 10 to 36 to leave room for the
                // check icon. The first child of the info panel is recolored as a TextBlock.
                if ((result.Children[2] as StackPanel).Children.Count > 0)
                {
                    ((result.Children[2] as StackPanel).Children[0] as TextBlock).Foreground = Brushes.VK_188_205_224;
                    // The second child is recolored only if it is a TextBlock. On an online card
                    // with a mobile icon and no occupation, the second child is the Image, which
                    // is skipped.
                    if ((result.Children[2] as StackPanel).Children.Count > 1 && (result.Children[2] as StackPanel).Children[1].GetType() == typeof(TextBlock))
                        ((result.Children[2] as StackPanel).Children[1] as TextBlock).Foreground = Brushes.VK_188_205_224;
                }

                // Выводим панель быстрых действий.
                if (page.BottomAppBar != null)
                    page.BottomAppBar.IsSticky = page.TopAppBar.IsOpen = page.BottomAppBar.IsOpen = true;

                // Добавляем справа иконку.
                Image Clack = new Image()
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/selected", false),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 10, 9, 0)
                };
                // The check icon is appended last, and the deselect branch removes the last child,
                // so nothing else may be added to a selected card.
                result.Children.Add(Clack);
            }
            else
            {
                // Removal from selected_friends happens before the visual reset. The icon removal
                // relies on it still being the last child.
                page.selected_friends.Remove(result);
                
                // Возвращаем все в прежнее состояние.
                result.Children.RemoveAt(result.Children.Count - 1);
                // Background, name margin and colors are set back to the values GetFriend created,
                // so the two methods must stay in step.
                result.Background = Brushes.VK_Transparent;
                (result.Children[1] as TextBlock).Margin = new Thickness(120, 11, 10, 0);
                (result.Children[1] as TextBlock).Foreground = Brushes.VK_71_116_168;
                // Same type checks as in selection, restoring the grey sub-line color.
                if ((result.Children[2] as StackPanel).Children.Count > 0)
                {
                    ((result.Children[2] as StackPanel).Children[0] as TextBlock).Foreground = Brushes.VK_139_143_148;
                    if ((result.Children[2] as StackPanel).Children.Count > 1 && (result.Children[2] as StackPanel).Children[1].GetType() == typeof(TextBlock))
                        ((result.Children[2] as StackPanel).Children[1] as TextBlock).Foreground = Brushes.VK_139_143_148;
                }

                // Если нет ни одного выбранного пользователя, то панель с действиями пропадает.
                if (page.selected_friends.Count == 0 && page.BottomAppBar != null)
                {
                    // The bars close only when the last selected friend is removed; sticky is
                    // cleared first for the same reason as in ListSelected.
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
            }
        }

        /// <summary>
        /// Актуализация списка друзей, а именно визуальные эффекты. Выделенный - выделен. Остальные - нет.
        /// </summary>
        public static void ActualListsSelection(Grid actual, FriendsPage page)
        {
            // Every child of page.lists must be a Grid, because Cast<Grid> runs before the filter.
            // Children without a Tag or without children, such as headers, are left untouched.
            foreach (Grid ex in page.lists.Children.Cast<Grid>().Where(v => v.Tag != null && v.Children.Count > 0))
            {
                // Стандартные параметры выбора списка
                ex.Background = Brushes.VK_White;
                (ex.Children[1] as TextBlock).Foreground = Brushes.VK_71_116_168;
                // Exactly three children means border, name and count, as GetList builds when
                // count is non-null.
                if (ex.Children.Count == 3)
                {
                    // Each pass first resets every entry to the resting look, so any previously
                    // highlighted entry is cleared without being tracked.
                    TextBlock tb = ex.Children[2] as TextBlock;
                    tb.Opacity = 1;
                    tb.Foreground = Brushes.VK_139_143_148;
                }

                // Параметры выбраного списка.
                if (actual == ex)
                {
                    // The match is by reference, so only the Grid that was actually tapped, as
                    // passed by ListSelected, gets the highlight.
                    ex.Background = Brushes.VK_88_133_184;
                    (ex.Children[1] as TextBlock).Foreground = Brushes.VK_White;
                    if (ex.Children.Count == 3)
                    {
                        TextBlock tb = ex.Children[2] as TextBlock;
                        // The count on the active entry is dimmed to 0.8 opacity and lighter blue;
                        // the reset above sets it back to 1 for the others.
                        tb.Opacity = 0.8;
                        tb.Foreground = Brushes.VK_188_205_224;
                    }
                }
            }
        }
        #endregion
        #region Birthdays
        /// <summary>
        /// Дни рождения - вывод разделения (Сегодня, Завтра и др.)
        /// </summary>
        public static void GetBDHeader(ref List<ItemsViewItem> lst, string tx)
        {
            // A plain grid holding one grey caption; tx is the section text the caller supplies.
            Grid g = new Grid()
            {
                Children =
                {
                    new TextBlock()
                    {
                        // The caption is shown as given, with no formatting or trimming.
                        Text = tx,
                        FontSize = 32.0*0.6666666666666666,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(20,21,0,0),
                        Foreground = Brushes.VK_139_143_148
                    }
                }
            };
            // Two decorative items are appended per header, in this order: one with FixedHeight
            // Double.MaxValue, then the 360 × 44 caption.
            lst.Add(new ItemsViewItem() { FixedHeight = Double.MaxValue, IsDecorative = true });
            // Both items are marked IsDecorative, so the header is not treated as a regular tile.
            lst.Add(new ItemsViewItem() { FixedHeight = 44, FixedWidth = 360, Content = g, IsDecorative = true });
        }

        /// <summary>
        /// objects holds [0] the value passed to ProfilePage, [1] the name, [2] the avatar
        /// BitmapImage and [3] the birth year as an int, where 0 means the year is unknown.
        /// </summary>
        public static Grid GetBD(object[] objects, DateTime td, FriendsPage page)
        {
            // td is shifted by year − 2000, so it is expected to carry the year 2000. A birth year
            // of 1990 shifts it by −10 and yields the birth date in 1990.
            if ((int)objects[3] != 0)
                td = td.AddYears((int)objects[3]-2000);
            // With a known year the long date pattern "D" is used, otherwise the month-day pattern
            // "m". Both follow the current culture.
            string data = ((int)objects[3] != 0 ? td.ToString("D") : td.ToString("m"));
            // Everything up to and including the first ", " is cut off. This drops a leading
            // weekday: an en-US long date "Friday, May 12, 1990" becomes "May 12, 1990".
            if (data.IndexOf(',') > -1) data = data.Remove(0,data.IndexOf(',')+2);
            // Same 360 × 120 card layout as GetFriend: avatar at 10,10 and text column at 120.
            Grid result = new Grid()
            {
                Width = 360,
                Height = 120,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Margin = new Thickness(10, 10, 0, 0)
            };
            // objects[2] is cast directly, so it must be a BitmapImage.
            result.Children.Add(new BImage(true)
            {
                Height = 100,
                Width = 100,
                Source = (BitmapImage)objects[2],
                Margin = new Thickness(10, 10, 0, 0)
            });
            // Unlike the friend card, the name here has no trimming, so a long name is not cut off
            // with an ellipsis.
            result.Children.Add(new TextBlock()
            {
                Text = (string)objects[1],
                IsColorFontEnabled = false,
                FontSize = 32.0 * 0.6666666666666666,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(120, 11, 10, 0)
            });
            // The date line sits at the same offset as the info panel on friend cards.
            result.Children.Add(new TextBlock()
            {
                Text = data,
                FontSize = 22.0 * 0.6666666666666666,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                Margin = new Thickness(121, 42, 0, 0)
            });
            // The age line appears only for a known year. It is the current year minus the birth
            // year, so it does not depend on whether the birthday has passed yet; 30 years apart
            // gives 30 either way. GetPadegedPhrase picks among the three year word forms.
            if ((int)objects[3] != 0)
                result.Children.Add(new TextBlock()
                {
                    Text = Functions.GetPadegedPhrase(DateTime.Now.Year - td.Year, Localizations.year1, Localizations.year2, Localizations.year3),
                    FontSize = 22.0 * 0.6666666666666666,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_139_143_148,
                    Margin = new Thickness(121, 67, 0, 0)
                });
            // Enter paints the hover color unconditionally, while exit keeps the selected brush;
            // birthday cards are never selected because OnHolding returns early for "_birthdays".
            page.hoverPressed.Set(result, (e) => { (result as Grid).Background = Brushes.VK_240_242_245; },
                (e) => { if ((e as Grid).Background != Brushes.VK_88_133_184) (e as Grid).Background = Brushes.VK_Transparent; }, null);
            // Same cursor and tilt treatment as the other tiles.
            CursorEffect.Set(result, null);

            TiltEffect.Set(result);

            // Taps always navigate; there is no selection mode on birthday cards.
            result.Tapped += (o,e) => {
                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), objects[0]);
            };
            // The card has three or four children, depending on whether the age line was added.
            return result;
        }
        #endregion

        /// <summary>
        /// Список подписчиков - вывод.
        /// </summary>
        public static Grid GetSubFoll(string tx, string m, int id)
        {
            // A full-width 54 px row with just the label tx; m is the value passed to ProfilePage
            // on tap.
            Grid g = new Grid()
            {
                Margin = new Thickness(0, 1.6, 0, 0),
                Height = 54,
                Background = Brushes.VK_White,
                IsTapEnabled = true,
                Children =
                    {
                        new TextBlock()
                        {
                            // 21.333 × 2/3 gives a font size of about 14.2.
                            Text = tx,
                            Foreground = Brushes.VK_71_116_168,
                            FontSize = 21.333*0.6666666666666666,
                            CharacterSpacing = 10,
                            FontWeight = FontWeights.Light,
                            VerticalAlignment = VerticalAlignment.Top,
                            Margin = new Thickness(20,18,0,0)
                        }
                    }
            };
            // m is captured by the handler, so each row opens the profile it was built for.
            g.Tapped += (o, e) => { StaticObjects.RootFrame.Navigate(typeof(ProfilePage), m); };
            // The row gets tilt but no hover or cursor effect, unlike the other tiles.
            TiltEffect.Set(g);
            // The id parameter is not read by this method.
            return g;
        }

        /// <summary>
        /// A request card: avatar, name, sub line, mutual friends and two buttons. users maps an
        /// id to [name, 50 px avatar, 100 px avatar, mutual, occupation]. r is a bare user id (a
        /// follower), a request object with user_id and mutual (count and users), or a user with
        /// id (a suggestion). mode picks the main button: 0 suggestion and 1 follower add a
        /// friend, 2 cancels your own request, 3 accepts a request, 4 adds a suggested friend.
        /// Only modes 3 and 4 show the second (hide) button. The callers attach both clicks, so
        /// the main button must stay second to last and the hide button last.
        /// </summary>
        public static Grid GetReq(Dictionary<string, object[]> users, JToken r, HoverPressed hoverPressed, int mode, string sub, Dictionary<string, string[]> mutuals, int mutual_count)
        {
            // A bare integer or string token is the id itself. Otherwise user_id is used, falling
            // back to id, so {"user_id": 5, ...} gives "5".
            var id = r.Type == JTokenType.Integer || r.Type == JTokenType.String ? (string)r : (string)(r["user_id"] ?? r["id"]);
            // The indexer throws if users has no entry for the id, so callers must fill users for
            // every request first.
            var user = users[id];
            // The grid has no fixed height; its size comes from the children, whose top margins
            // stack them vertically.
            Grid g = new Grid
            {
                Width = 360,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Tag = id
            };
            // The 100 px avatar in slot 2 is used when present; otherwise the 50 px one in slot 1.
            var ava = new BImage(true)
            {
                Height = 100,
                Width = 100,
                Source = (BitmapImage)(user[2] ?? user[1]),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                IsTapEnabled = true
            };
            // The name starts at top −1 in the text column at 120.
            var name = new TextBlock
            {
                Text = (string)user[0],
                IsColorFontEnabled = false,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(120, -1, 0, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Top,
                IsTapEnabled = true
            };
            // The avatar and name are children 0 and 1; later additions are optional, which is why
            // callers find the buttons from the end of the list.
            g.Children.Add(ava);
            g.Children.Add(name);
            foreach (var e in new FrameworkElement[] { ava, name })
            {
                CursorEffect.Set(e, null);
                // Both the avatar and the name open the same profile, using the id resolved above.
                e.Tapped += (o, a) => StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id);
            }
            // Only the name gets hover feedback. Its opacity is 0.8 on enter and 1 on exit, and
            // the third callback sets 0.4.
            hoverPressed.Set(name, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
            double top = 30;
            if (!string.IsNullOrEmpty(sub))
            {
                g.Children.Add(new TextBlock
                {
                    Text = sub,
                    IsColorFontEnabled = false,
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_139_143_148,
                    Margin = new Thickness(121, top, 0, 0),
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    VerticalAlignment = VerticalAlignment.Top
                });
                // The 22 px step matches the line height of the 14.667 px text.
                top += 22;
            }

            // The ids of mutual friends come from the dictionary when given, otherwise from the
            // request itself. Slots past the ids returned stay null and are skipped.
            var mutual_ids = mutuals != null && mutuals.ContainsKey(id) ? mutuals[id] :
                r.Type == JTokenType.Object && r["mutual"] != null && r["mutual"]["users"] != null ? r["mutual"]["users"].Select(u => (string)u).ToArray() : new string[0];
            // A non-zero mutual_count argument wins. Only when it is 0 is the count read from the
            // request object's mutual.count.
            if (mutual_count == 0 && r.Type == JTokenType.Object && r["mutual"] != null && r["mutual"]["count"] != null)
                mutual_count = (int)r["mutual"]["count"];
            // The buttons sit at y 62 in the text column unless the mini-avatar strip below is
            // added.
            var buttons_top = 62d;
            if (mutual_count > 0)
            {
                // The count text appears whenever mutual_count is positive, even if none of the
                // mutual ids resolve to a known user.
                g.Children.Add(new TextBlock
                {
                    Text = Functions.GetPadegedPhrase(mutual_count, Localizations.mutualFriend1, Localizations.mutualFriend2, Localizations.mutualFriend3),
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_139_143_148,
                    Margin = new Thickness(121, top, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top
                });
                // Up to four mutual friends are shown under the avatar, each opening its profile.
                var strip = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Margin = new Thickness(0, 110, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                // Unknown or null ids are filtered out before Take(4), so up to four known friends
                // are shown even if earlier ids are missing from users.
                foreach (var m in mutual_ids.Where(m => m != null && users.ContainsKey(m)).Take(4))
                {
                    var mid = m;
                    // Mini avatars always use the 50 px image in slot 1 and are 30 px square.
                    var micro = new BImage(true) { Height = 30, Width = 30, Source = (BitmapImage)users[mid][1], Margin = new Thickness(0, 0, 5, 0), IsTapEnabled = true };
                    CursorEffect.Set(micro, null);
                    TiltEffect.Set(micro);
                    micro.Tapped += (o, a) => StaticObjects.RootFrame.Navigate(typeof(ProfilePage), mid);
                    strip.Children.Add(micro);
                }
                // If no id resolved, the strip is not added and the buttons stay at 62, beside the
                // text.
                if (strip.Children.Count > 0)
                {
                    g.Children.Add(strip);
                    // With the strip present, the buttons drop to 150, below the strip that starts
                    // at 110.
                    buttons_top = 150;
                }
            }

            // The left margin is 117 when the buttons stay at 62, near the text column, and −3
            // when they drop below the strip at 150.
            var main = new Button
            {
                Content = mode == 2 ? Localizations.CancelRequest : mode == 3 ? Localizations.AcceptRequest : Localizations.AddToFriends,
                Style = (Style)Application.Current.Resources["QButtonStyle"],
                Height = 38,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(buttons_top == 62 ? 117 : -3, buttons_top, 0, 0)
            };
            // The hide button is always created and only collapsed for other modes, so the main
            // button is always second to last and the hide button last.
            var hide = new Button
            {
                Content = Localizations.Hide,
                Style = (Style)Application.Current.Resources["ButtonStyle"],
                Height = 38,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Visibility = mode == 3 || mode == 4 ? Visibility.Visible : Visibility.Collapsed
            };
            // Both buttons get the cursor effect but no tilt.
            CursorEffect.Set(main, null);
            CursorEffect.Set(hide, null);
            // The main button is added before it is measured, and the hide margin below depends on
            // its width.
            g.Children.Add(main);
            g.Children.Add(hide);
            // The hide button follows the main one, so it is placed after measuring it.
            hide.Margin = new Thickness(main.Margin.Left + Functions.GetRealSize(main).Width + 6, buttons_top, 0, 0);
            // The measured placement of the hide button is set at build time.
            return g;
        }
    }
}
