/*
 * Shows a modal popup listing the sticker packs in StaticObjects.StickersSettings. Each row has a
 * preview image, a title, an author and a link that hides or shows the pack. Show hides the given
 * store popup, builds the overlay, and subscribes to window resizing and the Escape key; closing
 * the popup reopens the store popup with an animation. Active rows come first, and inactive rows
 * sit under a "disabled" heading that is created when needed and removed when its section empties.
 * Toggling a row moves it in the visual list and in StickersSettings in the same way, updates
 * StaticObjects.Stickers items and the page, then calls the store API.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Smiles {
    public sealed class SmilesSettings {
        private readonly HoverPressed hoverPressed = new HoverPressed();

        private AdvancedPopup    popup_settings;
        private Canvas           back_settings;
        private Image            exist_settings;
        private Border           brd_settings;
        private ScrollViewer     viewer_settings;

        /// <summary>
        /// Store whose popup is hidden while this one is open; Show sets it and both close paths
        /// dereference it and then clear it.
        /// </summary>
        private SmilesStore      store;

        /// <summary>
        /// str must not be null because both close paths use it; pps may be null, and then the page
        /// is simply not told about toggles. Any exception while building is swallowed, so the
        /// popup may then fail to open.
        /// </summary>
        public void Show(SmilesPage pps, SmilesStore str) {
            store                = str;
            // The store popup is only hidden here; both close paths set it open again.
            store.popup_store.IsOpen = false;

            try {
                popup_settings   = new AdvancedPopup();

                back_settings    = new Canvas {
                                        Height = StaticObjects.Window.Height,
                                        Width  = StaticObjects.Window.Width,
                                        Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                                        Tag    = true
                                   };

                viewer_settings  = new ScrollViewer {
                                        Style = (Style) Application.Current.Resources["ViewerVertical"],
                                        Height = StaticObjects.Window.Height, Width = StaticObjects.Window.Width
                                   };

                // A transparent background with tapping enabled makes the empty area around the
                // card a tap target, which the backdrop handler treats as a request to close.
                var viewer_content = new Grid {
                                        Background      = Brushes.VK_Transparent,
                                        IsTapEnabled    = true,
                                        Tag             = true
                                   };

                brd_settings     = new Border {
										Width               = 604,
										BorderBrush         = Brushes.GetOpacity(Brushes.VK_Black, 26),
										BorderThickness     = new Thickness(2),
										Background          = Brushes.VK_White,
										VerticalAlignment   = VerticalAlignment.Center,
										HorizontalAlignment = HorizontalAlignment.Center,
										Margin              = new Thickness(0, 30, 0, 30) };

                var grid         = new StackPanel {
                                        Orientation         = Orientation.Vertical,
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        VerticalAlignment   = VerticalAlignment.Top,
                                        Tag                 = true
                                   };

                // Coloured header band whose -79 bottom margin cancels its 79 height, so the title
                // added next overlays the band instead of following it.
                grid.Children.Add(new Grid {
                    VerticalAlignment     = VerticalAlignment.Top,
                    HorizontalAlignment   = HorizontalAlignment.Stretch,
                    Background            = Brushes.VK_93_128_168,
                    Height           = 79,
                    Margin           = new Thickness(0, -1, 0, -79)
                });

                grid.Children.Add(new TextBlock {
					Text       = Localizations.MyStickers,
					FontSize   = 21.333,
					CharacterSpacing = 10,
					FontWeight = FontWeights.Light,
					Foreground = Brushes.VK_White,
					Margin     = new Thickness(28, 29, 0, 23)
				});

                // Heading above the disabled section; it stays null until an inactive pack is met
                // and is shared by every row's tap handler.
                TextBlock hided = null;

                // Relies on active packs preceding inactive ones in StickersSettings, which the
                // reordering below keeps true, so every row after the first inactive one lands
                // under the heading.
                foreach (var s in StaticObjects.StickersSettings) {
                    var p         = s["product"];
                    var stickers = p["stickers"];

                    var st        = new Grid {
											HorizontalAlignment = HorizontalAlignment.Stretch,
											Height         = 89,
											Margin         = new Thickness(28, 0, 28, 0),
											VerticalAlignment   = VerticalAlignment.Top
					                };

                    st.Children.Add(new Grid {
						VerticalAlignment     = VerticalAlignment.Top,
						HorizontalAlignment   = HorizontalAlignment.Stretch,
						Background            = Brushes.VK_225_227_230,
						Height           = 1,
					});

                    st.Children.Add(new Grid {
						Width  = 64,
                        Height = 64,
						HorizontalAlignment = HorizontalAlignment.Left,
						VerticalAlignment   = VerticalAlignment.Top,
						Margin = new Thickness(0, 13, 0, 0), Children = {
							new Image {
								// At a display scale other than 100 the 128 px file is loaded and
								// scaled down into the 64 px box; at 100 the 64 px file is shown
								// unscaled. Only the first sticker id serves as the preview.
								Stretch = StaticObjects.Window.Scale != 100 ? Stretch.Uniform : Stretch.None,
								Height  = 64,
								Source  = ImagesCache.Get((string) stickers["base_url"] + (string) stickers["sticker_ids"][0] + "/" + (StaticObjects.Window.Scale != 100 ? "128" : "64") + ".png", false)
							}
						}
					});

                    st.Children.Add(new TextBlock {
						FontSize   = 21.333,
						CharacterSpacing = 10,
						FontWeight = FontWeights.Light,
						Foreground = Brushes.VK_71_116_168,
						Margin     = new Thickness(73, 20, 0, 0),
						Text       = Functions.ToViewText((string) p["title"], TextWrapping.NoWrap)
					});

                    st.Children.Add(new TextBlock {
						FontSize   = 14.667,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiLight,
						Foreground = Brushes.VK_139_143_148,
						Margin     = new Thickness(73, 51, 0, 0),
						Text       = Functions.ToViewText((string) s["author"], TextWrapping.NoWrap)
					});

                    var link     = (string) Localizations.Hide;

                    if ((int) p["active"] == 0) {
                        link   = Localizations.Show;

                        // The heading is added once, right before the first inactive row, so it
                        // splits the list into two sections.
                        if (hided == null) {
                            hided = new TextBlock {
								Text         = Localizations.DisabledStickers,
								FontSize     = 21.333,
								CharacterSpacing = 10,
								FontWeight   = FontWeights.Light,
								Foreground   = Brushes.VK_139_143_148,
								Margin       = new Thickness(28, 32, 0, 13)
							};

                            grid.Children.Add(hided);
                        }
                    }

                    var setlink = new TextBlock {
						Foreground          = Brushes.VK_71_116_168,
						Margin              = new Thickness(0, 26, 12, 0),
						Text                = link,
						FontSize            = 14.667,
						CharacterSpacing    = 20,
						FontWeight          = FontWeights.SemiBold,
						HorizontalAlignment = HorizontalAlignment.Right
					};

                    st.Children.Add(setlink);

                    CursorEffect.Set(setlink);
                    hoverPressed.Set(setlink, e => setlink.Opacity = 0.8, e => setlink.Opacity = 1, e => setlink.Opacity = 0.4);

                    // The row is moved in the visual list first and the data afterwards; the link
                    // text still holds the old state until later, so both Hide checks below take
                    // the same branch.
                    setlink.Tapped += async delegate {
                        try {
                            if (setlink.Text == Localizations.Hide) {
                                if (hided == null) {
                                    hided = new TextBlock {
                                        Text = Localizations.DisabledStickers,
                                        FontSize = 21.333,
                                        CharacterSpacing = 10,
                                        FontWeight = FontWeights.Light,
                                        Foreground = Brushes.VK_139_143_148,
                                        Margin = new Thickness(28, 32, 0, 13)
                                    };

                                    grid.Children.Add(hided);
                                }

                                grid.Children.Remove(st);
                                // Inserting right after the heading makes a newly hidden pack the
                                // first disabled row.
                                grid.Children.Insert(grid.Children.IndexOf(hided) + 1, st);

                                // Children 0 and 1 are the header band and the title, so the
                                // heading at index 2 means no active row remains above it, and its
                                // top gap shrinks from 32 to 19.
                                if (grid.Children.IndexOf(hided) == 2) hided.Margin = new Thickness(hided.Margin.Left, 19, hided.Margin.Right, hided.Margin.Bottom);
                            }
                            else {
                                // The gap goes back to 32 because the row being shown will sit
                                // above the heading.
                                if (grid.Children.IndexOf(hided) == 2) hided.Margin = new Thickness(hided.Margin.Left, 32, hided.Margin.Right, hided.Margin.Bottom);

                                grid.Children.Remove(st);
                                // Inserting at the heading's index puts the row just before it, as
                                // the last active row.
                                grid.Children.Insert(grid.Children.IndexOf(hided), st);

                                // A heading in last place means the disabled section is empty, so
                                // it is removed and nulled; a later hide recreates it.
                                if (grid.Children.IndexOf(hided) == grid.Children.Count - 1) {
                                    grid.Children.Remove(hided);
                                    hided = null;
                                }
                            }

                            if (setlink.Text == Localizations.Hide) {
                                var itms       = (JArray) StaticObjects.Stickers["items"];
                                // Finds the position in the items array of the entry whose id
                                // matches this pack.
                                var itmx       = itms.Where(x => (string) x["id"] == (string) p["id"]).Select(n => itms.IndexOf(n)).FirstOrDefault();
                                itms.RemoveAt(itmx);

                                if (pps != null) {
                                    pps.UpdateModes(p, false, false);
                                }

                                setlink.Text = Localizations.Show;
                                p["active"]  = 0;

                                // Removing the entry from StickersSettings first keeps the search
                                // below from finding the pack itself.
                                s.Remove();

                                // Reinserts at the first inactive index, or at the end when there
                                // is none, mirroring the visual move. Example: [A active, B
                                // active, C inactive], hide A: after removal [B, C], first
                                // inactive index 1, result [B, A, C].
                                var active   = StaticObjects.StickersSettings.Where(sti => (int) sti["product"]["active"] == 0).Select(sti => ((JArray) StaticObjects.StickersSettings).IndexOf(sti)).DefaultIfEmpty(((JArray) StaticObjects.StickersSettings).Count).First();
                                ((JArray) StaticObjects.StickersSettings).Insert(active, s);

                                // An API failure falls into the empty catch below, and the local
                                // changes stay in place.
                                await API.store.deactivateProduct("stickers", (string) p["id"]);
                            }
                            else Activate(pps, setlink, p, s);
                        }
                        catch {}
                    };

                    grid.Children.Add(st);

                    // This runs after each row, so the heading gets the 19 gap while no active row
                    // precedes it and keeps 32 otherwise.
                    if (grid.Children.IndexOf(hided) == 2) hided.Margin = new Thickness(hided.Margin.Left, 19, hided.Margin.Right, hided.Margin.Bottom);
                }

                exist_settings       = new Image {
                    Stretch             = Stretch.None,
                    Source              = ImagesCache.Get("Others/closeOverlay", false),
                    VerticalAlignment   = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin              = new Thickness(40),
                    Opacity             = 0.4,
                    Tag                 = true
                };

                hoverPressed.Set(exist_settings, e => { exist_settings.Opacity = 0.6;}, e => { exist_settings.Opacity = 0.4;}, e => { exist_settings.Opacity = 0.8;});

                CursorEffect.Set(exist_settings);

                back_settings.Tapped        += (o, e) => {
                    // Only taps on the backdrop, the close icon or the empty content area close
                    // the popup; taps inside the card have other original sources and are ignored.
                    if (Equals(e.OriginalSource, back_settings) || Equals(e.OriginalSource, exist_settings) || Equals(e.OriginalSource, viewer_content)) {
                        popup_settings.IsOpen = false;
                        store.popup_store.IsOpen = true;

                        Animations.PopupInAnimation(store.brd_store);

                        store = null;
                    }
                };

                back_settings.Children.Add(viewer_settings);
                back_settings.Children.Add(exist_settings);

                viewer_settings.Content     = viewer_content;
                popup_settings.Child              = back_settings;
                brd_settings.Child = grid;

                viewer_content.Children.Add(brd_settings);

                popup_settings.IsOpen       = true;

                Animations.PopupInAnimation(brd_settings);

                StaticObjects.Window.Changed += CurrentOnSizeChangedSettings;

                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivatedSettings;
                // The key subscription is dropped on close, so a closed popup no longer reacts to
                // Escape.
                popup_settings.Closed += delegate {
                    Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivatedSettings;
                };

                // Applies the size rules once for the current window; the handler ignores its
                // arguments, so null is fine.
                CurrentOnSizeChangedSettings(null, null);
            } catch {}
        }

        private void DispatcherOnAcceleratorKeyActivatedSettings(CoreDispatcher sender, AcceleratorKeyEventArgs e) {
            // Escape closes the popup only while it is the topmost popup, following the same steps
            // as the tap close.
            if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape && popup_settings != null && Functions.IsTopPopup(popup_settings)) {
                popup_settings.IsOpen      = false;
                store.popup_store.IsOpen   = true;
                
                Animations.PopupInAnimation(store.brd_store);

                store = null;
            }

            // Every accelerator key event, not only Escape, is passed on for keyboard scrolling of
            // the list.
            Functions.ScrollByKey(viewer_settings, e, popup_settings, null);
        }

        private void CurrentOnSizeChangedSettings(object sender, WindowSizeChangedEventArgs e) {
            back_settings.Width             = viewer_settings.Width = StaticObjects.Window.Width;
            back_settings.Height            = viewer_settings.Height = StaticObjects.Window.Height;
            // A left margin of width minus 60 places the close icon near the right edge, since the
            // canvas positions its children from the top-left corner.
            exist_settings.Margin           = new Thickness(back_settings.Width - 60, 40, 0, 0);

            // Windows wider than 804 get a fixed 604-wide card. Narrower ones get a card 4 wider
            // than the window, e.g. 700 gives 704, so its 2 px side borders fall outside the view.
            if (StaticObjects.Window.Width > 804) {
                brd_settings.Width          = 604;
                brd_settings.Margin         = new Thickness(0, 30, 0, 30);
            } else {
                brd_settings.Width          = StaticObjects.Window.Width + 4;
                brd_settings.Margin         = new Thickness(0, 100, 0, 100);
            }
        }

        /// <summary>
        /// Public and static so it can run without an open popup; link and pps may be null. It
        /// marks the pack active, appends it to the items, tells the page, and moves it in
        /// StickersSettings to the end of the active group. The API call comes last and its failure
        /// is ignored.
        /// </summary>
        public static async void Activate(SmilesPage pps, TextBlock link, JToken p, JToken set) {
            var itms                    = (JArray) StaticObjects.Stickers["items"];
            
            p["active"]                 = 1;

            itms.Add(p);

            if (pps != null) pps.UpdateModes(p, true, false);

            if (link != null) link.Text = Localizations.Hide;

            set.Remove();

            // set was removed above, so this is the first remaining inactive index or the count.
            // Example: [B, A inactive, C inactive], activate C: after removal [B, A], index 1,
            // result [B, C, A].
            var active                  = StaticObjects.StickersSettings.Where(sti => (int) sti["product"]["active"] == 0).Select(sti => ((JArray) StaticObjects.StickersSettings).IndexOf(sti)).DefaultIfEmpty(((JArray) StaticObjects.StickersSettings).Count).First();
            ((JArray) StaticObjects.StickersSettings).Insert(active, set);

            try {
                await API.store.activateProduct("stickers", (string) p["id"]);
            } catch {}
        }
    }
}
