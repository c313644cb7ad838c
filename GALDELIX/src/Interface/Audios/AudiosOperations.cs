/*
 * Builds the code-made popups of the audio page and carries out what they ask: creating, renaming
 * and deleting albums, deleting and editing a track, moving selected tracks into an album, and
 * filtering the popular list. Each public method lays out its controls, wires handlers and opens
 * the popup or confirmation. The handlers call a private worker that updates the page's visible
 * rows and its own collections first, then calls API.audio, and drops any exception. The static
 * fields hold the page and move popup for static event handlers, so only the most recently opened
 * popup is tracked. The genres table is read by position, so its order decides which combo index
 * maps to which genre id.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Interface.Friends;
using Windows.Foundation;
using Windows.Storage;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;

namespace GALDELIX.Interface.Audios
{
    public static class AudiosOperations
    {
        /// <summary>
        /// Maps display names to genre ids kept as strings, with the first entry (Any) mapping to
        /// null. It has 22 entries. The edit popup drops the first entry, so its combo index i is
        /// table position i + 1, while the popular filter shows every entry, so its index equals
        /// the position. For example, Rock is index 0 in the edit combo and index 1 in the filter.
        /// Ids do not follow position: Alternative is position 8 with id 21, and Other is last at
        /// position 21.
        /// </summary>
        private static readonly Dictionary<string, string> genres = new Dictionary<string, string>
        {
            {Localizations.Any, null},
            {"Rock", "1"},
            {"Pop", "2"},
            {"Rap & Hip-Hop", "3"},
            {"Easy Listening", "4"},
            {"House & Dance", "5"},
            {"Instrumental", "6"},
            {"Metal", "7"},
            {"Alternative", "21"},
            {"Dubstep & Trap", "8"},
            {"Jazz & Blues", "9"},
            {"Drum & Bass", "10"},
            {"Trance", "11"},
            {"Chanson", "12"},
            {"Ethic", "13"},
            {"Acoustic & Vocal", "14"},
            {"Reggae", "15"},
            {"Classical", "16"},
            {"Indie Pop", "17"},
            {"Speech", "19"},
            {"Electropop & Disco", "22"},
            {"Other", "18"}
        };

        /// <summary>
        /// Page read by the static keyboard-pane handlers. It is set before they are subscribed, so
        /// they can be the same delegates removed when the popup closes.
        /// </summary>
        private static AudiosPage pg;
        /// <summary>
        /// Latest move popup and its scroll viewer, read by the static accelerator-key handler.
        /// Opening another move popup overwrites both.
        /// </summary>
        private static AdvancedPopup move_popup;
        private static ScrollViewer move_viewer;

        /// <summary>
        /// Opens a 302 by 166 popup holding a title box and a create button that starts disabled.
        /// It is placed under page.header_dop with a fixed top of 87.
        /// </summary>
        public static async void NewAlbum(AudiosPage page)
        {

            // Light dismiss lets a click outside close the popup without creating anything.
            AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };

            Border border = new Border
            {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Common.Core.Brushes.VK_58_72_89,
                Background = GALDELIX.Common.Core.Brushes.VK_White
            };

            Grid content = new Grid();

            content.Children.Add(new TextBlock
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = GALDELIX.Common.Core.Brushes.VK_58_72_89,
                Text = Localizations.TypeAlbumTitle,
                Margin = new Thickness(20, 21, 00, 0)
            });

            TextBox tbx = new TextBox
            {
                IsColorFontEnabled = false,
                IsSpellCheckEnabled = true,
                IsTextPredictionEnabled = true,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["TextBoxStyle"],
            };

            Button btn = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.CreateAlbum,
                Style = (Style)Application.Current.Resources["QButtonStyleDis"],
                IsEnabled = false
            };
            Common.Helpers.CursorEffect.Set(btn);

            content.Children.Add(tbx);
            content.Children.Add(btn);

            // GetPopupMargin reassigns popup through its ref parameter, so the popup must be
            // configured after this call, not before.
            popup.Margin = new Thickness(Functions.GetPopupMargin(302, 166, Functions.GetRealRect(page.header_dop), ref popup).Left, 87, 0, 0);

            // The border becomes the popup's child before the grid is put into it. Both are
            // attached before the popup opens.
            popup.Child = border;
            border.Child = content;

            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };

            popup.IsOpen = true;

            // The button is enabled only while the box holds text. Any non-empty text counts,
            // including spaces.
            tbx.TextChanged += (o, y) => { btn.IsEnabled = tbx.Text != ""; };
            btn.Click += (o, y) => CreateNewAlbum(tbx.Text, popup, page);
            // Enter does the same as the button. The IsOpen test stops a second create, because
            // CreateNewAlbum closes the popup first.
            tbx.KeyDown += (o, y) =>
            {
                if (y.Key == VirtualKey.Enter && tbx.Text != "" && popup.IsOpen)
                    CreateNewAlbum(tbx.Text, popup, page);
            };
            // Focus is requested after a short yield, once the opened popup has attached the
            // textbox.
            await Task.Delay(1);
            tbx.Focus(FocusState.Programmatic);
        }

        /// <summary>
        /// Closes the popup, creates the album on the server, then builds its list row, records it
        /// in page.albums and inserts the row after page.pluser_btn. If the request or parsing
        /// fails, the exception is swallowed and nothing is added to the page.
        /// </summary>
        private static async void CreateNewAlbum(string title, AdvancedPopup p, AudiosPage page)
        {
            // Closing first makes any repeated Enter or click a no-op, because both handlers check
            // IsOpen.
            p.IsOpen = false;

            try
            {
                // Passed by ref to GetList as that method requires. The value it ends with is not
                // used here.
                TextBlock count = new TextBlock { Foreground = Common.Core.Brushes.VK_Black };
                string r1 = (await API.audio.addAlbum(title));
                // Reads response.album_id from the reply. The string cast gives the token's text
                // even when the id is numeric.
                string id = (string)JToken.Parse(r1)["response"]["album_id"];

                // The final argument wires the new row to page.ListTapped, so it opens like the
                // other album rows.
                Grid grid = FriendsObjects.GetList(title, id, null, page.hoverPressed, ref count, false, null, true, page.ListTapped);

                // page.albums is the source the move popup reads, so the new album can be chosen
                // there at once.
                page.albums.Add(new JObject
                {
                    {"title", title },
                    {"id", id }
                });

                // Inserts right after the plus button. If the button were not among the children,
                // IndexOf gives -1 and the row goes first.
                page.lists.Children.Insert(page.lists.Children.IndexOf(page.pluser_btn) + 1, grid);

                // Rechecks the collapsed list state, which can leave the new row hidden.
                FriendsCompress.CheckListsSpoiler(page.lists, page.uid, page.lists_morer, page.viewer, page.viewer_content, page.pluser_btn, null, true);

                // Only a row left visible by the check gets the adding animation.
                if (grid.Visibility == Visibility.Visible)
                    Animations.AddingAnimation(grid);
            }
            catch { }
        }

        /// <summary>
        /// Shows a delete confirmation for the open album, at the bottom left, shifted 90 units
        /// right while the menu bar is visible. The deletion runs only when its button is clicked.
        /// </summary>
        public static void Btn_adelete_OnClick(AudiosPage page)
        {
            Button btn = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisAlbum, Localizations.DeleteAlbum, 272, 144, new Rect(0, 0, 0, 0), new Thickness(5 + (Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0), StaticObjects.Window.Height - 253, 0, 0), 5);

            btn.Click += async (o, e) =>
            {
                // The album id is read before ListTapped runs, because switching to another list
                // may change page.album_id.
                string id = page.album_id;
                Functions.CloseBars();

                try
                {
                    // Switches the page to the first row tagged "_all". The break stops after one
                    // switch.
                    foreach (UIElement v in page.lists.Children.Where(a => (string)((FrameworkElement)a).Tag == "_all"))
                    {
                        page.ListTapped((Grid)v);
                        break;
                    }

                    //Remove from lists
                    foreach (UIElement v in page.lists.Children.Where((UIElement v) => (string)((FrameworkElement)v).Tag == id).ToList())
                    {
                        // Visible rows fade out and are removed 200 ms later. Hidden rows are
                        // removed at once.
                        if (v.Visibility == Visibility.Visible)
                        {
                            Common.Helpers.Animations.RemovingAnimation((FrameworkElement)v);
                            await Task.Delay(200);
                        }

                        // The matching rows were copied with ToList, so removing from Children
                        // does not disturb the loop.
                        page.lists.Children.Remove(v);

                        // Drops the first album entry with the same id, so the move popup stops
                        // offering it.
                        foreach (JToken a in page.albums.Where(a => (string)a["id"] == (string)((FrameworkElement)v).Tag).ToList())
                        {
                            page.albums.Remove(a);
                            break;
                        }

                        // The collapsed list state is rechecked after each removal, because the
                        // visible rows have changed.
                        FriendsCompress.CheckListsSpoiler(page.lists, page.uid, page.lists_morer, page.viewer, page.viewer_content, page.pluser_btn, null, true);

                        // Only the first row with this id is handled.
                        break;
                    }
                }
                catch { }
                // The server deletion has its own try, so it runs even if the page update failed,
                // and its own errors are ignored.
                try { await API.audio.deleteAlbum(id); } catch { }
            };
        }

        /// <summary>
        /// Opens the rename popup at a fixed bottom-left spot. Its box is prefilled with the title
        /// of the highlighted album row, and it registers keyboard-pane handlers that are removed
        /// when it closes.
        /// </summary>
        public static async void Btn_aedit_OnClick(AudiosPage page)
        {
            AdvancedPopup popup = new AdvancedPopup
            {
                IsLightDismissEnabled = true,
                Margin = new Thickness(5 + (Menu.Bar.Current.Visibility == Visibility.Visible ? 90 : 0), StaticObjects.Window.Height - 275, 0, 0)
            };

            Border border = new Border
            {
                Width = 302,
                Height = 166,
                BorderThickness = new Thickness(2),
                BorderBrush = Common.Core.Brushes.VK_58_72_89,
                Background = GALDELIX.Common.Core.Brushes.VK_White
            };

            Grid content = new Grid();

            content.Children.Add(new TextBlock
            {
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = GALDELIX.Common.Core.Brushes.VK_58_72_89,
                Text = Localizations.TypeAlbumTitle,
                Margin = new Thickness(20, 21, 00, 0)
            });

            TextBox tbx = new TextBox
            {
                IsColorFontEnabled = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 32,
                Margin = new Thickness(20, 60, 20, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["TextBoxStyle"],
                IsTextPredictionEnabled = true,
                IsSpellCheckEnabled = true
            };

            // Unlike NewAlbum's button, this one is not disabled at first, because the box is
            // normally prefilled.
            Button btn = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 17, 23),
                Content = Localizations.RenameAlbum,
                Style = (Style)Application.Current.Resources["QButtonStyleDis"]
            };
            Common.Helpers.CursorEffect.Set(btn);

            // Picks the row whose Background is the highlight brush VK_88_133_184, compared by
            // reference. Its second child holds the title.
            foreach (Grid v in page.lists.Children.Where(a => ((Grid)a).Background == Common.Core.Brushes.VK_88_133_184))
            {
                tbx.Text = (string)(((TextBlock)((Grid)v).Children[1]).Text);
                break;
            }

            // Puts the caret after the prefilled title.
            tbx.SelectionStart = tbx.Text.Length;

            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };

            content.Children.Add(tbx);
            content.Children.Add(btn);

            popup.Child = border;
            border.Child = content;

            tbx.TextChanged += (o, y) => { btn.IsEnabled = tbx.Text != ""; };
            // Enter and the button both rename. The IsOpen test keeps Enter from renaming twice
            // after the popup has closed.
            btn.Click += (o, y) => ChangeListName(popup, tbx.Text, page);
            tbx.KeyDown += (o, y) =>
            {
                if (y.Key == VirtualKey.Enter && tbx.Text != "" && popup.IsOpen)
                    ChangeListName(popup, tbx.Text, page);
            };

            // Stored on the page so the keyboard-pane handlers can reposition this popup.
            page.current_popup = popup;
            InputPane pane = InputPane.GetForCurrentView();
            pg = page;
            // These handlers are static so the exact same delegates can be unsubscribed when the
            // popup closes.
            pane.Showing += PaneOnShowing;
            pane.Hiding += PaneOnHiding;
            popup.Closed += (o, y) =>
            {
                pane.Showing -= PaneOnShowing;
                pane.Hiding -= PaneOnHiding;
            };

            popup.IsOpen = true;

            // Focus is deferred by a short yield, as in NewAlbum.
            await Task.Delay(1);
            tbx.Focus(FocusState.Programmatic);
        }

        /// <summary>
        /// Repositions the page's current popup when the on-screen keyboard appears.
        /// </summary>
        private static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            Functions.CheckPopupPane(pg.current_popup);
        }

        /// <summary>
        /// Repositions it again when the keyboard hides.
        /// </summary>
        private static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            Functions.CheckPopupPane(pg.current_popup);
        }

        /// <summary>
        /// Closes the popup and the bars, sets the new title on the row tagged with page.album_id,
        /// then sends editAlbum. An exception while renaming the row also skips the server call,
        /// because both share one try.
        /// </summary>
        private static async void ChangeListName(AdvancedPopup popup, string p, AudiosPage page)
        {
            popup.IsOpen = false;
            Functions.CloseBars();

            try
            {
                //List changing
                foreach (Grid v in page.lists.Children.Where(a => (string)((FrameworkElement)a).Tag == page.album_id))
                {
                    ((TextBlock)((Grid)v).Children[1]).Text = p;
                    // Only the first matching row is renamed.
                    break;
                }

                await API.audio.editAlbum(page.album_id, p);
            }
            catch { }
        }

        /// <summary>
        /// Shows a delete confirmation anchored to the clicked control. On confirm, it removes only
        /// page.selected[0]. In the cached view it deletes that track's local files; otherwise it
        /// calls the server.
        /// </summary>
        public static void Btn_delete_OnClick(AudiosPage page, object sender)
        {
            Button btn = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisAudio, Localizations.DeleteAudio, 272, 144, Functions.GetRealRect((FrameworkElement)sender), new Thickness(Menu.Bar.Current.Visibility == Visibility.Visible ? 95 : 5, StaticObjects.Window.Height - 253, 0, 0), 5);

            btn.Click += async (o, e) =>
            {
                try
                {
                    // A track is handled as cached when the page is in cache mode or the open
                    // album is "_cached".
                    if (page.cache || page.album_id == "_cached")
                    {
                        // The row's content Tag is a string array whose first two entries name the
                        // track. It is read before the row is removed.
                        string[] aud = (string[])((FrameworkElement)page.selected[0].Content).Tag;

                        Animations.ElementRemovedAnimation(new List<ItemsViewItem> { page.selected[0] });

                        // The 200 ms wait lets the removal animation play before the item leaves
                        // the list.
                        await Task.Delay(200);

                        page.list.RemoveItem(page.selected[0]);

                        // Unsticking the bottom app bar lets CloseBars hide it.
                        if (page.BottomAppBar != null)
                        {
                            page.BottomAppBar.IsSticky = false;
                            Functions.CloseBars();
                        }

                        page.CheckNuller();
                        // Selection is cleared only after the removed item is gone from the list.
                        page.selected.Clear();

                        Videos.VideosCompress.CheckHeights(page.list, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + 82, false, 73, 75);

                        try
                        {
                            // OpenIfExists opens the folder, or creates it when it is missing.
                            StorageFolder fold = await ApplicationData.Current.LocalFolder.CreateFolderAsync("audios", CreationCollisionOption.OpenIfExists);
                            // Cached data sits in two files named from the tag. For tag {"a","b"},
                            // these are "a_b" and "a_b_info". TryGetItemAsync gives null for a
                            // missing file, and that file is skipped.
                            IStorageItem file = await fold.TryGetItemAsync(aud[0] + "_" + aud[1]);
                            if (file != null) await ((StorageFile)file).DeleteAsync();

                            file = await fold.TryGetItemAsync(aud[0] + "_" + aud[1] + "_info");
                            if (file != null) await ((StorageFile)file).DeleteAsync();
                        }
                        catch { }
                    }
                    else
                    {
                        string[] aud = (string[])((FrameworkElement)page.selected[0].Content).Tag;

                        Animations.ElementRemovedAnimation(new List<ItemsViewItem> { page.selected[0] });

                        await Task.Delay(200);

                        page.list.RemoveItem(page.selected[0]);

                        if (page.BottomAppBar != null)
                        {
                            page.BottomAppBar.IsSticky = false;
                            Functions.CloseBars();
                        }

                        page.CheckNuller();
                        page.selected.Clear();

                        Videos.VideosCompress.CheckHeights(page.list, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + 82, false, 73, 75);

                        // Only tracks outside the cache are deleted on the server. Its errors are
                        // ignored.
                        try { await API.audio.delete(aud[0], aud[1]); } catch { }
                    }
                }
                catch { }
            };
        }

        /// <summary>
        /// Opens a 310 by 541 editor for page.selected[0], with artist, title, genre, lyrics and a
        /// do-not-show-in-search box. It is filled from the JToken stored on the row's first child.
        /// Lyrics are filled after opening, from that token or by a server request. Any exception
        /// ends the method quietly.
        /// </summary>
        public static async void Btn_edit_OnClick(AudiosPage page)
        {
            try
            {
                AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };
                popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } };

                Border border = new Border
                {
                    Width = 310,
                    Height = 541,
                    BorderBrush = Common.Core.Brushes.VK_58_72_89,
                    BorderThickness = new Thickness(2),
                    Background = GALDELIX.Common.Core.Brushes.VK_White
                };

                Grid grid = new Grid { Margin = new Thickness(20, 0, 0, 0) };

                grid.Children.Add(new TextBlock
                {
                    FontSize = 21.333,
                    Foreground = GALDELIX.Common.Core.Brushes.VK_71_116_168,
                    FontWeight = FontWeights.Light,
                    CharacterSpacing = 10,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 21, 0, 0),
                    Text = Localizations.AudioEditing
                });

                grid.Children.Add(new TextBlock
                {
                    FontSize = 14.667,
                    Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 68, 0, 0),
                    Text = Localizations.Artist
                });
                grid.Children.Add(new TextBlock
                {
                    FontSize = 14.667,
                    Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 148, 0, 0),
                    Text = Localizations.Title
                });
                grid.Children.Add(new TextBlock
                {
                    FontSize = 14.667,
                    Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 312, 0, 0),
                    Text = Localizations.Lyrics
                });

                TextBox tx1 = new TextBox
                {
                    IsTextPredictionEnabled = true,
                    IsColorFontEnabled = false,
                    IsSpellCheckEnabled = true,
                    Height = 32,
                    Margin = new Thickness(0, 88, 21, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Style = (Style)Application.Current.Resources["TextBoxStyle"]
                };
                TextBox tx2 = new TextBox
                {
                    IsTextPredictionEnabled = true,
                    IsColorFontEnabled = false,
                    IsSpellCheckEnabled = true,
                    Height = 32,
                    Margin = new Thickness(0, 167, 21, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Style = (Style)Application.Current.Resources["TextBoxStyle"]
                };
                TextBox tx3 = new TextBox
                {
                    TextWrapping = TextWrapping.Wrap,
                    IsTextPredictionEnabled = true,
                    IsColorFontEnabled = false,
                    IsSpellCheckEnabled = true,
                    Height = 89,
                    Margin = new Thickness(0, 335, 21, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Style = (Style)Application.Current.Resources["TextBoxStyle"]
                };

                ComboBox genre = new ComboBox
                {
                    Margin = new Thickness(0, 225, 20, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Header = Localizations.Genre,
                    Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
                };

                // The edit combo gets every genre name except the first entry (Any), which gives
                // 21 names. Index i therefore refers to table position i + 1.
                string[] genresreal = new string[genres.Count - 1];

                List<string> ar = genres.Keys.ToList();

                for (int i = 1; i < genres.Count; i++)
                    genresreal[i - 1] = ar[i];

                Functions.SetupComboBox(genre, genresreal, 0);

                CheckBox nosearch = new CheckBox
                {
                    Style = (Style)Application.Current.Resources["CheckBoxStyle"],
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(-3, 441, 0, 0),
                    Content = GALDELIX.Common.Core.Localizations.DoNotShowInSearch,
                };

                Button btn = new Button
                {
                    Content = Localizations.EditAudio,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Style = (Style)Application.Current.Resources["QButtonStyleDis"],
                    Margin = new Thickness(0, 0, 17, 17),
                    Height = 38,
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                // Enter in the artist or title box saves, but only while the popup is open.
                tx1.KeyDown += (o, e) =>
                {
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                        EditAudio(popup, tx1.Text, tx2.Text, genre.SelectedIndex, tx3.Text, nosearch.IsChecked == true ? true : false, page);
                };
                tx2.KeyDown += (o, e) =>
                {
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                        EditAudio(popup, tx1.Text, tx2.Text, genre.SelectedIndex, tx3.Text, nosearch.IsChecked == true ? true : false, page);
                };

                // In the lyrics box, Ctrl+Enter saves. A plain Enter turns AcceptsReturn on for
                // one short yield so the box inserts the line break, then turns it off again, so
                // Ctrl+Enter never adds one.
                tx3.KeyDown += async (o, e) =>
                {
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                    {
                        if (StaticObjects.ctrl_pressed)
                        {
                            // Marking the key handled stops the box from acting on this Enter.
                            e.Handled = true;
                            EditAudio(popup, tx1.Text, tx2.Text, genre.SelectedIndex, tx3.Text, nosearch.IsChecked == true ? true : false, page);
                        }
                        else
                        {
                            tx3.AcceptsReturn = true;
                            await Task.Delay(1);
                            tx3.AcceptsReturn = false;
                        }
                    }
                };

                CursorEffect.Set(nosearch);
                CursorEffect.Set(genre);

                InputPane pane = InputPane.GetForCurrentView();
                // Same keyboard-pane wiring as the rename popup, removed again in Closed.
                pg = page;
                pane.Showing += PaneOnShowing;
                pane.Hiding += PaneOnHiding;

                // Saving by button needs both artist and title to be non-empty.
                tx1.TextChanged += (o, y) => { btn.IsEnabled = tx1.Text != "" && tx2.Text != ""; };
                tx2.TextChanged += (o, y) => { btn.IsEnabled = tx1.Text != "" && tx2.Text != ""; };

                btn.Click += (o, y) => EditAudio(popup, tx1.Text, tx2.Text, genre.SelectedIndex, tx3.Text, nosearch.IsChecked == true ? true : false, page);

                popup.Closed += (o, y) =>
                {
                    pane.Showing -= PaneOnShowing;
                    pane.Hiding -= PaneOnHiding;
                };

                Common.Helpers.CursorEffect.Set(btn);

                popup.Child = border;
                border.Child = grid;

                grid.Children.Add(tx1);
                grid.Children.Add(tx2);
                grid.Children.Add(tx3);
                grid.Children.Add(genre);
                grid.Children.Add(nosearch);
                grid.Children.Add(btn);

                // The left edge comes from GetPopupLeft, and the top sits 650 units above the
                // window bottom.
                popup.Margin = new Thickness(Functions.GetPopupLeft(5), StaticObjects.Window.Height - 650, 0, 0);

                // This JToken on the row's first child is separate from the string array on the
                // content's own Tag, and it holds the editable fields.
                JToken tag = (JToken)((FrameworkElement)((Grid)page.selected[0].Content).Children[0]).Tag;
                tx1.Text = Functions.ToViewText((string)tag["artist"], TextWrapping.NoWrap);
                tx2.Text = Functions.ToViewText((string)tag["title"], TextWrapping.NoWrap);

                // With no genre_id, index 20 is chosen, which is Other, the last name in the edit
                // combo.
                JToken id = tag["genre_id"];

                if (id == null)
                    genre.SelectedIndex = 20;
                else
                {
                    string a = "";
                    // Finds the name whose id matches. For id "21", the value is at position 8,
                    // Alternative, so ar.IndexOf gives 8 and the combo index is 7.
                    foreach (string v in genres.Values.Where(s => s == (string)id))
                    {
                        a = ar[genres.Values.ToList().IndexOf(v)];
                        break;
                    }

                    genre.SelectedIndex = ar.IndexOf(a) - 1;
                }

                // The box is ticked only when no_search is present and equals 1.
                if (tag["no_search"] != null && (int?)tag["no_search"] == 1)
                    nosearch.IsChecked = true;

                // current_popup is set before opening so the pane handlers find this popup.
                page.current_popup = popup;
                popup.IsOpen = true;

                // Stored text wins over a lyrics_id. A failed fetch is swallowed and leaves the
                // box empty while the popup stays open.
                if (tag["text"] != null)
                {
                    tx3.Text = Functions.ToViewText((string)tag["text"], TextWrapping.Wrap);
                }
                else if (tag["lyrics_id"] != null)
                {
                    string result = await API.audio.getLyrics((string)tag["lyrics_id"]);
                    JToken jt = JToken.Parse(result)["response"];
                    tx3.Text = Functions.ToViewText((string)jt["text"], TextWrapping.Wrap);
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the edits onto the selected row's visible text and both of its tags, closes the
        /// popup, clears the selection, then sends them to the server. Any failure is swallowed.
        /// </summary>
        private static async void EditAudio(AdvancedPopup p, string artist, string title, int genr, string words, bool nosearch, AudiosPage page)
        {
            try
            {
                string[] tag;

                FrameworkElement content = page.selected[0].Content;
                // The string array is read before the selection is cleared, because its first two
                // entries identify the track for the server call.
                tag = (string[])content.Tag;
                ((TextBlock)((Grid)content).Children[0]).Text = title;
                ((TextBlock)((Grid)((Grid)content).Children[1]).Children[0]).Text = artist;
                ((string[])content.Tag)[4] = words;

                // This token is changed in place, so reopening the editor shows the new values.
                // Because "text" is now set, reopening does not fetch lyrics again.
                JToken id = (JToken)((FrameworkElement)((Grid)page.selected[0].Content).Children[0]).Tag;

                id["artist"] = artist;
                id["title"] = title;
                // Combo index genr maps to table position genr + 1. For example, 7 gives position
                // 8, id "21", and -1 (nothing selected) gives position 0, a null genre.
                id["genre_id"] = genres.Values.ToList()[genr + 1];
                id["no_search"] = nosearch ? 1 : 0;
                id["text"] = words;

                p.IsOpen = false;
                page.ClearSelection();

                await API.audio.edit(tag[0], tag[1], artist, title, words, (string)id["genre_id"], nosearch ? "1" : "0");
            }
            catch { }
        }

        /// <summary>
        /// Lists page.albums in a popup. Tapping a row records its id and closes the popup. The
        /// method then polls every 100 ms until an album is chosen or page.is_actual_page turns
        /// false, and moves the selected tracks to the chosen album. Closing without a choice
        /// leaves the loop polling until the page stops being current.
        /// </summary>
        public static async void Btn_move_OnClick(AudiosPage page)
        {
            AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };
            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } };
            // Kept in the static field so the key handler and the row taps reach this popup.
            move_popup = popup;

            Border border = new Border
            {
                Width = 276,
                MaxHeight = StaticObjects.Window.Height - 114,
                BorderThickness = new Thickness(2),
                BorderBrush = Common.Core.Brushes.VK_58_72_89,
                Background = GALDELIX.Common.Core.Brushes.VK_237_242_247
            };

            Grid content = new Grid();

            content.Children.Add(new Grid
            {
                Background = GALDELIX.Common.Core.Brushes.VK_White,
                Height = 54,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top
            });

            content.Children.Add(new TextBlock
            {
                Text = Localizations.ChooseAlbum + ":",
                FontSize = 14.667,
                FontWeight = FontWeights.SemiLight,
                CharacterSpacing = 20,
                Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148,
                Margin = new Thickness(20, 22, 0, 0)
            });

            ScrollViewer viewer = new ScrollViewer
            {
                Style = (Style)Application.Current.Resources["ViewerVertical"],
                Margin = new Thickness(0, 52, 0, 0)
            };
            move_viewer = viewer;

            ItemsView items = new ItemsView
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(0, 2, 0, 0)
            };

            List<ItemsViewItem> col2 = new List<ItemsViewItem>();

            // null means no choice yet, and the polling loop waits on it.
            string openned = null;

            TextBlock count = new TextBlock { Foreground = Common.Core.Brushes.VK_Black };

            foreach (JToken a in page.albums)
            {
                Grid grid = FriendsObjects.GetList(Functions.ToViewText((string)a["title"], TextWrapping.NoWrap), (string)a["id"], null, page.hoverPressed, ref count, false, null, false);

                col2.Add(new ItemsViewItem { Content = grid, FixedHeight = 50 });
                // Each handler captures its own loop variable, so the tap records that row's album
                // id.
                grid.Tapped += (o, e) =>
                {
                    openned = (string)a["id"];
                    move_popup.IsOpen = false;
                };
            }

            items.AddItems(col2);

            move_popup.Child = border;
            border.Child = content;

            content.Children.Add(move_viewer);
            viewer.Content = items;

            move_popup.IsOpen = true;

            CoreDispatcher dispatcher = Window.Current.CoreWindow.Dispatcher;
            // While the popup is open, accelerator keys scroll its list through ScrollByKey. The
            // handler is removed on Closed.
            dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

            // UpdateLayout measures the border now, so ActualHeight is valid for the margin below.
            border.UpdateLayout();

            // The left edge depends on the move button's column and the menu bar. The top puts the
            // popup's bottom at Window.Height - 109. For a window 800 high, MaxHeight is 686, and
            // content 300 tall gives top 391 and bottom 691.
            move_popup.Margin = new Thickness(page.btn_move.Column == 0
                ? Menu.Bar.Current.Visibility == Visibility.Visible ? 95 : 5
                : Menu.Bar.Current.Visibility == Visibility.Visible ? 182 : 92
                , border.MaxHeight - border.ActualHeight + 5, 0, 0);

            move_popup.Closed += (o, y) =>
            {
                dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            };

            while (openned == null && page.is_actual_page)
                await Task.Delay(100);

            // Choosing the album already open only clears the selection. An empty id does nothing.
            if (openned != null && openned != "" && openned != page.album_id)
            {
                try
                {
                    // Joins the second tag entry of every selected track with AddToPoint.
                    string ids = page.selected.Aggregate("", (String current, ItemsViewItem s) => Functions.AddToPoint(current, ((string[])s.Content.Tag)[1]));

                    // In a specific album, the moved rows leave the current view. The null sender
                    // keeps Btn_deleteF_OnClick from sending its own request.
                    if (page.album_id != "_all")
                        Btn_deleteF_OnClick(page, null);

                    page.ClearSelection();
                    await API.audio.moveToAlbum(openned, ids);
                }
                catch { }
            }
            else if (openned == page.album_id)
                page.ClearSelection();
        }

        /// <summary>
        /// Routes each accelerator key to the move popup's scroll viewer.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(move_viewer, args, move_popup);
        }

        /// <summary>
        /// Animates away every selected item in the list and removes it. With a non-null sender, it
        /// also sends moveToAlbum with a null album for those ids. Btn_move_OnClick passes null to
        /// get only the page update.
        /// </summary>
        public static async void Btn_deleteF_OnClick(AudiosPage page, object sender)
        {
            try
            {
                // This is the page's own selection list, not a copy.
                List<ItemsViewItem> ids = page.selected;

                // The ids are joined before any item is removed.
                string r = ids.Aggregate("", (string current, ItemsViewItem v) => Functions.AddToPoint(current, ((string[])v.Content.Tag)[1]));

                if (page.BottomAppBar != null)
                {
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }

                // Keeps the list's own order and only the selected items that are still in it.
                List<ItemsViewItem> ids2 = page.list.ItemsCollection.Where(v => page.selected.Contains(v)).ToList();

                Animations.ElementRemovedAnimation(ids2);

                await Task.Delay(200);

                page.list.RemoveItems(ids2);
                page.CheckNuller();

                Videos.VideosCompress.CheckHeights(page.list, "items", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom + 82, false, 73, 75);

                if (sender != null)
                    await API.audio.moveToAlbum(null, r);
            }
            catch { }
        }

        /// <summary>
        /// Opens the popular-list filter: a foreign-only box and a genre combo that includes Any.
        /// Each change applies at once by refreshing the popular list.
        /// </summary>
        public static void PopularParameters(AudiosPage page)
        {
            AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };
            // Placed under page.filter_btn2 with a fixed top of 88. The 250 by 146 size matches
            // the border.
            popup.Margin = new Thickness(Functions.GetPopupMargin(250, 146, Functions.GetRealRect(page.filter_btn2), ref popup).Left, 88, 0, 0);
            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };

            Border border = new Border
            {
                Width = 250,
                Height = 146,
                BorderBrush = Common.Core.Brushes.VK_58_72_89,
                BorderThickness = new Thickness(2),
                Background = GALDELIX.Common.Core.Brushes.VK_White
            };

            Grid content = new Grid();

            CheckBox forignonly = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Content = GALDELIX.Common.Core.Localizations.ForeignOnly,
                Style = (Style)Application.Current.Resources["CheckBoxStyle"],
                Margin = new Thickness(17, 17, 0, 0),
                IsChecked = page.popular_eng_only == "1"
            };

            ComboBox sort = new ComboBox
            {
                Header = GALDELIX.Common.Core.Localizations.Genre,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 65, 20, 0),
                Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
            };

            // The initial index is 0 (Any) when no genre is set, otherwise the genre's table
            // position. For example, "3" gives 3, Rap & Hip-Hop.
            Functions.SetupComboBox(sort, genres.Keys.ToArray(), page.popular_genre == null ? 0 : genres.Values.ToList().IndexOf(page.popular_genre));
            GALDELIX.Common.Helpers.CursorEffect.Set(sort);
            forignonly.Checked += (o, e) =>
            {
                // The foreign-only choice is saved in the app settings as well as on the page. The
                // page keeps "1" when it is on and null when it is off.
                StaticObjects.AppSet["Parameters_PopularForeignOnly"] = true;
                page.popular_eng_only = "1";
                page.RefreshPopular();
            };
            forignonly.Unchecked += (o, e) =>
            {
                StaticObjects.AppSet["Parameters_PopularForeignOnly"] = false;
                page.popular_eng_only = null;
                page.RefreshPopular();
            };
            sort.SelectionChanged += (o, e) =>
            {
                // Index 0 clears the genre. Any other index takes the value at that table
                // position, for example 9 gives "8", Dubstep & Trap. The genre is kept only on the
                // page.
                page.popular_genre = sort.SelectedIndex == 0 ? null : genres.Values.ElementAt(sort.SelectedIndex);
                page.RefreshPopular();
            };

            // Each combo entry gets the cursor effect as well.
            foreach (ComboBoxItem v in sort.Items) GALDELIX.Common.Helpers.CursorEffect.Set(v);

            content.Children.Add(forignonly);
            content.Children.Add(sort);

            popup.Child = border;
            border.Child = content;

            GALDELIX.Common.Helpers.CursorEffect.Set(forignonly);

            popup.IsOpen = true;
        }
    }
}
