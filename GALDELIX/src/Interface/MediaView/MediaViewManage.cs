/*
 * Builds and handles the overflow menu of a media viewer page that shows a photo, a video or a
 * wall post. ButtonCont fills a label-to-tag dictionary based on page.mode, on whether the owner
 * is the current user and on flags kept on the page. It shows the dictionary as a selection menu
 * anchored to page.button and switches on the chosen tag, mostly to fire API calls whose failures
 * are swallowed. A confirmed delete or a successful report goes through Remove, which takes the
 * matching item out of the list on the current root page and then closes the viewer.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.MediaView
{
    /// <summary>
    /// Stateless helpers that read and write fields of the MediaViewPage they are given.
    /// </summary>
    public static class MediaViewManage
    {
        /// <summary>
        /// The method is async void, so callers cannot await it; the outer try keeps any exception
        /// from escaping, and if one occurs before the menu opens, no menu is shown at all.
        /// </summary>
        public static async void ButtonCont(MediaViewPage page)
        {
            try
            {
                string path = null;
                System.IO.Stream stream = null;

                // Keys are localized labels and values are action tags. Add throws if two labels
                // happen to be equal strings, which the outer catch absorbs.
                var dict_source = new System.Collections.Generic.Dictionary<string, string>();

                if (page.mode == "photo")
                {
                    // Saving to the album is offered only for photos owned by someone else, while
                    // download is offered for every photo.
                    if (page.owner_id != Common.Core.API.UserId)
                        dict_source.Add(Common.Core.Localizations.SaveToAlbum, "save");

                    dict_source.Add(Common.Core.Localizations.DownloadOriginalFile, "download");
                }

                // Adding is offered only for another user's video that this page has not already
                // marked as added.
                if (page.mode == "video" && page.owner_id != Common.Core.API.UserId && !page.added)
                    dict_source.Add(Common.Core.Localizations.AddToMe, "add");

                // Pin and unpin are offered only for the user's own posts, and both the label and
                // the tag flip on post_pinned.
                if (page.mode == "post" && page.owner_id == Common.Core.API.UserId)
                    dict_source.Add(!page.post_pinned ? Common.Core.Localizations.Pin : Common.Core.Localizations.Unpin, !page.post_pinned ? "pin" : "unpin");

                dict_source.Add(Common.Core.Localizations.OpenInBrowser, "open");
                dict_source.Add(Common.Core.Localizations.CopyLink, "copylink");

                bool canRemove = false;
                // Delete appears when the user owns the item or the data carries a non-null
                // can_delete equal to 1, and Report appears otherwise, so exactly one of the two
                // is ever listed.
                if (page.owner_id == Common.Core.API.UserId || (page.data["can_delete"] != null && (int)page.data["can_delete"] == 1))
                {
                    canRemove = true;
                    dict_source.Add(Common.Core.Localizations.Delete, "delete");
                }
                if (!canRemove)
                    dict_source.Add(Common.Core.Localizations.Report, "report");

                // The button's rectangle is taken before the menu is awaited and is later used to
                // anchor the delete confirmation.
                var ButtonRect = Common.Core.Functions.GetRealRect(page.button);

                var result = await Common.Services.SelectionMenu.ShowAsync(page.button, dict_source);

                // A null result means the menu was dismissed and nothing happens; otherwise
                // result[1] holds the tag.
                if (result != null)
                    switch (result[1])
                    {
                        case "pin":
                            try
                            {
                                // The flag and the pin indicator change before the request is
                                // sent, and the empty catch leaves them changed even if the
                                // request fails.
                                page.post_pinned = true;
                                if (page.pin != null)
                                    page.pin.Visibility = Windows.UI.Xaml.Visibility.Visible;

                                await Common.Core.API.wall.pin(page.owner_id, page.id);
                            }
                            catch { }

                            break;
                        case "unpin":
                            try
                            {
                                page.post_pinned = false;
                                if (page.pin != null)
                                    page.pin.Visibility = Windows.UI.Xaml.Visibility.Collapsed;

                                await Common.Core.API.wall.unpin(page.owner_id, page.id);
                            }
                            catch { }

                            break;
                        case "save":
                            try
                            {
                                await Common.Core.API.photos.copy(page.owner_id, page.id, page.access_key);
                            }
                            catch { }

                            break;
                        case "add":
                            // This is set outside the try, so the Add entry is hidden on the next
                            // open even when the request fails.
                            page.added = true;
                            try
                            {
                                await Common.Core.API.video.add(page.owner_id, page.id, page.access_key);
                            }
                            catch { }
                            break;
                        case "copylink":
                            var data = new Windows.ApplicationModel.DataTransfer.DataPackage();
                            // The link is built from the scheme (https when API.Https is set), an
                            // "m." prefix only when InputMode is "touch", the mode with "post"
                            // turned into "wall", and owner_id_id. For example, mode "post", owner
                            // 5 and id 7 end in "wall5_7".
                            data.SetText(@"http" + (Common.Core.API.Https ? @"s" : "") + @"://" + (Common.Core.StaticObjects.InputMode != "touch" ? "" : "m.") + @"vk.com/" + page.mode.Replace("post", "wall") + page.owner_id + "_" + page.id);
                            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(data);
                            break;
                        case "open":
                            // Opens the same address that copylink builds.
                            Common.Helpers.Links.OpenLink(new Uri(@"http" + (Common.Core.API.Https ? @"s" : "") + @"://" + (Common.Core.StaticObjects.InputMode != "touch" ? "" : "m.") + @"vk.com/" + page.mode.Replace("post", "wall") + page.owner_id + "_" + page.id), true);
                            break;
                        case "download":
                            try
                            {
                                var source = page.data["sizes"];

                                // Size "z" is preferred, then "y", then "x". If all three are
                                // null, indexing sizes[0] throws, the catch ends the case and
                                // nothing is saved.
                                string[] sizes = Common.Core.Functions.GetSize(source, "z");
                                if (sizes == null)
                                    sizes = Common.Core.Functions.GetSize(source, "y") ?? Common.Core.Functions.GetSize(source, "x");

                                path = sizes[0];

                                Windows.Storage.Pickers.FileSavePicker savePicker = new Windows.Storage.Pickers.FileSavePicker();
                                savePicker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.PicturesLibrary;
                                savePicker.CommitButtonText = Common.Core.Localizations.Save;
                                savePicker.SuggestedFileName = "photo" + page.owner_id + "_" + page.id;
                                // The only file type offered is the URL's text from its last dot
                                // onward, so ".../abc.jpg" gives ".jpg". A path with no dot makes
                                // LastIndexOf return -1, Remove throws, and the catch drops the
                                // download.
                                savePicker.FileTypeChoices.Add("", new System.Collections.Generic.List<string>()
                                {
                                    path.Remove(0, path.LastIndexOf('.'))
                                });

                                // Returns null when the user cancels the picker, which skips the
                                // download.
                                var storageFile = await savePicker.PickSaveFileAsync();

                                if (storageFile != null)
                                {
                                    // The write stream is held in the outer variable until the
                                    // copy finishes, then disposed and cleared.
                                    var storageStream = await storageFile.OpenStreamForWriteAsync();

                                    stream = storageStream;

                                    // The chosen size URL is fetched with the shared API client
                                    // and streamed straight into the picked file.
                                    var responseStream = await Common.Core.API.Client.GetStreamAsync(path);

                                    await responseStream.CopyToAsync(stream);

                                    stream.Dispose();

                                    stream = null;
                                }

                                path = null;
                            }
                            catch { }

                            break;
                        case "delete":
                            // Post wording is the default and is replaced below for photo and
                            // video modes.
                            var Message2 = Common.Core.Localizations.YouAreAboutToDeleteThisPost;
                            var Description2 = Common.Core.Localizations.DeletePost;

                            if (page.mode == "photo")
                            {
                                Message2 = Common.Core.Localizations.YouAreAboutToDeleteThisPhoto;
                                Description2 = Common.Core.Localizations.DeletePhoto;
                            }

                            if (page.mode == "video")
                            {
                                Message2 = Common.Core.Localizations.YouAreAboutToDeleteThisVideo;
                                Description2 = Common.Core.Localizations.DeleteVideo;
                            }


                            // The confirmation is anchored at the rectangle captured before the
                            // menu opened; the deletion itself waits for its Click.
                            var space2 = Common.Services.DeleteAcception.Show(Message2, Description2, 272, 144, ButtonRect, new Thickness(-1), 5);

                            // Remove runs before the API call and is not awaited, so the item
                            // leaves the list and the viewer closes whether or not the deletion
                            // succeeds.
                            space2.Click += async (y, u) => {
                                Remove(page);

                                try
                                {
                                    if (page.mode == "post")
                                        await Common.Core.API.wall.delete(page.owner_id, page.id);
                                    if (page.mode == "photo")
                                        await Common.Core.API.photos.delete(page.owner_id, page.id, page.access_key);
                                    if (page.mode == "video")
                                        await Common.Core.API.video.delete(page.owner_id, page.id, page.access_key, Common.Core.API.UserId);
                                }
                                catch { }
                            };

                            break;
                        case "report":
                            // The item is removed only when ReportMaterial reports success.
                            if (await Common.Core.Functions.ReportMaterial(page.mode, page.owner_id + "_" + page.id, page.button))
                                Remove(page);
                            break;
                    }

                ButtonRect = new Windows.Foundation.Rect();
            }
            catch { }
        }

        /// <summary>
        /// Only posts and videos are taken out of a list, and only when page.itm is set and the
        /// current root page has one of the expected types. Every mode, photos included, ends with
        /// the viewer closed.
        /// </summary>
        private static async void Remove(MediaViewPage page)
        {
            if (page.mode == "post")
            {
                // The list to update is taken from the page currently shown in the root frame, not
                // from the viewer itself.
                var page2 = GALDELIX.Common.Core.StaticObjects.RootFrame.CurrentPage.Page;
                var Type = page2.GetType();

                // Post lists are handled only on the news, profile and bookmarks pages; on any
                // other page the viewer just closes.
                if (page.itm != null && (Type == typeof(GALDELIX.Interface.News.NewsPage) || Type == typeof(GALDELIX.Interface.Profile.ProfilePage) || Type == typeof(Bookmarks)))
                {
                    // The feed is chosen by page type, and that page's loader offset drops by one
                    // to match the item about to be removed.
                    Common.Controls.ItemsView Feed = (Type == typeof(GALDELIX.Interface.News.NewsPage) ? ((GALDELIX.Interface.News.NewsPage)page2).items : (Type == typeof(GALDELIX.Interface.Profile.ProfilePage) ? ((GALDELIX.Interface.Profile.ProfilePage)page2).wall : ((Bookmarks)page2).list));
                    (Type == typeof(GALDELIX.Interface.News.NewsPage) ? ((GALDELIX.Interface.News.NewsPage)page2).proload : (Type == typeof(GALDELIX.Interface.Profile.ProfilePage) ? ((GALDELIX.Interface.Profile.ProfilePage)page2).proload : ((Bookmarks)page2).proload)).Offset--;

                    // The match is by reference to the item the viewer was opened from. The query
                    // is lazy, so the break below stops enumeration right after the single
                    // removal.
                    var items = Feed.ItemsCollection.Where(v => v == page.itm);

                    foreach (var v in items)
                    {
                        Common.Helpers.Animations.ElementRemovedAnimation(new System.Collections.Generic.List<Common.Controls.ItemsViewItem>() { v });

                        // The 200 ms wait lets the removal animation play before the item is
                        // actually removed.
                        await Task.Delay(200);

                        // On a profile page, removing the first item strips the "Compressed"
                        // resource from the content of the item that moves up to first place.
                        if (Common.Core.StaticObjects.RootFrame.CurrentPage.Type == typeof(GALDELIX.Interface.Profile.ProfilePage) && Feed.ItemsCollection.IndexOf(v) == 0 && Feed.ItemsCollection.Count > 1 && ((FrameworkElement)Feed.ItemsCollection[1].Content).Resources.ContainsKey("Compressed"))
                            ((FrameworkElement)Feed.ItemsCollection[1].Content).Resources.Remove("Compressed");

                        Feed.RemoveItem(v);

                        GALDELIX.Interface.News.NewsCompress.CheckBottomLine(Feed, page.hoverPressed);

                        Common.Controls.PageSearchBox Searcher = null;
                        string List = null;

                        // Only the news page supplies a search box and list name; the other page
                        // types pass null for both.
                        if (Type == typeof(GALDELIX.Interface.News.NewsPage))
                        {
                            Searcher = ((GALDELIX.Interface.News.NewsPage)page2).searcher;
                            List = ((GALDELIX.Interface.News.NewsPage)page2).list;
                        }

                        // The feed is handed with that page's progress bar and empty-state element
                        // (named nullerr or nuller depending on the page).
                        GALDELIX.Interface.News.NewsPage.CheckNuller(Feed, (Type == typeof(GALDELIX.Interface.News.NewsPage) ? ((GALDELIX.Interface.News.NewsPage)page2).progress_b : (Type == typeof(GALDELIX.Interface.Profile.ProfilePage) ? ((GALDELIX.Interface.Profile.ProfilePage)page2).progress_b : ((Bookmarks)page2).progress_b)),
                            (Type == typeof(GALDELIX.Interface.News.NewsPage) ? ((GALDELIX.Interface.News.NewsPage)page2).nullerr : (Type == typeof(GALDELIX.Interface.Profile.ProfilePage) ? ((GALDELIX.Interface.Profile.ProfilePage)page2).nullerr : ((Bookmarks)page2).nuller)), Searcher, List);

                        break;
                    }
                }

                page2 = null;
                Type = null;
            }

            if (page.mode == "video")
            {
                // Videos follow the same steps, but also collect the scroller and content grid,
                // whose margins feed the height check.
                Common.Controls.AdvancedPage page2 = GALDELIX.Common.Core.StaticObjects.RootFrame.CurrentPage.Page;
                var Type = page2.GetType();

                if (page.itm != null && (Type == typeof(GALDELIX.Interface.Videos.VideosPage) || Type == typeof(GALDELIX.Interface.Videos.VideosAlbumPage) || Type == typeof(Bookmarks)))
                {
                    Common.Controls.ItemsView Feed = null;
                    ScrollViewer Scroller = null;
                    Grid Gridder = null;

                    if (Type == typeof(GALDELIX.Interface.Videos.VideosPage))
                    {
                        Feed = ((GALDELIX.Interface.Videos.VideosPage)page2).items;
                        Scroller = ((GALDELIX.Interface.Videos.VideosPage)page2).viewer;
                        Gridder = ((GALDELIX.Interface.Videos.VideosPage)page2).viewer_content;
                        ((GALDELIX.Interface.Videos.VideosPage)page2).proload.Offset--;
                    }

                    if (Type == typeof(GALDELIX.Interface.Videos.VideosAlbumPage))
                    {
                        Feed = ((GALDELIX.Interface.Videos.VideosAlbumPage)page2).items;
                        Scroller = ((GALDELIX.Interface.Videos.VideosAlbumPage)page2).viewer;
                        Gridder = ((GALDELIX.Interface.Videos.VideosAlbumPage)page2).viewer_content;
                        ((GALDELIX.Interface.Videos.VideosAlbumPage)page2).proload.Offset--;
                    }

                    // A null feed here can only mean the bookmarks page, because the type check
                    // above admits just three page types.
                    if (Feed == null)
                    {
                        Feed = ((Bookmarks)page2).list;
                        Scroller = ((Bookmarks)page2).viewer;
                        Gridder = ((Bookmarks)page2).viewer_content;
                        ((Bookmarks)page2).proload.Offset--;
                    }

                    var items = Feed.ItemsCollection.Where(v => v == page.itm);

                    foreach (var v in items)
                    {
                        Common.Helpers.Animations.ElementRemovedAnimation(new System.Collections.Generic.List<Common.Controls.ItemsViewItem>() { v });

                        await Task.Delay(200);

                        Feed.RemoveItem(v);

                        // The layout heights are rechecked using the scroller's top margin and the
                        // grid's bottom margin.
                        GALDELIX.Interface.Videos.VideosCompress.CheckHeights(Feed, "items", Scroller.Margin.Top, Gridder.Margin.Bottom, false, 206, 208);

                        break;
                    }
                }

                page2 = null;
                Type = null;
            }

            // The close runs after any list removal has finished, so the viewer stays open through
            // the animation delay.
            page.Close(true);
        }
    }
}
