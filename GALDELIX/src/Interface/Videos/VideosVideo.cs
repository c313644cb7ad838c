/*
 * Builds the fixed-size tiles shown in video lists: one for a single video and one for a video
 * album. Each tile is a Grid, and later code finds its children by index, so the order in which
 * children are added matters. Tapping a video tile opens the media viewer. While the owning page
 * has a selection, the tap instead toggles the tile through OnHolding, as a long or right press
 * does. OnHolding keeps the selected state in the tile's background brush, updates the page's
 * selected list, and rearranges the bottom app bar buttons by selection count. Album tiles can
 * record the album in a caller's list and navigate to the album page.
 */
namespace GALDELIX.Interface.Videos
{
    using Common.Controls;
    using Common.Core;
    using Common.Helpers;
    using MediaView;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using Windows.Foundation;
    using Windows.UI;
    using Windows.UI.Text;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Shapes;

    /// <summary>
    /// Stateless factory; all state lives in the created controls and the pages passed in.
    /// </summary>
    public static class VideosVideo
    {
        /// <summary>
        /// Returns the tile wrapped in an ItemsViewItem. The Grid's children end up as 0 hover
        /// border, 1 image, 2 title, 3 view count, 4 duration badge, 5 selection triangle, 6 check
        /// mark, and OnHolding and the hover callbacks depend on these indices.
        /// </summary>
        public static ItemsViewItem Create(JToken v, AdvancedPage page, bool can_right, HoverPressed hoverPressed, string source = "unknown", bool picker = false)
        {
            // Tag keeps the owner_id and id pair so code holding only the Grid can identify the
            // video.
            var result = new Grid
            {
                Width = 272,
                Height = 206,
                Background = Brushes.VK_White,
                Tag = new[] { (string)v["owner_id"], (string)v["id"] }
            };

            // The negative margin of -2 pulls the 2-pixel border just outside the tile, so showing
            // it on hover does not shift the content.
            result.Children.Add(new Border
            {
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_218_223_229,
                Margin = new Thickness(-2),
                Visibility = Visibility.Collapsed
            });

            // The preview is the placeholder when photo_320 is missing. Otherwise it is photo_640
            // only when the window scale is exactly 180 and that key exists, and photo_320 in
            // every other case.
            var img = new BImage(true)
            {
                Width = 232,
                Height = 115,
                Source = v["photo_320"] != null ? ImagesCache.Get((string)v[StaticObjects.Window.Scale == 180 && v["photo_640"] != null ? "photo_640" : "photo_320"]) : ImagesCache.Get("Holders/video232"),
                Margin = new Thickness(20)
            };
            img.SetBackground(Brushes.VK_Black);
            result.Children.Add(img);

            result.Children.Add(new TextBlock
            {
                Text = Functions.ToViewText((string)v["title"]),
                IsColorFontEnabled = false,
                Foreground = Brushes.VK_71_116_168,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Margin = new Thickness(20, 141, 20, 0),
                TextTrimming = TextTrimming.CharacterEllipsis
            });

            // The view count is cast to int, so the token must hold a number; the three localized
            // strings are handed to GetPadegedPhrase together with it.
            result.Children.Add(new TextBlock
            {
                Text = Functions.GetPadegedPhrase((int)v["views"], Localizations.view1, Localizations.view2, Localizations.view3),
                Foreground = Brushes.VK_139_143_148,
                FontWeight = FontWeights.SemiLight,
                FontSize = 14.667,
                CharacterSpacing = 20,
                Margin = new Thickness(20, 172, 0, 0)
            });

            // Badge placement over the image: the image spans 20 to 135 vertically and ends at x
            // 252, and the badge runs from 106 to 126 with its right edge at 272 - 28 = 244, so it
            // sits inside the image's lower-right corner.
            var grid = new Grid
            {
                Height = 20,
                Background = Brushes.VK_Black.GetOpacity(77),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 106, 28, 0)
            };

