using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.MediaView
{
	public sealed partial class MediaViewPage
	{
		/// <summary>
		/// Opens the viewer over the current page for a post, photo, video or board topic and its
		/// comments. comms 0 shows the item, 1 scrolls to the comments and 2 also starts a reply to
		/// the comment described by comms_2 ({comment id, ?, receiver name, ?, receiver first
		/// name}). topic_start reads a topic from its first comment instead of its last;
		/// post_source and source name the place the item was opened from for the post's
		/// attachments and the video statistics; autoplay starts a video at once; focus_form puts
		/// the caret in the comment box once the item has loaded.
		/// </summary>
		public async void Show(string owner_id, string id, int comms, ItemsViewItem itm, string mode, string access_key = null,
			string[] comms_2 = null, bool topic_start = false, string post_source = "unknown", bool autoplay = false,
			bool focus_form = false, string source = "unknown")
		{
			// A topic's owner is kept unsigned (its group id), as the topics list hands it and the
			// board requests and the "-" the comments put before it read it; links hand it signed.
			this.owner_id = mode == "topic" ? owner_id.TrimStart('-') : owner_id;
			this.id = id;
			this.itm = itm;
			this.mode = mode;
			this.access_key = access_key;
			this.topic_start = topic_start;
			picker_obj = new List<Grid>();

			popupp = new AdvancedPopup();
			back = new Canvas
			{
				Height = windowh,
				Width = StaticObjects.Window.Width,
				Background = Brushes.VK_6_10_15.GetOpacity(102),
				Tag = true
			};
			viewer = new ScrollViewer
			{
				Height = windowh,
				Width = StaticObjects.Window.Width,
				Style = (Style)Application.Current.Resources["ViewerVertical"]
			};
			// The card stands in row 0; CreateForm puts in row 1 the place the comment form covers
			// at the bottom, so the last comment can be scrolled above it.
			grid = new Grid
			{
				Background = Brushes.VK_Transparent,
				Tag = true,
				RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } }
			};
			brd = new Border
			{
				Width = StaticObjects.Window.Width > 956 ? 756 : StaticObjects.Window.Width + 4,
				BorderBrush = Brushes.VK_Black.GetOpacity(26),
				BorderThickness = new Thickness(2),
				Background = Brushes.VK_White,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(0, windowh_o, 0, windowh_o),
				Child = new ProgressRing { Height = 40, Width = 40, Margin = new Thickness(20), MinHeight = 375, IsActive = true, Foreground = Brushes.VK_88_133_184 }
			};
			grid.Children.Add(brd);
			viewer.Content = grid;

			exist = new Image
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/closeOverlay"),
				Margin = new Thickness(back.Width - 60, 40, 0, 0),
				Opacity = 0.4
			};
			exist2 = new BImage(false)
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/closeOverlay"),
				Margin = new Thickness(back.Width - 60, windowh - 55, 0, 0),
				Opacity = 0.4
			};
			hoverPressed.Set(exist, ExistHover, ExistNormal, ExistPressed);
			hoverPressed.Set(exist2, Exist2Hover, Exist2Normal, Exist2Pressed);
			CursorEffect.Set(exist);
			CursorEffect.Set(exist2);
			exist.Tapped += ExistTapped;
			exist2.Tapped += ExistTapped;

			back.Children.Add(viewer);
			back.Children.Add(exist);
			back.Children.Add(exist2);
			back.Tapped += OuterTapped;
			popupp.Child = back;
			popupp.Opened += ShareLoaded;
			popupp.Closed += HidePopup;
			popupp.IsOpen = true;
			Animations.FadeIn(back, 400);
			Animations.PopupInAnimation(brd, 0, 5);

			StaticObjects.Window.Changed += CurrentOnSizeChangeds;
			var pane = InputPane.GetForCurrentView();
			pane.Showing += InputOnShowing;
			pane.Hiding += InputOnShowing;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
			// Reading a topic from its start loads the next comments when the end is scrolled to.
			viewer.ViewChanged += (o, e) =>
			{
				if (this.mode == "topic" && this.topic_start && proload.Can && viewer.VerticalOffset > viewer.ScrollableHeight - 200)
				{
					proload.Can = false;
					LoadComments(0, null);
				}
			};

			await LoadContent(autoplay, post_source, source);
			if (!is_actual_page || comments == null) return;

			loaded = true;
			CurrentOnSizeChanged(false);
			if (can_post)
			{
				MediaViewForm.CreateForm(this, -1, -1);
				if (focus_form) BoxerFocus();
			}
			LoadComments(comms, comms_2);
		}

		/// <summary>
		/// Loads the item and its owner in one request and builds the card for the mode; on a
		/// failed request it tries again every 500 ms while the viewer is open.
		/// </summary>
		private async Task LoadContent(bool autoplay, string post_source, string source)
		{
			// The item goes into a quoted script string, so its access key is escaped as in
			// LoadComments.
			var item = EscapeScriptString(owner_id + "_" + id + (access_key != null ? "_" + access_key : ""));
			var owner = owner_id[0] == '-' || mode == "topic"
				? "API.groups.getById({group_ids:" + owner_id.TrimStart('-') + "})[0]"
				: "API.users.get({user_ids:" + owner_id + ",fields:\"photo_50,photo_100\"})[0]";
			string code;
			switch (mode)
			{
				case "photo":
					code = "var a=API.photos.getById({photos:\"" + item + "\",extended:1,photo_sizes:1})[0];";
					break;
				case "video":
					code = "var a=API.video.get({videos:\"" + item + "\",extended:1}).items[0];";
					break;
				case "topic":
					code = "var a=API.board.getTopics({group_id:" + owner_id + ",topic_ids:" + id + ",extended:1}).items[0];";
					break;
				default:
					code = "var a=API.wall.getById({posts:\"" + owner_id + "_" + id + "\",extended:1,copy_history_depth:2});";
					break;
			}

			while (is_actual_page)
			{
				try
				{
					var response = JToken.Parse(await API.execute.run(code + "var b=" + owner + ";return[a,b];"))["response"];
					if (!is_actual_page) return;
					var owner_info = response[1];
					var content = new StackPanel();
					if (mode == "post")
					{
						var wall = response[0];
						data = wall["items"][0];
						var info = new Dictionary<string, object[]>();
						foreach (var p in wall["profiles"])
							info["" + p["id"]] = new object[] { Functions.GetName(p), Functions.GetAva(p, "50"), Functions.GetAva(p, "100") };
						foreach (var g in wall["groups"])
							info["-" + g["id"]] = new object[] { Functions.ToViewText((string)g["name"], TextWrapping.NoWrap), Functions.GetAva(g, "50", false), Functions.GetAva(g, "100", false) };
						post = NewsPost.Get(data, info, null, hoverPressed, null, null, null, null, post_source, false, this).Content;
						post.Width = double.NaN;
						post.HorizontalAlignment = HorizontalAlignment.Stretch;
						content.Children.Add(new Grid { Children = { post, GetMenu(new Thickness(0, 0, 0, 0)) } });
						post_pinned = data["is_pinned"] != null && (int)data["is_pinned"] == 1;
						can_post = data["comments"] != null && (int?)data["comments"]["can_post"] == 1;
						comments_count = data["comments"] != null ? (int)data["comments"]["count"] : 0;
						Stats.view_post(owner_id + "_" + id);
					}
					else if (mode == "video")
					{
						data = response[0];
						video = new MediaViewPlayer(this, data, OwnerName(owner_info), autoplay, source);
						content.Children.Add(video);
						content.Children.Add(GetLikes());
						can_post = data["can_comment"] == null || (int)data["can_comment"] == 1;
						comments_count = data["comments"] != null ? (data["comments"].Type == JTokenType.Object ? (int)data["comments"]["count"] : (int)data["comments"]) : 0;
					}
					else
					{
						data = response[0];
						content.Children.Add(GetHeader(owner_info));
						if (mode == "photo")
						{
							var sizes = data["sizes"];
							var size = Functions.GetSize(sizes, "z") ?? Functions.GetSize(sizes, "y") ?? Functions.GetSize(sizes, "x");
							preview_img = new BImage(true)
							{
								Source = ImagesCache.Get(size[0]),
								Stretch = Stretch.Uniform,
								MaxWidth = double.Parse(size[1]),
								MaxHeight = double.Parse(size[2]),
								HorizontalAlignment = HorizontalAlignment.Center,
								Margin = new Thickness(30, 20, 30, 0)
							};
							CursorEffect.Set(preview_img);
							preview_img.Tapped += PreviewTapped;
							content.Children.Add(preview_img);
							AddText(content, (string)data["text"]);
							content.Children.Add(GetLikes());
							can_post = data["can_comment"] == null || (int)data["can_comment"] == 1;
							comments_count = data["comments"] != null ? (int)data["comments"]["count"] : 0;
						}
						else
						{
							can_post = data["is_closed"] == null || (int)data["is_closed"] == 0;
							comments_count = (int)data["comments"];
						}
					}

					content.Children.Add(GetComments());
					if (mode == "topic")
						content.Children.Add(topic_progress_btm = new ProgressRing
						{
							Height = 30,
							Width = 30,
							IsActive = true,
							Foreground = Brushes.VK_88_133_184,
							Margin = new Thickness(0, 10, 0, 20),
							Visibility = Visibility.Collapsed
						});
					brd.Child = content;
					// The pin mark is shown on a pinned post and follows pinning from the menu.
					if (pin != null)
						pin.Visibility = post_pinned ? Visibility.Visible : Visibility.Collapsed;
					return;
				}
				catch
				{
					await Task.Delay(500);
				}
			}
		}

		private static string OwnerName(JToken owner) =>
			owner["name"] != null ? Functions.ToViewText((string)owner["name"], TextWrapping.NoWrap) : Functions.GetName(owner);

		/// <summary>
		/// The owner line of a photo or topic card: avatar, name and date, the pin mark and the
		/// "more" button; a topic shows its title under it.
		/// </summary>
		private Grid GetHeader(JToken owner)
		{
			var header = new Grid { Margin = new Thickness(30, 30, 30, 0) };
			var author = new Grid { IsTapEnabled = true, Background = Brushes.VK_Transparent, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
			from_text = OwnerName(owner);
			from_date = Functions.CalcDateWas((string)(data["date"] ?? data["created"]), false, true);
			author.Children.Add(new BImage(true) { Width = 50, Height = 50, Source = Functions.GetAva(owner, "50", owner["name"] == null) });
			author.Children.Add(new TextBlock
			{
				Text = from_text,
				IsColorFontEnabled = false,
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_71_116_168,
				TextTrimming = TextTrimming.CharacterEllipsis,
				Margin = new Thickness(60, -3, 60, 0)
			});
			author.Children.Add(new TextBlock
			{
				Text = from_date,
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				Foreground = Brushes.VK_139_143_148,
				Margin = new Thickness(61, 28, 0, 0)
			});
			CursorEffect.Set(author);
			TiltEffect.Set(author);
			author.Tapped += (o, e) =>
			{
				e.Handled = true;
				GoToPage(typeof(ProfilePage), owner["name"] != null ? "-" + owner["id"] : (string)owner["id"]);
			};
			header.Children.Add(author);

			header.Children.Add(GetMenu(new Thickness(0, -10, -20, 0)));

			if (mode == "topic")
			{
				var title = new TextBlock
				{
					Text = Functions.ToViewText((string)data["title"], TextWrapping.Wrap),
					FontSize = 21.333,
					CharacterSpacing = 10,
					FontWeight = FontWeights.Light,
					Foreground = Brushes.VK_Black,
					TextWrapping = TextWrapping.Wrap,
					Margin = new Thickness(0, 70, 0, 10)
				};
				header.Children.Add(title);
			}
			return header;
		}

		/// <summary>
		/// The pin mark of a pinned post and the "more" button that opens the viewer's menu, at
		/// the top right of the card.
		/// </summary>
		private StackPanel GetMenu(Thickness margin)
		{
			var menu = new StackPanel
			{
				Orientation = Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = margin
			};
			menu.Children.Add(pin = new Image
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/pin"),
				VerticalAlignment = VerticalAlignment.Center,
				Visibility = Visibility.Collapsed
			});
			menu.Children.Add(button_cont = new Grid
			{
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent,
				Children = { (button = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/points"), Margin = new Thickness(20) }) }
			});
			CursorEffect.Set(button_cont);
			hoverPressed.Set(button_cont, e => e.Opacity = 0.8, ButtonContNormal, e => e.Opacity = 0.4);
			button_cont.Tapped += (o, e) =>
			{
				e.Handled = true;
				ButtonContTapped(o, e);
			};
			return menu;
		}

		private static void AddText(Panel content, string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			var block = new RichTextBlock
			{
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				Foreground = Brushes.VK_Black,
				LineHeight = 20,
				TextWrapping = TextWrapping.Wrap,
				IsTextSelectionEnabled = false,
				Margin = new Thickness(30, 16, 30, 0)
			};
			RichTextParser.SetText(block, text);
			content.Children.Add(block);
		}

		/// <summary>
		/// The like button of a photo or video with its count, and the "likes" link to the list of
		/// those who liked it. The state is read back from the count's colour, as in the comments.
		/// </summary>
		private Grid GetLikes()
		{
			var liked = data["likes"] != null && (int)data["likes"]["user_likes"] == 1;
			var count = data["likes"] != null ? (string)data["likes"]["count"] : "0";
			var row = new Grid { Margin = new Thickness(30, 16, 30, 16), Height = 30 };
			var icon = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Posts/like" + (liked ? "1" : "0")), Margin = new Thickness(8, 0, 4, 0) };
			var counter = new TextBlock
			{
				Text = count,
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiBold,
				Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148,
				Margin = new Thickness(0, 6, 8, 0)
			};
			var like = new StackPanel
			{
				Orientation = Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Left,
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent,
				Children = { icon, counter }
			};
			var likes = new TextBlock
			{
				Text = Localizations.Likes,
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiBold,
				Foreground = Brushes.VK_73_120_173,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 6, 0, 0)
			};
			CursorEffect.Set(like);
			CursorEffect.Set(likes);
			hoverPressed.Set(like, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
			hoverPressed.Set(likes, e => e.Opacity = 0.8, e => e.Opacity = 1, e => e.Opacity = 0.4);
			likes.Tapped += OwnerTapped;
			like.Tapped += async (o, e) =>
			{
				e.Handled = true;
				liked = counter.Foreground == Brushes.VK_139_143_148;
				icon.Source = ImagesCache.Get("Posts/like" + (liked ? "1" : "0"));
				counter.Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148;
				counter.Text = (int.Parse(counter.Text) + (liked ? 1 : -1)).ToString();
				try
				{
					if (liked)
						await API.likes.add(mode, owner_id, id, access_key);
					else
						await API.likes.delete(mode, owner_id, id, access_key);
				}
				catch
				{
				}
			};
			row.Children.Add(like);
			row.Children.Add(likes);
			return row;
		}

		/// <summary>
		/// The comment block. Its first five children stand in the order CheckCommentsNuller
		/// counts on: 0 the count header, 1 "show other comments", 2 the topic's jump to its first
		/// comment, 3 the line under them, 4 the spinner of a running load; then the comment list.
		/// </summary>
		private Grid GetComments()
		{
			comments = new Grid { Visibility = Visibility.Collapsed, Margin = new Thickness(0, 0, 0, 10) };
			comments.Children.Add(bck = new Grid
			{
				Height = 33,
				Margin = new Thickness(30, 0, 30, 0),
				Children =
				{
					new TextBlock
					{
						FontSize = 14.667,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiBold,
						Foreground = Brushes.VK_139_143_148,
						Margin = new Thickness(0, 9, 0, 0)
					}
				}
			});
			comments.Children.Add(bck_pro = GetCommentsButton(""));
			comments.Children.Add(GetCommentsButton(Localizations.ShowOther));
			comments.Children.Add(new Grid { Height = 1, Background = Brushes.VK_225_227_230, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(30, 33, 30, 0) });
			comments.Children.Add(new ProgressRing
			{
				Height = 20,
				Width = 20,
				IsActive = true,
				Foreground = Brushes.VK_88_133_184,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(0, 6, 0, 0),
				Visibility = Visibility.Collapsed
			});

			// The comments scroll with the whole card, so the list loads its items by the viewer's
			// offset, not by the non-scrolling comments_viewer around it.
			items = new ItemsView { Orientation = Orientation.Vertical, Padding = new Thickness(10, 0, 20, 0) };
			items.InitializeWithScrollViewer(viewer);
			bck_progr = new Grid { Children = { items } };
			comments.Children.Add(comments_viewer = new ScrollViewer
			{
				Margin = new Thickness(0, 34, 0, 0),
				VerticalScrollMode = ScrollMode.Disabled,
				VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
				HorizontalScrollMode = ScrollMode.Disabled,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
				Content = bck_progr
			});

			// "Show other comments" loads the previous page; the spinner stands in its place
			// until the page has come.
			bck_pro.Tapped += (o, e) =>
			{
				e.Handled = true;
				if (!proload.Can) return;
				proload.Can = false;
				bck_pro.Visibility = Visibility.Collapsed;
				comments.Children[4].Visibility = Visibility.Visible;
				LoadComments(0, null);
			};
			hoverPressed.Set(bck_pro, ProgressHover, ProgressNormal, ProgressPressed);
			comments.Children[2].Tapped += Reverse;
			return comments;
		}

		private Grid GetCommentsButton(string text)
		{
			var button = new Grid
			{
				Height = 33,
				IsTapEnabled = true,
				Background = Brushes.VK_237_241_245,
				Visibility = Visibility.Collapsed,
				Children =
				{
					new TextBlock
					{
						Text = text,
						FontSize = 14.667,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiBold,
						Foreground = Brushes.VK_73_120_173,
						HorizontalAlignment = HorizontalAlignment.Center,
						Margin = new Thickness(0, 8, 0, 0)
					}
				}
			};
			CursorEffect.Set(button);
			return button;
		}

		/// <summary>
		/// full false only hides the viewer while GoToPage shows another page, which opens it
		/// again on return. full true closes it for good: the handlers go, a running upload is
		/// cancelled and the video player is torn down; error is then shown in a message, and
		/// express skips the closing animation (a new viewer opens in its place).
		/// </summary>
		public async void Close(bool full, string error = null, bool express = false)
		{
			if (!full)
			{
				popupp.IsOpen = false;
				return;
			}
			if (!is_actual_page) return;
			is_actual_page = false;

			StaticObjects.Window.Changed -= CurrentOnSizeChangeds;
			var pane = InputPane.GetForCurrentView();
			pane.Showing -= InputOnShowing;
			pane.Hiding -= InputOnShowing;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
			DataTransferManager.GetForCurrentView().DataRequested -= POnDataRequested;
			// Without this the page would open the closed viewer again when it is shown next.
			if (StaticObjects.RootFrame.HasCurrentPage)
				Overlays.Remove(StaticObjects.RootFrame.CurrentPage.Page, popupp);
			if (cts != null && !cts.IsCancellationRequested)
				cts.Cancel();
			video?.RunDestruction();

			if (express || !popupp.IsOpen)
				popupp.IsOpen = false;
			else
			{
				Animations.PopupOutAnimation(brd);
				if (form != null) Animations.FadeOut(form, 400);
				Animations.FadeOut(back, 400).Completed += (o, e) => popupp.IsOpen = false;
			}

			if (error != null)
				await Functions.GetSimpleMessage(error).ShowAsync();
		}
	}
}
