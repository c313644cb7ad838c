/*
 * Runs the audio search and its filter popup. BoxOnTextChanged sends the search box text to
 * page.LoadData along with an item factory and an ownership test. Filter_btn_OnTapped builds a
 * light-dismiss popup whose two checkboxes and sort list read and write page.search_settings. Each
 * change in the popup stores its new value and then reruns the search through BoxOnTextChanged
 * with the searcher box.
 */
using System;
using GALDELIX.Common.Core;
using Newtonsoft.Json;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System.Threading.Tasks;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Controls;

namespace GALDELIX.Interface.Audios
{
    public static class AudiosSearch
    {
        /// <summary>
        /// sender is the search box whose text is the query (typing and filter changes pass it);
        /// a null sender, from scrolling, loads the next page of the current search.
        /// </summary>
        public async static void BoxOnTextChanged(AudiosPage page, object sender)
        {
            // The ?. turns a null or non-TextBox sender into a null query. Each returned JToken
            // becomes an ItemsViewItem through AudiosAudio.GetAudio.
            await page.LoadData("20", null, "0", (sender as TextBox)?.Text, new Func<Newtonsoft.Json.Linq.JToken, ItemsViewItem>((Newtonsoft.Json.Linq.JToken v) => {
                return AudiosAudio.GetAudio(v, true, page.hoverPressed, page);
            }), new Func<Newtonsoft.Json.Linq.JToken, bool>((Newtonsoft.Json.Linq.JToken y) =>
            {
                // The second delegate is true only for items whose owner_id string equals
                // API.UserId.
                return (string)y["owner_id"] == API.UserId;
            }));
        }
        public async static void Filter_btn_OnTapped(AudiosPage page)
        {
            // Polls every 10 ms until IsSnapped is null or the button's alignment is no longer
            // Left, so the button's rectangle is measured only after that change.
            while (page.searcher.IsSnapped != null && page.filter_btn.HorizontalAlignment == HorizontalAlignment.Left)
            {
                await Task.Delay(10);
            }
            AdvancedPopup popup = new AdvancedPopup() { IsLightDismissEnabled = true };
            popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition() { FromVerticalOffset = -5 } };
            // The 250 by 182 passed here matches the border size set below. Only the computed left
            // margin is used, and the top is fixed at 88.
            popup.Margin = new Thickness(Functions.GetPopupMargin(250, 182, Functions.GetRealRect((FrameworkElement)page.filter_btn), ref popup).Left, 88, 0, 0);
            Border border = new Border();
            border.Width = 250;
            border.Height = 182;
            border.BorderBrush = Brushes.VK_58_72_89;
            border.BorderThickness = new Thickness(2);
            border.Background = Brushes.VK_White;
            Grid grid = new Grid();
            CheckBox beforeAfter = new CheckBox() { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Content = Localizations.WithLyrics, Style = (Style)Application.Current.Resources["CheckBoxStyle"], Margin = new Thickness(17, 17, 0, 0) };
            CheckBox albumOrAll = new CheckBox() { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Content = Localizations.AmongArtists, Style = (Style)Application.Current.Resources["CheckBoxStyle"], Margin = new Thickness(17, 53, 0, 0) };
            ComboBox sort = new ComboBox
            {
                Header = Localizations.Sorting,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 101, 20, 0),
                Style = (Style)Application.Current.Resources["ComboBoxStyleLight"]
            };
            // Item order is relevance, adding date, duration, which is the index order the
            // mappings below rely on.
            Functions.SetupComboBox(sort, new string[] { Localizations.ByRelevance, Localizations.ByAddingDate, Localizations.ByDuration }, 0);
            CursorEffect.Set(sort);
            foreach (var v in sort.Items)
            {
                CursorEffect.Set((ComboBoxItem)v);
            }
            // Flags are stored as 1 for checked and any other value for unchecked.
            beforeAfter.IsChecked = page.search_settings[0] == 1;
            albumOrAll.IsChecked = page.search_settings[1] == 1;
            // Maps the stored sort code to a list index: 2 gives 0 (relevance), 1 gives 2
            // (duration), and anything else, such as 0, gives 1 (adding date).
            sort.SelectedIndex = page.search_settings[2] == 2 ? 0 : (page.search_settings[2] == 1 ? 2 : 1);
            grid.Children.Add(beforeAfter);
            grid.Children.Add(albumOrAll);
            grid.Children.Add(sort);
            popup.Child = border;
            border.Child = grid;
            // The handlers are attached only after the initial IsChecked and SelectedIndex values
            // are set, so opening the popup does not trigger a search. Each handler stores its
            // setting before searching, so the rerun sees the new value.
            beforeAfter.Checked += delegate (object o, RoutedEventArgs e)
            {
                page.search_settings[0] = 1;
                BoxOnTextChanged(page, page.searcher.Box);
            };
            beforeAfter.Unchecked += delegate (object o, RoutedEventArgs e)
            {
                page.search_settings[0] = 0;
                BoxOnTextChanged(page, page.searcher.Box);
            };
            albumOrAll.Checked += delegate (object o, RoutedEventArgs e)
            {
                page.search_settings[1] = 1;
                BoxOnTextChanged(page, page.searcher.Box);
            };
            albumOrAll.Unchecked += delegate (object o, RoutedEventArgs e)
            {
                page.search_settings[1] = 0;
                BoxOnTextChanged(page, page.searcher.Box);
            };
            sort.SelectionChanged += delegate (object o, SelectionChangedEventArgs e)
            {
                // This is the inverse of the mapping above: index 0 stores 2, index 1 stores 0 and
                // index 2 stores 1.
                page.search_settings[2] = sort.SelectedIndex == 0 ? 2 : (sort.SelectedIndex == 1 ? 0 : 1);
                BoxOnTextChanged(page, page.searcher.Box);
            };
            CursorEffect.Set(beforeAfter);
            CursorEffect.Set(albumOrAll);
            // The popup is opened last, once its content and handlers are in place.
            popup.IsOpen = true;
        }
    }
}
