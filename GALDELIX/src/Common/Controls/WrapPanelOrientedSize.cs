/*
 * Holds a size as a length along the wrap orientation (Direct) and across it (Indirect), with
 * Width and Height mapped onto them by orientation: for Horizontal, Width is Direct and Height
 * Indirect; for Vertical the roles swap.
 */
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Controls
{
    public struct WrapPanelOrientedSize
    {
        /// <summary>
        /// Fixed at construction; a default instance carries the enum's zero value, Vertical.
        /// </summary>
        readonly Orientation _orientation;
        double _direct;
        double _indirect;

        Orientation Orientation => _orientation;

        public double Direct
        {
            get => _direct;
            set => _direct = value;
        }
        public double Indirect
        {
            get => _indirect;
            set => _indirect = value;
        }

        public double Width
        {
            get
            {
                return (Orientation == Orientation.Horizontal) ? Direct : Indirect;
            }

            set
            {
                if (Orientation == Orientation.Horizontal)
                    Direct = value;
                else
                    Indirect = value;
            }
        }

        public double Height
        {
            get
            {
                return (Orientation == Orientation.Vertical) ? Direct : Indirect;
            }

            set
            {
                if (Orientation == Orientation.Vertical)
                    Direct = value;
                else
                    Indirect = value;
            }
        }

        public WrapPanelOrientedSize(Orientation orientation)
            : this(orientation, 0, 0) { }

        public WrapPanelOrientedSize(Orientation orientation, double width, double height)
        {
            _orientation = orientation;
            // A struct constructor must assign every field before the Width and Height setters can
            // run on this; with Vertical, width 10 and height 20 end as Direct 20 and Indirect 10.
            this._direct = 0;
            this._indirect = 0;
            Width = width;
            Height = height;
        }
    }
}
