/*
 * Adds photo, video or document attachments to a post, media comment or message form and uploads
 * them. FileUploader takes a given file, a camera capture or a multi-file picker selection and
 * trims it to the parent page's attachment limit. It builds one tile per file through
 * CreateAttach, which uses PickerPage.GetAttach and AddAttachRemove, then uploads the files one at
 * a time: get an upload server, send the bytes with a progress bar, save the result, and write the
 * returned owner and id into the tile tags. The parent page's cts field is shared state: it is
 * non-null while an upload runs, which keeps the send button disabled, and the same token is
 * stored on the tile so its remove button can cancel the upload. GetAtt builds general preview
 * tiles for several attachment kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Picker;
using Windows.Media.Capture;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Publishing
{
    public static class PublishingAttach
    {
        /// <summary>
        /// parent must be a PublishingPage, MediaViewPage or MessagesPage, and a non-null comments
        /// is taken to mean parent is a MediaViewPage, since it is cast that way throughout. type
        /// is "photo", "video" or "doc". uid must be non-empty because uid[0] is read. messages
        /// switches photos to the message upload and save calls.
        /// </summary>
        public static async void FileUploader(string type, HoverPressed hoverPressed, Panel attachs, string uid,
            Grid attachs_add, TextBox boxer, Button send, MediaViewPage comments, object parent, bool camera, bool comment, bool messages, ScrollViewer viewer, StorageFile file = null)
        {
            //data
            uint max_atts = 0;
            // Sets the limit on children of attachs for each parent type; any other parent leaves
            // it at 0.
            if (parent.GetType() == typeof(PublishingPage)) { max_atts = 11; }
            if (parent.GetType() == typeof(MediaViewPage)) { max_atts = 2; }
            if (parent.GetType() == typeof(MessagesPage)) { max_atts = 10; }

            //select
            List<StorageFile> files = null;
            // A passed-in file becomes the only selection and skips both the camera and the
            // picker.
            if (null != file) { files = new List<StorageFile> { file }; }
            else
            {
                if (camera)
                {
                    // Captures a photo for type "photo" and a video for any other type; cancelling
                    // the camera yields null, so files stays null and nothing is uploaded.
                    StorageFile file_temp = await new CameraCaptureUI().CaptureFileAsync(type == "photo" ? CameraCaptureUIMode.Photo : CameraCaptureUIMode.Video);
                    if (file_temp != null) { files = new List<StorageFile> { file_temp }; }
                }
                else
                {
                    var fileOpenPicker = new FileOpenPicker
                    {
                        CommitButtonText = Localizations.Select,
                        SuggestedStartLocation = type == "doc" ? PickerLocationId.DocumentsLibrary : type == "photo" ? PickerLocationId.PicturesLibrary : PickerLocationId.VideosLibrary,
                        ViewMode = type == "doc" ? PickerViewMode.List : PickerViewMode.Thumbnail
                    };
                    // Photo and video pickers accept only the listed extensions, while documents
                    // accept any file.
                    if (type == "photo") { fileOpenPicker.FileTypeFilter.Add(".jpg"); fileOpenPicker.FileTypeFilter.Add(".png"); fileOpenPicker.FileTypeFilter.Add(".bmp"); fileOpenPicker.FileTypeFilter.Add(".gif"); }
                    if (type == "video") { fileOpenPicker.FileTypeFilter.Add(".avi"); fileOpenPicker.FileTypeFilter.Add(".mp4"); fileOpenPicker.FileTypeFilter.Add(".3gp"); fileOpenPicker.FileTypeFilter.Add(".mpeg"); fileOpenPicker.FileTypeFilter.Add(".mov"); fileOpenPicker.FileTypeFilter.Add(".mp3"); fileOpenPicker.FileTypeFilter.Add(".flv"); fileOpenPicker.FileTypeFilter.Add(".wmv"); }
                    if (type == "doc") { fileOpenPicker.FileTypeFilter.Add("*"); }

                    var selectedStorageFile = await fileOpenPicker.PickMultipleFilesAsync();
                    // A cancelled multi-pick gives an empty list, which the Count check below
                    // stops.
                    if (selectedStorageFile != null) { files = selectedStorageFile.ToList(); }
                }
            }
            if (files != null && files.Count > 0 && files[0] != null)
            {
                //check
                Dictionary<StorageFile, Grid[]> dct = new Dictionary<StorageFile, Grid[]>();
                // Free slots are max_atts minus the current children; uint minus int is computed
                // as long, so it cannot wrap. Example: limit 10, 3 children and 9 picked files
                // gives 9 > 7, so the user is asked; on Confirm the last two picked files are
                // dropped, leaving 7.
                if (files.Count > max_atts - attachs.Children.Count)
                {
                    // The message names a limit of 2 for media comments and 10 otherwise; choosing
                    // Cancel returns before any tile is made or the send button is touched.
                    var popup = Functions.GetSimpleMessage(comments != null ? Localizations.Long_NoMoreThan2 : Localizations.Long_NoMoreThan10);
                    popup.Commands.Clear();
                    popup.Commands.Add(new UICommand(Localizations.Confirm));
                    popup.Commands.Add(new UICommand(Localizations.Cancel));
                    var temp = await popup.ShowAsync();
                    if (temp == Localizations.Confirm)
                    {
                        while (files.Count > max_atts - attachs.Children.Count) { files.RemoveAt(files.Count - 1); }
                    }
                    else { return; }
                }

                //after check
                send.IsEnabled = false;
                // Refreshes the comment form or the messages attachment area. This is repeated
                // after each tile, after each failure and at the end, so the layout follows the
                // child count.
                if (comments != null)
                {
                    MediaViewPage MVT = (MediaViewPage)parent;
                    MediaViewForm.CheckAttachs(MVT);
                    MediaViewForm.GoUpdateForm(MVT.form, MVT, true);
                }
                if (parent.GetType() == typeof(MessagesPage)) { MessagesPage MT = (MessagesPage)parent; MT.atts_cont.Visibility = MT.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }

                // dur is declared outside the loop and is read again by the upload loop when it
                // tags video tiles.
                string dur = "";
                foreach (var f in files)
                {
                    //ui
                    BitmapImage img = null;
                    string[] data = null;
                    object[] data2 = null;
                    if (type == "photo" || type == "video")
                    {
                        img = new BitmapImage();

                        // The thumbnail edge scales with the window scale: 140 px at scale 100,
                        // 196 px at 140. A thumbnail that is not of image type leaves the bitmap
                        // empty.
                        var thumbnail = await f.GetThumbnailAsync(ThumbnailMode.PicturesView, Convert.ToUInt32(140 * StaticObjects.Window.Scale / 100));
                        if (thumbnail != null && thumbnail.Type == ThumbnailType.Image) { img.SetSource(thumbnail); }
                        if (type == "video")
                        {
                            var properties = await f.Properties.GetVideoPropertiesAsync();
                            var duration = properties.Duration.TotalSeconds;
                            dur = Functions.Duration(duration.ToString(), false);
                            // Videos pass the thumbnail and the formatted duration through data2,
                            // and img is cleared so only data2 carries the picture.
                            data2 = new object[] { img, dur };
                            img = null;
                        }
                    }
                    if (type == "doc")
                    {
                        string filename = f.Name;
                        // The extension is the text after the last dot, upper-cased:
                        // "report.final.pdf" gives "PDF". With no dot LastIndexOf is -1, Remove(0,
                        // 0) removes nothing and the whole name is used.
                        string ext = f.Name.Remove(0, f.Name.LastIndexOf('.') + 1).ToUpper();
                        var properties = await f.GetBasicPropertiesAsync();
                        string size = Functions.GetFileSize(Convert.ToInt32(properties.Size));
                        string groups = ext + ", " + size;
                        data = new[] { filename, groups };
                    }
                    // CreateAttach puts the tile into attachs and wires its remove button before
                    // any upload starts, so every file shows at once.
                    var att = CreateAttach(type, hoverPressed, attachs, send, boxer, attachs_add, comments, img, data, data2, parent, (int)max_atts, comment, viewer);
                    // A 5 px track and a fill bar of width 0 are stacked at the bottom of the
                    // tile; the upload progress callback widens the fill. dct keeps, for each
                    // file, the tile, the track and the fill in slots 0, 1 and 2.
                    Grid progress = new Grid { VerticalAlignment = VerticalAlignment.Bottom, Height = 5, HorizontalAlignment = HorizontalAlignment.Stretch, Background = Brushes.VK_183_183_183 };
                    Grid progress_cover = new Grid { VerticalAlignment = VerticalAlignment.Bottom, Height = 5, HorizontalAlignment = HorizontalAlignment.Left, Background = Brushes.VK_88_133_184, Width = 0 };
                    att.Children.Add(progress);
                    att.Children.Add(progress_cover);
                    dct.Add(f, new[] { att, progress, progress_cover });
                    if (comments != null)
                    {
                        MediaViewPage MVT = (MediaViewPage)parent;
                        MediaViewForm.CheckAttachs(MVT);
                        MediaViewForm.GoUpdateForm(MVT.form, MVT, true);
                    }
                    if (parent.GetType() == typeof(MessagesPage)) { MessagesPage MT = (MessagesPage)parent; MT.atts_cont.Visibility = MT.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
                    img = null;
                    data = null;
                    data2 = null;
                }

                //upload
                foreach (StorageFile f in files)
                {
                    // Each file gets a fresh token source on the parent, so a cancel affects only
                    // the upload in progress.
                    if (parent.GetType() == typeof(PublishingPage)) { ((PublishingPage)parent).cts = new CancellationTokenSource(); }
                    if (parent.GetType() == typeof(MediaViewPage)) { ((MediaViewPage)parent).cts = new CancellationTokenSource(); }
                    if (parent.GetType() == typeof(MessagesPage)) { ((MessagesPage)parent).cts = new CancellationTokenSource(); }
                    bool error = false;
                    try
                    {
                        var tile_cts = parent.GetType() == typeof(PublishingPage) ? ((PublishingPage)parent).cts : parent.GetType() == typeof(MediaViewPage) ? ((MediaViewPage)parent).cts : ((MessagesPage)parent).cts;
                        // Storing the token on the tile lets its remove button cancel this upload.
                        // If the tile was marked "cancel" before its turn, the token is cancelled
                        // and the throw sends control to the catch, which removes the tile.
                        dct[f][0].Resources["cts"] = tile_cts;
                        if (dct[f][0].Resources.ContainsKey("cancel")) { tile_cts.Cancel(); tile_cts.Token.ThrowIfCancellationRequested(); }
                        string json_string = "";
                        //get_server
                        if (type == "photo")
                        {
                            // A uid beginning with '-' is a group, and its id without the sign is
                            // sent; otherwise null is passed.
                            if (!messages) { json_string = await API.photos.getWallUploadServer(uid[0] == '-' ? uid.Remove(0, 1) : null); }
                            else { json_string = await API.photos.getMessagesUploadServer(); }
                        }
                        // For video, video.save already returns the upload URL and the ids used
                        // later, so no separate save call follows the upload.
                        if (type == "video") { json_string = await API.video.save(null, null, null, null, null, null, null, "1", uid[0] == '-' ? uid.Remove(0, 1) : null); }
                        if (type == "doc") { json_string = await API.docs.getWallUploadServer(uid[0] == '-' ? uid.Remove(0, 1) : null); }
                        // Every branch reads upload_url from this response object.
                        var json = JToken.Parse(json_string)["response"];
                        //upload
                        string json_upload_result = await Uploader.Run(f, d => dct[f][2].Width = Math.Round(140 * (Convert.ToDouble(d.BytesSent) / Convert.ToDouble(d.TotalBytesToSend))), Uploader.SizeLimits.none, (string)json["upload_url"], type == "doc" ? "file" : type == "video" ? "video_file" : "photo", tile_cts, true);
                        // The progress callback sets the fill width to 140 times the sent
                        // fraction: 350 of 1000 bytes gives 49. Photo and document uploads return
                        // JSON that still needs a save call, while for video the upload result is
                        // not parsed and json stays the video.save response.
                        if (type != "video") { json = JToken.Parse(json_upload_result); }
                        //save
                        if (type == "photo")
                        {
                            // Wall photos pass the user uid when it is not a group and the group
                            // id when it is; message photos take neither.
                            if (!messages) { json_string = await API.photos.saveWallPhoto((string)json["server"], (string)json["photo"], (string)json["hash"], uid[0] != '-' ? uid : null, "1", uid[0] == '-' ? uid.Remove(0, 1) : null); }
                            else { json_string = await API.photos.saveMessagesPhoto((string)json["server"], (string)json["photo"], (string)json["hash"], "1"); }
                        }
                        if (type == "doc") { json_string = await API.docs.save((string)json["file"], f.Name); }
                        //final
                        json = type == "video" ? json : JToken.Parse(json_string)["response"][0];
                        // json is response[0] of the save call for photos and documents, or the
                        // video.save response for video; a null value counts as a failure.
                        if (json != null)
                        {
                            // Clearing the resources drops the "upload" marker and the token, so
                            // from now on the remove button deletes the tile directly. The tile
                            // tag becomes type plus owner and id: a photo with owner_id -5 and id
                            // 77 gives "photo-5_77".
                            dct[f][0].Resources.Clear();
                            var prog = dct[f][1];
                            dct[f][2].Visibility = prog.Visibility = Visibility.Collapsed;
                            dct[f][0].Tag = type + (string)json["owner_id"] + "_" + (type != "video" ? (string)json["id"] : (string)json["video_id"]);

                            try
                            {
                                // Rewrites the inner element's tag with the saved ids at fixed
                                // string offsets; any exception here is ignored and the uploaded
                                // tile is kept.
                                var element = (FrameworkElement)dct[f][0].Children[0];
                                if (type == "photo") { element.Tag = Functions.GetSize(json["sizes"], "x")[0] + ((string)element.Tag).Remove(6, 1) + (string)json["owner_id"] + "_" + (string)json["id"]; }
                                if (type == "doc") { element.Tag = ((string)element.Tag).Remove(4, 1).Insert(4, (string)json["owner_id"] + "_" + (string)json["id"]); }
                                if (type == "video") { element.Tag = "http://null.null\uE22C" + (string)dct[f][0].Tag + "\uE22C" + dur + "\uE22C"; }
                            }
                            catch { }

                            // Messages store the current input after each saved attachment.
                            if (parent.GetType() == typeof(MessagesPage)) { MessagesOperations.SaveInputed((MessagesPage)parent); }
                        }
                        else { error = true; }
                        json_string = null;
                        json = null;
                    }
                    catch { error = true; }

                    // Any exception, including the cancellation thrown above, lands here, and the
                    // tile for that file is removed.
                    if (error)
                    {
                        attachs.Children.Remove(dct[f][0]);

                        if (null != send.Content)
                        {
                            // While the parent's cts is still set this keeps send disabled. The
                            // add control is hidden once the child count reaches the limit.
                            send.IsEnabled = (parent.GetType() == typeof(PublishingPage) ? ((PublishingPage)parent).cts :
                                parent.GetType() == typeof(MediaViewPage) ? ((MediaViewPage)parent).cts :
                                ((MessagesPage)parent).cts) == null && (boxer.Text != "" || attachs.Children.Count > 1); attachs_add.Visibility = attachs.Children.Count == max_atts ? Visibility.Collapsed : Visibility.Visible;
                        }
                        if (comments != null)
                        {
                            MediaViewPage MVT = (MediaViewPage)parent;
                            MediaViewForm.CheckAttachs(MVT);
                            MediaViewForm.GoUpdateForm(MVT.form, MVT, true);
                        }
                        if (parent.GetType() == typeof(MessagesPage)) { MessagesPage MT = (MessagesPage)parent; MT.atts_cont.Visibility = MT.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
                        // The failure message appears only when the token was not cancelled, so
                        // removing a tile during its upload shows no message.
                        var @in = parent.GetType() == typeof(PublishingPage) ? ((PublishingPage)parent).cts :
                            parent.GetType() == typeof(MediaViewPage) ? ((MediaViewPage)parent).cts :
                            ((MessagesPage)parent).cts; if (null != @in) { if (!@in.IsCancellationRequested) { string loc = ""; if (type == "photo") { loc = Localizations.AddingOfThisPhotoFailed; } if (type == "video") { loc = Localizations.AddingOfThisVideoFailed; } if (type == "doc") { loc = Localizations.AddingOfThisDocumentFailed; } await Functions.GetSimpleMessage(loc).ShowAsync(); } }
                    }
                }
            }

            //result
            if (parent.GetType() == typeof(PublishingPage)) { ((PublishingPage)parent).cts = null; }
            // Clearing cts on the parent ends the upload state, so send now depends only on
            // non-empty text or more than one child. This also runs when nothing was selected.
            if (parent.GetType() == typeof(MediaViewPage)) { ((MediaViewPage)parent).cts = null; }
            if (parent.GetType() == typeof(MessagesPage)) { ((MessagesPage)parent).cts = null; }
            send.IsEnabled = boxer.Text != "" || attachs.Children.Count > 1;
            if (comments != null)
            {
                MediaViewPage MVT = (MediaViewPage)parent;
                MediaViewForm.CheckAttachs(MVT);
                MediaViewForm.GoUpdateForm(MVT.form, MVT, true);
            }
            if (parent.GetType() == typeof(MessagesPage)) { MessagesPage MT = (MessagesPage)parent; MT.atts_cont.Visibility = MT.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Builds one upload tile and places it in attachs. For posts and messages it goes before
        /// the current last child, unless attachs_add is null or has no children; in that case it
        /// is appended and viewer scrolls to its right end. Media comments always append. The
        /// "upload" resource marks the tile as still uploading for the remove handler.
        /// </summary>
        private static Grid CreateAttach(string type, HoverPressed hoverPressed, Panel attachs, Button send, TextBox boxer, Grid attachs_add, MediaViewPage comments, BitmapImage photo_bck, string[] doc_bck, object[] video_bck, object parent, int max_atts, bool comment, ScrollViewer viewer)
        {
            Grid att = null;
            // Empty tag pairs are passed, and the upload loop writes the ids into the tags after
            // saving.
            if (type == "photo") { att = PickerPage.GetAttach("photo", hoverPressed, new[] { "", "" }, null, comment, photo_bck, false); }
            if (type == "doc") { att = PickerPage.GetAttach("doc", hoverPressed, new[] { "", "" }, doc_bck, comment, null, false); }
            // video_bck holds the thumbnail in slot 0 and the duration text in slot 1.
            if (type == "video") { att = PickerPage.GetAttach("video", hoverPressed, new[] { "", "" }, new[] { (string)video_bck[1] }, comment, (BitmapImage)video_bck[0], false); }
            att.Resources.Add("upload", true);

            if (comments == null)
            {
                int count = attachs.Children.Count > 0 ? attachs.Children.Count - 1 : 0;
                if (null == attachs_add || attachs_add.Children.Count == 0) { count = attachs.Children.Count; }
                attachs.Children.Insert(count, att);
                if ((null == attachs_add || attachs_add.Children.Count == 0) && null != viewer) { viewer.UpdateLayout(); viewer.ChangeView(viewer.ScrollableWidth, null, null); }
            }
            else { attachs.Children.Add(att); }
            // A send button with null Content takes the media-comment path, which refreshes the
            // comment form instead of the button state.
            if (null != send.Content)
            {
                send.IsEnabled = (parent.GetType() == typeof(PublishingPage) ? ((PublishingPage)parent).cts :
                    parent.GetType() == typeof(MediaViewPage) ? ((MediaViewPage)parent).cts :
                    ((MessagesPage)parent).cts) == null && (boxer.Text != "" || attachs.Children.Count > 1); attachs_add.Visibility = attachs.Children.Count == max_atts ? Visibility.Collapsed : Visibility.Visible; 
            }
            else
            {
                if (parent.GetType() == typeof(MediaViewPage))
                {
                    MediaViewPage MVT = (MediaViewPage)parent;
                    MediaViewForm.CheckAttachs(MVT);
                    MediaViewForm.GoUpdateForm(MVT.form, MVT, true);
                }
            }
            if (parent.GetType() == typeof(MessagesPage)) { MessagesPage MT = (MessagesPage)parent; MT.atts_cont.Visibility = MT.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }

            // Once the tile has no "upload" marker, removal deletes it and refreshes the send
            // button, add control or forms the same way the error path does. The last argument
            // asks for the light remove style on photo and video tiles but not on documents.
            AddAttachRemove(att, () => 
            { 
                // While the "upload" resource is on the tile, the remove button only cancels the
                // parent's shared token instead of removing the tile; the upload loop's error path
                // then removes it. A tile whose upload has not started is marked so the loop
                // cancels it when its turn comes.
                if (att.Resources.ContainsKey("upload")) { if (att.Resources.ContainsKey("cts")) { ((CancellationTokenSource)att.Resources["cts"]).Cancel(); } else { att.Resources["cancel"] = true; } } 
                else { attachs.Children.Remove(att);
                    if (null != send.Content)
                    {
                        send.IsEnabled = (parent.GetType() == typeof(PublishingPage) ? ((PublishingPage)parent).cts :
                        parent.GetType() == typeof(MediaViewPage) ? ((MediaViewPage)parent).cts :
                        ((MessagesPage)parent).cts) == null && (boxer.Text != "" || attachs.Children.Count > 1); attachs_add.Visibility = attachs.Children.Count == max_atts ? Visibility.Collapsed : Visibility.Visible; 
                    }
                    else
                    {
                        if (parent.GetType() == typeof(MediaViewPage))
                        {
                            MediaViewPage MVT = (MediaViewPage)parent;
                            MediaViewForm.CheckAttachs(MVT);
                            MediaViewForm.GoUpdateForm(MVT.form, MVT, true);
                        }
                    }
                    if (parent.GetType() == typeof(MessagesPage)) { MessagesPage MT = (MessagesPage)parent; MT.atts_cont.Visibility = MT.atts.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
                } 
            }, hoverPressed, type != "doc"); return att;
        }

        #region library
        /// <summary>
        /// Builds a 140 by 105 preview tile whose look is chosen from tag: video, document, audio,
        /// link or post, comma-separated coordinates, or forwarded messages. tag must be non-null
        /// because StartsWith is called on it. data must hold what each branch reads: item 0 for
        /// video and forwards, items 0 and 1 for the icon kinds.
        /// </summary>
        public static Grid GetAtt(BitmapImage img, string tag, HoverPressed hoverPressed, string[] data, bool comment, bool bold_dop)
        {
            Grid att = new Grid
            {
                Width = 140,
                Height = 105,
                Margin = new Thickness(0, 0, 10, 10),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Background = tag != null && tag.StartsWith("video") ? Brushes.VK_Black : comment ? Brushes.VK_227_230_232 : Brushes.VK_240_240_240,
                Tag = tag
            };
            // Child 0 is always this Image; the map branch below swaps its source, and the upload
            // loop rewrites its tag.
            var image = new Image { Stretch = Stretch.UniformToFill, Source = img, UseLayoutRounding = false, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            att.Children.Add(image);
            try { var tagtag = (img == null || img.UriSource == null ? "" : img.UriSource.OriginalString) + "\uE22C" + tag; if (data != null) { tagtag = data.Aggregate(tagtag, (current, s) => current + "\uE22C" + s); } image.Tag = tagtag; } catch { }

            // Video tiles show data[0] in a small label near the lower right.
            if (tag.StartsWith("video"))
            {
                Grid bottom = new Grid { Height = 20, Background = Brushes.GetOpacity(Brushes.VK_Black, 77), HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 75, 8, 0) };
                bottom.Children.Add(new TextBlock { Text = data[0], FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_White, Margin = new Thickness(6, 3, 6, 0) });
                att.Children.Add(bottom);
            }

            // The icon is chosen in this order: post, doc, audio for tags without "://", and link
            // for tags that contain it. The two text lines show data[0] and data[1], the second
            // lower-cased when bold_dop is set.
            if (tag.StartsWith("doc") || tag.StartsWith("audio") || tag.Contains("://") || tag.StartsWith("post"))
            {
                att.Children.Add(new Image { Stretch = Stretch.None, Source = ImagesCache.Get(tag.StartsWith("post") ? "Attachments/post" : tag.StartsWith("doc") ? "Attachments/doc" : !tag.Contains("://") ? "Attachments/audio" : "Attachments/link", false), VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 3, 0, 0) });
                att.Children.Add(new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Text = data[0], TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(10, 52, 10, 0), TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                att.Children.Add(new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Text = bold_dop ? data[1].ToLower() : data[1], TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(10, 72, 10, 0), TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
            }

            // A comma in a tag that is not a forward is read as latitude,longitude, and child 0
            // gets a static map at zoom 11. The map size follows the scale: 140x105 at 100,
            // 196x147 at 140, and 252x189 otherwise. An unset or "scheme" map mode selects Road,
            // and API.Https picks the scheme.
            if (tag.Contains(",") && !tag.StartsWith("fwd"))
            {
                string[] coors = tag.Split(',');
                string mode = (string)StaticObjects.AppSet["Settings_MapMode"];
                string loc = String.Format("http" + (API.Https ? "s" : "") + "://dev.virtualearth.net/REST/v1/Imagery/Map/{0}/{1},{2}/11?mapSize=" + (StaticObjects.Window.Scale == 100 ? "140,105" : StaticObjects.Window.Scale == 140 ? "196,147" : "252,189") + "&key={3}&culture={4}", mode == null || mode == "scheme" ? "Road" : "AerialWithLabels", coors[0], coors[1], (string)Application.Current.Resources["MapsKey"], Windows.Globalization.ApplicationLanguages.PrimaryLanguageOverride);
                ((Image)att.Children[0]).Source = ImagesCache.Get(loc, false);
                att.Children.Add(new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Maps/point", false), Margin = new Thickness(59, 24, 0, 0), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top });
            }

            if (tag.StartsWith("fwd"))
            {
                // The phrase for the count in data[0] is cut after its first space, so only the
                // text after its first word sits under the large count.
                string message = Functions.GetPadegedPhrase(Int32.Parse(data[0]), Localizations.message1, Localizations.message2, Localizations.message3); message = message.Remove(0, message.IndexOf(' ') + 1);
                att.Children.Add(new TextBlock { FontSize = 36.667, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_139_143_148, Text = data[0], Margin = new Thickness(10, 22, 10, 0), TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                att.Children.Add(new TextBlock { FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, Text = message, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(10, 62, 10, 0), TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
            }

            return att;
        }

        /// <summary>
        /// Adds a 30 px remove button at the tile's top-right that calls remove when tapped. white
        /// selects a translucent dark backing and the light icon; otherwise the backing is
        /// transparent.
        /// </summary>
        public static void AddAttachRemove(Grid att, Action remove, HoverPressed hoverPressed, bool white)
        {
            Grid ex = new Grid
            {
                Height = 30,
                Width = 30,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Background = white ? Brushes.GetOpacity(Brushes.VK_Black, 51) : Brushes.VK_Transparent,
                IsTapEnabled = true,
                Children = { new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/removeAttachment" + (white ? "Light" : ""), false) } }
            };
            att.Children.Add(ex);
            CursorEffect.Set(ex);
            ex.Tapped += (o, e) => remove();
            // The three hoverPressed callbacks set darker or base backgrounds for whichever style
            // white selected.
            hoverPressed.Set(ex, e => ex.Background = white ? Brushes.GetOpacity(Brushes.VK_Black, 77) : Brushes.GetOpacity(Brushes.VK_Black, 13), e => ex.Background = white ? Brushes.GetOpacity(Brushes.VK_Black, 51) : Brushes.VK_Transparent, e => ex.Background = white ? Brushes.GetOpacity(Brushes.VK_Black, 102) : Brushes.GetOpacity(Brushes.VK_Black, 20));
        }
        #endregion
    }
}
