/*
 * Handles album actions on the photos page: deleting the selected album after a confirmation, and
 * showing a form that either creates a new album or edits the selected one. Btn_edit_OnClick
 * treats a null sender as "create" and a non-null sender as "edit page.selected[0]"; the form's
 * button, Enter in the title box and Ctrl+Enter in the description all go to EditVideo. Both paths
 * change page.list and page.albums_counter locally before calling API.photos. While the form is
 * open, the two InputPane handlers shift page.current_popup above the on-screen keyboard and put
 * it back afterwards.
 */
using HockeyApp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Media.Capture;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Input;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.System;

namespace GALDELIX.Interface.Photos
{
    public static class PhotosOperations
    {
        /// <summary>
        /// Shows a delete confirmation next to the clicked button. The actual removal runs only
        /// when its confirm button is clicked, and it acts on the first selected album.
        /// </summary>
        public static void Btn_delete_OnClick(PhotosPage page, object sender)
        {
            // The confirmation's left margin is 95 when the menu bar is visible and 5 otherwise.
            // Its top is the window height minus 253.
            Button btn = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisAlbum, Localizations.DeleteAlbum, 272, 144, Functions.GetRealRect((FrameworkElement)sender),
                new Thickness(Menu.Bar.Current.Visibility == Visibility.Visible ? 95 : 5, StaticObjects.Window.Height - 253, 0, 0), 5);

            // Tap element
            btn.Click += async delegate
            {
                // Any exception in the removal steps or in the server call is caught and ignored.
                try
                {
                    // The album id is taken from the content Grid's Tag before the item is removed
                    // and the selection is cleared.
                    string id = (string)((Grid)page.selected[0].Content).Tag;

                    // Delete element from browser
                    Animations.ElementRemovedAnimation(page.selected);
                    // The 200 ms wait lets the removal animation play before the item leaves the
                    // list.
                    await Task.Delay(200);
                    page.list.RemoveItem(page.selected[0]);
                    if (page.BottomAppBar != null)
                    {
                        page.BottomAppBar.IsSticky = false;
                        Functions.CloseBars();
                    }

                    // Check opened frame
                    page.CheckNuller();

                    // Clear selected albums
                    page.selected.Clear();

                    // Update albums counter
                    var index = page.list.ItemsCollection.Count - 1;
                    // Albums follow two decorative items: a spacer and a header that holds the
                    // counter, the same layout EditVideo builds. If the last item is decorative,
                    // no album remains after it. In that case the header and the spacer at index -
                    // 1 are removed and the counter is dropped.
                    if (page.list.ItemsCollection[index].IsDecorative)
                    {
                        page.list.RemoveItems(new List<ItemsViewItem> { page.list.ItemsCollection[index], page.list.ItemsCollection[index - 1] });
                        page.albums_counter = null;
                    }
                    else
                    {
                        // The count is the counter text up to its first space, so "5 albums" gives
                        // "5" and a new value of 4. When that prefix equals Localizations.No, the
                        // new count is 0.
                        var number = page.albums_counter.Text.Remove(page.albums_counter.Text.IndexOf(' '));
                        page.albums_counter.Text = Functions.GetPadegedPhrase(number == Localizations.No ? 0 : int.Parse(number) - 1, Localizations.album1, Localizations.album2, Localizations.album3);
                    }

                    // Columns
                    page.CheckColumns();

                    // Send deleting on server
                    await API.photos.deleteAlbum(id);
                }
                catch { }
            };
        }

