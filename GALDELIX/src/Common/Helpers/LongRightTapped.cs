/*
 * Raises Holding for a touch or pen press held 500 ms, or for a mouse right-tap. A non-mouse press
 * starts the timer and hooks OnUp, so an early release, exit, cancel or capture loss stops it. A
 * tick stops the timer, raises Holding with the press args, releases TiltEffect.Current and sets a
 * flag so the Tapped after the hold is marked handled. Mouse holds bypass the timer and are raised
 * straight from RightTapped.
 */
using System;
using Windows.Devices.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;

namespace GALDELIX.Common.Helpers
{
    public sealed partial class LongRightTapped
    {
        private readonly FrameworkElement _element;
        private readonly DispatcherTimer _timer;
        public event RoutedEventHandler Holding = delegate { };

        public LongRightTapped(FrameworkElement element)
        {
            // This local is shared by the Tapped, PointerPressed and Tick closures.
            bool _holdingRaised = false;
            PointerRoutedEventArgs pressed=null;
            _element = element;
            _element.Tapped += delegate(object sender, TappedRoutedEventArgs e)
            {
                if (_holdingRaised)
                {
                    e.Handled = true;
                    _holdingRaised = false;
                }
            };
            // The flag is cleared on every press, mouse included, so a hold that ended without a
            // Tapped cannot swallow the next tap.
            _element.PointerPressed += (o, e) => { _holdingRaised = false; };
            _element.PointerPressed += (o, e) =>
            {
                // Mouse holds are handled through right-click in OnRightTapped instead.
                if (e.Pointer.PointerDeviceType == PointerDeviceType.Mouse)
                    return;

                pressed = e;
                _timer.Start();
                _element.PointerReleased += OnUp;
                _element.PointerExited += OnUp;
                _element.PointerCanceled += OnUp;
                _element.PointerCaptureLost += OnUp;
            };

            _timer = new DispatcherTimer();
            // This is the hold threshold: a touch lifted at 499 ms raises nothing.
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += delegate(object o, object e) 
            { 
                _timer.Stop();
                Holding(null, pressed);
                // The finger is still down, so the tilt is released here instead of waiting for
                // the pointer to come up.
                if (TiltEffect.Current != null)
                    TiltEffect.Current.OnUp(element, null);

                _holdingRaised = true;
            };

            _element.RightTapped += OnRightTapped;
        }

        /// <summary>
        /// A release, exit or cancel before the 500 ms are up is no long press.
        /// </summary>
        private void OnUp(object sender, PointerRoutedEventArgs e)
        {
            _timer.Stop();
        }

        private void OnRightTapped(object o, RightTappedRoutedEventArgs e)
        {
            // Every right-tap is marked handled, touch as well, where Holding comes from the timer
            // instead.
            e.Handled = true;
            if (e.PointerDeviceType != PointerDeviceType.Mouse)
                return;

            Holding(null, e);

        }
    }
}
