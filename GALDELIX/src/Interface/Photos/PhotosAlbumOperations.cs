/*
 * Provides the photo-album page's actions on a selected photo (set as album cover, edit
 * description, delete, move to another album) and the upload flow that adds files from disk or
 * camera to an album. Each action reads the photo from page.selected[0], whose Tag holds a string
 * array, changes the visible lists first and then sends the matching API.photos request,
 * swallowing any exception. Uploads show a full-window backdrop stored in a static upload_popup
 * field; its child order (dialog border first, close image second) is relied on by the resize and
 * Escape handlers. The popup's Tag holds the CancellationTokenSource of the batch in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Profile;
using Windows.Foundation;
using Windows.Media.Capture;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.ViewManagement;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Networking.BackgroundTransfer;
using System.Threading; // CancellationTokenSource

using System.Runtime.CompilerServices;

namespace GALDELIX.Interface.Photos
{
    public static class PhotosAlbumOperations
    {
        /// <summary>
        /// Copies the selected photo's image into the album's tile on every open PhotosPage of the
        /// same owner, then asks the server to make that photo the cover. The photo id, element 1
        /// of the Tag array, is read before Btn_clear_OnClick runs. The visible cover is swapped
        /// before the request is sent. Any exception, from the lookup or the request, ends up in
        /// the empty catch.
        /// </summary>
        public async static void Btn_cover_OnClick(PhotosAlbumPage page) {
            try {
                string id = ((string[])page.selected[0].Content.Tag)[1];
                // Only pages with uid equal to the album owner are touched; in each, the first
                // tile whose Tag equals album_id gets child 1's Source replaced, and the break
                // stops at that tile.
                foreach (PhotosPage photos in (from p in StaticObjects.RootFrame.Pages where p.Type == typeof(PhotosPage) select (PhotosPage)p.Page).Where((PhotosPage x) => x.uid == page.owner_id))
                    foreach (ItemsViewItem a in (from i in photos.list.ItemsCollection where (string)i.Content.Tag == page.album_id select i))
                    {
                        ((BImage)(((IList<UIElement>)(a.Content.Children))[1])).Source = ((BImage)(((IList<UIElement>)(page.selected[0].Content.Children))[1])).Source;
                        break;
                    }
                page.Btn_clear_OnClick(null, null);
                await API.photos.makeCover(page.album_id, id);
            }
            catch {}
        }

        /// <summary>
        /// Opens a small popup with a text box prefilled with the photo's current description;
        /// saving goes through EditPhoto from either the button or Ctrl+Enter.
        /// </summary>
        public async static void Btn_edit_OnClick(PhotosAlbumPage page)
        {
            try
            {
                AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };
                popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } };
                Border brd = new Border { BorderBrush = Brushes.VK_58_72_89, BorderThickness = new Thickness(2), Background = Brushes.VK_White, Width = 310, Height = 215 };
                Grid pan = new Grid { Margin = new Thickness(20, 0, 0, 0) };
                TextBlock title = new TextBlock { FontSize = 21.333, Foreground = Brushes.VK_71_116_168, Text = Localizations.PhotoEditing, VerticalAlignment = VerticalAlignment.Top, FontWeight = FontWeights.Light, CharacterSpacing = 10, Margin = new Thickness(0, 21, 0, 0) };
                TextBlock label = new TextBlock { Text = Localizations.Description, FontSize = 14.667, FontWeight = FontWeights.SemiLight, CharacterSpacing = 20, Margin = new Thickness(0, 68, 0, 0), Foreground = Brushes.VK_139_143_148 };
                TextBox tx = new TextBox { IsTextPredictionEnabled = true, IsColorFontEnabled = false, IsSpellCheckEnabled = true, Height = 51, Margin = new Thickness(0, 88, 21, 0), VerticalAlignment = VerticalAlignment.Top, TextWrapping = TextWrapping.Wrap, Style = (Style)Application.Current.Resources["TextBoxStyle"] };
                Button btn = new Button { Content = Localizations.EditPhoto, VerticalAlignment = VerticalAlignment.Bottom, Style = (Style)Application.Current.Resources["QButtonStyleDis"], Margin = new Thickness(0, 0, 17, 17), Height = 38, HorizontalAlignment = HorizontalAlignment.Right };
                // Plain Enter does not submit: AcceptsReturn is switched on for this key press and
                // switched off again after a 1 ms delay, so the box is multi-line only for that
                // press. Ctrl+Enter, read from StaticObjects.ctrl_pressed, submits the text as it
                // stands.
                tx.KeyDown += async (object o, KeyRoutedEventArgs e) =>
                {
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                    {
                        if (StaticObjects.ctrl_pressed)
                            EditPhoto(tx.Text, popup, page);
                        else
                        {
                            tx.AcceptsReturn = true;
                            await Task.Delay(1);
                            tx.AcceptsReturn = false;
                        }
                    }
                };
                // Both keyboard handlers move PhotosAlbumPage.current_popup, which is set to this
                // popup further down, and they are detached on Closed so they don't pile up on
                // later edits.
                InputPane pane = InputPane.GetForCurrentView();
                pane.Showing += PaneOnShowing;
                pane.Hiding += PaneOnHiding;
                btn.Click += (object o, RoutedEventArgs e) => EditPhoto(tx.Text, popup, page);
                popup.Closed += (object o, object e) =>
                {
                    pane.Showing -= PaneOnShowing;
                    pane.Hiding -= PaneOnHiding;
                };
                CursorEffect.Set(btn, null);
                popup.Child = brd;
                brd.Child = pan;
                pan.Children.Add(title);
                pan.Children.Add(label);
                pan.Children.Add(tx);
                pan.Children.Add(btn);
                // The popup sits at Window.Height - 324 from the top; with a 800 px window its top
                // is at 476, leaving room for the 215 px border.
                popup.Margin = new Thickness(Functions.GetPopupLeft(5), StaticObjects.Window.Height - 324, 0, 0);
                // The description comes from the "text" field of the JToken kept in the Tag of the
                // item's first child. EditPhoto writes to the same field, so reopening shows the
                // edited text.
                tx.Text = Functions.ToViewText((string)((JToken)((FrameworkElement)(((IList<UIElement>)(page.selected[0].Content.Children))[0])).Tag)["text"], TextWrapping.Wrap);
                tx.SelectionStart = tx.Text.Length;
                PhotosAlbumPage.current_popup = popup;
                popup.IsOpen = true;
                // Focus is requested after a 1 ms delay, not right after IsOpen is set.
                await Task.Delay(1);
                tx.Focus(FocusState.Programmatic);
            }
            catch {}
        }

        /// <summary>
        /// Restores the margin PaneOnShowing saved in Tag; the cast expects Showing to have run
        /// first.
        /// </summary>
        static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            PhotosAlbumPage.current_popup.Margin = (Thickness)PhotosAlbumPage.current_popup.Tag;
        }

        /// <summary>
        /// Lifts the popup above the on-screen keyboard: saves the current margin in Tag, then sets
        /// top = window height - occluded height - 220, at least 5. For a 800 px window and a 300
        /// px pane the top becomes 280; with a 700 px pane the result -120 is clamped to 5.
        /// </summary>
        static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            PhotosAlbumPage.current_popup.Tag = PhotosAlbumPage.current_popup.Margin;
            double value = StaticObjects.Window.Height - Functions.GetInputPaneHeight(args.OccludedRect) - 220;
            PhotosAlbumPage.current_popup.Margin = new Thickness(PhotosAlbumPage.current_popup.Margin.Left, value > 5 ? value : 5, 0, 0);
        }

        /// <summary>
        /// Closes the popup, stores the new text in the item's JToken so the page matches at once,
        /// clears the selection and sends the edit with the photo id.
        /// </summary>
        static async void EditPhoto(string desc, AdvancedPopup pp, PhotosAlbumPage page)
        {
            try {
                pp.IsOpen = false;
                // The Tag array is taken before Btn_clear_OnClick, so the id is still available
                // for the request.
                string[] selected = (string[])page.selected[0].Content.Tag;
                ((JToken)((FrameworkElement)(((IList<UIElement>)(page.selected[0].Content.Children))[0])).Tag)["text"] = desc;
                page.Btn_clear_OnClick(null, null);
                await API.photos.edit(selected[1], desc);
            }
            catch {}
        }

        /// <summary>
        /// Shows a confirmation anchored to the pressed control. The left offset is 95 when the
        /// menu bar is visible and 5 otherwise; the top offset is Window.Height - 253.
        /// </summary>
        public static void Btn_delete_OnClick(PhotosAlbumPage page, object sender)
        {
            Button cb = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisPhoto, Localizations.DeletePhoto, 272, 144, Functions.GetRealRect((FrameworkElement)sender), new Thickness((Menu.Bar.Current.Visibility == Visibility.Visible) ? 95 : 5, StaticObjects.Window.Height - 253, 0, 0), 5);
            cb.Click += async delegate
            {
                try {
                    // The Tag array is captured first because UpdatePhotosAlbum clears
                    // page.selected. That method is not awaited, so the delete request goes out
                    // while its 200 ms removal animation is still running.
                    string[] selected = (string[])page.selected[0].Content.Tag;
                    PhotosAlbumOperations.UpdatePhotosAlbum(page);
                    await API.photos.delete(selected[0], selected[1], null);
                }
                catch {}
            };
        }

        /// <summary>
        /// Lists the current user's albums in a popup; tapping one moves the selected photo there.
        /// If the album list can't be fetched or parsed, the method returns without showing
        /// anything.
        /// </summary>
        public async static void Btn_move_OnClick(PhotosAlbumPage page)
        {
            AdvancedPopup move_popup = new AdvancedPopup { IsLightDismissEnabled = true };
            move_popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } };
            Border brd = new Border { BorderBrush = Brushes.VK_58_72_89, BorderThickness = new Thickness(2), Background = Brushes.VK_White, Width = 389, MaxHeight = StaticObjects.Window.Height - 114 };
            Grid pan = new Grid { Children = { new TextBlock { Text = Localizations.ChooseAlbum + ":", FontSize = 14.667, FontWeight = FontWeights.SemiLight, CharacterSpacing = 20, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(20, 22, 0, 0) }, new Grid { Height = 2, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 52, 0, 0), Background = Brushes.VK_237_242_247 } } };
            ScrollViewer sv = new ScrollViewer { Style = (Style)Application.Current.Resources["ViewerVertical"], Margin = new Thickness(0, 52, 0, 0) };
            ItemsView iv = new ItemsView { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 0) };
            List<ItemsViewItem> list = new List<ItemsViewItem>();
            List<JToken> items;
            try
            {
                JToken temp = JToken.Parse(await API.photos.getAlbums(API.UserId, null, null, "1", "1"));
                items = temp["response"]["items"].ToList();
            }
            catch { return; }

            foreach (JToken a in items)
            {
                // Each album tile gets its own Tapped handler, which captures this iteration's
                // JToken a.
                ItemsViewItem item = PhotosObjects.GetAlbum(Functions.ToViewText((string)a["title"], TextWrapping.NoWrap), (int)a["size"], new[] { ImagesCache.Get(Functions.GetSize(a["sizes"], "x")[0]) }, (string)a["id"], null, a);
                Grid temp2 = item.Content;
                temp2.Tapped += async (object o, TappedRoutedEventArgs er) =>
                {
                    move_popup.IsOpen = false;
                    // Choosing the album the photo is already in only clears the selection; any
                    // other album removes the photo from this view and then sends the move
                    // request.
                    if (page.album_id != (string)a["id"])
                    {
                        string[] selected = (string[])page.selected[0].Content.Tag;
                        PhotosAlbumOperations.UpdatePhotosAlbum(page);
                        try {
                            await API.photos.move(API.UserId, (string)a["id"], selected[1]);
                        }
                        catch {}
                    }
                    else page.Btn_clear_OnClick(null, null);
                };
                list.Add(item);
            }

            iv.AddItems(list);
            move_popup.Child = brd;
            brd.Child = pan;
            pan.Children.Add(sv);
            sv.Content = iv;
            move_popup.IsOpen = true;
            // The shared Escape handler, which acts on PhotosAlbumPage.upload_popup, is attached
            // while this popup is open and removed again in Closed.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
            // Layout is forced after opening so ActualHeight is known. The top margin MaxHeight -
            // ActualHeight + 5 puts the border's bottom at Window.Height - 109. For example, an
            // 800 px window gives MaxHeight 686; a 300 px list gives top 391.
            brd.UpdateLayout();
            move_popup.Margin = new Thickness((Menu.Bar.Current.Visibility == Visibility.Visible) ? 124 : 34, brd.MaxHeight - brd.ActualHeight + 5, 0, 0);
            move_popup.Closed += (object o, object e) =>
            {
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            };
        }

        /// <summary>
        /// Removes the selected item from the album view, then lowers the photo count shown on the
        /// album's tile in matching PhotosPage instances. It plays the removal animation first and
        /// waits 200 ms for it before removing the item.
        /// </summary>
        static async void UpdatePhotosAlbum(PhotosAlbumPage page)
        {
            Animations.ElementRemovedAnimation(new List<ItemsViewItem> { page.selected[0] });
            await Task.Delay(200);
            page.lists.RemoveItem(page.selected[0]);
            // counts drops by one for each removed photo; AddingPhotos raises it by the number of
            // inserted items.
            page.counts--;
            if (page.BottomAppBar != null)
            {
                // The app bar is made non-sticky before CloseBars is called.
                page.BottomAppBar.IsSticky = false;
                Functions.CloseBars();
            }
            page.CheckNuller();
            page.selected.Clear();
            var pages = (from p in StaticObjects.RootFrame.Pages where p.Type == typeof(PhotosPage) select (PhotosPage)p.Page).Where((PhotosPage x) => x.uid == page.owner_id);
            foreach (PhotosPage photos in pages)
            {
                // The count label is taken as the third-from-last child of the album tile's grid,
                // so this depends on the tile's layout built elsewhere.
                var h = (from i in photos.list.ItemsCollection where (string)i.Content.Tag == page.album_id select i).Select((ItemsViewItem a) =>
                {
                    return (TextBlock)(((IList<UIElement>)(a.Content.Children))[a.Content.Children.Count - 3]);
                });
                foreach (TextBlock tb in h)
                {
                    // The number is the text before the first space. If it equals
                    // Localizations.No, the count is treated as 0; otherwise it is parsed and
                    // reduced by one. For example, "12 …" becomes 11, which GetPadegedPhrase
                    // renders with one of the three photo word forms.
                    string i = tb.Text.Remove(tb.Text.IndexOf(' '));
                    tb.Text = Functions.GetPadegedPhrase(i == Localizations.No ? 0 : int.Parse(i) - 1, Localizations.photo1, Localizations.photo2, Localizations.photo3);
                    break;
                }
            }
            // For the user's own album "-6", Functions.UpdateBios is also called, as after an
            // upload into that album.
            if (page.owner_id == API.UserId && page.album_id == "-6") {
                Functions.UpdateBios();
            }
        }

        /// <summary>
        /// Lets the user pick files or take a photo, then uploads them in batches of up to five
        /// while showing a progress dialog over a dimmed backdrop. t1 and t2 are the resize and key
        /// handlers the caller supplies; they are attached only while the dialog is open. Album
        /// "-6" differs throughout: one file only, the owner-photo upload server, a single-file
        /// upload and saveOwnerPhoto.
        /// </summary>
        public static async void AddingPhotos(string album_id, AdvancedPage page, WindowSizeChangedEventHandler t1, TypedEventHandler<CoreDispatcher, AcceleratorKeyEventArgs> t2, HoverPressed hoverPressed, FrameworkElement rect)
        {
            var cts = new CancellationTokenSource();
            AdvancedPopup popup = new AdvancedPopup { Tag = cts };

            // Tag = true marks the backdrop itself; the Tapped handler below reacts only to taps
            // whose source carries a bool Tag or is the close image, so taps inside the dialog are
            // ignored.
            Canvas back = new Canvas { Height = StaticObjects.Window.Height, Width = StaticObjects.Window.Width, Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102), Tag = true };

            Border brd = new Border { Width = 490, BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26), BorderThickness = new Thickness(2), Background = Brushes.VK_White };
            Grid pan = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, Background = Brushes.VK_240_242_245, VerticalAlignment = VerticalAlignment.Bottom };
            brd.Child = pan;

            List<StorageFile> files = null;
            // The menu returns a pair whose second element is the chosen value ("disk" or
            // "camera"), or null if dismissed, which leaves files null and the method does
            // nothing.
            string[] selected = await SelectionMenu.ShowAsync(rect, new Dictionary<string, string>
            {
                { Localizations.FromDisk, "disk" },
                { Localizations.FromCamera, "camera" }
            });
            if (selected != null)
            {
                if (selected[1] == "disk")
                {
                    var fop = new FileOpenPicker { SuggestedStartLocation = PickerLocationId.PicturesLibrary, ViewMode = PickerViewMode.Thumbnail, CommitButtonText = Localizations.Select };
                    fop.FileTypeFilter.Add(".jpg");
                    fop.FileTypeFilter.Add(".png");
                    fop.FileTypeFilter.Add(".bmp");
                    fop.FileTypeFilter.Add(".gif");
                    // Multiple files are allowed except for album "-6", which takes a single file.
                    // A cancelled multi-pick gives an empty list, which the Count check below also
                    // treats as nothing to do.
                    if (album_id != "-6")
                        files = (await fop.PickMultipleFilesAsync()).ToList();
                    else
                    {
                        StorageFile sf = await fop.PickSingleFileAsync();
                        if (sf != null) files = new List<StorageFile> { sf };
                    }
                }
                else
                {
                    StorageFile sf = await new CameraCaptureUI().CaptureFileAsync(CameraCaptureUIMode.Photo);
                    if (sf != null) files = new List<StorageFile> { sf };
                }
            }

            if (files != null && files.Count > 0)
            {
                // w is a 299 px track; its inner grid's width is the progress bar, grown by the
                // upload callback.
                Border w = new Border { Height = 32, Width = 299, BorderThickness = new Thickness(2), BorderBrush = Brushes.VK_196_200_204, Margin = new Thickness(0, 15, 0, 0), VerticalAlignment = VerticalAlignment.Top };
                pan.Children.Add(w);
                w.Child = new Grid { Background = Brushes.VK_88_133_184, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(-2) };
                pan.Children.Add(new TextBlock { Text = Localizations.UploadingMayTakeSeveralMinutes, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Margin = new Thickness(0, 59, 0, 0), Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Left });
                pan.Children.Add(new TextBlock { Text = Localizations.Long_DoNotCloseThisWindow, FontSize = 14.667, CharacterSpacing = 20, Margin = new Thickness(28, 79, 28, 18), FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Left, TextWrapping = TextWrapping.Wrap, LineHeight = 20 });
                // The backdrop is published through ProfilePage.upload_popup or
                // PhotosAlbumPage.upload_popup so the static resize and Escape handlers can reach
                // it.
                if (page.GetType() == typeof(ProfilePage)) ProfilePage.upload_popup = back;
                else PhotosAlbumPage.upload_popup = back;
                popup.Child = back;
                back.Children.Add(brd);

                Image exist = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/closeOverlay"), VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(back.Width - 60, 40, 0, 0), Opacity = 0.4 };
                // The close image's three callbacks set its opacity to 0.6, 0.4 and 0.8.
                hoverPressed.Set(exist, (FrameworkElement e) =>
                {
                    exist.Opacity = 0.6;
                }, (FrameworkElement e) =>
                {
                    exist.Opacity = 0.4;
                }, (FrameworkElement e) =>
                {
                    exist.Opacity = 0.8;
                });
                CursorEffect.Set(exist, null);
                back.Children.Add(exist);
                popup.IsOpen = true;
                // Layout is forced so the border's ActualHeight is known before centring. A 1366
                // px wide window gives a left margin of round(876 / 2) = 438.
                brd.UpdateLayout();
                brd.Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - brd.ActualHeight) / 2), 0, 0);
                Animations.FadeIn(back, 400);
                Animations.PopupInAnimation(brd, 0, 5);
                StaticObjects.Window.Changed += t1;

                popup.Closed += (o, e) =>
                {
                    StaticObjects.Window.Changed -= t1;
                    Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= t2;
                };

                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += t2;

                // Tapping the close image closes at once; tapping the bare backdrop first asks via
                // a one-item Close menu at the tap point. cts here is the captured local variable,
                // so after the reassignment inside the loop this cancels the batch currently
                // uploading.
                back.Tapped += async (o, e) =>
                {
                    FrameworkElement temp = (FrameworkElement)e.OriginalSource;
                    bool r = false;
                    if (e.OriginalSource == exist) r = true;
                    else if (temp.Tag == null || temp.Tag.GetType() != typeof(bool))
                        return;
                    Point relPoint = e.GetPosition(StaticObjects.RootFrame);
                    if (r || await SelectionMenu.ShowAsync(null, new Dictionary<string, string> { { Localizations.Close, null } }, new Windows.Foundation.Rect(relPoint.X, relPoint.Y, 0, 0), true) != null)
                    {
                        PhotosAlbumOperations.CloseUpload(popup, back, brd);
                        if (!cts.IsCancellationRequested)
                        {
                            cts.Cancel();
                            cts.Dispose();
                        }
                    }
                };

                // all is the total file count as a double, so the progress ratio 299 / all is not
                // cut down by integer division.
                double all = Convert.ToDouble(files.Count);
                // added counts finished batches; it starts at -1 because it is incremented before
                // each batch, giving 0 for the first.
                int added = -1;
                bool fail = false;
                // The loop stops on the first failed batch, on cancellation, or when no files
                // remain.
                while (files.Count > 0 && !fail && !cts.IsCancellationRequested)
                {
                    List<StorageFile> t_files = new List<StorageFile>();
                    while (t_files.Count < 5 && files.Count > 0)
                    {
                        t_files.Add(files[0]);
                        files.RemoveAt(0);
                    }
                    added++;
                    try
                    {
                        // Each batch gets a fresh token source, also stored in popup.Tag where the
                        // Escape handler reads it.
                        cts = new CancellationTokenSource();
                        popup.Tag = cts;
                        JToken response;
                        if (album_id != "-6")
                        {
                            string c = await API.photos.getUploadServer(album_id);
                            response = JToken.Parse(c)["response"];
                        }
                        else
                        {
                            string c = await API.photos.getOwnerPhotoUploadServer();
                            response = JToken.Parse(c)["response"];
                        }

                        string uu = await Uploader.Run(album_id != "-6" ? (object)t_files : t_files[0], (BackgroundUploadProgress progress) =>
                        {
                            // Progress spans all files: (files in earlier batches + this batch's
                            // size × sent fraction) × 299 / all. With 12 files, the second batch
                            // of 5 at half sent gives (5 + 2.5) × 299 / 12 ≈ 187 px; the last
                            // batch of 2 fully sent gives (10 + 2) × 24.92 = 299.
                            double current = (added * 5 + t_files.Count * Convert.ToDouble(progress.BytesSent) / Convert.ToDouble(progress.TotalBytesToSend)) * (299 / all);
                            ((Grid)w.Child).Width = Math.Round(current);
                        }, Uploader.SizeLimits.none, (string)response["upload_url"], album_id != "-6" ? "file" : "photo", cts, album_id == "-6");

                        // The upload response's server and hash are passed back to the save call,
                        // together with photos_list for albums or photo for "-6".
                        JToken r = JToken.Parse(uu);
                        if (album_id != "-6")
                        {
                            // Save
                            string saveResponse = await API.photos.save(album_id, (string)r["server"], (string)r["photos_list"], (string)r["hash"], "1");
                            r = JToken.Parse(saveResponse);
                        }
                        else
                        {
                            string saveResponse = await API.photos.saveOwnerPhoto((string)r["server"], (string)r["photo"], (string)r["hash"], "1");
                            r = JToken.Parse(saveResponse);
                        }

                        r = r["response"];
                        // A missing "response" in the save reply marks the whole upload as failed
                        // and ends the loop; exceptions, including those from cancellation, do the
                        // same through the catch.
                        if (r != null)
                        {
                            // New items are added to the view only when the caller is a
                            // PhotosAlbumPage; a ProfilePage caller gets just the upload and the
                            // UpdateBios call.
                            if (page.GetType() == typeof(PhotosAlbumPage))
                            {
                                PhotosAlbumPage p = (PhotosAlbumPage)page;
                                int count = p.lists.ItemsCollection.Count;
                                List<JToken> attachments = new List<JToken>();
                                if (album_id != "-6")
                                {
                                    attachments.AddRange(r);
                                }
                                else
                                {
                                    attachments.Add(r);
                                }
                                // Items are editable only when the album belongs to the current
                                // user and album_id is neither "_all" nor "_user".
                                List<ItemsViewItem> items = (from a in attachments select PhotosObjects.GetPhoto((string)a["owner_id"], (string)a["id"], ImagesCache.Get(Functions.GetSize(a["sizes"], "x")[0]), Functions.GetMaxPhotoSize(a["sizes"]), p.hoverPressed, p.owner_id == API.UserId && album_id != "_all" && album_id != "_user", p, p.lists, p.owner_id, p.album_id, p, a)).ToList();
                                // The list is reversed and then inserted at index 0, so the batch
                                // appears at the top in reverse of the server's order.
                                items.Reverse();
                                p.lists.InsertItems(0, items);
                                p.counts += items.Count;
                                // The loader's Offset moves by the number of inserted items,
                                // matching the change in counts.
                                p.proload.Offset += items.Count;
                                p.CheckNuller();
                                // count was taken before the insert: an album that was empty gets
                                // the full entry animation, otherwise only the new items animate.
                                if (count == 0)
                                    Animations.EnterContent(p.lists, 20, 0, false, 1000, 400);
                                else
                                    Animations.ItemsViewAdding(p.lists, 0, items.Count);
                                p.Header_OnTapped(null, null);
                            }
                            if (album_id == "-6")
                            {
                                Functions.UpdateBios();
                            }
                        }
                        else fail = true;
                    }
                    catch { fail = true; }
                }
                // The dialog closes whether the loop finished, failed or was cancelled; the error
                // message appears only for a failure that wasn't a user cancellation.
                PhotosAlbumOperations.CloseUpload(popup, back, brd);
                if (fail == true && !cts.IsCancellationRequested)
                {
                    await Functions.GetSimpleMessage(Localizations.AddingOfThisPhotoFailed).ShowAsync();
                }
            }
        }

        /// <summary>
        /// Resize handler for the upload dialog. It stretches the backdrop to the window, moves the
        /// close image (child 1) to 60 px from the right edge and recentres the border (child 0).
        /// It uses only PhotosAlbumPage.upload_popup.
        /// </summary>
        public static void UploadSizeChanged(object sender, WindowSizeChangedEventArgs e) {
            PhotosAlbumPage.upload_popup.Width = StaticObjects.Window.Width;
            PhotosAlbumPage.upload_popup.Height = StaticObjects.Window.Height;
            ((FrameworkElement)(((IList<UIElement>)(PhotosAlbumPage.upload_popup.Children))[1])).Margin = new Thickness(PhotosAlbumPage.upload_popup.Width - 60, 40, 0, 0);
            Border brd = (Border)(((IList<UIElement>)(PhotosAlbumPage.upload_popup.Children))[0]);
            // Layout is forced so the border's current ActualHeight is used for vertical centring.
            brd.UpdateLayout();
            ((FrameworkElement)brd).Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - ((FrameworkElement)brd).ActualHeight) / 2), 0, 0);
        }

        /// <summary>
        /// Plays the border's exit animation and fades the backdrop over 400 ms. The popup is
        /// closed only when the fade completes, so the animation stays visible; closing it fires
        /// the Closed handlers that detach the window handlers.
        /// </summary>
        public static void CloseUpload(AdvancedPopup popup, Canvas back, Border brd)
        {
            Animations.PopupOutAnimation(brd);
            Animations.FadeOut(back, 400).Completed += (object o, object e) =>
            {
                if (popup != null) popup.IsOpen = false;
            };
        }

        /// <summary>
        /// Escape closes the upload dialog only when its popup is the top one. The token source is
        /// read from the popup's Tag, so it is the current batch's, and it is cancelled and
        /// disposed only if not already cancelled. Any exception, such as upload_popup being null
        /// or not inside an AdvancedPopup, is swallowed.
        /// </summary>
        public static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup((AdvancedPopup)PhotosAlbumPage.upload_popup.Parent))
                {
                    e.Handled = true;
                    CancellationTokenSource cts = (CancellationTokenSource)((AdvancedPopup)PhotosAlbumPage.upload_popup.Parent).Tag;
                    CloseUpload((AdvancedPopup)PhotosAlbumPage.upload_popup.Parent, PhotosAlbumPage.upload_popup, (Border)(((IList<UIElement>)(PhotosAlbumPage.upload_popup.Children))[0]));
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                        cts.Dispose();
                    }
                }
            }
            catch { }
        }
    }
}
