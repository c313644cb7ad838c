/*
 * Runs per-element lists of callbacks on pointer enter, exit and press, and tracks in the static
 * Current the element last entered or pressed. Set keeps three lists in the element's Resources
 * and hooks the pointer events only on the first call for that element, so later calls just append
 * callbacks. Before an enter or exit, Worker runs the previous Current's exit callbacks, and
 * ClearCurrent does the same from outside. Remove clears Current if needed, unhooks the events and
 * drops the lists.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;

namespace GALDELIX.Common.Helpers
{
    public sealed class HoverPressed
    {
        public static FrameworkElement Current;

        /// <summary>
        /// Press and release are hooked only when the first call for an element passes pressed;
        /// later calls only add to the lists.
        /// </summary>
        public void Set(FrameworkElement e, Action<FrameworkElement> entered, Action<FrameworkElement> exited, Action<FrameworkElement> pressed = null)
        {
            if (!e.Resources.ContainsKey("HoverPressed_Entered"))
            {
                e.Resources.Add("HoverPressed_Entered", new List<Action<FrameworkElement>>());
                e.Resources.Add("HoverPressed_Exited", new List<Action<FrameworkElement>>());
                e.Resources.Add("HoverPressed_Pressed", new List<Action<FrameworkElement>>());

                e.PointerEntered += EOnPointerEntered;
                if (pressed != null)
                {
                    // A release goes through the enter path again, so after a press the element
                    // returns to its hovered callbacks and becomes Current.
                    e.PointerReleased += EOnPointerEntered;
                    e.PointerPressed += EOnPointerPressed;
                }

                e.PointerExited += EOnPointerExited;
                e.PointerCaptureLost += EOnPointerExited;
                e.PointerCanceled += EOnPointerExited;
            }

            if (entered != null)
                ((List<Action<FrameworkElement>>)e.Resources["HoverPressed_Entered"]).Add(entered);
            if (exited != null)
                ((List<Action<FrameworkElement>>)e.Resources["HoverPressed_Exited"]).Add(exited);
            if (pressed != null)
                ((List<Action<FrameworkElement>>)e.Resources["HoverPressed_Pressed"]).Add(pressed);
        }

        private static void EOnPointerEntered(object sender, PointerRoutedEventArgs e)
        {
            Worker((FrameworkElement)sender, "HoverPressed_Entered");
        }

        private static void EOnPointerExited(object sender, PointerRoutedEventArgs e)
        {
            Worker((FrameworkElement)sender, "HoverPressed_Exited");
        }

        private static void EOnPointerPressed(object sender, PointerRoutedEventArgs e)
        {
            Worker((FrameworkElement)sender, "HoverPressed_Pressed");
        }

        /// <summary>
        /// Current is cleared first so its exit callbacks still find their list before the
        /// resources are removed.
        /// </summary>
        public void Remove(FrameworkElement e,bool from_cursor=false)
        {
            if (Current != null && Current == e)
                ClearCurrent();

            e.PointerEntered -= EOnPointerEntered;
            e.PointerReleased -= EOnPointerEntered;
            e.PointerExited -= EOnPointerExited;
            e.PointerCaptureLost -= EOnPointerExited;
            e.PointerCanceled -= EOnPointerExited;
            e.PointerPressed -= EOnPointerPressed;

            e.Resources.Remove("HoverPressed_Entered");
            e.Resources.Remove("HoverPressed_Exited");
            e.Resources.Remove("HoverPressed_Pressed");
        }

        private static void Worker(FrameworkElement e, string mode)
        {
            // A press skips the clearing, so pressing the current element keeps it current without
            // running its exit callbacks.
            if (Current != null && mode!= "HoverPressed_Pressed")
                ClearCurrent();

            // After an exit, ClearCurrent has already left Current null, and it stays so.
            if (mode != "HoverPressed_Exited")
                Current = e;

            foreach (var x in ((List<Action<FrameworkElement>>)e.Resources[mode]))
                x(e);
        }

        public static void ClearCurrent()
        {
            if (Current == null)
                return;
            // Any exception from the lookup or a callback is ignored, so Current is still reset to
            // null.
            try
            {
                foreach (var x in ((List<Action<FrameworkElement>>)Current.Resources["HoverPressed_Exited"]))
                    x(Current);
            }
            catch { }
            Current = null;
        }
    }
}
