/*
 * Builds and starts the app's entrance, exit, fade and removal animations for XAML elements. The
 * entry methods create a Storyboard, replace the target's RenderTransform wherever they move or
 * scale it, and call Begin themselves; most also set the starting opacity directly so the element
 * does not show before its animation runs. The methods that return the Storyboard let callers hook
 * Completed or stop it. Most moves go through AddTranslateAnimations, which animates a
 * TranslateTransform from the offset the caller has just set back to zero. Fades use
 * AddOpacityAnimation or an inline copy of the same spline keyframe. The staggered methods give
 * each successive element or column a 40 px larger start offset over the same duration, so farther
 * items travel faster.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Has no fields: calls work only on the elements passed in, plus StaticObjects.RootFrame in
    /// FeatheredEnter.
    /// </summary>
    public static class Animations
    {
        /// <summary>
        /// Slides element from offsetX, offsetY to its layout position over translateDuration ms
        /// and, unless disableAnimation is set, fades it in from 0 to 1 over opacityDuration ms
        /// after a 160 ms delay. disableAnimation only drops the fade; the slide still plays. With
        /// the defaults the element moves 20 px leftwards into place over 1000 ms and is fully
        /// opaque at 560 ms.
        /// </summary>
        public static void EnterContent(FrameworkElement element, int offsetX = 20, int offsetY = 0, bool disableAnimation = false, int translateDuration = 1000, int opacityDuration = 400)
        {
            // A null element is ignored rather than raising.
            if (element == null)
                return;

            var storyboard = new Storyboard();

            // Replaces any transform already on the element; the translate animations have no
            // start frame, so these values are where the slide begins.
            element.RenderTransform = new TranslateTransform { X = offsetX, Y = offsetY };
            storyboard.AddTranslateAnimations(element.RenderTransform, duration: new System.TimeSpan(0, 0, 0, 0, translateDuration), offsetX: offsetX, offsetY: offsetY);

            if (!disableAnimation)
            {
                // opacity animation for same sequence
                var opacity = new DoubleAnimationUsingKeyFrames
                {
                    EnableDependentAnimation = true,
                    Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, opacityDuration)),
                    BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
                };

                // The single keyframe lands on 1.0 at opacityDuration, the same as the Duration,
                // so the fade ends exactly when its timeline does; the spline rises steeply at
                // first and then eases into full opacity.
                DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
                keyFrames.Add(new SplineDoubleKeyFrame()
                {
                    KeyTime = new System.TimeSpan(0, 0, 0, 0, opacityDuration),
                    Value = 1.0,
                    KeySpline = new KeySpline()
                    {
                        ControlPoint1 = new Point(0.1, 0.9),
                        ControlPoint2 = new Point(0.2, 1.0)
                    }
                });

                Storyboard.SetTarget(opacity, element);
                Storyboard.SetTargetProperty(opacity, "Opacity");

                storyboard.Children.Add(opacity);
                // Set to 0 before Begin so the element stays invisible through the 160 ms
                // BeginTime instead of showing at its old opacity and then dropping.
                element.Opacity = 0;
            }

            storyboard.Begin();
        }

        /// <summary>
        /// Staggered entrance for a group: visible non-null elements start 80, 120, 160 px to the
        /// right in list order. All of them slide to 0 over 1000 ms, and each fades in over 400 ms
        /// after a 160 ms delay.
        /// </summary>
        public static void FeatheredEnter(List<FrameworkElement> elements, bool navigation = false)
        {
            // On a navigation where the current page has CanNavigationAnim false, this call plays
            // nothing and only sets the flag back to true, so the page skips one navigation
            // entrance.
            if (navigation && StaticObjects.RootFrame.HasCurrentPage && !StaticObjects.RootFrame.CurrentPage.Page.CanNavigationAnim)
            {
                StaticObjects.RootFrame.CurrentPage.Page.CanNavigationAnim = true;
                return;
            }

            // An empty list starts no storyboard.
            if (elements.Count == 0)
                return;

            var storyboard = new Storyboard();
            int initialOffsetForAnim = 40;

            // Null and non-Visible elements are skipped and take no offset step, so the spacing
            // stays even among the ones that animate.
            foreach (var element in elements.Where(element => element != null && element.Visibility == Visibility.Visible))
            {
                // Incremented before use, so the first animated element gets 80 px, not 40.
                initialOffsetForAnim += 40;
                int offsetForAnim = initialOffsetForAnim;
                element.RenderTransform = new TranslateTransform { X = offsetForAnim, Y = 0 };
                storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 1000), offsetForAnim, 0);

                var opacity = new DoubleAnimationUsingKeyFrames
                {
                    EnableDependentAnimation = true,
                    Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)),
                    BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
                };

                DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
                keyFrames.Add(new SplineDoubleKeyFrame()
                {
                    KeyTime = new System.TimeSpan(0, 0, 0, 0, 400),
                    Value = 1.0,
                    KeySpline = new KeySpline()
                    {
                        ControlPoint1 = new Point(0.1, 0.9),
                        ControlPoint2 = new Point(0.2, 1.0)
                    }
                });

                Storyboard.SetTarget(opacity, element);
                Storyboard.SetTargetProperty(opacity, "Opacity");

                storyboard.Children.Add(opacity);
                // Hidden before Begin so the 160 ms delay does not show the element at its final
                // opacity.
                element.Opacity = 0;
            }

            storyboard.Begin();
        }

        /// <summary>
        /// The way out of FeatheredEnter: the visible elements slide left and fade, each one 40 px
        /// further than the one before, over 400 ms.
        /// </summary>
        public static Storyboard FeatheredExit(List<FrameworkElement> elements)
        {
            var storyboard = new Storyboard();
            // Grows more negative for each visible element: -40, -80, -120 px.
            int offset = 0;

            foreach (var element in elements.Where(element => element != null && element.Visibility == Visibility.Visible))
            {
                offset -= 40;
                // A fresh transform starts at X = 0, so any offset left by an unfinished entrance
                // is dropped and each exit begins from the layout position.
                var transform = new TranslateTransform();
                element.RenderTransform = transform;

                // Without From it runs from the new transform's 0 to offset, and with no easing
                // set the motion is linear.
                var move = new DoubleAnimation { To = offset, Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)), EnableDependentAnimation = true };
                Storyboard.SetTarget(move, transform);
                Storyboard.SetTargetProperty(move, "X");
                storyboard.Children.Add(move);
                // isReversed true forces opacity to 1 and fades it to 0 over the same 400 ms, with
                // no delay.
                storyboard.AddOpacityAnimation(element, new System.TimeSpan(0, 0, 0, 0, 400), new System.TimeSpan(0), true);
            }

            storyboard.Begin();
            // Returned already running, so callers can attach Completed or stop it.
            return storyboard;
        }

        /// <summary>
        /// Brings an edge panel in from where its margin hides it: the margin becomes offsetX,
        /// offsetY and the panel slides there over 367 ms.
        /// </summary>
        public static Storyboard HidenEdgeUI(FrameworkElement element, int offsetX, int offsetY)
        {
            var from = element.Margin;
            // The margin jumps at once to offsetX, offsetY while the render offset is set to the
            // old-minus-new difference, so on screen the panel first stays put and then slides.
            // Example: Left -300 with offsetX 0 gives margin Left 0 and a start X of -300,
            // animated to 0.
            element.Margin = new Thickness(offsetX, offsetY, from.Right, from.Bottom);
            // The int casts truncate, so a fractional margin difference loses its fraction.
            return ShowEdgeUI(element, (int)(from.Left - offsetX), (int)(from.Top - offsetY));
        }

        /// <summary>
        /// Takes the element's opacity from where it is to the given value over duration ms.
        /// </summary>
        public static Storyboard Fade(FrameworkElement element, int duration, double to)
        {
            var storyboard = new Storyboard();
            // No From and no reset of Opacity, so unlike FadeIn and FadeOut this continues from
            // the current value, changing linearly over duration ms.
            var animation = new DoubleAnimation { To = to, Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, duration)), EnableDependentAnimation = true };
            Storyboard.SetTarget(animation, element);
            Storyboard.SetTargetProperty(animation, "Opacity");
            storyboard.Children.Add(animation);
            storyboard.Begin();
            return storyboard;
        }

        /// <summary>
        /// Slides element from offsetX, offsetY to its layout position over 367 ms with the shared
        /// ease-out spline; an axis with a zero offset gets no animation.
        /// </summary>
        public static Storyboard ShowEdgeUI(FrameworkElement element, int offsetX, int offsetY)
        {
            var storyboard = new Storyboard();

            // Overwrites the element's RenderTransform; these values are the start point, and
            // AddTranslateAnimations only checks the offsets for zero.
            element.RenderTransform = new TranslateTransform { X = offsetX, Y = offsetY };
            storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 367), offsetX, offsetY);

            storyboard.Begin();

            return storyboard;
        }

        /// <summary>
        /// off selects the mode. When off is -1, every loaded item of each virtual column gets a
        /// staggered slide and fade. Any other value fades in the _itemsCollection items from index
        /// off up to final, or to the end when final is -1, without moving them.
        /// </summary>
        public static void ItemsViewAdding(ItemsView items, int off, int final = -1)
        {
            if (off == -1)
            {
                // No columns means nothing to animate.
                if (items.VirtColumns.Count == 0)
                    return;

                var storyboard = new Storyboard();
                int initialOffsetForAnim = 40;

                foreach (var column in items.VirtColumns)
                {
                    // Marks whether this column has at least one loaded view; only such columns
                    // advance the offset, so empty columns leave no gap in the stagger.
                    var anim = false;
                    // Keeps items that report IsVLoaded and have a non-null View, and yields just
                    // the View.
                    foreach (var element in column.VirtItems.Select(item => new { item, element = item.View }).Where(a => a.item.IsVLoaded && a.element != null).Select(a => a.element))
                    {
                        if (!anim)
                        {
                            anim = true;
                            initialOffsetForAnim += 40;
                        }
                        // Items in one column share an offset; the first column with loaded items
                        // starts at 40 + 80 = 120 px and the next at 160 px.
                        int offsetForAnim = 40 + initialOffsetForAnim;
                        element.RenderTransform = new TranslateTransform { X = offsetForAnim, Y = 0 };
                        storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 1000), offsetForAnim, 0);

                        var opacity = new DoubleAnimationUsingKeyFrames
                        {
                            EnableDependentAnimation = true,
                            Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)),
                            BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
                        };

                        DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
                        keyFrames.Add(new SplineDoubleKeyFrame()
                        {
                            KeyTime = new System.TimeSpan(0, 0, 0, 0, 400),
                            Value = 1.0,
                            KeySpline = new KeySpline()
                            {
                                ControlPoint1 = new Point(0.1, 0.9),
                                ControlPoint2 = new Point(0.2, 1.0)
                            }
                        });

                        Storyboard.SetTarget(opacity, element);
                        Storyboard.SetTargetProperty(opacity, "Opacity");

                        storyboard.Children.Add(opacity);
                        element.Opacity = 0;

                    }
                }

                storyboard.Begin();
            }
            else
            {
                {
                    var storyboard = new Storyboard();

                    {
                        int i = off;
                        // The bound is re-read each pass; with off 3 and final -1 on a 10-item
                        // collection, indices 3 through 9 fade. If off is already at or past the
                        // bound, an empty storyboard starts.
                        while (i < (final == -1 ? items._itemsCollection.Count : final))
                        {
                            // This mode animates only opacity and leaves the element's transform
                            // as it is.
                            var element = items._itemsCollection[i].View;

                            var opacity = new DoubleAnimationUsingKeyFrames
                            {
                                EnableDependentAnimation = true,
                                Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)),
                                BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
                            };

                            DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
                            keyFrames.Add(new SplineDoubleKeyFrame()
                            {
                                KeyTime = new System.TimeSpan(0, 0, 0, 0, 400),
                                Value = 1.0,
                                KeySpline = new KeySpline()
                                {
                                    ControlPoint1 = new Point(0.1, 0.9),
                                    ControlPoint2 = new Point(0.2, 1.0)
                                }
                            });

                            Storyboard.SetTarget(opacity, element);
                            Storyboard.SetTargetProperty(opacity, "Opacity");

                            storyboard.Children.Add(opacity);
                            element.Opacity = 0;
                            i++;
                        }

                        storyboard.Begin();
                    }
                }
            }
        }

        /// <summary>
        /// Fades a single element in from 0 to 1 over 400 ms after a 160 ms delay, using the
        /// entrance spline but no movement.
        /// </summary>
        public static void AddingAnimation(FrameworkElement element)
        {
            var storyboard = new Storyboard();

            var opacity = new DoubleAnimationUsingKeyFrames
            {
                EnableDependentAnimation = true,
                Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)),
                BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
            };

            DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
            keyFrames.Add(new SplineDoubleKeyFrame()
            {
                KeyTime = new System.TimeSpan(0, 0, 0, 0, 400),
                Value = 1.0,
                KeySpline = new KeySpline()
                {
                    ControlPoint1 = new Point(0.1, 0.9),
                    ControlPoint2 = new Point(0.2, 1.0)
                }
            });

            Storyboard.SetTarget(opacity, element);
            Storyboard.SetTargetProperty(opacity, "Opacity");

            storyboard.Children.Add(opacity);
            element.Opacity = 0;

            storyboard.Begin();
        }

        /// <summary>
        /// Exit effect for one element: it fades out over 367 ms while its vertical scale eases
        /// from 1.0 to 0.96 about its centre over 500 ms. The returned storyboard is already
        /// running, so callers can wait on Completed.
        /// </summary>
        public static Storyboard RemovingAnimation(FrameworkElement element)
        {
            var duration = new System.TimeSpan(0, 0, 0, 0, 500);
            var storyboard = new Storyboard();

            // The centre comes from ActualWidth and ActualHeight at call time; an element with no
            // laid-out size has 0 for both and pivots on its top-left corner.
            element.RenderTransform = new CompositeTransform() { ScaleX = 1.0, ScaleY = 1.0, CenterX = element.ActualWidth / 2, CenterY = element.ActualHeight / 2 };

            // scale X
            var scaleXAnimation = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true, Duration = new Duration(duration) };
            DoubleKeyFrameCollection scaleKeyFrames = scaleXAnimation.KeyFrames;
            // The X keyframe ends at 1.0, the value the transform starts with, so the width stays
            // as it is and only the height shrinks.
            scaleKeyFrames.Add(new SplineDoubleKeyFrame()
            {
                KeyTime = duration,
                Value = 1.0,
                KeySpline = new KeySpline()
                {
                    ControlPoint1 = new Point(0.1, 0.9),
                    ControlPoint2 = new Point(0.2, 1.0)
                }
            });

            Storyboard.SetTarget(scaleXAnimation, element.RenderTransform);
            Storyboard.SetTargetProperty(scaleXAnimation, "ScaleX");

            storyboard.Children.Add(scaleXAnimation);

            // scale Y
            var scaleYAnimation = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true, Duration = new Duration(duration) };
            scaleKeyFrames = scaleYAnimation.KeyFrames;
            scaleKeyFrames.Add(new SplineDoubleKeyFrame()
            {
                KeyTime = duration,
                Value = 0.96,
                KeySpline = new KeySpline()
                {
                    ControlPoint1 = new Point(0.1, 0.9),
                    ControlPoint2 = new Point(0.2, 1.0)
                }
            });

            Storyboard.SetTarget(scaleYAnimation, element.RenderTransform);
            Storyboard.SetTargetProperty(scaleYAnimation, "ScaleY");

            storyboard.Children.Add(scaleYAnimation);

            // The fade is 133 ms shorter than the scale, so the element is fully transparent
            // before the shrink ends; isReversed true also sets Opacity to 1 first.
            storyboard.AddOpacityAnimation(element, new System.TimeSpan(0, 0, 0, 0, 367), new System.TimeSpan(0), true);
            
            storyboard.Begin();

            return storyboard;
        }

        /// <summary>
        /// Staggers UIElements with one more 40 px step than FeatheredEnter. The first element
        /// starts 120 px right and the second 160 px; all slide in over 1000 ms and fade in over
        /// 400 ms after 160 ms. There is no null or visibility filter, so every entry is animated.
        /// </summary>
        public static void ColumnsAdding(List<UIElement> list)
        {
            var storyboard = new Storyboard();
            int initialOffsetForAnim = 40;

            foreach (var element in list)
            {
                initialOffsetForAnim += 40;
                // For the first element: 40 + 80 = 120.
                int offsetForAnim = 40 + initialOffsetForAnim;

                element.RenderTransform = new TranslateTransform { X = offsetForAnim, Y = 0 };

                storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 1000), offsetForAnim, 0);

                var opacity = new DoubleAnimationUsingKeyFrames
                {
                    EnableDependentAnimation = true,
                    Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)),
                    BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
                };

                DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
                keyFrames.Add(new SplineDoubleKeyFrame()
                {
                    KeyTime = new System.TimeSpan(0, 0, 0, 0, 400),
                    Value = 1.0,
                    KeySpline = new KeySpline()
                    {
                        ControlPoint1 = new Point(0.1, 0.9),
                        ControlPoint2 = new Point(0.2, 1.0)
                    }
                });

                Storyboard.SetTarget(opacity, element);
                Storyboard.SetTargetProperty(opacity, "Opacity");

                storyboard.Children.Add(opacity);
                element.Opacity = 0;
            }

            storyboard.Begin();
        }

        /// <summary>
        /// Staggers by column rather than by element. Every element of the first inner list starts
        /// 120 px right and every element of the second 160 px; one storyboard drives them all.
        /// </summary>
        public static void ColumnsElementsAdding(List<List<FrameworkElement>> list)
        {
            var storyboard = new Storyboard();
            int initialOffsetForAnim = 40;

            foreach (var column in list)
            {
                initialOffsetForAnim += 40;
                int offsetForAnim = 40 + initialOffsetForAnim;

                // capture rendertransform
                foreach (var element in column)
                {
                    element.RenderTransform = new TranslateTransform { X = offsetForAnim, Y = 0 };
                    storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 1000), offsetForAnim, 0);
                }

                // rendertransformed
                foreach (var element in column)
                {
                    var opacity = new DoubleAnimationUsingKeyFrames
                    {
                        EnableDependentAnimation = true,
                        Duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 400)),
                        BeginTime = new System.TimeSpan(0, 0, 0, 0, 160)
                    };

                    DoubleKeyFrameCollection keyFrames = opacity.KeyFrames;
                    keyFrames.Add(new SplineDoubleKeyFrame()
                    {
                        KeyTime = new System.TimeSpan(0, 0, 0, 0, 400),
                        Value = 1.0,
                        KeySpline = new KeySpline()
                        {
                            ControlPoint1 = new Point(0.1, 0.9),
                            ControlPoint2 = new Point(0.2, 1.0)
                        }
                    });

                    Storyboard.SetTarget(opacity, element);
                    // Setting opacity before SetTargetProperty changes nothing, since no animation
                    // runs until Begin below.
                    element.Opacity = 0;
                    Storyboard.SetTargetProperty(opacity, "Opacity");

                    storyboard.Children.Add(opacity);
                }
            }
            storyboard.Begin();
        }

        /// <summary>
        /// Short 350 ms slide from offsetX, offsetY back to the layout position; a null element is
        /// ignored.
        /// </summary>
        public static void ScrollAnimation(FrameworkElement element, int offsetX, int offsetY)
        {
            if (element == null)
                return;

            var storyboard = new Storyboard();

            element.RenderTransform = new TranslateTransform { X = offsetX, Y = offsetY };
            storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 350), offsetX, offsetY);

            storyboard.Begin();
        }

        /// <summary>
        /// The element slides from the given offset over 1333 ms while fading from 0 to 1 over the
        /// first 367 ms with no delay, so it is fully visible well before it settles.
        /// </summary>
        public static Storyboard UpdateBadge(FrameworkElement element, int offsetX, int offsetY)
        {
            var storyboard = new Storyboard();

            element.RenderTransform = new TranslateTransform { X = offsetX, Y = offsetY };
            storyboard.AddTranslateAnimations(element.RenderTransform, new System.TimeSpan(0, 0, 0, 0, 1333), offsetX, offsetY);

            storyboard.AddOpacityAnimation(element, new System.TimeSpan(0, 0, 0, 0, 367), new System.TimeSpan(0));
            
            storyboard.Begin();

            return storyboard;
        }
        
        /// <summary>
        /// Plays the platform PopInThemeAnimation on element, starting offsetX, offsetY px from its
        /// position; the default is a 5 px vertical offset.
        /// </summary>
        public static Storyboard PopupInAnimation(FrameworkElement element, int offsetX = 0, int offsetY = 5)
        {
            var storyboard = new Storyboard();

            PopInThemeAnimation popInTheme = new PopInThemeAnimation()
            {
                FromHorizontalOffset = offsetX,
                FromVerticalOffset = offsetY,

            };

            storyboard.Children.Add(popInTheme);
            // The target is set on the storyboard rather than on the theme animation, which is
            // given none of its own.
            Storyboard.SetTarget(storyboard, element);

            storyboard.Begin();

            return storyboard;
        }

        /// <summary>
        /// Plays the platform PopOutThemeAnimation on element and returns the running storyboard.
        /// </summary>
        public static Storyboard PopupOutAnimation(FrameworkElement element)
        {
            var storyboard = new Storyboard();

            PopOutThemeAnimation popOutTheme = new PopOutThemeAnimation();

            storyboard.Children.Add(popOutTheme);
            Storyboard.SetTarget(storyboard, element);

            storyboard.Begin();

            return storyboard;
        }
        
        /// <summary>
        /// Applies the RemovingAnimation effect to the View of each given ItemsViewItem in one
        /// storyboard, so all of them shrink and fade together; an empty list starts an empty
        /// storyboard.
        /// </summary>
        public static Storyboard ElementRemovedAnimation(List<ItemsViewItem> elements)
        {
            var duration = new System.TimeSpan(0, 0, 0, 0, 500);
            var storyboard = new Storyboard();

            foreach (var element in elements.Select(e => e.View))
            {
                // Each view pivots on the centre of its own current size.
                element.RenderTransform = new CompositeTransform() { ScaleX = 1.0, ScaleY = 1.0, CenterX = element.ActualWidth / 2, CenterY = element.ActualHeight / 2 };

                // scale X
                var scaleXAnimation = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true, Duration = new Duration(duration) };
                DoubleKeyFrameCollection scaleKeyFrames = scaleXAnimation.KeyFrames;
                scaleKeyFrames.Add(new SplineDoubleKeyFrame()
                {
                    KeyTime = duration,
                    Value = 1.0,
                    KeySpline = new KeySpline()
                    {
                        ControlPoint1 = new Point(0.1, 0.9),
                        ControlPoint2 = new Point(0.2, 1.0)
                    }
                });

                Storyboard.SetTarget(scaleXAnimation, element.RenderTransform);
                Storyboard.SetTargetProperty(scaleXAnimation, "ScaleX");

                storyboard.Children.Add(scaleXAnimation);

                // scale Y
                var scaleYAnimation = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true, Duration = new Duration(duration) };
                scaleKeyFrames = scaleYAnimation.KeyFrames;
                scaleKeyFrames.Add(new SplineDoubleKeyFrame()
                {
                    KeyTime = duration,
                    Value = 0.96,
                    KeySpline = new KeySpline()
                    {
                        ControlPoint1 = new Point(0.1, 0.9),
                        ControlPoint2 = new Point(0.2, 1.0)
                    }
                });

                Storyboard.SetTarget(scaleYAnimation, element.RenderTransform);
                Storyboard.SetTargetProperty(scaleYAnimation, "ScaleY");

                storyboard.Children.Add(scaleYAnimation);

                storyboard.AddOpacityAnimation(element, new System.TimeSpan(0, 0, 0, 0, 367), new System.TimeSpan(0), true);
            }

            storyboard.Begin();

            return storyboard;
        }

        /// <summary>
        /// Forces Opacity to 1 and then fades to 0 over duration ms, 400 by default, with the
        /// shared spline. An element that is already half faded jumps back to full first; Fade
        /// continues from the current value instead.
        /// </summary>
        public static Storyboard FadeOut(FrameworkElement element, int duration = 400)
        {
            var storyboard = new Storyboard();
            storyboard.AddOpacityAnimation(element, new System.TimeSpan(0, 0, 0, 0, duration), new System.TimeSpan(0), true);
            storyboard.Begin();

            return storyboard;
        }

        /// <summary>
        /// Mirror of FadeOut: opacity is set to 0 at once and then rises to 1 over duration ms.
        /// </summary>
        public static Storyboard FadeIn(FrameworkElement element, int duration = 400)
        {
            var storyboard = new Storyboard();
            storyboard.AddOpacityAnimation(element, new System.TimeSpan(0, 0, 0, 0, duration), new System.TimeSpan(0), false);
            storyboard.Begin();

            return storyboard;
        }
        
        /// <summary>
        /// Extension that appends one keyframe animation per non-zero axis, taking target's X and Y
        /// to 0 over duration. The offsets are only tested against zero; the start point is
        /// whatever target already holds, so callers set the TranslateTransform to the same offsets
        /// first. Nothing is started here.
        /// </summary>
        public static void AddTranslateAnimations(this Storyboard storyboard, DependencyObject target, System.TimeSpan duration, int offsetX, int offsetY)
        {
            if (offsetX != 0)
            {
                var animation = CreateEnterContentTranslateAnimationWithKeyFrames(duration);
                Storyboard.SetTarget(animation, target);
                Storyboard.SetTargetProperty(animation, "X");
                storyboard.Children.Add(animation);
            }

            if (offsetY != 0)
            {
                var animation = CreateEnterContentTranslateAnimationWithKeyFrames(duration);
                Storyboard.SetTarget(animation, target);
                Storyboard.SetTargetProperty(animation, "Y");
                storyboard.Children.Add(animation);
            }
        }

        /// <summary>
        /// One spline keyframe to 0.0 at duration with no start frame, so the animation begins at
        /// the property's current value. Control points (0.1, 0.9) and (0.2, 1.0) put most of the
        /// motion early and then ease into place.
        /// </summary>
        private static DoubleAnimationUsingKeyFrames CreateEnterContentTranslateAnimationWithKeyFrames(System.TimeSpan duration)
        {
            var animation = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true, Duration = new Duration(duration) };

            DoubleKeyFrameCollection keyFrames = animation.KeyFrames;
            keyFrames.Add(new SplineDoubleKeyFrame()
            {
                KeyTime = duration,
                Value = 0.0,
                KeySpline = new KeySpline()
                {
                    ControlPoint1 = new Point(0.1, 0.9),
                    ControlPoint2 = new Point(0.2, 1.0)
                }
            });

            return animation;
        }

        /// <summary>
        /// Appends a fade to storyboard and sets the element's start opacity: isReversed false goes
        /// from 0 to 1, and true goes from 1 to 0. The keyframe sits at duration and the timeline
        /// begins after delay, so the fade ends at delay + duration.
        /// </summary>
        public static void AddOpacityAnimation(this Storyboard storyboard, FrameworkElement element, System.TimeSpan duration, System.TimeSpan delay, bool isReversed = false)
        {
            var animation = new DoubleAnimationUsingKeyFrames
            {
                EnableDependentAnimation = true,
                Duration = new Duration(duration),
                BeginTime = delay
            };

            DoubleKeyFrameCollection keyFrames = animation.KeyFrames;
            keyFrames.Add(new SplineDoubleKeyFrame()
            {
                KeyTime = duration,
                Value = isReversed ? 0 : 1,
                KeySpline = new KeySpline()
                {
                    ControlPoint1 = new Point(0.1, 0.9),
                    ControlPoint2 = new Point(0.2, 1.0)
                }
            });

            Storyboard.SetTarget(animation, element);
            Storyboard.SetTargetProperty(animation, "Opacity");
            storyboard.Children.Add(animation);

            // Set here, not left to the animation, so the element shows its start opacity during
            // any delay and before Begin is called.
            element.Opacity = isReversed ? 1 : 0;
        }
    }
}
