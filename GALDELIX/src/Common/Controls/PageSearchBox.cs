/*
 * Builds a search field from a bordered frame, a text box and a magnifier button, and restyles it
 * by rerunning CheckDesign whenever focus, hover or the IsSnapped set changes. With IsSnapped null
 * the box always shows and the field stays 292 wide; with IsSnapped set, an unfocused field
 * collapses to the button alone and shows the companion elements, while a focused one widens
 * toward the window's content width. The button's Tag records whether the collapsed look is
 * active, and the press feedback acts only then. Hover and focus styling live in a per-instance
 * helper, while Enter handling uses one delegate shared by every box.
 */
using System;
using GALDELIX.Common.Core;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace GALDELIX.Common.Controls
{
    public sealed class PageSearchBox : Grid
    {
        public TextBox Box;

        /// <summary>
        /// When true CheckDesign never changes Width, leaving the size to whoever places the box.
        /// </summary>
        public bool IsMessages = false;

        /// <summary>
        /// Companion elements for the collapsed look: index 0 is shown while collapsed and hidden
        /// while expanded, index 1 (may be null) moves right or left, index 2 is shown only while
        /// collapsed; index 0 must exist whenever the array is set.
        /// </summary>
        private FrameworkElement[] _isSnapped = null;
        public FrameworkElement[] IsSnapped
        {
            get
            {
                return _isSnapped;
            }
            set
            {
                _isSnapped = value;
                // Setting it, even to the same array, restyles the field at once.
                this.CheckDesign();
            }
        }

        /// <summary>
        /// Child 0 is the box's frame, child 1 the box, child 2 the search button with the glass
        /// picture in it; a tap on the frame or the button focuses the box, Enter in the box takes
        /// the focus away.
        /// </summary>
        public PageSearchBox()
        {
            Height = 40;
            Width = 292;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;

            var frame = new Border { BorderThickness = new Thickness(2), BorderBrush = Brushes.VK_196_200_204, Background = Brushes.VK_White, IsTapEnabled = true };
            // The right margin of 42 keeps the text clear of the 40-wide button laid over the
            // frame's right end.
            Box = new TextBox { BorderThickness = new Thickness(0), Background = Brushes.VK_Transparent, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2, 0, 42, 0) };
            var btn = new Grid { Width = 40, HorizontalAlignment = HorizontalAlignment.Right, Background = Brushes.VK_White, IsTapEnabled = true };
            btn.Children.Add(new Image { Stretch = Stretch.None, Source = ImagesCache.Get("Others/searchGrey", false) });
            Children.Add(frame);
            Children.Add(Box);
            Children.Add(btn);

            // The helper holds the button, its image and the frame so its handlers can restyle
            // them without looking them up.
            var handler = new ButtonHoverHandler { btn = btn, hint = (Image)btn.Children[0], btn_brd = frame, owner = this };
            btn.PointerEntered += handler.OnPointerEntered;
            btn.PointerExited += handler.OnPointerExited;
            // HoverPressed takes release, exit and press callbacks in that order; each acts only
            // while the button's Tag is true.
            new Helpers.HoverPressed().Set(btn, handler.ReleaseFeedback, handler.ExitFeedback, handler.PressFeedback);
            Helpers.CursorEffect.Set(btn);
            frame.Tapped += BoxAreaTapped;
            btn.Tapped += BoxAreaTapped;
            // CheckDesign reruns on every focus change because the whole layout depends on
            // FocusState.
            Box.GotFocus += (o, e) => { handler.OnFocusEntered(Box); CheckDesign(); };
            Box.LostFocus += (o, e) => { handler.OnFocusLost(Box); CheckDesign(); };
            // The first box creates the Enter delegate and caches it, so every later box
            // subscribes that same delegate instance.
            Box.KeyDown += EnterKeyHandler.KeyHandler ?? (EnterKeyHandler.KeyHandler = EnterKeyHandler.Instance.OnKeyDown);

            CheckDesign();
        }

        private void CheckDesign()
        {
            // Without IsSnapped the field is always expanded and only the button's colors follow
            // focus.
            if (this._isSnapped == null)
            {
                if (this.Box.FocusState == FocusState.Unfocused)
                {
                    ((Image)((Grid)this.Children[2]).Children[0]).Source = ImagesCache.Get("Others/searchGrey", false);
                    ((Grid)this.Children[2]).Background = Brushes.VK_White;
                }
                else
                {
                    ((Grid)this.Children[2]).Background = Brushes.VK_88_133_184;
                    ((Image)((Grid)this.Children[2]).Children[0]).Source = ImagesCache.Get("Others/searchWhite", false);
                }
                // Frame and box stay visible and the button's Tag becomes false, which switches
                // off the press feedback in ButtonHoverHandler.
                this.Children[1].Visibility = this.Children[0].Visibility = Visibility.Visible;
                ((Grid)this.Children[2]).Tag = false;
                if (!this.IsMessages)
                {
                    this.Width = 292;
                }
            }
            else
            {
                // Unfocused while snapped: frame and box collapse, the highlighted button is the
                // only visible part, and Tag true turns its press feedback on.
                if (this.Box.FocusState == FocusState.Unfocused)
                {
                    this.Children[1].Visibility = this.Children[0].Visibility = Visibility.Collapsed;
                    ((Grid)this.Children[2]).Background = Brushes.VK_88_133_184;
                    ((Image)((Grid)this.Children[2]).Children[0]).Source = ImagesCache.Get("Others/searchWhite", false);
                    ((Grid)this.Children[2]).Tag = true;
                    this._isSnapped[0].Visibility = Visibility.Visible;
                    if (!this.IsMessages)
                    {
                        this.Width = 292;
                    }
                    if (this._isSnapped.Length > 1)
                    {
                        if (this._isSnapped[1] != null)
                        {
                            this._isSnapped[1].HorizontalAlignment = HorizontalAlignment.Right;
                        }
                        if (this._isSnapped.Length > 2)
                        {
                            this._isSnapped[2].Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // Focused while snapped: the box returns and the field widens to the content
                    // width minus the left margin and 61.
                    this.Children[1].Visibility = this.Children[0].Visibility = Visibility.Visible;
                    ((Grid)this.Children[2]).Tag = false;
                    this._isSnapped[0].Visibility = Visibility.Collapsed;
                    if (!this.IsMessages)
                    {
                        // For ContentWidth 800 and Margin.Left 20 this gives 719; with exactly two
                        // companion elements a further 57 comes off below, giving 662.
                        this.Width = StaticObjects.Window.ContentWidth - this.Margin.Left - 61;
                    }
                    if (this._isSnapped.Length > 1)
                    {
                        if (this._isSnapped[1] != null)
                        {
                            this._isSnapped[1].HorizontalAlignment = HorizontalAlignment.Left;
                        }

                        if (this._isSnapped.Length > 2)
                        {
                            this._isSnapped[2].Visibility = Visibility.Collapsed;
                        }
                        // The outer check already needs more than one element, so this branch
                        // means exactly two.
                        if (!this.IsMessages && this._isSnapped.Length <= 2)
                        {
                            this.Width = StaticObjects.Window.ContentWidth - this.Margin.Left - 61 - 57;
                        }
                    }
                }
            }
        }
        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        /// <summary>
        /// The change callback copies each new value to the box's PlaceholderText, which is the
        /// only place Hint shows.
        /// </summary>
        private static readonly DependencyProperty HintProperty =
            DependencyProperty.Register("Hint", typeof(string), typeof(PageSearchBox), new PropertyMetadata(null, (d, e) =>
            {
                ((PageSearchBox)d).Box.PlaceholderText = (string)e.NewValue;
            }));

        private void BoxAreaTapped(object sender, TappedRoutedEventArgs args)
        {
            // Pointer focus on the box raises GotFocus when it was unfocused, which reruns
            // CheckDesign and expands a snapped field.
            this.Box.Focus(FocusState.Pointer);
        }

        /// <summary>
        /// Hover, focus and press styling for one search box's button and frame.
        /// </summary>
        private sealed class ButtonHoverHandler
        {
            public Grid btn;
            public Image hint;
            public Border btn_brd;
            public PageSearchBox owner;

            internal void OnPointerEntered(object sender, RoutedEventArgs args)
            {
                ((UIElement)(btn)).Opacity = 1;
                ((Panel)(btn)).Background = Brushes.VK_88_133_184;
                hint.Source = ImagesCache.Get("Others/searchWhite", false);
                btn_brd.BorderBrush = Brushes.VK_58_72_89;
                // CheckDesign runs last, so its focus- and snap-based button colors override the
                // ones just set; the frame's border brush, which CheckDesign never touches, keeps
                // the hover color.
                this.owner.CheckDesign();
            }
            internal void OnPointerExited(object sender, RoutedEventArgs args)
            {
                ((UIElement)(btn)).Opacity = 1;
                ((Panel)(btn)).Background = Brushes.VK_White;
                hint.Source = ImagesCache.Get("Others/searchGrey", false);
                btn_brd.BorderBrush = Brushes.VK_196_200_204;
                this.owner.CheckDesign();
            }
            internal void OnFocusEntered(FrameworkElement e)
            {
                // While hovered the frame keeps its hover border; the brush is compared by
                // reference with the shared brush object.
                if (btn_brd.BorderBrush == Brushes.VK_58_72_89)
                {
                    return;
                }
                btn_brd.BorderBrush = Brushes.VK_173_178_184;
            }
            internal void OnFocusLost(FrameworkElement e)
            {
                if (btn_brd.BorderBrush == Brushes.VK_58_72_89)
                {
                    return;
                }
                btn_brd.BorderBrush = Brushes.VK_196_200_204;
            }
            internal void PressFeedback(FrameworkElement e)
            {
                // The cast needs Tag to hold a bool; CheckDesign sets it in every branch and
                // already runs in the constructor, before any press can arrive.
                if ((bool)(btn.Tag))
                {
                    ((UIElement)(btn)).Opacity = 0.8;
                    ((Panel)(btn)).Background = Brushes.VK_88_133_184;
                }
            }
            internal void ReleaseFeedback(FrameworkElement e)
            {
                if ((bool)(btn.Tag))
                {
                    ((UIElement)(btn)).Opacity = 1;
                    ((Panel)(btn)).Background = Brushes.VK_88_133_184;
                }
            }
            internal void ExitFeedback(FrameworkElement e)
            {
                if ((bool)(btn.Tag))
                {
                    ((UIElement)(btn)).Opacity = 1;
                    ((Panel)(btn)).Background = Brushes.VK_58_72_89;
                }
            }
        }

        [global::System.Serializable]
        private sealed class EnterKeyHandler
        {
            /// <summary>
            /// Single instance created by the static constructor; its OnKeyDown is the delegate
            /// that KeyHandler caches.
            /// </summary>
            public static readonly PageSearchBox.EnterKeyHandler Instance;

            public static KeyEventHandler KeyHandler;

            static EnterKeyHandler()
            {
                PageSearchBox.EnterKeyHandler.Instance = new PageSearchBox.EnterKeyHandler();
            }
            internal void OnKeyDown(object o, KeyRoutedEventArgs e)
            {
                // Only Enter is acted on, and the event is not marked handled.
                if (e.Key == Windows.System.VirtualKey.Enter)
                {
                    AntiPane.Run();
                }
            }
        }
    }
}
