/*
 * Turns a slider value in percent into a formatted time. It takes that percent of the media's
 * natural duration, rounded to whole seconds, from e or else AudioPlayer.MediaE, and passes it to
 * Functions.Duration. ConvertBack returns null.
 */
using GALDELIX.Common.Core;
using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace GALDELIX.Common.Helpers
{
    public sealed class SliderValueConverter : IValueConverter
    {
        public MediaElement e;
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var ms = (double)value;
            // With a 200 s duration and a value of 25, this gives 200 × 25 / 100 = 50 seconds.
            var prev = Math.Round(((e ?? AudioPlayer.MediaE).NaturalDuration.TimeSpan.TotalSeconds)*ms / 100);
            return Functions.Duration(prev.ToString(),true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return null;
        }
    }
}