            grid.Children.Add(new TextBlock
            {
                Text = Functions.Duration((string)v["duration"], false),
                FontSize = 12,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_White,
                Margin = new Thickness(6, 3, 6, 0)
            });

            result.Children.Add(grid);

            // The badge is collapsed when Duration yields empty text, so no dark empty strip shows
            // over the image.
            if (((TextBlock)grid.Children[0]).Text == "")
            {
                grid.Visibility = Visibility.Collapsed;
            }

            // Child 5, a 48 by 48 right triangle pinned to the top-right corner, is shown only
            // while the tile is selected.
            result.Children.Add(new Polygon
            {
                Fill = Brushes.VK_88_133_184,
                Visibility = Visibility.Collapsed,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Points = new PointCollection { new Point(0, 0), new Point(48, 0), new Point(48, 48) }
            });

            // Child 6, the check mark drawn over the triangle, is shown and hidden together with
            // it by OnHolding.
            result.Children.Add(new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/selected"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 10, 9, 0),
                Visibility = Visibility.Collapsed
            });

            CursorEffect.Set(result);

            TiltEffect.Set(result);

            // The wrapper is 274 by 208, two pixels larger than the 272 by 206 Grid in each
            // direction.
            var item = new ItemsViewItem
            {
                FixedWidth = 274,
                FixedHeight = 208,
                Content = result
            };

            // Picker tiles get no tap or press handlers at all, so they never open the viewer or
            // take part in selection.
            if (!picker)
            {
                result.Tapped += (o, e) =>
                {
                    if (page != null)
                    {
                        // A selection already in progress turns every tap into a toggle. A
                        // VideosPage is toggled without the album flag, and any other page is
                        // treated as a VideosAlbumPage.
                        if ((page is VideosPage ? ((VideosPage)page).selected.Count : ((VideosAlbumPage)page).selected.Count) > 0)
                        {
                            if (page is VideosPage)
                            {
                                OnHolding(page, item);
                                return;
                            }
                            OnHolding(page, item, true);
                            return;
                        }
                    }

                    // Only reached when there is no page or nothing is selected; the caller's
                    // source string is passed through to the viewer.
                    new MediaViewPage().Show((string)v["owner_id"], (string)v["id"], 0, item, "video", null, null, false, "unknown", true, false, source);
                };

                // Without can_right, a selection can only grow from taps once something is already
                // selected.
                if (can_right)
                {
                    new LongRightTapped(result).Holding += (o, e) =>
                    {
                        if (page is VideosPage)
                        {
                            OnHolding(page, item);
                            return;
                        }
                        OnHolding(page, item, true);
                    };
                }
            }

            // Hover and press show child 0, the border, and hide it again afterwards.
            hoverPressed.Set(result, x => { ((Panel)((Grid)x)).Children[0].Visibility = Visibility.Visible; }, x => { ((Panel)((Grid)x)).Children[0].Visibility = Visibility.Collapsed; });

            // The raw JSON token is stored in the Grid's resources under "JSON" so other code can
            // read the video data back from the control.
            result.Resources.Add("JSON", v);

