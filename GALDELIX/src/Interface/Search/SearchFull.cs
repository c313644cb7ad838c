/*
 * Builds and runs a full-window popup that searches people or communities through the API, with a
 * column of filters, a separate city picker popup and paged results that load as the list scrolls.
 * Show builds the whole control tree and keeps every control in a static field, and all the
 * handlers share those fields. Every filter change calls UpdateResults, which waits 500 ms and
 * uses the session counter so that only the latest request reaches the screen. It then calls
 * users.search or groups.search depending on mode and fills the list; ViewerOnViewChanged fetches
 * further pages through the Proload offset. A city is picked through GoCitySearch in its own popup
 * and is stored as the only item of the city box. The layout depends on whether the popup was
 * opened from the express search (current.Tag is non-null) and, otherwise, on whether the window
 * is narrower than 768.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Interop;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Input;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml.Shapes;
using Windows.Graphics.Display;
using Windows.Devices.Input;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Text;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Search
{
    public static partial class SearchFull
    {
        /// <summary>
        /// Chooses the request in UpdateResults: "people" calls users.search and any other value,
        /// here "communities", calls groups.search. Show resets it to "people" on every open.
        /// </summary>
        static string mode = "people";
        static InputPane pane;
        /// <summary>
        /// Request counters used for debouncing. Each UpdateResults call takes the next session
        /// number, and each GoCitySearch call takes the next city_session number. A call drops its
        /// work as soon as a newer call has bumped the counter, so only the last call of a burst of
        /// changes touches the UI. The two counters are independent.
        /// </summary>
        static int session, city_session;
        static Border brdr;
        /// <summary>
        /// current is the search popup itself. pp and citys both point at the city picker opened by
        /// the latest drop-down, and brdr points at that picker's Border, whose MaxHeight the
        /// keyboard handlers adjust.
        /// </summary>
        static AdvancedPopup current, citys, pp;
        static Grid panel, right, content;
        static StackPanel parameters;
        static ScrollViewer scr, viewer, scrv;
        static Grid btn_par;
        static Canvas container;
        /// <summary>
        /// Saved by Show so that Close(true) can reopen SearchExpress with the same menu flag and
        /// query when the panel came from there.
        /// </summary>
        static bool from_e, show_menu;
        static string e_was;
        static TextBox searcher;
        static ComboBox country, city, age1, age2, relations, type;
        static RadioButton sex1, sex3;
        static CheckBox photos, online;
        static TextBlock counter;
        static Grid btn1, btn2;
        /// <summary>
        /// The result rows shown inside viewer. Its item count decides whether
        /// OnAcceleratorKeyActivated scrolls the results or the filters.
        /// </summary>
        static ItemsView items;
        /// <summary>
        /// Paging state. Offset is sent with the next request, and Can allows ViewerOnViewChanged
        /// to fetch another page. A new search replaces the instance, so the offset starts again
        /// from its initial value.
        /// </summary>
        static Proload proload = new Proload();
        /// <summary>
        /// Page size, sent as the count of every search request and added to the offset after each
        /// page that loads.
        /// </summary>
        static readonly int partion = Functions.GetPartion(35);
        /// <summary>
        /// Gates the retry loops in GoCitySearch, GetCountries and UpdateResults; Show sets it to
        /// true on every open.
        /// </summary>
        static bool is_actual_page = true;
        /// <summary>
        /// Builds the whole popup anew on each call, so every static control field points at the
        /// latest instance. from_exp selects the express layout with fixed offsets over the
        /// standalone layout that follows the window size, and q prefills the search box. Most
        /// filter handlers are wired at the end, after the defaults have been selected. Any
        /// exception thrown while building goes to ErrorHandler.
        /// </summary>
        public static async void Show(bool from_exp, string q = null, bool menu = false)
        {
            try
            {
                // A single HoverPressed instance is shared by the mode buttons, btn_par, the city
                // rows and the result rows. It is passed down through every UpdateResults and
                // GoCitySearch call.
                HoverPressed hoverPressed = new HoverPressed();
                from_e = from_exp;
                show_menu = menu;
                e_was = q;
                mode = "people";
                is_actual_page = true;
                // Light dismiss is off, so in this code the popup closes only through Close: the
                // back button, Reset, Escape or a tapped result.
                current = new AdvancedPopup { IsLightDismissEnabled = false };
                panel = new Grid { Width = 345, Background = Brushes.VK_207_213_220 };
                right = new Grid();
                content = new Grid() { Margin = new Thickness(10, 60, 10, 0) };
                viewer = new ScrollViewer { Style = (Style)Application.Current.Resources["ViewerVertical"], Margin = new Thickness(10, 50, 0, 0) };
                items = new ItemsView { Orientation = Orientation.Vertical, Width = 360, Height = 250, Margin = new Thickness(10, 10, 0, 0) };
                viewer.Content = items;
                // The order of these three children matters. UpdateResults reads them back as
                // Children[0] the progress bar, [1] the scroll viewer and [2] the empty-result
                // hint, and the ViewChanging handler passes Children[0] as the progress bar.
                content.Children.Add(new ProgressBar { IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Top });
                content.Children.Add(viewer);
                content.Children.Add(new TextBlock { Visibility = Visibility.Collapsed });
                // The index of each child of parameters matters: country is 0, city 1, relations 2
                // and online 3, followed by age1, age2, the three sex buttons, photos and the
                // Reset grid. The mode buttons show or hide everything past index 3, and the
                // community type box is appended after the Reset grid.
                parameters = new StackPanel { Orientation = Orientation.Vertical };
                scr = new ScrollViewer
                {
                    Style = (Style)Application.Current.Resources["ViewerVertical"],
                    Margin = new Thickness(10, 210, 0, 0),
                    Content = parameters
                };
                // Holds the result counter and the two mode buttons. Its Tapped handler opens the
                // filters as a popup.
                btn_par = new Grid { Width = 265, Height = 50, Margin = new Thickness(41, 140, 39, 0) };
                container = new Canvas { Width = 350 };
                current.Child = panel;
                panel.Children.Add(right);
                panel.Children.Add(scr);
                panel.Children.Add(btn_par);
                right.Children.Add(content);
                right.Children.Add(container);
                searcher = new TextBox
                {
                    Width = 238,
                    Height = 38,
                    InputScope = new InputScope { Names = { new InputScopeName(InputScopeNameValue.Chat) } },
                    PlaceholderText = Localizations.StartTypingTheName,
                    BorderThickness = new Thickness(0),
                    IsTextPredictionEnabled = true,
                    IsSpellCheckEnabled = true,
                    IsColorFontEnabled = false,
                    SelectionHighlightColor = Brushes.VK_88_133_184,
                    Margin = new Thickness(10, 14, 0, 0)
                };
                searcher.KeyDown += (o, e) => { if (e.Key == VirtualKey.Enter) AntiPane.Run(); };
                panel.Children.Add(searcher);
                Button back = new Button
                {
                    Content = Localizations.GoBack,
                    Style = Application.Current.Resources["HButton"] as Style,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 14, 10, 0)
                };
                back.Tapped += (o, u) => Close(true);
                panel.Children.Add(back);
                // The country, city, age and relations boxes each keep a placeholder item at index
                // 0. A search sends no value for a box whose selection is 0 or below. For city it
                // sends the Tag of the first item, which is null for the placeholder.
                country = new ComboBox
                {
                    Width = 265,
                    Header = Localizations.Country,
                    Foreground = Brushes.VK_139_143_148,
                    PlaceholderText = Localizations.ChooseCountry,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(40, 44, 40, 0)
                };
                ComboBoxItem cntr = new ComboBoxItem { Content = Localizations.ChooseCountry, Style = (Style)Application.Current.Resources["ComboBoxItemStyle"] };
                country.Items.Add(cntr);
                // Starts collapsed, and the country handler shows it once a real country is
                // chosen. Its drop-down opens the city picker popup, and a chosen city replaces
                // all its items and becomes the only one.
                city = new ComboBox
                {
                    Width = 265,
                    Header = Localizations.City,
                    Foreground = Brushes.VK_139_143_148,
                    PlaceholderText = Localizations.ChooseCity,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(40, 24, 40, 0),
                    Visibility = Visibility.Collapsed
                };
                ComboBoxItem cty = new ComboBoxItem { Content = Localizations.ChooseCity, Style = (Style)Application.Current.Resources["ComboBoxItemStyle"] };
                city.Items.Add(cty);
                age1 = new ComboBox
                {
                    Width = 265,
                    Header = Localizations.From,
                    Foreground = Brushes.VK_139_143_148,
                    PlaceholderText = Localizations.SelectAge,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(40, 24, 40, 0),
                    MaxDropDownHeight = 254
                };
                ComboBoxItem ageBChoose = new ComboBoxItem { Content = Localizations.SelectAge, Style = (Style)Application.Current.Resources["ComboBoxItemStyle"] };
                age1.Items.Add(ageBChoose);
                // Ages 14 through 80 follow the placeholder. UpdateResults sends the selected
                // item's text as the age, so the item showing 25 sends "25".
                Functions.SetupComboBox(age1, new[] { "14", "15", "16", "17", "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32", "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43", "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54", "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65", "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76", "77", "78", "79", "80" }, -1);
                age2 = new ComboBox
                {
                    Width = 265,
                    Header = Localizations.To,
                    Foreground = Brushes.VK_139_143_148,
                    PlaceholderText = Localizations.SelectAge,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(40, 24, 40, 0),
                    MaxDropDownHeight = 254
                };
                ComboBoxItem ageTChoose = new ComboBoxItem { Content = Localizations.SelectAge, Style = (Style)Application.Current.Resources["ComboBoxItemStyle"] };
                age2.Items.Add(ageTChoose);
                Functions.SetupComboBox(age2, new[] { "14", "15", "16", "17", "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32", "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43", "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54", "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65", "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76", "77", "78", "79", "80" }, -1);
                relations = new ComboBox
                {
                    Width = 265,
                    Header = Localizations.RelationshipStatus,
                    Foreground = Brushes.VK_139_143_148,
                    PlaceholderText = Localizations.ChooseStatus,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(40, 24, 40, 0)
                };
                // Fills relations with the male wording before any sex button exists; SexChanged
                // reads nothing but relations.
                SexChanged("m");
                // Drops the community type box left over from an earlier open. type is static, and
                // UpdateResults treats a non-null box as a community type filter.
                type = null;
                sex1 = new RadioButton { Content = Localizations.Any, IsChecked = true, Width = 120, Style = (Style)Application.Current.Resources["RadioButtonClear"] };
                // "Any" and "Male" both use the male wording. Only Female switches relations to
                // the female forms, and the chosen status index is kept.
                sex1.Checked += (o, e) => SexChanged("m");
                RadioButton sex2 = new RadioButton { Content = Localizations.Male, Width = 120, Style = (Style)Application.Current.Resources["RadioButtonClear"] };
                sex2.Checked += (o, e) => SexChanged("m");
                sex3 = new RadioButton { Content = Localizations.Female, Width = 120, Style = (Style)Application.Current.Resources["RadioButtonClear"] };
                sex3.Checked += (o, e) => SexChanged("f");
                online = new CheckBox() { Content = Localizations.OnlineNow };
                photos = new CheckBox() { Content = Localizations.WithPhoto, Margin = new Thickness(0, 24, 0, 0) };
                counter = new TextBlock { IsColorFontEnabled = false, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(10, 0, 20, 0) };
                TextBlock btn1_t = new TextBlock { Text = Localizations.People, Foreground = Brushes.VK_White, Margin = new Thickness(5, 8, 0, 0) };
                TextBlock btn1_t_hnt = new TextBlock { Text = Localizations.DoesntFit, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.Light, Foreground = Brushes.VK_93_104_117, Margin = new Thickness(5, 34, 0, 0) };
                btn1 = new Grid { Width = 148, Height = 57, Background = Brushes.VK_87_127_173, Margin = new Thickness(0, 0, 2, 0) };
                btn1.Children.Add(btn1_t);
                btn1.Children.Add(btn1_t_hnt);
                // The selection is recorded only in the background brush: VK_87_127_173 marks the
                // active mode, so tapping the active button does nothing. Switching to people
                // shows every filter past index 3 again and hides city while no country is chosen.
                // It then restyles both buttons through Exited, removes the type box and reruns
                // the search.
                btn1.Tapped += (o, u) =>
                {
                    if (btn1.Background == Brushes.VK_87_127_173) return;
                    mode = "people";
                    foreach (UIElement e in parameters.Children.Where((e) => parameters.Children.IndexOf(e) > 3))
                        e.Visibility = Visibility.Visible;
                    if (country.SelectedIndex == 0)
                        city.Visibility = Visibility.Collapsed;
                    btn2.Background = Brushes.VK_78_91_106;
                    btn1.Background = Brushes.VK_87_127_173;
                    Exited(btn1);
                    Exited(btn2);
                    parameters.Children.Remove(type);
                    type = null;
                    UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                    searcher.PlaceholderText = Localizations.StartTypingTheName;
                    scr.MinHeight = 0;
                };
                TextBlock btn2_t = new TextBlock { Text = Localizations.Communities, Foreground = Brushes.VK_White, Margin = new Thickness(5, 8, 0, 0) };
                TextBlock btn2_t_hnt = new TextBlock { Text = Localizations.DoesntFit, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.Light, Foreground = Brushes.VK_93_104_117, Margin = new Thickness(5, 34, 0, 0) };
                btn2 = new Grid { Width = 148, Height = 57, Background = Brushes.VK_78_91_106, Margin = new Thickness(2, 0, 0, 0) };
                btn2.Children.Add(btn2_t);
                btn2.Children.Add(btn2_t_hnt);
                // Switching to communities hides every filter past index 3 (ages, sex, photos and
                // Reset), so country, city, relations and online stay visible. It then builds a
                // fresh type box and appends it after the hidden ones, where it stays visible.
                // groups.search receives only the text, the type, country, city and the paging
                // values.
                btn2.Tapped += (o, u) =>
                {
                    if (btn2.Background == Brushes.VK_87_127_173) return;
                    mode = "communities";
                    foreach (UIElement e in parameters.Children.Where((e) => parameters.Children.IndexOf(e) > 3))
                        e.Visibility = Visibility.Collapsed;
                    btn2.Background = Brushes.VK_87_127_173;
                    btn1.Background = Brushes.VK_78_91_106;
                    Exited(btn1);
                    Exited(btn2);
                    type = new ComboBox
                    {
                        Header = Localizations.CommunityType,
                        Margin = new Thickness(40, 24, 40, 0),
                        Foreground = Brushes.VK_139_143_148
                    };
                    ComboBoxItem chos = new ComboBoxItem { Content = Localizations.ChooseType, Style = (Style)Application.Current.Resources["ComboBoxItemStyle"], Foreground = Brushes.VK_139_143_148 };
                    type.Items.Add(chos);
                    Functions.SetupComboBox(type, new[] { Localizations.Group, Localizations.PublicPage, Localizations.Event }, 0);
                    // Every change of community type reruns the search. Index 0 is the grey
                    // placeholder and sends no type.
                    type.SelectionChanged += (y, e) =>
                    {
                        type.Foreground = type.SelectedIndex == 0 ? Brushes.VK_139_143_148 : Brushes.VK_Black;
                        UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                    };
                    parameters.Children.Add(type);
                    UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                    searcher.PlaceholderText = Localizations.StartTypingTheTitle;
                    // Reapplies the width-dependent layout and button colours after the mode
                    // change. CurrentOnSizeChanged returns at once in the express layout.
                    CurrentOnSizeChanged(null, null);
                    scr.MinHeight = 294;
                };
                // The mode buttons get their hover, leave and press colours from Entered, Exited
                // and Pressed, which leave the active button's background unchanged.
                hoverPressed.Set(btn1, Entered, Exited, Pressed);
                hoverPressed.Set(btn2, Entered, Exited, Pressed);
                btn_par.Children.Add(counter);
                btn_par.Children.Add(btn1);
                btn_par.Children.Add(btn2);
                parameters.Children.Add(country);
                parameters.Children.Add(city);
                parameters.Children.Add(relations);
                parameters.Children.Add(online);
                parameters.Children.Add(age1);
                parameters.Children.Add(age2);
                parameters.Children.Add(sex1);
                parameters.Children.Add(sex2);
                parameters.Children.Add(sex3);
                parameters.Children.Add(photos);
                Button reset = new Button { Content = Localizations.Reset, Style = Application.Current.Resources["HButton"] as Style };
                // Reset calls Close(false): it closes the whole panel without returning to the
                // express search, rather than clearing the filters.
                reset.Tapped += (o, u) => Close(false);
                parameters.Children.Add(new Grid
                {
                    Height = 50,
                    Margin = new Thickness(44, 0, 40, 0),
                    Tag = "nodel",
                    Children =
                    {
                        reset
                    }
                });
                // Opens the filters in a light-dismiss popup at the window's right edge. The
                // handlers of btn1 and btn2 do not set Handled, so a tap on a mode button can
                // reach this handler too. A XAML element can have only one parent, so assigning
                // scr to the new Border throws while scr still sits in panel or right. The catch
                // then leaves the popup unopened, which means it opens only while scr is detached
                // or held by an earlier Border.
                btn_par.Tapped += (o, u) =>
                {
                    try
                    {
                        AdvancedPopup r = new AdvancedPopup { Margin = new Thickness(StaticObjects.Window.Width - 314, 88, 0, 0), IsLightDismissEnabled = true, ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = -5 } } };
                        Border brd = new Border { BorderThickness = new Thickness(2), BorderBrush = Brushes.VK_58_72_89, MaxHeight = StaticObjects.Window.Height - 93, Width = 309, Background = Brushes.VK_White };
                        r.Child = brd;
                        // An earlier filters popup may still hold scr in its Border, so scr is
                        // taken out of that Border first.
                        if (scr.Parent != null && ((object)scr.Parent).GetType() == typeof(Border))
                            ((Border)(scr.Parent)).Child = null;
                        brd.Child = scr;
                        r.IsOpen = true;
                        // Detaching scr when the popup closes lets the next popup, or
                        // CurrentOnSizeChanged when the window widens, place it again.
                        r.Closed += (a, b) => brd.Child = null;
                    }
                    catch { }
                };
                TiltEffect.Set(btn_par);
                hoverPressed.Set(btn_par, e => { ((Grid)e).Background = Brushes.VK_240_242_245; }, e => { ((Grid)e).Background = Brushes.VK_Transparent; }, null);
                // Opening the city box's drop-down shows a searchable picker popup placed under
                // the box. Windows narrower than 768 anchor it at Window.Width - 292, and wider
                // ones at x 38. Its key handler and input pane handlers are removed again in its
                // Closed handler.
                city.DropDownOpened += async (o, u) =>
                {
                    bool isM = StaticObjects.Window.Width < 768;
                    pp = new AdvancedPopup
                    {
                        Margin = new Thickness(isM ? StaticObjects.Window.Width - 292 : 38, Functions.GetRealPosition(city).Y + (isM ? 26 : 24), 0, 0),
                        IsLightDismissEnabled = true
                    };
                    Border brd = new Border
                    {
                        BorderThickness = new Thickness(2),
                        BorderBrush = isM ? Brushes.VK_58_72_89 : Brushes.VK_Black,
                        MaxHeight = 364,
                        Width = isM ? 265 : 269,
                        Background = Brushes.VK_White
                    };
                    Grid grr = new Grid();
                    TextBox txt = new TextBox
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        IsColorFontEnabled = false,
                        BorderThickness = new Thickness(0),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(0, 0, 28, 0),
                        IsTextPredictionEnabled = true,
                        IsSpellCheckEnabled = true,
                        InputScope = new InputScope { Names = { new InputScopeName(InputScopeNameValue.Search) } },
                        Height = isM ? 28 : 32,
                        Padding = new Thickness(8, isM ? 4 : 6, 8, 0),
                        SelectionHighlightColor = Brushes.VK_88_133_184
                    };
                    txt.KeyDown += (a, b) => { if (b.Key == VirtualKey.Enter) AntiPane.Run(); };
                    grr.Children.Add(txt);
                    grr.Children.Add(new Image
                    {
                        Stretch = Stretch.None,
                        Source = ImagesCache.Get("Others/searchGrey"),
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(-2, isM ? 0 : 2, 0, 0)
                    });
                    // A thin separator line that GoCitySearch reveals together with the list,
                    // receiving it as grr.Children[2]. The child order (text box, icon, line,
                    // list) must stay as it is.
                    grr.Children.Add(new Grid
                    {
                        Height = 2,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(0, isM ? 28 : 30, 0, 0),
                        Background = Brushes.VK_196_200_204,
                        Visibility = Visibility.Collapsed
                    });
                    scrv = new ScrollViewer
                    {
                        Style = (Style)Application.Current.Resources["ViewerVertical"],
                        Margin = new Thickness(0, isM ? 30 : 32, 0, 0),
                        Visibility = Visibility.Collapsed
                    };
                    ItemsView scrv_i = new ItemsView { Orientation = Orientation.Vertical };
                    grr.Children.Add(scrv);
                    scrv.Content = scrv_i;
                    // pp.Tag starts out null each time. GoCitySearch and a tapped row set it to ""
                    // when they replace the city items.
                    pp.Tag = null;
                    // Prefills the query with the city box's first item. That is the chosen city's
                    // name, or the placeholder text before any choice. After a country change the
                    // box has no items, so the query starts empty.
                    if (city.Items.Count > 0)
                        txt.Text = (string)((ComboBoxItem)city.Items[0]).Content;
                    brd.Child = grr;
                    pp.Child = brd;
                    pp.IsOpen = true;
                    Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
                    // Each keystroke starts a search. The 500 ms delay and city_session in
                    // GoCitySearch let only the last keystroke of a burst reach the API. The
                    // direct call below shows results for the prefilled text.
                    txt.TextChanged += (a, b) => GoCitySearch(scrv_i, (Grid)grr.Children[2], txt.Text, hoverPressed);
                    GoCitySearch(scrv_i, (Grid)grr.Children[2], txt.Text, hoverPressed);
                    txt.SelectionStart = txt.Text.Length;
                    brdr = brd;
                    citys = pp;
                    pane.Showing += PaneOnShowing;
                    pane.Hiding += PaneOnHiding;
                    pp.Closed += (a, b) =>
                    {
                        Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
                        pane.Showing -= PaneOnShowing;
                        pane.Hiding -= PaneOnHiding;
                    };
                    // When the keyboard already covers part of the window, the height fit is
                    // applied now rather than waiting for the next Showing event.
                    if (pane.OccludedRect.Height > 0)
                        PaneOnShowing(null, null);
                    // Waits briefly after opening, so that the focus request comes after the popup
                    // has opened.
                    await Task.Delay(1);
                    txt.Focus(FocusState.Programmatic);
                };
                // Assigned here, before any drop-down can open, because the DropDownOpened handler
                // above subscribes to pane's events.
                pane = InputPane.GetForCurrentView();
                // Standalone layout only: wires Escape and key scrolling, window resizing and
                // keyboard insets, then applies the layout once for the current size.
                if (!from_exp)
                {
                    Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += OnAcceleratorKeyActivated;
                    Window.Current.SizeChanged += CurrentOnSizeChanged;
                    pane.Showing += PaneOnShowing2;
                    pane.Hiding += PaneOnHiding2;
                    CurrentOnSizeChanged(null, null);
                }
                else
                {
                    // A non-null Tag marks the express layout. CurrentOnSizeChanged then does
                    // nothing, and Close slides the panel up instead of left. scr moves into right
                    // at fixed offsets below the mode buttons.
                    current.Tag = "";
                    panel.Margin = new Thickness(0, 166, 0, 0);
                    panel.Width = 353;
                    panel.Children.Remove(scr);
                    right.Children.Add(scr);
                    scr.Margin = new Thickness(10, 344, 0, 0);
                    scr.Width = 345;
                    scr.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    scr.Visibility = Visibility.Visible;
                    scr.Background = Brushes.VK_207_213_220;
                    btn_par.Visibility = Visibility.Visible;
                    btn_par.Margin = new Thickness(0, 160, 0, 0);
                    parameters.Margin = new Thickness(10, 340, 0, 0);
                    items.Margin = new Thickness(10, 10, 0, 0);
                }
                current.Opacity = 1;
                right.Visibility = Visibility.Visible;
                current.IsOpen = true;
                await Task.Delay(1);
                searcher.Focus(FocusState.Programmatic);
                // A passed query is put into the box with the caret at its end.
                if (q != null)
                {
                    searcher.Text = q;
                    searcher.PlaceholderText = Localizations.StartTypingTheName;
                    searcher.SelectionStart = q.Length;
                }
                // Not awaited. The country items arrive later, after the defaults below have
                // already selected the placeholders.
                GetCountries();
                try
                {
                    // Selects every placeholder and turns "online now" on by default; the catch
                    // swallows an assignment that fails.
                    country.SelectedIndex = 0;
                    city.SelectedIndex = 0;
                    age1.SelectedIndex = 0;
                    age2.SelectedIndex = 0;
                    relations.SelectedIndex = 0;
                    online.IsChecked = true;
                }
                catch { }
                // From here on, every filter change reruns the search. A burst of changes, such as
                // a sex change that also rebuilds relations and changes its selection, collapses
                // into a single request through session.
                searcher.TextChanged += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                // A country change drops the chosen city: its items are cleared, so no city is
                // sent. The city box is shown only when the selected country is not the
                // placeholder text.
                country.SelectionChanged += (o, e) =>
                {
                    country.Foreground = country.SelectedIndex == 0 ? Brushes.VK_139_143_148 : Brushes.VK_Black;
                    city.Items.Clear();
                    city.Visibility = (string)((ComboBoxItem)country.SelectedItem).Content != Localizations.ChooseCountry ? Visibility.Visible : Visibility.Collapsed;
                    CheckCityNuller();
                    UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                };
                age1.SelectionChanged += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                age2.SelectionChanged += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                relations.SelectionChanged += (o, e) =>
                {
                    relations.Foreground = relations.SelectedIndex == 0 ? Brushes.VK_139_143_148 : Brushes.VK_Black;
                    UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                };
                sex1.Checked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                sex2.Checked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                sex3.Checked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                online.Checked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                online.Unchecked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                photos.Checked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                photos.Unchecked += (o, e) => UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                // Any scroll movement of the results asks for the next page. ViewerOnViewChanged
                // lets the request through only while Proload.Can is set.
                viewer.ViewChanging += (o, e) => { ViewerOnViewChanged((ProgressBar)content.Children[0], sex3, sex1, age1, age2, photos, hoverPressed); };
            }
            catch (Exception ex)
            {
                ErrorHandler.Error(ex);
            }
        }

        /// <summary>
        /// Lays out the standalone panel over the whole window: on a window of 768 or wider the
        /// filters stay in the left column of 345 and the results fill the rest; a narrower one
        /// shows the results under the mode buttons, and btn_par opens the filters. The layout
        /// opened from express search (a non-null Tag) keeps its fixed offsets.
        /// </summary>
        static void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // SizeChanged calls this, and Show and the communities button call it directly with
            // nulls; the arguments are not used.
            if (current == null || current.Tag != null)
                return;
            var narrow = StaticObjects.Window.Width < 768;
            panel.Width = StaticObjects.Window.Width;
            panel.Height = StaticObjects.Window.Height;
            // In a wide window the results start right of the 345 filter column at the top. In a
            // narrow one they span the whole window width, starting 150 down.
            right.Margin = new Thickness(narrow ? 0 : 345, narrow ? 150 : 0, 0, 0);
            right.Width = narrow ? StaticObjects.Window.Width : StaticObjects.Window.Width - 345;
            // Under 768 the filters leave the column for btn_par's popup, which takes them out of
            // a Border only; from 768 on they come back to the column, before btn_par.
            if (narrow == (scr.Parent == panel))
            {
                // Frees scr from the filters popup's Border before putting it back into the
                // column.
                if (scr.Parent is Border)
                    ((Border)scr.Parent).Child = null;
                if (narrow)
                    panel.Children.Remove(scr);
                else
                    panel.Children.Insert(panel.Children.IndexOf(btn_par), scr);
                // Back in the column, scr sits under the mode buttons at top 210; inside a popup
                // it needs no margin.
                scr.Margin = narrow ? new Thickness(0) : new Thickness(10, 210, 0, 0);
            }
            // In a wide window the filters fill from their top margin to the window bottom: a
            // window 800 high gives 800 - 210 = 590. In a narrow one NaN lets the height follow
            // the content, and the popup Border's MaxHeight limits it.
            scr.Height = narrow ? double.NaN : Math.Max(0, StaticObjects.Window.Height - scr.Margin.Top);
            scr.Width = narrow ? double.NaN : 345;
            // Gives the result list the window height minus every offset above viewer, minus 10.
            // For a window 800 high this is 800 - 0 - 60 - 50 - 10 = 680 when wide and 800 - 150 -
            // 60 - 50 - 10 = 530 when narrow. Math.Max keeps a tiny window at 0 rather than a
            // negative height.
            items.Height = Math.Max(0, StaticObjects.Window.Height - right.Margin.Top - content.Margin.Top - viewer.Margin.Top - 10);
            // The mode buttons follow the width, as Entered, Exited and Pressed do.
            Exited(btn1);
            Exited(btn2);
        }

        /// <summary>
        /// Handles keys while the city picker is open: it is subscribed when the picker opens and
        /// removed on Closed, and it hands scrolling of scrv to Functions.ScrollByKey with pp.
        /// </summary>
        static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(scrv, args, pp);
        }

        /// <summary>
        /// Press colours for a mode button. The active button, recognised by the VK_87_127_173
        /// background, only has its label set white. Any other button gets a darker background that
        /// differs between narrow and wide windows.
        /// </summary>
        static void Pressed(FrameworkElement e)
        {
            bool isM = StaticObjects.Window.Width < 768;
            if (((Grid)e).Background == Brushes.VK_87_127_173)
                ((TextBlock)((Grid)e).Children[0]).Foreground = Brushes.VK_White;
            else
            {
                ((Grid)e).Background = isM ? Brushes.VK_58_72_89 : Brushes.VK_94_105_119;
                ((TextBlock)((Grid)e).Children[0]).Foreground = Brushes.VK_White;
            }
        }

        /// <summary>
        /// Resting colours for a mode button. Narrow windows use a light background with a dark
        /// label, and wide ones a dark background with a white label. The active button is
        /// recognised by comparing brush references, so any selected colour must be set from the
        /// same Brushes member.
        /// </summary>
        static void Exited(FrameworkElement e)
        {
            bool isM = StaticObjects.Window.Width < 768;
            if (((Grid)e).Background == Brushes.VK_87_127_173)
                ((TextBlock)((Grid)e).Children[0]).Foreground = Brushes.VK_White;
            else
            {
                ((Grid)e).Background = isM ? Brushes.VK_218_223_229 : Brushes.VK_78_91_106;
                ((TextBlock)((Grid)e).Children[0]).Foreground = isM ? Brushes.VK_58_72_89 : Brushes.VK_White;
            }
        }
        /// <summary>
        /// Hover colours, with the same active-button rule and the same narrow/wide split as
        /// Exited.
        /// </summary>
        static void Entered(FrameworkElement e)
        {
            bool isM = StaticObjects.Window.Width < 768;
            if (((Grid)e).Background == Brushes.VK_87_127_173)
                ((TextBlock)((Grid)e).Children[0]).Foreground = Brushes.VK_White;
            else
            {
                ((Grid)e).Background = isM ? Brushes.VK_201_207_214 : Brushes.VK_86_98_112;
                ((TextBlock)((Grid)e).Children[0]).Foreground = isM ? Brushes.VK_58_72_89 : Brushes.VK_White;
            }
        }

        /// <summary>
        /// Escape closes the panel only on key down and only while current is the topmost popup, so
        /// an Escape meant for a popup above it is left alone. Keys then scroll the filters while
        /// there are no results, and the result list otherwise.
        /// </summary>
        static void OnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            if ((e.EventType == CoreAcceleratorKeyEventType.KeyDown) && (Functions.IsTopPopup(current) && (e.VirtualKey == VirtualKey.Escape)))
            {
                e.Handled = true;
                Close(false);
            }
            Functions.ScrollByKey(items.ItemsCollection.Count == 0 ? scr : viewer, e, current);
        }
        /// <summary>
        /// Standalone layout only. After a 250 ms wait, the filter scroll gets a bottom margin
        /// equal to the keyboard height, so its lower filters can be scrolled above the keyboard.
        /// PaneOnHiding2 sets the margin back to 0.
        /// </summary>
        static async void PaneOnShowing2(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            await Task.Delay(250);
            scr.Margin = new Thickness(scr.Margin.Left, scr.Margin.Top, scr.Margin.Right, Functions.GetInputPaneHeight(args.OccludedRect));
        }

        static void PaneOnHiding2(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            scr.Margin = new Thickness(scr.Margin.Left, scr.Margin.Top, scr.Margin.Right, 0);
        }

        /// <summary>
        /// mrg is how far the city picker would reach below the space above the keyboard, at its
        /// full 364 plus a 5 gap: top + 364 + 5 + keyboard - window height. With a window 800 high,
        /// the picker's top at 300 and a keyboard of 300, mrg is 169, so MaxHeight drops from 364
        /// to 195. It subtracts from the current MaxHeight, which PaneOnHiding resets to 364.
        /// </summary>
        static void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            double mrg = (StaticObjects.Window.Height - 5 - ((AdvancedPopup)brdr.Parent).Margin.Top - 364 - Functions.GetInputPaneHeight(InputPane.GetForCurrentView().OccludedRect)) * -1;
            if (mrg > 0)
                brdr.MaxHeight = brdr.MaxHeight - mrg;
            // Below 164 the picker is pushed up instead. In the same window, a top of 400 gives
            // mrg 269 and MaxHeight 95, so psh is 69. The filters' scroll offset then grows by 69,
            // the picker moves up to 331 and MaxHeight goes back to 164.
            if (brdr.MaxHeight < 164)
            {
                double psh = 164 - brdr.MaxHeight;
                scr.UpdateLayout();
                scr.ChangeView(null, scr.VerticalOffset + psh, null, true);
                citys.Margin = new Thickness(citys.Margin.Left, citys.Margin.Top - psh, 0, 0);
                brdr.MaxHeight = brdr.MaxHeight + psh;
            }
        }

        /// <summary>
        /// Restores only the height; a picker that PaneOnShowing moved up keeps its new position.
        /// </summary>
        static void PaneOnHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            brdr.MaxHeight = 364;
        }

        /// <summary>
        /// Searches cities of the selected country for q and fills the picker list with rows. Each
        /// call takes the next city_session and waits 500 ms, so only the last call of a burst
        /// sends a request, and a response arriving after a newer call is dropped. On failure it
        /// retries every 500 ms with the same arguments while is_actual_page holds and no newer
        /// call exists.
        /// </summary>
        static async void GoCitySearch(ItemsView scrv_i, Grid brd, string q, HoverPressed hoverPressed)
        {
            int my_session = ++city_session;
            bool failed = false;
            try
            {
                await Task.Delay(500);
                if (my_session != city_session) return;
                // Sends the selected country item's Tag as the country id. The city box is visible
                // only when a real country is chosen.
                string rsp = await API.database.getCities((string)((ComboBoxItem)country.SelectedItem).Tag, q);
                JToken j = JToken.Parse(rsp)["response"]["items"];
                if (my_session != city_session) return;
                // Typing anything other than the current city's name drops the chosen city. Its
                // items are cleared, so the next search sends no city. If city X is chosen, the
                // query X keeps it, while X plus any extra letter drops it.
                if ((city.Items.Count > 0) && (q != (string)((ComboBoxItem)city.Items[0]).Content))
                {
                    pp.Tag = "";
                    city.Items.Clear();
                    CheckCityNuller();
                }
                // The list and the separator line appear together with the first successful
                // response.
                scrv.Visibility = brd.Visibility = Visibility.Visible;
                scrv_i.ClearItems();
                List<ItemsViewItem> ivi = new List<ItemsViewItem>();
                foreach (JToken i in j)
                {
                    ItemsViewItem ivi_ = new ItemsViewItem { FixedWidth = 265, FixedHeight = 40 };
                    Grid gr = new Grid { Height = 40, Width = 265, IsTapEnabled = true, Background = Brushes.VK_Transparent };
                    TextBlock tb = new TextBlock
                    {
                        Text = (string)i["title"],
                        IsColorFontEnabled = false,
                        Foreground = Brushes.VK_Black,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Margin = new Thickness(14, 13, 14, 0),
                        TextTrimming = TextTrimming.CharacterEllipsis
                    };
                    TextBlock tb_hint = new TextBlock
                    {
                        Foreground = Brushes.VK_139_143_148,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Margin = new Thickness(14, 29, 14, 0)
                    };
                    gr.Children.Add(tb);
                    // A tap on any row other than the current city makes that row the city box's
                    // only item, with the API id as its Tag. The box selects it and the search
                    // reruns. Every tap, including one on the current city, closes the picker.
                    gr.Tapped += (o, e) =>
                    {
                        if (gr.Tag == null)
                        {
                            pp.Tag = "";
                            city.Items.Clear();
                            ComboBoxItem cty = new ComboBoxItem { Content = (string)i["title"], Style = (Style)Application.Current.Resources["ComboBoxItemStyle"], Tag = (string)i["id"] };
                            city.Items.Add(cty);
                            CursorEffect.Set(cty, null);
                            city.SelectedIndex = 0;
                            CheckCityNuller();
                            UpdateResults(sex3, sex1, age1, age2, photos, hoverPressed);
                        }
                        pp.IsOpen = false;
                    };
                    // A row with a Tag, which is the current city, keeps its highlight, because
                    // the hover, leave and press handlers only change rows without one.
                    hoverPressed.Set(gr,
                        e =>
                        {
                            if (gr.Tag == null)
                            {
                                gr.Background = Brushes.VK_240_242_245;
                                tb.Foreground = Brushes.VK_Black;
                                tb_hint.Foreground = Brushes.VK_139_143_148;
                            }
                        },
                        e =>
                        {
                            if (gr.Tag == null)
                            {
                                gr.Background = Brushes.VK_Transparent;
                                tb.Foreground = Brushes.VK_Black;
                                tb_hint.Foreground = Brushes.VK_139_143_148;
                            }
                        },
                        e =>
                        {
                            if (gr.Tag == null)
                            {
                                gr.Background = Brushes.VK_88_133_184;
                                tb.Foreground = Brushes.VK_White;
                                tb_hint.Foreground = Brushes.VK_188_205_224;
                            }
                        });

                    // The row whose id matches the chosen city's Tag gets Tag "" and is drawn
                    // highlighted.
                    if ((city.Items.Count > 0) && ((string)((ComboBoxItem)city.Items[0]).Tag == (string)i["id"]))
                    {
                        gr.Tag = "";
                        gr.Background = Brushes.VK_88_133_184;
                        tb.Foreground = Brushes.VK_White;
                        tb_hint.Foreground = Brushes.VK_188_205_224;
                    }
                    // Entries that carry an "important" field are shown SemiBold.
                    if (i["important"] != null)
                        tb.FontWeight = FontWeights.SemiBold;
                    // A row with an area or a region grows from 40 to 56 and shows a hint line.
                    // The area comes first: area A and region R read "A, R", and a region alone
                    // reads "R".
                    if ((i["region"] != null) || (i["area"] != null))
                    {
                        gr.Children.Add(tb_hint);
                        tb.Margin = new Thickness(14, 9, 14, 0);
                        gr.Height = ivi_.FixedHeight = 56;
                        if (i["area"] != null)
                            tb_hint.Text = (string)i["area"];
                        if (i["region"] != null)
                            tb_hint.Text += (tb_hint.Text != "" ? ", " : "") + (string)i["region"];
                    }
                    ivi_.Content = gr;
                    ivi.Add(ivi_);
                }
                scrv_i.AddItems(ivi);
            }
            catch { failed = true; }
            // Retries only after a failure, and gives up once a newer city search has started.
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                if (my_session != city_session) return;
                GoCitySearch(scrv_i, brd, q, hoverPressed);
            }
        }

        /// <summary>
        /// Rebuilds the relationship list with male ("m") or female wording while keeping the
        /// chosen index, so a status picked before a sex change stays selected in the new wording.
        /// Clearing the items resets SelectedIndex to -1, which is why s is read first. With
        /// nothing selected it falls back to the placeholder.
        /// </summary>
        static void SexChanged(string p)
        {
            int s = relations.SelectedIndex >= 0 ? relations.SelectedIndex : -1;
            // The grey placeholder colour is set here only on the first fill; after that, the
            // SelectionChanged handler keeps the colour in step.
            if (relations.Items.Count == 0)
            {
                relations.Foreground = Brushes.VK_139_143_148;
            }
            relations.Items.Clear();
            ComboBoxItem cntr = new ComboBoxItem { Content = Localizations.ChooseStatus, Style = (Style)Application.Current.Resources["ComboBoxItemStyle"], Foreground = Brushes.VK_139_143_148 };
            relations.Items.Add(cntr);
            Functions.SetupComboBox(
                relations,
                new[] {
                    (p == "m" ? Localizations.NotMarried_M : Localizations.NotMarried_F),
                    Localizations.Dating,
                    (p == "m" ? Localizations.Engaged_M : Localizations.Engaged_F),
                    (p == "m" ? Localizations.Married_M : Localizations.Married_F),
                    (p == "m" ? Localizations.InLove_M : Localizations.InLove_F),
                    Localizations.ItIsComplicated,
                    Localizations.ActivelySearching },
                -1);
            foreach (ComboBoxItem g in relations.Items)
                CursorEffect.Set(g, null);
            relations.SelectedIndex = s >= 0 ? s : 0;
        }

        /// <summary>
        /// One execute call returns two country lists: response[0] asked with need_all, and
        /// response[1] without it. The countries of response[1] go in first, followed by each
        /// country of response[0] whose id is not already present, so no id is added twice. On
        /// failure it retries every 500 ms while is_actual_page holds.
        /// </summary>
        static async void GetCountries()
        {
            bool failed = false;
            try
            {
                string rsp = await API.execute.run("var a=API.database.getCountries({need_all:1,count:1000});var b=API.database.getCountries({count:1000});return[a,b];");
                JToken j = JToken.Parse(rsp)["response"][1]["items"];
                JToken ji = JToken.Parse(rsp)["response"][0]["items"];
                List<string> lst = new List<string>();
                foreach (JToken i in j)
                {
                    lst.Add((string)i["id"]);
                    ComboBoxItem cty = new ComboBoxItem { Content = (string)i["title"], Tag = (string)i["id"], Style = (Style)Application.Current.Resources["ComboBoxItemStyle"] };
                    country.Items.Add(cty);
                    CursorEffect.Set(cty, null);
                }
                foreach (ComboBoxItem i in ji.Where(c => !lst.Contains((string)c["id"])).Select(c =>
                {
                    return new ComboBoxItem { Content = (string)c["title"], Tag = (string)c["id"], Style = (Style)Application.Current.Resources["ComboBoxItemStyle"] };
                }))
                {
                    country.Items.Add(i);
                    CursorEffect.Set(i, null);
                }
                ((ComboBoxItem)country.Items[1]).FontWeight = FontWeights.SemiBold;
            }
            catch { failed = true; }
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                GetCountries();
            }
        }

        /// <summary>
        /// Slides the panel out, left by 345 in the standalone layout or up by 162 in the express
        /// one, and fades right over 400 ms. The popup closes only when the fade completes. Only
        /// can_back, passed by the back button, returns to SearchExpress, and only when the panel
        /// was opened from there, using the saved menu flag and query.
        /// </summary>
        static void Close(bool can_back)
        {
            // Hides the results at once, so nothing shows through while the panel animates out.
            content.Visibility = Visibility.Collapsed;
            if (current.Tag == null)
            {
                Animations.ShowEdgeUI(panel, 345, 0);
                panel.Margin = new Thickness(-345, 0, 0, 0);
            }
            else
            {
                Animations.ShowEdgeUI(panel, 0, 162);
                panel.Margin = new Thickness(0, -162, 0, 0);
            }
            Storyboard sb = Animations.FadeOut(right, 400);
            sb.Completed += (object o, object e) => { if (current != null) current.IsOpen = false; if (from_e & can_back) SearchExpress.Show(show_menu, e_was); };
        }

        /// <summary>
        /// Runs the current search and renders the results. With new_search, used by every filter
        /// change, it starts a fresh Proload and clears the list; with false, used for paging, it
        /// appends at the current offset. Each call bumps session, waits 500 ms and checks again
        /// after the response, so a newer call makes older ones stop without touching the UI. Every
        /// caller passes the same static controls as its arguments.
        /// </summary>
        static async void UpdateResults(RadioButton sexF, RadioButton sexA, ComboBox ageBy, ComboBox ageTo, CheckBox photo, HoverPressed hoverPressed, bool new_search = true)
        {
            int my_session = 0;
            bool failed = false;
            try
            {
                // The content children are read by position, so their order in Show must stay.
                ProgressBar pbr = (ProgressBar)content.Children[0];
                viewer = (ScrollViewer)content.Children[1];
                TextBlock hnt = (TextBlock)content.Children[2];
                my_session = ++session;
                pbr.Visibility = Visibility.Visible;
                if (new_search)
                    proload = new Proload();
                string rels_string = null;
                // Maps the relations index to the value sent: indexes 1 to 4 pass through
                // unchanged, 5 is sent as "7", 6 as "5" and 7 as "6". The placeholder or no
                // selection (-1) sends no value.
                if (relations.SelectedIndex != 0)
                {
                    switch (relations.SelectedIndex)
                    {
                        case 1: rels_string = "1"; break;
                        case 2: rels_string = "2"; break;
                        case 3: rels_string = "3"; break;
                        case 4: rels_string = "4"; break;
                        case 5: rels_string = "7"; break;
                        case 6: rels_string = "5"; break;
                        case 7: rels_string = "6"; break;
                        default: break;
                    }
                }
                await Task.Delay(500);
                if (my_session != session) return;
                string str = null;
                // Community type: index 1 sends "group", 2 "page" and 3 "event". In people mode
                // the type box is null and sends no type.
                if (type != null)
                    switch (type.SelectedIndex)
                    {
                        case 1: str = "group"; break;
                        case 2: str = "page"; break;
                        case 3: str = "event"; break;
                        default: break;
                    }
                // Sex is null when Any is checked; otherwise it is "1" when Female is checked and
                // "2" when it is not. The photo and online flags are sent as "1" or "0". The city
                // comes from the city box's only item.
                string rsp = mode == "people" ? await API.users.search(
                    searcher.Text,
                    partion.ToString(), proload.Offset.ToString(),
                    "photo_100,photo_max,online,occupation",
                    country.SelectedIndex <= 0 ? null : (string)((ComboBoxItem)country.SelectedItem).Tag,
                    city.Items.Count == 0 ? null : (string)((ComboBoxItem)city.Items[0]).Tag,
                    sexA.IsChecked == true ? null : (sexF.IsChecked == true ? "1" : "2"),
                    ageBy.SelectedIndex <= 0 ? null : (string)((ComboBoxItem)ageBy.SelectedItem).Content,
                    ageTo.SelectedIndex <= 0 ? null : (string)((ComboBoxItem)ageTo.SelectedItem).Content,
                    rels_string,
                    photo.IsChecked == true ? "1" : "0",
                    online.IsChecked == true ? "1" : "0"
                ) : await API.groups.search(searcher.Text, str, country.SelectedIndex <= 0 ? null : (string)((ComboBoxItem)country.SelectedItem).Tag,
                    city.Items.Count == 0 ? null : (string)((ComboBoxItem)city.Items[0]).Tag, partion.ToString(), proload.Offset.ToString());
                JToken j = JToken.Parse(rsp)["response"];
                // Checked again after the response, so that a slow older request cannot overwrite
                // the results of a newer one.
                if (my_session != session) return;
                pbr.Visibility = Visibility.Collapsed;
                content.Visibility = Visibility.Visible;
                if (new_search)
                    items.ClearItems();
                counter.Text = "";
                JToken t = j["items"];
                List<ItemsViewItem> ivi = new List<ItemsViewItem>();
                foreach (JToken i in t)
                {
                    #region Visual
                    // Each row keeps the entity's id as its Tag. A tap closes the panel and
                    // navigates to ProfilePage with that id, in either mode.
                    Grid x = new Grid { Width = 360, Height = 120, Background = Brushes.VK_Transparent, IsTapEnabled = true, Margin = new Thickness(10, 10, 0, 0), Tag = (string)i["id"] };
                    BImage img = new BImage(true) { Height = 100, Width = 100, Source = Functions.GetAva(i, "100", mode == "people", false), Margin = new Thickness(10, 10, 0, 0) };
                    TextBlock name = new TextBlock
                    {
                        Text = mode == "people" ? Functions.GetName(i, null) : Functions.ToViewText((string)i["name"]),
                        IsColorFontEnabled = false,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_71_116_168,
                        Margin = new Thickness(120, 11, 10, 0)
                    };
                    StackPanel extra = new StackPanel { Margin = new Thickness(121, 42, 10, 0) };
                    x.Children.Add(img);
                    x.Children.Add(name);
                    x.Children.Add(extra);
                    // Occupation is shown only when the field has content, wrapped to at most two
                    // lines.
                    if ((i["occupation"] != null) && (i["occupation"].HasValues))
                        extra.Children.Add(new TextBlock
                        {
                            Text = Functions.ToViewText((string)i["occupation"]["name"]),
                            IsColorFontEnabled = false,
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            LineHeight = 25,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148,
                            TextWrapping = TextWrapping.Wrap,
                            MaxLines = 2,
                            TextTrimming = TextTrimming.CharacterEllipsis
                        });
                    // The online flag is read only for people. The mobile icon sits beside the
                    // "Online" text through its negative top margin.
                    if (mode == "people" && (int)i["online"] == 1)
                    {
                        extra.Children.Add(new TextBlock
                        {
                            Text = "Online",
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148
                        });
                        if (i["online_mobile"] != null)
                            extra.Children.Add(new Image
                            {
                                Stretch = Stretch.None,
                                Margin = new Thickness(49, -17, 0, 0),
                                Source = ImagesCache.Get("Others/onlineMobile"),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top
                            });
                    }
                    hoverPressed.Set(x,
                        e => { ((Grid)e).Background = Brushes.VK_240_242_245; },
                        e => { ((Grid)e).Background = Brushes.VK_Transparent; },
                        null);
                    CursorEffect.Set(x, null);
                    TiltEffect.Set(x);
                    x.Tapped += (o, e) => { Close(false); StaticObjects.RootFrame.Navigate(typeof(ProfilePage), (string)i["id"]); };
                    #endregion
                    ivi.Add(new ItemsViewItem { FixedWidth = 360, FixedHeight = 120, Content = x });
                }
                // The count taken before appending chooses the animation: the whole viewer enters
                // for the first batch, and later batches animate from index cp.
                int cp = items.ItemsCollection.Count;
                items.AddItems(ivi);
                // The counter shows the total count from the response, not the number of rows
                // loaded so far.
                counter.Text = mode == "people" ? Functions.GetPadegedPhrase((int)j["count"], Localizations.person1, Localizations.person2, Localizations.person1) : Functions.GetPadegedPhrase((int)j["count"], Localizations.community1, Localizations.community2, Localizations.community3);
                counter.Text = Functions.AsLongNumber(counter.Text);
                if (cp == 0)
                {
                    Animations.EnterContent(viewer, 20, 0, false, 1000, 400);
                }
                else
                {
                    Animations.ItemsViewAdding(items, cp);
                }
                // With a page size of 20 and a count of 50, the offset becomes 20, 40 and then 60.
                // Can turns false once 60 is no longer below 50, so three pages load.
                proload.Offset += partion;
                proload.Can = (int)j["count"] > proload.Offset;
                // The hint appears only for an empty result after loading ends, and it animates in
                // only when it was hidden, not on every empty refresh.
                if (items.ItemsCollection.Count == 0 && pbr.Visibility == Visibility.Collapsed)
                {
                    if (hnt.Visibility == Visibility.Collapsed)
                    {
                        hnt.Visibility = Visibility.Visible;
                        Animations.FeatheredEnter(new List<FrameworkElement> { hnt }, false);
                    }
                }
                else
                {
                    hnt.Visibility = Visibility.Collapsed;
                }
            }
            catch { failed = true; }
            // Retries the same request after 500 ms on any failure unless a newer call has
            // started. For a page request the offset stays put, because it only advances after
            // success.
            if (failed && is_actual_page)
            {
                await Task.Delay(500);
                if (my_session != session) return;
                UpdateResults(sexF, sexA, ageBy, ageTo, photo, hoverPressed, new_search);
            }
        }
        /// <summary>
        /// Setting Can to false before the request keeps further scroll events from starting a
        /// second page load. UpdateResults sets Can again from the new offset after success. A
        /// failed page keeps Can false while its retry runs.
        /// </summary>
        static void ViewerOnViewChanged(ProgressBar progress, RadioButton sexF, RadioButton sexA, ComboBox ageBy, ComboBox ageTo, CheckBox photo, HoverPressed hoverPressed)
        {
            if (proload.Can)
            {
                progress.Visibility = Visibility.Visible;
                proload.Can = false;
                UpdateResults(sexF, sexA, ageBy, ageTo, photo, hoverPressed, false);
            }
        }


        /// <summary>
        /// When parameters has more than 15 children, child 15 is shown only while the city box is
        /// visible but empty, that is, a country is chosen and no city is picked. Otherwise it is
        /// hidden.
        /// </summary>
        static void CheckCityNuller()
        {
            if (parameters.Children.Count > 15)
                parameters.Children[15].Visibility = city.Items.Count == 0 && city.Visibility == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
