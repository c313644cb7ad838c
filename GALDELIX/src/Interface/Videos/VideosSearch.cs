/*
 * Runs video searches for a videos page, moves keyboard typing into its search box, and opens a
 * filter popup for the search. The four ints in page.search_settings are shared: the popup reads
 * and writes them, and the search turns them into request parameters. Each filter change in the
 * popup writes its setting and then runs the text-changed search again, so the current query is
 * repeated with the new filters. Page flags IsLoading, paused and played are set during a search
 * and cleared when it ends.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace GALDELIX.Interface.Videos
{
    public static class VideosSearch
    {
        /// <summary>
        /// Builds the query from the box text and filters, calls the API, and either stores the
        /// results in HistoryData or appends them to VideoListView.
        /// </summary>
        public static async void BoxOnTextChanged(VideosPage page, object sender)
        {
            // An empty box leaves search mode and shows the owner's videos again.
            if (page.searchBox.Text == "")
            {
                page.header.Text = Localizations.Videos;
                page.txt_results.Text = "";
                page.viewer_search.Visibility = Visibility.Collapsed;
                page.viewer.Visibility = Visibility.Visible;
                page.CheckHeaderButton();
                return;
            }

            // A change that arrives while a request is running returns here and is not queued, so
            // the results shown belong to the text read when the running search began.
            if (page.IsLoading) return;
            page.IsLoading = true;
            page.paused = true;

            // A search that runs shows the search view, with only its own results in it.
            page.header.Text = Localizations.Search;
            page.viewer_search.Visibility = Visibility.Visible;
            page.progress_b.Visibility = Visibility.Visible;
            // Clearing before the request keeps earlier results out of the new list.
            page.list_search.ClearItems();
            page.CheckHeaderButton();

            // These are fixed, so count=30 is always sent and offset is never sent; with index at
            // 0 the check before the results text always takes its first branch.
            int offset = 0;
            int count = 30;
            int index = 0;

            string url = "video.search.json?";
            string value = "q=" + Uri.EscapeDataString(page.searchBox.Text);

            // Owner 0 searches everywhere and owner 1 adds filters=my; any other owner goes
            // through the execute form, with the owner id in the url.
            switch (page.owner_id)
            {
                case 0: break;
                case 1: value += "&filters=my"; break;
                default:
                    url = "execute(\"video.search.json\")?id=" + page.owner_id;
                    break;
            }

            if (count > 0) value += "&count=" + count;
            if (offset > 0) value += "&offset=" + offset;
            // For example, text "cats" with settings {1, 0, 2, 1} gives
            // "q=cats&count=30&hd=1&adult=1&longer=600&sort=0".
            if (page.search_settings[0] == 1) value += "&hd=1";
            // search_settings[1] is the Safe search box: adult videos are asked for only while it
            // is unchecked.
            if (page.search_settings[1] == 0) value += "&adult=1";
            // Index 2 is the Duration combo (1 Short sends -1, 2 Long sends 600) and index 3 is
            // Sorting (1 by adding date sends 0, 2 by duration sends 2); index 0 sends neither
            // parameter.
            if (page.search_settings[2] != 0) value += "&longer=" + (page.search_settings[2] == 1 ? "-1" : "600");
            if (page.search_settings[3] != 0) value += "&sort=" + (page.search_settings[3] == 1 ? "0" : "2");

            try
            {
                string json = await API.Call(url, value);

                JArray video;

                // Owner searches go through ParseVideo, and the item context depends on whether
                // uid starts with '-'; a global search reads count and items straight from the
                // response JSON.
                if (page.owner_id != 0)
                {
                    Models.video_model model = API.ParseVideo(json);
                    page.NumberResults = model.count;
                    video = VideosHelper.GetVideosFromGroup(model.items,
                        token => VideosVideo.Create(token, page, false, page.hoverPressed, page.uid[0] != '-' ? "videos_user" : "videos_group", false));
                }
                else
                {
                    JObject o = JObject.Parse(json);
                    JToken response = o["response"];
                    page.NumberResults = response.Value<int>("count");
                    video = VideosHelper.GetVideosFromGroup(response.Value<JArray>("items"),
                        token => VideosVideo.Create(token, page, false, page.hoverPressed, "search", false));
                }

                // When played is set and streaming safe mode is off, the results become the single
                // page of HistoryData rather than being added to the list.
                if (page.played && !SettingsHelper.GetValueOrDefault(SettingsHelper.StreamingSafeMode, false))
                {
                    // For owner 1, only items whose owner_id string equals API.UserId are kept.
                    if (page.owner_id == 1)
                        video = new JArray(from y in video where (string)y["owner_id"] == API.UserId select y);
                    page.HistoryData = new List<JArray> { video };
                }
                else
                {
                    page.stream.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    page.stream_8.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    page.VideoListView.ItemsSource = VideosHelper.AddItems(page.VideoListView.ItemsSource, video);
                }

                if (page.tabs.SelectedIndex != 3 || index == 0)
                {
                    // The count replaces "{0}" in the localized text, and a count of zero clears
                    // the text.
                    if (page.NumberResults == 0) page.txt_results.Text = "";
                    else page.txt_results.Text = Localizations.Results.Replace("{0}", page.NumberResults.ToString());
                }
                else page.txt_results.Text = "";

                // With no results, the header's parent and the filter button are snapped;
                // Filter_btn_OnTapped waits on this value.
                page.searcher.IsSnapped = page.NumberResults == 0 ? new[] { (FrameworkElement)page.header.Parent, page.filter_btn } : null;
            }
            catch
            {
                // A failed request lists nothing; the next change searches again.
                page.stream_8.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }

            // These resets come after the try/catch, so a failed request also clears the loading
            // guard; played is cleared, so later searches append to the list.
            page.IsLoading = false;
            page.paused = false;
            page.played = false;
        }

        /// <summary>
        /// Typing on the videos page goes to its search box: a letter or a digit pressed while the
        /// page is shown with nothing over it, and no text box has the focus, focuses the box.
        /// </summary>
        public static void VideosPageKeyDown(Windows.UI.Core.CoreWindow sender, Windows.UI.Core.KeyEventArgs args)
        {
            // Nothing happens unless the current page of the root frame is a VideosPage.
            var page = StaticObjects.RootFrame.HasCurrentPage ? StaticObjects.RootFrame.CurrentPage.Page as VideosPage : null;
            if (page == null || StaticObjects.ctrl_pressed || !Functions.IsTopPopup() || FocusManager.GetFocusedElement() is TextBox) return;
            // Only A to Z and the top-row digits fall in these ranges; only focus is moved here.
            if (args.VirtualKey >= Windows.System.VirtualKey.A && args.VirtualKey <= Windows.System.VirtualKey.Z ||
                args.VirtualKey >= Windows.System.VirtualKey.Number0 && args.VirtualKey <= Windows.System.VirtualKey.Number9)
                page.searchBox.Focus(FocusState.Keyboard);
        }

        /// <summary>
        /// Polls every 10 ms while the snap array is set and the filter button is still
        /// left-aligned, then builds and opens the popup.
        /// </summary>
        public static async void Filter_btn_OnTapped(VideosPage page)
        {
            while (page.searcher.IsSnapped != null && page.filter_btn.HorizontalAlignment == HorizontalAlignment.Left) await Task.Delay(10);

            AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };

            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };

            // The size passed matches the Border below; only the left margin is used, and the top
            // is fixed at 88.
            Thickness margin = Functions.GetPopupMargin(250, 263, Functions.GetRealRect(page.filter_btn), ref popup);
            popup.Margin = new Thickness(margin.Left, 88, 0, 0);

            Border bod = new Border
            {
                Width = 250,
                Height = 263,
                BorderBrush = Brushes.VK_58_72_89,
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White
            };

            Grid panelGrid = new Grid();

            CheckBox hqCheckBox = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Content = Localizations.HighQuality,
                Style = (Style)Application.Current.Resources["CheckBoxStyle"],
                Margin = new Thickness(17, 17, 0, 0)
            };

            CheckBox safeSearchCheckBox = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Content = Localizations.SafeSearch,
                Style = (Style)Application.Current.Resources["CheckBoxStyle"],
                Margin = new Thickness(17, 53, 0, 0)
            };

            ComboBox longl = new ComboBox
            {
                Header = Localizations.Duration,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 101, 20, 0),
                Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
            };

            ComboBox sort = new ComboBox
            {
                Header = Localizations.Sorting,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 182, 20, 0),
                Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
            };

            Functions.SetupComboBox(longl, new[] { Localizations.AllVideos, Localizations.Short, Localizations.Long }, 0);
            Functions.SetupComboBox(sort, new[] { Localizations.ByRelevance, Localizations.ByAddingDate, Localizations.ByDuration }, 0);

            // The controls take their values from search_settings before the handlers are
            // attached, so loading them does not start a search.
            hqCheckBox.IsChecked = page.search_settings[0] == 1;
            safeSearchCheckBox.IsChecked = page.search_settings[1] == 1;
            longl.SelectedIndex = page.search_settings[2];
            sort.SelectedIndex = page.search_settings[3];

            panelGrid.Children.Add(hqCheckBox);
            panelGrid.Children.Add(safeSearchCheckBox);
            panelGrid.Children.Add(longl);
            panelGrid.Children.Add(sort);

            popup.Child = bod;
            bod.Child = panelGrid;

            CursorEffect.Set(hqCheckBox);
            CursorEffect.Set(safeSearchCheckBox);
            CursorEffect.Set(longl);
            CursorEffect.Set(sort);

            // The casts expect SetupComboBox to fill each box with ComboBoxItem objects.
            foreach(ComboBoxItem item in longl.Items) CursorEffect.Set(item);
            foreach (ComboBoxItem item in sort.Items) CursorEffect.Set(item);

            // Each handler stores its value first, so it persists even when the search it starts
            // returns early because the box is empty or a load is running.
            hqCheckBox.Checked += delegate { page.search_settings[0] = 1; BoxOnTextChanged(page, new object()); };
            hqCheckBox.Unchecked += delegate { page.search_settings[0] = 0; BoxOnTextChanged(page, new object()); };
            safeSearchCheckBox.Checked += delegate { page.search_settings[1] = 1; BoxOnTextChanged(page, new object()); };
            safeSearchCheckBox.Unchecked += delegate { page.search_settings[1] = 0; BoxOnTextChanged(page, new object()); };
            longl.SelectionChanged += delegate { page.search_settings[2] = longl.SelectedIndex; BoxOnTextChanged(page, new object()); };
            sort.SelectionChanged += delegate { page.search_settings[3] = sort.SelectedIndex; BoxOnTextChanged(page, new object()); };

            // Light dismiss closes the popup on an outside tap; the settings stay on the page, so
            // reopening shows the last choices.
            popup.IsOpen = true;
        }
    }
}
