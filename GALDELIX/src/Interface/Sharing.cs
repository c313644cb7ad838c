/*
 * Shows a form for sending text and an attachment to the user's wall, a community or a dialog,
 * either as a system share target or from inside the app. Go builds the text box, send button and
 * progress ring, reads the incoming share data through GetShareData when there is a share
 * operation, and adds recipient choosers when wall posting is allowed. It then shows the flyout
 * and checks every 100 ms until Send stores a result or the form is closed. Send uploads any
 * bitmap or files, posts or sends the message, and stores a result code that Go turns into
 * SharingResult. The flags completed, sending and result are shared by the event handlers and that
 * waiting loop, so Close and Send must set them for Go to return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using GALDELIX.Common.Core;
using Windows.ApplicationModel.DataTransfer;
using Windows.ApplicationModel.DataTransfer.ShareTarget;
using Windows.Storage;
using System.Threading.Tasks;
using Windows.System;
using GALDELIX.Interface.Picker;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Services;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Helpers;
using Windows.Networking.BackgroundTransfer;
using Windows.UI.Notifications;
using Windows.UI.Xaml.Input;
using Newtonsoft.Json.Linq;
using Windows.UI.Core;
using Windows.Storage.FileProperties;
using System.Threading;
using Windows.UI.ViewManagement;
using GALDELIX.UI;

namespace GALDELIX.Interface
{
    /// <summary>
    /// Отвечает за форму Отправки/Обмена файлами
    /// </summary>
    public sealed partial class Sharing
    {
        /// <summary>
        /// Non-null only when the form was opened by a system share; many branches below switch
        /// between share-target and in-app behaviour by testing it.
        /// </summary>
        private ShareOperation operation;

        /// <summary>
        /// Returns None on cancel, on failure to read the share data or on any failed send;
        /// otherwise it returns the code that Send stored. When there is no share data, r is the
        /// repost source, read as r[0], r[1] and r[2] in Send. akey is appended after an underscore
        /// to the attachment, can_wall adds the recipient choosers, and hint is both placeholder
        /// and header.
        /// </summary>
        public async Task<SharingResult> Go(ShareOperation a, string[] r, bool can_wall, bool bold_dop, string akey, string hint)
        {
            this.operation = a;
            this.repost = r;
            this.akk = akey;

            // AcceptsReturn starts false; Boxer_OnKeyDown decides what Enter does.
            this.boxer = new TextBox()
            {
                VerticalAlignment = VerticalAlignment.Top,
                AcceptsReturn = false,
                IsSpellCheckEnabled = true,
                IsTextPredictionEnabled = true,
                FontSize = 14.667,
                CharacterSpacing = 20,
                PlaceholderText = hint,
                Header = hint,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0, 7, 0, 14),
                MinHeight = 72,
                Background = Brushes.VK_Transparent,
                Foreground = Brushes.VK_29_33_36,
                BorderThickness = new Thickness(0),
                Style = StaticObjects.RootPage.Resources
                    .Get<Style>("TboxMessage", Strings.Styles)
            };
            this.send = new Button()
            {
                Padding = new Thickness(10, 5, 10, 5),
                HorizontalAlignment = HorizontalAlignment.Right,
                Content = Localizations.Share
            };
            this.send.Click += Send_OnClick;
            // Hidden until Send swaps it in for the send button.
            this.progress = new ProgressRing()
            {
                Width = 36,
                Height = 36,
                Margin = new Thickness(0, 0, 0, 36),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.VK_Black,
                IsActive = true,
                Visibility = Visibility.Collapsed
            };
            // Nesting is content grid, then scroll viewer, then wrap panel; the wrap panel holds
            // the box, button and ring, and GetShareData appends attachment previews after them.
            this.attach = new WrapPanel();
            this.view = new ScrollViewer();
            this.content = new Grid();
            this.content.Children.Add(this.view);
            this.attach.Margin = new Thickness(40, 19, 40, 19);
            this.attach.Children.Add(this.boxer);
            this.attach.Children.Add(this.send);
            this.attach.Children.Add(this.progress);
            this.view.Content = attach;

            // Shared data exists only in share-target mode; in the app the repost source is used
            // instead.
            if (this.operation != null)
            {
                try
                {
                    // GetShareData returns false only after it has closed the form itself (too
                    // many files); any exception closes the form with a share error, and both
                    // paths return None.
                    if (!await GetShareData(bold_dop)) return SharingResult.None;
                }
                catch
                {
                    Close(Localizations.Long_ShareError4);
                    return SharingResult.None;
                }
            }

            if (can_wall)
            {
                // h2 opens the dialog picker and h3 the community picker; their first child is the
                // label that the pickers and Rd1_OnClick rewrite.
                this.h2 = GetOwnerVariant(Localizations.ChooseRecipient, true, false);
                this.h3 = GetOwnerVariant(Localizations.ChooseCommunity, true, true);
                // The three buttons share group "A1"; rd1 (the user's own wall) starts checked,
                // and the top margins of 36, 54 and 70 stack them beside the labels.
                this.rd1 = new RadioButton()
                {
                    GroupName = "A1",
                    IsTabStop = false,
                    IsChecked = true,
                    IsTapEnabled = false,
                    Background = Brushes.VK_Transparent,
                    Margin = new Thickness(28, 36, 0, 0)
                };
                this.rd2 = new RadioButton()
                {
                    GroupName = "A1",
                    IsTabStop = false,
                    IsChecked = false,
                    IsTapEnabled = false,
                    Background = Brushes.VK_Transparent,
                    Margin = new Thickness(28, 54, 0, 0)
                };
                this.rd_group = new RadioButton()
                {
                    GroupName = "A1",
                    IsTabStop = false,
                    IsChecked = false,
                    IsTapEnabled = false,
                    Background = Brushes.VK_Transparent,
                    Margin = new Thickness(28, 70, 0, 0)
                };

                this.rd1.Click += Rd1_OnClick;
                // UpdateMessager returns at its first await, so the check below sees the giver
                // chosen before this click; if none was chosen yet, the radio state falls back to
                // the wall or the community, and UpdateMessager checks rd2 later if a dialog is
                // picked.
                this.rd2.Click += (o, e) =>
                {
                    UpdateMessager();
                    if (giver == null)
                    {
                        // The wall stays selectable only when no community is chosen and the
                        // repost owner r[1] is not API.UserId.
                        rd1.IsChecked = group == null && can_wall && (r == null || r[1] != API.UserId);
                        rd2.IsChecked = false;
                        rd_group.IsChecked = group != null && can_wall;
                    }
                };
                // Same fallback as for rd2: until a community is picked, the check shows the
                // earlier choice.
                this.rd_group.Click += (o, e) =>
                {
                    UpdateGroup();
                    if (group == null)
                    {
                        rd1.IsChecked = giver == null && can_wall && (r == null || r[1] != API.UserId);
                        rd2.IsChecked = giver != null;
                        rd_group.IsChecked = false;
                    }
                };

                this.content.Children.Add(this.h2);
                this.content.Children.Add(this.h3);
                this.content.Children.Add(this.rd1);
                this.content.Children.Add(this.rd2);
                this.content.Children.Add(this.rd_group);
            }

            if (operation != null)
            {
                // Hiding the share window finishes the operation (see CurrentOnVisibilityChanged),
                // and accelerator keys scroll the form.
                CoreWindow.GetForCurrentThread().VisibilityChanged += CurrentOnVisibilityChanged;
                StaticObjects.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
                // Ctrl+Enter sending is wired only when a wall post or an akey is possible.
                if (can_wall || akey != null)
                    this.boxer.KeyDown += Boxer_OnKeyDown;
                // The share window shows the form over its whole width.
                this.fly = new AdvancedFlyout
                {
                    UIContent = content,
                    IsFullWindow = true
                };
            }
            else
            {
                // In the app the form stands in a flyout of its own, which a tap outside closes.
                AdvancedFlyout current = new AdvancedFlyout { UIContent = content, Width = StaticObjects.Window.Width >= 500 ? 480 : StaticObjects.Window.Width };
                Task.Delay(250).Wait();
                current.IsLightDismissEnabled = true;
                // Closing the flyout outside a send marks the form completed, so Go's loop ends
                // with None; during a send the loop keeps waiting for Send's result.
                current.Closed += (o, e) =>
                {
                    if (!this.sending)
                        this.completed = true;
                };
                // The on-screen keyboard moves the scroll viewer out of its way (PaneOnShowing).
                InputPane.GetForCurrentView().Showing += PaneOnShowing;
                // fly becomes the flyout that now hosts content, reached through the grid that
                // holds content.
                this.fly = (content.GetParent() as Grid).GetParent() as AdvancedFlyout;
            }
            // Back leaves the form without sending.
            fly.BackClick += Back_OnClick;

            fly.Show();
            // The short delay and UpdateLayout let ActualHeight reflect the added attachments
            // before it is measured.
            await Task.Delay(100);
            view.UpdateLayout();
            // Focus goes to the text box only when the attachment panel plus 233 pixels fits in
            // the window height; otherwise focus is left unset.
            if (attach.ActualHeight + 233 < StaticObjects.Window.Bounds.Height)
                boxer.Focus(FocusState.Programmatic);

            // Example: after a successful Send, result is "3" and the loop stops; after a cancel,
            // completed is true and sending is false, so it stops with result still null.
            while (this.result == null && (!this.completed || this.sending))
                await Task.Delay(100);

            // result holds "1", "2" or "3" from Send, which parse to Wall, Group and Dialog.
            return this.result == null ? SharingResult.None : (SharingResult)int.Parse(this.result);
        }

        private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs args)
        {
            // Hands each accelerator key to Functions.ScrollByKey together with the scroll viewer
            // and the flyout.
            Functions.ScrollByKey(this.view, args, this.fly, null);
        }

        /// <summary>
        /// completed keeps ReportCompleted from being called again after Close or Send; Send sets
        /// it before DismissUI, so hiding the window during an upload reports nothing here.
        /// </summary>
        private void CurrentOnVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            if (!e.Visible && operation != null && !completed)
            {
                completed = true;
                operation.ReportCompleted();
            }
        }

        private void PaneOnShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            // The top margin of 91 is fixed; the bottom margin is the keyboard height computed
            // from the occluded rectangle.
            args.EnsuredFocusedElementInView = true;
            view.Margin = new Thickness(0, 91, 0, Functions.GetInputPaneHeight(args.OccludedRect));
        }

        private void Send_OnClick(object o, RoutedEventArgs e)
        {
            Send();
        }

        /// <summary>
        /// Ctrl+Enter sends, but not while a send is already running; a plain Enter turns
        /// AcceptsReturn on for this key press and off again after a 1 ms pause.
        /// </summary>
        private async void Boxer_OnKeyDown(object o, KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Enter && !sending)
            {
                if (StaticObjects.ctrl_pressed)
                    Send();
                else
                {
                    boxer.AcceptsReturn = true;
                    await Task.Delay(1);
                    boxer.AcceptsReturn = false;
                }
            }
        }

        /// <summary>
        /// Clearing both giver and group makes Send post to the user's own wall (or repost) and
        /// report Wall.
        /// </summary>
        private void Rd1_OnClick(object o, RoutedEventArgs e)
        {
            (h2.Children[0] as TextBlock).Text = Localizations.ChooseRecipient;
            (h3.Children[0] as TextBlock).Text = Localizations.ChooseCommunity;
            rd1.IsChecked = true;
            rd2.IsChecked = false;
            rd_group.IsChecked = false;
            giver = group = null;
        }

        private void Back_OnClick(object o, RoutedEventArgs e)
        {
            Close(null);
        }

        /// <summary>
        /// Ends the form without sending: hides it and finishes the share operation, reporting
        /// message as its error, or shows message in the app; null is a plain cancel.
        /// </summary>
        private async void Close(string message)
        {
            // Set first so that Go's loop can end and the visibility handler does not report the
            // operation a second time.
            completed = true;
            if (fly != null)
                fly.Hide();
            if (operation != null)
            {
                // A message is reported to the system as the share error; null ends the share as a
                // plain completion.
                if (message != null)
                    operation.ReportError(message);
                else
                    operation.ReportCompleted();
                // Cleared only in share-target mode; the in-app path shows the message in a dialog
                // instead.
                App.IsSharing = false;
            }
            else if (message != null)
                await Functions.GetSimpleMessage(message).ShowAsync();
        }

        /// <summary>
        /// Opens the element picker in its community mode, offset horizontally by the window width
        /// minus the flyout width. scheme[0] is the chosen id and scheme[1] its display title; null
        /// (cancel) leaves the current choice unchanged.
        /// </summary>
        private async void UpdateGroup()
        {
            string[] scheme = await new ElementsPicker().Get(68, this.fly != null ? StaticObjects.Window.Width - this.fly.Width : 0, this.fly != null || was_unlaunched ? 0 : 80,
                this.operation == null, false, true);

            if (scheme != null)
            {
                // giver is left as it was, and Send checks giver before group.
                group = scheme[0];
                send.IsEnabled = true;
                (h3.Children[0] as TextBlock).Text = scheme[1];
                (h2.Children[0] as TextBlock).Text = Localizations.ChooseRecipient;
                rd_group.IsChecked = true;
                rd1.IsChecked = false;
                rd2.IsChecked = false;
            }
        }

        private async void UpdateMessager()
        {
            // Same picker call as UpdateGroup but in dialog mode; the two boolean flags before the
            // end are swapped.
            string[] scheme = await new ElementsPicker().Get(68, this.fly != null ? StaticObjects.Window.Width - this.fly.Width : 0, this.fly != null || was_unlaunched ? 0 : 80,
                this.operation == null, true, false);

            if (scheme != null)
            {
                // Send reads the first character of this id to tell user and chat recipients
                // apart.
                giver = scheme[0];
                send.IsEnabled = true;
                (h2.Children[0] as TextBlock).Text = scheme[1];
                (h3.Children[0] as TextBlock).Text = Localizations.ChooseCommunity;
                rd2.IsChecked = true;
                rd1.IsChecked = false;
                rd_group.IsChecked = false;
            }
        }

        /// <summary>
        /// Builds a two-column grid: the label is in column 0 and, when arrow is set, an arrow
        /// image in column 1; only then is the grid tappable, and a tap opens the community or
        /// dialog picker.
        /// </summary>
        private Grid GetOwnerVariant(string contents, bool arrow, bool community)
        {
            var grid = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(72, -2, 0, 0),
                Background = Brushes.VK_Transparent,
                IsTapEnabled = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition() {Width = GridLength.Auto},
                    new ColumnDefinition() {Width = GridLength.Auto}
                },
                Children =
                {
                    new TextBlock()
                    {
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = Windows.UI.Text.FontWeights.SemiLight,
                        Foreground = Brushes.VK_139_143_148,
                        Text = contents
                    }
                }
            };

            if (arrow)
            {
                Image img = new Image()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Source = ImagesCache.Get("Others/showList"),
                    Stretch = Stretch.None,
                    Margin = new Thickness(5, 7, 0, 0)
                };
                Grid.SetColumn(img, 1);
                grid.Children.Add(img);

                grid.Tapped += (o, e) =>
                {
                    if (community)
                        this.UpdateGroup();
                    else
                        this.UpdateMessager();
                };

                CursorEffect.Set(grid);
            }

            return grid;
        }

        /// <summary>
        /// Разбор данных, которыми поделились извне
        /// </summary>
        private async Task<bool> GetShareData(bool bold_dop)
        {
            // Reports to the system that reading the shared data has begun; ReportDataRetrieved at
            // the end reports that it is done.
            this.operation.ReportStarted();

            if (operation.Data.Contains(StandardDataFormats.Text))
            {
                this.boxer.Text = await this.operation.Data.GetTextAsync();
                // Puts the caret after the shared text.
                this.boxer.SelectionStart = this.boxer.Text.Length;
                this.share_mode = "Text";
            }

            if (operation.Data.Contains(StandardDataFormats.WebLink))
            {
                var uri = await this.operation.Data.GetWebLinkAsync();
                // The link preview uses the package's title and description; the URL itself
                // becomes the attachment.
                attach.Children.Add(Picker.PickerPage.GetAttach("link", this.hoverPressed, new string[] { uri.AbsoluteUri },
                    new string[] { operation.Data.Properties.Title, operation.Data.Properties.Description }, false, null, bold_dop));
                // Send uses this string as the attachment and, since it starts with "http", also
                // appends it to the message text.
                this.att_data = uri.AbsoluteUri;
                this.share_mode = "WebLink";
            }

            // The bitmap is shown as a preview and copied into a uniquely named file.png in the
            // temporary folder; that StorageFile is what Send uploads.
            if (operation.Data.Contains(StandardDataFormats.Bitmap))
            {
                var stream = await operation.Data.GetBitmapAsync();
                var s = await stream.OpenReadAsync();

                BitmapImage bmp = new BitmapImage();
                bmp.SetSource(s);
                attach.Children.Add(Picker.PickerPage.GetAttach("photo", this.hoverPressed, new string[] { "", "" }, null, false, bmp, bold_dop));

                // Reads the whole stream, sized from a freshly opened copy, into one buffer.
                DataReader rd = new DataReader((((await stream.OpenReadAsync()) as IRandomAccessStream)).GetInputStreamAt(0));
                await rd.LoadAsync((uint)(await stream.OpenReadAsync()).Size);

                byte[] buffer = new byte[(await stream.OpenReadAsync()).Size];

                rd.ReadBytes(buffer);

                var file = await ApplicationData.Current.TemporaryFolder.CreateFileAsync("file.png", CreationCollisionOption.GenerateUniqueName);
                await FileIO.WriteBytesAsync(file, buffer);

                rd.Dispose();
                s.Dispose();

                this.att_data = file;
                this.share_mode = "Bitmap";

                stream = null;
                rd = null;
                buffer = null;
                file = null;
            }

            // Files are taken only when no text, link or bitmap was found.
            if (share_mode == null && operation.Data.Contains(StandardDataFormats.StorageItems))
            {
                List<IStorageItem> hash = (await operation.Data.GetStorageItemsAsync()).ToList();
                // More than 10 items closes the form with an error, and Go returns None.
                if (hash.Count > 10)
                {
                    Close(Localizations.Long_ShareError3);
                    return false;
                }

                foreach (var item in hash)
                {
                    var xel = attach.Children;
                    string[] ver = new string[] { "", "" };
                    string title = item.Name;
                    // The extension is the part after the last dot, upper-cased: "report.pdf"
                    // gives "PDF"; with no dot LastIndexOf returns -1, so "README" stays whole.
                    string subtitle = item.Name.Remove(0, item.Name.LastIndexOf('.') + 1).ToUpper();
                    // A size above Int32.MaxValue makes Convert.ToInt32 throw, and Go's catch
                    // closes the form with a share error.
                    string hksz = Functions.GetFileSize(Convert.ToInt32((await item.GetBasicPropertiesAsync()).Size));
                    // Subtitle example: "PDF, " followed by the formatted size.
                    string hsize = subtitle + ", " + hksz;

                    string[] meta_hr = new string[] { title, hsize };

                    var res = PickerPage.GetAttach("doc", hoverPressed, ver, meta_hr, false, null, bold_dop);

                    xel.Add(res);
                }

                // Send casts this back to List<IStorageItem> and uploads each file in order.
                this.att_data = hash;
                this.share_mode = "StorageItems";
                hash = null;
            }

            if (attach.Children.Count > 0)
            {
                attach.Margin = new Thickness(40, 19, 40, 0);
            }

            // Reports to the system that the data has been read.
            operation.ReportDataRetrieved();

            return true;
        }

        /// <summary>
        /// One instance is shared by every attachment preview built in GetShareData.
        /// </summary>
        private readonly HoverPressed hoverPressed = new HoverPressed();
        private async void Send()
        {
            // sending is set before anything else so that Go's loop keeps waiting and the flyout's
            // Closed handler does not mark the form completed.
            sending = true;
            send.Visibility = Visibility.Collapsed;
            progress.Visibility = Visibility.Visible;
            boxer.IsHitTestVisible = content.IsHitTestVisible = false;
            if (operation != null)
            {
                // completed is set before DismissUI so that the hidden window does not trigger a
                // second ReportCompleted in CurrentOnVisibilityChanged.
                this.completed = true;
                operation.DismissUI();
            }
            else
                fly.Hide();

            // Default result; the wall and dialog branches below overwrite it.
            string finish_version = "2";

            try
            {
                /// код 1 - пост
                /// код 2 - группа
                /// код 3 - диалог
                string attach = "", rand, post_id;

                // Text-only shares have share_mode "Text", which matches no case, so attach stays
                // "".
                switch (this.share_mode)
                {
                    case null:
                        // Example: repost {"post", "123", "45"} gives "wall123_45".
                        attach = repost[0].Replace("post", "wall") + repost[1] + "_" + repost[2];
                        break;
                    case "WebLink":
                        attach = (string)this.att_data;
                        break;
                    case "Bitmap":
                        {
                            var cancel = new CancellationTokenSource();
                            // The wall upload server is used when there is no dialog recipient
                            // (scoped to the community if there is one), the messages server
                            // otherwise.
                            var url = giver == null ? (await GALDELIX.Common.Core.API.photos.getWallUploadServer(giver == null ? group : null)) : (await GALDELIX.Common.Core.API.photos.getMessagesUploadServer());
                            var js = JToken.Parse(url)["response"];
                            // The upload reply must carry server, photo and hash, which are passed
                            // on to the matching save call.
                            var result = await Uploader.Run(this.att_data, (r) => { }, Uploader.SizeLimits.none, (string)js["upload_url"], "photo", cancel, true);
                            JToken js2 = JToken.Parse(result);
                            if (this.giver == null)
                            {
                                // The user id is passed when neither a dialog nor a community is
                                // chosen, the community id when a community is.
                                string raw = await API.photos.saveWallPhoto((string)js2["server"], (string)js2["photo"], (string)js2["hash"], this.giver == null && group == null ? API.UserId : null, null, this.giver == null && group != null ? this.group : null);
                                js = JToken.Parse(raw)["response"];
                                js = js[0];
                            }
                            else
                            {
                                string raw = await API.photos.saveMessagesPhoto((string)js2["server"], (string)js2["photo"], (string)js2["hash"], null);
                                js = JToken.Parse(raw)["response"];
                                js = js[0];
                            }

                            // Example: owner_id "-5" and id "7" give "photo-5_7".
                            attach = "photo" + (string)js["owner_id"] + "_" + (string)js["id"];
                        }
                        break;
                    case "StorageItems":
                        List<IStorageItem> filelist = (List<IStorageItem>)this.att_data;
                        foreach (var item in filelist)
                        {
                            var cancel = new CancellationTokenSource();
                            // Each file gets its own upload server request and a fresh
                            // cancellation source.
                            var raw = await API.docs.getWallUploadServer(this.giver == null ? this.group : null);
                            var jj = JToken.Parse(raw)["response"];
                            var res = await Uploader.Run(item, (r) => { }, Uploader.SizeLimits.none, (string)jj["upload_url"], "file", cancel, true);
                            jj = JToken.Parse(res);
                            var res2 = await API.docs.save((string)jj["file"], item.Name);
                            jj = JToken.Parse(res2)["response"][0];
                            // Each saved document id is appended to attach, with "," passed as the
                            // separator.
                            attach = Functions.AddToPoint(attach, "doc" + (string)jj["owner_id"] + "_" + (string)jj["id"], ",");
                        }
                        break;
                }

                // Milliseconds from the DateTime built here to the local clock, rounded; passed
                // only to messages.send.
                rand = Math.Round((DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();

                if (giver == null)
                {
                    // An in-app share without akk reposts attach with the text; otherwise
                    // wall.post publishes to the user's id or to "-" plus the community id, e.g.
                    // group "42" gives owner "-42", with "_" + akk appended to the attachment.
                    if (this.operation == null && this.akk == null)
                        post_id = (string)JToken.Parse(await API.wall.repost(attach, boxer.Text, group))["response"]["post_id"];
                    else
                        post_id = ((string)JToken.Parse(await API.wall.post(group != null ? "-" + group : API.UserId,
                            null, this.boxer.Text, attach + (akk != null ? "_" + akk : ""), null, null, null, group == null ? null : "1", null))["response"]["post_id"]);

                    // Wall and community posts both come through this branch; the community
                    // decides between "1" and "2".
                    finish_version = group == null ? "1" : "2";
                }
                else
                {
                    string userId = null, chatId = null;

                    // "c123" gives userId "123", "d5" gives chatId "5", and any other prefix, e.g.
                    // "g9", gives chatId "-9".
                    if (giver[0] == 'c')
                        userId = giver.Remove(0, 1);
                    else
                        chatId = giver[0] == 'd' ? giver.Remove(0, 1) : "-" + giver.Remove(0, 1);

                    // A web link attachment is also appended to the message text after a blank
                    // line.
                    post_id = (string)JToken.Parse(await API.messages.send(userId, chatId,
                         this.boxer.Text + ((attach != null && attach.StartsWith("http")) ? "\n\n" + attach : ""),
                         attach + (akk != null ? "_" + akk : ""), null, null, null, rand))["response"];

                    finish_version = "3";
                }

                // A reply without a post id counts as a failure: the form is closed with an error
                // and no result is stored.
                if (post_id == null) { sending = false; Close(Localizations.Long_ShareError2); return; }

                attach = null;
                rand = null;
            }
            catch
            {
                // sending is cleared before Close so that Go's loop can end and return None.
                sending = false;
                Close(Localizations.Long_ShareError2);
                return;
            }

            // Only a successful send in share-target mode reports completion here; Close handles
            // every failure path.
            if (operation != null)
            {
                operation.ReportCompleted();
                App.IsSharing = false;
            }

            // Stored last, so Go returns only after all the reports above are done.
            this.result = finish_version;
        }

        #region Вспомогательные свойства

        /// <summary>
        /// Поле ввода
        /// </summary>
        private TextBox boxer;

        /// <summary>
        /// Панель вложений
        /// </summary>
        private WrapPanel attach;

        /// <summary>
        /// Холдер
        /// </summary>
        private ScrollViewer view;

        /// <summary>
        /// Кнопка отправки
        /// </summary>
        private Button send;

        /// <summary>
        /// Крутилка ожидания
        /// </summary>
        private ProgressRing progress;

        #endregion
        #region Свойства вложения

        /// <summary>
        /// Данные прикрепления
        /// </summary>
        private object att_data;

        /// <summary>
        /// Производит шеринг в диалоги для PreviewFrame
        /// </summary>
        private string giver;

        /// <summary>
        /// Публикация в группу
        /// </summary>
        private string group;

        /// <summary>
        /// Используются для выбора публикации
        /// </summary>
        private RadioButton rd1, rd2, rd_group;

        /// <summary>
        /// Варианты получателей
        /// </summary>
        private Grid h2, h3;

        /// <summary>
        /// Контейнер для выбора получателей
        /// </summary>
        private Grid content;

        /// <summary>
        /// Внутренний флаердаун
        /// </summary>
        private AdvancedFlyout fly;

        #endregion
        #region Флаги результата

        /// <summary>
        /// Контейнер для результата метода
        /// </summary>
        private string result;

        /// <summary>
        /// Выражает, что шеринг был уже запущен ранее и программа просто была свернута
        /// </summary>
        private bool was_unlaunched;

        /// <summary>
        /// Отправка уже запущена
        /// </summary>
        private bool sending;

        /// <summary>
        /// Операция шеринга уже завершена
        /// </summary>
        private bool completed;

        /// <summary>
        /// Данные о шеринге
        /// </summary>
        private string share_mode;

        /// <summary>
        /// Данные для репоста
        /// </summary>
        private string[] repost;

        #endregion
        #region Другие свойства

        /// <summary>
        /// Appended after "_" to the attachment in wall.post and messages.send; a non-null value
        /// also wires Ctrl+Enter in Go and makes an in-app Send use wall.post instead of
        /// wall.repost.
        /// </summary>
        private string akk;
        #endregion

        /// <summary>
        /// Результат выбора микроприложения
        /// </summary>
        public enum SharingResult : int
        {
            /// <summary>
            /// Ошибка/отмена выбора
            /// </summary>
            None = 0,

            /// <summary>
            /// На стену
            /// </summary>
            Wall = 1,

            /// <summary>
            /// В группу
            /// </summary>
            Group = 2,

            /// <summary>
            /// В личный чат/диалог
            /// </summary>
            Dialog = 3
        }
    }
}
