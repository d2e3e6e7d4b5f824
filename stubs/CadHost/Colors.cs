/*
 * Stand-in for the CAD host's colour lookup, which can't run here. It builds the 255 colours of
 * the colour index palette (1 to 9 the named colours, 10 to 249 twenty-four hues at five
 * brightness levels, each full and half saturated, 250 to 255 greys) and picks the nearest.
 */
using System;

namespace Teigha.Colors
{
    public static class EntityColor
    {
        static readonly byte[][] palette = BuildPalette();

        /// <summary>
        /// The index of the palette colour nearest to r, g, b; of equally near colours the lowest
        /// index wins.
        /// </summary>
        public static short LookUpAci(byte r, byte g, byte b)
        {
            short best = 1;
            int bestDistance = int.MaxValue;
            for (short i = 1; i <= 255; i++)
            {
                int dr = palette[i][0] - r, dg = palette[i][1] - g, db = palette[i][2] - b;
                int distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            return best;
        }

        static byte[][] BuildPalette()
        {
            byte[][] p = new byte[256][];
            byte[][] named =
            {
                new byte[] { 255, 0, 0 }, new byte[] { 255, 255, 0 }, new byte[] { 0, 255, 0 },
                new byte[] { 0, 255, 255 }, new byte[] { 0, 0, 255 }, new byte[] { 255, 0, 255 },
                new byte[] { 255, 255, 255 }, new byte[] { 128, 128, 128 }, new byte[] { 192, 192, 192 },
            };
            for (int i = 1; i <= 9; i++)
                p[i] = named[i - 1];
            double[] brightness = { 1.0, 0.8, 0.6, 0.5, 0.3 };
            for (int i = 10; i <= 249; i++)
            {
                double hue = (i - 10) / 10 * 15.0;
                double value = brightness[(i - 10) % 10 / 2];
                double saturation = (i % 2 == 0) ? 1.0 : 0.5;
                p[i] = FromHsv(hue, saturation, value);
            }
            byte[] greys = { 51, 91, 132, 173, 214, 255 };
            for (int i = 250; i <= 255; i++)
                p[i] = new byte[] { greys[i - 250], greys[i - 250], greys[i - 250] };
            return p;
        }

        static byte[] FromHsv(double hue, double saturation, double value)
        {
            double c = value * saturation;
            double x = c * (1 - Math.Abs(hue / 60 % 2 - 1));
            double m = value - c;
            double[][] sectors =
            {
                new[] { c, x, 0.0 }, new[] { x, c, 0.0 }, new[] { 0.0, c, x },
                new[] { 0.0, x, c }, new[] { x, 0.0, c }, new[] { c, 0.0, x },
            };
            double[] rgb = sectors[(int)(hue / 60) % 6];
            return new byte[]
            {
                (byte)Math.Round((rgb[0] + m) * 255), (byte)Math.Round((rgb[1] + m) * 255), (byte)Math.Round((rgb[2] + m) * 255),
            };
        }
    }
}
