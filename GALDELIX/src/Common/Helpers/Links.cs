/*
 * Routes a tapped link. A full-window overlay with a spinner is shown while the link is examined.
 * Links on VK hosts are resolved and turned into in-app navigation, and anything else goes to the
 * system launcher. OpenLink keeps the overlay in the static popup field and strips the host with
 * IsInVKLink. It then resolves the screen name through the API and tests the path against a chain
 * of prefixes, using GetOwnerName and GetAlbumTitle for page titles. Close clears popup and
 * detaches the resize and Escape handlers, and the steps after each await check popup for null, so
 * a dismissed link opens nothing.
 */
using System;
using System.Linq;
using System.Net;
using Authorization = GALDELIX.Interface.Authorization;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Controls;
using Windows.UI.Text;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Interface;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Documents;
using GALDELIX.Interface.Feedback;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Profile;
using GALDELIX.Interface.Search;
using GALDELIX.Interface.Settings;
using GALDELIX.Interface.Smiles;
using GALDELIX.Interface.Videos;

namespace GALDELIX.Common.Helpers
{
    public static partial class Links
    {
        /// <summary>
        /// Text of the last link handled and the time it was taken up; together they drop a repeat
        /// of the same link within one second, such as a double tap.
        /// </summary>
        private static string last_uri;
        private static DateTime last_dt;
        /// <summary>
        /// The overlay currently shown, or null when there is none; Close sets it to null, and that
        /// null is what the checks after each await and before the final launch look for.
        /// </summary>
        private static AdvancedPopup popup;

		/// <summary>
		///     Проверяет является ли ссылкой на страницу ВКонтакте и вызывает диалог с соответствующей страницей
		/// </summary>
		/// <param name="url">Ссылка</param>
		/// <param name="express">Если информация уже загружена, страница откроется сразу (загрузка из файла или страница из другого URI)</param>
		/// <param name="need_away">Необходимо ли отображать предупреждение о переходе по внешней ссылке</param>
		public static async void OpenLink(Uri url, bool express = false, bool need_away = false)
		{
			// A second call for the same link while its overlay is still open and under a second
			// has passed is ignored, so overlays are not stacked for one tap.
			if (popup != null && popup.IsOpen && url != null && last_uri == url.OriginalString && (DateTime.Now - last_dt).TotalSeconds < 1)
			{
				return;
			}
			// Every other call gets a fresh overlay, which replaces whatever the field held.
			popup = new AdvancedPopup();

			// The dimmed full-window layer; its Tag of true is what the Tapped handler below looks
			// for to tell a tap on the background from a tap inside the box.
			Grid grid = new Grid
			{
				Height = StaticObjects.Window.Height,
				Width = StaticObjects.Window.Width,
				Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
				Tag = true
			};
			Border border = new Border
			{
				Width = 100,
				Height = 100,
				BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
				BorderThickness = new Thickness(2),
				Background = Brushes.VK_White,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center
			};
			// Both handlers are removed again in Close; the resize handler reads popup.Child, so
			// it must not stay attached once popup is null.
			StaticObjects.Window.Changed += CurrentOnSizeChanged;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;

			Image exist = new Image
			{
				Stretch = Stretch.None,
				Source = ImagesCache.Get("Others/closeOverlay"),
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 40, 40, 0),
				Opacity = 0.4
			};
			new HoverPressed().Set(exist, c => exist.Opacity = 0.6, c => exist.Opacity = 0.4, c => exist.Opacity = 0.8);
			CursorEffect.Set(exist, null);
			exist.Tapped += (o, e) => { Close(false); };

			grid.Children.Add(border);
			grid.Children.Add(exist);
			popup.Child = grid;
			popup.IsOpen = true;

			Animations.FadeIn(grid, 400);
			Animations.PopupInAnimation(border, 0, 5);

			// Applies the current window size to the layer once now, the same way each later
			// resize does.
			CurrentOnSizeChanged(null, null);

