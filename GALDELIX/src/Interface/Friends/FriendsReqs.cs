using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Friends
{
    /// <summary>
    /// The request column of your own friends page: incoming friend requests, or the friends
    /// suggested to you by others when there are none.
    /// </summary>
    public static class FriendsReqs
    {
        /// <summary>
        /// d is friends.getRequests (extended, with mutual friends), e the users of the requests
        /// and of their mutual friends, y the number of incoming requests, sg the number of
        /// suggested ones and sginvs the users who made the suggestions (genitive), given when d
        /// holds suggestions. A null d fetches all of it again; counts of -1 lay out the column
        /// again from the last data, as after a resize.
        /// </summary>
        public static async void UpdateRequests(JToken d, JToken e, int y, int sg, JToken sginvs, FriendsPage page)
        {
            // Heights are measured below, which only works once the page is shown.
            while (page.is_actual_page && (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != page))
                await Task.Delay(100);
            if (!page.is_actual_page)
                return;
            if (y == -1)
            {
                // The last data is kept in the Tag of the column; before the first call there is
                // nothing to lay out.
                var last = page.requs.Tag as object[];
                if (last == null)
                    return;
                d = (JToken)last[0];
                e = (JToken)last[1];
                y = (int)last[2];
                sg = (int)last[3];
                sginvs = (JToken)last[4];
            }
            if (page.is_request_updating)
                return;
            page.is_request_updating = true;
            bool err = false;
            try
            {
                if (d == null)
                {
                    // The same requests as the first screen asks for: as many 132 px cards as fit,
                    // at most 40, and the suggestions only when there is no real request.
                    var s = await API.execute.run("var y=API.friends.getRequests({count:1}).count;var sc=API.friends.getRequests({suggested:1,count:1}).count;var sg=0;if(y==0){sg=1;}var d=API.friends.getRequests({count:" +
                        Math.Min(Math.Round((StaticObjects.Window.Height - page.viewer.Margin.Top - page.viewer_content.Margin.Bottom - 66) / 132), 40) +
                        ",extended:1,need_mutual:1,sort:1,suggested:sg});var uids=d.items@.user_id;var i=0;while(i<d.items.length){uids=uids+\",\"+d.items[i].mutual.users;i=i+1;}var e=API.users.get({fields:\"photo_50,photo_100,photo_max\",user_ids:uids});var sginvs=[];if(sg==1)sginvs=API.users.get({user_ids:d.items@.from,name_case:\"gen\"});return[d,e,y,sc,sginvs];");
                    var resp = JToken.Parse(s)["response"];
                    d = resp[0];
                    e = resp[1];
                    y = (int)resp[2];
                    sg = (int)resp[3];
                    sginvs = resp[4];
                }
                page.requs.Tag = new object[] { d, e, y, sg, sginvs };
                // Without real requests the column shows the suggestions, and the requests page
                // is told so through page.suggestions.
                var suggested = y == 0 && sg > 0;
                var count = suggested ? sg : y;
                page.suggestions = suggested ? "1" : null;
                page.req_count.Text = count.ToString();
                page.requests.Children.Clear();
                page.requests.Background = Brushes.VK_White;

                var users = e.Type == JTokenType.Array ? e.ToDictionary(u => (string)u["id"], u => new object[] { Functions.GetName(u), Functions.GetAva(u, "50", true, false), Functions.GetAva(u, "100", true, false), null, null }) : new Dictionary<string, object[]>();
                var from = sginvs != null && sginvs.Type == JTokenType.Array ? sginvs.ToDictionary(u => (string)u["id"], u => Functions.GetName(u)) : new Dictionary<string, string>();
                var items = d.Type == JTokenType.Object && d["items"] != null ? d["items"].Where(r => users.ContainsKey((string)r["user_id"])).ToList() : new List<JToken>();

                if (count > 0 && items.Count > 0)
                {
                    var header = new TextBlock
                    {
                        Text = suggested ? Localizations.FriendsSuggestions : Localizations.FriendsRequests,
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        Foreground = Brushes.VK_139_143_148,
                        Margin = new Thickness(20, 21, 60, 9),
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        IsTapEnabled = true
                    };
                    CursorEffect.Set(header, null);
                    header.Tapped += (o, a) => StaticObjects.RootFrame.Navigate(typeof(FriendsRequests), new[] { page.req_count.Text, page.suggestions });
                    page.requests.Children.Add(header);
                    foreach (var r in items)
                    {
                        var id = (string)r["user_id"];
                        var sub = suggested && r["from"] != null && from.ContainsKey((string)r["from"]) ? Localizations.SuggestionsFrom + " " + from[(string)r["from"]] : null;
                        var card = FriendsObjects.GetReq(users, r, page.hoverPressed, suggested ? 4 : 3, sub, null, 0);
                        card.Margin = new Thickness(20, 11, 20, 20);
                        // A separator goes before every card but the first, so cards and
                        // separators alternate after the header.
                        if (page.requests.Children.Count > 1)
                            page.requests.Children.Add(new Border { BorderBrush = Brushes.VK_237_242_247, BorderThickness = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Stretch, Height = 2 });
                        page.requests.Children.Add(card);
                        var accept = (Button)card.Children[card.Children.Count - 2];
                        var hide = (Button)card.Children[card.Children.Count - 1];
                        // Accepting adds the friend, hiding declines and keeps a follower; either way
                        // the column is fetched again.
                        accept.Click += async (o, a) =>
                        {
                            try
                            {
                                accept.IsEnabled = hide.IsEnabled = false;
                                await API.friends.add(id);
                                UpdateRequests(null, null, 0, 0, null, page);
                            }
                            catch
                            {
                            }
                        };
                        hide.Click += async (o, a) =>
                        {
                            try
                            {
                                accept.IsEnabled = hide.IsEnabled = false;
                                await API.friends.delete(id);
                                UpdateRequests(null, null, 0, 0, null, page);
                            }
                            catch
                            {
                            }
                        };
                    }
                    page.requs.Visibility = page.current_list == "_all" ? Visibility.Visible : Visibility.Collapsed;

                    // When the cards do not fit the column, a "show all" row takes the bottom and
                    // cards are dropped from the end, each with its separator, until they fit.
                    var room = StaticObjects.Window.Height - page.viewer.Margin.Top - page.viewer_content.Margin.Bottom - 2;
                    page.requests.UpdateLayout();
                    if (count > items.Count || Functions.GetRealSize(page.requests).Height > room)
                    {
                        var all = new Grid { IsTapEnabled = true, Background = Brushes.VK_White, Height = 64, HorizontalAlignment = HorizontalAlignment.Stretch };
                        all.Children.Add(new Border { BorderThickness = new Thickness(2), BorderBrush = Brushes.VK_218_223_229, Margin = new Thickness(-2), Visibility = Visibility.Collapsed });
                        all.Children.Add(new TextBlock
                        {
                            Text = Localizations.ShowAll + " " + Functions.GetPadegedPhrase(count, Localizations.friendRequest1, Localizations.friendRequest2, Localizations.friendRequest3),
                            FontSize = 21.333,
                            CharacterSpacing = 10,
                            FontWeight = FontWeights.Light,
                            Foreground = Brushes.VK_71_116_168,
                            Margin = new Thickness(20, 18, 0, 0)
                        });
                        CursorEffect.Set(all, null);
                        TiltEffect.Set(all);
                        page.hoverPressed.Set(all, a => ((Grid)a).Children[0].Visibility = Visibility.Visible, a => ((Grid)a).Children[0].Visibility = Visibility.Collapsed, null);
                        all.Tapped += (o, a) => StaticObjects.RootFrame.Navigate(typeof(FriendsRequests), new[] { page.req_count.Text, page.suggestions });
                        page.requests.Children.Add(all);
                        while (page.requests.Children.Count > 3 && Functions.GetRealSize(page.requests).Height > room)
                        {
                            page.requests.Children.RemoveAt(page.requests.Children.Count - 2);
                            if (page.requests.Children.Count > 3)
                                page.requests.Children.RemoveAt(page.requests.Children.Count - 2);
                        }
                    }
                    else
                    {
                        // The column is stretched to the bottom with a white filler.
                        page.requests.Children.Add(new Grid { Background = Brushes.VK_White, Height = Math.Max(0, room - Functions.GetRealSize(page.requests).Height) });
                    }
                }
                else
                    page.requs.Visibility = Visibility.Collapsed;

                page.list_cont.Margin = new Thickness(page.requs.Visibility == Visibility.Collapsed ? 284 : 694, 2, 0, 0);
                page.CheckMinWidth();

                // Slot 2 of the account counters holds the friend request badge.
                var vs = (int[])StaticObjects.AppSet["Account_Counters"];
                if (vs != null && vs.Length > 2 && vs[2] != y)
                {
                    vs[2] = y;
                    StaticObjects.AppSet["Account_Counters"] = vs;
                    GALDELIX.Common.Services.Menu.Full.UpdateInds();
                    GALDELIX.Common.Services.Menu.Bar.Current.UpdateInds();
                }
                page.is_request_updating = false;
            }
            catch
            {
                err = true;
            }
            // A failure retries a fresh load after 500 ms for as long as the page is actual.
            if (err && page.is_actual_page)
            {
                await Task.Delay(500);
                page.is_request_updating = false;
                UpdateRequests(null, null, 0, 0, null, page);
            }
        }
    }
}
