/*
 * Turns typed smile codes into emoji, and turns links and pasted content into attachment tiles for
 * a messages page, a media view or a publishing page. Text changes go through the ExpressSmiles
 * table. A space, Enter or a paste in a box with an attachment panel runs CheckAttachs, which
 * splits the text, normalizes it with UpdateLinks, fetches each recognized photo, video, audio or
 * doc link through API and hands the built tile to CreateAttach. Pasted pictures and files go to
 * PublishingAttach.FileUploader instead. Which of page, media or publishing is non-null sets the
 * attachment limit and where tiles go, while tagss and session keep a link from being attached
 * twice and drop late results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Publishing;
using GALDELIX.Interface.Picker;
using Windows.UI.Xaml.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using System.Threading.Tasks;

namespace GALDELIX.Common.Controls
{
    public sealed class EmojiTextBox : TextBox
    {
        /// <summary>
        /// Panel that receives this box's attachment tiles; its child count is checked against the
        /// host's limit before anything is added.
        /// </summary>
        public Panel atts;
        public HoverPressed hoverPressed;
        /// <summary>
        /// Host pages; the limit and placement are picked by whichever is non-null, and media
        /// overrides page when the limit is chosen.
        /// </summary>
        public MessagesPage page;
        public MediaViewPage media;
        /// <summary>
        /// When false, the next CheckAttachs call on this box only sets it back to true and
        /// returns, so exactly one check is skipped.
        /// </summary>
        public bool CanCheckLinks;
        /// <summary>
        /// Tags of every attachment this box has created, such as "photo1_2" or a full URL. The
        /// remove handlers in CreateAttach leave tags here, so a removed attachment is not added
        /// again from the same text.
        /// </summary>
        public readonly List<string> tagss = new List<string>();
        /// <summary>
        /// Read by CheckAttachs before its awaits and compared after them; if it differs by then,
        /// fetched results are thrown away.
        /// </summary>
        public int session;

        /// <summary>
        /// Typed smile codes become emoji as they are typed, a word ended by a space or Enter is
        /// checked for a link to attach, and a paste brings pictures and files in as attachments.
        /// </summary>
        public EmojiTextBox()
        {
            TextChanged += Box_OnTextChanged;
            // KeyUp, since the box keeps the KeyDown of a space or Enter to itself. Links and
            // pastes are looked at only in a box given a panel for its attachments; a host that
            // takes pastes itself gives it none.
            KeyUp += (o, e) => { if (atts != null) Box_OnKeyUp(o, e); };
            Paste += (o, e) => { if (atts != null) Box_OnPaste(o, e); };
        }

        public static async void Pasted(Panel atts, MessagesPage page, MediaViewPage media, TextControlPasteEventArgs e, HoverPressed hoverPressed, PublishingPage publishing, EmojiTextBox em)
        {
            try
            {
                // Yields once, so the paste event handler returns before the rest of the work
                // runs.
                await Task.Delay(1);
                // Runs whether or not atts is set; with em null it works on the publishing page
                // alone.
                EmojiTextBox.CheckAttachs(em, hoverPressed, publishing);

                if (atts == null)
                    return;

                // Limit per host: 10 for messages, 10 for a topic media view and 2 for other media
                // views, 11 for publishing, whose panel keeps one trailing child that tiles are
                // inserted before. Later checks override earlier ones, and with no host the limit
                // stays 0, so the next check returns at once.
                var count = 0;
                if (page != null)
                    count = 10;
                if (media != null)
                    count = media.mode == "topic" ? 10 : 2;
                if (publishing != null)
                    count = 11;
                if (atts.Children.Count >= count)
                    return;

                var cont = Clipboard.GetContent();
                // Uploader parent: publishing wins over media, and media over page.
                var parent = page == null ? null as object : page;
                if (media != null)
                    parent = media;
                if (publishing != null)
                    parent = publishing;

                // A clipboard bitmap is decoded and re-encoded as PNG into a new temporary file,
                // "file.png" renamed by GenerateUniqueName when taken, then uploaded as a photo.
                // Marking the event handled keeps the default paste from running.
                if (cont.Contains("Bitmap"))
                {
                    e.Handled = true;

                    var streamReference = await cont.GetBitmapAsync();
                    cont.ReportOperationCompleted(cont.RequestedOperation);

                    var storageFile = await ApplicationData.Current.TemporaryFolder.CreateFileAsync("file.png", CreationCollisionOption.GenerateUniqueName);
                    var stream = await streamReference.OpenReadAsync();

                    var decoder = await BitmapDecoder.CreateAsync(stream);
                    var pixelData = await decoder.GetPixelDataAsync();
                    var tempStream = await storageFile.OpenAsync(FileAccessMode.ReadWrite);
                    var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, tempStream);

                    // Oriented width and height are used, so the PNG keeps the orientation the
                    // decoder applied; alpha is written as Ignore.
                    encoder.SetPixelData(decoder.BitmapPixelFormat, BitmapAlphaMode.Ignore, decoder.OrientedPixelWidth, decoder.OrientedPixelHeight, decoder.DpiX, decoder.DpiY, pixelData.DetachPixelData());
                    await encoder.FlushAsync();

                    tempStream.Dispose();
                    PublishingAttach.FileUploader("photo", hoverPressed, atts, publishing == null ? API.UserId : publishing.uid, publishing == null ? new Grid() : publishing.attachs_add, publishing == null ? new TextBox() : publishing.boxer, publishing == null ? new Button() : publishing.send, media, parent, false, media != null, page != null, page == null ? null : page.atts_cont, storageFile);
                }
                // Both branches can run on one paste when the clipboard offers a bitmap and file
                // names together.
                if (cont.Contains("FileName"))
                {
                    e.Handled = true;

                    var items = (await cont.GetStorageItemsAsync()).ToList();
                    // Drops folders and other non-file items; q is stepped back after each removal
                    // so the item that moved into slot q is still checked.
                    for (var q = 0; q < items.Count; q++)
                    {
                        if (!items[q].IsOfType(StorageItemTypes.File))
                        {
                            items.RemoveAt(q);
                            q--;
                        }
                    }

                    // Example: limit 10, 7 tiles present, 5 files pasted: 5 > 3, so the user is
                    // asked, and only on Confirm are the last two files dropped, leaving 3. The
                    // limit-2 message is shown only when count is 2, the limit-10 text otherwise.
                    if (items.Count > count - atts.Children.Count)
                    {
                        var ppp = Functions.GetSimpleMessage(count == 2 ? Localizations.Long_NoMoreThan2 : Localizations.Long_NoMoreThan10);
                        ppp.Commands.Clear();
                        ppp.Commands.Add(new UICommand(Localizations.Confirm));
                        ppp.Commands.Add(new UICommand(Localizations.Cancel));

                        if (await ppp.ShowAsync() != Localizations.Confirm)
                            return;

                        while (items.Count > count - atts.Children.Count)
                            items.RemoveAt(items.Count - 1);
                    }

                    // Each remaining file is uploaded as a doc, in clipboard order.
                    foreach (var item in items)
                        PublishingAttach.FileUploader("doc", hoverPressed, atts, publishing == null ? API.UserId : publishing.uid, publishing == null ? new Grid() : publishing.attachs_add, publishing == null ? new TextBox() : publishing.boxer, publishing == null ? new Button() : publishing.send, media, parent, false, media != null, page != null, page == null ? null : page.atts_cont, (StorageFile)item);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Either box or publishing must be given: with box null every lookup goes to publishing.
        /// Attaches each recognized service link by fetching it through API, then at most one
        /// outside link.
        /// </summary>
        public static async void CheckAttachs(EmojiTextBox box, HoverPressed hoverPressed, PublishingPage publishing = null)
        {
            // Captured before any await, so stale results can be told apart at the end.
            var session = box == null ? 0 : box.session;

            if (box != null && box.CanCheckLinks == false)
            {
                box.CanCheckLinks = true;
                return;
            }

            // Link tiles are tagged with their full URL, which holds "://", while service tiles
            // have tags such as "photo1_2", so all is true when no outside link is attached yet.
            // only_one is false for a messages page, and UpdateLinks then returns no URL, so that
            // host never gets an outside link tile.
            var all = (box == null ? publishing.attachs : box.atts).Children.Cast<FrameworkElement>().All(s1 => s1.Tag == null || !((string) s1.Tag).Contains("://"));
            var only_one = (box == null || box.page == null) && all;

            var count = 0;
            if (box != null && box.page != null)
                count = 10;
            if (box != null && box.media != null)
                count = box.media.mode == "topic" ? 10 : 2;
            if (publishing != null)
                count = 11;
            if (box != null && box.atts.Children.Count >= count)
                return;
            if (box == null && publishing.attachs.Children.Count >= count)
                return;

            // links[0] is the normalized text searched for service links; links[1] is the outside
            // URL or null.
            var links = UpdateLinks(box == null ? publishing.boxer.Text : box.Text, only_one);
            var str = links[0];
            var url = links[1];

            // A URL already recorded for this box or publishing page is not offered again.
            if (box != null && box.tagss.Contains(url))
                url = null;
            if (publishing != null && publishing.tagss.Contains(url))
                url = null;

            foreach (var s in str.Split(separators))
            {
                var mode = "";
                if (s.StartsWith("vk.com/photo"))
                    mode = "photo";
                if (s.StartsWith("vk.com/video"))
                    mode = "video";
                if (s.StartsWith("vk.com/audio"))
                    mode = "audio";
                if (s.StartsWith("vk.com/doc"))
                    mode = "doc";

                if (mode == "")
                    continue;

                // "vk.com/photo", "vk.com/video" and "vk.com/audio" are 12 characters,
                // "vk.com/doc" is 10. Example: "vk.com/photo-5_17?x=1" leaves "-5_17?x=1", which
                // the '?' cut turns into "-5_17".
                var shift = s.Remove(0, mode != "doc" ? 12 : 10);
                if (!shift.Contains("_"))
                    continue;

                if (shift.Contains("?"))
                    shift = shift.Remove(shift.IndexOf('?'));
                if (shift.Contains("&"))
                    shift = shift.Remove(shift.IndexOf('&'));

                // Needs exactly two parts that both pass Functions.IsNum, so "1_2_3" and "1_a" are
                // skipped.
                if (shift.Split('_').Length != 2 || !Functions.IsNum(shift.Split('_')[0]) || !Functions.IsNum(shift.Split('_')[1]))
                    continue;

                // Example: mode "video" and shift "5_7" give "video5_7", the tag stored in tagss
                // and compared with tile tags.
                var tag = mode + shift.Split('_')[0] + "_" + shift.Split('_')[shift.Split('_').Length - 1];

                // Skipped when a tile with this tag is already in the panel, or when every given
                // host (box, publishing) already has the tag in its tagss.
                if ((box == null ? publishing.attachs : box.atts).Children.Cast<FrameworkElement>().Any(s1 => (string) s1.Tag == mode + shift.Split('_')[0] + "_" + shift.Split('_')[1].Split('?')[0].Split('&')[0]) || ((box == null || box.tagss.Contains(tag)) && (publishing == null || publishing.tagss.Contains(tag))))
                    continue;

                Grid obj = null;
                // A failed request or a missing JSON field skips this token only.
                try
                {
                    switch (mode)
                    {
                        case "photo":
                            var ph = await API.photos.getById(shift.Split('_')[0] + "_" + shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0], "1");
                            // The first three values from Functions.GetMaxPhotoSize follow owner
                            // and id in the photo tile's data.
                            var adds = Functions.GetMaxPhotoSize(JToken.Parse(ph)["response"][0]["sizes"]);
                            obj = PickerPage.GetAttach("photo", hoverPressed, new[]
                                {
                                    shift.Split('_')[0],
                                    shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0],
                                    adds[0],
                                    adds[1],
                                    adds[2]
                                }, null, box != null && box.media != null, null, false);
                            break;
                        case "video":
                            var vs = await API.video.get(null, null, null, shift.Split('_')[0] + "_" + shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0], null, null, null);
                            var v = JToken.Parse(vs)["response"]["items"][0];
                            // Duration is formatted by Functions.Duration, and a fixed holder
                            // image is used when the item has no photo_320.
                            obj = PickerPage.GetAttach("video", hoverPressed, new[]
                                    {
                                        shift.Split('_')[0],
                                        shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0]
                                    },
                                    new[] {Functions.Duration((string) v["duration"], false)}, box != null && box.media != null, v["photo_320"] == null ? ImagesCache.Get("Holders/video232", false) : ImagesCache.Get((string) v["photo_320"], false), false);
                            break;
                        case "audio":
                            var a = await API.audio.@get(shift.Split('_')[0], null, null, null, shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0]);
                            var aud = JToken.Parse(a)["response"]["items"][0];
                            // Data holds owner, id, the raw duration, the URL through
                            // Functions.CheckUrl and the lyrics id when present; title and artist
                            // are the visible texts.
                            obj = PickerPage.GetAttach("audio", hoverPressed, new[]
                                    {
                                        shift.Split('_')[0],
                                        shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0],
                                        (string) aud["duration"],
                                        Functions.CheckUrl(aud["url"]),
                                        aud["lyrics_id"] == null ? null : (string) aud["lyrics_id"]
                                    },
                                    new[] {Functions.ToViewText((string) aud["title"], TextWrapping.NoWrap), Functions.ToViewText((string) aud["artist"], TextWrapping.NoWrap)}, box != null && box.media != null, null, false);
                            break;
                        case "doc":
                            var ds = await API.docs.getById(shift.Split('_')[0] + "_" + shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0]);
                            var doc = JToken.Parse(ds)["response"][0];
                            // The subtitle is the uppercased extension, a comma and the size from
                            // Functions.GetFileSize.
                            obj = PickerPage.GetAttach("doc", hoverPressed, new[]
                                    {
                                        shift.Split('_')[0],
                                        shift.Split('_')[shift.Split('_').Length - 1].Split('?')[0].Split('&')[0]
                                    },
                                    new[]
                                    {
                                        Functions.ToViewText((string) doc["title"], TextWrapping.NoWrap),
                                        ((string) doc["ext"]).ToUpper() + ", " + Functions.GetFileSize((int) doc["size"])
                                    }, box != null && box.media != null, null, false);
                            break;
                    }
                }
                catch
                {
                    continue;
                }

                // Tiles built after session changed are dropped, so an answer for older text never
                // lands.
                if (obj == null || (box != null && session != box.session))
                    continue;

                CreateAttach(box, hoverPressed, obj, mode, publishing, tag);
            }

            // Also keeps a stale check from adding its outside link.
            if (box != null && session != box.session)
                return;

            if (url != null)
            {
                var urls = url;
                urls = urls.Remove(0, urls.IndexOf("://", StringComparison.Ordinal) + 3);
                if (urls.Contains("/"))
                    urls = urls.Remove(urls.IndexOf('/'));
                if (urls.Contains("?"))
                    urls = urls.Remove(urls.IndexOf('?'));
                if (urls.Contains("&"))
                    urls = urls.Remove(urls.IndexOf('&'));
                var obj = PickerPage.GetAttach("link", hoverPressed, new[] {url}, new[] {Localizations.Link, urls}, box != null && box.media != null, null, true);
                // The tag is the full URL, which is what the all test above looks for.
                CreateAttach(box, hoverPressed, obj, "link", publishing, url);
            }
        }
        /// <summary>
        /// Records the tag first, then places obj for each host that is set. The remove callbacks
        /// undo placement and visibility but leave tagss untouched.
        /// </summary>
        private static void CreateAttach(EmojiTextBox box, HoverPressed hoverPressed, Grid obj, string mode, PublishingPage publishing, string tg)
        {
            if (box != null)
                box.tagss.Add(tg);
            if (publishing != null)
                publishing.tagss.Add(tg);
            if (box != null && box.page != null)
            {
                // Tiles are appended, the input is saved, and the container is collapsed whenever
                // the panel empties.
                box.atts.Children.Add(obj);

                var atts_cont = box.page.atts_cont;
                PublishingAttach.AddAttachRemove(obj, () =>
                {
                    box.atts.Children.Remove(obj);
                    atts_cont.Visibility = box.atts.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    MessagesOperations.SaveInputed(box.page);
                }, hoverPressed, mode == "photo" || mode == "video" || mode == "map" || mode == "link");

                // Laid out first so ScrollableWidth includes the new tile before scrolling to the
                // end.
                atts_cont.UpdateLayout();
                box.page.atts_cont.ChangeView(box.page.atts_cont.ScrollableWidth, null, null);
                atts_cont.Visibility = box.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                MessagesOperations.SaveInputed(box.page);
            }
            if (box != null && box.media != null)
            {
                // hyper is collapsed when media.attachs holds exactly 2 children, and
                // MediaViewForm.CheckAttachs is rerun after each add and removal.
                box.atts.Children.Add(obj);
                box.media.hyper.Visibility = box.media.attachs.Children.Count == 2 ? Visibility.Collapsed : Visibility.Visible;
                MediaViewForm.CheckAttachs(box.media);
                PublishingAttach.AddAttachRemove(obj, () =>
                {
                    box.media.attachs.Children.Remove(obj);
                    box.media.hyper.Visibility = box.media.attachs.Children.Count == 2 ? Visibility.Collapsed : Visibility.Visible;
                    MediaViewForm.CheckAttachs(box.media);
                }, hoverPressed, mode == "photo" || mode == "video" || mode == "map" || mode == "link");
            }
            if (publishing != null)
            {
                // Inserted before the last child, which stays last. Send is enabled only while cts
                // is null and there is text or more than one child; attachs_add is collapsed at 11
                // children, and the removal handler recomputes both.
                publishing.attachs.Children.Insert(publishing.attachs.Children.Count - 1, obj);
                publishing.send.IsEnabled = publishing.cts == null && (publishing.boxer.Text != "" || publishing.attachs.Children.Count > 1);
                publishing.attachs_add.Visibility = publishing.attachs.Children.Count == 11 ? Visibility.Collapsed : Visibility.Visible;

                PublishingAttach.AddAttachRemove(obj, () =>
                {
                    publishing.attachs.Children.Remove(obj);
                    publishing.send.IsEnabled = publishing.cts == null && (publishing.boxer.Text != "" || publishing.attachs.Children.Count > 1);
                    publishing.attachs_add.Visibility = publishing.attachs.Children.Count == 11 ? Visibility.Collapsed : Visibility.Visible;
                }, hoverPressed, mode == "photo" || mode == "video" || mode == "map" || mode == "link");
            }
        }
        public static string[] UpdateLinks(string str, bool need_link)
        {
            string url = null;
            if (need_link)
                foreach (var s in str.Split(separators))
                    if (s.StartsWith("http") && s.Contains("://") && !s.Contains("vkontakte.ru") && !s.Contains("vk.com"))
                    {
                        Uri uri = null;

                        try
                        {
                            uri = new Uri(s);
                        }
                        catch
                        {
                            // ignored
                        }

                        // Tokens Uri rejects are skipped; a later valid token replaces an earlier
                        // one, so the last outside link wins.
                        if (uri != null)
                        {
                            url = s;
                        }
                    }
            return new[]
            {
                str.Replace("://www.", "://").Replace("//m.", "//").Replace("//t.", "//").Replace("http://", "").Replace("https://", "").Replace("vkontakte.ru", "vk.com"), url
            };
        }

        #region Smiles
        /// <summary>
        /// Token separators for CheckAttachs and UpdateLinks.
        /// </summary>
        private static readonly char[] separators = { ' ', '\n' };
        /// <summary>
        /// Typed codes mapped to code strings; each code string is matched against the values of
        /// Smiles.Base, and that entry's key replaces the typed code.
        /// </summary>
        static readonly Dictionary<string, string> ExpressSmiles = new Dictionary<string, string>
        {
            {":-)", "D83DDE0A"},
            {":-D", "D83DDE03"},
            {";-)", "D83DDE09"},
            {"xD", "D83DDE06"},
            {";-P", "D83DDE1C"},
            {":-p", "D83DDE0B"},
            {"8-)", "D83DDE0D"},
            {"B-)", "D83DDE0E"},
            {":-(", "D83DDE12"},
            {";-]", "D83DDE0F"},
            {"3(", "D83DDE14"},
            {":'(", "D83DDE22"},
            {":_(", "D83DDE2D"},
            {":((", "D83DDE29"},
            {":o", "D83DDE28"},
            {":|", "D83DDE10"},
            {"3-)", "D83DDE0C"},
            {">(", "D83DDE20"},
            {">((", "D83DDE21"},
            {"O:)", "D83DDE07"},
            {";o", "D83DDE30"},
            {"8o", "D83DDE32"},
            {":X", "D83DDE37"},
            {":-*", "D83DDE1A"}, 
            {"}:)", "D83DDE08"}, 
            {"<3", "2764"},
            {":like:", "D83DDC4D"}, 
            {":dislike:", "D83DDC4E"}, 
            {":up:", "261D"}, 
            {":v:", "270C"}, 
            {":ok:", "D83DDC4C"}
        };
        /// <summary>
        /// Every occurrence of each code present is replaced. Setting Text raises TextChanged
        /// again, which stops once no code is left. The caret returns to its old index, unadjusted
        /// for the change in length. A code with no match in Smiles.Base gets a null key from
        /// FirstOrDefault, and Replace with null deletes it.
        /// </summary>
        private void Box_OnTextChanged(object o, TextChangedEventArgs e)
        {
            foreach (var s in ExpressSmiles.Keys)
                if (Text.Contains(s))
                {
                    var pos = SelectionStart;
                    Text = Text.Replace(s, Smiles.Base.FirstOrDefault(x => x.Value == ExpressSmiles[s]).Key);
                    Select(pos, 0);
                }
        }
        private void Box_OnKeyUp(object o, KeyRoutedEventArgs e)
        {
            // Only a space or Enter triggers a check, with this box and no publishing page.
            if (e.Key == VirtualKey.Space || e.Key == VirtualKey.Enter)
                CheckAttachs(this, hoverPressed);
        }
        private void Box_OnPaste(object o, TextControlPasteEventArgs e)
        {
            // Passes this box's own host fields and no publishing page.
            Pasted(atts, page, media, e, hoverPressed, null, this);
        }
        #endregion
    }
}
