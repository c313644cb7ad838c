/*
 * Provides an animated typing indicator: an image that slides 7 units to the right over 1.3
 * seconds and is replayed every 1.4 seconds by a timer, giving a short pause at the end of each
 * run. The host puts Element into its visual tree and calls Start and Stop. A started flag makes
 * repeated Start or Stop calls do nothing.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

using GALDELIX.Common.Core;

namespace GALDELIX.Interface.Messages
{
    public sealed class MessagesTyping
    {
        public Image Element;
        /// <summary>
        /// True while the timer and storyboard are running.
        /// </summary>
        private bool started;
        private readonly Storyboard storyboard;
        private readonly DispatcherTimer timer;

        public MessagesTyping()
        {
            storyboard = new Storyboard();

            timer = new DispatcherTimer
            {
                Interval = System.TimeSpan.FromMilliseconds(1400)
            };

            Element = new Image
            {
                Stretch = Stretch.None,
                Source = ImagesCache.Get("Others/typing"),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            Storyboard.SetTarget(storyboard, Element);
            // The transform must exist before the animation is pointed at it, because the
            // animation targets this object's X.
            Element.RenderTransform = new TranslateTransform { X = 0, Y = 0 };

            // With no From, each run starts at the current X; Stop resets X to 0, so every replay
            // begins from the left.
            DoubleAnimation animation = new DoubleAnimation
            {
                EnableDependentAnimation = true,
                Duration = new System.TimeSpan(0, 0, 0, 0, 1300),
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut, Exponent = 1 },
                To = 7
            };

            Storyboard.SetTarget(animation, Element.RenderTransform);
            Storyboard.SetTargetProperty(animation, "X");

            storyboard.Children.Add(animation);

            timer.Tick += OnTimerTick;
        }

        private void OnTimerTick(object o, object e)
        {
            // Stopping first resets X to 0, so Begin replays the slide from the start.
            storyboard.Stop();
            storyboard.Begin();
        }

        public void Start()
        {
            if (started) return;

            timer.Start();
            // Begun at once because the first timer tick only arrives after 1400 ms.
            storyboard.Begin();

            started = true;
        }

        public void Stop()
        {
            if (!started) return;

            timer.Stop();
            storyboard.Stop();

            started = false;
        }
    }
}
