/*
 * Shows a hand cursor while the pointer is over an element and an arrow once it leaves, and can
 * hold off a media player's own cursor changes meanwhile. Set makes one handler object per element
 * and keeps it in the element's Resources under "CursorEffect". That key marks the element as
 * done, so repeated Set calls add nothing. Remove uses the stored object to unhook the same
 * delegates, and Check only tests for the key.
 */
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using GALDELIX.Interface.MediaView;

namespace GALDELIX.Common.Helpers
{
    public static class CursorEffect
    {
        /// <summary>
        /// Any change to the attached value calls Set with no player, and Set's resource check
        /// makes repeats harmless.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(TiltEffect),
            new PropertyMetadata(false, (d, e) => Set((FrameworkElement)d)));

        /// <summary>
        /// A single instance serves all four events of one element, and keeping it in Resources
        /// lets Remove unsubscribe the very same delegates.
        /// </summary>
        public class CursorEffectExemplar
        {
            public MediaViewPlayer Player;
            public void OnEntered(object sender, PointerRoutedEventArgs e)
            {
                // While the hand shows, the player is told not to change the cursor, and OnExited
                // hands that back.
                if (Player != null)
                    Player.CanChangeCursor = false;
                var cursor = new CoreCursor(CoreCursorType.Hand, 1);
                Window.Current.CoreWindow.PointerCursor = cursor;
            }

            public void OnExited(object sender, PointerRoutedEventArgs e)
            {
                if(Player != null)
                    Player.CanChangeCursor = true;
                var cursor = new CoreCursor(CoreCursorType.Arrow, 1);
                Window.Current.CoreWindow.PointerCursor = cursor;
            }
        }

        public static bool GetIsEnabled(DependencyObject source)
        {
            return (bool)source.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject source, bool value)
        {
            source.SetValue(IsEnabledProperty, value);
        }

        public static void Set(this FrameworkElement tb, MediaViewPlayer player = null)
        {
            if (tb.Resources.ContainsKey("CursorEffect"))
                return;
            var e = new CursorEffectExemplar {Player = player};

            tb.PointerEntered += e.OnEntered;
            tb.PointerExited += e.OnExited;
            // Lost capture and cancel count as exits, so the arrow comes back even when no
            // PointerExited is raised.
            tb.PointerCaptureLost += e.OnExited;
            tb.PointerCanceled += e.OnExited;

            tb.Resources.Add("CursorEffect", e);
        }

        public static bool Check(FrameworkElement tb)
        {
            return tb.Resources.ContainsKey("CursorEffect");
        }

        public static void Remove(FrameworkElement tb)
        {
            if (!tb.Resources.ContainsKey("CursorEffect"))
                return;

            var e = (CursorEffectExemplar)tb.Resources["CursorEffect"];
            tb.PointerEntered -= e.OnEntered;
            tb.PointerExited -= e.OnExited;
            tb.PointerCaptureLost -= e.OnExited;
            tb.PointerCanceled -= e.OnExited;
            tb.Resources.Remove("CursorEffect");

            // The cursor is reset in case the pointer is still over the element when the effect is
            // removed.
            var cursor = new CoreCursor(CoreCursorType.Arrow, 1);
            Window.Current.CoreWindow.PointerCursor = cursor;
        }
    }
}
