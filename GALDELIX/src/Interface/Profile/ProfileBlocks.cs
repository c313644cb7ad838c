/*
 * Builds the XAML element trees for the blocks of a profile page: cards with a header row (title,
 * formatted count, right arrow) that opens a fuller list, followed by item rows, media thumbnails
 * or audio rows, avatars or gifts, info fields and a send-gift strip. Most builders return a new
 * Grid for the caller to place, but SetInfo writes straight into the page's info containers. They
 * share the passed ProfilePage for its uid, its hoverPressed helper and the static
 * entered/exited/pressed handlers. GetFriendBlock builds each tile through GetGift and may append
 * GetGiftBlock. Card heights are fixed constants that grow by fixed steps per row, so margins and
 * heights must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Core;
using GALDELIX.Common.Controls;
using GALDELIX.Interface.News;
using GALDELIX.Interface.MediaView;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using Windows.UI.Text;

namespace GALDELIX.Interface.Profile
{
    /// <summary>
    /// Stateless builders; every call creates fresh controls and attaches its own handlers, so
    /// nothing is shared between blocks except what the caller passes in.
    /// </summary>
    public static class ProfileBlocks
    {
        /// <summary>
        /// Each entry of infos is read as [0] BitmapImage, [1] subtitle, [2] title, [3] tap target
        /// kept in Tag (null makes the row inert) and an optional [4] bool "selected". mode picks
        /// both the row and the header tap actions. The card is 68 high plus 60 per row, so three
        /// rows give 68 + 180 = 248.
        /// </summary>
        public static Grid GetInterests(List<object[]> infos, string count, string ttle, string mode, ProfilePage page)
        {
            // Top offset of the first item row inside bck, just under the header line; it grows by
            // 60 for each row.
            int y = 57;
            // Trims the caller's own list in place from the end, keeping only the first three
            // entries; shorter lists are left alone.
            while(infos.Count > 3)
            {
                infos.RemoveAt(infos.Count - 1);
            }
            // Outer white card; its Height and MinHeight start at the header-only size and are
            // raised by 60 per row in the loop below.
            Grid b = new Grid
            {
                Width = 310,
                Height = 68,
                MinHeight = 68,
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 10, 10)
            };
            // bck holds the header row and also, as extra children, the item rows positioned by
            // top margin; its 20 margin insets all content from the card edge.
            Grid bck = new Grid
            {
                Margin = new Thickness(20),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            // Three columns: title sized to content, count filling the middle, arrow sized to
            // content at the right.
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            TextBlock textBlock = new TextBlock
            {
                Text = ttle,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(0, 1, 0, 0)

            };
            TextBlock tickCount = new TextBlock
            {
                Margin = new Thickness(10, 7, 10, 0),
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = count.AsLongNumber()
            };
            Image arr = new Image
            {
                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 9, 0, 0),
                Source = ImagesCache.Get("Others/arrowRight")
            };
            Grid.SetColumn(textBlock, 0);
            Grid.SetColumn(tickCount, 1);
            Grid.SetColumn(arr, 2);
            bck.Children.Add(textBlock);
            bck.Children.Add(tickCount);
            bck.Children.Add(arr);
            foreach (object[] js in infos)
            {
                // A row counts as selected only when the array has exactly five elements and the
                // fifth is true; a non-bool fifth element makes the cast throw.
                var selected = js.Length == 5 && (bool)js[4];
                // Rows sit in bck's first column and are placed by their top margin, not by grid
                // rows; Tag keeps js[3] so the shared tap handler can read the target back from
                // the sender.
                Grid g = new Grid
                {
                    IsTapEnabled = true,
                    Background = Brushes.VK_Transparent,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(20, y, 20, 0),
                    Tag = js[3]
                };
                g.Children.Add(new BImage(true) { Height = 50, Width = 50, Source = (BitmapImage)js[0] });
                // Main line from js[2]; it is link-coloured unless the entry is selected, in which
                // case it is grey.
                g.Children.Add(new TextBlock
                {
                    Margin = new Thickness(60, 7, 0, 0),
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = !selected ? Brushes.VK_71_116_168 : Brushes.VK_139_143_148,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Text = (string)js[2] ?? "",
                    IsColorFontEnabled = false
                });
                // Second line from js[1], 20 px below the main line, always grey; null becomes an
                // empty string.
                g.Children.Add(new TextBlock
                {
                    Margin = new Thickness(60, 27, 0, 0),
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    Foreground = Brushes.VK_139_143_148,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Text = (string)js[1] != null ? (string)js[1] : "",
                    IsColorFontEnabled = false
                });
                // Only rows with a target get tilt, cursor, tap and copy-menu behaviour.
                if (js[3] != null)
                {
                    CursorEffect.Set(g);
                    TiltEffect.Set(g);
                    g.Tapped += new TappedEventHandler((o, e) =>
                    {
                        // interests and contacts open ProfilePage with the Tag, topics opens
                        // MediaViewPage, links opens the Tag as a URI; any other mode leaves the
                        // tap with no action.
                        switch (mode)
                        {
                            case "interests":
                            case "contacts":
                                StaticObjects.RootFrame.Navigate(typeof(ProfilePage), ((Grid)o).Tag);
                                break;
                            case "topics":
                                // Drops the first character of the page uid before passing it on;
                                // an empty uid would make Remove throw.
                                new MediaViewPage().Show(page.uid.Remove(0, 1), (string)((Grid)o).Tag, 0, null, "topic", null, null, true);
                                break;
                            case "links":
                                // A malformed Tag makes the Uri constructor throw; the empty catch
                                // drops that tap without any feedback.
                                try
                                {
                                    Links.OpenLink(new Uri((string)((Grid)o).Tag), false, true);
                                }
                                catch
                                {
                                }
                                break;
                        }
                    });
                    // Links also get a long-press or right-click copy menu whose text is the link
                    // itself.
                    if(mode == "links")
                    {
                        Functions.CreateLongRightCopyMenu(g, (string)g.Tag);
                    }
                }
                bck.Children.Add(g);
                // Grows the card and the next row offset together: with two rows the card reaches
                // 188 and y steps 57, 117, 177.
                b.Height += 60;
                b.MinHeight += 60;
                y += 60;
            }
            // Hover and press visuals come from the page's shared HoverPressed helper with the
            // page's static handlers.
            page.hoverPressed.Set(bck, ProfilePage.entered, ProfilePage.exited, ProfilePage.pressed);
            CursorEffect.Set(bck);
            // The header tap opens the full list: PeoplePage gets the uid with a one-letter prefix
            // ("i", "l" or "c") naming the list, and topics go to TopicsPage with the uid's first
            // character removed.
            bck.Tapped += new TappedEventHandler((o, e) =>
            {
                switch(mode)
                {
                    case "interests":
                        StaticObjects.RootFrame.Navigate(typeof(PeoplePage), "i" + page.uid);
                        break;
                    case "links":
                        StaticObjects.RootFrame.Navigate(typeof(PeoplePage), "l" + page.uid);
                        break;
                    case "contacts":
                        StaticObjects.RootFrame.Navigate(typeof(PeoplePage), "c" + page.uid);
                        break;
                    case "topics":
                        StaticObjects.RootFrame.Navigate(typeof(TopicsPage), page.uid.Remove(0, 1));
                        break;
                }
            });
            b.Children.Add(bck);
            return b;
        }

        /// <summary>
        /// One title/body field 300 wide. The body is link-coloured and tappable only when task is
        /// given; task2, when given, is the text for a copy menu and works independently of task.
        /// </summary>
        public static Grid GetFullField(string title, string body, Action<TappedRoutedEventArgs> task = null, string task2 = null)
        {
            Grid g = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300,
            };
            g.Children.Add(new TextBlock
            {
                Foreground = Brushes.VK_139_143_148,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Text = title
            });
            // The body wraps with a fixed 28 line height and sits 28 below the title.
            g.Children.Add(new TextBlock
            {
                Foreground = task != null ? Brushes.VK_71_116_168 : Brushes.VK_58_72_89,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Text = body,
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(0, 28, 0, 0),
                LineHeight = 28
            });
            if (task != null)
            {
                CursorEffect.Set(g);
                TiltEffect.Set(g);
                g.IsTapEnabled = true;
                g.Background = Brushes.VK_Transparent;
                g.Tapped += new TappedEventHandler((o, e) =>
                {
                    // Any exception thrown by task is discarded, so a failing action never escapes
                    // the tap handler.
                    try
                    {
                        task(e);
                    }
                    catch
                    {

                    }
                });
            }
            // The copy menu is attached even when the field has no tap action.
            if(task2 != null)
            {
                Functions.CreateLongRightCopyMenu(g, task2);
            }
            return g;
        }

        /// <summary>
        /// An avatar and name row; tapping opens ProfilePage with id. gray_name only switches the
        /// name colour.
        /// </summary>
        public static Grid GetRelation(BitmapImage ava, string name, string id, bool gray_name = false)
        {
            Grid g = new Grid
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300,
            };
            g.Children.Add(new BImage(true)
            {
                Height = 40,
                Width = 40,
                Source = ava
            });
            g.Children.Add(new TextBlock
            {
                Foreground = !gray_name ? Brushes.VK_46_48_51 : Brushes.VK_139_143_148,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Text = name,
                Margin = new Thickness(52, 8, 0, 0),
                TextTrimming = TextTrimming.CharacterEllipsis
            });
            // Ids starting with '-' get no tap, effects or hit-test background; a null or empty id
            // throws here.
            if (id[0] != '-')
            {
                g.Tapped += new TappedEventHandler((o, e) =>
                {
                    StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id);
                });
                CursorEffect.Set(g);
                TiltEffect.Set(g);
                g.IsTapEnabled = true;
                g.Background = Brushes.VK_Transparent;
            }
            return g;
        }

        /// <summary>
        /// Keys of avas are string[] ids (at least two elements are read). With task2, each value
        /// is [0] caption, [1] BitmapImage, shown as 132×74 tiles in one horizontal row; with task2
        /// null, each value's [0] is a JToken rendered as an audio row. task1 runs on a header tap
        /// and must not be null.
        /// </summary>
        public static Grid GetMediaBlock(string titles, string count, Action task1, Action<string[]> task2, Dictionary<string[], object[]> avas, ProfilePage page)
        {
            // Copies the dictionary into a new one with the same keys and value arrays, so the tap
            // lambdas below read this copy rather than the caller's instance.
            avas = avas.Keys.ToDictionary(k => k, k => avas[k]);
            Grid g = new Grid
            {
                Width = 310,
                Height = 152,
                MinHeight = 152,
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 10, 10)
            };
            // Same header layout as GetInterests: title, formatted count and arrow in three
            // columns inside a 20-margin tappable grid.
            Grid bck = new Grid
            {
                Margin = new Thickness(20),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            TextBlock textBlock = new TextBlock
            {
                Text = titles,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(0, 1, 0, 0)

            };
            TextBlock tickCount = new TextBlock
            {
                Margin = new Thickness(10, 7, 10, 0),
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = count.AsLongNumber()
            };
            Image arr = new Image
            {
                Source = ImagesCache.Get("Others/arrowRight"),
                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 9, 0, 0)
            };
            Grid.SetColumn(textBlock, 0);
            Grid.SetColumn(tickCount, 1);
            Grid.SetColumn(arr, 2);
            bck.Children.Add(textBlock);
            bck.Children.Add(tickCount);
            bck.Children.Add(arr);

            // Content row placed 57 below the card top, under the header.
            StackPanel stack = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(20, 57, 0, 0),
                VerticalAlignment = VerticalAlignment.Top
            };
            if (task2 != null)
            {
                // Every key becomes a tile; no count limit is applied here, so the card width
                // alone decides how many fit.
                foreach (string[] a in avas.Keys)
                {
                    Grid b = new Grid
                    {
                        Height = 74,
                        Width = 132,
                        Margin = new Thickness(0, 0, 5, 0)
                    };
                    BImage ava = new BImage(true)
                    {
                        Height = 74,
                        Width = 132,
                        Source = (BitmapImage)avas[a][1]
                    };
                    b.Children.Add(ava);
                    // Video mode is recognised by comparing the title with the localized Videos
                    // string, so the caller must pass exactly that text; video thumbnails get a
                    // black backdrop.
                    if(titles == Localizations.Videos)
                    {
                        ava.SetBackground(Brushes.VK_Black);
                    }
                    // A 20-high caption strip pinned to the tile bottom over a translucent black
                    // background.
                    Grid d = new Grid
                    {
                        Height = 20,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        Background = Brushes.GetOpacity(Brushes.VK_Black, 102)
                    };
                    d.Children.Add(new TextBlock
                    {
                        Margin = new Thickness(8, 2, 8, 0),
                        IsColorFontEnabled = false,
                        Foreground = Brushes.VK_White,
                        FontSize = 12,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Text = (string)avas[a][0],
                        TextTrimming = TextTrimming.CharacterEllipsis
                    });
                    // The image is added before the caption strip, so the strip draws on top of
                    // it.
                    stack.Children.Add(b);
                    b.Children.Add(d);
                    TiltEffect.Set(b);
                    CursorEffect.Set(b);
                    b.Tapped += new TappedEventHandler((o, e) => 
                    {
                        // Non-video tiles pass [caption, key0, key1] and video tiles pass [key0,
                        // key1]; for key {"x","y"} with caption "Cat" the call gets
                        // ["Cat","x","y"].
                        task2(titles != Localizations.Videos ? new[] { (string)avas[a][0], a[0], a[1] } : new[] { a[0], a[1] });
                    });
                }
            }
            else
            {
                // Audio mode stacks the rows vertically, a little lower than thumbnails.
                stack.Margin = new Thickness(20, 60, 0, 0);
                stack.Orientation = Orientation.Vertical;
                // The height is 211 unless there are exactly two rows (161) or one (111), so zero
                // or more than three rows also get 211.
                g.Height = g.MinHeight = 211;
                if(avas.Values.Count == 2)
                {
                    g.Height = g.MinHeight = 161;
                }
                if (avas.Values.Count == 1)
                {
                    g.Height = g.MinHeight = 111;
                }
                // A uid starting with '-' picks the group audio list kind, any other the user one;
                // each JToken becomes one row from NewsAudio.
                foreach (Grid audio in avas.Values.Select(js => new NewsAudio().Get((JToken)js[0], null, false,
                    page.uid[0] != '-' ? "audios_user" : "audios_group", null, null)))
                {
                    // Right and bottom margins of 20 space the audio rows and keep them off the
                    // card edge.
                    audio.Margin = new Thickness(0, 0, 20, 20);
                    stack.Children.Add(audio);
                }
            }
            // bck goes in first, so the content stack draws above the header grid wherever they
            // overlap.
            g.Children.Add(bck);
            g.Children.Add(stack);
            CursorEffect.Set(bck);
            // The header tap always calls task1, in both media modes.
            bck.Tapped += new TappedEventHandler((o, e) => 
            {
                task1();
            });
            page.hoverPressed.Set(bck, ProfilePage.entered, ProfilePage.exited, ProfilePage.pressed);
            return g;
        }

        /// <summary>
        /// Without gifts, the keys of avas are profile ids shown as 50 px avatars that open that
        /// profile. With gifts, they are 60 px gift images and the whole row runs task. Gift cards
        /// on someone else's profile also get the send-gift strip, for example 136 raised to 184.
        /// </summary>
        public static Grid GetFriendBlock(string titles, string count, Action task, Dictionary<string, BitmapImage> avas, ProfilePage page, bool gifts = false,  BitmapImage ava = null, string name = null)
        {
            Grid b = new Grid
            {
                Width = 310,
                Height = gifts ? 136 : 128,
                MinHeight = gifts ? 136 : 128,
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 10, 10),
                Tag = true
            };
            Grid bck = new Grid
            {
                Margin = new Thickness(20),
                IsTapEnabled = true,
                Background = Brushes.VK_Transparent,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            bck.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            TextBlock textBlock = new TextBlock
            {
                Text = titles,
                IsColorFontEnabled = false,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness(0, 1, 0, 0)

            };
            TextBlock tickCount = new TextBlock
            {
                Text = count.AsLongNumber(),
                Margin = new Thickness(10, 7, 10, 0),
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                TextTrimming = TextTrimming.CharacterEllipsis,
            };
            Image arr = new Image
            {
                Source = ImagesCache.Get("Others/arrowRight"),
                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 9, 0, 0)
            };
            Grid.SetColumn(textBlock, 0);
            Grid.SetColumn(tickCount, 1);
            Grid.SetColumn(arr, 2);
            bck.Children.Add(textBlock);
            bck.Children.Add(tickCount);
            bck.Children.Add(arr);

            StackPanel stack = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(20, 57, 0, 0),
            };
            // GetGift appends each tile to stack in the dictionary's enumeration order.
            foreach (string a in avas.Keys)
            {
                GetGift(gifts, stack, a, avas);
            }
            // Gift tiles have no handlers of their own, so the whole row gets a hit-test
            // background and opens the same list as the header.
            if (gifts)
            {
                stack.IsTapEnabled = true;
                stack.Background = Brushes.VK_Transparent;
                CursorEffect.Set(stack);
                stack.Tapped += new TappedEventHandler((o, e) =>
                {
                    task();
                });
            }
            b.Children.Add(bck);
            b.Children.Add(stack);
            CursorEffect.Set(bck);
            // The header tap runs task in both modes, so task must not be null.
            bck.Tapped += new TappedEventHandler((o, e) =>
            {
                task();
            });
            page.hoverPressed.Set(bck, ProfilePage.entered, ProfilePage.exited, ProfilePage.pressed);
            // The strip appears only when the profile is not the current user's, and the card
            // grows by the strip's 48 height.
            if (gifts && page.uid != API.UserId)
            {
                b.Height = b.MinHeight = 184;
                b.Children.Add(GetGiftBlock(page.uid, page.hoverPressed, ava, name, page, null));
            }
            return b;
        }

        /// <summary>
        /// Builds one tile for key a, adds it to stack (appended, or inserted first when express is
        /// true) and returns it so the caller can keep a reference.
        /// </summary>
        public static FrameworkElement GetGift(bool gifts, StackPanel stack, string a, Dictionary<string, BitmapImage> avas, bool express = false)
        {
            FrameworkElement e;
            if (!gifts)
            {
                // A missing key throws KeyNotFoundException from the indexer in either branch.
                e = new BImage(true) { Height = 50, Width = 50, Source = avas[a], Margin = new Thickness(0, 0, 5, 0) };
            }
            else
            {
                // The gift tile is a transparent hit-testable 60×60 grid with the image scaled
                // uniformly inside.
                Grid g = new Grid
                {
                    Height = 60,
                    Width = 60,
                    Margin = new Thickness(0, 0, 10, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    IsTapEnabled = true,
                    Background = Brushes.VK_Transparent
                };
                Image ava = new Image
                {
                    Height = 60,
                    Width = 60,
                    Stretch = Windows.UI.Xaml.Media.Stretch.Uniform,
                    Source = avas[a]
                };
                g.Children.Add(ava);
                e = g;
            }
            if (!express)
            {
                stack.Children.Add(e);
            }
            else
            {
                // Express tiles go in front of the existing ones instead of after them.
                stack.Children.Insert(0, e);
            }
            // Only avatar tiles navigate; gift tiles rely on the row-level handler that
            // GetFriendBlock attaches.
            if (!gifts)
            {
                TiltEffect.Set(e);
                CursorEffect.Set(e);
                // The handler captures the key a, and the lambda parameter is named e2 only
                // because e already names the element.
                e.Tapped += new TappedEventHandler((o, e2) =>
                {
                    StaticObjects.RootFrame.Navigate(typeof(ProfilePage), a);
                });
            }
            return e;
        }

        /// <summary>
        /// Each key of fields is a row title; value [0] is the row text, and any second element
        /// makes the row a link. With no fields the info card is collapsed instead. Rows are added
        /// to page.info_cont, so calling this again appends further rows below the existing ones.
        /// </summary>
        public static void SetInfo(ProfilePage page, Dictionary<string, object[]> fields)
        {
            if (fields.Count > 0)
            {
                foreach (string k in fields.Keys)
                {
                    // Each row grows the card and the container by 78 and moves the "more" block
                    // down by 76.
                    page.infob.MinHeight += 78;
                    page.info_cont.Height += 78;
                    page.block_info_more.Margin = new Thickness(0, page.block_info_more.Margin.Top + 76, 0, 0);
                    // The row's top comes from how many children info_cont already holds: 21, then
                    // 99, then 177.
                    Grid bck = new Grid
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Margin = new Thickness(20, 21 + 78 * page.info_cont.Children.Count, 20, 0),
                    };
                    TextBlock title = new TextBlock
                    {
                        Text = k,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_139_143_148,
                    };
                    TextBlock tx2 = new TextBlock
                    {
                        Text = (string)fields[k][0],
                        IsColorFontEnabled = false,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_58_72_89,
                        Margin = new Thickness(0, 28, 0, 0),
                        TextTrimming = TextTrimming.CharacterEllipsis
                    };
                    bck.Children.Add(title);
                    bck.Children.Add(tx2);
                    page.info_cont.Children.Add(bck);
                    // Only the array length is checked; whatever the second element holds, the row
                    // becomes a link.
                    if (fields[k].Count() > 1)
                    {
                        CursorEffect.Set(bck);
                        TiltEffect.Set(bck);
                        bck.Tapped += new TappedEventHandler((o, e) =>
                        {
                            try
                            {
                                // The URI is built from the row text when tapped; text that is not
                                // a valid absolute URI throws, and the empty catch drops the tap.
                                Links.OpenLink(new Uri(tx2.Text), false, true);
                            }
                            catch
                            {

                            }
                        });
                        // Link rows also get a copy menu with the row text and switch to the link
                        // colour.
                        Functions.CreateLongRightCopyMenu(bck, tx2.Text);
                        tx2.Foreground = Brushes.VK_71_116_168;
                    }
                }
            }
            else
            {
                // With no fields the card and container collapse to 48 and the "more" block
                // becomes a 48-high strip at the top.
                page.infob.MinHeight = page.info_cont.Height = 48;
                page.block_info_more.Margin = new Thickness(0);
                page.block_info_more.Height = 48;
                foreach(FrameworkElement f in page.block_info_more.Children)
                {
                    // Lifts every child of the "more" block by 6; each further empty call lifts
                    // them again.
                    f.Margin = new Thickness(f.Margin.Left, f.Margin.Top - 6, f.Margin.Right, f.Margin.Bottom);
                }
            }
        }

        /// <summary>
        /// A 48-high strip anchored to the parent's bottom that opens the gift store for uid with
        /// the given avatar, name and page. pro is only stored in Tag and is not read here.
        /// </summary>
        public static Grid GetGiftBlock(string uid, HoverPressed hoverPressed, BitmapImage ava, string name, ProfilePage page, string pro)
        {
            Grid bck = new Grid
            {
                Width = 310,
                VerticalAlignment = VerticalAlignment.Bottom,
                Height = 48,
                MinHeight = 48,
                Margin = new Thickness(0, 3, 0, 0),
                Background = Brushes.VK_250_252_255,
                Tag = pro
            };
            bck.Children.Add(new TextBlock
            {
                Margin = new Thickness(45, 12, 0, 0),
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Text = Localizations.SendGift
            });
            bck.Children.Add(new Image
            {
                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(22, 17, 0, 0),
                Source = ImagesCache.Get("Stickers/profileGift")
            });
            // Enter, exit and press each set a background; the exit colour is the same as the
            // initial one, so the strip returns to its resting look.
            hoverPressed.Set(bck, e =>
            {
                bck.Background = Brushes.VK_245_247_250;
            }, e =>
            {
                bck.Background = Brushes.VK_250_252_255;
            }, e =>
            {
                bck.Background = Brushes.VK_240_242_245;
            });
            CursorEffect.Set(bck);
            // Each tap creates and shows a new GiftsStore instance.
            bck.Tapped += new TappedEventHandler((o, e) =>
            {
                new Gifts.GiftsStore().Show(uid, ava, name, page);
            });
            return bck;
        }
    }
}
