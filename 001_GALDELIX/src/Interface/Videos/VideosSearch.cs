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
        /// A text or filter change (any sender) starts a new search session; a scroll near the end
        /// of the results (null sender) loads the next page of the same search. An empty box
        /// leaves search mode and shows the owner's videos again.
        /// </summary>
        public static async void BoxOnTextChanged(VideosPage page, object sender)
        {
            string q = page.searcher.Box.Text;
            if (sender != null)
            {
                page.search_session++;
                page.proload_search.Offset = 0;
                page.proload_search.Can = false;
                page.list_search.ClearItems();
                page.nuller_search.Visibility = Visibility.Collapsed;
                if (q == "")
                {
                    page.header.Text = Localizations.Videos;
                    page.viewer_search.Visibility = Visibility.Collapsed;
                    page.viewer.Visibility = Visibility.Visible;
                    page.progress_b.Visibility = page.viewer_content.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    page.CheckHeaderButton();
                    return;
                }
                if (page.header.Text != Localizations.Search)
                {
                    page.header.Text = Localizations.Search;
                    page.viewer.Visibility = Visibility.Collapsed;
                    page.viewer_search.Visibility = Visibility.Visible;
                    page.CheckHeaderButton();
                }
            }
            else if (q == "") return;

            // A search that is replaced while its request runs drops its result.
            int session = page.search_session;
            int offset = page.proload_search.Offset;
            int count = 30;
            page.progress_b.Visibility = Visibility.Visible;

            // On the signed-in user's own page the user's videos are searched too, and they are
            // listed first, before the "global search" header.
            string value = "q:\"" + q.PrepareForExecute() + "\",count:" + count + ",offset:" + offset + ",extended:1";
            if (page.uid == API.UserId) value += ",search_own:1";
            if (page.search_settings[0] == 1) value += ",hd:1";
            // search_settings[1] is the Safe search box: checked keeps adult videos out (adult:0),
            // unchecked lets them in (adult:1).
            value += ",adult:" + (page.search_settings[1] == 1 ? "0" : "1");
            // search_settings[2] holds the Duration combo index. 0 adds no filter, 1 (Short) and 2
            // (Long) filter by length.
            if (page.search_settings[2] != 0) value += ",filters:\"" + (page.search_settings[2] == 1 ? "short" : "long") + "\"";
            // search_settings[3] holds the Sorting combo index. 0 (relevance) sends sort 2, 1
            // (adding date) sends sort 0 and 2 (duration) sends sort 1.
            value += ",sort:" + (page.search_settings[3] == 0 ? "2" : page.search_settings[3] == 1 ? "0" : "1");

            bool failed = false;
            try
            {
                JToken response = JToken.Parse(await API.execute.run("return API.video.search({" + value + "});"))["response"];
                if (session != page.search_session) return;

                int before = page.list_search.ItemsCollection.Count;
                // Only the first page splits off the owner's own videos; later pages are appended
                // as they come.
                List<ItemsViewItem> found = offset == 0
                    ? VideosHelper.GetVideosFromGroup(response["items"], v => (string)v["owner_id"] == page.uid,
                        v => VideosVideo.Create(v, page, false, page.hoverPressed, "search"), 274)
                    : response["items"].Select(v => VideosVideo.Create(v, page, false, page.hoverPressed, "search")).ToList();
                page.list_search.AddItems(found);
                page.proload_search.Offset += count;
                page.proload_search.Can = (int)response["count"] > page.proload_search.Offset;
                page.progress_b.Visibility = Visibility.Collapsed;
                page.nuller_search.Visibility = page.list_search.ItemsCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                VideosCompress.CheckHeights(page.list_search, "list_search", page.viewer.Margin.Top, page.viewer_content.Margin.Bottom);
                Animations.ItemsViewAdding(page.list_search, before == 0 ? -1 : before, -1);
            }
            catch
            {
                failed = true;
            }
            // A failed page is asked for again every 500 ms while the same search is shown.
            if (failed && page.is_actual_page && session == page.search_session)
            {
                await Task.Delay(500);
                if (session == page.search_session) BoxOnTextChanged(page, null);
            }
        }

        public static async void Filter_btn_OnTapped(VideosPage page)
        {
            while (page.searcher.IsSnapped != null && page.filter_btn.HorizontalAlignment == HorizontalAlignment.Left) await Task.Delay(10);

            AdvancedPopup popup = new AdvancedPopup { IsLightDismissEnabled = true };

            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } };

            Thickness margin = Functions.GetPopupMargin(250, 263, Functions.GetRealRect(page.filter_btn), ref popup);
            // Only the horizontal position comes from the helper. The top is pinned at 88.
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

            hqCheckBox.IsChecked = page.search_settings[0] == 1;
            safeSearchCheckBox.IsChecked = page.search_settings[1] == 1;
            // The stored indices map directly to the item order given to SetupComboBox above.
            // Reordering those arrays changes the meaning of the saved settings and of the URL
            // parameters.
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

            foreach(ComboBoxItem item in longl.Items) CursorEffect.Set(item);
            foreach (ComboBoxItem item in sort.Items) CursorEffect.Set(item);

            // Handlers are attached only after the initial IsChecked and SelectedIndex values are
            // set, so opening the pop-up does not start a search. After that, every toggle or
            // selection stores the new value in search_settings and reruns the search.
            hqCheckBox.Checked += delegate { page.search_settings[0] = 1; BoxOnTextChanged(page, new object()); };
            hqCheckBox.Unchecked += delegate { page.search_settings[0] = 0; BoxOnTextChanged(page, new object()); };
            safeSearchCheckBox.Checked += delegate { page.search_settings[1] = 1; BoxOnTextChanged(page, new object()); };
            safeSearchCheckBox.Unchecked += delegate { page.search_settings[1] = 0; BoxOnTextChanged(page, new object()); };
            longl.SelectionChanged += delegate { page.search_settings[2] = longl.SelectedIndex; BoxOnTextChanged(page, new object()); };
            sort.SelectionChanged += delegate { page.search_settings[3] = sort.SelectedIndex; BoxOnTextChanged(page, new object()); };

            popup.IsOpen = true;
        }
    }
}
