/*
 * Part of the messages page: it handles taps on a conversation, the toolbar and header, scrolling
 * of the message body, and the actions that act on the selected messages. When messages are
 * selected, a conversation tap turns them into a single "fwd" attachment in the atts strip of the
 * chosen conversation and saves the typed input. Deleting a conversation or deleting messages
 * first shows a confirmation popup, and only a successful API call changes the page.
 * selected_messages, atts with its container atts_cont, items_body, viewer_body and MessageId are
 * the state these handlers share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.System;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Picker;
using GALDELIX.Interface.Publishing;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Interface.Messages
{
    public sealed partial class MessagesPage : AdvancedPage
    {
        /// <summary>
        /// With nothing selected this only opens the conversation; otherwise the selected messages
        /// are forwarded into it, and spec also empties the dialog search box.
        /// </summary>
        public void ConvTapped(ConvId convid, string name, bool spec)
        {
            if (selected_messages.Count == 0)
                SetBody(convid, name, false, false, false);
            else
            {
                // smes is a snapshot of the selection taken before ClearSelection, so the
                // forwarded set is exactly what was selected at the tap.
                var smes = selected_messages.ToList();
                ClearSelection();
                if (MessageId.Id != convid.Id || MessageId.Type != convid.Type) SetBody(convid, name, false, false, false);
                // Any earlier forward attachment is removed first, so there is at most one per
                // tap; every child of atts must carry a string Tag, or this cast fails.
                foreach (FrameworkElement v in atts.Children.Cast<FrameworkElement>().Where(v => ((string)v.Tag).Contains("fwd")).ToList())
                    atts.Children.Remove(v);
                // Each selected message's Tag is an object array whose first item is its id
                // string; the ids are joined with commas after the "fwd" prefix.
                var val = "fwd" + smes.Aggregate("", (current, v) => current.AddToPoint((string)((object[])v.Tag)[0], ","));
                var at = PickerPage.GetAttach("fwd", hoverPressed, new[] { val }, new[] { smes.Count.ToString() }, false, null, false);
                // The removal callback mirrors the add path below: it hides the strip when it
                // becomes empty and saves the input again.
                PublishingAttach.AddAttachRemove(at, () =>
                    {
                        atts.Children.Remove(at);
                        atts_cont.Visibility = atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                        MessagesOperations.SaveInputed(this);
                    }, hoverPressed, false);

                atts.Children.Add(at);
                atts_cont.Visibility = atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                CheckBodyScrollAfterAtts();
                atts_cont.UpdateLayout();
                // UpdateLayout comes first so ScrollableWidth already counts the new attachment,
                // and the strip scrolls to its right end where it was added.
                atts_cont.ChangeView(atts_cont.ScrollableWidth, null, null);
                MessagesOperations.SaveInputed(this);
            }
            if (spec) dialog_search.Box.Text = "";
        }
        public void CheckNullerBody()
        {
            // The empty-body placeholder shows only when nobody is collapsed, the list has no
            // items and the preloader is collapsed; any one of these hides it.
            nuller_body.Visibility = nobody.Visibility == Visibility.Collapsed && items_body.ItemsCollection.Count == 0 && items_body_proloader.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// v has the form "date|id", where the date part may be a keyword such as "unr" and the id
        /// part must parse as an int; the target offset is measured upward from the bottom.
        /// </summary>
        async private void ScrollTo(ScrollViewer viewer, string function, string v, bool dis_anim)
        {
            if (viewer.ScrollableHeight == 0) return;
            double top = 0d;
            var e = items_body.ItemsControlObject.ContainerFromIndex(0);
            var match = true;
            while (match && e != null)
            {
                var x = (ItemsViewItem)e;
                match = false;
                // match is already false, so a container that holds neither message type ends the
                // walk.
                if (x.Content.GetType() != typeof(MessagesService) && x.Content.GetType() != typeof(MessagesMessage)) continue;
                var msg = x.Content.GetType() == typeof(MessagesService) ? ((MessagesService)x.Content).Message : (MessagesMessage)x.Content;
                // The keywords become a huge number, so the date test always fails: for "unr|120"
                // nothing is added, top stays 0 and the view goes to the bottom. For "1500|42", a
                // message with date 1600 and id 50 adds its height.
                if (!(msg.date < double.Parse(v.Split('|')[0].Replace("convs", "9999999999999999999").Replace("unr", "9999999999999999999").Replace("oth", "9999999999999999999").Replace("self", "9999999999999999999"))) && !(msg.id < int.Parse(v.Split('|')[1])))
                {
                    top += x.ActualHeight;
                    e = items_body.ItemsControlObject.ContainerFromIndex(items_body.ItemsControlObject.IndexFromContainer(e) - 1);
                    match = true;
                }
            }
            if (dis_anim)
                viewer.DisableAnimation();
            // The offset counts from the end: with ScrollableHeight 3000 and top 400 the view goes
            // to 2600.
            viewer.ChangeView(null, viewer.ScrollableHeight - top, null, dis_anim);
            if (dis_anim)
                viewer.EnableAnimation();
            await System.Threading.Tasks.Task.Delay(5);
            // After a short delay the offset is set again from the current ScrollableHeight, so a
            // change in height during the first move is taken into account.
            viewer.ChangeView(null, viewer.ScrollableHeight - top, null, dis_anim);
        }
        public void CheckBodyScrollAfterAtts()
        {
            try
            {
                // Layout is refreshed first so ScrollableHeight already includes any attachment
                // just added or removed.
                viewer_body.UpdateLayout();
                if (viewer_body.ScrollableHeight == 0d)
                    return;
                // Only a view within half a window height of the bottom jumps to the end: with
                // ScrollableHeight 2000 and a window 800 high the limit is 1600, so offset 1700
                // jumps and 1500 stays.
                if (viewer_body.VerticalOffset > viewer_body.ScrollableHeight - StaticObjects.Window.Height / 2d)
                    viewer_body.ChangeView(null, viewer_body.ScrollableHeight, null, true);
            }
            catch { }
        }
        public async void Emoji_button_OnTapped(string set_id)
        {
            // Opens the smiles and stickers panel, whose stickers are sent through Send; set_id
            // (null from the emoji button) opens that sticker set.
            ShowSmilesAndStickers(set_id);
        }
        /// <summary>
        /// Shared by all page instances and built once; it lists navigation, modifier, mouse, IME
        /// and function keys together with Space, Enter, Tab and Back.
        /// </summary>
        static readonly List<VirtualKey> stopButtons = new List<VirtualKey>(new[]
            {
                VirtualKey.Accept, VirtualKey.Add, VirtualKey.Application, VirtualKey.Back, VirtualKey.Cancel,
                VirtualKey.CapitalLock, VirtualKey.Clear, VirtualKey.Control, VirtualKey.Convert, VirtualKey.Delete,
                VirtualKey.Down, VirtualKey.End, VirtualKey.Enter, VirtualKey.Escape, VirtualKey.Execute,
                VirtualKey.Favorites, VirtualKey.Final, VirtualKey.GoBack, VirtualKey.GoForward, VirtualKey.GoHome,
                VirtualKey.Hangul, VirtualKey.Hanja, VirtualKey.Help, VirtualKey.Home, VirtualKey.Insert,
                VirtualKey.Junja, VirtualKey.Kana, VirtualKey.Kanji, VirtualKey.Left, VirtualKey.LeftButton,
                VirtualKey.LeftControl, VirtualKey.LeftMenu, VirtualKey.LeftShift, VirtualKey.LeftWindows, VirtualKey.Menu,
                VirtualKey.MiddleButton, VirtualKey.ModeChange, VirtualKey.NonConvert, VirtualKey.None, VirtualKey.NumberKeyLock,
                VirtualKey.PageDown, VirtualKey.PageUp, VirtualKey.Pause, VirtualKey.Print, VirtualKey.Refresh,
                VirtualKey.Right, VirtualKey.RightButton, VirtualKey.RightControl, VirtualKey.RightMenu, VirtualKey.RightShift,
                VirtualKey.RightWindows, VirtualKey.Scroll, VirtualKey.Search, VirtualKey.Select, VirtualKey.Shift,
                VirtualKey.Sleep, VirtualKey.Snapshot, VirtualKey.Space, VirtualKey.Stop, VirtualKey.Tab,
                VirtualKey.Up, VirtualKey.XButton1, VirtualKey.XButton2,
                VirtualKey.F1, VirtualKey.F2, VirtualKey.F3, VirtualKey.F4, VirtualKey.F5, VirtualKey.F6,
                VirtualKey.F7, VirtualKey.F8, VirtualKey.F9, VirtualKey.F10, VirtualKey.F11, VirtualKey.F12, VirtualKey.F13,
                VirtualKey.F14, VirtualKey.F15, VirtualKey.F16, VirtualKey.F17, VirtualKey.F18, VirtualKey.F19, VirtualKey.F20,
                VirtualKey.F21, VirtualKey.F22, VirtualKey.F23, VirtualKey.F24
            });
    #region pointers

        private void UIElement_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            // A tap here opens both app bars together.
            BottomAppBar.IsOpen = TopAppBar.IsOpen = true;
        }
    #endregion
    #region hover
        private void Header_OnHovered(FrameworkElement e)
        {
            // The three header handlers give feedback by opacity: 0.8 while hovered, 0.4 while
            // pressed, and back to 1 when the pointer leaves.
            header.Opacity = 0.8;
        }
        private void Header_OnUnhovered(FrameworkElement e)
        {
            header.Opacity = 1;
        }
    #endregion
    #region pressed 
        private void Header_OnPressed(FrameworkElement e)
        {
            header.Opacity = 0.4;
        }
        private void Emoji_OnTapped(object o, TappedRoutedEventArgs e)
        {
            Emoji_button_OnTapped(null);
        }
        private void Bio_OnTapped(object o, TappedRoutedEventArgs e)
        {
            // All three bio handlers pass their sender on to the same shared handler; only the
            // third also stops the event from bubbling.
            MessagesOperations.Bio_OnTapped(this, o);
        }
        private void BioSecond_OnTapped(object o, TappedRoutedEventArgs e)
        {
            MessagesOperations.Bio_OnTapped(this, o);
        }
        private void BioThird_OnTapped(object o, TappedRoutedEventArgs e)
        {
            // The avatar stands inside bio_our: handled here, the tap does not reach it again.
            e.Handled = true;
            MessagesOperations.Bio_OnTapped(this, o);
        }
    #endregion
        private void Refresh_OnClick(object o, RoutedEventArgs u)
        {
            // The bars close before the page reloads its conversation.
            Functions.CloseBars();
            UpdateThis();
        }
        private void DeleteConversation_OnClick(object o, RoutedEventArgs u)
        {
            Button g;
            // The popup is 272 by 172 and is placed from the window's right and bottom edges: in a
            // 1280 by 720 window its margin is 1003 left and 459 top.
            g = DeleteAcception.Show(Localizations.YouAreAboutToDeleteAllMessagesInThisConversation, Localizations.DeleteConversation, 272d, 172d, default(Rect), new Thickness(StaticObjects.Window.Width - 277d, StaticObjects.Window.Height - 261d, 0d, 0d), 5d);
            ((AdvancedPopup)((Border)((Grid)g.Parent).Parent).Parent).Child.UpdateLayout();
            g.Click += async delegate
                {
                    // The peer is the open conversation's id, and the page reloads only when the
                    // call reports success.
                    if (await API.Execute(this, new Dictionary<string, string> {{"peer_id", MessageId.Id.ToString()}},
                        "messages.deleteConversation")) UpdateThis();
                };
        }
        private void Actions_OnClick(object o, RoutedEventArgs u)
        {
            MessagesOperations.ActionsTapped(this, o);
        }
        private void CancelSelection_OnClick(object o, RoutedEventArgs u)
        {
            ClearSelection();
        }
        private void DeleteMessages_OnClick(object o, RoutedEventArgs u)
        {
            Button g;
            // The wording switches to the singular form when exactly one message is selected, and
            // this popup is shorter than the conversation one.
            g = DeleteAcception.Show(selected_messages.Count == 1 ? Localizations.YouAreAboutToDeleteOneMessage : Localizations.YouAreAboutToDeleteSeveralMessages, selected_messages.Count == 1 ? Localizations.DeleteMessage : Localizations.DeleteMessages, 272d, 144d, default(Rect), new Thickness(StaticObjects.Window.Width - 277d, StaticObjects.Window.Height - 249d, 0d, 0d), 5d);
            ((AdvancedPopup)((Border)((Grid)g.Parent).Parent).Parent).Child.UpdateLayout();
            g.Click += async delegate
                {
                    // The ids are read when Confirm is clicked, not when the popup opens; each
                    // deleted message is then looked up by id and removed from the list if it is
                    // still shown.
                    if (await API.Execute(this, new Dictionary<string, string> {{"message_ids", string.Join(",", selected_messages.Select(v => v.id))}}, "messages.delete"))
                        selected_messages.ForEach(v =>
                            {
                                var res = items_body.GetByContent(v.id);
                                if (res != null)
                                    items_body.ItemsCollection.Remove(res);
                            });
                    // Item positions are rechecked whether or not the delete call succeeded.
                    CheckItemPositions();
                };
        }
        private void CopyMessage_OnClick(object o, RoutedEventArgs u)
        {
            // Only the first selected message is copied, even when several are selected.
            var t = RichTextParser.GetText(selected_messages[0].body);
            // When there is no text, the method returns without touching the clipboard, and the
            // selection stays in place.
            if (t == null || t == "") return;

            var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
            dataPackage.SetText(t.ToViewText(TextWrapping.Wrap));
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
            ClearSelection();
        }
        private string AppendChatMemberName(string current, string v)
        {
            // It appends the first value stored under v in active_chat_info, comma-separated, in
            // the same shape as the accumulator used to build the forward id list.
            return current.AddToPoint((string)active_chat_info[v][0], ",");
        }
    }
}