            return item;
        }

        /// <summary>
        /// Album tiles have children 0 bottom strip, 1 hover border, 2 image, 3 title, 4 count. A
        /// null albums list means the album is not recorded and tapping does nothing.
        /// </summary>
        public static Grid CreateAlbum(JToken j, HoverPressed hoverPressed, ref List<JToken> albums)
        {
            // The album whose id is "tagged" is never added to the caller's list, although its
            // tile is still built.
            if (albums != null && (string)j["id"] != "tagged")
            {
                albums.Add(j);
            } 

            var result = new Grid
            {
                Height = 208,
                Width = 272,
                Background = Brushes.VK_White,
                Tag = (string)j["id"]
            };

            result.Children.Add(new Grid
            {
                Background = Brushes.VK_237_242_247,
                Height = 2,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Bottom
            });

            // The top and side margins are -2 and the bottom margin is 0, so the border stays
            // above the 2-pixel strip at the bottom.
            result.Children.Add(new Border
            {
                BorderThickness = new Thickness(2),
                BorderBrush = Brushes.VK_218_223_229,
                Margin = new Thickness(-2, -2, -2, 0),
                Visibility = Visibility.Collapsed
            });

            // Unlike the video tile, an empty photo_320 string also falls back to the placeholder.
            var img = new BImage(true)
            {
                Source = j["photo_320"] != null && (string)j["photo_320"] != "" ? ImagesCache.Get((string)j[StaticObjects.Window.Scale == 180 && j["photo_640"] != null ? "photo_640" : "photo_320"]) : ImagesCache.Get("Holders/video232"),
                Margin = new Thickness(20, 18, 0, 0),
                Height = 115,
                Width = 232
            };
            img.SetBackground(Brushes.VK_Black);
            result.Children.Add(img);

            result.Children.Add(new TextBlock
            {
                Text = Functions.ToViewText((string)j["title"]),
                IsColorFontEnabled = false,
                Foreground = Brushes.VK_71_116_168,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(20, 141, 20, 0)
            });

            result.Children.Add(new TextBlock
            {
                Text = Functions.GetPadegedPhrase((int)j["count"], Localizations.video1, Localizations.video2, Localizations.video3),
                Foreground = Brushes.VK_139_143_148,
                FontWeight = FontWeights.SemiLight,
                FontSize = 14.667,
                CharacterSpacing = 20,
                Margin = new Thickness(20, 172, 0, 0)
            });

            CursorEffect.Set(result);

            TiltEffect.Set(result);

            if (albums != null)
            {
                result.Tapped += (o, e) => {
                    // The first parameter joins owner and album id with an underscore, for example
                    // owner -5 and album 12 give "-5_12", and the second is the display title.
                    StaticObjects.RootFrame.Navigate(typeof(VideosAlbumPage), new[] { (string)j["owner_id"] + "_" + (string)j["id"], Functions.ToViewText((string)j["title"]) });
                };
            }

            // Index 1 is used here because child 0 is the bottom strip.
            hoverPressed.Set(result, x => { ((Panel)((Grid)x)).Children[1].Visibility = Visibility.Visible; }, x => { ((Panel)((Grid)x)).Children[1].Visibility = Visibility.Collapsed; });

            return result;
        }

        /// <summary>
        /// Toggles one video tile in or out of the page's selection and then lays out the app bar
        /// buttons for the new count. The album flag must be true whenever page is not a
        /// VideosPage, because the non-album branches cast page to VideosPage.
        /// </summary>
        public static void OnHolding(AdvancedPage page, ItemsViewItem res, bool album = false)
        {
            Grid result = (Grid)res.Content;
            Visibility v;
            // The selected state is read from the background brush, compared by reference with the
            // shared selection brush, so both assignments below must use the same Brushes
            // instances.
            if (result.Background != Brushes.VK_88_133_184)
            {
                result.Background = Brushes.VK_88_133_184;
                ((TextBlock)result.Children[2]).Foreground = Brushes.VK_White;
                ((TextBlock)result.Children[3]).Foreground = GALDELIX.Common.Core.Brushes.VK_188_205_224;
                // Shows the triangle and check mark (children 5 and 6) and recolors the title and
                // view count (children 2 and 3) for the blue background.
                result.Children[5].Visibility = result.Children[6].Visibility = v = Visibility.Visible;
                (page is VideosPage ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected).Add(res);
                // Sticky keeps the app bar open while items remain selected.
                page.BottomAppBar.IsSticky = page.BottomAppBar.IsOpen = true;
            }
            else
            {
                result.Background = Brushes.VK_White;
                ((TextBlock)result.Children[2]).Foreground = Brushes.VK_71_116_168;
                ((TextBlock)result.Children[3]).Foreground = GALDELIX.Common.Core.Brushes.VK_139_143_148;
                result.Children[5].Visibility = result.Children[6].Visibility = v = Visibility.Collapsed;
                (page is VideosPage ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected).Remove(res);
                // Once the last item is removed, the bar stops being sticky and is closed.
                if ((page is VideosPage ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected).Count == 0)
                {
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
            }

            // On an album page, move and folder delete are shown again on every toggle, and the
            // multi-selection branch below may collapse them.
            if (page is VideosAlbumPage)
            {
                ((VideosAlbumPage)page).btn_move.Visibility = Visibility.Visible;
                ((VideosAlbumPage)page).btn_deleteF.Visibility = Visibility.Visible;
            }

            if ((page is VideosPage ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected).Count > 0)
            {
                // With exactly one item, edit and delete are visible and move and clear take
                // columns 2 and 3. The album layout then moves clear to 4 and puts folder delete
                // in 3.
                if ((page is VideosPage ? ((VideosPage)page).selected : ((VideosAlbumPage)page).selected).Count == 1)
                {
                    var delete = page is VideosPage ? ((VideosPage)page).btn_delete : ((VideosAlbumPage)page).btn_delete;
                    (page is VideosPage ? ((VideosPage)page).btn_edit : ((VideosAlbumPage)page).btn_edit).Visibility = delete.Visibility = v = Visibility.Visible;
                    (page is VideosPage ? ((VideosPage)page).btn_move : ((VideosAlbumPage)page).btn_move).Column = 2;
                    (page is VideosPage ? ((VideosPage)page).btn_clear : ((VideosAlbumPage)page).btn_clear).Column = 3;

                    if (album)
                    {
                        ((VideosAlbumPage)page).btn_clear.Column = 4;
                        ((VideosAlbumPage)page).btn_deleteF.Column = 3;
                    }
                }
                else
                {
                    // With several items, edit and delete are hidden. The album layout also hides
                    // move and folder delete and puts clear in column 0.
                    var delete = page is VideosPage ? ((VideosPage)page).btn_delete : ((VideosAlbumPage)page).btn_delete;
                    (page is VideosPage ? ((VideosPage)page).btn_edit : ((VideosAlbumPage)page).btn_edit).Visibility = delete.Visibility = v = Visibility.Collapsed;

                    if (album)
                    {
                        ((VideosAlbumPage)page).btn_clear.Column = 0;
                        ((VideosAlbumPage)page).btn_move.Visibility = Visibility.Collapsed;
                        ((VideosAlbumPage)page).btn_deleteF.Visibility = Visibility.Collapsed;
                    }
                }

                if (!album)
                {
                    // mode is the number of lists that cannot serve as move targets: 1 when the
                    // page has the with-me list, else 0.
                    int mode = ((VideosPage)page).has_with_me ? 1 : 0;
                    // Move is hidden when the visible list container holds only mode entries, or
                    // whenever more than one item is selected. For example, with has_with_me true
                    // and lists_view collapsed, a lists panel with one child gives 1 == 1 and
                    // hides move.
                    if ((((VideosPage)page).lists_view.Visibility == Visibility.Collapsed && ((VideosPage)page).lists.Children.Count == mode) || (((VideosPage)page).lists_view.Visibility == Visibility.Visible && ((VideosPage)page).lists_view.ItemsCollection.Count == mode || ((VideosPage)page).selected.Count > 1))
                    {
                        ((VideosPage)page).btn_move.Visibility = Visibility.Collapsed;
                        ((VideosPage)page).btn_clear.Column = 2;
                    }
                    else
                    {
                        ((VideosPage)page).btn_move.Visibility = Visibility.Visible;
                    }
                }
            }

            // When move, delete and edit are all hidden on a VideosPage, clear takes the first
            // column.
            if (!album && ((VideosPage)page).btn_move.Visibility == Visibility.Collapsed && ((VideosPage)page).btn_delete.Visibility == Visibility.Collapsed && ((VideosPage)page).btn_edit.Visibility == Visibility.Collapsed)
            {
                ((VideosPage)page).btn_clear.Column = 0;
            }
        }
    }
}
