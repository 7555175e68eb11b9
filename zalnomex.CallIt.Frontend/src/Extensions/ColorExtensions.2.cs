/*
 * Color helpers: ToContrastTextColor picks black or white text for a background by summing its RGB
 * channels, and SetBrightness replaces a color's brightness through the HSBColor conversion.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class ColorExtensions
    {
        public static Color ToContrastTextColor(this Color value)
        {
            var hsp = value.R + value.G + value.B;

            // The sum runs from 0 to 765; white (765) gets black text, while mid gray 127,127,127
            // sums to exactly 381 and gets white.
            if (hsp > 381)
            {
                return Colors.Black;
            }
            else
            {
                return Colors.White;
            }
        }
        public static Color SetBrightness(this Color color, Double brightness)
        {
            // Values outside 0 to 1 throw before any conversion takes place.
            if (brightness < 0 || brightness > 1)
            {
                throw new ArgumentOutOfRangeException("brightness", "The value must be between 0 and 1");
            }

            HSBColor work = color;

            work.Brightness = brightness;

            return work.ColorValue;
        }
    }
}
