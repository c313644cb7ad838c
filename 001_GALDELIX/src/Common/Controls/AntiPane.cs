using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Input;
using Windows.UI.Popups;
using Windows.System;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI.Core;
using GALDELIX.Common.Core;
using Windows.Graphics.Display;
using Windows.UI.Xaml.Media.Animation;

namespace GALDELIX.Common.Controls
{
    /// <summary>
    /// A 1x1 transparent button in the top-left corner that exists only to take keyboard focus.
    /// </summary>
    public sealed class AntiPane : Button
    {
        /// <summary>
        /// Holds the last instance built; Run throws if no instance has been created.
        /// </summary>
        public static AntiPane Current;

        public AntiPane()
        {
            Current = this;

            Width = Height = 1;
            Opacity = 0;
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
        }

        public static void Run()
        {
            Current.Focus(FocusState.Programmatic);
        }
    }
}
