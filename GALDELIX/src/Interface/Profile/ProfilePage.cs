/*
 * Shows a VK user or community profile as a horizontally scrolling page: a block of profile
 * columns on the left and a paged wall of posts to their right. The page is keyed by uid, where a
 * leading '-' marks a community and Remove(0, 1) gives its bare id for community-only calls.
 * CreateInfo loads all profile data in one execute script and hands it to ProfileInfo.Set, then
 * starts the first wall load. WallProload fetches pages of posts using the proload offset and
 * flag, which it shares with the scroll, resize and refresh handlers. Fetched pages are cached in
 * walls so an orientation change can rebuild the wall without new requests.
 */
using HockeyApp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Common.Services.Menu;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Publishing;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.ViewManagement;
using Windows.UI.Core;
using Windows.UI.StartScreen;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Interface.Messages;

namespace GALDELIX.Interface.Profile
{
	public sealed partial class ProfilePage : AdvancedPage
	{
		/// <summary>
		/// Gates scroll-driven paging in Viewer_OnViewChanged; while false, scrolling never fetches
		/// posts.
		/// </summary>
		private bool loaded;
		/// <summary>
		/// Owner id of the shown profile; it starts as the signed-in user's id and is negative for
		/// a community.
		/// </summary>
		public string uid = API.UserId;
		public string title_gen;
		/// <summary>
		/// Number of posts requested per wall page, recomputed from Functions.GetPartion(15) on
		/// each resize.
		/// </summary>
		private int partion;
		/// <summary>
		/// Passed as AlbumCount when the avatar opens the photo viewer.
		/// </summary>
		public int avas_count;
		public static Canvas upload_popup;
		public static AdvancedPopup current_popup;
		public bool can_post;
		public bool blacklisted;
		public string rodit;
		/// <summary>
		/// Orientation the wall was last laid out for; a mismatch triggers a rebuild from walls and
		/// blocks scroll paging.
		/// </summary>
		private ApplicationViewOrientation last_orientation;
		/// <summary>
		/// Set while a resize pass is waiting for the page to become current, so later resize
		/// events only update sizes and return.
		/// </summary>
		private bool is_size_change_need;
		private double preinfo_offset;
		private bool need_bar_back;
		/// <summary>
		/// Compared with "event" in Btn2_OnTapped to show the attendance menu.
		/// </summary>
		public string group_mode;
		/// <summary>
		/// The two wall filter tabs, created with the header item on the first wall load; their Tag
		/// holds the filter value.
		/// </summary>
		private Grid btn_all;
		private Grid btn_owner;
		/// <summary>
		/// Restriction level returned by ProfileInfo.Set: only 0 loads the wall and offers
		/// bookmarks, and only values below 2 offer block and report.
		/// </summary>
		private int banned;

		public readonly HoverPressed hoverPressed = new HoverPressed();
		public readonly Proload proload = new Proload();
		/// <summary>
		/// Either "all" or "owner"; sent as the filter of wall.get and matched against the tabs'
		/// Tag.
		/// </summary>
		public string wall_mode = "all";
		/// <summary>
		/// Each raw wall.get response in load order, replayed by CurrentOnSizeChanged when the
		/// layout orientation changes.
		/// </summary>
		private readonly List<JToken> walls = new List<JToken>();

		public ProfilePage()
		{
			InitializeComponent();

			// Subscribing before the first call means later window resizes re-run the same layout
			// logic.
			StaticObjects.Window.Changed += CurrentOnSizeChanged;

			CurrentOnSizeChanged(null, null);
		}

		#region Init and order
		// Layout update on window size change
		private async void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			// The page size is taken before the wait below, so it is already set if a load starts
			// during that wait.
			partion = Functions.GetPartion(15);

			// The sizes below depend on whether the side bar is visible, so the method waits until
			// the bar exists.
			while (Bar.Current == null)
				await Task.Delay(50);

			// 148 px is left for the header; the full block is 2 px taller than the avatar block,
			// and its minimum width removes 415 px plus 90 px when the bar is visible.
			block_ava.MinHeight = StaticObjects.Window.Height - 148d;
			full_bloc_cont.Height = block_ava.MinHeight + 2;
			full_bloc_cont.MinWidth = (StaticObjects.Window.Width - (Bar.Current.Visibility == Visibility.Visible ? 90 : 0) - 415);
			viewer_content.Height = StaticObjects.Window.Height - 110d;

			// Only one pass waits at a time; other calls stop here after updating the sizes.
			if (is_size_change_need)
				return;
			is_size_change_need = true;
			// Waits while no page is current, while another page is current and this one is still
			// the actual page, or while the full block is shown.
			while (!StaticObjects.RootFrame.HasCurrentPage || (StaticObjects.RootFrame.CurrentPage.Page != this && is_actual_page || full_bloc_cont.Visibility == Visibility.Visible))
				await Task.Delay(100);

