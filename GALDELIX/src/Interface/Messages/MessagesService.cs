/*
 * Builds one of two row kinds for the message list from an optional paragraph: with no paragraph
 * it is a "new messages" divider (two lines around a caption and icon, with NewMessages set), and
 * with a paragraph it is a rich-text service line whose side lines are transparent. Like the date
 * row, it hooks the page's sizechanged event and sizes itself once on construction. The Message
 * property looks up the page's item list to find the first message row after this one.
 */
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;

namespace GALDELIX.Interface.Messages
{
    public sealed class MessagesService : Grid
    {
        readonly MessagesPage page;
        public readonly bool NewMessages;
        public MessagesService(Paragraph mes, MessagesPage pg)
        {
            page = pg;

            // A null paragraph marks this row as the new-messages divider.
            NewMessages = mes == null;

            VerticalAlignment = VerticalAlignment.Top;
            Margin = new Thickness(0, 9, 0, 0);

            // Four columns: two star-sized sides share the leftover width equally, so the caption
            // and icon in the auto columns stay centred between the lines.
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Border left_border = new Border
            {
                Height = 2,
                BorderThickness = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                BorderBrush = Common.Core.Brushes.VK_232_233_235
            };

            FrameworkElement messages = new TextBlock
            {
                Text = Common.Core.Localizations.NewMessages,
                Foreground = Common.Core.Brushes.VK_139_143_148,
                FontSize = 12,
                CharacterSpacing = 20,
                FontWeight = Windows.UI.Text.FontWeights.SemiBold,
                Margin = new Thickness(6, 6, 6, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,
                TextWrapping = TextWrapping.WrapWholeWords,
                LineHeight = 20
            };

            FrameworkElement image = new Image
            {
                Stretch = Windows.UI.Xaml.Media.Stretch.None,
                Source = (Windows.UI.Xaml.Media.ImageSource)Common.Core.ImagesCache.Get("Others/newMessages", false),
                Margin = new Thickness(-2, 0, 7, 0)
            };

            Border right_border = new Border
            {
                Height = 2,
                BorderThickness = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                BorderBrush = Common.Core.Brushes.VK_232_233_235
            };

            // A given paragraph replaces the caption with a rich text block that shows it,
            // indented 102 pixels from the left.
            if (mes != null)
            {
                messages = new RichTextBlock
                {
                    Foreground = Common.Core.Brushes.VK_139_143_148,
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = Windows.UI.Text.FontWeights.SemiLight,
                    Margin = new Thickness(102, 9, 0, 0),
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    IsTextSelectionEnabled = false,
                    IsColorFontEnabled = false,
                    TextWrapping = TextWrapping.WrapWholeWords,
                    LineHeight = 20,
                    TextAlignment = TextAlignment.Left,
                    HorizontalAlignment = HorizontalAlignment.Left
                };

                left_border.BorderBrush = right_border.BorderBrush = Common.Core.Brushes.VK_Transparent;
                Children.Remove(image);

                ((RichTextBlock)messages).Blocks.Add(mes);

                // With no column definitions the grid has one implicit column, and Grid clamps the
                // indices set below to it, so all children share that column.
                ColumnDefinitions.Clear();
            }

            Grid.SetColumn(left_border, 0);
            Grid.SetColumn(messages, 1);
            Grid.SetColumn(image, 2);
            Grid.SetColumn(right_border, 3);

            Children.Add(left_border);
            Children.Add(messages);

            // The icon is added only for the divider form.
            if (mes == null) Children.Add(image);

            Children.Add(right_border);

            page.sizechanged += Sizechanged;
            Sizechanged(null, null);
        }

        /// <summary>
        /// The message this row stands before in the page's list (the first message below it), or
        /// null when none follows.
        /// </summary>
        public MessagesMessage Message
        {
            get
            {
                var items = page.items_body.ItemsCollection;
                // FindIndex yields -1 when this row is not in the list, which makes the property
                // null.
                int index = items.FindIndex(i => i.Content == this);
                // Skip moves past this row itself, and OfType passes over any rows that are not
                // messages.
                return index < 0 ? null : items.Skip(index + 1).Select(i => i.Content).OfType<MessagesMessage>().FirstOrDefault();
            }
        }

        void Sizechanged(object sender, System.EventArgs e)
        {
            // Example: ContentWidth 1200, conv_cont.Width 320, a chat: 1200 - 320 + 26 = 906; as
            // 1200 is over 920 nothing is added back. With boxer margins 20 and 20, width = 906 -
            // 40 + 4 = 870 and chat_width = 840.
            double widthapp = Common.Core.StaticObjects.Window.ContentWidth - page.conv_cont.Width + (page.MessageId.Type == Common.Helpers.ConvType.Chat ? 26 : 0);
            // At 920 or narrower the conversation column width is added back, cancelling the
            // subtraction above.
            if (Common.Core.StaticObjects.Window.ContentWidth <= 920)
                widthapp += page.conv_cont.Width;

            double width = widthapp - page.boxer.Margin.Left - page.boxer.Margin.Right + 4;
            double chat_width = width - 30;

            if (width < 0 || chat_width < 0) return;

            // Non-chat rows take 12 pixels more than the date row computes; in the example above a
            // non-chat row would get 870 + 12 = 882, and a chat row 840.
            Width = page.MessageId.Type != Common.Helpers.ConvType.Chat ? width + 12 : chat_width;
        }
    }
}
