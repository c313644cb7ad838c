/*
 * Builds the sticker store overlay in two stages. CreateStore shows a loading popup, fetches the
 * catalog, each section's stock items and the gift catalog in one API.execute script, keeps the
 * result in json and hands over to ShowStore. The store view fills the grid StackPanel with
 * sticker cards through AddSection and CreateSticker, and CurrentOnSizeChangedStore lays the cards
 * out in two columns or one depending on window width. The static BuySet makes the purchase,
 * handles a confirmation round-trip, swaps a card's price button for a check mark and updates the
 * shared sticker lists in StaticObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.Smiles
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using GALDELIX.Common.Controls;
    using GALDELIX.Common.Core;
    using GALDELIX.Common.Helpers;
    using GALDELIX.Common.Services;

    using global::Newtonsoft.Json.Linq;

    using Windows.UI;
    using Windows.UI.Core;
    using Windows.UI.Popups;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Documents;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.Xaml.Shapes;
    using Windows.UI.Xaml.Controls;
    using Windows.UI;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Core;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.Xaml.Input;
    using System.Collections.Generic;
    using Windows.UI.Xaml.Media;
    using GALDELIX.Common.Core;
    using GALDELIX.Common.Controls;
    using Windows.UI.Text;
    using GALDELIX.Common;
    using Windows.UI.Xaml.Controls;

    /// <summary>
    ///     магазин
    /// </summary>
    public sealed partial class SmilesStore
    {
        /// <summary>
        /// Shared helper that attaches hover, leave and press callbacks to the close image, every
        /// card and every section button.
        /// </summary>
        private readonly HoverPressed hoverPressed = new HoverPressed();
        /// <summary>
        /// Banner images resized alongside flip in CurrentOnSizeChangedStore.
        /// </summary>
        private readonly List<BImage> flips = new List<BImage>();
        /// <summary>
        /// Parsed "response" of the execute script: [0] catalog, [1] stock items per section, [2]
        /// gift catalog or an empty array.
        /// </summary>
        private JToken json;
        /// <summary>
        /// Created once per store instance from the Unix time. BuySet appends the product id to it,
        /// so one store instance sends the same key for repeated attempts on the same product.
        /// </summary>
        public readonly string guid = Functions.GetUnixTime();
        /// <summary>
        /// Page that opened the store. It may be null, in which case the gift catalog is not
        /// requested and UpdateModes is skipped after a purchase.
        /// </summary>
        public SmilesPage spgs;
        /// <summary>
        /// Name of the section whose cards are shown. AddSection uses it to skip re-tapping the
        /// active tab and to decide the resting background of a tab.
        /// </summary>
        private string current_sect;

        /// <summary>
        ///     открывает магазин
        /// </summary>
        public async void CreateStore(SmilesPage page)
        {
            // Stored first because the API script built below reads spgs.dialog_uid.
            this.spgs = page;

            // Loading popup, separate from popup_store. ClosePP and the Escape handler act on it.
            this.pp = new AdvancedPopup();

            // Full-window dim layer. Tag = true marks it as a close target for the Tapped handler
            // below.
            var viewer_content = new Grid
            {
                Height = StaticObjects.Window.Height,
                Width = StaticObjects.Window.Width,
                Background = Brushes.VK_6_10_15.GetOpacity(102),
                Tag = true
            };

            // Small white box in the centre that holds the progress ring. ClosePP animates it out
            // as the first child of the overlay.
            var content = new Border
            {
                Width = 100,
                Height = 100,
                BorderBrush = Brushes.VK_Black.GetOpacity(26),
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            // Keeps the overlay sized to the window. Both handlers stay attached after the popup
            // closes, so each checks pp before acting.
            StaticObjects.Window.Changed += this.CurrentOnSizeChanged;

            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += this.DispatcherOnAcceleratorKeyActivated;

            var exist = new Image
            {
                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                Source = ImagesCache.Get("Others/closeOverlay"),

                Tag = true,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 40, 40, 0),
                Opacity = 0.4
            };


            // Hover 0.6, leave 0.4 and press 0.8 opacity on the close image.
            this.hoverPressed.Set(exist, e => exist.Opacity = 0.6, delegate
            {
                exist.Opacity = 0.4;
            }, delegate
            {
                exist.Opacity = 0.8;
            });



            CursorEffect.Set(exist);
            exist.Tapped += (a, b) =>
                    {
                        ClosePP();
                    };

            // Only taps whose original source carries a bool Tag close the popup: the overlay and
            // the close image. Taps on the box or the ring have no such Tag and are ignored.
            viewer_content.Tapped += delegate (object a, TappedRoutedEventArgs b)
            {
                var element = (FrameworkElement)b.OriginalSource;
                // The cast assumes OriginalSource is a FrameworkElement.
                if (element.Tag != null && element.Tag.GetType() == typeof(bool)) ClosePP();
            };

            // Order matters: ClosePP reads Children[0] as the Border.
            viewer_content.Children.Add(content);
            viewer_content.Children.Add(exist);

            this.pp.Child = viewer_content;
            this.pp.IsOpen = true;

            Animations.FadeIn(viewer_content);
            Animations.PopupInAnimation(content);

            // Sizes the overlay once at once, because the Changed handler only fires on later
            // resizes.
            this.CurrentOnSizeChanged(null, null);

            content.Child = new ProgressRing
            {
                Height = 40,
                Width = 40,
                Foreground = global::GALDELIX.Common.Core.Brushes.VK_88_133_184,
                IsActive = true,

                Margin = new Thickness(20),
                MinHeight = 375
            };

            // Makes sure IsOpen is false when the popup is closed from outside.
            this.pp.Closed += (o, e) =>
            {
                if (this.pp != null)
                    this.pp.IsOpen = false;
            };

            try
            {

                // One round-trip: a = sticker catalog, b = stock items for each a.sections[i] in
                // the same order, c = gift catalog for dialog_uid (or [] when there is no page or
                // uid), plus markAsViewed. Only [a,b,c] is returned, and AddSection relies on b's
                // order matching the section order.
                var data = await API.execute.run(@"var a=API.store.getCatalog({type:""stickers"",no_inapp:1,no_inapp:1});var b=[];var i=0;while(i<a.sections.length){b.push(API.store.getStockItems({type:""stickers"",no_inapp:1,section:a.sections[i].name}).items);i=i+1;}var c=" + (this.spgs == null || this.spgs.dialog_uid == null ? "[]" : "API.gifts.getCatalog({user_id:" + this.spgs.dialog_uid + ",filters:\"stickers\",no_inapp:1})") + @";var d=API.store.markAsViewed({type:""stickers"",no_inapp:1});return[a,b,c];");

                // Any failure here, including a missing "response", falls to the catch, which only
                // closes the loading popup.
                this.json = JToken.Parse(data)["response"];
                this.ClosePP();

                // The store was just marked as viewed, so the new-stickers indicator is cleared
                // before the store is shown.
                StaticObjects.NewStickers = null;

                this.ShowStore();
            }
            catch { this.ClosePP(); }
        }

        /// <summary>
        ///     создает стикер в магазине
        /// </summary>
        private void CreateSticker(JToken s, bool last)
        {

            // s is one stock item. Title, id and purchased flag sit under "product", while photo,
            // author, price and "new" sit on s itself.
            var product = s["product"];
            // Card is 296×251. Tag keeps the item. The 20 top margin and 28 left margin are
            // rewritten by CurrentOnSizeChangedStore, which keeps only the bottom margin.
            var st = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 296,
                Height = 251,
                Background = Brushes.VK_White,
                Margin = new Thickness(28, 20, 0, 0),
                Tag = s
            };

            // Children[0]. The 592 photo is used whenever Scale is not 100, for example 140 or
            // 180.
            st.Children.Add(new BImage(true)
            {
                Width = 296,
                Height = 188,
                Source = ImagesCache.Get((string)s["photo_" + (StaticObjects.Window.Scale == 100 ? "296" : "592")])
            });

            // Children[1]: the frame whose BorderBrush the hover callbacks below change by index,
            // so the order of these two Add calls must stay.
            st.Children.Add(new Border
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.VK_Black.GetOpacity(26),
                Margin = new Thickness(-1),
            });

            // Right margin 122 keeps the title clear of the 100-wide price button. It drops to 53
            // once the set is owned and only the check mark sits there.
            var tb1 = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiBold,
                Foreground = Brushes.VK_58_72_89,
                Text = Functions.ToViewText((string)product["title"]),
                TextTrimming = TextTrimming.CharacterEllipsis,

                Margin = new Thickness(15, 200, 122, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            var tb2 = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                Text = Functions.ToViewText((string)s["author"]),
                TextTrimming = TextTrimming.CharacterEllipsis,

                Margin = new Thickness(15, 220, 122, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };


            st.Children.Add(tb1);
            st.Children.Add(tb2);



            // Unowned sets get a price button; owned ones get the check mark.
            if ((int)product["purchased"] == 0)
            {
                var button = new Button
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Style = (Style)Application.Current.Resources["QButtonStyle"],

                    Content = Functions.ToViewText((string)s["price_str"]),
                    Height = 38,
                    Margin = new Thickness(0, 0, 12, 13),
                    Width = 100
                };

                st.Children.Add(button);

                // Registered with handledEventsToo = true because the Button handles its own
                // pointer press. This cancels the card's tilt so pressing the price does not also
                // tilt the card.
                button.AddHandler(UIElement.PointerPressedEvent, new PointerEventHandler((o, e) => TiltEffect.CancelNext(st)), true);

                button.Click += async (o, r) =>
                {
                    // Tells the card's Tapped handler to skip opening the set view for this tap.
                    this.cant_open = true;

                    // Passes the card and text blocks so a successful purchase can restyle this
                    // card in place.
                    await BuySet((string)product["id"], this.guid, st, tb1, tb2, this.spgs, button, s, null);
                };
            }
            else
            {
                
                st.Children.Add(new Image
                {
                    Stretch = Windows.UI.Xaml.Media.Stretch.None,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Source = ImagesCache.Get("Stickers/ok"),
                    Margin = new Thickness(0, 0, 20, 28),
                });

                // Same narrowing BuySet applies after a purchase.
                tb1.Margin = new Thickness(tb1.Margin.Left, tb1.Margin.Top, 53, tb1.Margin.Bottom);
                tb2.Margin = new Thickness(tb2.Margin.Left, tb2.Margin.Top, 53, tb2.Margin.Bottom);
                
            }
            
            // Any "new" key, whatever its value, adds the red "New" badge. The -5 right margin
            // lets it stick past the card edge.
            if (s["new"] != null)
            {
                var new_tag = new Grid
                {
                    Width = 41,
                    Height = 20,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Background = Brushes.VK_244_99_100,
                    Margin = new Thickness(0, 10, -5, 0)
                };

                new_tag.Children.Add(new TextBlock
                {
                    Text = "New",

                    FontSize = 12,
                    FontWeight = FontWeights.SemiBold,
                    CharacterSpacing = 20,
                    Foreground = Brushes.VK_White,
                    Margin = new Thickness(8, 3, 0, 0)
                });
                st.Children.Add(new_tag);
            }

            TiltEffect.Set(st);
            CursorEffect.Set(st);
            // Hover darkens the frame from opacity 26 to 51 and leave restores it; there is no
            // press callback.
            this.hoverPressed.Set(st, delegate (FrameworkElement e)
            {
                (st.Children[1] as Border).BorderBrush = Brushes.VK_Black.GetOpacity(51);
            }, delegate (FrameworkElement e)
            {
                (st.Children[1] as Border).BorderBrush = Brushes.VK_Black.GetOpacity(26);
            }, null);
            // The one-millisecond delay defers the check of cant_open so that a flag set by the
            // price button's Click is seen. When set, the flag is consumed and the tap does not
            // open SmilesSet.
            st.Tapped += async (o, e) =>
            {
                await Task.Delay(1);
                if (this.cant_open)
                {
                    this.cant_open = false;
                    return;
                }
                new SmilesSet().Show(this, s, this.spgs);
            };
            // Cards are appended after the grid's leading children. The layout loops and the
            // section switch treat indexes from 3 on as cards.
            this.grid.Children.Add(st);
            // Adds 7 to the bottom margin of the last card only, as spacing below the list.
            if (last)
                st.Margin = new Thickness(st.Margin.Left, st.Margin.Top, st.Margin.Right, st.Margin.Bottom + 7);
        }

        /// <summary>
        ///     выполняет покупку набора
        /// </summary>
        public static async Task<bool> BuySet(string id, string guid, Panel st, TextBlock tb1, TextBlock tb2, SmilesPage pages, Button button, JToken s, JToken info)
        {
            // Any exception, including a parse failure or a missing error_msg, is swallowed and
            // the method returns false.
            try
            {
                // The fourth argument is guid + id, for example "1700000000" + "42" gives
                // "170000000042". The first call passes null as the last argument.
                var data = await API.store.buyProduct("stickers", id, "1", guid + id, null);

                JToken response;
                response = JToken.Parse(data);

                if (response["error"] != null)
                {
                    // The error text is matched case-insensitively. Errors other than these two
                    // fall through and return false, because "response" is then missing.
                    if (((string)response["error"]["error_msg"]).ToLower().Contains("not enough money"))
                    {
                        await Functions.GetSimpleMessage(Localizations.Long_NoVotes).ShowAsync();
                        return false;
                    }
                    else if (((string)response["error"]["error_msg"]).ToLower() == "confirmation required")
                    {
                        var confirm = false;

                        // Shows the server's confirmation_text with only Confirm and Cancel
                        // buttons. Anything but Confirm returns false without retrying.
                        var dialog = Functions.GetSimpleMessage(Functions.ToViewText((string)response["error"]["confirmation_text"], TextWrapping.Wrap));
                        dialog.Commands.Clear();
                        dialog.Commands.Add(new UICommand(Localizations.Confirm));
                        dialog.Commands.Add(new UICommand(Localizations.Cancel));
                        var _ = await dialog.ShowAsync();

                        if (_ == Localizations.Confirm) confirm = true;

                        if (!confirm) return false;

                        // Retries with the same key, now passing "1" as the last argument, and
                        // checks the new reply below.
                        data = await API.store.buyProduct("stickers", id, "1", guid + id, "1");

                        response = JToken.Parse(data);
                    }
                }

                if (response["response"] != null)
                {
                    response = response["response"];
                    // A purchase counts as successful only when the reply carries a "product".
                    if (response["product"] != null)
                    {
                        // st is null when the caller has no card to update; only the shared state
                        // below is changed then.
                        if (st != null)
                        {
                            // Swaps the price button for the check mark and narrows the text
                            // blocks, matching what CreateSticker builds for owned sets.
                            st.Children.Remove(button);
                            st.Children.Add(new Image
                            {
                                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                HorizontalAlignment = HorizontalAlignment.Right,
                                Source = ImagesCache.Get("Stickers/ok"),
                                Margin = new Thickness(0, 0, 20, 28),
                            });
                            tb1.Margin = new Thickness(tb1.Margin.Left, tb1.Margin.Top, 53, tb1.Margin.Bottom);
                            tb2.Margin = new Thickness(tb2.Margin.Left, tb2.Margin.Top, 53, tb2.Margin.Bottom);
                        }

                        (s["product"] ?? s)["purchased"] = (s["product"] ?? s)["active"] = 1;

                        ((JArray)StaticObjects.Stickers["items"]).Insert(0, s["product"] ?? s);
                        ((JArray)StaticObjects.StickersSettings).Insert(0, info ?? s);

                        if (pages != null)
                            pages.UpdateModes(s["product"] ?? s, true, true);

                        // Removes only the first promoted entry with this id. The break leaves the
                        // loop right after Remove changes the collection being enumerated.
                        foreach (var p in StaticObjects.StickersPromoted.Where(p => (string)p["product"]["id"] == id))
                        {
                            p.Remove();
                            break;
                        }

                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Adds one tab to categories. c is a catalog section, or null for the right-aligned "my
        /// stickers" tab that opens SmilesSettings.
        /// </summary>
        private void AddSection(JToken c)
        {
            // The first section added becomes the active one; its tab gets the highlight at the
            // end of this method.
            if (this.current_sect == null)
                this.current_sect = (string)c["name"];

            // Tag holds the section name, or "settings" for the null tab, and is also stored under
            // the "key" resource. The first tab gets a 28 left margin and later tabs 5.
            var button = new Grid
            {
                Height = 32,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Tag = c != null ? (string)c["name"] : "settings",
                Margin = new Thickness(this.categories.Children.Count == 0 ? 28 : 5, 14, 0, 0)
            };

            button.Resources.Add("key", button.Tag);

            button.Children.Add(new TextBlock
            {
                Text = c != null ? Functions.ToViewText((string)c["title"]) : Localizations.MyStickers,
                FontWeight = FontWeights.SemiBold,
                FontSize = 14.667,
                CharacterSpacing = 20,
                Foreground = Brushes.VK_58_72_89,
                Margin = new Thickness(12, 8, 12, 0)
            });

            this.categories.Children.Add(button);

            // Sections get auto-width columns. The settings tab takes a star column and is pushed
            // to the right edge.
            if (c != null)
                this.categories.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Auto
                });
            else
            {
                this.categories.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                button.HorizontalAlignment = HorizontalAlignment.Right;
                button.Margin = new Thickness(0, 14, 28, 0);
            }

            // On leave, the tab keeps the light highlight only if it is the active section, so the
            // settings tab always returns to transparent.
            this.hoverPressed.Set(button, e => button.Background = Brushes.VK_240_242_245, delegate (FrameworkElement e)
            {
                button.Background = c != null && (string)c["name"] == this.current_sect ?

                    Brushes.VK_240_242_245 : Brushes.VK_Transparent;
            }, delegate (FrameworkElement e)
            {
                button.Background = Brushes.VK_228_231_235;
            });

            // Each tab goes into the column just added for it.
            Grid.SetColumn(button, this.categories.ColumnDefinitions.Count - 1);

            CursorEffect.Set(button);
            button.Tapped += (o, e) =>
            {
                if (c != null)
                {
                    // Re-tapping the active tab does nothing.
                    if (this.current_sect == (string)c["name"])
                        return;

                    this.current_sect = (string)c["name"];

                    foreach (var b in this.categories.Children)
                        (b as Grid).Background = Brushes.VK_Transparent;

                    button.Background = Brushes.VK_240_242_245;

                    // Removes every card, keeping the first three children of grid.
                    while (this.grid.Children.Count > 3)
                        this.grid.Children.RemoveAt(this.grid.Children.Count - 1);

                    // Takes json[1] at the tab's index among the categories children, so tabs must
                    // be added in the same order as the catalog sections.
                    var stickers = this.json[1][this.categories.Children.IndexOf(button)].ToList();

                    // The last card is found by IndexOf, which finds each element's own position
                    // when the items are distinct.
                    foreach (var s in stickers)
                        this.CreateSticker(s, stickers.IndexOf(s) == stickers.Count - 1);

                    // Places the new cards according to the current window width.
                    CurrentOnSizeChangedStore(null, null);
                }
                else
                    new SmilesSettings().Show(this.spgs, this);
            };

            // Highlights the first tab added.
            if (this.categories.Children.Count == 1)
                button.Background = Brushes.VK_240_242_245;
        }

        private void DispatcherOnAcceleratorKeyActivatedStore(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            // Escape closes the store only when popup_store is the topmost popup: the box animates
            // out, and once the backdrop fade finishes the popup is closed and RunDestruction
            // runs.
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == Windows.System.VirtualKey.Escape &&
                this.popup_store != null && Functions.IsTopPopup(this.popup_store))
            {
                Animations.PopupOutAnimation(this.brd_store);

                var sb = Animations.FadeOut(this.back_store);

                sb.Completed += (a, b) =>
                {
                    // popup_store may be gone by the time the fade completes.
                    if (this.popup_store == null) return;
                    this.popup_store.IsOpen = false;
                    this.RunDestruction();
                };
            }
            // Runs for every key event, so other keys can scroll the store.
            Functions.ScrollByKey(this.viewer_store, e, this.popup_store, null);
        }


        /// <summary>
        /// Loading popup from CreateStore. It is not cleared on close, so its handlers keep finding
        /// it.
        /// </summary>
        private AdvancedPopup pp = null;

        private Windows.UI.Xaml.Controls.ScrollViewer viewer_store;
        public AdvancedPopup popup_store;
        private Windows.UI.Xaml.Controls.Canvas back_store;
        private Image exist_store;
        public Border brd_store;
        public StackPanel grid;
        private Grid categories;
        /// <summary>
        /// Set by a card's price button and consumed by that card's Tapped handler.
        /// </summary>
        private bool cant_open;
        private FlipView flip;

        private void CurrentOnSizeChangedStore(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            this.viewer_store.Width = this.back_store.Width = StaticObjects.Window.Width;
            this.viewer_store.Height = this.back_store.Height = StaticObjects.Window.Height;

            // Puts the close image 60 from the right edge.
            this.exist_store.Margin = new Thickness(this.back_store.Width - 60, 40, 0, 0);

            // Above 872 wide, the box is a fixed 672 and cards sit in two columns.
            if (StaticObjects.Window.Width > 872)
            {
                this.brd_store.Width = 672;
                this.brd_store.Margin = new Thickness(0, 30, 0, 30);

                // 229.625 is 668 × 0.34375, the same banner ratio the narrow branch uses.
                this.flip.Height = 229.625;
                foreach (var f in this.flips)
                {
                    f.Width = 668;
                    f.Height = this.flip.Height;
                }

                // Cards start at index 3. Odd indexes go to the left column at 28 with a 20 top
                // margin. Even indexes sit at 344 (28 + 296 + 20) with a -251 top margin, pulling
                // them up level with the previous card, since a card is 251 tall.
                for (var i = 3; i < this.grid.Children.Count; i++)
                {
                    var c = this.grid.Children[i] as FrameworkElement;
                    c.Margin = i % 2 == 0 ? new Thickness(344, -251, 0, c.Margin.Bottom) : new Thickness(28, 20, 0, c.Margin.Bottom);
                }

                return;
            }

            // Narrow layout: the box is 4 wider than the window, so its 2-wide border on each side
            // sits just past the window edges.
            this.brd_store.Width = StaticObjects.Window.Width + 4;
            this.brd_store.Margin = new Thickness(0, 100, 0, 100);

            // For example, an 800-wide window gives an 800 × 275 banner.
            this.flip.Height = StaticObjects.Window.Width * 0.34375;

            foreach (var f in this.flips)
            {
                f.Width = StaticObjects.Window.Width;
                f.Height = this.flip.Height;
            }

            // One centred column: left = (width − 296) / 2, for example (800 − 296) / 2 = 252.
            for (var i = 3; i < this.grid.Children.Count; i++)
            {
                var c = this.grid.Children[i] as FrameworkElement;
                c.Margin = new Thickness((StaticObjects.Window.Width - c.Width) / 2, 20, 0, c.Margin.Bottom);
            }
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // pp outlives the loading popup, so the IsTopPopup check is what stops Escape closing
            // it twice or closing the store.
            if (this.pp == null) return;
                if (args.EventType == CoreAcceleratorKeyEventType.KeyDown && args.VirtualKey == Windows.System.VirtualKey.Escape && Functions.IsTopPopup(this.pp))
                {
                // Marked handled so the same Escape does not reach other handlers.
                args.Handled = true;
                this.ClosePP();
            }
        }

        private void CurrentOnSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            // The loading popup's child is always the overlay grid created in CreateStore.
            var g = (Grid)this.pp.Child;
            g.Height = StaticObjects.Window.Height;
            g.Width = StaticObjects.Window.Width;
        }

        private void ClosePP()
        {
            // Plays the box's pop-out and the overlay fade together, and closes the popup only
            // when the fade completes, so the animation is visible.
            if (this.pp == null) return;
            Animations.PopupOutAnimation((Border)((Grid)this.pp.Child).Children[0]);

          var sb =  Animations.FadeOut(this.pp.Child);

            sb.Completed += (o, e) =>
            {
                if(this.pp != null)
                this.pp.IsOpen = false;
            };
        }
    }
}
