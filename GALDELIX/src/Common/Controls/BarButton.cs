using GALDELIX.Common.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// Button of an AdvancedBar: Content is the Segoe UI Symbol glyph and Tag the label written
    /// under it. Column places the button in the bar, 100 units to a column, so a page moves a
    /// button into the place of one it hides (not in a StackPanel, which places it itself).
    /// </summary>
    public sealed class BarButton : Button
    {
        private const int ColumnWidth = 100;
        private int column;

        public BarButton()
        {
            Width = ColumnWidth;
            Height = 88;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Background = Brushes.VK_Transparent;
            BorderThickness = new Thickness(0);
            Padding = new Thickness(0);

            Loaded += (o, e) => Build();
        }

        public int Column
        {
            get { return column; }
            set
            {
                column = value;
                // A StackPanel already stands its buttons side by side: there the column moves
                // nothing.
                if (!(Parent is StackPanel))
                    Margin = new Thickness(value * ColumnWidth, Margin.Top, Margin.Right, Margin.Bottom);
            }
        }

        /// <summary>
        /// Dims the button while it is disabled.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            Opacity = enabled ? 1 : 0.4;
        }

        /// <summary>
        /// Turns the glyph and the label into the button's face once, when it first shows.
        /// </summary>
        private void Build()
        {
            var glyph = Content as string;
            if (glyph == null)
                return;

            var face = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center };
            face.Children.Add(new TextBlock { Text = glyph, FontFamily = StaticObjects.SegoeUISymbol, FontSize = 20, Foreground = Brushes.VK_58_72_89, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 14, 0, 0) });
            face.Children.Add(new TextBlock { Text = Tag as string ?? "", FontSize = 12, FontWeight = FontWeights.SemiLight, Foreground = Brushes.VK_58_72_89, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(4, 8, 4, 0) });
            Content = face;
        }
    }
}
