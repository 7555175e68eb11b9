/*
 * Colour helpers for picking readable text colours and for converting through Telerik's HSB and
 * HSV types.
 */
using System;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Extensions;

public static class ColorExtensions
{
    public static Color ToContrastTextColor(this Color value)
    {
        // Sums the channels (range 0–765) and compares the total against about half of that range.
        // For example, 200+200+0=400 gives black text.
        return value.R + value.G + value.B > 382 ? Colors.Black : Colors.White;
    }

    public static Color SetBrightness(this Color color, double brightness)
    {
        // Values outside 0.0–1.0 throw before any conversion takes place. After that, only the B
        // component is overwritten.
        if (brightness < 0.0 || brightness > 1.0)
        {
            throw new ArgumentOutOfRangeException("brightness", "Brightness must be between 0.0 and 1.0");
        }

        HSBColor hsbColor = HSBColor.FromColor(color);
        hsbColor.B = brightness;

        return hsbColor.ToColor();
    }

    public static HsvColor ToHsvColor(this Color color)
    {
        return HsvColor.FromColor(color);
    }
}
