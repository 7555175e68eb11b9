/*
 * Converts a WPF Color to hue, saturation and brightness and back, carrying alpha unchanged; H is
 * in degrees from 0 up to 360, and S and B run from 0 to 1.
 */
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public class HSBColor
    {
        public byte A { get; set; }

        public double B { get; set; }
        public double H { get; set; }
        public double S { get; set; }

        public static HSBColor FromColor(Color rgbColor)
        {
            var hsb = new HSBColor { A = rgbColor.A };

            double dR = rgbColor.R / 255.0;
            double dG = rgbColor.G / 255.0;
            double dB = rgbColor.B / 255.0;

            double maxRGB = dR > dG ? (dR > dB ? dR : dB) : (dG > dB ? dG : dB);
            double minRGB = dR < dG ? (dR < dB ? dR : dB) : (dG < dB ? dG : dB);

            // Equal channels mean a grey with no hue, which also avoids dividing by a zero range
            // below.
            if (maxRGB == minRGB)
            {
                hsb.H = 0;
            }
            else if (maxRGB == dR)
            {
                // Adding 360 before the remainder lifts negative results into range, e.g. magenta
                // (1, 0, 1) gives -60 + 360 = 300.
                hsb.H = (60 * (dG - dB) / (maxRGB - minRGB) + 360) % 360.0;
            }
            else if (maxRGB == dG)
            {
                hsb.H = 60 * (dB - dR) / (maxRGB - minRGB) + 120;
            }
            else
            {
                hsb.H = 60 * (dR - dG) / (maxRGB - minRGB) + 240;
            }

            // Black has a maximum of 0, so saturation is set to 0 instead of dividing by it.
            if (maxRGB == 0)
            {
                hsb.S = 0;
            }
            else
            {
                hsb.S = 1.0 - (minRGB / maxRGB);
            }

            hsb.B = maxRGB;

            return hsb;
        }

        public Color ToColor()
        {
            var clr = new Color();
            clr.A = A;

            // Picks the 60-degree sector; % 6 wraps H = 360 to sector 0, while a negative H gives
            // a negative index that matches no case and leaves R, G and B at 0.
            int hi = (int)(H / 60.0) % 6;

            double f = H / 60.0 - (int)(H / 60.0);

            double v = B;
            // For H = 300 and S = B = 1: hi is 5 and f is 0, so p is 0 and q is 1, giving R 255, G
            // 0, B 255.
            double p = B * (1.0 - S);
            double q = B * (1.0 - f * S);
            double t = B * (1.0 - (1 - f) * S);

            switch (hi)
            {
                case 0:
                    // The byte casts truncate, so 0.5 becomes 127, not 128.
                    clr.R = (byte)(v * 255.0);
                    clr.G = (byte)(t * 255.0);
                    clr.B = (byte)(p * 255.0);
                    break;

                case 1:
                    clr.R = (byte)(q * 255.0);
                    clr.G = (byte)(v * 255.0);
                    clr.B = (byte)(p * 255.0);
                    break;

                case 2:
                    clr.R = (byte)(p * 255.0);
                    clr.G = (byte)(v * 255.0);
                    clr.B = (byte)(t * 255.0);
                    break;

                case 3:
                    clr.R = (byte)(p * 255.0);
                    clr.G = (byte)(q * 255.0);
                    clr.B = (byte)(v * 255.0);
                    break;

                case 4:
                    clr.R = (byte)(t * 255.0);
                    clr.G = (byte)(p * 255.0);
                    clr.B = (byte)(v * 255.0);
                    break;

                case 5:
                    clr.R = (byte)(v * 255.0);
                    clr.G = (byte)(p * 255.0);
                    clr.B = (byte)(q * 255.0);
                    break;
            }

            return clr;
        }
    }
}
