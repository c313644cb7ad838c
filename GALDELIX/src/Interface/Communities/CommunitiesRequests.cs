/*
 * Shows the user's pending community invitations in a side panel of a CommunitiesPage.
 * UpdateRequests waits until the page is on screen, fetches as many invitations as the window
 * height can fit (unless data is passed in), and rebuilds the panel from rows built by GetReq. It
 * wires each row's buttons to join or leave the community and then reload everything. If the rows
 * overflow, it adds a tile that opens the full list and trims rows until they fit. It also stores
 * the invitation count in the account counters. Any failure retries the whole update after half a
 * second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Friends;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Communities {
	public static partial class CommunitiesRequests {
		public static async void UpdateRequests(Newtonsoft.Json.Linq.JToken reqs, Newtonsoft.Json.Linq.JToken fromers, CommunitiesPage page) {
			// Polls every 100 ms until this page is the frame's current page, so layout
			// measurements below use the real on-screen tree; stops early if the page is no longer
			// actual.
			while (page.is_actual_page && (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != page))
				await System.Threading.Tasks.Task.Delay(100);
			if (!page.is_actual_page)
				return;
			bool err = false;
			try {
				// is_request_updating blocks overlapping refreshes; it is cleared at the end of a
				// successful run or before the retry in the error path.
				if (page.is_request_updating)
					return;
				page.is_request_updating = true;
				if (reqs == null) {
					// The batch size is the rows that fit in the free height at 132 px each: a
					// window 800 high with a zero bottom margin gives (800-110-0-66)/132 = 4.73,
					// rounded to 5. One script call returns the invitations and, in the genitive
					// case, the users who sent them.
					string s = await Common.Core.API.execute.run("var d=API.groups.getInvites({count:" + Math.Round((StaticObjects.Window.Height - 110 - page.viewer_content.Margin.Bottom - 66) / 132) + "});var e=API.users.get({user_ids:d.items@.invited_by,name_case:\"gen\"});return[d,e];");
					Newtonsoft.Json.Linq.JToken resp = Newtonsoft.Json.Linq.JToken.Parse(s)["response"];
					reqs = resp[0];
					fromers = resp[1];
				}
				page.requs.Visibility = Visibility.Collapsed;
				// Child 0 of requests is kept and everything after it is dropped from the end.
				while (page.requests.Children.Count > 1)
					page.requests.Children.RemoveAt(page.requests.Children.Count - 1);
				// Child 0 of requs is kept; index 1 onward holds the previous run's show-all tile
				// or blank filler.
				while (page.requs.Children.Count > 1)
					page.requs.Children.RemoveAt(1);
				int count = (int)reqs["count"];
				page.req_count.Text = count.ToString();
				if (count > 0) {
					// The panel becomes visible only in "all" mode, although rows are still built
					// in other modes.
					if (page.mode == "all")
						page.requs.Visibility = Visibility.Visible;
					// Maps sender id to display name for GetReq's sender line.
					Dictionary<string, string> frs = fromers.ToDictionary(us => (string)us["id"], us => Functions.GetName(us));
					foreach (Newtonsoft.Json.Linq.JToken r in reqs["items"]) {
						Grid rq = GetReq(r, page.hoverPressed, frs);
						// A separator goes before every row except the first, so rows and
						// separators alternate.
						if (page.requests.Children.Count > 1)
							page.requests.Children.Add(new Border() { BorderBrush = Brushes.VK_237_242_247, BorderThickness = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Stretch, Height = 2, Margin = new Thickness(0, -5, 0, 0) });
						page.requests.Children.Add(rq);
						// Relies on GetReq adding accept and decline as the grid's last two
						// children.
						Button but_y = (Button)((Grid)rq).Children[((Grid)rq).Children.Count - 2];
						Button but_n = (Button)((Grid)rq).Children[((Grid)rq).Children.Count - 1];
						// Accepting joins the community, then reloads from the server by passing
						// nulls; failures are ignored.
						but_y.Click += async (o, e) => {
							try {
								await Common.Core.API.groups.join((string)r["id"]);
								UpdateRequests(null, null, page);
							}
							catch {
							}
						};
						// Declining leaves the community, then reloads the same way.
						but_n.Click += async (o, e) => {
							try {
								await Common.Core.API.groups.leave((string)r["id"]);
								UpdateRequests(null, null, page);
							}
							catch {
							}
						};
						// Accept must be measured before decline is shifted: an accept 100 px wide
						// moves decline's left margin from 65 to 165, putting it 6 px right of
						// accept's end.
						but_y.UpdateLayout();
						but_n.Margin = new Thickness(but_n.Margin.Left + but_y.GetRealSize().Width, but_n.Margin.Top, but_n.Margin.Right, but_n.Margin.Bottom);
					}
				}
				// The list is pushed 410 px right only while the panel is shown.
				page.list_cont.Margin = new Thickness(page.requs.Visibility == Visibility.Collapsed ? 0 : 410, 2, 0, 0);
				page.CheckMinWidth();
				page.requests.UpdateLayout();
				// The rows need 64 px beyond their own height; if they exceed the free height, a
				// show-all tile replaces the overflow.
				if (page.requests.GetRealSize().Height + 64 > StaticObjects.Window.Height - 110 - page.viewer_content.Margin.Bottom) {
					Grid gr = new Grid() { VerticalAlignment = VerticalAlignment.Stretch, IsTapEnabled = true, Background = Brushes.VK_White, HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(0, 2, 0, 0) };
					// A hidden border that the hover handler below makes visible.
					gr.Children.Add(new Border() { BorderThickness = new Thickness(2), BorderBrush = Brushes.VK_218_223_229, Margin = new Thickness(-2, -2, -2, -2), VerticalAlignment = VerticalAlignment.Stretch, Visibility = Visibility.Collapsed });
					Grid gr_cont = new Grid() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
					gr_cont.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
					gr_cont.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
					TextBlock it = new TextBlock() { Foreground = Brushes.VK_71_116_168, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Text = Localizations.ShowAll + " " + Functions.GetPadegedPhrase(count, Localizations.invitation1, Localizations.invitation2, Localizations.invitation3), Margin = new Thickness(20, 21, 0, 0) };
					Grid.SetColumn(it, 0);
					gr_cont.Children.Add(it);
					Image iw = new Image() { Stretch = Stretch.None, Source = ImagesCache.Get("Others/arrowRight"), Margin = new Thickness(12, 29, 0, 0), VerticalAlignment = VerticalAlignment.Top };
					Grid.SetColumn(iw, 1);
					gr_cont.Children.Add(iw);
					gr.Children.Add(gr_cont);
					page.requs.Children.Add(gr);
					Grid.SetRow(gr, 1);
					CursorEffect.Set(gr);
					TiltEffect.Set(gr);
					// The tile opens FriendsRequests with the current count text and two "1"
					// values.
					gr.Tapped += (o, e) => StaticObjects.RootFrame.Navigate(typeof(FriendsRequests), new[] { page.req_count.Text, "1", "1" });
					page.hoverPressed.Set(gr, e => ((Grid)e).Children[0].Visibility = Visibility.Visible, e => ((Grid)e).Children[0].Visibility = Visibility.Collapsed);
					page.requests.UpdateLayout();
					// Each pass drops the last row and the separator before it, re-measuring until
					// the rows plus 64 px fit.
					while (page.requests.GetRealSize().Height + 64 > StaticObjects.Window.Height - 110 - page.viewer_content.Margin.Bottom) {
						page.requests.Children.RemoveAt(page.requests.Children.Count - 1);
						page.requests.Children.RemoveAt(page.requests.Children.Count - 1);
						page.requests.UpdateLayout();
					}
				}
				else {
					// With no overflow, a blank white grid fills the panel's second row instead of
					// the tile.
					Grid ac = new Grid() { VerticalAlignment = VerticalAlignment.Stretch, Background = Brushes.VK_White, HorizontalAlignment = HorizontalAlignment.Stretch };
					page.requs.Children.Add(ac);
					Grid.SetRow(ac, 1);
				}

				// Slot 3 of the stored counters holds the invitation count; the array is written
				// back, and both indicator sets refresh from it.
				int[] vs = (int[])StaticObjects.AppSet["Account_Counters"];
				vs[3] = count;
				StaticObjects.AppSet["Account_Counters"] = vs;
				Full.UpdateInds();
				GALDELIX.Common.Services.Menu.Bar.Current.UpdateInds();
				page.is_request_updating = false;
			}
			catch {
				err = true;
			}
			// On failure, waits 500 ms, clears the busy flag so the guard lets the next call
			// through, and reloads from scratch, but only while the page is still actual.
			if (err && page.is_actual_page) {
				await System.Threading.Tasks.Task.Delay(500);
				page.is_request_updating = false;
				UpdateRequests(null, null, page);
			}
		}

		/// <summary>
		/// An invitation row, 132 px high with its margins: the community's picture and name, who
		/// sent it (frs maps a user id to the name in the genitive) and the accept and decline
		/// buttons as the last two children. Both buttons start at the same place; the caller
		/// moves decline right by the measured width of accept.
		/// </summary>
		public static Grid GetReq(Newtonsoft.Json.Linq.JToken r, HoverPressed hoverPressed, Dictionary<string, string> frs) {
			string id = (string)r["id"];
			// Tag keeps the community id on the row.
			Grid g = new Grid() { Margin = new Thickness(20, 20, 20, 20), HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top, Tag = id };
			BImage ava = new BImage(true) { Width = 50, Height = 50, Source = Functions.GetAva(r, "50", false, false), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true };
			TextBlock name = new TextBlock() { Text = Functions.ToViewText((string)r["name"], TextWrapping.NoWrap), IsColorFontEnabled = false, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_71_116_168, Margin = new Thickness(62, -1, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true };
			g.Children.Add(ava);
			g.Children.Add(name);
			foreach (FrameworkElement e in new FrameworkElement[] { ava, name }) {
				CursorEffect.Set(e);
				// Both the picture and the name open the community's profile, addressed by the id
				// with a leading minus.
				e.Tapped += (o, a) => StaticObjects.RootFrame.Navigate(typeof(ProfilePage), "-" + id);
			}
			// The name gets three opacity states from the shared hover handler: 0.8, 1 and 0.4.
			hoverPressed.Set(name, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
			string from = (string)r["invited_by"];
			// The sender line appears only when invited_by is present and that user was among the
			// fetched names.
			if (from != null && frs.ContainsKey(from))
				g.Children.Add(new TextBlock() { Text = Localizations.InvitationFrom + " " + frs[from], FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Margin = new Thickness(63, 28, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Top });
			Button accept = new Button() { Content = Localizations.Accept, Style = (Style)Application.Current.Resources["QButtonStyle"], Height = 38, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(59, 54, 0, 0) };
			Button decline = new Button() { Content = Localizations.Decline, Style = (Style)Application.Current.Resources["ButtonStyle"], Height = 38, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(65, 54, 0, 0) };
			CursorEffect.Set(accept);
			CursorEffect.Set(decline);
			// Accept must be added before decline and both after everything else; UpdateRequests
			// finds them by position.
			g.Children.Add(accept);
			g.Children.Add(decline);
			return g;
		}
	}
}
