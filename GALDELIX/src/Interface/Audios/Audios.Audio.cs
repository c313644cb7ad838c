/*
 * Builds one tappable tile for an audio track from its JSON and wires it to an AudiosPage for
 * playback and multi-select. GetAudio stores the track's key fields in the tile Grid's Tag and
 * lays out its children in a fixed order that later code reads by index. A tap plays the track,
 * built into a list from every non-decorative tile on the page, unless a selection is active.
 * OnHolding toggles a tile's selected look and its membership in page.selected, which drives the
 * bottom app bar.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using static GALDELIX.Common.Core.AudioPlayer;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Audios
{
    public static class AudiosAudio
    {
        public static ItemsViewItem GetAudio(JToken f, bool search, HoverPressed hoverPressed, AudiosPage page = null)
        {
            // The Tag array is read by position when the track list is built: [0] owner, [1] id,
            // [2] duration (parsed as int), [3] the URL (turned into a Uri), [4] lyrics id, or
            // null when the JSON has no lyrics_id.
            var result = new Grid { Height = 73, Width = 308, Background = Brushes.VK_White, Tag = new[] { (string)f["owner_id"], (string)f["id"], (string)f["duration"], Functions.CheckUrl(f["url"]), f["lyrics_id"] == null ? null : (string)f["lyrics_id"] } };
            // Child 0: the title. Its Tag holds the whole JSON token, whose ToString becomes the
            // track's Json.
            result.Children.Add(new TextBlock { FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_71_116_168, Text = Functions.ToViewText((string)f["title"]), IsColorFontEnabled = false, Margin = new Thickness(20, 12, 20, 0), TextTrimming = TextTrimming.CharacterEllipsis, Tag = f });

            // Child 1: artist and duration. The star column trims a long artist so the auto-sized
            // duration stays visible.
            var grid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(20, 43, 20, 0) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var artist = new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Text = Functions.ToViewText((string)f["artist"]), IsColorFontEnabled = false, TextTrimming = TextTrimming.CharacterEllipsis };
            var duration = new TextBlock { FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Text = Functions.Duration((string)f["duration"]), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8, 2, 0, 0) };
            Grid.SetColumn(artist, 0); Grid.SetColumn(duration, 1);
            result.Children.Add(grid); grid.Children.Add(artist); grid.Children.Add(duration);

            // Children 2 and 3 are the corner triangle and check mark. OnHolding shows them only
            // while the tile is selected.
            result.Children.Add(new Polygon { Fill = Brushes.VK_88_133_184, Visibility = Visibility.Collapsed, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Points = new PointCollection { new Point(0, 0), new Point(48, 0), new Point(48, 48) } });
            result.Children.Add(new Image { Source = ImagesCache.Get("Others/selected"), Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 10, 9, 0), Visibility = Visibility.Collapsed });

            TiltEffect.Set(result); CursorEffect.Set(result);

            ItemsViewItem item = new ItemsViewItem { FixedWidth = 310, FixedHeight = 75, Content = result };

            // Child 4: a hover outline. The negative margin draws it just outside the tile.
            result.Children.Add(new Border() { BorderBrush = Brushes.VK_218_223_229, BorderThickness = new Thickness(2), Margin = new Thickness(-2), Visibility = Visibility.Collapsed });

            // By the time hover fires, the tile has six children, so Count - 2 points at the
            // border (index 4). It only works while the trailing image added at the end stays
            // last.
            hoverPressed.Set(result, (e) => { (((Grid)e).Children[((Grid)e).Children.Count - 2]).Visibility = Visibility.Visible; }, (e) => { (((Grid)e).Children[((Grid)e).Children.Count - 2]).Visibility = Visibility.Collapsed; });

            if (page != null)
            {
                result.Tapped += (object o, TappedRoutedEventArgs t) =>
                {
                    // While any tile is selected, a tap toggles selection instead of playing. It
                    // returns even where selection is not allowed.
                    if (page.selected.Count > 0)
                    {
                        if (page.uid == API.UserId && page.album_id != "_recomendations" && page.album_id != "_popular" && !search)
                            OnHolding(item, page);
                        return;
                    }

                    // A tile painted in the selection colour is never played.
                    if (result.Background == Brushes.VK_88_133_184) return;
                    // The index among the non-decorative items, the track list's own order below.
                    int i = (search ? page.list_search : page.list).ItemsCollection.Where(a => !a.IsDecorative).ToList().IndexOf(item);

                    var audiostracklist = new AudioTracksList();
                    // Uses the same non-decorative filter as the index above, so positions line
                    // up. With [decorative header, A, B], tapping B gives i = 1 and List[1] is B.
                    // Source is "search" while the search viewer is shown, else "audios_group" for
                    // a uid starting with '-', else "audios_user".
                    foreach (var a in (from ab<ItemsViewItem, string[]> a in (from ItemsViewItem a in (search ? page.list_search : page.list).ItemsCollection where !a.IsDecorative select a).Select(a => new ab<ItemsViewItem, string[]>(a, (string[])((Grid)a.Content).Tag)) select new AudioTrack { Object = (Grid)a.a.Content, Json = ((TextBlock)((Grid)a.a.Content).Children[0]).Tag.ToString(), OwnerId = a.tg[0], Id = a.tg[1], Title = ((TextBlock)((Grid)a.a.Content).Children[0]).Text, Artist = ((TextBlock)((Grid)((Grid)a.a.Content).Children[1]).Children[0]).Text, Duration = int.Parse(a.tg[2]), File = new Uri(a.tg[3]), LyricsId = a.tg[4], IsCached = page.cache || page.album_id == "_cached", Source = page.viewer_search.Visibility == Visibility.Visible ? "search" : page.uid[0] != '-' ? "audios_user" : "audios_group" }))
                        audiostracklist.List.Add(a);

                    AudioTrack at = audiostracklist.List[i];

                    // Tapping the track that is already current returns early, so playback is not
                    // restarted.
                    if (AudioPlayer.CurrentTracksList != null && at.OwnerId == AudioPlayer.CurrentTracksList.Current.OwnerId && at.Id == AudioPlayer.CurrentTracksList.Current.Id) return;
                    audiostracklist.Current = at;

                    AudioPlayer.PlayAudio(audiostracklist);
                };
                // Same condition as the tap branch: selection is offered only on the user's own
                // lists, outside search and the recommendations and popular albums.
                if (page.uid == API.UserId && page.album_id != "_recomendations" && page.album_id != "_popular" && !search) new LongRightTapped(result).Holding += (object o, RoutedEventArgs e) => OnHolding(item, page);
            }
            // Added last on purpose. The hover handler's Count - 2 index relies on this image
            // being the final child.
            result.Children.Add(new Image { Stretch = Stretch.None, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 18, 25, 0) });
            return item;
        }

        public static void OnHolding(ItemsViewItem res, AudiosPage page)
        {
            // Relies on the child order set up by GetAudio: title, info grid, triangle, check
            // mark.
            Grid content = res.Content;

            var grid = (Grid)content.Children[1];
            // The background colour doubles as the selected flag, so this branch selects the tile
            // and the other deselects it.
            if (content.Background != Brushes.VK_88_133_184)
            {
                content.Background = Brushes.VK_88_133_184;
                ((TextBlock)content.Children[0]).Foreground = Brushes.VK_White;
                ((TextBlock)grid.Children[0]).Foreground = ((TextBlock)grid.Children[1]).Foreground = Brushes.VK_188_205_224;
                content.Children[2].Visibility = content.Children[3].Visibility = Visibility.Visible;
                page.selected.Add(res);
                // Keeps the bottom bar open while a selection exists.
                page.BottomAppBar.IsSticky = page.BottomAppBar.IsOpen = true;
            }
            else
            {
                content.Background = Brushes.VK_White;
                ((TextBlock)content.Children[0]).Foreground = Brushes.VK_71_116_168;
                ((TextBlock)grid.Children[0]).Foreground = ((TextBlock)grid.Children[1]).Foreground = Brushes.VK_139_143_148;
                content.Children[2].Visibility = content.Children[3].Visibility = Visibility.Collapsed;
                page.selected.Remove(res);
                // Clearing the last selected tile releases the sticky bar and closes the bars.
                if (page.selected.Count == 0)
                {
                    page.BottomAppBar.IsSticky = false;
                    Functions.CloseBars();
                }
            }

            // Called on both paths so the page can refresh its app bar for the new selection.
            page.AppBar_OnOpened(null, null);
        }
    }

    /// <summary>
    /// Pairs a list item with the Tag array read from its tile, so the track list can be built
    /// from both in one query.
    /// </summary>
    public sealed class ab<TItem, TTag>
    {
        /// <summary>
        /// The list item whose Content is the tile Grid read in the track-list query.
        /// </summary>
        public readonly TItem a;
        public readonly TTag tg;

        public ab(TItem a, TTag tg)
        {
            this.a = a;
            this.tg = tg;
        }
    }
}