			ProgressRing progress = new ProgressRing
			{
				Height = 40,
				Width = 40,
				Foreground = Brushes.VK_88_133_184,
				IsActive = true,
				Margin = new Thickness(20),
				MinHeight = 375
			};
			border.Child = progress;

			// Only an element whose Tag is a bool, the background layer, closes the overlay; the
			// box, spinner and close image have no Tag, so taps landing on them do nothing here.
			grid.Tapped += (o, e) =>
			{
				FrameworkElement element = (FrameworkElement) e.OriginalSource;
				if (element.Tag != null && element.Tag.GetType() == typeof (bool))
				{
					Close(false);
				}
			};

			try
			{
				// With express set or without an access token no lookup is made: the overlay
				// closes and the original link goes straight to the system launcher.
				if (express || API.AccessToken == null)
				{
					if (popup != null)
					{
						Close(false);
						Open(url, need_away);
					}
					return;
				}

				// Compares with the previous call's values before they are overwritten just below.
				TimeSpan ts = DateTime.Now - last_dt;
				if (ts.TotalSeconds < 1 && last_uri == url.OriginalString)
				{
					// ignore
					return;
				}
				last_dt = DateTime.Now;
				last_uri = url.OriginalString;

				// Matching runs on a lower-cased copy; url itself stays unchanged for the external
				// launch.
				string uri = url.OriginalString.ToLower();

				// Index 0 holds the flag and index 1 the path after the host, e.g. a mobile VK
				// host followed by "/club5" gives true and "club5".
				object[] is_in_vk_request = IsInVKLink(uri);
				bool is_in_vk = (bool) is_in_vk_request[0];
				if (is_in_vk)
				{
					uri = (string) is_in_vk_request[1];

					JToken response = null;

					// Retries the screen-name lookup until a response is parsed or the user closes
					// the overlay; failures are swallowed and retried with no delay.
					while (response == null && popup.IsOpen)
					{
						try
						{
							string result = await API.utils.resolveScreenName(uri);
							response = JToken.Parse(result)["response"];
						}
						catch
						{
							// ignored
						}
					}

					if (!popup.IsOpen)
					{
						return;
					}

					// A resolved short name is rewritten into numeric form, e.g. a user with
					// object_id 7 gives "id7", which the owner case below then opens as a profile.
					if (response.HasValues)
					{
						string type = (string) response["type"];
						if (type == "user")
						{
							uri = "id" + (string) response["object_id"];
						}
						if (type == "group")
						{
							uri = "club" + (string) response["object_id"];
						}
					}

					// Keeps only what follows "?w=" (3 characters), so that parameter's value is
					// matched instead of the page path.
					if (uri.Contains("?w="))
					{
						uri = uri.Remove(0, uri.IndexOf("?w=") + 3);
					}

					// Owner prefixes become an owner id, negative for communities: "id12" gives
					// "12", while "club34", "public34" and "event34" give "-34". A non-numeric
					// rest falls through to the later cases.
					if (uri.StartsWith("id") || uri.StartsWith("club") || uri.StartsWith("public") || uri.StartsWith("event"))
					{
						if (uri.StartsWith("id")) uri = uri.Remove(0, 2);
						if (uri.StartsWith("club")) uri = "-" + uri.Remove(0, 4);
						if (uri.StartsWith("public")) uri = "-" + uri.Remove(0, 6);
						if (uri.StartsWith("event")) uri = "-" + uri.Remove(0, 5);
						if (Functions.IsNum(uri))
						{
							// Each branch checks popup again because Close clears it; if the user
							// dismissed the overlay meanwhile, nothing is opened.
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (ProfilePage), uri);
							}
							return;
						}
					}

					if (uri.StartsWith("search") && uri.Contains("section") && uri.EndsWith("=people"))
					{
						if (popup != null)
						{
							Close(false);
							SearchFull.Show(false);
						}
						return;
					}

