using System;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.System;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace GALDELIX.Interface.Messages
{
    /// <summary>
    /// Editing one's own message from the input box (F6, or Up while the box is empty). The API
    /// this client uses has no edit method, so an edit replaces the message: the page sends the
    /// new text as usual and the old message is deleted once it went. The note above the box
    /// (page.note_remover) shows the edit and cancels it.
    /// </summary>
    public sealed class MessagesEdit
    {
        readonly MessagesPage page;

        /// <summary>
        /// The message being edited.
        /// </summary>
        public readonly MessagesMessage message;

        /// <summary>
        /// Whether the item holds a message that can be edited: one's own, sent, and (unless
        /// any_age) not older than a day.
        /// </summary>
        public readonly bool CanEdit;

        public MessagesEdit(MessagesPage pg, ItemsViewItem item, bool any_age)
        {
            page = pg;
            message = item?.Content as MessagesMessage;
            if (message == null || message.id == 0)
                return;
            var tag = (object[])message.Tag;
            CanEdit = (int)tag[4] == 1 && (any_age || DateTime.Now - (DateTime)tag[1] < TimeSpan.FromDays(1));
            if (!CanEdit)
                return;

            page.note_remover.Show(this);
            // Added after the page's own handlers, so it runs once the page has sent the text.
            page.boxer.KeyDown += Boxer_KeyDown;
        }

        private void Boxer_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            // The page clears the box when it sends, so an Enter that leaves it empty sent the
            // new text; Escape gives the edit up.
            if (e.Key == VirtualKey.Enter && page.boxer.Text == "")
                Finish(true);
            else if (e.Key == VirtualKey.Escape && page.note_remover.PreventBack)
            {
                e.Handled = true;
                Finish(false);
            }
        }

        /// <summary>
        /// Ends the edit; replaced deletes the old message, whose new text was just sent.
        /// </summary>
        public async void Finish(bool replaced)
        {
            page.boxer.KeyDown -= Boxer_KeyDown;
            page.note_remover.Hide(this);
            if (!replaced)
                return;
            try
            {
                await API.messages.delete(message.id.ToString());
            }
            catch { }
        }
    }

    /// <summary>
    /// The note above the input box while a message is edited: the edited text and a button that
    /// cancels the edit. While PreventBack is set (an edit is open), Escape in the box cancels the
    /// edit instead of reaching the page.
    /// </summary>
    public sealed class MessagesEditNote : Grid
    {
        readonly MessagesPage page;
        readonly TextBlock text;
        MessagesEdit edit;

        public bool PreventBack;

        /// <summary>
        /// Fades the note out; the page keeps it as its "hider" resource.
        /// </summary>
        public readonly Storyboard hider = new Storyboard();

        public MessagesEditNote(MessagesPage pg)
        {
            page = pg;
            Visibility = Visibility.Collapsed;
            Margin = new Thickness(225, 0, 215, 8);
            Children.Add(new Border { Width = 2, HorizontalAlignment = HorizontalAlignment.Left, Background = Brushes.VK_93_128_168 });
            Children.Add(new TextBlock { Text = Localizations.Edit, Margin = new Thickness(10, 0, 40, 0), FontSize = 12, CharacterSpacing = 20, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_71_116_168 });
            Children.Add(text = new TextBlock { Margin = new Thickness(10, 17, 40, 0), FontSize = 14.667, CharacterSpacing = 20, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_46_48_51, TextTrimming = TextTrimming.CharacterEllipsis, IsColorFontEnabled = false });
            var remover = new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/removeAttachment"), HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Opacity = 0.6 };
            Children.Add(remover);
            remover.Tapped += (o, e) =>
            {
                e.Handled = true;
                if (edit != null)
                    edit.Finish(false);
            };
            page.hoverPressed.Set(remover, e => remover.Opacity = 0.8, e => remover.Opacity = 0.6, e => remover.Opacity = 1);
            CursorEffect.Set(remover);

            var fade = new DoubleAnimation { To = 0, Duration = new Duration(TimeSpan.FromMilliseconds(200)) };
            Storyboard.SetTarget(fade, this);
            Storyboard.SetTargetProperty(fade, "Opacity");
            hider.Children.Add(fade);
            hider.Completed += (o, e) =>
            {
                if (edit == null)
                    Visibility = Visibility.Collapsed;
            };
        }

        /// <summary>
        /// Shows the note for an edit, ending an edit that was open before.
        /// </summary>
        public void Show(MessagesEdit e)
        {
            if (edit != null)
                edit.Finish(false);
            edit = e;
            hider.Stop();
            // A new conversation clears the notes above the box.
            if (Parent == null)
                page.messages_widget.Children.Add(this);
            text.Text = e.message.MessageText;
            Opacity = 1;
            Visibility = Visibility.Visible;
            PreventBack = true;
        }

        /// <summary>
        /// Hides the note when e is the edit it shows.
        /// </summary>
        public void Hide(MessagesEdit e)
        {
            if (edit != e)
                return;
            edit = null;
            PreventBack = false;
            hider.Begin();
        }
    }
}
