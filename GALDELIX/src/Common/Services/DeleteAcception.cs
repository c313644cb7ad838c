/*
 * Builds and opens a light-dismiss popup holding a bordered box with a wrapping question and a
 * bottom-right button, then returns that button so the caller can attach the action to confirm.
 * Clicking the button closes the popup. Placement comes from Functions.GetPopupMargin when
 * margin.Left is -1. Any other margin is applied as given, with a slide-in transition.
 */
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.Foundation;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace GALDELIX.Common.Services
{
    public static class DeleteAcception
    {
        /// <summary>
        /// Show delete acception dialog.
        /// </summary>
        /// <param name="hint">Question.</param>
        /// <param name="btn">Button content.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="margin">Popup margin.</param>
        /// <param name="rect">Element bounds.</param>
        /// <param name="fromvert">FromVertivalOffset for popup animation.</param>
        public static Button Show(string hint, string btn, double width, double height, Rect rect, Thickness margin, double fromvert = 5)
        {
            // ChildTransitions starts empty, so the computed-margin path gets no entrance
            // animation; the explicit-margin path replaces this collection.
            AdvancedPopup dlt = new AdvancedPopup { IsLightDismissEnabled = true, ChildTransitions = new TransitionCollection() };
            Border b = new Border 
            { 
                BorderBrush = Brushes.VK_58_72_89, 
                BorderThickness = new Thickness(2), 
                Background = Brushes.VK_White, 
                Height = height, 
                Width = width 
            };
            Grid g = new Grid();
            g.Children.Add(new TextBlock 
            { 
                Text = hint, 
                Margin = new Thickness(20, 21, 20, 0), 
                CharacterSpacing = 10,
                FontSize = 21.333,
                Foreground = Brushes.VK_46_48_51,
                FontWeight = FontWeights.Light,
                TextWrapping = TextWrapping.Wrap,
                LineHeight = 28
            });
            Button b2 = new Button 
            { 
                Content = btn, 
                Margin = new Thickness(17, 0, 17, 17), 
                Height = 38, 
                HorizontalAlignment = HorizontalAlignment.Right, 
                VerticalAlignment = VerticalAlignment.Bottom, 
                Style = (Style)Application.Current.Resources["QButtonStyle"] 
            };
            g.Children.Add(b2);
            dlt.Child = b;
            b.Child = g;
            (g.Children[1] as Button).Click += (o, e) => dlt.IsOpen = false;
            // A Left of -1 acts as a sentinel: new Thickness(-1, 0, 0, 0) lets GetPopupMargin
            // place the popup from width, height and rect. Any other Left, such as 0, uses margin
            // unchanged and a transition starting fromvert (default 5) below.
            if(margin.Left == -1) dlt.Margin = Functions.GetPopupMargin(width, height, rect, ref dlt);
            else
            {
                dlt.Margin = margin;
                dlt.ChildTransitions = new TransitionCollection
                {
                    new PopupThemeTransition { FromVerticalOffset = fromvert } 
                };
            };
            CursorEffect.Set(b2);
            // Opening comes last, after the child, margin and transitions are set, so the popup
            // first shows with its final layout.
            dlt.IsOpen = true;
            // Children[1] is b2, the second child added after the TextBlock.
            return g.Children[1] as Button;
        }
    }
}
