using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

// Kept in GALDELIX.Interface so the news, feedback, messages and media-view code that lays out
// photo blocks reaches it without a using of its own.
namespace GALDELIX.Interface
{
    /// <summary>
    /// Lays out a photo block: every tile of the grid carries its photo's own size in MaxWidth and
    /// MaxHeight, and the grid's MaxWidth and MaxHeight are the room the block may take.
    /// </summary>
    public static class PhotosContainer
    {
        /// <summary> Gap between tiles, in both directions. </summary>
        private const double Gap = 4;

        /// <summary>
        /// One tile is scaled down to fit, never up. Several tiles are split into rows of at most
        /// three, each row as tall as makes its tiles fill the block's width at their own aspect
        /// ratio; if the rows are then too tall together, every row shrinks by the same factor.
        /// For example, two square photos in a 470 block give two 233 x 233 tiles side by side.
        /// </summary>
        public static void Calculate(Grid photos)
        {
            List<FrameworkElement> tiles = photos.Children.OfType<FrameworkElement>().ToList();
            if (tiles.Count == 0) return;

            double width = IsSize(photos.MaxWidth) ? photos.MaxWidth : 470;
            double height = IsSize(photos.MaxHeight) ? photos.MaxHeight : width;
            double[] ratios = tiles.Select(t => IsSize(t.MaxWidth) && IsSize(t.MaxHeight) ? t.MaxWidth / t.MaxHeight : 1).ToArray();

            if (tiles.Count == 1)
            {
                FrameworkElement tile = tiles[0];
                double w = IsSize(tile.MaxWidth) ? Math.Min(tile.MaxWidth, width) : width;
                double h = w / ratios[0];
                if (h > height)
                {
                    h = height;
                    w = h * ratios[0];
                }
                Place(tile, 0, 0, w, h);
                photos.Width = Math.Round(w);
                photos.Height = Math.Round(h);
                return;
            }

            // Rows are filled as evenly as possible, the fuller rows last: 4 gives 2 + 2, 5 gives
            // 2 + 3, 7 gives 2 + 2 + 3.
            int rows_count = (tiles.Count + 2) / 3;
            var rows = new List<int[]>();
            int start = 0;
            for (int r = 0; r < rows_count; r++)
            {
                int in_row = (tiles.Count - start) / (rows_count - r);
                rows.Add(Enumerable.Range(start, in_row).ToArray());
                start += in_row;
            }

            double[] row_heights = rows.Select(row => (width - Gap * (row.Length - 1)) / row.Select(i => ratios[i]).Sum()).ToArray();
            double total = row_heights.Sum() + Gap * (rows.Count - 1);
            double scale = total > height ? (height - Gap * (rows.Count - 1)) / row_heights.Sum() : 1;

            double top = 0, max_width = 0;
            for (int r = 0; r < rows.Count; r++)
            {
                double h = row_heights[r] * scale;
                double left = 0;
                foreach (int i in rows[r])
                {
                    double w = h * ratios[i];
                    Place(tiles[i], left, top, w, h);
                    left += w + Gap;
                }
                max_width = Math.Max(max_width, left - Gap);
                top += h + Gap;
            }
            photos.Width = Math.Round(max_width);
            photos.Height = Math.Round(top - Gap);
        }

        private static bool IsSize(double value) => !double.IsInfinity(value) && !double.IsNaN(value) && value > 0;

        private static void Place(FrameworkElement tile, double left, double top, double width, double height)
        {
            tile.HorizontalAlignment = HorizontalAlignment.Left;
            tile.VerticalAlignment = VerticalAlignment.Top;
            tile.Width = Math.Floor(width);
            tile.Height = Math.Floor(height);
            tile.Margin = new Thickness(Math.Round(left), Math.Round(top), 0, 0);
        }
    }
}
