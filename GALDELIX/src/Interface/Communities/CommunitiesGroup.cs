/*
 * Builds a tappable card Grid for one JSON item, with an avatar, a title line, a stack of grey
 * detail lines, hover and press background effects, and a tap handler. The micro flag shrinks the
 * card and leaves out the member count. Setting picker leaves the card without a tap handler. A
 * tap on an item without "title" opens ProfilePage for its id; an item with "title" opens its
 * "url".
 */
using System;
using System.Net.NetworkInformation;

using Windows.System;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

using Newtonsoft.Json.Linq;

using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Communities {
    public static class CommunitiesGroup {
        /// <summary>
        /// The item must carry "id"; it is kept in Tag so callers can identify the card later.
        /// </summary>
        public static Grid Get(JToken js, HoverPressed hoverPressed, bool group = true, bool micro = false, bool picker = false, bool links = false) {
            string id = (string)js["id"];
            Grid g = new Grid()
            {
                Width = 360,
                Height = micro ? 80 : 120,
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                Margin = new Thickness(10, 10, 0, 0),
                Tag = id
            };

            // In micro mode the avatar is 60 by 60 and the card is 80 high; otherwise they are 100
            // and 120.
            g.Children.Add(new BImage(true) {
                Height = micro ? 60 : 100,
                Width = micro ? 60 : 100,
                Source = Functions.GetAva(js, micro ? "60" : "100", js["name"] == null && js["url"] == null, links),
                Margin = new Thickness(10, 10, 0, 0)
            });

            // When the item has "title", the text starts empty and is filled from "title" just
            // below. Otherwise "name" is used if present, and GetName is the fallback.
            TextBlock tb = new TextBlock() {
                Text = js["title"] == null ? js["name"] != null ? Functions.ToViewText((string)js["name"]) : Functions.GetName(js, null) : "",
                IsColorFontEnabled = false,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = micro ? Brushes.VK_46_48_51 : Brushes.VK_71_116_168,
                Margin = new Thickness(micro ? 80 : 120, micro ? 16 : 11, 10, 0),
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            g.Children.Add(tb);
            if (js["title"] != null)
                tb.Text = Functions.ToViewText((string)js["title"]);

            // The left margin sits one unit past the title's margin (81 or 121), so the details
            // line up under the title.
            StackPanel sp = new StackPanel() {
                Margin = new Thickness(micro ? 81 : 121, micro ? 47 : 42, 10, 0)
            };
            g.Children.Add(sp);
            {
                // Only one detail string is shown, chosen in the order activity, then description,
                // then status. In micro mode it is shown only when the item has "name".
                if (js["activity"] != null || js["status"] != null || js["description"] != null)
                    if (!micro || js["name"] != null) {
                        string str = Functions.ToViewText((string)(js["activity"] ?? js["description"] ?? js["status"]));
                        sp.Children.Add(new TextBlock() {
                            Text = str,
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            LineHeight = 25,
                            IsColorFontEnabled = false,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148,
                            TextWrapping = micro ? TextWrapping.NoWrap : TextWrapping.Wrap,
                            MaxLines = 2,
                            TextTrimming = TextTrimming.CharacterEllipsis
                        });
                    }
               if (!micro)
                    if (js["members_count"] != null)
                        sp.Children.Add(new TextBlock() {
                            Text = Functions.AsLongNumber(Functions.GetPadegedPhrase((int)js["members_count"], Localizations.member1, Localizations.member2, Localizations.member3), false),
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148
                        });
                    // This check does not depend on micro, because only the members_count check is
                    // nested under the micro test.
                    if ((string)js["online"] == "1") {
                        sp.Children.Add(new TextBlock() {
                            Text = "Online",
                            FontSize = 14.667,
                            CharacterSpacing = 20,
                            LineHeight = 25,
                            FontWeight = FontWeights.SemiLight,
                            Foreground = Brushes.VK_139_143_148
                        });
                        // The negative top margin pulls the mobile icon up beside the "Online"
                        // text instead of onto a new row.
                        if (js["online_mobile"] != null)
                            sp.Children.Add(new Image() {
                                Stretch = Stretch.None,
                                Margin = new Thickness(49, -24, 0, 0),
                                Source = ImagesCache.Get("Others/onlineMobile", false),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top
                            });
                    }
            }

            //Pressed effects
            hoverPressed.Set(g, e => {
                // A card whose background is VK_88_133_184 keeps that colour through hover and
                // release; any other background toggles between highlight and transparent.
                if (((Grid)e).Background != Brushes.VK_88_133_184)
                    ((Grid)e).Background = Brushes.VK_240_242_245;
            }, e => {
                if (((Grid)e).Background != Brushes.VK_88_133_184)
                    ((Grid)e).Background = Brushes.VK_Transparent;
            });
            CursorEffect.Set(g);
            TiltEffect.Set(g);

            if (!picker) {
                g.Tapped += (o, e) => {
                    // The captured JSON is read when the tap happens. The id gets a "-" prefix
                    // when group is true or the item has "name", e.g. id "42" becomes "-42".
                    if (js["title"] == null)
                        StaticObjects.RootFrame.Navigate(typeof(ProfilePage), (group || js["name"] != null ? "-" : "") + id);
                    else
                        Links.OpenLink(new Uri((string)js["url"]));
                };
            }
            return g;
        }
    }
}
