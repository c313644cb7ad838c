/*
 * Backs a popup page that shows a post, photo, video or board topic together with its comments.
 * Pointer handlers change opacities or backgrounds. Outside taps and the Escape key close the
 * page. Window and keyboard size changes go through CurrentOnSizeChanged, which recalculates the
 * layout. LoadComments sends one API.execute script per page of comments and inserts the results
 * into items. It then advances proload and refreshes the header through CheckCommentsNuller. The
 * shared fields mode, topic_start, comments_count and proload drive all of this, and
 * is_actual_page stops the polling loops once it is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Profile;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Interface.MediaView
{
	public sealed partial class MediaViewPage
	{
		#region Vars

		private MediaViewPage last_page;
		public Border brd;
		public Canvas back;
		public AdvancedPopup popupp;
		public Grid comments;
		public Grid bck;
		public Grid button_cont;
		public Grid form;
		public Grid form_bottom;
		public Grid holder;
		public Grid grid;
		public Grid bck_progr;
		public Grid bck_pro;
		public ScrollViewer viewer;
		public ScrollViewer comments_viewer;
		public Image exist;
		public Image pin;
		public Image button;
		public BImage smilespanel;
		public BImage exist2;
		public BImage preview_img;
		public ItemsView items;
		/// <summary>
		/// Raised with null sender and arguments each time CurrentOnSizeChanged recomputes the full
		/// layout.
		/// </summary>
		public EventHandler NeedSizeChanged;
		public List<Grid> picker_obj;
		public EmojiTextBox boxer;
		public WrapPanel attachs;
		public TextBlock hyper;
		private MediaViewPlayer video;
		public JToken data;
		public ItemsViewItem itm;
		private ProgressRing topic_progress_btm;
		private FrameworkElement post;
		public readonly HoverPressed hoverPressed = new HoverPressed();
		

		public CancellationTokenSource cts;
		private Grid topic_brd;
		/// <summary>
		/// The wait loops in CurrentOnSizeChanged, BoxerFocus, GoToPage and the retry in
		/// LoadComments stop once this is false.
		/// </summary>
		public bool is_actual_page = true;
		public bool can_send_comments = true;
		public bool loaded;

		public string owner_id;
		public string id;
		public string answer;
		public string mode;
		public string from_text;
		public string from_date;
		public string access_key;

		public int comments_count;
		/// <summary>
		/// The page size of each comments request and the step added to proload.Offset after a
		/// load. It also caps the count shown on the "show other" button.
		/// </summary>
		public const int partion = 10;
		public readonly Proload proload = new Proload();

		//Начальные значения
		public double windowh = StaticObjects.Window.Height - Functions.GetInputPaneHeight(InputPane.GetForCurrentView().OccludedRect);
		/// <summary>
		/// The top margin of brd: 30 while brd has its full 756 width, 100 once it is narrowed.
		/// </summary>
		public double windowh_o = 30;
		public bool is_size_change_need;
		public bool can_post;
		public bool post_pinned;
		public bool topic_start;
		public bool fullform;
		public bool added;

		/// <summary>
		/// Kept equal to 222 + brd.Width - 756, so it is 222 at full width. At a window width of
		/// 600, brd.Width is 604 and coef is 70.
		/// </summary>
		public double coef = 222;

		#endregion

		#region Методы

        /// <summary>
        /// Three opacity states are used: 0.4 normal, 0.6 hover, 0.8 pressed.
        /// </summary>
        private void ExistHover(FrameworkElement e) => exist.Opacity = 0.6;
        private void ExistNormal(FrameworkElement e) => exist.Opacity = 0.4;
        private void ExistPressed(FrameworkElement e) => exist.Opacity = 0.8;
        private void ExistTapped(object o, TappedRoutedEventArgs e) => Close(true, null);
        private void Exist2Hover(FrameworkElement e) => exist2.Opacity = 0.6;
        private void Exist2Normal(FrameworkElement e) => exist2.Opacity = 0.4;
        private void Exist2Pressed(FrameworkElement e) => exist2.Opacity = 0.8;
        private async void OuterTapped(object o, TappedRoutedEventArgs e)
        {
            // Only elements tagged with a bool react, so taps on inner content pass through.
            FrameworkElement fe = (FrameworkElement)e.OriginalSource;
            if (fe.Tag == null || fe.Tag.GetType() != typeof(bool))
                return;
            // && binds before ||. The page closes straight away for the close image, when there is
            // no attachment panel, or when the text box is empty and there are no attachments.
            // Otherwise typed text is protected by a confirmation menu.
            bool close = fe == exist || attachs == null || boxer.Text == "" && attachs.Children.Count == 0;
            // A playing video keeps the page open on outside taps, but never blocks the close
            // image.
            if (fe != exist && video != null && video.media != null
            && video.media.CurrentState == MediaElementState.Playing)
                close = false;
            if (close)
            {
                Close(true, null);
                return;
            }
            var p = e.GetPosition(StaticObjects.RootFrame);
            // Shows a one-entry Close menu at the tap point; a non-null result means the entry was
            // chosen.
            var v = await SelectionMenu.ShowAsync(null, new Dictionary<string, string> { { Localizations.Close, null } }, new Windows.Foundation.Rect(p.X, p.Y, 0, 0), true);
            if (v != null)
                Close(true, null);
        }
        private void ButtonContNormal(FrameworkElement e) => button_cont.Opacity = 0.4;
        private void ButtonContTapped(object o, TappedRoutedEventArgs e) => MediaViewManage.ButtonCont(this);
        private void PreviewTapped(object o, TappedRoutedEventArgs e)
        {
            PhotosView photosView = new PhotosView();
            // Opens the photo viewer with a one-photo album made of owner, id and access key.
            Common.Helpers.PhotoTag tag = new Common.Helpers.PhotoTag { AlbumCount = 1, Index = 0 };
            tag.Photos = new List<string[]> { new string[] { owner_id, id, access_key } };
            photosView.Show(tag);
        }

        private void OwnerTapped(object o, TappedRoutedEventArgs e)
        {
            GoToPage(typeof(PeoplePage), new string[] { (string)data["owner_id"], (string)data["id"], mode });
        }
        private void ProgressHover(FrameworkElement e) => bck_pro.Background = Brushes.VK_233_237_242;
        private void ProgressNormal(FrameworkElement e) => bck_pro.Background = Brushes.VK_237_241_245;
        private void ProgressPressed(FrameworkElement e) => bck_pro.Background = Brushes.VK_225_231_237;
        private void ShareLoaded(object o, object e)
        {
            // Topics register no share data.
            if (mode != "topic")
            {
                var dataTransferManager = DataTransferManager.GetForCurrentView();
                dataTransferManager.DataRequested += POnDataRequested;
            }
        }

        private void HidePopup(object o, object e)
        {
            if (popupp != null)
            {
                popupp.IsOpen = false;
            }
        }

        public void POnDataRequested(DataTransferManager sender, DataRequestedEventArgs e)
        {
            DataRequest request = e.Request;

            switch (mode)
            {
                case "post":
                    request.Data.Properties.Title = Common.Core.Localizations.Post;
                    break;
                case "photo":
                    request.Data.Properties.Title = Common.Core.Localizations.Photo;
                    break;
                case "video":
                    request.Data.Properties.Title = Common.Core.Localizations.Video;
                    break;
            };

            Uri ruri = new Uri("http" + (Common.Core.API.Https ? "s" : "") + "://" + (StaticObjects.InputMode == "touch" ? "m." : "") + "vk.com/" + mode.Replace("post", "wall") + owner_id + "_" + id);
            request.Data.SetWebLink(ruri);

            e.Request.Data.Properties.Add("GALDELIX", null);
        }
		public void Reverse(object sender, TappedRoutedEventArgs e)
		{
			// Closes this page and opens a fresh one for the same topic with the reading direction
			// flipped. It passes 0 when reading from the start and 1 otherwise.
			Close(true, null, true);
			topic_start = !topic_start;
			new MediaViewPage()
				.Show(owner_id, id, topic_start ? 0 : 1, itm, "topic", access_key, null, topic_start);
		}


		private void CurrentOnSizeChangeds(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
		{
			CurrentOnSizeChanged(false);
		}

		private async void CurrentOnSizeChanged(bool from_updating)
		{
			// This guard makes repeated events collapse into one pending update while the popup is
			// still closed.
			if (is_size_change_need) return;
			is_size_change_need = true;
			while (!popupp.IsOpen && is_actual_page) await Task.Delay(100);
			if (!is_actual_page) return;
			is_size_change_need = false;

			await Task.Delay(50);

			// When from_updating is true, only the form is re-centred and the sizes are left as
			// they are.
			if (!from_updating)
			{
				windowh = StaticObjects.Window.Height - Functions.GetInputPaneHeight(InputPane.GetForCurrentView().OccludedRect);

				back.Height = viewer.Height = windowh;
				back.Width = viewer.Width = StaticObjects.Window.Width;

				exist.Margin = new Thickness(back.Width - 60, 40, 0, 0);
				exist2.Margin = new Thickness(back.Width - 60, windowh - 55, 0, 0);

				UpdatePartion();

				// Full width is 756 when the window is wider than 956; otherwise brd is the window
				// width plus 4, for example 804 at 800.
				brd.Width = StaticObjects.Window.Width > 956 ? 756 : (StaticObjects.Window.Width + 4);
				if (preview_img != null)
				{
					preview_img.Width = preview_img.MaxWidth;
					preview_img.Height = preview_img.MaxHeight;
					// Shrinks the preview to fit brd.Width - 64 while keeping its aspect ratio.
					// For example, a 800x600 maximum with brd 604 becomes 540 wide and 600*540/800
					// = 405 high.
					if (preview_img.Width > brd.Width - 64)
					{
						preview_img.Width = brd.Width - 64;
						preview_img.Height = preview_img.Height * preview_img.Width / preview_img.MaxWidth;
					}
				}

				windowh_o = brd.Width == 756 ? 30 : 100;
				// The bottom margin matches the top one only when nothing scrolls or the form is
				// missing or collapsed; otherwise it is 0.
				brd.Margin = new Thickness(0, windowh_o, 0, viewer.ScrollableHeight == 0 || form == null || form.Visibility == Visibility.Collapsed ? windowh_o : 0);

				coef = 222 + brd.Width - 756;

				NeedSizeChanged?.Invoke(null, null);

				items?.RearrangeAllItems();
			}

			if (form != null)
			{
				form.Width = StaticObjects.Window.Width > 956 ? 752 : StaticObjects.Window.Width;
				// Centres the form horizontally: at window width 1200 the left margin is
				// (1200-752)/2 = 224.
				form.Margin = new Thickness(Math.Round((StaticObjects.Window.Width - form.Width) / 2), form.Margin.Top, 0, 0);
			}
		}


		public void CheckCommentsNuller()
        {
			// Removes the separator added by an earlier call so repeated calls never stack
			// separators.
			if (topic_brd != null)
			{
				comments.Children.Remove(topic_brd);
				topic_brd = null;
			}
			// Child 0 is the header holding the count phrase and child 1 is the "show other"
			// button; both are addressed by position.
			var t = ((TextBlock)((Grid)comments.Children[0]).Children[0]).Text = Functions.GetPadegedPhrase(comments_count, Localizations.comment1, Localizations.comment2, Localizations.comment3);
			// When the first word of the phrase equals Localizations.No, the whole block is
			// hidden.
			if (t.Remove(t.IndexOf(' ')) != Localizations.No)
			{
				comments.Visibility = Visibility.Visible;
				// While more pages can load, the button takes the header's place.
				comments.Children[0].Visibility = proload.Can ? Visibility.Collapsed : Visibility.Visible;
				comments.Children[1].Visibility = proload.Can ? Visibility.Visible : Visibility.Collapsed;
				UpdatePartion();
			}
			else comments.Visibility = Visibility.Collapsed;
			comments.Children[4].Visibility = Visibility.Collapsed;
			if (mode == "topic")
			{
				comments.Children[0].Visibility = comments.Children[1].Visibility = Visibility.Collapsed;
				// In topic mode, child 2 is shown only when older pages remain and reading runs
				// newest-first.
				comments.Children[2].Visibility = proload.Can && !topic_start ? Visibility.Visible : Visibility.Collapsed;
				((FrameworkElement)comments.Children[3]).Margin = new Thickness(30, proload.Can ? 33 : 2, 30, 0);
				comments_viewer.Margin = new Thickness(comments_viewer.Margin.Left, proload.Can || topic_start ? 34 : 4, comments_viewer.Margin.Right, comments_viewer.Margin.Bottom);
				// When reading from the start and every comment is loaded, a 1-pixel line marks
				// the top of the list.
				if (!proload.Can && topic_start)
				{
					comments.Children.Add(topic_brd = new Grid
					{
						Height = 1,
						Background = Brushes.VK_225_227_230,
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Stretch,
						Margin = new Thickness(30, 33, 30, 0)
					});
				}
				if (topic_progress_btm != null)
				{
					topic_progress_btm.Visibility = proload.Can ? Visibility.Visible : Visibility.Collapsed;
				}
			}
		}

		private void UpdatePartion()
		{
			if (comments == null) return;
			int a = partion;
			// The shown count is min(partion, comments_count - Offset). With 25 comments and
			// offset 20, the button offers 5 of 25.
			if (a > comments_count - proload.Offset) a = comments_count - proload.Offset;
			((TextBlock)((Grid)comments.Children[1]).Children[0]).Text = Localizations.ShowOther + " " + Functions.GetPadegedPhrase(a, Localizations.comment1, Localizations.comment2, Localizations.comment3) + " " + Localizations.outOf + " " + comments_count;
		}


		public void InputOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
		{
			windowh = StaticObjects.Window.Height - Functions.GetInputPaneHeight(InputPane.GetForCurrentView().OccludedRect);
			windowh_o = brd.Width == 756 ? 30 : 100;
			CurrentOnSizeChanged(sender == null && args == null);
		}

		private static string EscapeScriptString(string value)
		{
			// Doubles backslashes and escapes double quotes so the value can sit inside a quoted
			// string of the script. A null value stays null.
			return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		/// <summary>
		/// comms above 0 scrolls to the end on the first load. comms 2 also prepares a reply using
		/// comms_2: item 0 is the comment id, item 2 the label text and item 4 the name.
		/// </summary>
		private async void LoadComments(int comms, string[] comms_2)
		{
			// The item count before loading tells a first load, where lastCount is 0, from a later
			// "show more" load.
			int lastCount = items.ItemsCollection.Count;
			bool error = false;
			try
			{
				Dictionary<string, object[]> info;
				Dictionary<string, string> dat;
				{
					string key = EscapeScriptString(access_key);
					// For mode "photo" the script calls photos.getComments with photo_id, newest
					// first. It also asks for dative-case names of every author and reply target,
					// and returns both results as [a,b].
					string code = "var a=API." + (mode == "post" ? "wall" : mode == "photo" ? "photos" : "video") + ".getComments({owner_id:" + owner_id + "," + mode + "_id:" + id + ",need_likes:1,count:" + partion + ",offset:" + proload.Offset + ",photo_sizes:1,extended:1,sort:\"desc\"" + (access_key == null ? "" : ",access_key:\"" + key + "\"") + "});var b=API.users.get({user_ids:a.items@.reply_to_user+a.items@.from_id,name_case:\"dat\"});return[a,b];";
					// Topics use board.getComments with group_id, ascending when topic_start is
					// set. Only the authors' names are fetched.
					if (mode == "topic") code = "var a=API.board.getComments({group_id:" + owner_id + ",topic_id:" + id + ",need_likes:1,count:" + partion + ",offset:" + proload.Offset + ",photo_sizes:1,extended:1,sort:\"" + (topic_start ? "asc" : "desc") + "\"" + (access_key == null ? "" : ",access_key:\"" + key + "\"") + "});var b=API.users.get({user_ids:a.items@.from_id,name_case:\"dat\"});return[a,b];";

					JToken l = JToken.Parse(await API.execute.run(code))["response"];
					dat = l[1].ToDictionary(a => a["id"].ToString(), a => Functions.GetName(a));

					JToken ar = l[0];

					viewer.UpdateLayout();
					// The scroll metrics are taken before inserting items so the visible position
					// can be restored afterwards.
					double schange1 = viewer.ScrollableHeight;
					double schange2 = viewer.VerticalOffset;
					// A boolean result for a topic ends the page with an error message instead of
					// a list.
					if (mode == "topic" && ar.Type == JTokenType.Boolean)
					{
						Close(true, Localizations.Long_OpenDiscussionError);
						return;
					}
					JArray groups = (JArray)ar["groups"];
					// Profiles are keyed by id and groups by "-" plus id, which matches the
					// negative ids used for community authors.
					info = ar["profiles"].ToDictionary(a => a["id"].ToString(), a => new object[] { Functions.GetName(a), Functions.GetAva(a, "50"), Functions.GetAva(a, "100") });
					foreach (JToken gr in groups)
						info.Add("-" + gr["id"], new object[] { Functions.ToViewText((string)gr["name"], TextWrapping.NoWrap), Functions.GetAva(gr, "50", false), Functions.GetAva(gr, "100", false) });
					List<ItemsViewItem> list = new List<ItemsViewItem>();
					// Newest-first results are reversed by inserting each at the front. The block
					// then goes above the existing items, so the list reads oldest to newest.
					foreach (ItemsViewItem m in ((JArray)ar["items"]).Select(a => MediaViewComment.GetComment(a, info, dat, this)))
						if (!topic_start)
							list.Insert(0, m);
						else 
							list.Add(m);
					if (!topic_start)
						items.InsertItems(0, list);
					else
						items.AddItems(list);
					proload.Offset += partion;
					// Stays true while the total exceeds the offset: with count 25, the third load
					// sets the offset to 30 and this to false.
					proload.Can = (int)ar["count"] > proload.Offset;
					CheckCommentsNuller();

					if (lastCount > 0 && !topic_start)
					{
						viewer.UpdateLayout();
						// Keeps the same comments in view: old offset 200, with scroll height
						// growing from 1000 to 1600, gives 800.
						viewer.ChangeView(null, schange2 + viewer.ScrollableHeight - schange1, null, true);
					}


					if (comms > 0 && lastCount == 0)
					{
						if (comms == 2 || !topic_start)
						{
							viewer.UpdateLayout();
							viewer.ChangeView(null, viewer.ScrollableHeight, null, mode == "topic");
						}
						if (comms == 2)
						{
							while (form_bottom == null) await Task.Delay(1);
							if (mode != "topic")
							{
								answer = comms_2[0];
								if (boxer.Text == "")
								{
									boxer.CanCheckLinks = false;
									boxer.Text = comms_2[4] + ", ";
									boxer.SelectionStart = boxer.Text.Length;
								}
								// Drops the first int-tagged element, an earlier reply label,
								// before adding the new one tagged 1.
								foreach (var fe in form_bottom.Children.Cast<FrameworkElement>().Where(a => a.Tag != null && a.Tag.GetType() == typeof(int)))
								{
									form_bottom.Children.Remove(fe); break;
								}
								TextBlock login_a = new TextBlock
								{
									Text = comms_2[2],
									IsColorFontEnabled = false,
									FontSize = 14.667,
									CharacterSpacing = 20,
									FontWeight = FontWeights.SemiBold,
									Margin = new Thickness(-2, 6, 0, 0),
									VerticalAlignment = VerticalAlignment.Center,
									Foreground = Brushes.VK_87_127_173,
									Tag = 1
								};
								form_bottom.Children.Add(login_a);
								Grid.SetColumn(login_a, 2);
								CursorEffect.Set(login_a, null);
								hoverPressed.Set(login_a, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
							}
							else
							{
								string m2 = comms_2[4];
								// With owner "5", topic "7", comment "9" and name "X", this gives
								// "[club5:bp-7_9|X], ", which is inserted at the caret.
								m2 = "[club" + owner_id + ":bp-" + id + "_" + comms_2[0] + "|" + m2 + "], ";
								boxer.CanCheckLinks = false;
								boxer.Text = boxer.Text.Insert(boxer.SelectionStart, m2);
								boxer.SelectionStart = boxer.SelectionStart + m2.Length;
							}
						}
					}
				}
				CurrentOnSizeChanged(false);
			}
			catch { error = true; }
			if (error && is_actual_page)
			{
				await Task.Delay(500);
				LoadComments(comms, comms_2);
			}
			// Runs after every attempt, so a reply request always ends with the text box focused.
			if (comms == 2) BoxerFocus();
		}

		private async void BoxerFocus()
		{
			while (boxer == null && is_actual_page) await Task.Delay(1);
			if (boxer != null) boxer.Focus(FocusState.Programmatic);
		}
		

		public async void GoToPage(Type page, object tg)
		{
			// The session counter and current page are captured so the code can tell whether the
			// user came back to the same page.
			int ca = StaticObjects.RootFrame.ClearingSession;
			var cp = StaticObjects.RootFrame.CurrentPage.Page;
			Close(false, null);
			StaticObjects.RootFrame.CurrentPage.Page.CanNavigationAnim = false;
			StaticObjects.RootFrame.Navigate(page, tg, null);
			await Task.Delay(100);
			while (StaticObjects.RootFrame.ClearingSession == ca && (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != cp && is_actual_page)) await Task.Delay(partion);
			if (is_actual_page && StaticObjects.RootFrame.ClearingSession == ca)
			{
				// Back on the original page, so the popup reopens with its fade and pop-in
				// animations.
				popupp.IsOpen = true;
				Animations.FadeIn(back, 400);
				if (form != null) Animations.FadeIn(form, 400);
				Animations.PopupInAnimation(brd, 0, 5);
			}
			else
			{
				// The session changed or the page is gone, so the overlay is removed and the page
				// fully closed.
				Overlays.Remove(cp, popupp);
				Close(true, null);
				cp.CanNavigationAnim = true;
			}
		}

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == Windows.System.VirtualKey.Escape)
			{
				// Escape closes the page only when this popup is the topmost one.
				if (Functions.IsTopPopup(popupp))
				{
					e.Handled = true;
					Close(true, null);
				}
			}
			// Every key, Escape included, is also passed on for keyboard scrolling of the viewer.
			Functions.ScrollByKey(viewer, e, popupp);
		}
	}
	#endregion
}