			if (is_actual_page)
			{
				is_size_change_need = false;

				var new_orientation = Functions.GetLayoutOrientation();

				// Rebuilds only when no page is loading, so a replay cannot interleave with a
				// fetch; the current scroll offset is passed so each replayed batch restores it.
				if (last_orientation != new_orientation && progress_b.Visibility == Visibility.Collapsed)
				{
					var width = viewer.HorizontalOffset;
					wall.ClearItems();
					foreach (var f in walls)
						WallProload(f, width);
				}
				last_orientation = new_orientation;

				partion = Functions.GetPartion(15);
				header_cont.Margin = new Thickness(79, 47, pars_btn.Visibility == Visibility.Visible ? 150 : 60, 0);
				// Requests another page while the loaded count is below one screen's worth, which
				// fills a wider window after a resize.
				if (viewer_content.Visibility == Visibility.Visible && partion > proload.Offset && proload.Can)
				{
					progress_b.Visibility = Visibility.Visible;
					proload.Can = false;

					WallProload(null, -1);
				}
				CheckProfileBottomLine();
			}
		}

		/// <summary>
		/// Sends accelerator keys to Functions.ScrollByKey so the keyboard can scroll the viewer.
		/// </summary>
		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender,
			AcceleratorKeyEventArgs args)
		{
			Functions.ScrollByKey(viewer, args, null, this);
		}
		#endregion

		#region Profile builder
		// Loading of user/group info
		public string[] group_pars;
		/// <summary>
		/// Bookmark state of the profile; it picks the add or remove bookmark item and is flipped
		/// after a successful fave call.
		/// </summary>
		public bool favorite;
		public Grid gifts_panel;
		/// <summary>
		/// Builds one VKScript program, runs it with a single execute call and passes the
		/// 20-element result array to ProfileInfo.Set in the order a..w listed in the return
		/// statement. On any failure it waits 500 ms and calls itself again for as long as the page
		/// is the actual page.
		/// </summary>
		private async void CreateInfo()
		{
			await Task.Delay(10);

			var ex = false;
			try
			{
				// The leading '-' chooses between user and community branches for the statistics
				// call and for every script part below.
				if (uid[0] != '-')
					Stats.open_user(uid);
				else
					Stats.open_group(uid.Remove(0, 1));

				var code = "var a=";
				// a holds the profile itself, with a different field list for users and for
				// communities.
				code += uid[0] != '-' ? ("API.users.get({user_ids:" + uid + ",fields:\"is_favorite,can_send_friend_request,occupation,blacklisted,blacklisted_by_me,counters,sex,can_post,photo_max,online,last_seen,verified,status,can_write_private_message,wall_default,maiden_name,relation,bdate,home_town,personal,relatives,country,city,contacts,connections,site,activities,interests,music,movies,tv,books,games,quotes,about,schools,universities,first_name_gen,last_name_gen\"})") : ("API.groups.getById({group_id:" + uid.Remove(0, 1) + ",fields:\"is_favorite,counters,photo_max,verified,status,country,city,start_date,finish_date,contacts,links,site,description,can_post,is_admin,can_see_all_posts\"})");
				code += ";var b=" + (uid[0] != '-' ? ("API.friends.areFriends({user_ids:" + uid + "})") : ("API.groups.isMember({group_id:" + uid.Remove(0, 1) + ",extended:1})"));
				code += ";var c=" + (uid[0] != '-' ? ("API.users.getSubscriptions({user_id:" + uid + ",fields:\"photo_50,photo_100,status\",extended:1,count:3})") : "[]");
				code += ";var d=" + (uid[0] != '-' ? ("API.friends.getMutual({target_uid:" + uid + ",count:5,order:\"random\"});d=API.users.get({user_ids:d,fields:\"photo_50,photo_100\"});var e=API.friends.getMutual({target_uid:" + uid + "}).length") : "[];var e=0");
				code += ";var f=" + (uid[0] != '-' ? ("API.friends.get({user_id:" + uid + ",order:\"random\",count:5,fields:\"photo_50,photo_100\"})") : ("API.groups.getMembers({group_id:" + uid.Remove(0, 1) + ",count:5,fields:\"photo_50,photo_100\"})"));
				// g and h are fixed placeholders, so the positions of later results in the
				// returned array stay the same.
				code += ";var g=[];var h=0";
				code += ";var j=API.photos.getAlbums({owner_id:" + uid + ",count:2,need_covers:1,photo_sizes:1});var k=API.video.get({owner_id:" + uid + ",width:130,count:2});var l=API.photos.get({album_id:\"preview\",owner_id:" + uid + ",count:10,photo_sizes:1});var m=API.audio.get({owner_id:" + uid + ",count:3})";
				// p reads the relation partner and relatives ids from a[0], so it must come after
				// a in the script; for communities p and q are empty.
				code += ";var p=" + (uid[0] != '-' ? ("API.users.get({user_ids:a[0].relation_partner.id+\",\"+a[0].relatives@.id,fields:\"photo_50,photo_100,sex,first_name_ins,last_name_ins,first_name_abl,last_name_abl,first_name_acc,last_name_acc\"});var q=API.database.getCitiesById({city_ids:a[0].schools@.city})") : "[];var q=[]");
				code += ";var r=" + (uid[0] != '-' ? "[]" : "API.board.getTopics({group_id:" + uid.Remove(0, 1) + ",count:3})");
				code += ";var s=" + (uid[0] != '-' ? "[]" : "API.users.get({user_ids:a[0].contacts@.user_id,fields:\"photo_50,photo_100\"})");
				code += ";var t=" + (uid[0] != '-' ? "API.groups.get({user_id:" + uid + ",count:5,extended:1})" : "[]");
				// The documents count is asked only for the signed-in user's own page or a
				// community, otherwise it is 0.
				code += ";var u=" + ((uid == API.UserId || uid[0] == '-') ? "API.docs.get({owner_id:\"" + uid + "\"}).count" : "0");
				code += ";var v=API.photos.getProfile({owner_id:" + uid + "}).count";
				code += ";var w=" + (uid[0] == '-' ? "[]" : "API.gifts.get({user_id:" + uid + ",count:4})");

				code += ";return[a,b,c,d,e,f,g,h,j,k,l,m,p,q,r,s,t,u,v,w];";

				var message = await API.execute.run(code);
				var response = JToken.Parse(message)["response"];
				// ProfileInfo.Set fills the page from the response and returns the restriction
				// level that decides whether the wall loads.
				banned = ProfileInfo.Set(response, this);

				viewer_content.Visibility = pars_btn.Visibility = Visibility.Visible;
				// Runs the resize logic again now that content is visible, so sizes and the bottom
				// line match the filled profile.
				CurrentOnSizeChanged(null, null);
				PageAnimation(false);
				if (banned == 0)
				{
					await Task.Delay(100);
					WallProload(null, -1);
				}
			}
			catch
			{
				ex = true;
			}
			if (ex && is_actual_page)
			{
				await Task.Delay(500);
				CreateInfo();
			}
		}
		#endregion

		#region Page Appearance
		// Method or Page animation
		public void PageAnimation(bool simple)
		{
			if (simple)
				Animations.FeatheredEnter(new List<FrameworkElement> {title, verify, pars_btn, viewer_content}, true);
			else
			{
				Animations.FeatheredEnter(new List<FrameworkElement> {title, verify, pars_btn}, false);

				Animations.ColumnsElementsAdding(GetProfileColumns());
			}
		}

		/// <summary>
		/// Splits the profile blocks into columns that fit the window height minus 148 px, counting
		/// 10 px spacing after each block. Example with a window height of 748 (limit 600) and
		/// heights 300, 250, 100: 300 gives a total of 310, 250 gives 570, and 100 would give 670,
		/// so it starts a second column. The first block never starts a new column, even if it is
		/// taller than the limit.
		/// </summary>
		private List<List<FrameworkElement>> GetProfileColumns()
		{
			var height = 0d;
			var columns = new List<List<FrameworkElement>>();
			var column = new List<FrameworkElement>();
			foreach (FrameworkElement e in profile.Children)
			{
				if (height + e.Height > StaticObjects.Window.Height - 148 && profile.Children.IndexOf(e) != 0)
				{
					height = 0;
					columns.Add(column);
					column = new List<FrameworkElement>();
				}
				height += e.Height + 10;
				column.Add(e);
			}
			columns.Add(column);
			return columns;
		}

		public void CheckProfileBottomLine()
		{
			// Waits for every block to have a MinHeight; while any is 0 the layout is not ready
			// and nothing changes.
			if (profile.Children.Cast<FrameworkElement>().Any(e => e.MinHeight == 0))
				return;

			// Heights are reset to MinHeight before columns are computed, so earlier stretching
			// does not affect the split.
			foreach (FrameworkElement e in profile.Children)
				e.Height = e.MinHeight;

			foreach (var column in GetProfileColumns())
			{
				// Stretches each column's last block so the column ends at the same bottom line.
				// Example with a height of 748 and blocks of 300 and 250: sum = 310 + 260 = 570,
				// so last = 748 + 250 - 570 - 138 = 290, and 300 + 10 + 290 = 600.
				var last = column[column.Count - 1];
				var sum = column.Sum(e => e.MinHeight + 10);
				last.Height = StaticObjects.Window.Height + last.MinHeight - sum - 138;
			}

			// ActualWidth is read right after, so the layout is forced first; the wall's left
			// padding and the placeholder then start 20 px right of the profile.
			profile.UpdateLayout();
			wall.Padding = new Thickness(Convert.ToInt32(Math.Round(profile.ActualWidth + 20)),
				wall.Padding.Top, wall.Padding.Right, wall.Padding.Bottom);
			nullerr.Margin = new Thickness(profile.ActualWidth + 20, 76, 0, 0);
		}
		#endregion

		#region Wall Content
		// Posts load
		private async void WallProload(JToken js, double need_add)
		{
			var info = new Dictionary<string, object[]>();
			var old_count = wall.ItemsCollection.Count;

			var ex = false;
			try
			{
				if (js == null)
				{
					var message =
						await API.execute.run("var a=API.wall.get({count:" + partion + ",offset:" +
							proload.Offset + ",owner_id:" + uid + ",extended:1,filter:\"" +
							wall_mode + "\",photo_sizes:1});var b=API.wall.get({owner_id:" +
							uid + ",filter:\"" + (wall_mode == "all" ? "owner" : "all") + "\"}).count;return[a,b];");
					js = JToken.Parse(message)["response"];
				}
				// A boolean in place of the wall object is treated as an unavailable wall: the
				// spinner hides and paging stops.
				if (js[0].Type == JTokenType.Boolean)
				{
					progress_b.Visibility = Visibility.Collapsed;
					proload.Can = false;
				}
				else
				{
					var need_l = (string)js[1];
					var mainc = js[0];

					var groups = mainc["groups"];
					// Author lookup keyed by id, with negative ids for communities; each entry is
					// name, 50 px avatar, sex (-1 if missing, 0 for communities) and 100 px
					// avatar.
					info = mainc["profiles"].ToDictionary(u => (string)u["id"],
						u => new object[]
						{
							Functions.GetName(u),
							Functions.GetAva(u, "50"), 
							u["sex"] == null ? -1 : (int)u["sex"],
							Functions.GetAva(u, "100")
						});
					foreach (var u in groups)
						info.Add("-" + (string)u["id"],
							new object[]
							{
								Functions.ToViewText((string)u["name"]),
								Functions.GetAva(u, "50", false), 0,
								Functions.GetAva(u, "100", false)
							});

					var needs = mainc["items"].ToList()
						.Select(n => NewsPost.Get(n, info, null, hoverPressed, proload,
							wall, progress_b, nullerr, uid[0] != '-' ? "wall_user" : "wall_group")).ToList();

					// Only the first batch gets the decorative header item with the two filter
					// tabs and the new post button.
					if (old_count == 0)
					{
						var ac = new
						{
							btn = new Image(),
							bck = new Grid
							{
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left, Height = 60,
								Width = 510, Background = Brushes.VK_White
							}
						};

						ac.btn.Stretch = Stretch.None;
						ac.btn.VerticalAlignment = VerticalAlignment.Top;
						ac.btn.HorizontalAlignment = HorizontalAlignment.Right;
						ac.btn.Source = ImagesCache.Get("Others/newPost", false);
						ac.btn.Margin = new Thickness(0, 20, 20, 0);
						if (!can_post)
							ac.btn.Visibility = Visibility.Collapsed;

						btn_all = new Grid
						{
							Margin = new Thickness(14, 14, 0, 0), Tag = "all", Height = 32,
							HorizontalAlignment = HorizontalAlignment.Left,
							VerticalAlignment = VerticalAlignment.Top
						};
						var btn0_t = new TextBlock
						{
							FontSize = 14.667, CharacterSpacing = 20,
							FontWeight = FontWeights.SemiBold,
							Foreground = Brushes.VK_58_72_89,
							Margin = new Thickness(10, 8, 0, 0), Text = Localizations.AllPosts
						};
						var btn1_t = new TextBlock
						{
							FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold,
							Foreground = Brushes.VK_139_143_148,
							Margin = new Thickness(6, 10, 10, 0),
							Text = (wall_mode == "all" ? (string)js[0]["count"] : need_l).AsLongNumber()
						};

						Grid.SetColumn(btn0_t, 0);
						Grid.SetColumn(btn1_t, 1);
						btn_all.Children.Add(btn0_t);
						btn_all.Children.Add(btn1_t);

						btn_owner = new Grid
						{
							Margin = new Thickness(5, 14, 0, 0), Tag = "owner", Height = 32,
							HorizontalAlignment = HorizontalAlignment.Left,
							VerticalAlignment = VerticalAlignment.Top
						};
						var btn2_t = new TextBlock
						{
							FontSize = 14.667, CharacterSpacing = 20,
							FontWeight = FontWeights.SemiBold,
							Foreground = Brushes.VK_58_72_89,
							Margin = new Thickness(10, 8, 0, 0),
							Text = uid == API.UserId ? Localizations.MyPosts : Localizations.Posts + " " + rodit
						};
						var btn3_t = new TextBlock
						{
							FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold,
							Foreground = Brushes.VK_139_143_148,
							Margin = new Thickness(6, 10, 10, 0),
							Text = (wall_mode == "owner" ? (string)js[0]["count"] : need_l).AsLongNumber()
						};

						Grid.SetColumn(btn2_t, 0);
						Grid.SetColumn(btn3_t, 1);
						btn_owner.Children.Add(btn2_t);
						btn_owner.Children.Add(btn3_t);

						ac.bck.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
						ac.bck.ColumnDefinitions.Add(new ColumnDefinition
							{Width = new GridLength(1, GridUnitType.Star)});

						btn_all.ColumnDefinitions.Add(new ColumnDefinition
							{Width = GridLength.Auto});
						btn_all.ColumnDefinitions.Add(new ColumnDefinition
							{Width = GridLength.Auto});

						btn_owner.ColumnDefinitions.Add(new ColumnDefinition
							{Width = GridLength.Auto});
						btn_owner.ColumnDefinitions.Add(new ColumnDefinition
							{Width = GridLength.Auto});

						hoverPressed.Set(ac.btn, r => ((Image)r).Opacity = 0.8, r => ((Image)r).Opacity = 1,
							r => ((Image)r).Opacity = 0.4);
						hoverPressed.Set(btn_all, wall_btn_entered, wall_btn_exited, wall_btn_pressed);
						hoverPressed.Set(btn_owner, wall_btn_entered, wall_btn_exited, wall_btn_pressed);

						btn_all.Tapped += wall_mode_change;
						btn_owner.Tapped += wall_mode_change;
						ac.btn.Tapped += new_post;

						CursorEffect.Set(ac.btn);
						CursorEffect.Set(btn_all);
						CursorEffect.Set(btn_owner);

						Grid.SetColumn(btn_all, 0);
						Grid.SetColumn(btn_owner, 1);
						Grid.SetColumn(ac.btn, 1);
						(wall_mode == "all" ? btn_all : btn_owner).Background = Brushes.VK_240_242_245;
						var item = new ItemsViewItem
						{
							Content = ac.bck,
							FixedWidth = 520, FixedHeight = 70, IsDecorative = true
						};
						ac.bck.Children.Add(ac.btn);
						ac.bck.Children.Add(btn_all);
						ac.bck.Children.Add(btn_owner);

						needs.Insert(0, item);
					}
					wall.AddItems(needs);
					NewsCompress.CheckBottomLine(wall, hoverPressed);

					progress_b.Visibility = Visibility.Collapsed;
					CheckNuller();

					// Only new fetches advance the offset. Example with 45 posts and partion 20:
					// after three loads the offset is 60, so Can becomes false.
					if (need_add == -1) proload.Offset += partion;
					proload.Can = (int)js[0]["count"] > proload.Offset;

					if (need_add == -1)
					{
						// New fetches are cached for replay, while replays scroll back to the
						// offset saved before the rebuild.
						walls.Add(js);
						Animations.ItemsViewAdding(wall, old_count == 0 ? -1 : old_count);
					}
					else
					{
						viewer.UpdateLayout();
						viewer.ChangeView(need_add, null, null, true);
					}
				}
			}
			catch
			{
				ex = true;
			}
			if (ex && is_actual_page)
			{
				await Task.Delay(500);
				WallProload(js, need_add);
			}
		}

		public static readonly Action<FrameworkElement> entered = e => e.Opacity = 0.8;
		public static readonly Action<FrameworkElement> exited = e => e.Opacity = 1;
		public static readonly Action<FrameworkElement> pressed = e => e.Opacity = 0.4;

		/// <summary>
		/// Hover and press only change the background; wall_btn_exited keeps the active tab
		/// highlighted by comparing its Tag with wall_mode.
		/// </summary>
		private static void wall_btn_pressed(FrameworkElement obj)
			=> ((Grid)obj).Background = Brushes.VK_228_231_235;

		private void wall_btn_exited(FrameworkElement obj)
			=> ((Grid)obj).Background = (string)obj.Tag == wall_mode ? Brushes.VK_240_242_245 : Brushes.VK_Transparent;

		private static void wall_btn_entered(FrameworkElement obj)
			=> ((Grid)obj).Background = Brushes.VK_240_242_245;

		// Opening of new post editor
		private void new_post(object o, TappedRoutedEventArgs e)
		{
			// Opens the post editor for this wall, passing the community parameters held in
			// group_pars.
			new PublishingPage().Show(uid, group_pars);
		}

		// Switching all/owner posts
		private void wall_mode_change(object sender, TappedRoutedEventArgs e)
		{
			var old = wall_mode;
			// The tab's Tag becomes the new filter; tapping the active tab changes nothing.
			wall_mode = (string)((FrameworkElement)sender).Tag;
			if (wall_mode != old)
			{
				if (sender == btn_all)
				{
					btn_all.Background = Brushes.VK_240_242_245;
					btn_owner.Background = Brushes.VK_Transparent;
				}
				else
				{
					btn_all.Background = Brushes.VK_Transparent;
					btn_owner.Background = Brushes.VK_240_242_245;
				}

				RefreshWall();
			}
		}

		/// <summary>
		/// Reloads the wall from offset 0 under the current wall_mode while keeping the header
		/// item.
		/// </summary>
		public async void RefreshWall()
		{
			viewer.UpdateLayout();
			// Holds the content width at the old scrollable width minus 200 while posts are
			// removed, and releases it once new posts arrive.
			viewer_content.MinWidth = (viewer.ScrollableWidth >= 200
				? viewer.ScrollableWidth : 200) - 200;

			var list = new List<ItemsViewItem>();
			// Index 0 is the header item, so removal starts at 1.
			for (int i = 1; i < wall.ItemsCollection.Count; i++) // Need to remove only posts, not button
				list.Add(wall.ItemsCollection[i]);
			wall.RemoveItems(list);
			proload.Offset = 0;
			proload.Can = false;
			progress_b.Visibility = Visibility.Visible;
			CheckNuller();
			walls.Clear();
			WallProload(null, -1);
			
			// A count of 1 means only the header is present, so the width stays held until the
			// first post is added.
			while (wall.ItemsCollection.Count == 1 && is_actual_page)
				await Task.Delay(100);
			viewer_content.MinWidth = 0;
		}
		#endregion

		#region Events
		/// <summary>
		/// Scrolls the wall back to its start.
		/// </summary>
		private void Title_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			viewer.UpdateLayout();
			viewer.ChangeView(0, null, null);
		}

		// Show placeholder if the wall is empty
		private void CheckNuller()
		{
			// The placeholder shows only when loading has ended and at most the header item is
			// present; it animates in only on the change from hidden.
			if (progress_b.Visibility == Visibility.Collapsed && wall.ItemsCollection.Count <= 1)
			{
				if (nullerr.Visibility == Visibility.Collapsed)
				{
					nullerr.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement> { nullerr }, false);
				}
			}
			else
				nullerr.Visibility = Visibility.Collapsed;
		}

		// Opening of album with all photos of user
		private void photo_lenta_header_OnTapped(object sender, TappedRoutedEventArgs e) => StaticObjects.RootFrame.Navigate(typeof(PhotosAlbumPage), new[] { Localizations.AllPhotos, uid, "_all" });

		// Loading of next range of posts
		private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (loaded && proload.Can && full_bloc_cont.Visibility == Visibility.Collapsed &&
				last_orientation == Functions.GetLayoutOrientation())
			{
				progress_b.Visibility = Visibility.Visible;
				proload.Can = false;

				WallProload(null, -1);
			}
		}

		// Clicked on avatar
		public async void Ava_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Another user's avatar opens the photo viewer on album "-6"; only the own avatar
			// offers uploading.
			if (uid != API.UserId)
			{
				var params_ = new PhotoTag();
				// Get album with this item
				params_.Album = new[] {uid, "-6"};
				params_.AlbumCount = avas_count;
				new PhotosView().Show(params_);
				return;
			}

			// An ms-appx source is a packaged image, so the upload starts directly; a loaded photo
			// first gets a menu to upload or view.
			if (!ava.Source.UriSource.OriginalString.Contains("ms-appx"))
			{
				var result = await SelectionMenu.ShowAsync(ava,
					new Dictionary<string, string>
					{
						{Localizations.UploadNewPhoto, null},
						{Localizations.ProfilePhoto, null}
					}, closeOnPointerLeave: false);
				if (result != null)
				{
					if (result[0] == Localizations.UploadNewPhoto)
						PhotosAlbumOperations.AddingPhotos("-6", this, ProfileOperations.UploadSizeChanged,
							ProfileOperations.DispatcherOnAcceleratorKeyActivated, hoverPressed, ava);
					if (result[0] == Localizations.ProfilePhoto)
					{
						var params2_ = new PhotoTag();
						// Get album with this item
						params2_.Album = new[] {uid, "-6"};
						params2_.AlbumCount = avas_count;
						new PhotosView().Show(params2_);
					}
				}
			}
			else
				PhotosAlbumOperations.AddingPhotos("-6", this, ProfileOperations.UploadSizeChanged,
					ProfileOperations.DispatcherOnAcceleratorKeyActivated, hoverPressed, ava);
		}

		// Send message
		private async void Btn1_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// For a user the button opens the dialog; for a community it picks an item and sends
			// an invite for the first pick, ignoring errors.
			if (uid[0] != '-')
				StaticObjects.RootFrame.Navigate(typeof(MessagesPage),
					new ConvId {Id = uid, Type = ConvType.Dialog});
			else
			{
				var result = await new ElementsPicker().Get(68, 0, 0, true, false, false);
				if (result != null)
				{
					try
					{
						await API.groups.invite(uid.Remove(0, 1), result[0]);
					}
					catch { }
				}
			}
		}

		// Add to friens, subscribe..
		private async void Btn2_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Acts on the button's current label. Setting acceptMode to null marks a change that
			// needs a profile reload at the end. Labels are sometimes changed before the API call,
			// and all errors are swallowed, so a failed call leaves the new label in place.
			var acceptMode = btn2_h.Text;
			try
			{
				if (uid[0] != '-')
				{
					if (acceptMode == Localizations.YouSentRequest || acceptMode == Localizations.YouFollow)
					{
						var result = await SelectionMenu.ShowAsync(btn2,
							new Dictionary<string, string>
							{
								{
									acceptMode == Localizations.YouSentRequest
										? Localizations.CancelRequest
										: Localizations.Unfollow, null
								}
							}, closeOnPointerLeave: false);
						if (result != null)
						{
							btn2_i.Source = ImagesCache.Get("Others/friendPlusButton", false);
							btn2_t.Visibility = Visibility.Collapsed;
							btn2_h.Text = acceptMode == Localizations.YouSentRequest
								? Localizations.AddToFriends
								: Localizations.Follow;
							await API.friends.delete(uid);
						}
					}
					if (acceptMode == Localizations.AddToFriends || acceptMode == Localizations.Follow)
					{
						btn2_i.Source = ImagesCache.Get("Others/friendButton", false);
						btn2_t.Visibility = Visibility.Visible;
						btn2_h.Text = acceptMode == Localizations.AddToFriends
							? Localizations.YouSentRequest
							: Localizations.YouFollow;
						await API.friends.add(uid);
						// Adding a blacklisted user reloads the profile so the page shows the new
						// state.
						if (uid[0] != '-' && uid != API.UserId && blacklisted)
							RefreshProfile();
					}
					if (acceptMode == Localizations.YourFriend)
					{
						var result = await SelectionMenu.ShowAsync(btn2,
							new Dictionary<string, string>
							{
								{Localizations.RemoveFromFriends, null}
							}, closeOnPointerLeave: false);
						if (result != null)
						{
							await API.friends.delete(uid);
							acceptMode = null;
						}
					}
					if (acceptMode == Localizations.AcceptRequest)
					{
						await API.friends.add(uid);
						acceptMode = null;
					}
				}
				else
				{
					if (acceptMode == Localizations.AcceptInvitation ||
						acceptMode == Localizations.Follow ||
						acceptMode == Localizations.JoinCommunity)
					{
						await API.groups.join(uid.Remove(0, 1));
						acceptMode = null;
					}
					if (acceptMode == Localizations.SendRequest)
					{
						btn2_i.Source = ImagesCache.Get("Others/friendButton", false);
						btn2_t.Visibility = Visibility.Visible;
						btn2_h.Text = Localizations.YouSentRequest;
						await API.groups.join(uid.Remove(0, 1));
					}
					if (acceptMode == Localizations.YouAttend ||
						acceptMode == Localizations.YouFollow ||
						acceptMode == Localizations.YouSentRequest)
					{
						var result = await SelectionMenu.ShowAsync(btn2,
							new Dictionary<string, string>
							{
								{
									acceptMode == Localizations.YouAttend
										? Localizations.LeaveCommunity
										: acceptMode == Localizations.YouFollow
											? Localizations.Unfollow
											: Localizations.CancelRequest, null
								}
							}, closeOnPointerLeave: false);
						if (result != null)
						{
							await API.groups.leave(uid.Remove(0, 1));
							acceptMode = null;
						}
					}
					// For events the attendance menu is shown in any case, and each answer is sent
					// only when it differs from the current label.
					if (group_mode == "event")
					{
						var result = await SelectionMenu.ShowAsync(btn2,
							new Dictionary<string, string>
							{
								{Localizations.IWillBeThere, null},
								{Localizations.IMayAttend, null},
								{Localizations.NoThanks, null}
							}, closeOnPointerLeave: false);
						if (result != null)
						{
							var answer = result;
							if (answer[0] == Localizations.IWillBeThere &&
								btn2_h.Text != Localizations.IWillBeThere)
							{
								// A one-argument join sends not_sure=1, the "may attend" answer, so
								// a sure answer passes no not_sure at all.
								await API.groups.join(uid.Remove(0, 1), null);
								btn2_h.Text = answer[0];
							}
							if (answer[0] == Localizations.IMayAttend &&
								btn2_h.Text != Localizations.IMayAttend)
							{
								await API.groups.join(uid.Remove(0, 1), "1");
								btn2_h.Text = answer[0];
							}
							if (answer[0] == Localizations.NoThanks &&
								btn2_h.Text != Localizations.NoThanks)
							{
								await API.groups.leave(uid.Remove(0, 1));
								btn2_h.Text = answer[0];
							}
							answer = null;
						}
					}
				}

				if (acceptMode == null)
					RefreshProfile();
				acceptMode = null;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Navigates to a fresh page for the same uid, then removes the previous entry (second to
		/// last) and steps the index back, so the back stack does not hold two copies; navigating
		/// first puts the new page last.
		/// </summary>
		private void RefreshProfile()
		{
			StaticObjects.RootFrame.Navigate(typeof (ProfilePage), uid);
			StaticObjects.RootFrame.Pages.RemoveAt(StaticObjects.RootFrame.Pages.Count - 2);
			StaticObjects.RootFrame.CurrentIndex--;
		}

		// Context Menu with block, copy link, open in browser..
		private async void Filter_btn_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Bookmark items need banned to be 0, and block or report need banned below 2 on
			// another user's page; friends get no block item.
			var items = new Dictionary<string, string>();
			if (uid != API.UserId && banned == 0)
				items.Add(favorite ? Localizations.RemoveFromBookmarks : Localizations.AddToBookmarks,
					null);
			items.Add(Localizations.ToLaunchMenu, null);
			items.Add(Localizations.OpenInBrowser, null);
			items.Add(Localizations.CopyLink, null);
			if (uid[0] != '-' && uid != API.UserId && banned < 2)
			{
				if (btn2_h.Text != Localizations.YourFriend)
					items.Add(blacklisted ? Localizations.Unblock : Localizations.Block, null);
				items.Add(Localizations.Report, null);
			}
			var result = await SelectionMenu.ShowAsync(pars_btn, items, closeOnPointerLeave: false);
			if (result?[0] == Localizations.AddToBookmarks)
			{
				try
				{
					if (uid[0] != '-')
						await API.fave.addUser(uid);
					else
						await API.fave.addGroup(uid.Remove(0, 1));
					favorite = true;
				}
				catch { }
			}
			if (result?[0] == Localizations.RemoveFromBookmarks)
			{
				try
				{
					if (uid[0] != '-')
						await API.fave.removeUser(uid);
					else
						await API.fave.removeGroup(uid.Remove(0, 1));
					favorite = false;
				}
				catch { }
			}
			// The blacklisted flag is set before the call and kept even if the call fails.
			if (result?[0] == Localizations.Unblock)
			{
				blacklisted = false;
				try
				{
					await API.account.unbanUser(uid);
				}
				catch { }
				CheckNeedRefreshAfterBan();
			}
			if (result?[0] == Localizations.Block)
			{
				blacklisted = true;
				try
				{
					await API.account.banUser(uid);
				}
				catch { }
				CheckNeedRefreshAfterBan();
			}
			if (result?[0] == Localizations.OpenInBrowser)
				Links.OpenLink(new Uri((API.Https ? "https" : "http") + "://" + (StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/" + (uid[0] != '-' ? "id" : "club") + (uid[0] != '-' ? uid : uid.Remove(0, 1))), true, false);
			if (result?[0] == Localizations.CopyLink)
			{
				var dataPackage = new DataPackage();
				dataPackage.SetText((API.Https ? "https" : "http") + "://" + (StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/" + (uid[0] != '-' ? "id" + uid : "club" + uid.Remove(0, 1)));
				Clipboard.SetContent(dataPackage);
			}
			if (result?[0] == Localizations.Report)
			{
				var result_r = await SelectionMenu.ShowAsync(pars_btn, new Dictionary<string, string>
				{
					{Localizations.Pornography, "porn"},
					{Localizations.Spam, "spam"},
					{Localizations.OffensiveBehavior, "insult"},
					{Localizations.SpamPageShowsUpInSearch, "advertisment"}
				}, closeOnPointerLeave: false);
				if (result_r != null)
					try
					{
						// The second element of the result is passed as the reason; from this menu
						// it is the dictionary value such as "spam".
						await API.users.report(uid, result_r[1]);
						await Functions.GetSimpleMessage(Localizations.Long_ReportWasSended).ShowAsync();
					}
					catch { }
			}
			if (result?[0] == Localizations.ToLaunchMenu)
			{
				var cont = new SecondaryTile();
				// The launch arguments use the "profile" + uid form. The tile id uses the same form
				// with '-' replaced by '_', because a tile id may not contain '-'.
				cont.Arguments = "profile" + uid;
				cont.TileId = "profile" + uid.Replace("-", "_");
				try
				{
					var localFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("tiles", CreationCollisionOption.OpenIfExists);
					// The avatar is saved as a file named uid in the local tiles folder and used
					// through an ms-appdata URI as every tile logo size.
					var stuff = await localFolder.CreateFileAsync(uid, CreationCollisionOption.ReplaceExisting);
					if (stuff != null)
					{
						var stuffOut = await stuff.OpenStreamForWriteAsync();
						var stuffHttp = await API.Client.GetStreamAsync(ava.Source.UriSource);
						await stuffHttp.CopyToAsync(stuffOut);
						stuffOut.Dispose();
					}
					cont.DisplayName = title.Text;
					cont.RoamingEnabled = true;
					cont.VisualElements.ShowNameOnSquare150x150Logo = true;
					cont.VisualElements.Square70x70Logo = cont.VisualElements.Square30x30Logo = cont.VisualElements.Square150x150Logo = new Uri("ms-appdata:///local/tiles/" + stuff.Name);
					var rect = Functions.GetRealRect(pars_btn);
					// The rectangle is moved 5 px down from the menu button before it is used to
					// place the pin request.
					rect.Y += 5;
					await cont.RequestCreateForSelectionAsync(rect);
				}
				catch { }
			}
		}

		#endregion

		/// <summary>
		/// Reloads only when the button shows a pending request, a follow or an incoming request,
		/// the states where the block change is reloaded.
		/// </summary>
		private void CheckNeedRefreshAfterBan()
		{
			var lbl = btn2_h.Text;
			if (lbl == Localizations.YouSentRequest || lbl == Localizations.YouFollow ||
				lbl == Localizations.AcceptRequest)
				RefreshProfile();
		}
	}
}