					if (uri.StartsWith("im"))
					{
						if (popup != null)
						{
							Close(false);
							// The conversation id follows the last "sel="; a leading 'e' or 'c'
							// sets the email or chat type and is removed, e.g. "im?sel=c15" gives
							// a chat with id "15". A non-numeric id closes the overlay without
							// navigating.
							if (uri.Contains("?sel=") || uri.Contains("&sel="))
							{
								uri = uri.Remove(0, uri.LastIndexOf("sel=") + 4);
								ConvId parameter = new ConvId();
								if (uri[0] == 'e')
								{
									parameter.Type = ConvType.Email;
									uri = uri.Remove(0, 1);
								}
								if (uri[0] == 'c')
								{
									parameter.Type = ConvType.Chat;
									uri = uri.Remove(0, 1);
								}
								parameter.Id = uri;
								if (Functions.IsNum(uri))
								{
									StaticObjects.RootFrame.Navigate(typeof (MessagesPage), parameter);
								}
							}
							else
							{
								StaticObjects.RootFrame.Navigate(typeof (MessagesPage));
							}
						}
						return;
					}

					if (uri.StartsWith("fave"))
					{
						if (uri == "fave")
						{
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (Bookmarks));
							}
							return;
						}
						// 13 is the length of "fave?section="; a section not in the table falls
						// through to later cases and, if none match, to the external launch.
						if (uri.StartsWith("fave?section="))
						{
							string section = null;
							switch (uri.Remove(0, 13))
							{
								case "likes_photo":
									section = "photos";
									break;
								case "likes_video":
									section = "videos";
									break;
								case "likes_posts":
									section = "posts";
									break;
								case "users":
									section = "people";
									break;
								case "links":
									section = "links";
									break;
							}
							if (section != null)
							{
								if (popup != null)
								{
									Close(false);
									StaticObjects.RootFrame.Navigate(typeof (Bookmarks), section);
								}
								return;
							}
						}
					}

					if (uri.StartsWith("feed"))
					{
						if (uri == "feed")
						{
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (NewsPage));
							}
							return;
						}
						// The same 13-character prefix length applies to "feed?section=";
						// notifications and replies open FeedbackPage with a null action.
						if (uri.StartsWith("feed?section="))
						{
							Type navtype = null;
							string action = null;
							switch (uri.Remove(0, 13))
							{
								case "news":
									navtype = typeof (NewsPage);
									action = "lenta";
									break;
								case "notifications":
									navtype = typeof (FeedbackPage);
									break;
								case "replies":
									navtype = typeof (FeedbackPage);
									break;
								case "photos":
									navtype = typeof (NewsPage);
									action = "photos";
									break;
								case "recommended":
									navtype = typeof (NewsPage);
									action = "recomendations";
									break;
								case "friends":
									navtype = typeof (NewsPage);
									action = "friends";
									break;
								case "groups":
									navtype = typeof (NewsPage);
									action = "communities";
									break;
								case "likes":
									navtype = typeof (NewsPage);
									action = "favorites";
									break;
								case "comments":
									navtype = typeof (FeedbackPage);
									action = "comments";
									break;
							}
							if (navtype != null)
							{
								if (popup != null)
								{
									Close(false);
									StaticObjects.RootFrame.Navigate(navtype, action);
								}
								return;
							}
						}
						if (uri.StartsWith("feed?q=") && uri.Contains("section=search"))
						{
							// 7 is the length of "feed?q="; the query ends at "&section" and is
							// URL-decoded, e.g. "feed?q=cats&section=search" gives "searchcats".
							uri = uri.Remove(0, 7);
							uri = uri.Remove(uri.IndexOf("&section"));
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (NewsPage), "search" + WebUtility.UrlDecode(uri));
							}
							return;
						}
					}

					if (uri.StartsWith("groups"))
					{
						if (popup != null)
						{
							Close(false);
							// Passes "admin" only when the link asks for the admin tab, null
							// otherwise.
							StaticObjects.RootFrame.Navigate(typeof (CommunitiesPage), uri.Contains("tab=admin") ? "admin" : null);
						}
						return;
					}

					if (uri.StartsWith("settings") && uri.Contains("act=blacklist"))
					{
						if (popup != null)
						{
							Close(false);
							new SettingsBlacklist().Show();
						}
						return;
					}

					if (uri.StartsWith("stickers"))
					{
						if (popup != null)
						{
							Close(false);
							new SmilesStore().CreateStore(null);
						}
						return;
					}

					if (uri.StartsWith("albums"))
					{
						// 6 is the length of "albums"; an empty rest means the user's own albums
						// and passes null, as does the user's own id, while any other owner passes
						// its id and name.
						uri = uri.Remove(0, 6);
						if (uri == "" || Functions.IsNum(uri))
						{
							string name = uri == "" ? null : await GetOwnerName(uri);
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (PhotosPage), uri == "" || uri == API.UserId ? null : new[] {uri, name});
							}
							return;
						}
					}
					else if (uri.StartsWith("album") && uri.Contains("_"))
					{
						// 5 is the length of "album"; a "?rev=" query is cut off before the owner
						// and album ids are split on '_'.
						uri = uri.Remove(0, 5);
						if (uri.Contains("?rev="))
						{
							uri = uri.Remove(uri.IndexOf('?'));
						}
						string[] album = uri.Split('_');
						if ((album.Length == 2) && Functions.IsNum(album[0]) && Functions.IsNum(album[1]))
						{
							// The ids "0", "00" and "000" become -6, -7 and -15, which
							// GetAlbumTitle maps to localized titles without a request.
							if (album[1] == "0")
							{
								album[1] = "-6";
							}
							if (album[1] == "00")
							{
								album[1] = "-7";
							}
							if (album[1] == "000")
							{
								album[1] = "-15";
							}
							string title = await GetAlbumTitle(album[0], album[1]);
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (PhotosAlbumPage), new[] {title, album[0], album[1]});
							}
							return;
						}
					}

					if (uri.StartsWith("photo"))
					{
						if (uri.StartsWith("photos"))
						{
							// "photos" with nothing after it means the user's own id; the album
							// page then gets "_all" as its album id.
							uri = uri.Remove(0, 6);
							if (uri == "")
							{
								uri = API.UserId;
							}
							if (Functions.IsNum(uri))
							{
								if (popup != null)
								{
									Close(false);
									StaticObjects.RootFrame.Navigate(typeof (PhotosAlbumPage), new[] {Localizations.AllPhotos, uri, "_all"});
								}
								return;
							}
						}
						uri = uri.Remove(0, 5);
						// A single-photo path such as "photo-1_2" is shown in PhotosView as a
						// one-item list starting at index 0.
						string[] photo = uri.Split('_');
						if (Functions.IsNum(photo[0]) && Functions.IsNum(photo[1]))
						{
							if (popup != null)
							{
								Close(false);
								PhotoTag photo_tag = new PhotoTag {Index = 0};
								photo_tag.Photos.Add(new[] {photo[0], photo[1]});
								photo_tag.AlbumCount++;
								new PhotosView().Show(photo_tag);
							}
							return;
						}
					}

					if (uri.StartsWith("docs"))
					{
						// Defaults to the user's own documents; an owner taken from "oid=" up to
						// the next '&' replaces it only when numeric.
						string oid = API.UserId;
						if (uri.Contains("oid="))
						{
							uri = uri.Remove(0, uri.IndexOf("oid=") + 4);
							if (uri.Contains("&"))
							{
								uri = uri.Remove(uri.IndexOf("&"));
							}
							if (Functions.IsNum(uri))
							{
								oid = uri;
							}
						}
						if (popup != null)
						{
							Close(false);
							StaticObjects.RootFrame.Navigate(typeof (DocumentsPage), oid);
						}
						return;
					}

					if (uri.StartsWith("tag"))
					{
						uri = uri.Remove(0, 3);
						if (uri == "")
						{
							uri = API.UserId;
						}
						if (Functions.IsNum(uri))
						{
							// The title is PhotosOfMe for the user's own id, otherwise PhotosOf
							// followed by the owner's first name in the "ins" case; the album id
							// passed is "_user".
							string name = await GetOwnerName(uri, "ins", false);
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (PhotosAlbumPage), new[] {uri != API.UserId ? Localizations.PhotosOf + " " + name : Localizations.PhotosOfMe, uri, "_user"});
							}
							return;
						}
					}

					if (uri.StartsWith("video"))
					{
						// Strips "videos" or "video". For "videos5?section=album_3" the rest is
						// "5?section=album_3": the owner is "5", removing "?section=" leaves
						// "album_3", and removing "album_" gives tag "3", so VideosAlbumPage gets
						// "5_3".
						uri = uri.Remove(0, uri.StartsWith("videos") ? 6 : 5);
						if (!uri.Contains("_") || uri.Contains("?section="))
						{
							if (uri == "")
							{
								uri = API.UserId;
							}
							if (Functions.IsNum(uri))
							{
								string name = await GetOwnerName(uri);
								if (popup != null)
								{
									Close(false);
									StaticObjects.RootFrame.Navigate(typeof (VideosPage), uri == API.UserId ? null : new[] {uri, name});
								}
								return;
							}
							if (uri.Contains("?section="))
							{
								// A rest starting with '?' means the user's own videos; otherwise
								// the owner is the text before '?'.
								string oid = uri[0] == '?' ? API.UserId : uri.Remove(uri.IndexOf('?'));
								uri = uri.Remove(0, uri.IndexOf('?'));
								uri = uri.Remove(0, 9);
								string tag = uri == "tagged" ? "tagged" : uri.Remove(0, 6);
								if (Functions.IsNum(oid) && (Functions.IsNum(tag) || (tag == "tagged")))
								{
									if ((tag == "tagged"))
									{
										uri = oid != API.UserId ? Localizations.VideosOf + " " + await GetOwnerName(oid, "ins", false) : Localizations.VideosOfMe;
									}
									else
									{
										uri = await GetAlbumTitle(oid, tag, false);
									}
									if (popup != null)
									{
										Close(false);
										StaticObjects.RootFrame.Navigate(typeof (VideosAlbumPage), new[] {oid + "_" + tag, uri});
									}
									return;
								}
							}
						}
						else
						{
							// An "owner_video" pair opens the viewer; Close(true) hides the
							// overlay at once instead of fading it over the viewer.
							string[] video = uri.Split('_');
							if (Functions.IsNum(video[0]) && Functions.IsNum(video[1]))
							{
								if (popup != null)
								{
									Close(true);
									new MediaViewPage().Show(video[0], video[1], 0, null, "video", null, null, false, "unknown", false, false, "unknown");
								}
								return;
							}
						}
					}

					if (uri.StartsWith("audios"))
					{
						if (uri.Contains("act=popular"))
						{
							if (popup != null)
							{
								Close(false);
								string genre = null;
								if (uri.Contains("genre="))
								{
									// The genre runs from "genre=" to the next '?' or '&' and is
									// kept only when numeric; otherwise null is passed.
									string uri_genre = uri.Remove(0, uri.IndexOf("genre=") + 6);
									if (uri_genre.Contains("?"))
									{
										uri_genre = uri_genre.Remove(uri_genre.IndexOf('?'));
									}
									if (uri_genre.Contains("&"))
									{
										uri_genre = uri_genre.Remove(uri_genre.IndexOf('&'));
									}
									if (Functions.IsNum(uri_genre))
									{
										genre = uri_genre;
									}
								}
								StaticObjects.RootFrame.Navigate(typeof (AudiosPage), new[] {API.UserId, "", "_popular", genre});
							}
							return;
						}
						// 6 is the length of "audios"; a numeric rest is an owner whose audio page
						// opens, with null for the user's own.
						uri = uri.Remove(0, 6);
						if (Functions.IsNum(uri))
						{
							string name = await GetOwnerName(uri);
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (AudiosPage), uri == API.UserId ? null : new[] {uri, name});
							}
							return;
						}
						else
						{
							// The owner is the text before '?', or the user's own id for an empty
							// rest. For "audios5?album_id=7" the owner is "5", and skipping the 10
							// characters of "?album_id=" after the last '?' gives album "7".
							string oid = uri == "" ? API.UserId : uri.Remove(uri.IndexOf('?'));
							string action = uri.Contains("?act=recommendations") ? "_recomendations" : null;
							if (uri.Contains("?album_id="))
							{
								action = uri.Remove(0, uri.LastIndexOf('?') + 10);
							}
							if (Functions.IsNum(oid) && ((action == "_recomendations") || (action == null) ||
							                                     Functions.IsNum(action)))
							{
								string name = await GetOwnerName(oid);
								if (popup != null)
								{
									Close(false);
									StaticObjects.RootFrame.Navigate(typeof (AudiosPage), new[] {oid, oid == API.UserId ? "" : name, action});
								}
								return;
							}
						}
					}

					if (uri.StartsWith("friends"))
					{
						// The bare section or the user's own "all" list opens FriendsPage with no
						// parameter.
						if (uri == "friends" || uri.Contains("id=" + API.UserId) && uri.Contains("section=all"))
						{
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (FriendsPage));
							}
							return;
						}
						// The owner comes from "id=" up to the next '?' or '&', while the section
						// is the text after the last '='; "list" is stripped from a list id, e.g.
						// "friends?id=5&section=list3" gives owner "5" and list "3".
						string user_uri = uri.Contains("id=") ? uri.Remove(0, uri.IndexOf("id=") + 3) : uri;
						if (user_uri.Contains("?"))
						{
							user_uri = user_uri.Remove(user_uri.IndexOf('?'));
						}
						if (user_uri.Contains("&"))
						{
							user_uri = user_uri.Remove(user_uri.IndexOf('&'));
						}
						uri = uri.Remove(0, uri.LastIndexOf('=') + 1);
						if (uri.StartsWith("list"))
						{
							uri = uri.Remove(0, 4);
						}
						if (Functions.IsNum(uri) || (uri == "online") || (uri == "common"))
						{
							string name = await GetOwnerName(user_uri, "gen");
							if (popup != null)
							{
								Close(false);
								uri = uri.Replace("common", "mutual");
								// "common" is passed on as "mutual"; the user's own list, or a
								// link with no "id=", passes just the section, while any other
								// owner passes id, name in the "gen" case and section.
								StaticObjects.RootFrame.Navigate(typeof (FriendsPage), user_uri == API.UserId || user_uri == "friends" ? new[] {uri} : new[] {user_uri, name, uri});
							}
							return;
						}
					}

					if (uri.StartsWith("board"))
					{
						// 5 is the length of "board"; the numeric rest, which may be a negative
						// community id, goes to TopicsPage.
						uri = uri.Remove(0, 5);
						if (Functions.IsNum(uri))
						{
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (TopicsPage), uri);
							}
							return;
						}
					}

					if (uri.StartsWith("topic") && uri.Contains("_"))
					{
						// "topic-1_2" gives owner "-1" and topic "2" for the viewer, whose eighth
						// argument is true only in this case.
						uri = uri.Remove(0, 5);
						string[] topic = uri.Split('_');
						if (Functions.IsNum(topic[0]) && Functions.IsNum(topic[1]))
						{
							if (popup != null)
							{
								Close(true);
								new MediaViewPage().Show(topic[0], topic[1], 0, null, "topic", null, null, true, "unknown", false, false, "unknown");
							}
							return;
						}
					}

					if (uri.StartsWith("wall"))
					{
						if (uri.Contains("_"))
						{
							bool iscom = false;
							// A reply link is cut one character before "reply=", dropping its '?'
							// or '&', e.g. "wall-1_2?reply=3" becomes "wall-1_2"; the viewer then
							// gets 1 instead of 0 as its third argument.
							if (uri.Contains("reply="))
							{
								iscom = true;
								uri = uri.Remove(uri.IndexOf("reply=") - 1);
							}
							uri = uri.Remove(0, 4);
							string[] wall = uri.Split('_');
							if (Functions.IsNum(wall[0]) && Functions.IsNum(wall[1]))
							{
								if (popup != null)
								{
									Close(true);
									new MediaViewPage().Show(wall[0], wall[1], iscom ? 1 : 0, null, "post", null, null, false, "unknown", false, false, "unknown");
								}
								return;
							}
						}
						else
						{
							// "wall" with no '_' is an owner's wall and opens the profile of that
							// numeric id.
							uri = uri.Remove(0, 4);
							if (Functions.IsNum(uri))
							{
								if (popup != null)
								{
									Close(false);
									StaticObjects.RootFrame.Navigate(typeof (ProfilePage), uri);
								}
								return;
							}
						}
					}

					if (uri.StartsWith("search") && uri.Contains("section") && (uri.Contains("group")))
					{
						// The community id follows the last '='; its type from groups.getById is
						// cut to its first character and prefixed to the id for PeoplePage.
						uri = uri.Remove(0, uri.LastIndexOf('=')+1);
						if (Functions.IsNum(uri))
						{
							string result = await API.groups.getById(uri);
							string type = (string) JToken.Parse(result)["response"][0]["type"];
							if (popup != null)
							{
								Close(false);
								StaticObjects.RootFrame.Navigate(typeof (PeoplePage), type.Remove(1) + uri);
							}
							return;
						}
					}
				}

				// Reached for links outside VK and for VK paths that no case handled; they go to
				// the launcher unless the overlay was dismissed.
				if (popup == null)
				{
					return;
				}
				Open(url, need_away);
			}
			catch
			{
				// Any exception while parsing or requesting, such as an index out of range on a
				// malformed path, ends here and the link is launched externally unless the overlay
				// was dismissed.
				if (popup == null)
				{
					return;
				}
				Open(url, need_away);
			}
			// Fades the overlay out after the link is handed to the launcher, which is not
			// awaited.
			Close(false);
		}

		private static void DispatcherOnAcceleratorKeyActivated(Windows.UI.Core.CoreDispatcher sender, Windows.UI.Core.AcceleratorKeyEventArgs args)
		{
			// Escape closes the overlay only on key down and only while it is the topmost popup;
			// marking the event handled keeps other Escape handlers from acting on it.
			if (popup != null && args.EventType == Windows.UI.Core.CoreAcceleratorKeyEventType.KeyDown && args.VirtualKey == VirtualKey.Escape && Functions.IsTopPopup(popup))
			{
				args.Handled = true;
				Close(false);
			}
		}

		/// <summary>
		/// Closes the overlay and detaches its handlers; express closes it at once, for a viewer
		/// that opens over it, otherwise it fades out. The next OpenLink step sees popup as null.
		/// </summary>
		private static void Close(bool express)
		{
			if (popup == null)
				return;

			// A local reference lets the fade-out callback hide this overlay even after popup is
			// cleared or replaced by a newer one.
			AdvancedPopup closing = popup;
			// Cleared before anything else so that an OpenLink still awaiting a request sees null
			// and skips its navigation.
			popup = null;
			StaticObjects.Window.Changed -= CurrentOnSizeChanged;
			Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;

			if (express)
			{
				closing.IsOpen = false;
				return;
			}
			// Without express the overlay fades over 300 ms and is hidden only when the animation
			// completes.
			Animations.FadeOut(closing.Child, 300).Completed += (o, e) => closing.IsOpen = false;
		}

		private static void CurrentOnSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
		{
			// Relies on popup being set; Close removes this handler at the moment it clears popup.
			FrameworkElement grid = (FrameworkElement) popup.Child;
			grid.Height = StaticObjects.Window.Height;
			grid.Width = StaticObjects.Window.Width;
		}

		/// <summary>
		///     Открытие URL в браузере устройства
		/// </summary>
		/// <param name="url">URL для открытия</param>
		/// <param name="need_away">Необходимо ли открывать URL через /away.php</param>
		private static async void Open(Uri url, bool need_away)
		{
			if (need_away)
			{
				// The link is wrapped in the away.php redirect, with its original text URL-encoded
				// into the "to" parameter; https is used on the Authorization page or when
				// API.Https is set.
				url = new Uri("http" + ((StaticObjects.RootFrame.HasCurrentPage && (StaticObjects.RootFrame.CurrentPage.Type == typeof (Authorization))) || API.Https ? "s" : "") + "://vk.com/away.php?to=" + WebUtility.UrlEncode(url.OriginalString));
			}
			// Asks the launched app to take the minimum of the screen.
			await Launcher.LaunchUriAsync(url, new LauncherOptions {DesiredRemainingView = Windows.UI.ViewManagement.ViewSizePreference.UseMinimum});
		}

		private static async Task<string> GetOwnerName(string o, string pdg = "gen", bool full_name = true)
		{
			string title;
			// An id starting with '-' is a community and is looked up without the sign; any other
			// id is a user, fetched in the case named by pdg.
			if (o[0] != '-')
			{
				object response = await API.users.get(o, null, pdg);
				title = Functions.GetName(JToken.Parse(response.ToString())["response"][0], null);
				if (!full_name)
				{
					// For a short name only the text before the first space is kept.
					title = title.Remove(title.IndexOf(' '));
				}
			}
			else
			{
				object response = await API.groups.getById(o.Remove(0, 1));
				title = Functions.ToViewText((string) JToken.Parse(response.ToString())["response"][0]["name"], TextWrapping.NoWrap);
			}
			return title;
		}

		private static async Task<string> GetAlbumTitle(string oid, string id, bool photo = true)
		{
			string title;
			if (photo)
			{
				// These three ids get localized titles without a request.
				switch (id)
				{
					case "-6":
						return Localizations.ProfilePhotos;
					case "-7":
						return Localizations.PhotosFromWall;
					case "-15":
						return Localizations.SavedPhotos;
				}
				// Other photo albums are requested by id, and the first returned item's title is
				// used.
				object response = await API.photos.getAlbums(oid, null, null, null, null, null, id);
				title = Functions.ToViewText((string) JToken.Parse(response.ToString())["response"]["items"][0]["title"], TextWrapping.NoWrap);
			}
			else
			{
				string mtitle = "";
				object response = await API.video.getAlbums(oid, "100", "0");
				// Picks the first video album whose id string equals id; when none matches, the
				// title stays empty.
				foreach (JToken s in from a in JToken.Parse(response.ToString())["response"]["items"] where (string) a["id"] == id select a)
				{
					mtitle = (string) s["title"];
					break;
				}
				title = Functions.ToViewText(mtitle, TextWrapping.NoWrap);
			}
			return title;
		}

		public static object[] IsInVKLink(string uri, bool check_uri = false)
		{
			string original_uri = uri;
			bool is_in_vk = false;
			// Without check_uri only http and https links are examined; with it, bare host text is
			// examined too.
			if (((uri.StartsWith("http://") || uri.StartsWith("https://")) || check_uri))
			{
				if (uri.Contains("://"))
				{
					uri = uri.Remove(0, uri.IndexOf("://") + 3);
				}
				if (uri.StartsWith("www."))
				{
					uri = uri.Remove(0, 4);
				}
				if (uri.StartsWith("m.") || uri.StartsWith("t."))
				{
					uri = uri.Remove(0, 2);
				}
				// Only these two hosts count, and a host with nothing after its slash does not.
				if (uri.StartsWith("vk.com/") ||
				    (uri.StartsWith("vkontakte.ru/")))
				{
					uri = uri.Remove(0, uri.IndexOf("/") + 1);
					if ((uri != ""))
					{
						is_in_vk = true;
					}
				}
			}
			// With check_uri the original text must also parse as a Uri, with http or https
			// prepended when it has no scheme; a parse failure clears the flag.
			if ((is_in_vk && check_uri))
			{
				try
				{
					new Uri((original_uri.Contains("://") ? "" : "http" + (API.Https ? "s" : "") + "://") + original_uri);
				}
				catch
				{
					is_in_vk = false;
				}
			}
			return new object[] {is_in_vk, uri};
		}
    }
}
