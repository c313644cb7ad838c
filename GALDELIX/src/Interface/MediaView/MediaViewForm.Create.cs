/*
 * Builds the media viewer's comment form and attaches up to two items to it. CreateForm makes the
 * form and a holder grid, stores every part on the page's fields, and wires the focus, typing,
 * Enter, paste, smiles, attach and send handlers; the resizing ones call CheckAttachs and then
 * GoUpdateForm. Attach asks for a kind and then a source through two menus. It either uploads a
 * file straight into page.attachs, or opens the picker, waits until the viewer shows again and
 * adds what was picked. The handlers compare page.form with their own form, so a form that a later
 * CreateForm has replaced ignores events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Picker;
using GALDELIX.Interface.Publishing;
using Windows.System;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Interface.MediaView
{
    public static partial class MediaViewForm
    {
        /// <summary>
        /// Builds the comment form at the bottom of the viewer and the holder under the card that
        /// keeps the last comment clear of it. formind and holderind are the places ClearForm took
        /// the old ones from; -1 adds them at the end. The form starts compact (avatar and box);
        /// focusing the box opens its bottom row with the smiles button, the attach link, the
        /// receiver of a reply and the send button.
        /// </summary>
        public static void CreateForm(MediaViewPage page, int formind, int holderind)
        {
            // Windows wider than 956 get a fixed 752-wide form; narrower ones get the full width.
            // For a 1200 window the width is 752 and the left margin is round((1200 - 752) / 2) =
            // 224.
            double width = StaticObjects.Window.Width > 956 ? 752 : StaticObjects.Window.Width;
            // The top margin of page.windowh - 72 puts the 72-high form against the bottom of the
            // viewer.
            var form = new Grid
            {
                Width = width,
                Height = 72,
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(Math.Round((StaticObjects.Window.Width - width) / 2), page.windowh - 72, 0, 0),
                Visibility = Visibility.Collapsed
            };
            // One-pixel separator along the form's top edge.
            form.Children.Add(new Grid { Height = 1, Background = Brushes.VK_225_227_230, VerticalAlignment = VerticalAlignment.Top });

            // When Account_Data is missing or is not a string array, the avatar is left without an
            // image; otherwise its second entry is the image key.
            var account = StaticObjects.AppSet["Account_Data"] as string[];
            var ava = new BImage(true) { Width = 40, Height = 40, Margin = new Thickness(30, 16, 0, 0) };
            if (account != null)
                ava.Source = ImagesCache.Get(account[1]);
            form.Children.Add(ava);

            var boxer = new EmojiTextBox
            {
                PlaceholderText = Localizations.YourComment,
                TextWrapping = TextWrapping.Wrap,
                MaxHeight = 200,
                AcceptsReturn = false,
                IsSpellCheckEnabled = true,
                IsTextPredictionEnabled = true,
                IsColorFontEnabled = false,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(92, 20, 30, 0),
                Style = (Style)Application.Current.Resources["TextBoxStyle"]
            };
            form.Children.Add(boxer);

            // Holds the form's attachments; Attach and the picker filter keep it at two at most.
            var attachs = new WrapPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            form.Children.Add(attachs);

            // Stays collapsed until the box first gets focus. Smiles sits in column 0, the attach
            // link in column 1 and send in column 4; column 2 stays empty, and the star column 3
            // pushes send to the right edge.
            var bottom = new Grid
            {
                Height = 47,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(92, 0, 30, 0),
                Visibility = Visibility.Collapsed,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var smiles = new BImage(false)
            {
                Width = 24,
                Height = 24,
                IsTapEnabled = true,
                Source = ImagesCache.Get("Buttons/Smiles/base"),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 16, 0)
            };
            var hyper = new TextBlock
            {
                Text = Localizations.Attach,
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiBold,
                Foreground = Brushes.VK_87_127_173,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 16, 0)
            };
            var send = new Button
            {
                Content = Localizations.Send,
                Height = 38,
                VerticalAlignment = VerticalAlignment.Center,
                Style = (Style)Application.Current.Resources["QButtonStyle"]
            };
            bottom.Children.Add(smiles);
            bottom.Children.Add(hyper);
            bottom.Children.Add(send);
            Grid.SetColumn(hyper, 1);
            Grid.SetColumn(send, 4);
            form.Children.Add(bottom);

            // Two less than the form's 72, so 70, placed in row 1 of page.grid and hidden until it
            // is needed.
            var holder = new Grid { Height = form.Height - 2, Visibility = Visibility.Collapsed };
            Grid.SetRow(holder, 1);

            // The parts go onto the page because Send, Attach, CheckAttachs and GoUpdateForm read
            // them from there, not from locals.
            page.form = form;
            page.holder = holder;
            page.boxer = boxer;
            page.attachs = attachs;
            page.form_bottom = bottom;
            page.smilespanel = smiles;
            page.hyper = hyper;
            // The box gets the page, the attachment panel and the hover helper.
            boxer.media = page;
            boxer.atts = attachs;
            boxer.hoverPressed = page.hoverPressed;

            // Inserting at the index ClearForm freed keeps the new form where the old one stood
            // among the siblings.
            if (formind < 0) page.back.Children.Add(form);
            else page.back.Children.Insert(formind, form);
            if (holderind < 0) page.grid.Children.Add(holder);
            else page.grid.Children.Insert(holderind, holder);

            CursorEffect.Set(smiles);
            CursorEffect.Set(hyper);
            CursorEffect.Set(send);
            page.hoverPressed.Set(hyper, e => hyper.Opacity = 0.8, e => hyper.Opacity = 1, e => hyper.Opacity = 0.4);
            page.hoverPressed.Set(smiles, e => smiles.Opacity = 0.8, e => smiles.Opacity = 1, e => smiles.Opacity = 0.4);

            // The first focus opens the full form; CheckAttachs then measures it.
            boxer.GotFocus += (o, e) =>
            {
                // The guard skips a form that is already full or has been replaced by a later
                // CreateForm.
                if (page.fullform || page.form != form) return;
                page.fullform = true;
                bottom.Visibility = Visibility.Visible;
                CheckAttachs(page);
                GoUpdateForm(form, page, true);
            };
            boxer.TextChanged += (o, e) =>
            {
                // Until the first focus the form stays compact, so typing does not resize it.
                if (!page.fullform || page.form != form) return;
                CheckAttachs(page);
                GoUpdateForm(form, page, true);
            };
            // Enter sends; the box takes no line breaks.
            boxer.KeyDown += (o, e) =>
            {
                if (e.Key != VirtualKey.Enter) return;
                e.Handled = true;
                Send(page);
            };
            // Pastes go to EmojiTextBox.Pasted with the attachment panel, the page and the box.
            boxer.Paste += (o, e) => EmojiTextBox.Pasted(attachs, null, page, e, page.hoverPressed, null, boxer);
            smiles.Tapped += (o, e) =>
            {
                e.Handled = true;
                OpenSmiles(page, null);
            };
            hyper.Tapped += (o, e) =>
            {
                e.Handled = true;
                Attach(page);
            };
            send.Click += (o, e) => Send(page);

            // First layout pass, with the compact form.
            GoUpdateForm(form, page);
        }

        /// <summary>
        /// Offers a photo or a document (two at most): files and camera shots are uploaded into the
        /// form, while the user's own photos and documents are picked on the picker page, whose
        /// choices come back in picker_obj when the viewer shows again.
        /// </summary>
        private static async void Attach(MediaViewPage page)
        {
            // Two attachments is the limit, so a full panel ignores the link.
            if (page.attachs.Children.Count >= 2) return;
            // A dismissed menu gives null; otherwise element 1 of the result is the chosen value,
            // such as "photo".
            var kind = await SelectionMenu.ShowAsync(page.hyper, new Dictionary<string, string> { { Localizations.Photo_, "photo" }, { Localizations.Document, "doc" } });
            if (kind == null) return;
            // A photo offers disk, camera or the user's photos; a document offers disk or the
            // user's documents.
            var sources = kind[1] == "photo"
                ? new Dictionary<string, string> { { Localizations.FromDisk, "photo_file" }, { Localizations.FromCamera, "camera_file" }, { Localizations.FromPhotos, "photo" } }
                : new Dictionary<string, string> { { Localizations.FromDisk, "doc_file" }, { Localizations.FromDocs, "doc" } };
            var att = (await SelectionMenu.ShowAsync(page.hyper, sources))?[1];
            if (att == null) return;

            // Only sources ending in "_file" upload directly. "camera_file" uploads as a photo
            // with the camera flag set, and "photo_file" as a photo without it.
            if (att.EndsWith("_file"))
            {
                PublishingAttach.FileUploader(att == "doc_file" ? "doc" : "photo", page.hoverPressed, page.attachs, API.UserId, new Grid(), page.boxer,
                    new Button(), page, page, att == "camera_file", true, false, page.viewer);
                return;
            }

            // picker_obj is emptied first so that leftovers from an earlier pick are not added
            // again. The picker is told how many slots remain, for example 2 - 1 = 1.
            page.picker_obj = new List<Grid>();
            page.GoToPage(typeof(PickerPage), new object[] { att, page, 2 - page.attachs.Children.Count, true });
            // GoToPage shows the viewer again once the picker has gone back.
            await Task.Delay(200);
            // Polls every 100 ms until the viewer's popup is open again, and stops if the page is
            // no longer the current one.
            while (page.is_actual_page && !page.popupp.IsOpen)
                await Task.Delay(100);
            if (!page.is_actual_page) return;

            // The Where runs lazily, so the count is checked again before each item. An item whose
            // Tag matches an attachment already there is skipped. With one attachment present and
            // two new picks, only the first pick is added.
            foreach (var picked in page.picker_obj.Where(p => page.attachs.Children.Count < 2 && !page.attachs.Children.OfType<Grid>().Any(a => (string)a.Tag == (string)p.Tag)))
            {
                page.attachs.Children.Add(picked);
                // Removing an attachment resizes the form the same way adding one does.
                PublishingAttach.AddAttachRemove(picked, () =>
                {
                    page.attachs.Children.Remove(picked);
                    CheckAttachs(page);
                    GoUpdateForm(page.form, page, true);
                }, page.hoverPressed, true);
            }
            // Focus goes back to the box; if the form is still compact, its GotFocus handler opens
            // the full form.
            page.boxer.Focus(FocusState.Programmatic);
            CheckAttachs(page);
            GoUpdateForm(page.form, page, true);
        }
    }
}
