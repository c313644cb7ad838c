/*
 * Shows a modal popup for adding a document: a dimmed full-window canvas holding a centered card
 * whose button opens a file picker. After a file is picked, it asks the API for an upload server,
 * sends the file through Uploader.Run while filling a progress bar, saves it with API.docs.save,
 * and inserts the returned document at the top of the page's list. The popup closes through the
 * close image, a backdrop tap or Escape, and each of these cancels the CancellationTokenSource
 * kept in the popup's Tag. The static fields pg and exist give the resize and key handlers the
 * most recently opened page and close image.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.Foundation;
using Windows.Networking.BackgroundTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.System;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Documents
{
    public static class DocumentsUpload
    {
        public static void UploadDoc(DocumentsPage page)
        {
            // While this is false, backdrop taps close the popup without asking; it turns true
            // once a file has been picked.
            page.upload_inited = false;
             var cts = new CancellationTokenSource();
            
                // The token source is kept in the popup's Tag so the Escape handler can reach it
                // through the canvas's Parent.
                var popup = new AdvancedPopup {Tag = cts};

                // Tag = true marks the backdrop: the Tapped handler treats any tap source whose
                // Tag is a bool as a tap outside the card.
                var back = new Canvas
                {
                    Height = StaticObjects.Window.Height,
                    Width = StaticObjects.Window.Width,
                    Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
                    Tag = true
                };

                // The static handlers find the canvas through this field and assume its first
                // child is the card, which PopupOut adds before anything else.
                page.upload_popup = back;

                // The starting margin centers a 490-wide card for an assumed height of 624; on a
                // 1366x768 window that is left 438, top 72. PopupOut recomputes the top after
                // layout.
                var brd = new Border {Width = 490, BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26), BorderThickness = new Thickness(2), Background = Brushes.VK_White, Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - 624) / 2), 0, 0)};
                var sp = new StackPanel {HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch};
                sp.Children.Add(new TextBlock { Text = Localizations.NewDocument, FontSize = 26.667, CharacterSpacing = 10, FontWeight = FontWeights.SemiLight, Foreground=Brushes.VK_71_116_168,Margin = new Thickness(28, 28, 0, 0)});
                sp.Children.Add(new TextBlock { Text = Localizations.ChooseDocumentFileFromYourComputer, FontSize = 21.333, CharacterSpacing = 10, FontWeight = FontWeights.Light, Foreground = Brushes.VK_71_116_168, LineHeight = 25, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(28, 12, 28, 0)});
                sp.Children.Add(new TextBlock { Text = Localizations.Long_DocumentRules, FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_Black, LineHeight = 20, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(28, 8, 28, 0) });

                var btm = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = Brushes.VK_240_242_245,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(0, 23, 0, 0)
                };
                sp.Children.Add(btm);

                var btn2 = new Button
                {
                    Style = (Style) Application.Current.Resources["QButtonStyle"],
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 16, 25, 16),
                    Height = 38,
                    Content = Localizations.ChooseFile
                };
                btm.Children.Add(btn2);

                brd.Child = sp;
                // PopupOut is a local function declared further down; it captures popup, back, brd
                // and btn2 and opens the popup before the Click handler is attached.
                PopupOut();

                btn2.Click +=
                    async delegate
                    {
                        var pop = new FileOpenPicker
                        {
                            CommitButtonText = Localizations.Select,
                            SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                            ViewMode = PickerViewMode.List
                        };
                        // Any file type is accepted here; size is bounded only by the limit passed
                        // to Uploader.Run.
                        pop.FileTypeFilter.Add("*");
                        var rs = await pop.PickSingleFileAsync();

                        // A cancelled picker returns null, leaving the popup open with the button
                        // still visible.
                        if (rs != null)
                        {
                            page.upload_inited = true;
                            btn2.Visibility = Visibility.Collapsed;
                            // The 299-wide border is the progress track; its inner grid's width is
                            // set to 299 times the sent fraction, and the -2 margin lets the fill
                            // cover the border stroke.
                            var brdr = new Border { Height = 32, Width = 299, BorderThickness = new Thickness(2),
                                BorderBrush = Brushes.VK_196_200_204, Margin = new Thickness(0, 15, 0, 0),VerticalAlignment = VerticalAlignment.Top };
                            btm.Children.Add(brdr);
                            brdr.Child = new Grid{Background = Brushes.VK_88_133_184, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch,Margin = new Thickness(-2)};
                            btm.Children.Add(new TextBlock{ Text = Localizations.UploadingMayTakeSeveralMinutes , FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Margin = new Thickness(0, 59, 0,0), Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Left });
                            btm.Children.Add(new TextBlock { Text = Localizations.Long_DoNotCloseThisWindow, FontSize = 14.667, CharacterSpacing = 20, Margin = new Thickness(28, 79, 28, 18), FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_139_143_148, TextAlignment = TextAlignment.Left, TextWrapping = TextWrapping.Wrap, LineHeight = 20 });

                            bool failed = false;

                            try
                            {
                                var resp =
                                    await API.docs.getUploadServer();
                                // The "response" object must carry upload_url; any parse or lookup
                                // failure lands in the catch below.
                                var obj = Newtonsoft.Json.Linq.JToken.Parse(resp)["response"];

                                void Progress(BackgroundUploadProgress r)
                                {
                                    // Example: 5,000,000 of 20,000,000 bytes sent gives 0.25, so
                                    // the fill becomes Math.Round(74.75) = 75 pixels wide.
                                    var prc = Convert.ToDouble(r.BytesSent)/Convert.ToDouble(r.TotalBytesToSend);
                                    ((Grid)brdr.Child).Width = Math.Round(299 * prc);
                                }

                                var result =
                                    await
                                        Uploader.Run(rs, Progress, Uploader.SizeLimits.gb2,
                                            (string)obj["upload_url"], "file", cts, true);
                                // The upload server's reply must contain a "file" value, which is
                                // passed to docs.save together with the picked file's name.
                                var json = Newtonsoft.Json.Linq.JToken.Parse(result);

                                var save =
                                    await API.docs.save((string)json["file"], rs.Name);
                                var final =
                                    Newtonsoft.Json.Linq.JToken.Parse(save);
                                // A "response" member means the save succeeded, and its first
                                // element describes the new document.
                                if (final["response"] != null)
                                {
                                    // The count is taken before inserting so the animation can
                                    // tell whether the list was empty: it gets -1, -1 for an empty
                                    // list and 0, 1 otherwise.
                                    int oldcountern = page.list.ItemsCollection.Count;
                                    page.list.InsertItems(0, new List<ItemsViewItem> { new ItemsViewItem { Content = DocumentsPage.GetDoc(final["response"][0],page.hoverPressed, page.uid), FixedWidth = 360, FixedHeight = 80 } });
                                    // Moves the loader's offset by one to account for the item
                                    // inserted at index 0.
                                    page.proload.Offset++;
                                    page.CheckNuller();
                                    Animations.ItemsViewAdding(page.list, oldcountern == 0 ? -1 : 0, oldcountern == 0 ? -1 : 1);
                                    page.Header_OnTapped(null, null);
                                }
                                else
                                {
                                    failed = true;
                                }
                            }
                            catch
                            {
                                // Any exception counts as failure, including one raised after the
                                // user cancelled; the message below is skipped in that case.
                                failed = true;
                            }
                            finally
                            {
                                // The popup is closed on both success and failure. If the user
                                // already closed it, CloseUpload simply runs a second time.
                                CloseUpload(popup, back, brd);
                            }
                           

                            if (failed && !cts.IsCancellationRequested)
                               await Functions.GetSimpleMessage(Localizations.AddingOfThisDocumentFailed).ShowAsync();
                        }
                    };
                
            
            void PopupOut()
            {
               
                popup.Child = back;
                back.Children.Add(brd);

                // Each call overwrites the static exist field, so the resize handler always moves
                // the newest close image.
                exist = new Image
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/closeOverlay"),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(back.Width - 60, 40, 0, 0),
                    Opacity = 0.4
                };
                // The three delegates set the close image's opacity to 0.6, 0.4 and 0.8 against
                // its 0.4 resting value.
                page.hoverPressed.Set(exist,
                    delegate { if (exist != null) exist.Opacity = 0.6; },
                    delegate { if (exist != null) exist.Opacity = 0.4; },
                    delegate { if (exist != null) exist.Opacity = 0.8; });
                CursorEffect.Set(exist);
                back.Children.Add(exist);

                // The popup is opened before UpdateLayout so that ActualHeight is measured; a
                // 768-high window and a 500-high card give a top margin of 134.
                popup.IsOpen = true;
                brd.UpdateLayout();
                ((FrameworkElement) brd).Margin = new Thickness(((FrameworkElement)brd).Margin.Left, Math.Round((StaticObjects.Window.Height - brd.ActualHeight) / 2),0,0);

                back.Tapped +=
                    async delegate(object o, TappedRoutedEventArgs e)
                    {
                        // Only taps on the close image or on the Tag-marked backdrop go further;
                        // taps inside the card have other sources.
                        if (e.OriginalSource == exist || (((FrameworkElement) e.OriginalSource).Tag != null &&
                                                          ((FrameworkElement) e.OriginalSource).Tag.GetType() ==
                                                          typeof (bool)))
                        {
                            var tapped = e.GetPosition(StaticObjects.RootFrame);
                            // Through short-circuiting, the close image always closes; a backdrop
                            // tap closes at once before a file is picked and afterwards shows a
                            // one-entry menu at the tap point, closing only when the menu returns
                            // non-null.
                            if (e.OriginalSource == exist || !page.upload_inited || await SelectionMenu.ShowAsync(null,
                                new Dictionary<string, string> {{Localizations.Close, null}}, new Rect(tapped.X, tapped.Y, 0, 0),
                                true) != null)
                            {
                                CloseUpload(popup, back, brd);
                                // Cancel on a disposed source throws, and a disposed source here
                                // has already been cancelled, so this check keeps a second close
                                // from cancelling again.
                                if (!cts.IsCancellationRequested)
                                {
                                    cts.Cancel();
                                    cts.Dispose();
                                }
                            }
                        }
                    };
                CursorEffect.Set(btn2);
            }
           
            Animations.FadeIn(back,400);
            Animations.PopupInAnimation(brd, 0, 5);
            // The static handlers read pg, so a later popup replaces the page they act on.
            pg = page;
            var win = StaticObjects.Window;
            // Both handlers are attached per popup and removed in Closed, which fires once
            // CloseUpload's fade sets IsOpen to false.
            win.Changed += UploadSizeChanged;
           
            Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
            popup.Closed += delegate
            {
                win.Changed -= UploadSizeChanged;
                Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
            };
        }


        private static DocumentsPage pg;
        /// <summary>
        /// Animates the card out and fades the backdrop for 400 ms; the popup is only closed when
        /// the fade completes, which raises Closed and detaches the handlers.
        /// </summary>
        private static void CloseUpload(AdvancedPopup popup, Canvas back, Border brd)
        {
            Animations.PopupOutAnimation(brd);
            Animations.FadeOut(back, 400).Completed += delegate { if (popup != null) popup.IsOpen = false; };
        }

        private static Image exist;
        /// <summary>
        /// Acts only on an Escape key-down while this popup is the topmost; it finds the popup as
        /// the canvas's Parent and the card as the canvas's first child. Any exception, for example
        /// before any popup was opened, is swallowed.
        /// </summary>
        private static void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
        {
            try
            {
                if (e.EventType == CoreAcceleratorKeyEventType.KeyDown && e.VirtualKey == VirtualKey.Escape &&
                    Functions.IsTopPopup((AdvancedPopup) pg.upload_popup.Parent))
                {
                    e.Handled = true;
                    var cts = (CancellationTokenSource) ((AdvancedPopup) pg.upload_popup.Parent).Tag;
                    CloseUpload((AdvancedPopup)pg.upload_popup.Parent, pg.upload_popup, (Border)pg.upload_popup.Children[0]);
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                        cts.Dispose();
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// Keeps the backdrop the size of the window, holds the close image 60 pixels from the
        /// right edge, and re-centers the card using its measured height.
        /// </summary>
        private static void UploadSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            pg.upload_popup.Width = StaticObjects.Window.Width;
            pg.upload_popup.Height = StaticObjects.Window.Height;
            exist.Margin = new Thickness(pg.upload_popup.Width - 60, 40, 0, 0);
            var brd = (Border)pg.upload_popup.Children[0];
            brd.UpdateLayout();
            brd.Margin = new Thickness(Math.Round((StaticObjects.Window.Width - 490) / 2), Math.Round((StaticObjects.Window.Height - brd.ActualHeight) / 2), 0, 0);
        }
    }
}
