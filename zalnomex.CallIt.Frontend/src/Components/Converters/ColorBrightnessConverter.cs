/*
 * Adjusts the brightness of a Color through the SetBrightness extension, taking the amount from
 * the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class ColorBrightnessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double brightnessValue;
            // Parameters given as strings are parsed with the invariant culture, so "0.8" reads
            // the same under any UI culture.
            if (parameter is string && Double.TryParse((string) parameter, NumberStyles.Float, CultureInfo.InvariantCulture, out brightnessValue))
            {
                parameter = brightnessValue;
            }

            if (value is Color && parameter is double)
            {
                var c = (Color) value;
                var percentage = (double) parameter;
                return c.SetBrightness(percentage);
            }

            // If the value is not a Color, or no numeric parameter is available, the value passes
            // through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
