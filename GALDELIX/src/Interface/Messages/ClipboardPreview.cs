using System;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Publishing;
using Windows.ApplicationModel.DataTransfer;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Interface.Messages
{
    /// <summary>
    /// A picture on the clipboard, shown before it goes into the message being written: it is
    /// attached (uploaded as a photo) or left out.
    /// </summary>
    public sealed class ClipboardPreview
    {
        /// <summary>
        /// What a paste into the input box (which holds text) does with the clipboard: 0 an
        /// ordinary paste (no picture), 1 a picture while the box holds text, which is shown first
        /// so it is not attached by mistake, 2 a picture pasted into an empty box, attached at once.
        /// </summary>
        public static Task<int> ShowCanPreview(string text)
        {
            if (!Clipboard.GetContent().Contains(StandardDataFormats.Bitmap))
                return Task.FromResult(0);
            return Task.FromResult(string.IsNullOrWhiteSpace(text) ? 2 : 1);
        }

        /// <summary>
        /// Shows the picture over the messages page on screen; Attach uploads it into the page's
        /// attachments. Ends when the preview closes.
        /// </summary>
        public async Task ShowAsync()
        {
            var page = StaticObjects.RootFrame.CurrentPage.Page as MessagesPage;
            if (page == null)
                return;
            var content = Clipboard.GetContent();
            if (!content.Contains(StandardDataFormats.Bitmap))
                return;

            // The picture goes through a PNG file, which both the preview and the upload read.
            var reference = await content.GetBitmapAsync();
            var file = await ApplicationData.Current.TemporaryFolder.CreateFileAsync("file.png", CreationCollisionOption.GenerateUniqueName);
            using (var input = await reference.OpenReadAsync())
            using (var output = await file.OpenAsync(FileAccessMode.ReadWrite))
            {
                var decoder = await BitmapDecoder.CreateAsync(input);
                var pixels = await decoder.GetPixelDataAsync();
                var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, output);
                encoder.SetPixelData(decoder.BitmapPixelFormat, BitmapAlphaMode.Ignore, decoder.OrientedPixelWidth, decoder.OrientedPixelHeight, decoder.DpiX, decoder.DpiY, pixels.DetachPixelData());
                await encoder.FlushAsync();
            }
            var picture = new BitmapImage();
            using (var stream = await file.OpenReadAsync())
                await picture.SetSourceAsync(stream);

            var closed = new TaskCompletionSource<bool>();
            var popup = new AdvancedPopup { IsLightDismissEnabled = true, ChildTransitions = new TransitionCollection { new PopupThemeTransition { FromVerticalOffset = 5 } } };
            var grid = new Grid();
            grid.Children.Add(new TextBlock { Text = Localizations.Attach, Margin = new Thickness(20, 21, 20, 0), CharacterSpacing = 10, FontSize = 21.333, Foreground = Brushes.VK_46_48_51, FontWeight = FontWeights.Light });
            grid.Children.Add(new Image { Source = picture, Stretch = Stretch.Uniform, MaxHeight = 300, MaxWidth = 400, Margin = new Thickness(20, 62, 20, 72) });
            var attach = new Button { Content = Localizations.Attach, Margin = new Thickness(17, 0, 17, 17), Height = 38, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Style = (Style)Application.Current.Resources["QButtonStyle"] };
            var cancel = new Button { Content = Localizations.Cancel, Margin = new Thickness(17, 0, 17, 17), Height = 38, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, Style = (Style)Application.Current.Resources["ButtonStyle"] };
            grid.Children.Add(attach);
            grid.Children.Add(cancel);
            CursorEffect.Set(attach);
            CursorEffect.Set(cancel);
            attach.Click += (o, e) =>
            {
                popup.IsOpen = false;
                // At most ten attachments go with a message.
                if (page.atts.Children.Count < 10)
                    PublishingAttach.FileUploader("photo", page.hoverPressed, page.atts, API.UserId, new Grid(), new TextBox(), new Button(), null, page, false, false, true, page.atts_cont, file);
            };
            cancel.Click += (o, e) => popup.IsOpen = false;
            popup.Closed += (o, e) => closed.TrySetResult(true);
            popup.Child = new Border { BorderBrush = Brushes.VK_58_72_89, BorderThickness = new Thickness(2), Background = Brushes.VK_White, Child = grid };
            popup.IsOpen = true;
            popup.Child.UpdateLayout();
            popup.Margin = new Thickness((StaticObjects.Window.Width - popup.Child.ActualWidth) / 2, (StaticObjects.Window.Height - popup.Child.ActualHeight) / 2, 0, 0);
            await closed.Task;
        }
    }
}
