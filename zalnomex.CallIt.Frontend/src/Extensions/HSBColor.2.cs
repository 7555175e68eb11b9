/*
 * Converts between WPF RGB colors and hue/saturation/brightness values: FromColor scales each
 * channel to 0–1 and derives hue in degrees plus saturation and brightness as fractions, and
 * ToColor reverses this by sector. Alpha is copied unchanged both ways, and the class holds no
 * state beyond its four properties.
 */
namespace zalnomex.CallIt.Frontend.Extensions
{
    using System;
    using System.Windows.Media;

    public class HSBColor
    {
        public byte Alpha { get; set; }
        public double Brightness { get; set; }
        public double Hue { get; set; }
        public double Saturation { get; set; }

        public static HSBColor FromColor(Color rgbColor)
        {
            var hsbColor = new HSBColor();
            hsbColor.Alpha = rgbColor.A;
            var r = rgbColor.R / 255.0;
            var g = rgbColor.G / 255.0;
            var b = rgbColor.B / 255.0;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            // Gray pixels (all channels equal) have no hue, so 0 is used; this also keeps the
            // divisions below from dividing by zero.
            if (max == min)
            {
                hsbColor.Hue = 0;
            }
            else if (max == r)
            {
                // Adding 360 before the modulo folds negative results into 0–360, e.g. r=1, g=0,
                // b=0.5 gives -30, which becomes 330.
                hsbColor.Hue = ((60 * (g - b) / (max - min)) + 360) % 360;
            }
            else if (max == g)
            {
                hsbColor.Hue = (60 * (b - r) / (max - min)) + 120;
            }
            else
            {
                hsbColor.Hue = (60 * (r - g) / (max - min)) + 240;
            }
            // Black would make min / max divide by zero, so saturation is 0.
            if (max == 0)
            {
                hsbColor.Saturation = 0;
            }
            else
            {
                hsbColor.Saturation = 1 - (min / max);
            }

            hsbColor.Brightness = max;
            return hsbColor;
        }

        public Color ToColor()
        {
            var rgbColor = new Color();
            rgbColor.A = this.Alpha;
            // Selects one of six 60-degree sectors; the modulo maps a hue of 360 back to sector 0.
            var i = (int)(this.Hue / 60) % 6;
            // The fractional position within the sector drives d3 and d4.
            var d1 = (this.Hue / 60) - (int)(this.Hue / 60);
            var d2 = this.Brightness * (1 - this.Saturation);
            var d3 = this.Brightness * (1 - (d1 * this.Saturation));
            var d4 = this.Brightness * (1 - ((1 - d1) * this.Saturation));
            switch (i)
            {
                case 0:
                    rgbColor.R = (byte)(this.Brightness * 255);
                    rgbColor.G = (byte)(d4 * 255);
                    rgbColor.B = (byte)(d2 * 255);
                    break;
                case 1:
                    rgbColor.R = (byte)(d3 * 255);
                    rgbColor.G = (byte)(this.Brightness * 255);
                    rgbColor.B = (byte)(d2 * 255);
                    break;
                case 2:
                    rgbColor.R = (byte)(d2 * 255);
                    rgbColor.G = (byte)(this.Brightness * 255);
                    rgbColor.B = (byte)(d4 * 255);
                    break;
                case 3:
                    rgbColor.R = (byte)(d2 * 255);
                    rgbColor.G = (byte)(d3 * 255);
                    rgbColor.B = (byte)(this.Brightness * 255);
                    break;
                case 4:
                    rgbColor.R = (byte)(d4 * 255);
                    rgbColor.G = (byte)(d2 * 255);
                    rgbColor.B = (byte)(this.Brightness * 255);
                    break;
                case 5:
                    // Example: hue 330, saturation 1, brightness 1 gives i=5, d1=0.5, d2=0,
                    // d3=0.5, so R=255, G=0, B=127, because the byte cast truncates 127.5.
                    rgbColor.R = (byte)(this.Brightness * 255);
                    rgbColor.G = (byte)(d2 * 255);
                    rgbColor.B = (byte)(d3 * 255);
                    break;
            }

            return rgbColor;
        }
    }
}
