/*
 * A square avatar that tiles up to four pictures inside a Grid. SetImages rebuilds the child
 * BImage controls from the current Height, and GetImages reads their sources back in the order
 * they were added. Source is a single-picture shortcut over both methods, and Additional only
 * changes the border.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using GALDELIX.Common.Core;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// How a ChatAva is drawn besides its pictures.
    /// </summary>
    public enum Additional_Types
    {
        None,
        /// <summary>
        /// Framed by a light line, as it stands on the dark header of a page's bar.
        /// </summary>
        Appbar
    }

    public sealed class ChatAva : Grid
    {
        private Additional_Types additional;
        public Additional_Types Additional
        {
            get { return additional; }
            set
            {
                additional = value;
                // Appbar gives a 2-pixel light frame; None sets the thickness to 0 and clears the
                // brush.
                BorderThickness = new Thickness(value == Additional_Types.Appbar ? 2 : 0);
                BorderBrush = value == Additional_Types.Appbar ? Core.Brushes.VK_White.GetOpacity(26) : null;
            }
        }

        public ChatAva()
        {
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            // Height still holds its NaN default here, so the single empty placeholder image gets
            // automatic size.
            this.SetImages(null, null, null, null);
        }

        public void SetImages(BitmapImage b1, BitmapImage b2, BitmapImage b3, BitmapImage b4)
        {
            // Size is read only at call time, so set Height before calling; changing Height later
            // does not resize existing children.
            var sz = this.Height;
            // Half the side less a 1/50 gap. For example, Height 50 gives Math.Round(25 - 1) = 24,
            // leaving 2 pixels between tiles.
            var sz2 = Math.Round(sz / 2 - sz / 50);
            // Clearing first lets repeated calls replace the tiles instead of stacking them.
            this.Children.Clear();
            // The first null ends the list, so pictures after it are ignored. For example, (b1,
            // null, b3, null) shows only b1.
            if (b1 == null)
            {
                this.Children.Add(new BImage(true) { Height = sz, Width = sz });
            }
            else if (b2 == null)
            {
                this.Children.Add(new BImage(true) { Height = sz, Width = sz, Source = b1 });
            }
            else if (b3 == null)
            {
                this.Children.Add(new BImage(true) { Height = sz, Width = sz2, Source = b1, HorizontalAlignment = HorizontalAlignment.Left });
                this.Children.Add(new BImage(true) { Height = sz, Width = sz2, Source = b2, HorizontalAlignment = HorizontalAlignment.Right });
            }
            else if (b4 == null)
            {
                // Three pictures: b1 takes the full-height left half, and b2 and b3 split the
                // right column top and bottom.
                this.Children.Add(new BImage(true) { Height = sz, Width = sz2, Source = b1, HorizontalAlignment = HorizontalAlignment.Left });
                this.Children.Add(new BImage(true) { Height = sz2, Width = sz2, Source = b2, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top });
                this.Children.Add(new BImage(true) { Height = sz2, Width = sz2, Source = b3, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom });
            }
            else
            {
                this.Children.Add(new BImage(true) { Height = sz2, Width = sz2, Source = b1, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top });
                this.Children.Add(new BImage(true) { Height = sz2, Width = sz2, Source = b2, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top });
                this.Children.Add(new BImage(true) { Height = sz2, Width = sz2, Source = b3, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom });
                this.Children.Add(new BImage(true) { Height = sz2, Width = sz2, Source = b4, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom });
            }
        }

        public void SetImages(BitmapImage[] b)
        {
            // Exactly the first four entries are used, and a shorter array throws.
            this.SetImages(b[0], b[1], b[2], b[3]);
        }

        /// <summary>
        /// The first picture; set, it is shown alone (SetImages with one picture).
        /// </summary>
        public BitmapImage Source
        {
            get { return GetImages()[0]; }
            set { SetImages(value, null, null, null); }
        }

        public BitmapImage[] GetImages()
        {
            // Always four slots, with unused ones left null.
            var b = new BitmapImage[4];
            for (int i = 0; i < this.Children.Count; i++)
            {
                b[i] = ((BImage)this.Children[i]).Source;
            }
            return b;
        }
    }
}
