/*
 * Builds text elements in Brushes.VK_71_116_168 by default: a Hyperlink holding one Run, and a
 * styled TextBlock whose hover and press effects are wired through HoverPressed.Set.
 */
using System;
using GALDELIX.Common.Core;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Helpers;
using Windows.UI.Xaml.Documents;
using Windows.UI.Core;
using Windows.UI.Text;

namespace GALDELIX.Common.Controls
{
    public static class InTextLink  
    {
        /// <summary>
        /// A null brush falls back to the default link brush; the text goes in as a single Run.
        /// </summary>
        public static Hyperlink GetContainer(String text, SolidColorBrush brush = null)
        {
            Hyperlink a_text = new Hyperlink()
            {
                Foreground = brush ?? Brushes.VK_71_116_168,
            };

            a_text.Inlines.Add(new Run()
            {
                Text = text,
            });

            return a_text;
        }

        public static TextBlock GetBlock(String text)
        {
            TextBlock btext = new TextBlock()
            {
                Text = text,
                IsColorFontEnabled = false,
                Foreground = Brushes.VK_71_116_168,
                TextTrimming = TextTrimming.CharacterEllipsis,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };

            // Hover sets opacity 0.8 and a hand cursor, leaving restores 1.0 and the arrow, and
            // pressing sets 0.4. Each step is skipped when the block's SelectionHighlightColor is
            // black, which lets a caller turn the effect off.
            new HoverPressed().Set(btext,
                (e) =>
                {
                    if (((TextBlock)e).SelectionHighlightColor.Color != Brushes.VK_Black.Color)
                    {
                        e.Opacity = 0.8;
                        Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Hand, 1);
                    }
                }, (e) =>
                {
                    if (((TextBlock)e).SelectionHighlightColor.Color != Brushes.VK_Black.Color)
                    {
                        e.Opacity = 1.0;
                        Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
                    }
                }, (e) =>
                {
                    if (((TextBlock)e).SelectionHighlightColor.Color != Brushes.VK_Black.Color)
                        e.Opacity = 0.4;
                    // Runs on every press, whether or not the opacity step was skipped.
                    Helpers.TiltEffect.ClearCurrent();
                });

            return btext;
        }
    }
}
