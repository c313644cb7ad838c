/*
 * Builds the light-dismiss popups a friends page uses to create, rename and delete friend lists,
 * to remove selected friends from the current list, and to show the list tiles that overflow past
 * lists_morer. Each flow builds its controls in code, opens the popup and wires handlers. On
 * submit the popup closes, page.lists and the header are updated, and then the API.friends call
 * runs; any exception from that work is swallowed, so the UI change stays even if the server call
 * fails. FriendsPage.current_popup holds the popup that the InputPane handlers reposition. The
 * static lists_viewer and lists_popup fields tie Lists_morer to the accelerator-key handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using ScrollViewer = Windows.UI.Xaml.Controls.ScrollViewer;

namespace GALDELIX.Interface.Friends
    {
    public static class FriendsOperations
        {
        /// <summary>
        /// Both fields are overwritten on every Lists_morer call, so keyboard scrolling always
        /// targets the most recently built overflow popup.
        /// </summary>
        private static ScrollViewer lists_viewer;
        private static AdvancedPopup lists_popup;

        /// <summary>
        /// Builds the create-list popup: a title, a text box and a button that stays disabled until
        /// the text box holds text; clicking the button or pressing Enter passes the typed title to
        /// CreateList.
        /// </summary>
        public static async void Plus_list_icon_OnTapped(FriendsPage page)
            {
            var popup = new AdvancedPopup { IsLightDismissEnabled = true };
            var border = new Border
                {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_White,
                };
            var mainstack = new Grid();
            mainstack.Children.Add(new TextBlock
                {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                Text = Localizations.TypeListTitle,
                Margin = new Thickness(20, 21, 0, 0)
                });
            var tbx = new TextBox
                {
                VerticalAlignment = VerticalAlignment.Top,
                IsColorFontEnabled = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                Style = (Style)Application.Current.Resources["TextBoxStyle"],
                IsTextPredictionEnabled = true,
                IsSpellCheckEnabled = true,
                };
            var btn = new Button
                {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.CreateList,
                Style = (Style)Application.Current.Resources["QButtonStyleDis"],
                IsEnabled = false,
                };
            CursorEffect.Set(btn);
            mainstack.Children.Add(tbx);
            mainstack.Children.Add(btn);
            // Only the Left value of GetPopupMargin, computed from the icon's on-screen rect, is
            // used; the top offset is fixed at 575 whatever the window height. The popup is passed
            // to GetPopupMargin by reference.
            popup.Margin = new Thickness(Functions.GetPopupMargin(302, 166, Functions.GetRealRect(page.plus_list_icon),
                ref popup).Left, 575, 0, 0);
            popup.Child = border;
            border.Child = mainstack;
            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };
            popup.IsOpen = true;
            // Any non-empty text enables the button, including text made only of spaces.
            tbx.TextChanged += (o, y) => btn.IsEnabled = tbx.Text != "";
            btn.Click += (o, y) => { CreateList(popup, tbx.Text, page); };
            tbx.KeyDown += (o, y) =>
                {
                // CreateList closes the popup first, so the IsOpen check stops a repeated Enter
                // from creating a second list; the Click handler has no such check.
                if (y.Key != VirtualKey.Enter || tbx.Text == "" || !popup.IsOpen) return;
                CreateList(popup, tbx.Text, page);
                };
            // Recorded so PaneOnShowing and PaneOnHiding know which popup to adjust when the
            // on-screen keyboard appears or hides.
            FriendsPage.current_popup = popup;
            var pane = InputPane.GetForCurrentView();
            pane.Showing += PaneOnShowing;
            pane.Hiding += PaneOnHiding;
            // The pane handlers are static methods added on every open; unhooking them on close
            // keeps them from piling up on the InputPane.
            popup.Closed += (o, a) =>
                {
                pane.Showing -= PaneOnShowing;
                pane.Hiding -= PaneOnHiding;
                };
            // Focus is requested only after yielding once through Task.Delay, not right after
            // IsOpen is set.
            await Task.Delay(1);
            tbx.Focus(FocusState.Programmatic);
            }

       /// <summary>
       /// Closes the popup, asks the server to create the list, reads response.list_id, then builds
       /// a tile with GetList and appends it to page.lists. The new tile is selected and the
       /// overflow check is rerun. If the call fails or the JSON lacks response.list_id, the
       /// exception is swallowed and no tile is added.
       /// </summary>
       private static async void CreateList(AdvancedPopup popup, string title, FriendsPage page)
            {
            popup.IsOpen = false;

            try
                {
                var elm = await API.friends.addList(title);
                // For a body of {"response":{"list_id":5}}, the string cast yields "5".
                var cr = (string)JToken.Parse(elm)["response"]["list_id"];
                var list = FriendsObjects.GetList(title, cr, null, page.hoverPressed, ref page.online_list_count,
                    page.lists.Children.Count == 2, page, true);
                page.lists.Children.Add(list);
                FriendsObjects.ListSelected(page, list, false, false);
                // The overflow check runs after the new tile is added, so the tile may end up
                // hidden behind lists_morer; that is why the entry animation plays only when it
                // stays visible.
                FriendsCompress.CheckListsSpoiler(page.lists, page.uid, page.lists_morer, page.viewer,
                    page.viewer_content, page.pluser_btn, page.search_friends);
                if (list.Visibility == Visibility.Visible)
                    Animations.AddingAnimation(list);
                }
            catch
                {
                // ignored
                }
            }

        /// <summary>
        /// Removes the selected friends from the current list: the item views animate out, are
        /// removed after 200 ms, and their Tags are removed from page.current_list. The server
        /// call, with the ids in editList's fourth argument, comes last. Lists_morer passes its ids
        /// in the third argument instead.
        /// </summary>
        public static async void ButtonBase_OnClick2(FriendsPage page)
            {
            try
                {
                // The ids are folded from each selected friend's Tag, starting from "": Tags "1"
                // and "2" give AddToPoint(AddToPoint("", "1"), "2").
                var ids =
                    page.selected_friends.Aggregate("", (current, v) => Functions.AddToPoint(current, (string)v.Tag));
                if (page.BottomAppBar != null)
                    {
                    // IsSticky is cleared before CloseBars, so the bottom bar is no longer held
                    // open by stickiness.
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                    }
                var items = page.list.ItemsCollection.Where(i => page.selected_friends.Contains(i.Content)).ToList();
                Animations.ElementRemovedAnimation(items);
                // The 200 ms wait lets the removal animation play before the items leave the list;
                // the delete flow uses the same delay.
                await Task.Delay(200);
                page.list.RemoveItems(items);
                items.ForEach(i => page.current_list.Remove((string)i.Content.Tag));
                page.CheckNuller();
                await API.friends.editList(page.current_list, null, null, ids);
                }
            catch
                {
                // ignored
                }
            }

        /// <summary>
        /// Builds the rename popup with the same layout as the create popup, at a fixed spot: left
        /// 5, or 95 when the menu bar is visible, and top at window height minus 275 (for a window
        /// 768 high, top is 493). The text box is prefilled with the current header, and the button
        /// starts enabled.
        /// </summary>
        public static async void ButtonBase_OnClickR(FriendsPage page)
            {
            var popup = new AdvancedPopup
                {
                IsLightDismissEnabled = true,
                Margin = new Thickness(5 + (Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0),
                    StaticObjects.Window.Height - 275d, 0, 0)
                };
            var border = new Border
                {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_White,
                };
            var mainstack = new Grid();
            mainstack.Children.Add(new TextBlock
                {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_58_72_89,
                Text = Localizations.TypeListTitle,
                Margin = new Thickness(20, 21, 0, 0)
                });
            var tbx = new TextBox
                {
                VerticalAlignment = VerticalAlignment.Top,
                IsColorFontEnabled = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                Style = (Style)Application.Current.Resources["TextBoxStyle"],
                IsTextPredictionEnabled = true,
                IsSpellCheckEnabled = true,
                };
            var btn = new Button
                {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.RenameList,
                Style = (Style)Application.Current.Resources["QButtonStyleDis"],
                };
            mainstack.Children.Add(tbx);
            mainstack.Children.Add(btn);
            CursorEffect.Set(btn);
            popup.Child = border;
            border.Child = mainstack;
            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };
            popup.IsOpen = true;
            tbx.Text = page.proheader.Text;
            // Puts the caret after the prefilled name, not at the start.
            tbx.SelectionStart = tbx.Text.Length;
            tbx.TextChanged += (o, y) => btn.IsEnabled = tbx.Text != "";
            btn.Click += (o, y) =>
                {
                ChangeListName(popup, tbx.Text, page);
                };
            tbx.KeyDown += (o, y) =>
                {
                if (y.Key != VirtualKey.Enter || tbx.Text == "" || !popup.IsOpen) return;
                ChangeListName(popup, tbx.Text, page);
                };
            FriendsPage.current_popup = popup;

            var pane = InputPane.GetForCurrentView();
            pane.Showing += PaneOnShowing;
            pane.Hiding += PaneOnHiding;
            popup.Closed += (o, a) =>
                {
                pane.Showing -= PaneOnShowing;
                pane.Hiding -= PaneOnHiding;
                };
            await Task.Delay(1);
            tbx.Focus(FocusState.Programmatic);
            }

        /// <summary>
        /// Closes the popup and bars, writes the new name into the header and into the first tile
        /// whose Tag matches page.current_list, then sends the name in editList's second argument.
        /// A failed call is swallowed, and the new name stays on screen.
        /// </summary>
        private static async void ChangeListName(AdvancedPopup popup, string p, FriendsPage page)
            {
            popup.IsOpen = false;
            Functions.CloseBars();
            foreach (var l in page.lists.Children.Cast<Grid>().Where(l => (string)l.Tag == page.current_list))
                {
                page.proheader.Text = p;
                ((TextBlock)l.Children[1]).Text = p;
                page.CheckHeaderButton();
                break;
                }
            try
                {
                await API.friends.editList(page.current_list, p, null, null);
                }
            catch
                {
                // ignored
                }
            }

        /// <summary>
        /// Shows a delete confirmation near the bottom-left, with its top at window height minus
        /// 253. Nothing happens until its Click fires.
        /// </summary>
        public static void ButtonBase_OnClickD(FriendsPage page)
            {
            var ddg = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisList, Localizations.DeleteList,
                272, 144, new Rect(0, 0, 0, 0),
                new Thickness(5 + (Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0),
                    StaticObjects.Window.Height - 253d, 0, 0), 5);
            ddg.Click += async (o, e) =>
                {
                // The id is captured before the "_all" tile is selected, so the removal and the
                // server call target the list that was current at confirmation, whatever
                // ListSelected does to page.current_list.
                var cr = page.current_list;
                Functions.CloseBars();
                foreach (var a in page.lists.Children.Where(a => (string)((FrameworkElement)a).Tag == "_all"))
                    {
                    FriendsObjects.ListSelected(page, a, false, false);
                    break;
                    }
                // Only the first matching tile is removed. A visible tile animates for 200 ms
                // first, while a hidden overflow tile is removed at once, and the overflow layout
                // is then rechecked.
                foreach (var v in page.lists.Children.Where(v => (string)((FrameworkElement)v).Tag == cr))
                    {
                    if (v.Visibility == Visibility.Visible)
                        {
                        Animations.RemovingAnimation((FrameworkElement)v);
                        await Task.Delay(200);
                        }
                    page.lists.Children.Remove(v);
                    FriendsCompress.CheckListsSpoiler(page.lists, page.uid, page.lists_morer, page.viewer,
                        page.viewer_content, page.pluser_btn, page.search_friends);
                    break;
                    }
                // The server delete runs after the tile is gone; if it fails, the tile does not
                // come back.
                try
                    {
                    await API.friends.deleteList(cr);
                    }
                catch
                    {
                    // ignored
                    }
                };
            }

        /// <summary>
        /// Shows the lists that sit after lists_morer in page.lists. With adding set, tapping one
        /// adds the selected friends to it; otherwise tapping only closes the popup.
        /// </summary>
        public static void Lists_morer(bool adding, FriendsPage page)
            {
            var border = new Border
                {
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_58_72_89,
                Background = Brushes.VK_237_242_247,
                Width = 276
                };
            // Stored in the static field so the accelerator-key handler can pass it to
            // ScrollByKey.
            lists_popup = new AdvancedPopup
                {
                IsLightDismissEnabled = true,
                ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } },
                Child = border,
                };
            lists_viewer = new ScrollViewer
                {
                Style = (Style)Application.Current.Resources["ViewerVertical"],
                };
            var items_view = new ItemsView { Orientation = Orientation.Vertical, Padding = new Thickness(0, -2, 0, 0) };
            var Items = new List<ItemsViewItem>();
            // Becomes true once lists_morer is passed, so every child after it counts as an
            // overflow tile.
            var pl = false;
            // Children before lists_morer are skipped; only the list tiles after it are copied into
            // the popup, not the filler CheckListsSpoiler appends (its Tag is a double).
            foreach (var child in page.lists.Children)
                {
                if (child == page.lists_morer)
                    {
                    pl = true;
                    continue;
                    }
                if (!pl || ((FrameworkElement)child).Tag is double)
                    continue;
                var grid = (Grid)child;
                // The title comes from child 1 and the optional third text from child 2. The
                // tile's id is passed to GetList only when not adding; when adding, null is
                // passed.
                var list = FriendsObjects.GetList(((TextBlock)grid.Children[1]).Text,
                    adding ? null : (string)grid.Tag,
                    grid.Children.Count > 2 ? ((TextBlock)grid.Children[2]).Text : null, page.hoverPressed,
                    ref page.online_list_count,
                    page.lists.Children.Count == 2, page);
                // When adding, the ids are gathered before the selection is cleared, then the
                // grid's own Tag is sent as the target list. The while loop calls OnHolding on the
                // first selected friend until selected_friends is empty, so it ends only if
                // OnHolding takes that friend out of the selection.
                list.Tapped += async (o, u) =>
                    {
                    lists_popup.IsOpen = false;
                    if (!adding)
                        return;
                    Functions.CloseBars();
                    var ids = page.selected_friends.Aggregate("", (current, v) => Functions.AddToPoint(current,
                        (string)v.Tag));
                    while (page.selected_friends.Count > 0)
                        FriendsObjects.OnHolding(page.selected_friends[0], page);
                    try
                        {
                        await API.friends.editList((string)grid.Tag, null, ids, null);
                        }
                    catch
                        {
                        // ignored
                        }
                    };
                Items.Add(new ItemsViewItem { Content = list, FixedHeight = 50 });
                }
            items_view.AddItems(Items);


            lists_viewer.Content = items_view;


            border.Child = lists_viewer;
            lists_popup.IsOpen = true;
            // The handler is attached on each open and removed when this popup closes, so only an
            // open overflow popup gets scrolled by keys.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated +=
                DispatcherOnAcceleratorKeyActivated;
            lists_popup.Closed += (o, e) => Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -=
                DispatcherOnAcceleratorKeyActivated;

            // Forces a layout pass so border.ActualHeight reflects the added tiles before it is
            // used for positioning.
            border.UpdateLayout();
            // When adding, the left edge is 5, or 95 with the menu bar visible; otherwise it is
            // the X of page.lists, clamped to the same minimums.
            var l = adding
                ? 5 + (Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0)
                : Functions.GetRealPosition(page.lists).X;
            if (Menu.Bar.Current.Visibility == Visibility.Visible && l < 95) l = 95;
            if (Menu.Bar.Current.Visibility == Visibility.Collapsed && l < 5) l = 5;
            // Places the popup's bottom just above the content's bottom margin, 73 higher when
            // adding. For a window 768 high, a border 300 high and a bottom margin of 60, adding
            // gives 768 − 300 − 60 + 2 − 73 = 337.
            lists_popup.Margin = new Thickness(l,
                StaticObjects.Window.Height - border.ActualHeight - page.viewer_content.Margin.Bottom + 
                2 - (adding ? 73 : 0), 0, 0);
            // If the border is taller than the room below the viewer's top margin, the popup is
            // pinned near the top (5 when adding, else 108) and given a fixed height. With a
            // window 768 high, adding gives a height of 654.
            if (border.ActualHeight >
                StaticObjects.Window.Height - page.viewer.Margin.Top - page.viewer_content.Margin.Bottom
                - (adding ? 73 : 0))
                {
                lists_popup.Margin = new Thickness(lists_popup.Margin.Left, adding ? 5 : 108, 0, 0);
                border.Height = !adding
                    ? StaticObjects.Window.Height - page.viewer.Margin.Top - 5
                    : (StaticObjects.Window.Height - 114);
                }
            }

        /// <summary>
        /// Passes each accelerator key to ScrollByKey with the current static viewer and popup.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender,
            AcceleratorKeyEventArgs args)
            {
            Functions.ScrollByKey(lists_viewer, args, lists_popup);
            }

        /// <summary>
        /// Both pane handlers adjust whatever popup FriendsPage.current_popup holds now, which may
        /// not be the popup that subscribed them.
        /// </summary>
        private static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
            {
            Functions.CheckPopupPane(FriendsPage.current_popup);
            }

        private static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
            {
            Functions.CheckPopupPane(FriendsPage.current_popup);
            }
        }
    }
