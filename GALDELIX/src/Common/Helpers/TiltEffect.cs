/*
 * Adds a press-and-release tilt to a FrameworkElement using the platform's pointer-down and
 * pointer-up theme animations. Set stores one TiltService per element in its Resources under
 * "Tilt", so a second call on the same element adds nothing. On a press, the service plays the
 * down animation and then watches for the pointer leaving, re-entering and being released. OnUp
 * plays the up animation and detaches those handlers. The shared Current lets a new press, or
 * ClearCurrent, release whichever element is still held.
 */
namespace GALDELIX.Common.Helpers
{
    using System;
    using System.Threading.Tasks;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media.Animation;

    public static class TiltEffect
    {
        /// <summary>
        /// Service whose press is still active, or null when none; shared by all elements, so only
        /// one tilt is held at a time.
        /// </summary>
        public static TiltService Current;

        public static void Set(FrameworkElement obj)
        {
            if (obj.Resources.ContainsKey("Tilt"))
                return;

            obj.Resources.Add("Tilt", new TiltService(obj));
        }

        /// <summary>
        /// The flag is consumed by the element's next press, which resets it to true and returns
        /// without tilting.
        /// </summary>
        public static void CancelNext(FrameworkElement obj)
        {
            if (!obj.Resources.ContainsKey("Tilt"))
                return;

            var service = (TiltService)obj.Resources["Tilt"];
            service.CanNext = false;
        }

        public static async void ClearCurrent()
        {
            // Hacky fix to not cancel next page in same frame after pressing back button
            await Task.Delay(1);

            if (Current == null)
                return;

            // OnUp ignores its arguments, so nulls are passed when no pointer event exists.
            Current.OnUp(null, null);
        }

        public sealed class TiltService
        {
            public readonly FrameworkElement Obj;

            public bool CanNext = true;
            readonly Storyboard _pointerUpStoryboard = new Storyboard();
            readonly Storyboard _pointerDownStoryboard = new Storyboard();
            readonly PointerEventHandler _upHandler;
            readonly PointerEventHandler _outHandler;
            readonly PointerEventHandler _overHandler;

            public TiltService(FrameworkElement ob)
            {
                Obj = ob;

                _upHandler = OnUp;
                // When the pointer leaves mid-press, the element springs back, then waits to
                // re-enter and tilt again; the window-level release handler ends the press even if
                // the pointer is let go outside the element.
                _outHandler = (o, e) =>
                {
                    _pointerUpStoryboard.Begin();
                    Obj.AddHandler(UIElement.PointerEnteredEvent, _overHandler, true);
                    Obj.AddHandler(UIElement.PointerReleasedEvent, _upHandler, true);
                    Obj.AddHandler(UIElement.PointerCanceledEvent, _upHandler, true);
                    Window.Current.Content.AddHandler(UIElement.PointerReleasedEvent, _upHandler, true);
                };
                _overHandler = (o, e) =>
                {
                    _pointerDownStoryboard.Begin();
                    // Detaching itself keeps a re-entry from tilting more than once per exit.
                    Obj.RemoveHandler(UIElement.PointerEnteredEvent, _overHandler);
                };

                PointerEventHandler downHandler = (o, e) =>
                {
                    // An earlier press still held is released before this one starts.
                    if (Current != null)
                        Current.OnUp(null, null);

                    if (!CanNext)
                    {
                        CanNext = true;
                        return;
                    }

                    Current = this;

                    _pointerDownStoryboard.Begin();
                    Obj.AddHandler(UIElement.PointerExitedEvent, _outHandler, true);
                    Obj.AddHandler(UIElement.PointerReleasedEvent, _upHandler, true);
                };

                var pointerDownAnimation = new PointerDownThemeAnimation();
                var pointerUpAnimation = new PointerUpThemeAnimation();

                Storyboard.SetTarget(_pointerDownStoryboard, Obj);
                Storyboard.SetTarget(_pointerUpStoryboard, Obj);

                _pointerDownStoryboard.Children.Add(pointerDownAnimation);
                _pointerUpStoryboard.Children.Add(pointerUpAnimation);

                // The true argument makes these handlers run even when a child, such as a button,
                // has already marked the event handled.
                Obj.AddHandler(UIElement.PointerPressedEvent, downHandler, true);
                Obj.AddHandler(UIElement.PointerCaptureLostEvent, _upHandler, true);
                Obj.AddHandler(UIElement.PointerCanceledEvent, _upHandler, true);
            }

            /// <summary>
            /// All routes that end a press lead here, while the pressed handler stays attached for
            /// later presses.
            /// </summary>
            public void OnUp(object sender, PointerRoutedEventArgs e)
            {
                _pointerUpStoryboard.Begin();
                Obj.RemoveHandler(UIElement.PointerExitedEvent, _outHandler);
                Obj.RemoveHandler(UIElement.PointerEnteredEvent, _overHandler);
                Obj.RemoveHandler(UIElement.PointerReleasedEvent, _upHandler);
                Window.Current.Content.RemoveHandler(UIElement.PointerReleasedEvent, _upHandler);
                Current = null;
            }
        }
    }
}