        /// <summary>
        /// Builds the album form in code and opens it. A non-null sender loads the first selected
        /// album's data for editing. A null sender opens an empty creation form with the keyboard
        /// focused on the title.
        /// </summary>
        public static void Btn_edit_OnClick(PhotosPage page, object sender)
        {
            try
            {
                // Light dismiss closes the form on an outside tap. Closing it in any way unhooks
                // the keyboard handlers.
                AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };
                popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } };
                // The 310 x 459 size matches the size passed to GetPopupMargin when placing the
                // creation form.
                Border border = new Border { BorderBrush = Brushes.VK_58_72_89, BorderThickness = new Thickness(2), Background = Brushes.VK_White, Width = 310, Height = 459 };

                // All controls share one Grid and are stacked only by their top or bottom margins.
                Grid grid = new Grid { Margin = new Thickness(20, 0, 0, 0) };

                TextBlock header1 = new TextBlock
                {
                    FontSize = 21.333,
                    Foreground = Brushes.VK_71_116_168,
                    Text = sender != null ? Localizations.EditingAlbum : Localizations.AlbumCreating,
                    VerticalAlignment = VerticalAlignment.Top,
                    FontWeight = FontWeights.Light,
                    CharacterSpacing = 10,
                    Margin = new Thickness(0, 21, 0, 0)
                };
                TextBlock header2 = new TextBlock
                {
                    Text = Localizations.Title,
                    FontSize = 14.667,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 68, 0, 0),
                    Foreground = Brushes.VK_139_143_148
                };
                TextBlock header3 = new TextBlock
                {
                    Text = Localizations.Description,
                    FontSize = 14.667,
                    FontWeight = FontWeights.SemiLight,
                    CharacterSpacing = 20,
                    Margin = new Thickness(0, 148, 0, 0),
                    Foreground = Brushes.VK_139_143_148
                };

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
                    Height = 51,
                    Margin = new Thickness(0, 167, 21, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    TextWrapping = TextWrapping.Wrap,
                    Style = (Style)Application.Current.Resources["TextBoxStyle"]
                };

                // The selected index of each privacy box, 0 to 3, is the privacy value EditVideo
                // sends and stores.
                ComboBox cmb1 = new ComboBox
                {
                    Margin = new Thickness(0, 244, 20, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Header = Localizations.WhoCanViewThisAlbum_,
                    Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
                };
                Functions.SetupComboBox(cmb1, new[]
                {
                    Localizations.AllUsers, Localizations.FriendsOnly, Localizations.FriendsAndTheirFriends, Localizations.OnlyMe,
                }, 0);
                ComboBox cmb2 = new ComboBox
                {
                    Margin = new Thickness(0, 324, 20, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Header = Localizations.WhoCanCommentOnThisAlbum_,
                    Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
                };
                Functions.SetupComboBox(cmb2, new[]
                {
                    Localizations.AllUsers, Localizations.FriendsOnly, Localizations.FriendsAndTheirFriends, Localizations.OnlyMe,
                }, 0);

                // Set cursors
                CursorEffect.Set(cmb1);
                CursorEffect.Set(cmb2);
                // The cast requires SetupComboBox to fill the box with ComboBoxItem objects.
                foreach (var item in cmb1.Items) CursorEffect.Set((ComboBoxItem)item);
                foreach (var item in cmb2.Items) CursorEffect.Set((ComboBoxItem)item);

                Button btn = new Button
                {
                    Content = sender != null ? Localizations.EditAlbum : Localizations.CreateAlbum,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Style = (Style)Application.Current.Resources["QButtonStyleDis"],
                    Margin = new Thickness(0, 0, 17, 17),
                    Height = 38,
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                // Key down
                tx1.KeyDown += delegate (object o, KeyRoutedEventArgs e)
                {
                    // The IsOpen check stops a second submit, because EditVideo closes the popup
                    // first.
                    if (e.Key == VirtualKey.Enter && popup.IsOpen)
                    {
                        EditVideo(tx1.Text, tx2.Text, cmb1.SelectedIndex, cmb2.SelectedIndex, popup, sender != null, page);
                    }
                };
                tx2.KeyDown += async delegate (object o, KeyRoutedEventArgs e)
                {
                    // Enter in the description submits only while StaticObjects.ctrl_pressed is
                    // set.
                    if (e.Key != VirtualKey.Enter || !popup.IsOpen) return;

                    if (StaticObjects.ctrl_pressed)
                    {
                        EditVideo(tx1.Text, tx2.Text, cmb1.SelectedIndex, cmb2.SelectedIndex, popup, sender != null, page);
                    }
                    else
                    {
                        // AcceptsReturn is switched on for about one millisecond so that this
                        // Enter press is taken as a line break. It is then switched off again.
                        tx2.AcceptsReturn = true;
                        await Task.Delay(1);
                        tx2.AcceptsReturn = false;
                    }
                };
                // The handlers are static and attached for each opened form. The Closed handler
                // detaches them again, so they do not pile up across repeated opens.
                InputPane pane = InputPane.GetForCurrentView();
                pane.Showing += PaneOnShowing;
                pane.Hiding += PaneOnHiding;

                // Check text changed
                tx1.TextChanged += delegate
                {
                    // The title is required, so the button is enabled only while the title text is
                    // not empty.
                    btn.IsEnabled = tx1.Text != "";
                };

                // Tap button
                btn.Click += delegate
                {
                    EditVideo(tx1.Text, tx2.Text, cmb1.SelectedIndex, cmb2.SelectedIndex, popup, sender != null, page);
                };
                popup.Closed += delegate
                {
                    pane.Hiding -= PaneOnHiding;
                    pane.Showing -= PaneOnShowing;
                };
                CursorEffect.Set(btn);

                // The edit form is placed by GetPopupLeft near the bottom, at the window height
                // minus 568. The creation form is aligned to filter_btn at a top of 87.
                popup.Child = border;
                border.Child = grid;
                grid.Children.Add(header1);
                grid.Children.Add(header2);
                grid.Children.Add(header3);
                grid.Children.Add(tx1);
                grid.Children.Add(tx2);
                grid.Children.Add(cmb1);
                grid.Children.Add(cmb2);
                grid.Children.Add(btn);

                // Set placement
                popup.Margin = sender != null ?
                    new Thickness(Functions.GetPopupLeft(5), StaticObjects.Window.Height - 568, 0, 0) :
                    new Thickness(Functions.GetPopupMargin(310, 459, Functions.GetRealRect(page.filter_btn), ref popup).Left, 87, 0, 0);

                // Set text
                if (sender != null)
                {
                    // The album's JSON sits in the Tag of the first child of the item's content
                    // Grid. EditVideo writes to the same object.
                    var tag = (JToken)((FrameworkElement)((Grid)page.selected[0].Content).Children[0]).Tag;
                    tx1.Text = Functions.ToViewText((string)tag["title"], TextWrapping.NoWrap);
                    tx2.Text = Functions.ToViewText((string)tag["description"], TextWrapping.Wrap);
                    // Privacy is read from the privacy_view object's type, converted to an index
                    // string, when that object exists. Otherwise it is read from the integer
                    // privacy field, the same choice EditVideo makes when writing.
                    cmb1.SelectedIndex = tag["privacy_view"] != null ? int.Parse(Functions.ConvertPrivacy((string)tag["privacy_view"]["type"])) : (int)tag["privacy"];
                    cmb2.SelectedIndex = tag["privacy_comment"] != null ? int.Parse(Functions.ConvertPrivacy((string)tag["privacy_comment"]["type"])) : (int)tag["comment_privacy"];
                }
                else btn.IsEnabled = false;

                // The popup is stored on the page so that the InputPane handlers can move it.
                page.current_popup = popup;
                popup.IsOpen = true;

                // Open keyboard
                if (sender == null)
                {
                    // Only the creation form gets automatic focus. The flag allows the keyboard to
                    // appear for this programmatic focus.
                    tx1.PreventKeyboardDisplayOnProgrammaticFocus = false;
                    tx1.Focus(FocusState.Programmatic);
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Closes the form, then either updates the selected album in place or creates a new album
        /// and inserts it into the list. The async void method swallows every exception, so callers
        /// cannot see failures.
        /// </summary>
        public static async void EditVideo(string name, string desc, int priv1, int priv2, AdvancedPopup pp, bool edit, PhotosPage page)
        {
            try
            {
                // Closing first makes the IsOpen checks in the key handlers ignore any further
                // Enter presses.
                pp.IsOpen = false;
                if (edit)
                {
                    // Privacy is written to the privacy_view and privacy_comment objects when the
                    // tag has them, otherwise to the plain integer fields.
                    JToken tag = (JToken)((FrameworkElement)((Grid)page.selected[0].Content).Children[0]).Tag;
                    // Writing into the stored JSON means that reopening the edit form shows the
                    // new values.
                    tag["title"] = name;
                    tag["description"] = desc;
                    if (tag["privacy_view"] != null) tag["privacy_view"]["type"] = Functions.ConvertPrivacy(null, priv1); else tag["privacy"] = priv1;
                    if (tag["privacy_comment"] != null) tag["privacy_comment"]["type"] = Functions.ConvertPrivacy(null, priv2); else tag["comment_privacy"] = priv2;
                    // The album's title TextBlock is the fourth child from the end of the item
                    // Grid.
                    Grid parent = ((Grid)page.selected[0].Content);
                    ((TextBlock)parent.Children[parent.Children.Count - 4]).Text = name;

                    // Deselect all
                    string id = (string)((Grid)page.selected[0].Content).Tag;
                    // Clearing the selection happens only after the id has been read from it. Both
                    // API calls below pass the comment privacy (priv2) before the view privacy
                    // (priv1).
                    page.Btn_clear_OnClick(null, null);

                    // Update
                    await API.photos.editAlbum(id, name, desc, priv2.ToString(), priv1.ToString());
                }
                else
                {
                    // Send request
                    string response = await API.photos.createAlbum(name, desc, priv2.ToString(), priv1.ToString());

                    // Content
                    JToken token = JToken.Parse(response)["response"];
                    // A new album starts with a cached placeholder image and a count of 0.
                    var img = new[] { ImagesCache.Get("Holders/album345", false) };
                    var item = PhotosObjects.GetAlbum(name, 0, img, (string)token["id"], page, token);

                    // Add to list
                    int index = -1;
                    // The loop leaves index at the last decorative item, the counter header. The
                    // new album is inserted just after it, ahead of the older albums.
                    foreach (var decorative in from a in page.list.ItemsCollection where a.IsDecorative select a) index = page.list.ItemsCollection.IndexOf(decorative);
                    // An index of -1 means no decorative items exist, so the list has no album
                    // section yet.
                    if (index > -1)
                    {
                        page.list.InsertItems(index + 1, new List<ItemsViewItem> { item });

                        // Refresh album counter
                        var number = page.albums_counter.Text.Remove(page.albums_counter.Text.IndexOf(' '));
                        // A "No" prefix counts as 0, so the first album makes the count 1.
                        page.albums_counter.Text = Functions.GetPadegedPhrase(number == Localizations.No ? 0 : int.Parse(number) + 1, Localizations.album1, Localizations.album2, Localizations.album3);
                    }
                    else
                    {
                        // Builds the same layout the delete handler removes: a spacer, a header
                        // holding a new counter set to one album, and then the album itself.
                        var preTail = new List<ItemsViewItem>
                        {
                            new ItemsViewItem
                            {
                                FixedHeight = double.MaxValue,
                                IsDecorative = true
                            },
                        };
                        Grid g = new Grid
                        {
                            Height = 46,
                            Width = 385,
                            Margin = new Thickness(0, 0, 2, 0),
                            Background = Brushes.VK_White
                        };
                        page.albums_counter = new TextBlock
                        {
                            Text = Functions.GetPadegedPhrase(1, Localizations.album1, Localizations.album2, Localizations.album3),
                            FontSize = 21.333,
                            CharacterSpacing = 10,
                            FontWeight = FontWeights.Light,
                            Foreground = Brushes.VK_139_143_148,
                            Margin = new Thickness(20, 21, 0, 0),
                        };
                        g.Children.Add(page.albums_counter);
                        preTail.Add(new ItemsViewItem
                        {
                            FixedHeight = 46,
                            FixedWidth = 387,
                            Content = g,
                            IsDecorative = true
                        });
                        preTail.Add(item);

                        // Add to list
                        page.list.AddItems(preTail);
                    }

                    // Columns
                    page.CheckColumns();

                    // Add animation
                    int id1 = page.list.ItemsCollection.IndexOf(item);
                    // Animates the single item at the new album's position.
                    Animations.ItemsViewAdding(page.list, id1, id1 + 1);

                    // Increment proload offset
                    page.proload.Offset++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Restores the popup margin that PaneOnShowing saved in the popup's Tag. It does nothing
        /// unless the current page is a PhotosPage.
        /// </summary>
        private static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            if (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Type != typeof(PhotosPage)) return;

            PhotosPage page = (PhotosPage)StaticObjects.RootFrame.CurrentPage.Page;
            page.current_popup.Margin = (Thickness)page.current_popup.Tag;
        }

        private static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            // Both handlers are static and find the page through the root frame.
            if (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Type != typeof(PhotosPage)) return;
            PhotosPage page = (PhotosPage)StaticObjects.RootFrame.CurrentPage.Page;
            // The current margin is saved in Tag before it is overwritten, so that PaneOnHiding
            // can restore it.
            page.current_popup.Tag = page.current_popup.Margin;
            // The top is the window height minus the keyboard height minus 464, kept at 5 or more.
            // A window of 900 with a 300 keyboard gives 136. A window of 700 gives -64, which is
            // raised to 5.
            double pos = StaticObjects.Window.Height - Functions.GetInputPaneHeight(args.OccludedRect) - 464;
            page.current_popup.Margin = new Thickness(page.current_popup.Margin.Left, pos > 5 ? pos : 5, 0, 0);
        }
    }
}
