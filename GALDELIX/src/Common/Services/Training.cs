/*
 * Shows a one-time tip panel with text, an OK label and an arrow image, laid over the grid that
 * holds the current menu bar. A settings key decides whether the tip may appear, and CanNext
 * records that key so later calls with it do nothing. Each shown tip gets its own Training
 * instance, which holds the panel and removes it when OK is tapped, when the window changes size
 * or visibility, or when a hidden focus button loses focus.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Text.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.System;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Popups;

namespace GALDELIX.Common.Services
{
    public class Training
    {
        /// <summary>
        /// Being async void, callers cannot await it; the panel appears about half a second after
        /// the call. With v not Top, p.Top marks the panel's bottom edge rather than its top.
        /// </summary>
        public static async void Show(string text, Thickness p, string key, VerticalAlignment v = VerticalAlignment.Top, bool heightMinus = false, HorizontalAlignment h = HorizontalAlignment.Left)
        {
            // CanNext records the key as it answers, so this call alone decides whether the tip is
            // ever shown.
            if (CanNext(key))
            {
                await Task.Delay(500);

                // The cast throws InvalidCastException if the menu bar's parent is not a Grid.
                var parent = (Grid)Menu.Bar.Current.Parent;

                var t = new Grid()
                {
                    Width = 290,
                    Background = Brushes.VK_77_109_148,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = p
                };

                // The instance holds the panel so that Close, reached from the handlers below, can
                // find and remove it.
                var current = new Training() { grid = t };

                t.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                t.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                t.Children.Add(new TextBlock()
                {
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiLight,
                    LineHeight = 20,
                    Foreground = Brushes.VK_White,
                    Text = text,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(12, 12, 12, 0)
                });

                var btn = new TextBlock()
                {
                    Text = "OK",
                    FontSize = 14.667,
                    CharacterSpacing = 20,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = Brushes.VK_White,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 10, 25, 15),
                    VerticalAlignment = VerticalAlignment.Top
                };

                // By default the arrow sits at the bottom of row 1; the -13 bottom margin lets it
                // stick out below the panel.
                var arrow = new Image()
                {
                    Stretch = Stretch.None,
                    Source = ImagesCache.Get("Others/training"),
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(29, 0, 29, -13)
                };

                Grid.SetRow(btn, 1);
                CursorEffect.Set(btn);

                Grid.SetRow(arrow, 1);

                new HoverPressed().Set(btn, (e) => 
                {
                    btn.Opacity = 0.8;
                }, (e) =>
                {
                    btn.Opacity = 1;
                }, (e) =>
                {
                    btn.Opacity = 0.4;
                });

                var border = new Border()
                {
                    BorderThickness = new Thickness(2),
                    BorderBrush = Brushes.VK_White.GetOpacity(26),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                // A span of int.MaxValue lets the panel cross every column of the parent, and the
                // border cover both panel rows.
                Grid.SetColumnSpan(t, int.MaxValue);
                Grid.SetRowSpan(border, int.MaxValue);

                btn.Tapped += (o, e) =>
                {
                    current.Close();
                };

                t.Children.Add(btn);
                t.Children.Add(border);
                t.Children.Add(arrow);

                parent.Children.Add(t);

                // For Top, the arrow moves to row 0 with the other image and a -13 top margin so
                // it points upward, and the panel slides in from 5 pixels above.
                if (v == VerticalAlignment.Top)
                {
                    arrow.VerticalAlignment = VerticalAlignment.Top;
                    arrow.Source = ImagesCache.Get("Others/trainingTop");
                    arrow.Margin = new Thickness(29, -13, 0, 0);
                    Grid.SetRow(arrow, 0);
                    t.Transitions = new TransitionCollection() {
                        new PopupThemeTransition(){ FromVerticalOffset = -5 }
                    };
                }
                else
                {
                    t.Transitions = new TransitionCollection() {
                        new PopupThemeTransition(){ FromVerticalOffset = 5 }
                    };

                    // Forces a layout pass so ActualHeight is measured; without it the height
                    // could still be 0. Example: p.Top 400 and a height of 120 give a top margin
                    // of 400 - 120 - 10 = 270.
                    t.UpdateLayout();

                    t.Margin = new Thickness(t.Margin.Left, t.Margin.Top - t.ActualHeight - 10, 0, 0);
                }

                if (h == HorizontalAlignment.Right)
                {
                    arrow.HorizontalAlignment = HorizontalAlignment.Right;
                }

                // The position is a fixed margin that would not follow the window's layout, so a
                // size or visibility change closes the tip.
                StaticObjects.Window.Changed += new WindowSizeChangedEventHandler(current.Changed);
                StaticObjects.Window.VisibilityChanged += new WindowSizeChangedEventHandler(current.Changed); 

                // A nearly invisible 1x1 button acts as a focus holder: the tip stays while it has
                // focus, and tapping the panel gives focus back to it.
                var b = new Button()
                {
                    Opacity = 0.01,
                    Height = 1,
                    Width = 1
                };

                t.Children.Add(b);

                b.Focus(FocusState.Programmatic);

                t.Tapped += (o,e)=>{
                    b.Focus(FocusState.Programmatic);
                };

                b.LostFocus += async (o,e) => 
                {
                    // Waits one step so focus can settle before checking whether it really left
                    // the button.
                    await Task.Delay(1);

                    if (b.FocusState == FocusState.Unfocused)
                    {
                        current.Close();
                    }
                };
            }
        }
        Windows.UI.Xaml.Controls.Grid grid;
        void Close()
        {
            // A new delegate for the same instance and method matches the one added in Show, so
            // these lines detach those handlers.
            StaticObjects.Window.Changed -= new WindowSizeChangedEventHandler(Changed);
            StaticObjects.Window.VisibilityChanged -= new WindowSizeChangedEventHandler(Changed); 
           
            ((Grid)Menu.Bar.Current.Parent).Children.Remove(grid);
        }
        void Changed(object sender, WindowSizeChangedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns true only the first time a key is seen, storing true under "Settings_Trainings"
        /// plus the key.
        /// </summary>
        static bool CanNext(string key)
        {
            if (StaticObjects.AppSet.ContainsKey("Settings_Trainings" + key))
                return false;

            StaticObjects.AppSet["Settings_Trainings" + key] = true;
            return true;
        }
    }
}
