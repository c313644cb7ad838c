/*
 * Builds the on-screen row for one comment in the media view and handles what the user can do with
 * it. GetComment reads the comment's JSON, takes the author's name and avatar from info, and
 * assembles a three-row grid of header, text, attachments, date and like counter. It returns that
 * grid wrapped in a fixed-size ItemsViewItem. Tapping the like panel calls CommentLike; tapping
 * elsewhere on the row calls Events, which shows a menu and dispatches to like, copy, reply,
 * delete, likers list or report. Both handlers return the new liked state, which is stored in one
 * variable captured by the tap and hover lambdas, so labels and colours stay in step. CheckWidths
 * reruns on the page's NeedSizeChanged event to fit the row to the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.MediaView
{
	public static class MediaViewComment
	{
		// Comment
		public static ItemsViewItem GetComment(JToken n, Dictionary<string, object[]> info, Dictionary<string, string> info_dats, MediaViewPage page)
		{
			// from_id is the key into info, where index 0 holds the display name and index 1 the
			// avatar BitmapImage; an author missing from info makes the lookups below throw
			// KeyNotFoundException.
			string idi = (string)n["id"], from_id = (string)n["from_id"];
			ItemsViewItem item = new ItemsViewItem { FixedWidth = 732 };

			Grid result = new Grid
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Width = 732,
				Background = Brushes.VK_White,
				IsTapEnabled = true,
			};
			// Row 0 holds the header and body overlaid, row 1 the attachment stack, and row 2 the
			// date, the divider line and the like panel.
			result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			Grid bottom_grid = new Grid
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(30, 14, 10, 0),
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent
			};

			// The -50 bottom margin cancels the avatar's 50px height in layout, so bottom_grid is
			// only as tall as the name line while the picture still draws below it.
			BImage photo = new BImage(true)
			{
				Height = 50,
				Width = 50,
				Source = (BitmapImage)info[from_id][1],
				Margin = new Thickness(0, 0, 0, -50)
			};

			TextBlock name = new TextBlock
			{
				Text = (string)info[from_id][0],
				IsColorFontEnabled = false,
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_71_116_168,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(60, -3, 0, 0),
				TextTrimming = TextTrimming.CharacterEllipsis
			};

			TextBlock date_tb = new TextBlock
			{
				Text = Functions.CalcDateWas((string)n["date"], false, true),
				Foreground = Brushes.VK_139_143_148,
				FontSize = 12,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiLight,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(91, 11, 0, 11)
			};

			// The body shares row 0 with the header, so its 39px top margin is what places the
			// text under the name.
			RichTextBlock body = new RichTextBlock
			{
				Foreground = Brushes.VK_Black,
				Margin = new Thickness(90, 39, 10, 11),
				IsColorFontEnabled = false,
				TextTrimming = TextTrimming.CharacterEllipsis,
				TextWrapping = TextWrapping.Wrap,
				FontSize = 14.667,
				FontWeight = FontWeights.SemiLight,
				CharacterSpacing = 20,
				LineHeight = 20,
				IsTextSelectionEnabled = false,
				HorizontalAlignment = HorizontalAlignment.Stretch
			};

			StackPanel attachsp = new StackPanel
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(70, 0, -10, 0)
			};

			Grid photos_cont = new Grid
			{
				MaxHeight = 628,
				MaxWidth = 628,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(20, 0, 20, 0)
			};
			result.Tag = photos_cont;

			JToken attachs = n["attachments"];
			string text = (string)n["text"];
			string reply_to = (string)n["reply_to_user"];

			// An id starting with '-' is treated as a community and gets a fixed label; otherwise
			// only the text before the first space of the info_dats entry is appended, so that
			// entry must contain a space.
			if (reply_to != null)
				date_tb.Text += " " + (reply_to[0] != '-' ? info_dats[reply_to].Remove(info_dats[reply_to].IndexOf(' ')) : Localizations.toCommunity);

			// An attachment with no type is handled as a photo both in the count and in the switch
			// below.
			if (attachs != null)
			{
				// Second params
				int cnt = attachs.Count(a => a["type"] == null || (string)a["type"] == "photo" || (string)a["type"] == "video");

				// Video and photos
				foreach (var attach in attachs.Where(a => a["type"] == null || (string)a["type"] == "photo" || (string)a["type"] == "video"))
					switch ((string)attach["type"] ?? "photo")
					{
						case "photo":
							NewsAttachments.AddPhotoAttach(attach, photos_cont);
							break;

						case "video":
							// cnt, the total of photo and video attachments, is passed on together
							// with the shared photo container.
							NewsAttachments.AddVideoAttach(attach, cnt, page.hoverPressed, attachsp, photos_cont, "comments");
							break;
					}

				// Audio
				foreach (Grid go in attachs.Where(a => (string)a["type"] == "audio").Select(a => a["audio"]).Select(a => new NewsAudio().Get(a, page, true, "comments")))
				{
					attachsp.Children.Add(go);
					// The AttType resource records the kind of each child in attachsp.
					go.Resources.Add("AttType", "audio");
				}

				// Docs
				foreach (JToken doc in attachs.Where(a => (string)a["type"] == "doc").Select(a => a["doc"]))
					attachsp.Children.Add(NewsAttachments.GetAttach("Attachments/doc", Functions.ToViewText((string)doc["title"], TextWrapping.NoWrap), Localizations.Document + ' ' + ((string)doc["ext"]).ToUpper() + ", " + Functions.GetFileSize((int)doc["size"]), () => Links.OpenLink(new System.Uri((string)doc["url"]), true), page.hoverPressed, null, null, doc));

				// Links
				foreach (JToken link in attachs.Where(a => (string)a["type"] == "link").Select(a => a["link"]))
					NewsAttachments.AddLinkAttach(link, attachsp, page.hoverPressed);

				// Stickers
				foreach (JToken d in attachs.Where(a => (string)a["type"] == "sticker").Select(a => a["sticker"]))
				{
					Image sticker = new Image
					{
						Stretch = Stretch.Uniform,
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Left,
						Source = ImagesCache.Get((string)d["photo_" + (StaticObjects.Window.Scale != 100 ? "256" : "128")]),
						Height = 128,
						Margin = new Thickness(20, 0, 0, 0)
					};
					attachsp.Children.Add(sticker);
					CursorEffect.Set(sticker);
					sticker.Tapped += (o, e) =>
					{
						// Marking the event handled keeps the row's own Tapped handler from
						// opening the comment menu.
						e.Handled = true;
						MediaViewForm.OpenSmiles(page, (string)d["product_id"]);
					};
				}

				// Adding container for photos to page
				if (photos_cont.Children.Count > 0)
				{
					photos_cont.Resources.Add("AttType", "photoblock");
					// Inserting at index 0 puts the photo block above audio, docs, links and
					// stickers, whatever order they arrived in.
					attachsp.Children.Insert(0, photos_cont);
					PhotosContainer.Calculate(photos_cont);
				}
			}
			// In topic mode mentions are stripped through RemoveMention before the text is
			// rendered.
			RichTextParser.SetText(body, page.mode == "topic" ? Functions.RemoveMention(text, true) : text);

			// Starting at 1 adds 20px of spacing above every attachment except the first.
			for (int i = 1; i < attachsp.Children.Count; i++)
			{
				FrameworkElement child = (FrameworkElement)attachsp.Children[i];
				child.Margin = new Thickness(child.Margin.Left, child.Margin.Top + 20, child.Margin.Right, child.Margin.Bottom);
			}
            // A null text fails this test, so only an explicit empty string pulls the body up; for
            // example the top margin goes from 39 to 5 and the bottom margin to 0.
            if (text == "")
                body.Margin = new Thickness(body.Margin.Left, body.Margin.Top - 34, body.Margin.Right, 0);

            bottom_grid.Children.Add(photo);
			bottom_grid.Children.Add(name);

			result.Children.Add(bottom_grid);
			result.Children.Add(body);
			result.Children.Add(attachsp);
			result.Children.Add(date_tb);

			item.Content = result;
			CursorEffect.Set(bottom_grid);

			// Tapping the avatar or name opens the author's profile and is marked handled so the
			// row menu does not open as well.
			bottom_grid.Tapped += (o, e) =>
			{
				e.Handled = true;
				page.GoToPage(typeof(ProfilePage), from_id);
			};
			TiltEffect.Set(bottom_grid);

			Grid.SetRow(bottom_grid, 0);
			Grid.SetRow(body, 0);
			Grid.SetRow(attachsp, 1);
			Grid.SetRow(date_tb, 2);

			Grid line = new Grid
			{
				Height = 1,
				Background = Brushes.VK_225_227_230,
				VerticalAlignment = VerticalAlignment.Bottom,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Margin = new Thickness(30, 0, 10, 0),
			};

			result.Children.Add(line);
			Grid.SetRow(line, 2);

			// Without attachments the body's bottom margin shrinks from 11 to -9; otherwise each
			// attachment loses 8px at the bottom, and the stack's top margin depends on whether
			// there is text.
			if (attachsp.Children.Count == 0)
				body.Margin = new Thickness(body.Margin.Left, body.Margin.Top, body.Margin.Right, body.Margin.Bottom - 20);
			else
			{
				foreach (FrameworkElement child in attachsp.Children)
					child.Margin = new Thickness(child.Margin.Left, child.Margin.Top, child.Margin.Right, child.Margin.Bottom - 8);
				attachsp.Margin = new Thickness(70, text == "" ? 5 : -6, -10, 7);
			}

			// Adding likes
			string likes = (string)n["likes"]["count"];
			// user_likes equal to 1 means the current user has already liked this comment.
			bool liked = (int)n["likes"]["user_likes"] == 1;
			Image icon = new Image { Source = ImagesCache.Get("Posts/like" + (!liked ? "0" : "1")), Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(8, 0, 4, 0) };
			TextBlock count = new TextBlock
			{
				Text = likes,
				FontSize = 14.667,
				CharacterSpacing = 20,
				FontWeight = FontWeights.SemiBold,
				Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148,
				Margin = new Thickness(0, 7, 8, 0),
				HorizontalAlignment = HorizontalAlignment.Left
			};

			StackPanel likes_sp = new StackPanel
			{
				HorizontalAlignment = HorizontalAlignment.Right,
				Height = 30,
				IsTapEnabled = true,
				Background = Brushes.VK_Transparent,
				Orientation = Orientation.Horizontal,
				Margin = new Thickness(0, 2, 1, 0),
				VerticalAlignment = VerticalAlignment.Top,
				Visibility = likes == "0" ? Visibility.Collapsed : Visibility.Visible
			};
			likes_sp.Children.Add(icon);
			likes_sp.Children.Add(count);

			// The three callbacks set the hover, normal and pressed backgrounds, and read the
			// captured liked, so they show the state after each toggle.
			page.hoverPressed.Set(likes_sp, e =>
			{
				likes_sp.Background = liked ? Brushes.VK_225_236_248 : Brushes.VK_180_182_184.GetOpacity(51);
			}, e =>
			{
				likes_sp.Background = Brushes.VK_Transparent;
			}, e =>
			{
				likes_sp.Background = liked ? Brushes.VK_210_226_245 : Brushes.VK_227_228_229;
			});
			CursorEffect.Set(likes_sp);
			Grid.SetRow(likes_sp, 2);
			result.Children.Add(likes_sp);

			// The awaited result is written back into liked, so the menu label and hover colours
			// reflect the latest toggle.
			likes_sp.Tapped += async (o, e) => liked = await CommentLike(e, liked, count, likes_sp, icon, idi, page);
			result.Tapped += async (o, e) => liked = await Events(page, from_id, name, idi, n, item, info_dats, e, count, likes_sp, icon, liked, body);

			// The height is measured only after every child is added, because it sets the fixed
			// item height used by the list.
			item.FixedHeight = result.GetRealSize().Height;
			// A new handler is added on each call; it keeps references to this row's grids for the
			// page's lifetime.
			page.NeedSizeChanged += (o, e) => CheckWidths(photos_cont, item, result);
			CheckWidths(photos_cont, item, result);
			return item;
		}
		private static void CheckWidths(Grid photos_cont, ItemsViewItem item, Grid result)
		{
			// Above 754px the photo area is capped at 628 square; below, it is the window width
			// minus 126, e.g. 700 gives 574 and a 678px row, so both formulas agree at 754.
			photos_cont.MaxHeight = photos_cont.MaxWidth = StaticObjects.Window.Width > 754 ? 628 : StaticObjects.Window.Width - 126;
			if (photos_cont.Children.Count > 0)
				PhotosContainer.Calculate(photos_cont);
			item.FixedWidth = result.Width = StaticObjects.Window.Width > 754 ? 732 : StaticObjects.Window.Width - 22;
			item.FixedHeight = result.GetRealSize().Height;
		}

		// Events
		public static async Task<bool> Events(MediaViewPage page, string from_id, TextBlock name, string idi, JToken n, ItemsViewItem item, Dictionary<string, string> info_dats, TappedRoutedEventArgs e, TextBlock count, StackPanel likes, Image icon, bool liked, RichTextBlock body)
		{
			// Click of comment
			// Three dots
			try
			{
				// Keys are menu labels and values are action codes; the selected pair comes back
				// as an array whose index 1 is the code.
				Dictionary<string, string> res = new Dictionary<string, string>();

				if (page.can_post)
					res.Add(Localizations.Reply, "answer");

				res.Add(liked ? Localizations.Unlike : Localizations.Like, "like");

				// The likers entry is offered only when the like panel is visible, that is when
				// the count is not zero.
				if (likes.Visibility == Visibility.Visible)
					res.Add(Localizations.Likes, "likes");

				res.Add(Localizations.CopyText, "copy");
	
				bool can_delete = false;

				// Delete appears for the user's own comments or when can_edit is 1; report appears
				// only when delete does not and the page is not a topic.
				if (((string)n["from_id"]) == API.UserId || ((n["can_edit"] != null) && ((int)n["can_edit"] == 1)))
				{
					can_delete = true;
					res.Add(Localizations.Delete, "delete");
				}

				if (!can_delete && page.mode != "topic")
					res.Add(Localizations.Report, "report");

				// A zero-size rectangle at the tap point anchors the menu, and is reused for the
				// delete confirmation and the report dialog.
				Rect rect = new Rect(e.GetPosition(StaticObjects.RootFrame), new Size(0, 0));
				string[] test = await SelectionMenu.ShowAsync(null, res, rect, true);

				// A null result means the menu was dismissed and nothing happens.
				if (test != null)
					switch (test[1])
					{
						case "like":
							// A null event is passed because there is no tap to mark handled here.
							liked = await CommentLike(null, liked, count, likes, icon, idi, page);
							break;

						case "copy":
							if (RichTextParser.GetText(body) is string text)
								if (text != "")
								{
									DataPackage dataPackage = new DataPackage();
									dataPackage.SetText(Functions.ToViewText(text, TextWrapping.Wrap));
									Clipboard.SetContent(dataPackage);
								}
							break;

						case "answer":
							// Focusing the box makes the reply form appear; the loop polls every
							// millisecond until form_bottom exists and has no timeout.
							page.boxer.Focus(FocusState.Programmatic);

							// Waiting for the reply form
							while (page.form_bottom == null)
								await Task.Delay(1);

							if (page.mode != "topic")
							{
								// page.answer holds the id of the comment being replied to, and
								// the name prefix is written only into an empty box.
								page.answer = (string)n["id"];
								if (page.boxer.Text == "")
								{
									string first_name = name.Text;
									if (from_id[0] != '-')
										first_name = first_name.Remove(first_name.IndexOf(' '));
									page.boxer.CanCheckLinks = false;
									page.boxer.Text = first_name + ", ";
									page.boxer.SelectionStart = page.boxer.Text.Length;
								}

								// Only the first child tagged with an int, the earlier receiver
								// label tagged 1, is removed, and the loop breaks at once because
								// the collection changes under the enumeration.
								foreach (FrameworkElement old in page.form_bottom.Children.Cast<FrameworkElement>().Where(l => l.Tag != null && l.Tag.GetType() == typeof(int)))
								{
									page.form_bottom.Children.Remove(old);
									break;
								}

								TextBlock receiver = new TextBlock
								{
									Text = from_id[0] != '-' ? info_dats[from_id] : Localizations.ToCommunity,
									IsColorFontEnabled = false,
									FontSize = 14.667,
									CharacterSpacing = 20,
									FontWeight = FontWeights.SemiBold,
									Margin = new Thickness(-2, 6, 0, 0),
									VerticalAlignment = VerticalAlignment.Center,
									Foreground = Brushes.VK_87_127_173,
									Tag = 1
								};
								page.form_bottom.Children.Add(receiver);
								Grid.SetColumn(receiver, 2);
								CursorEffect.Set(receiver);
								page.hoverPressed.Set(receiver, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
							}
							else
							{
								string mention = name.Text;
								if (from_id[0] != '-')
									mention = mention.Remove(mention.IndexOf(' '));
								// For owner 5, topic 7, comment 9 and author "Ann Lee" this builds
								// "[club5:bp-7_9|Ann], ", inserted at the caret.
								mention = "[club" + page.owner_id + ":bp-" + page.id + "_" + (string)n["id"] + "|" + mention + "], ";
								page.boxer.CanCheckLinks = false;
								page.boxer.Text = page.boxer.Text.Insert(page.boxer.SelectionStart, mention);
								page.boxer.SelectionStart = page.boxer.SelectionStart + mention.Length;
							}
							break;

						case "delete":
							// The comment is removed only when the confirmation button is clicked.
							Button del = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisComment, Localizations.DeleteComment, 272, 144, rect, new Thickness(-1), 5);
							del.Click += async (y, u) =>
							{
								// Del comment from stack
								Remove(page, item);

								// Delete comment
								// Try if page was removed
								try
								{
									// The page mode picks the API; any other mode sends no
									// request.
									if (page.mode == "post")
										await API.wall.deleteComment(page.owner_id, idi);
									if (page.mode == "photo")
										await API.photos.deleteComment(page.owner_id, idi, page.access_key);
									if (page.mode == "video")
										await API.video.deleteComment(page.owner_id, idi, page.access_key);
									if (page.mode == "topic")
										await API.board.deleteComment(page.owner_id, page.id, idi);
								}
								catch { }
							};
							break;

						case "likes":
							// Posts use "comment" and other modes prefix it, e.g. "photo_comment"
							// or "topic_comment".
							string type = "comment";
							if (page.mode != "post")
								type = page.mode + "_" + type;

							// Topic owners are sent with a leading '-', matching the like requests
							// in CommentLike.
							page.GoToPage(typeof(PeoplePage), new string[] { "" + (page.mode == "topic" ? "-" : "") + page.owner_id, idi, type });
							break;

						case "report":
							// Modes other than photo and video fall back to post_comment; topics
							// never reach here.
							string mode = "post_comment";
							if (page.mode == "photo")
								mode = "photo_comment";
							if (page.mode == "video")
								mode = "video_comment";

							// The row is removed only when ReportMaterial returns true.
							if (await Functions.ReportMaterial(mode, page.owner_id + "_" + idi, null, true, rect))
								// Rem from list
								Remove(page, item);
							break;
					}
			}
			catch { }

			// Any exception in the menu flow is swallowed, and the original liked value is
			// returned unless the like action ran.
			return liked;
		}

		// Deleteing of comment
		private static void Remove(MediaViewPage page, ItemsViewItem item)
		{
			// The load offset and comment total are both lowered by one to match the removed row.
			page.proload.Offset--;
			page.comments_count--;
			// Only the first item equal to this row is removed.
			foreach (ItemsViewItem v in page.items.ItemsCollection.Where(v => v == item))
			{
				page.items.RemoveItem(v);
				page.CheckCommentsNuller();
				break;
			}
			// These indicators are switched whether or not the item was found in the list.
			page.bck_pro.Visibility = page.bck.Visibility = Visibility.Collapsed;
			page.bck_progr.Visibility = Visibility.Visible;
			page.CheckCommentsNuller();
		}

		// Commentary like
		private static async Task<bool> CommentLike(TappedRoutedEventArgs e, bool liked, TextBlock count, StackPanel likes, Image icon, string idi, MediaViewPage page)
		{
			// If press
			if (e != null)
				e.Handled = true;

			// Checking if post was liked
			liked = count.Foreground == Brushes.VK_139_143_148;

			// Hover check back
			if (HoverPressed.Current == likes)
				likes.Background = liked ? Brushes.VK_225_236_248 : Brushes.VK_180_182_184.GetOpacity(51);

			// Making icon
			icon.Source = ImagesCache.Get("Posts/like" + (!liked ? "0" : "1"));

			// Making counter
			count.Foreground = liked ? Brushes.VK_71_138_214 : Brushes.VK_139_143_148;
			// The counter text must parse as an integer, since it is the only store of the count.
			count.Text = "" + (int.Parse(count.Text) + (liked ? 1 : -1));

			// Making visible like when >0
			likes.Visibility = count.Text == "0" ? Visibility.Collapsed : Visibility.Visible;

			try
			{
				// Send to theserver
				string type = "comment";
				if (page.mode != "post")
					type = page.mode + "_" + type;

				// The server request follows the UI update; failures are swallowed and the UI is
				// not reverted.
				if (liked)
					await API.likes.add(type, (page.mode == "topic" ? "-" : "") + page.owner_id, idi, page.access_key);
				else
					await API.likes.delete(type, (page.mode == "topic" ? "-" : "") + page.owner_id, idi, page.access_key);
			}
			catch { }
			// The new state goes back to the caller, which stores it in the row's captured liked.
			return liked;
		}
	}
}
