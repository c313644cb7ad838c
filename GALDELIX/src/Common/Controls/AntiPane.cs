using System;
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

        /// <summary>
        /// Takes the focus off the page onto the sink. A screen may swap in its own action while
        /// it is open (see Blackout); Build puts the plain one back.
        /// </summary>
        public static Action Run = TakeFocus;

        internal static void TakeFocus()
        {
            Current.Focus(FocusState.Programmatic);
        }

        /// <summary>
        /// Takes the sink out of the window's root grid.
        /// </summary>
        public static void Close()
        {
            if (Current != null && Current.Parent is Panel parent)
                parent.Children.Remove(Current);
        }

        /// <summary>
        /// Puts a new sink on top of the window's root grid, with the plain Run.
        /// </summary>
        public static void Build()
        {
            StaticObjects.root.Children.Add(new AntiPane());
            Run = TakeFocus;
        }
    }

    /// <summary>
    /// The Run of a screen that lies over the window: it takes the focus onto the sink as ever, and
    /// when the sink itself is then pressed (Enter or Space while it holds the focus) the screen's
    /// action runs and the plain Run comes back.
    /// </summary>
    public sealed class Blackout
    {
        private readonly Action<object> onTap;
        private bool armed;

        public Blackout(Action<object> onTap)
        {
            this.onTap = onTap;
        }

        public void BlackoutAction()
        {
            var sink = AntiPane.Current;
            sink.Focus(FocusState.Programmatic);
            if (armed)
                return;

            armed = true;
            RoutedEventHandler pressed = null;
            pressed = (o, e) =>
            {
                sink.Click -= pressed;
                AntiPane.Run = AntiPane.TakeFocus;
                onTap(this);
            };
            sink.Click += pressed;
        }
    }
}
