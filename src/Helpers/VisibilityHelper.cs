/*
 * Adds an attached nullable-bool property that fades a FrameworkElement in or out over 150 ms and
 * switches its hit testing to match. The first assignment from unset (null) snaps opacity straight
 * to 0 or 1. Each later change builds a new one-shot storyboard that animates from the current
 * opacity. When that storyboard completes, its handler unsubscribes itself, stops the animation,
 * clears the target and writes the final opacity as a local value.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Helpers
{
    public static class VisibilityHelper
    {
        /// <summary>
        /// Length of every fade: 150 milliseconds.
        /// </summary>
        private static readonly TimeSpan Time = new TimeSpan(0, 0, 0, 0, 150);

        /// <summary>
        /// A null default lets the change callback tell "never set" apart from false.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible",
                                                typeof(bool?),
                                                typeof(VisibilityHelper),
                                                new PropertyMetadata(null, RaiseIsVisibleChanged));

        public static bool GetIsVisible(FrameworkElement d)
        {
            // An unset property reads as false.
            return (bool?)d.GetValue(IsVisibleProperty) ?? false;
        }

        public static void SetIsVisible(FrameworkElement d, bool v)
        {
            d.IsEnabled = v;
            d.SetValue(IsVisibleProperty, v);
        }

        private static void RaiseIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldValue = (bool?)e.OldValue;
            var newValue = (bool?)e.NewValue;

            // Clearing the value back to null leaves opacity and hit testing as they are.
            if ( !newValue.HasValue )
                return;

            // For example, null to false sets Opacity to 0 at once, while a later false to true
            // fades from 0 to 1.
            bool animate = oldValue.HasValue;

            var target = (FrameworkElement)d;

            if ( newValue.Value )
            {
                if ( animate )
                {
                    Storyboard sb = GetStoryboard(target, true);
                    sb.Begin();
                }
                else
                {
                    target.Opacity = 1;
                }

                // Hit testing is restored as the fade-in starts, not when it ends.
                target.IsHitTestVisible = true;
            }
            else
            {
                if ( animate )
                {
                    Storyboard sb = GetStoryboard(target, false);
                    sb.Begin();
                }
                else
                {
                    target.Opacity = 0;
                }

                // Clicks are blocked as the fade-out starts, even though the element stays visible
                // until it finishes.
                target.IsHitTestVisible = false;
            }
        }

        public static Storyboard GetStoryboard(FrameworkElement target, bool isFadeIn)
        {
            // Starting from the current opacity lets a reversed fade continue from a partial
            // value, such as from 0.4 back up to 1.
            var from = target.Opacity;
            var to = isFadeIn ? 1 : 0;

            var timeline = new DoubleAnimation(from,
                                               to,
                                               Time,
                                               isFadeIn ? FillBehavior.Stop : FillBehavior.HoldEnd);
            Storyboard.SetTargetProperty(timeline, new PropertyPath("Opacity"));

            var sb = new Storyboard();
            sb.Children.Add(timeline);

            // The handler is declared as null first so that the lambda can unsubscribe itself.
            EventHandler completed = null;
            completed = (s, e) =>
                        {
                            sb.Completed -= completed;
                            // Stopping the storyboard removes the animated value, so the local
                            // opacity written below takes effect.
                            sb.Stop();
                            Storyboard.SetTarget(sb, null); // be able to re-assign storyboard to other objects
                            target.Opacity = isFadeIn ? 1 : 0;
                        };
            sb.Completed += completed;

            Storyboard.SetTarget(sb, target);

            return sb;
        }
    }
}
