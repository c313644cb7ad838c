/*
 * Builds the tiles for a photo section: album tiles (one wide cover or three small covers, a
 * title, a photo count, and a hidden selection triangle and check mark) and photo tiles (one image
 * with a hidden selection border, triangle and check mark). A tap either opens the album page or
 * the photo viewer, or, while the owning page already has a selection, toggles that tile's
 * selection; some tiles also toggle on a long or right tap. Selected tiles are kept in the page's
 * `selected` list, and the bottom bar's buttons are shown, hidden or moved to other columns by how
 * many tiles are selected. The toggle methods find their elements by position from the end of the
 * grid's children, so the order in which children are added is part of the contract.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;

namespace GALDELIX.Interface.Photos
{
    public static class PhotosObjects
    {
        /// <summary>
        /// Returns exactly three images: every slot starts as the small album placeholder and slot
        /// i is replaced by item i's picture, so with two items the third slot stays a placeholder.
        /// Items are written by index, so `items` is expected to hold no more than three entries.
        /// </summary>
        public static BitmapImage[] GetCovers(JToken items)
        {
            var list = new BitmapImage[3];
            // The chained assignment makes all three slots hold the same cached placeholder
            // object.
            list[0] =
            list[1] =
            list[2] = ImagesCache.Get("Holders/album115");
            for (var i = 0; i < items.Count(); i++)
            {
                var sz = items[i]["sizes"];
                // The "x" size code is requested whenever the window scale is not 100, and "m"
                // otherwise; the first value `GetSize` returns is used as the cache key.
                list[i] = ImagesCache.Get(Functions.GetSize(sz, StaticObjects.Window.Scale != 100 ? "x" : "m")[0]);
            }
            return list;
        }

        /// <summary>
        /// The layout is chosen by `covers.Length`: exactly one cover gives a tall tile with one
        /// 345×172 image, and anything more gives three 115-wide thumbnails. For one cover the grid
        /// is 200 + 64 = 264 high, the title sits at 136 + 64 = 200 and the count at 167 + 64 =
        /// 231. For three covers they are 200, 136 and 167.
        /// </summary>
        public static ItemsViewItem GetAlbum(string title, int count, BitmapImage[] covers, string id, PhotosPage page, JToken json = null)
        {
            var result = new Grid
            {
                Background = Brushes.VK_White,
                Height = 200 + (covers.Length == 1 ? 64 : 0),
                Width = 385,
                Tag = id
            };
            var children = result.Children;
            // The hover frame's -2 margin draws its 2-pixel border just outside the grid. Its Tag
            // carries the album's JSON.
            var pic_hover = new Border
            {
                BorderBrush = Brushes.VK_218_223_229,
                BorderThickness = new Thickness(2),
                Margin = new Thickness(-2),
                Visibility = Visibility.Collapsed,
                Tag = json
            };
            children.Add(pic_hover);
            // This branch reads indexes 0–2, so any array longer than one must hold at least three
            // covers, as `GetCovers` always returns.
            if (covers.Length > 1)
            {
                // The thumbnails start at x = 20, 135 and 250, each 115 pixels after the previous
                // one, so they sit edge to edge across the 385-wide grid.
                children.Add(new BImage(true)
                {
                    Margin = new Thickness(20),
                    Stretch = Stretch.UniformToFill,
                    Source = covers[0],
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Height = 108,
                    Width = 115
                });
                children.Add(new BImage(true)
                {
                    Margin = new Thickness(135, 20, 0, 0),
                    Stretch = Stretch.UniformToFill,
                    Source = covers[1],
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Height = 108,
                    Width = 115
                });
                children.Add(new BImage(true)
                {
                    Margin = new Thickness(250, 20, 0, 0),
                    Stretch = Stretch.UniformToFill,
                    Source = covers[2],
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Height = 108,
                    Width = 115
                });
            }
            else
            {
                var cover = new BImage(true)
                {
                    Margin = new Thickness(20),
                    Source = covers[0],
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Height = 172,
                    Width = 345
                };
                children.Add(cover);
                // A single cover whose URI contains "noalbum" is swapped for the larger
                // placeholder. This reads `UriSource`, so the cover must have been created from a
                // URI.
                if (covers[0].UriSource.OriginalString.Contains("noalbum"))
                {
                    cover.Source = ImagesCache.Get("Holders/album345");
                }
            }
            // Title and count must stay fourth- and third-from-last children, because `OnHolding`
            // recolours them as `count - 4` and `count - 3`.
            children.Add(new TextBlock
            {
                Text = title,
                IsColorFontEnabled = false,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Margin = new Thickness(20, 136 + (covers.Length == 1 ? 64 : 0), 20, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,
                Foreground = Brushes.VK_71_116_168
            });
            children.Add(new TextBlock
            {
                Text = Functions.GetPadegedPhrase(count, Localizations.photo1, Localizations.photo2, Localizations.photo3),
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Margin = new Thickness(20, 167 + (covers.Length == 1 ? 64 : 0), 20, 0),
                Foreground = Brushes.VK_139_143_148
            });
            // The triangle and the check mark below must remain the last two children; `OnHolding`
            // shows and hides them as `count - 2` and `count - 1`.
            children.Add(new Polygon
            {
                Fill = Brushes.VK_88_133_184,
                Visibility = Visibility.Collapsed,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Points = {
                    new Windows.Foundation.Point(0, 0),
                    new Windows.Foundation.Point(48, 0),
                    new Windows.Foundation.Point(48, 48)
                }
            });
            children.Add(new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/selected"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 10, 9, 0),
                Visibility = Visibility.Collapsed
            });
            TiltEffect.Set(result);
            CursorEffect.Set(result, null);
            (page != null ? page.hoverPressed : new HoverPressed()).Set(result, e =>
            {
                pic_hover.Visibility = Visibility.Visible;
            }, e =>
            {
                pic_hover.Visibility = Visibility.Collapsed;
            });
            // 266 fits the 264-high single-cover grid; three-cover tiles are cut to 202 further
            // down.
            var item = new ItemsViewItem
            {
                FixedHeight = 266,
                FixedWidth = 387,
                Content = result
            };
            if (page != null)
            {
                // Taps are handled only when a page is given. While anything is selected, a tap
                // toggles selection instead of navigating, so selection mode continues with plain
                // taps.
                result.Tapped += (object o, TappedRoutedEventArgs e) =>
                {
                    if (page.selected.Count > 0)
                    {
                        OnHolding(item, page);
                    }
                    else
                    {
                        // The album page receives the title, the page's `uid` and the album id, in
                        // that order.
                        StaticObjects.RootFrame.Navigate(typeof(PhotosAlbumPage), new string[] { title, page.uid, id });
                    }
                };
            }
            // Three-cover tiles get the shorter height and no long-press selection. Only
            // single-cover tiles on a page whose `uid` equals the signed-in user's id can enter
            // selection by a long or right tap.
            if (covers.Length > 1)
            {
                item.FixedHeight = 202;
            }
            else if (page != null && page.uid == API.UserId)
            {
                new LongRightTapped(result).Holding += (object o, RoutedEventArgs e) =>
                {
                    OnHolding(item, page);
                };
            }
            return item;
        }

        /// <summary>
        /// Toggles an album tile's selection. The current state is read from the grid's background,
        /// compared by reference, so the selected state is recognised only when it is the same
        /// brush object assigned here. Selecting turns the tile blue, recolours the text and shows
        /// the triangle and check mark, adds the tile to `selected`, and opens the bottom bar as
        /// sticky. Deselecting undoes each step, and when the list empties the bar is unstuck and
        /// the bars are closed.
        /// </summary>
        public static void OnHolding(ItemsViewItem res, PhotosPage page)
        {
            var grid = res.Content;
            var count = grid.Children.Count;
            if (grid.Background != Brushes.VK_88_133_184)
            {
                grid.Background = Brushes.VK_88_133_184;
                (grid.Children[count - 4] as TextBlock).Foreground = Brushes.VK_White;
                (grid.Children[count - 3] as TextBlock).Foreground = Brushes.VK_188_205_224;
                grid.Children[count - 2].Visibility =
                grid.Children[count - 1].Visibility = Visibility.Visible;
                page.selected.Add(res);
                page.BottomAppBar.IsSticky = page.BottomAppBar.IsOpen = true;
            }
            else
            {
                grid.Background = Brushes.VK_White;
                (grid.Children[count - 4] as TextBlock).Foreground = Brushes.VK_71_116_168;
                (grid.Children[count - 3] as TextBlock).Foreground = Brushes.VK_139_143_148;
                grid.Children[count - 2].Visibility =
                grid.Children[count - 1].Visibility = Visibility.Collapsed;
                page.selected.Remove(res);
                if (page.selected.Count == 0)
                {
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
            }
            // Edit and delete apply to exactly one album. With one selected they show and the
            // clear button moves to column 2; with none or several they hide and clear returns to
            // column 0.
            if (page.selected.Count == 1)
            {
                page.btn_edit.Visibility =
                page.btn_delete.Visibility = Visibility.Visible;
                (page.btn_clear.Column) = 2;
                return;
            }
            page.btn_edit.Visibility =
            page.btn_delete.Visibility = Visibility.Collapsed;
            (page.btn_clear.Column) = 0;
        }

        /// <summary>
        /// Child order is hover frame (0), image (1), then the selection border, triangle and check
        /// mark as the last three, which `OnHoldingPhoto` indexes from the end. The Tag copies
        /// `file[0]` to `file[2]`, so `file` needs at least three entries.
        /// </summary>
        public static ItemsViewItem GetPhoto(string oid, string ids, BitmapImage src, string[] file, HoverPressed hoverPressed, bool can_right, PhotosAlbumPage page, ItemsView list, string owner_id, string album_id, AdvancedPage parent, JToken json, bool picker = false, bool bookmarks = false)
        {
            var item = new ItemsViewItem
            {
                FixedWidth = 267,
                FixedHeight = 200
            };
            var cnt = new Grid
            {
                Width = 267,
                Height = 200,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Tag = new string[] { oid, ids, file[0], file[1], file[2] }
            };
            var pic_hover = new Border
            {
                BorderBrush = Brushes.VK_218_223_229,
                BorderThickness = new Thickness(2),
                Margin = new Thickness(18, 18, -2, -2),
                Visibility = Visibility.Collapsed,
                Tag = json
            };
            cnt.Children.Add(pic_hover);
            cnt.Children.Add(new BImage(true)
            {
                Width = 247,
                Height = 180,
                Margin = new Thickness(20, 20, 0, 0),
                Source = src
            });
            // In picker mode no tap or hold handler is attached; tilt, cursor and hover effects
            // below still apply.
            if (picker == false)
            {
                cnt.Tapped += (object o, TappedRoutedEventArgs e) =>
                {
                    // `page` may be null here, in which case a tap always opens the viewer.
                    if (page != null && page.selected.Count > 0)
                    {
                        OnHoldingPhoto(item, page);
                    }
                    else
                    {
                        // The album size comes from the parent's exact runtime type: subclasses do
                        // not match, and any other parent leaves the count at 0. `parent` itself
                        // must not be null.
                        var count = 0;
                        if (parent.GetType() == typeof(Bookmarks))
                        {
                            count = (parent as Bookmarks).photos_count;
                        }

                        if (parent.GetType() == typeof(PhotosAlbumPage))
                        {
                            count = (parent as PhotosAlbumPage).counts;
                        }

                        // The viewer gets the tile's current position in `list`. For bookmarks the
                        // album becomes a null owner plus "bookmarks"; otherwise it is the given
                        // owner and album ids.
                        new PhotosView().Show(new PhotoTag
                        {
                            Index = list.ItemsCollection.IndexOf(item),
                            Album = new string[] { bookmarks ? null : owner_id, bookmarks ? "bookmarks" : album_id },
                            AlbumCount = count
                        });
                    }
                };
                if (can_right == true)
                {
                    new LongRightTapped(cnt).Holding += (object o, RoutedEventArgs e) =>
                    {
                        OnHoldingPhoto(item, page);
                    };
                }
            }
            item.Content = cnt;
            TiltEffect.Set(cnt);
            CursorEffect.Set(cnt, null);
            hoverPressed.Set(cnt, e =>
            {
                pic_hover.Visibility = Visibility.Visible;
            }, e =>
            {
                pic_hover.Visibility = Visibility.Collapsed;
            });
            // The selection border uses the same 20-pixel inset as the image so it frames the
            // picture, not the grid's empty margin.
            cnt.Children.Add(new Border
            {
                BorderBrush = Brushes.VK_88_133_184,
                BorderThickness = new Thickness(4),
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(20, 20, 0, 0)
            });
            cnt.Children.Add(new Polygon
            {
                Fill = Brushes.VK_88_133_184,
                Visibility = Visibility.Collapsed,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Points = {
                    new Windows.Foundation.Point(0, 0),
                    new Windows.Foundation.Point(48, 0),
                    new Windows.Foundation.Point(48, 48)
                },
                Margin = new Thickness(20, 20, 0, 0)
            });
            // The check mark sits 30 from the top: the 20-pixel image inset plus 10, the same
            // offset the album tile uses without an inset.
            cnt.Children.Add(new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/selected"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 30, 9, 0),
                Visibility = Visibility.Collapsed
            });
            return item;
        }

        /// <summary>
        /// Toggles a photo tile's selection, using the check mark's visibility as the state.
        /// `count` is the index of the last child, so `count`, `count - 1` and `count - 2` are the
        /// check mark, triangle and border added last in `GetPhoto`. The page list and bottom bar
        /// are updated as in `OnHolding`.
        /// </summary>
        public static void OnHoldingPhoto(ItemsViewItem res, PhotosAlbumPage page)
        {
            var grid = res.Content;
            var count = grid.Children.Count - 1;
            if (grid.Children[count].Visibility == Visibility.Collapsed)
            {
                grid.Children[count].Visibility =
                grid.Children[count - 1].Visibility =
                grid.Children[count - 2].Visibility = Visibility.Visible;
                page.selected.Add(res);
                page.BottomAppBar.IsSticky = page.BottomAppBar.IsOpen = true;
            }
            else
            {
                grid.Children[count].Visibility =
                grid.Children[count - 1].Visibility =
                grid.Children[count - 2].Visibility = Visibility.Collapsed;
                page.selected.Remove(res);
                if (page.selected.Count == 0)
                {
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
            }
            // When the selection becomes empty the buttons keep their last layout; the bars were
            // already closed above.
            if (page.selected.Count > 0)
            {
                // With one photo, cover, edit, delete and move all show, with delete in column 1
                // and clear in column 4. Two album ids then narrow this: "-6" keeps only delete
                // and clear, in columns 0 and 1, and "-7" or "-15" hides cover and move and puts
                // clear in column 2.
                if (page.selected.Count == 1)
                {
                    page.btn_cover.Visibility =
                    page.btn_edit.Visibility =
                    page.btn_delete.Visibility =
                    page.btn_move.Visibility = Visibility.Visible;
                    page.btn_delete.Column = 1;
                    page.btn_clear.Column = 4;
                    if (page.album_id == "-6")
                    {
                        page.btn_cover.Visibility =
                        page.btn_edit.Visibility =
                        page.btn_move.Visibility = Visibility.Collapsed;
                        page.btn_delete.Column = 0;
                        page.btn_clear.Column = 1;
                    }
                    if (page.album_id == "-7" || page.album_id == "-15")
                    {
                        page.btn_cover.Visibility =
                        page.btn_move.Visibility = Visibility.Collapsed;
                        page.btn_clear.Column = 2;
                        return;
                    }
                }
                else
                {
                    // Several selected photos hide all four single-photo buttons and leave clear
                    // alone in column 0.
                    page.btn_cover.Visibility =
                    page.btn_edit.Visibility =
                    page.btn_delete.Visibility =
                    page.btn_move.Visibility = Visibility.Collapsed;
                    page.btn_clear.Column = 0;
                }
            }
        }
    }
}
