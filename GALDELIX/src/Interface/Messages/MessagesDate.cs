/*
 * Builds a date separator row for the message list: a grid holding one caption with the day and
 * month, prefixed by Today or Yesterday when those apply and followed by the year when it differs
 * from the current one. The row subscribes to the page's sizechanged event and also sizes itself
 * once during construction, so its width follows the window.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.Messages
{
    public sealed class MessagesDate : Grid
    {
        readonly MessagesPage page;

        public MessagesDate(DateTime date, bool add_h, Common.Helpers.ConvId mes, MessagesPage pg)
        {
            page = pg;

            // Chat conversations get a left inset 10 pixels wider than other conversation types.
            Margin = new Thickness(mes.Type != Common.Helpers.ConvType.Chat ? 36 : 46, 4, 0, 4);
            VerticalAlignment = VerticalAlignment.Top;

            // Format "m" is the culture's month-day pattern; for an earlier year the year is
            // joined with ", " unless Lang is "en", where a single space is used.
            string time = DateTime.Now.Year == date.Year ? date.ToString("m") : date.ToString("m") + (Common.Core.API.Lang != "en" ? ", " : " ") + date.Year;

            Children.Add(new TextBlock
            {
                FontSize = 12,
                CharacterSpacing = 20,
                FontWeight = Windows.UI.Text.FontWeights.SemiBold,
                Foreground = Common.Core.Brushes.VK_139_143_148,
                Text = (date.Date == DateTime.Now.Date ? Common.Core.Localizations.Today + ", " : (date.Date == DateTime.Now.Date.AddDays(-1) ? Common.Core.Localizations.Yesterday + ", " : "")) + time,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(10, add_h ? 10 : 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left
            });

            page.sizechanged += Sizechanged;
            // The handler ignores its arguments, so calling it with nulls applies the first width
            // right away.
            Sizechanged(null, null);
        }

        void Sizechanged(object sender, System.EventArgs e)
        {
            double widthapp = Common.Core.StaticObjects.Window.ContentWidth - page.conv_cont.Width + (page.MessageId.Type == Common.Helpers.ConvType.Chat ? 26 : 0);
            if (Common.Core.StaticObjects.Window.ContentWidth <= 920)
                widthapp += page.conv_cont.Width;

            double width = widthapp - page.boxer.Margin.Left - page.boxer.Margin.Right + 4;
            double chat_width = width - 30;

            // A negative result leaves the previous Width in place.
            if (width < 0 || chat_width < 0) return;

            Width = page.MessageId.Type != Common.Helpers.ConvType.Chat ? width : chat_width;
        }
    }
}
