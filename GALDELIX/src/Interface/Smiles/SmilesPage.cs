/*
 * Builds a light-dismiss popup, anchored to a button, that inserts emoji into a text box or sends
 * a sticker id through a callback. Show waits for the sticker list and builds a bottom bar of mode
 * buttons: emoji, store, recent, owned sets, then unpurchased promoted sets. It also builds two
 * scroll areas, the emoji sprite grid and a sticker panel, and only one is visible at a time.
 * SetMode switches between them and records the choice in a static field, so a later Show can
 * reselect the same set. UpdateModes adds or removes a set button on an open instance, and
 * CheckStickers decides whether a set must be offered before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using static GALDELIX.Common.Helpers.Smiles;

namespace GALDELIX.Interface.Smiles
{
    public sealed class SmilesPage
    {
        /// <summary>
        /// Static, so it outlives each popup and holds the act object and button Grid of the last
        /// non-store SetMode; because the Grid belongs to an earlier popup, Show matches it by its
        /// image Tag instead of reusing it.
        /// </summary>
        private static object[] last_mode;

        /// <summary>
        /// Strip of mode buttons inside the horizontal scroller; each child is a Grid whose first
        /// child is an Image tagged with the set id, with the set JSON stored under the resource
        /// key "json".
        /// </summary>
        private StackPanel stickers;

        public AdvancedPopup popup;

        private readonly HoverPressed hoverPressed = new HoverPressed();
        /// <summary>
        /// The highlighted mode button; hover handlers leave it alone so its pressed colour stays,
        /// and SetMode clears its background on every switch, so it must be set before the first
        /// SetMode.
        /// </summary>
        private Grid selected_mode;

        private Grid smiles;

        private Grid modes;

        /// <summary>
        /// Anchor element; SetData measures its on-screen rect to place the popup.
        /// </summary>
        private FrameworkElement basa;

        private ScrollViewer smiles_viewer;

        private ScrollViewer stickers_v;

        private WrapPanel stickers_panel;

        private Action<string> send;

        private TextBox box;

        public string dialog_uid;

        /// <summary>
        /// Builds the whole picker and opens it; a non-null set_id preselects that set's button,
        /// otherwise the last selected set is restored when its button still exists.
        /// </summary>
        public async void Show(FrameworkElement btn, TextBox boxer, Action<string> send_sticker, string set_id)
        {
            // SetData enumerates StaticObjects.Stickers, so this polls every millisecond until it
            // is non-null.
            while (StaticObjects.Stickers == null)
            {
                await Task.Delay(1);
            }

            basa = btn;
            send = send_sticker;
            box = boxer;

            // Light dismiss closes the popup on an outside click, which raises Closed below.
            popup = new AdvancedPopup {IsLightDismissEnabled = true};
            // The 340x260 size must match the values SetData passes to GetPopupMargin.
            Border b = new Border
            {
                Width = 340,
                Height = 260,
                BorderBrush = Brushes.VK_58_72_89,
                BorderThickness = new Thickness(2),
                Background = Brushes.VK_White
            };

            Grid g = new Grid {HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch};

            // The left and right buttons are 40 wide and the separators sit at 39 from each edge,
            // so the scroller below uses 40 side margins to fit between them.
            modes = new Grid
            {
                Height = 40,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = Brushes.VK_245_246_247
            };
            modes.Children.Add(new Grid
            {
                Background = Brushes.VK_229_229_229,
                Height = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, -2, 0, 40)
            });

            // Created with select true so selected_mode is non-null before any SetMode; the "0"
            // badge value means no badge.
            modes.Children.Add(GetModeButton("Stickers/smiles", "smiles", null, HorizontalAlignment.Left, true, "0", null));
            // The store button shows the NewStickers count as a badge unless it is null or "0".
            modes.Children.Add(GetModeButton("Stickers/store", "store", null, HorizontalAlignment.Right, false, StaticObjects.NewStickers, null));
            modes.Children.Add(new Grid
            {
                Background = Brushes.VK_229_229_229,
                Width = 1,
                Height = 25,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(39, 0, 0, 0)
            });
            modes.Children.Add(new Grid
            {
                Background = Brushes.VK_229_229_229,
                Width = 1,
                Height = 25,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 39, 0)
            });

            ScrollViewer v = new ScrollViewer
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(40, 0, 40, 0),
                Style = (Style) Application.Current.Resources["ViewerHorizontal"],
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden
            };

            stickers = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Height = 40,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            modes.Children.Add(v);
            v.Content = stickers;
            // The recent button is always the first strip child; UpdateModes relies on this when
            // it inserts a bought set at index 1.
            stickers.Children.Add(GetModeButton("Stickers/recent", "recent", null));

            // The 42 bottom margin keeps both content areas above the 40px mode bar.
            smiles_viewer = new ScrollViewer
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(0, 0, 0, 42),
                Style = (Style)Application.Current.Resources["ViewerVertical"],
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden
            };

            smiles = new Grid
            {
                Margin = new Thickness(13, 13, 12, 13)
            };
            smiles_viewer.Content = smiles;

            // Starts collapsed because the emoji view is the default; SetMode and Closed flip the
            // two visibilities.
            stickers_v = new ScrollViewer
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(0, 0, 0, 42),
                Style = (Style)Application.Current.Resources["ViewerVertical"],
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
                Visibility = Visibility.Collapsed
            };
            stickers_panel = new WrapPanel {Orientation = Orientation.Horizontal, Margin = new Thickness(13)};
            stickers_v.Content = stickers_panel;

            // Window-level key handler is attached per Show and detached in Closed, so repeated
            // Shows do not stack handlers after each close.
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated2;

            g.Children.Add(modes);
            g.Children.Add(smiles_viewer);
            g.Children.Add(stickers_v);

            b.Child = g;
            popup.Child = b;

            // SetData is not awaited, but its button-adding loops run synchronously before its
            // first await, so the set buttons exist when the set_id search below runs.
            SetData();
            // InitSmiles yields after each row, so emoji cells fill in progressively after the
            // popup opens.
            InitSmiles();

            // On close the picker resets to the emoji view and scrolled-to-top, and stops
            // taking the window's keys.
            popup.Closed += (sender, args) =>
            {
                smiles_viewer.ChangeView(null, 0, null, true);
                stickers_v.ChangeView(null, 0, null, true);
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated2;

                smiles_viewer.Visibility = Visibility.Visible;
                stickers_v.Visibility = Visibility.Collapsed;
            };

            if (set_id != null)
            {
                JToken act = null;
                Grid mt = null;
                // Every strip child comes from GetModeButton, so the Grid cast holds; the recent
                // button has a null Tag and never matches.
                foreach (Grid t in stickers.Children)
                {
                    FrameworkElement im = (FrameworkElement)t.Children[0];
                    string s = (string) im.Tag;
                    if (s != null && s == set_id)
                    {
                        act = (JToken) im.Resources["json"];
                        mt = t;
                        break;
                    }
                }

                // If no button carries that id, nothing is selected and the emoji view stays.
                if (mt != null) SetMode(act, mt);
            }
            else if (last_mode != null)
            {
                // Finds a strip Grid whose first child is an Image whose Tag equals the Tag of the
                // stored button's first child, then reapplies the stored act to it.
                Grid t = stickers.Children.Where(m => m.GetType() == typeof(Grid)).Cast<Grid>().FirstOrDefault(x => x.Children.Count > 0 && x.Children[0].GetType() == typeof(Image) && (string) ((FrameworkElement)((Grid)last_mode[1]).Children[0]).Tag == (string)((FrameworkElement)x.Children[0]).Tag);
                if (t != null) SetMode(last_mode[0], t);
            }
        }

        /// <summary>
        /// Key scrolling always targets the emoji viewer, even while the sticker panel is visible.
        /// </summary>
        private void DispatcherOnAcceleratorKeyActivated2(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            Functions.ScrollByKey(smiles_viewer, args, popup);
        }

        /// <summary>
        /// Lays a single sprite image over a grid of transparent 31x30 tap cells, ten per row, one
        /// cell per key of Base.
        /// </summary>
        private async void InitSmiles()
        {
            BitmapImage sprite = ImagesCache.Get("Smiles/sprite");
            Image im = new Image {VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(7), IsHitTestVisible = false};
            // At a non-100 scale the sprite bypasses the image cache and is drawn into a fixed
            // 295x1576 box; at 100 it is shown at its natural size.
            if (StaticObjects.Window.Scale != 100)
            {
                sprite.CreateOptions = Windows.UI.Xaml.Media.Imaging.BitmapCreateOptions.IgnoreImageCache;
                im.Stretch = Stretch.Fill;
                im.Height = 1576;
                im.Width = 295;
            }
            else im.Stretch = Stretch.None;
            im.Source = sprite;
            // Each cell is inserted at Count-1, so the sprite remains the last child and draws
            // above the cells; since it is not hit-testable, taps pass through to the cell under
            // it.
            smiles.Children.Add(im);

            // Column and row of the next cell; for the 13th key x=2 and y=1, giving a margin of
            // (62, 30).
            int x = 0, y = 0;
            foreach (string s in Base.Keys)
            {
                Canvas sm = new Canvas
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Height = 30,
                    Width = 31,
                    Background = Brushes.VK_Transparent,
                    IsTapEnabled = true
                };
                // Inserts the key at the caret, adding a space before it unless the caret follows
                // a space or starts the text, and after it unless a space already follows.
                // Inserting X at the end of "ab" gives "ab X ".
                sm.Tapped += (o, e) =>
                {
                    int i = box.SelectionStart;
                    string st = "";
                    if (box.SelectionStart > 0 && box.Text[box.SelectionStart - 1] != ' ') st = " ";
                    st += s;
                    if (box.SelectionStart == box.Text.Length || box.Text[box.SelectionStart] != ' ') st += " ";
                    box.Text = box.Text.Insert(i, st);
                    box.SelectionStart = i + st.Length + 1;
                };
                sm.Margin = new Thickness(x * 31, y * 30, 0, 0);
                CursorEffect.Set(sm);
                smiles.Children.Insert(smiles.Children.Count - 1, sm);
                hoverPressed.Set(sm, e => sm.Background = Brushes.VK_230_231_232, e => sm.Background = Brushes.VK_Transparent, e => sm.Background = Brushes.VK_217_217_222);

                // Stops once the grid holds 529 children, the sprite plus 528 cells, even if Base
                // has more keys.
                if (smiles.Children.Count == 529) break;
                x++;
                if (x != 10) continue;
                x = 0;
                y++;
                // Yields to the UI thread after each full row of ten.
                await Task.Delay(1);
            }
        }

        /// <summary>
        /// Adds owned set buttons, then promoted ones not yet purchased, so promoted buttons always
        /// trail owned ones; then it positions and opens the popup.
        /// </summary>
        private async void SetData()
        {
            foreach (JToken i in StaticObjects.Stickers["items"])
            {
                // The thumbnail URL is base_url + "thumb_44.png" at a non-100 scale, else
                // "thumb_22.png"; the set's "stickers" token becomes the act that SetMode reads
                // base_url and sticker_ids from.
                stickers.Children.Add(GetModeButton((string) i["base_url"] + "thumb_" + (StaticObjects.Window.Scale != 100 ? "44" : "22") + ".png", i["stickers"], (string) i["id"], HorizontalAlignment.Left));
            }
            foreach (JToken i in StaticObjects.StickersPromoted)
            {
                JToken i2 = i["product"];
                // Passing the promotion token marks the button as promoted: it is drawn dimmed,
                // and a tap opens SmilesSet instead of switching mode.
                if ((int) i2["purchased"] != 1) stickers.Children.Add(GetModeButton((string) i2["base_url"] + "thumb_" + (StaticObjects.Window.Scale != 100 ? "44" : "22") + ".png", i2["stickers"], (string) i2["id"], HorizontalAlignment.Left, false, "0", i));
            }

            // The popup is measured and opened only after Functions.WaitForPaneClosing completes.
            await Functions.WaitForPaneClosing();

            popup.Margin = Functions.GetPopupMargin(340, 260, Functions.GetRealRect(basa), ref popup);

            popup.IsOpen = true;
        }

        /// <summary>
        /// Builds a 40x40 mode button; id goes into the image Tag and act into the image's "json"
        /// resource, which the lookups in Show and UpdateModes read back.
        /// </summary>
        private Grid GetModeButton(string icon, object act, string id, HorizontalAlignment left = HorizontalAlignment.Left, bool select = false, string redPoint = "0", JToken promoted = null)
        {
            Grid result = new Grid
            {
                Height = 40,
                Width = 40,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                HorizontalAlignment = left,
                VerticalAlignment = VerticalAlignment.Top,
                Tag = true
            };

            Image img = new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get(icon, false),
                Tag = id,
                Opacity = promoted != null ? 0.4 : 1
            };


            // This resource key is how both the tap handler and UpdateModes tell promoted buttons
            // apart.
            if (promoted != null)
            {
                result.Resources.Add("promoted", true);
            }

            // Set thumbnails are remote png URLs and get a 22px height; at a non-100 scale the
            // 44px thumbnail is scaled uniformly into it.
            if (icon.Contains(".png"))
            {
                img.Stretch = StaticObjects.Window.Scale != 100 ? Stretch.Uniform : Stretch.None;
                img.Height = 22;
            }
            result.Children.Add(img);

            if (act != null) img.Resources.Add("json", act);

            CursorEffect.Set(result);
            result.Tapped += (o, e) =>
            {
                if (!result.Resources.ContainsKey("promoted"))
                    SetMode(act, result);
                else new SmilesSet().Show(null, promoted, this);
            };
            hoverPressed.Set(result, e =>
            {
                if (selected_mode != result)
                {
                    result.Background = Brushes.VK_230_231_232;
                }
            }, e =>
            {
                if (selected_mode != result)
                {
                    result.Background = Brushes.VK_Transparent;
                }
            }, e =>
            {
                if (selected_mode != result)
                {
                    result.Background = Brushes.VK_217_217_222;
                }
            });
            if (select)
            {
                selected_mode = result;
                result.Background = Brushes.VK_217_217_222;
            }

            // The badge is built as a Border and added last, which is what SetMode checks for when
            // it removes the store badge.
            if (redPoint != null && redPoint != "0")
            {
                Border p = new Border
                {
                    Height = 15,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    BorderBrush = Brushes.VK_245_246_247,
                    BorderThickness = new Thickness(1),
                    Margin = new Thickness(0, 6, 4, 0)
                };
                Grid g = new Grid
                {
                    Height = 13,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Background = Brushes.VK_244_99_100
                };
                g.Children.Add(new TextBlock
                {
                    FontSize = 10,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = Brushes.VK_White,
                    Text = redPoint,
                    Margin = new Thickness(3, 1, 3, 0)
                });
                p.Child = g;

                result.Children.Add(p);
            }
            return result;
        }

        /// <summary>
        /// Switches the visible content to match act: the strings "smiles", "recent" or "store", or
        /// a set JSON token.
        /// </summary>
        private void SetMode(object act, Grid mt)
        {
            // Reselecting the active button does nothing, so its sticker panel is not rebuilt.
            if (selected_mode == mt) return;
            // The store opens its own view without changing the selection or last_mode; its badge,
            // the last child when it is a Border, is removed first.
            if (act.GetType() == typeof(string) && (string) act == "store")
            {
                if (mt.Children.Last().GetType() == typeof(Border)) mt.Children.RemoveAt(mt.Children.Count - 1);
                new SmilesStore().CreateStore(this);
                return;
            }


            last_mode = new object[] {act, mt};
            // Relies on selected_mode already being set, which the initially selected emoji button
            // ensures.
            selected_mode.Background = Brushes.VK_Transparent;
            mt.Background = Brushes.VK_217_217_222;
            selected_mode = mt;

            if (act.GetType() == typeof(string))
            {
                switch ((string) act)
                {
                    // Only swaps visibility; the emoji grid is built once in InitSmiles and never
                    // rebuilt.
                    case "smiles":
                        smiles_viewer.Visibility = Visibility.Visible;
                        stickers_v.Visibility = Visibility.Collapsed;
                        return;
                    case "recent":
                        stickers_panel.Children.Clear();
                        smiles_viewer.ChangeView(null, 0, null, true);
                        stickers_v.ChangeView(null, 0, null, true);

                        smiles_viewer.Visibility = Visibility.Collapsed;
                        stickers_v.Visibility = Visibility.Visible;

                        // If RecentStickers or its fields are missing or malformed, the exception
                        // is swallowed and the panel stays empty or partial.
                        try
                        {
                            JToken ids = StaticObjects.RecentStickers["sticker_ids"];
                            string base_url = (string) StaticObjects.RecentStickers["base_url"];

                            foreach (JToken i in ids)
                            {
                                string id = (string) i;
                                CreateSticker(base_url, id);
                            }
                        }
                        catch
                        {
                            // ignored
                        }

                        return;
                }
            }
            else
            {
                // A set token supplies base_url and sticker_ids; the panel is cleared and both
                // viewers are scrolled to the top before the stickers are added.
                JToken ts = (JToken) act;
                stickers_panel.Children.Clear();
                smiles_viewer.ChangeView(null, 0, null, true);
                stickers_v.ChangeView(null, 0, null, true);

                smiles_viewer.Visibility = Visibility.Collapsed;
                stickers_v.Visibility = Visibility.Visible;

                string base_url = (string) ts["base_url"];
                foreach (JToken i in ts["sticker_ids"])
                {
                    string id = (string) i;
                    CreateSticker(base_url, id);
                }
            }
        }

        /// <summary>
        /// Adds one tappable 77x78 sticker cell; the image URL is base_url + id + "/64.png", or
        /// "/128.png" at a non-100 scale. With base_url "u/", id "7" and scale 150 that gives
        /// "u/7/128.png".
        /// </summary>
        private void CreateSticker(string base_url, string id)
        {
            Grid grid = new Grid
            {
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Height = 78,
                Width = 77,
                Children =
                {
                    new Image
                    {
                        Stretch = StaticObjects.Window.Scale != 100 ? Stretch.Uniform : Stretch.None,
                        Height = 64,
                        Source = ImagesCache.Get(base_url + id + "/" + (StaticObjects.Window.Scale != 100 ? "128" : "64") + ".png")
                    }
                }
            };
            stickers_panel.Children.Add(grid);
            CursorEffect.Set(grid);
            grid.Tapped += (o, e) =>
            {
                popup.IsOpen = false;
                // Drops the last recent id and puts this one first, so the list length stays the
                // same unless it was empty; an id already in the list is not removed first.
                JArray ts = (JArray) StaticObjects.RecentStickers["sticker_ids"];
                if (ts.Count > 0) ts.RemoveAt(ts.Count - 1);
                ts.Insert(0, id);
                send(id);
            };
            hoverPressed.Set(grid, e => grid.Background = Brushes.VK_230_231_232, e => grid.Background = Brushes.VK_Transparent, e => grid.Background = Brushes.VK_217_217_222);
        }

        public readonly Dictionary<string, bool> stickers_gifts = new Dictionary<string, bool>();

        /// <summary>
        /// Removes a set button when add is false; when buy is true it removes the existing button
        /// first, then adds the owned one, selects it and shows its stickers.
        /// </summary>
        public void UpdateModes(JToken data, bool add, bool buy)
        {
            // The non-short-circuit | evaluates both flags; the removal runs for a removal or a
            // purchase, not for a plain add.
            if (!add | buy)
            {
                // Removes only the first strip button whose image Tag equals the data id.
                foreach (UIElement i in from UIElement s in stickers.Children where ((Grid) s).Children.Count > 0 let t = (FrameworkElement) ((Grid) s).Children[0] where (string) t.Tag == (string) data["id"] select s)
                {
                    stickers.Children.Remove(i);
                    break;
                }
            }

            if (!add) return;
            Grid g = GetModeButton((string) data["base_url"] + "thumb_" + (StaticObjects.Window.Scale != 100 ? "44" : "22") + ".png", data["stickers"], (string) data["id"]);
            if (buy)
            {
                stickers.Children.Insert(1, g);
                stickers_v.ChangeView(0, null, null);
                SetMode(data["stickers"], g);
            }
            else
            {
                // Counts leading non-promoted buttons, so an added set lands before the first
                // promoted one: for recent, A, B, P it returns 3.
                int p = stickers.Children.Cast<FrameworkElement>().TakeWhile(s => !s.Resources.ContainsKey("promoted")).Count();
                stickers.Children.Insert(p, g);
            }
        }

        /// <summary>
        /// Returns true, after trying to show the set's store page, when set_id is non-null and no
        /// settings entry has that product id with active equal to 1; otherwise it returns false.
        /// </summary>
        public static async Task<bool> CheckStickers(string set_id)
        {
            if (set_id != null && StaticObjects.StickersSettings.All(s => set_id != (string) s["product"]["id"] || (int) s["product"]["active"] != 1))
            {
                try
                {
                    string response = await API.store.getStockItems("stickers", set_id, "1");
                    // Only the first returned item is shown; a failed request or parse is
                    // swallowed and true is still returned.
                    JToken match = JToken.Parse(response)["response"]["items"][0];
                    new SmilesSet().Show(null, match, null);
                }
                catch
                {
                    // ignored
                }
                return true;
            }
            return false;
        }
    }
}
