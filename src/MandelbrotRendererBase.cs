/*
 * Turns an escape-iteration count into a pixel colour for the Mandelbrot renderers. A static
 * constructor builds the colour tables once: a 1530-entry rainbow cycle and six 1024-entry
 * harmonic palettes that differ only in channel order. Each instance picks one SetPixel_ method by
 * scheme in its constructor and stores it as a delegate. Derived renderers call that delegate once
 * per output pixel, passing the bitmap, coordinates, iteration limit and averaged count. A count
 * equal to the limit marks a point that never escaped and is drawn black in every scheme;
 * BlackAndWhite paints every other point white.
 */
using System;
using System.Drawing;

namespace BranoTor.Mandelbrot
{
    public abstract class MandelbrotRendererBase
    {
        public enum ColourScheme : int
        {
            BlackAndWhite,
            GrayScale,
            Rainbow,
            RGBHarmonic,
            RBGHarmonic,
            GRBHarmonic,
            GBRHarmonic,
            BRGHarmonic,
            BGRHarmonic,
        }

        /// <summary>
        /// Signature shared by every SetPixel_ method: depth is the iteration limit and i the
        /// possibly averaged count, and i == depth selects black.
        /// </summary>
        protected delegate void ColourSchemeDelegate(Bitmap image, int x, int y, uint depth, uint i);

        /// <summary>
        /// Six ramps of 255 steps each, one per edge of the colour cycle red, yellow, green, cyan,
        /// blue, magenta.
        /// </summary>
        static protected int rainbowColoursSize = 255 * 6; // 1530
        static protected Color[] rainbowColours;
        static protected int harmonicColoursSize = 1024;
        static protected Color[] rgbHarmonicColours;
        static protected Color[] rbgHarmonicColours;
        static protected Color[] grbHarmonicColours;
        static protected Color[] gbrHarmonicColours;
        static protected Color[] brgHarmonicColours;
        static protected Color[] bgrHarmonicColours;

        protected ColourSchemeDelegate colourSchemeDelegate;

        static MandelbrotRendererBase()
        {
            // The six loops fill exactly 256+255+255+255+255+254 = 1530 entries. Each ramp starts
            // one step past the previous ramp's end colour, so no colour repeats. The last ramp
            // stops at (255,0,1), so the cycle wraps to the (255,0,0) at index 0 without a
            // duplicate.
            rainbowColours = new Color[rainbowColoursSize];
            int p = 0;
            for (int r = 0; r < 256; )
                rainbowColours[p++] = Color.FromArgb(255, r++, 0);
            for (int r = 254; r >= 0; )
                rainbowColours[p++] = Color.FromArgb(r--, 255, 0);
            for (int b = 1; b < 256; )
                rainbowColours[p++] = Color.FromArgb(0, 255, b++);
            for (int b = 254; b >= 0; )
                rainbowColours[p++] = Color.FromArgb(0, b--, 255);
            for (int r = 1; r < 256; )
                rainbowColours[p++] = Color.FromArgb(r++, 0, 255);
            for (int r = 254; r > 0; )
                rainbowColours[p++] = Color.FromArgb(255, 0, r--);

            rgbHarmonicColours = new Color[harmonicColoursSize];
            rbgHarmonicColours = new Color[harmonicColoursSize];
            grbHarmonicColours = new Color[harmonicColoursSize];
            gbrHarmonicColours = new Color[harmonicColoursSize];
            brgHarmonicColours = new Color[harmonicColoursSize];
            bgrHarmonicColours = new Color[harmonicColoursSize];
            for (int i = 0; i < harmonicColoursSize; i++)
            {
                // f runs over one full turn, from 0 to just under 2π. The frequencies 3, 5 and 7
                // are whole numbers, so every channel ends where it started and the palette wraps
                // seamlessly under modulo 1024.
                double f = (double)i / harmonicColoursSize * 2.0 * Math.PI;
                // (sin + 1) * 127.5 maps -1..1 onto 0..255; for example i = 0 gives r =
                // Math.Round(127.5) = 128.
                int r = (int)Math.Round((Math.Sin(3.0 * f) + 1.0) * 127.5);
                int g = (int)Math.Round((Math.Sin(5.0 * f - 1.0 / 3.0 * Math.PI) + 1.0) * 127.5);
                int b = (int)Math.Round((Math.Sin(7.0 * f + 1.0 / 3.0 * Math.PI) + 1.0) * 127.5);
                // The six tables hold the same three waves with channels permuted, one table per
                // harmonic scheme.
                rgbHarmonicColours[i] = Color.FromArgb(r, g, b);
                rbgHarmonicColours[i] = Color.FromArgb(r, b, g);
                grbHarmonicColours[i] = Color.FromArgb(g, r, b);
                gbrHarmonicColours[i] = Color.FromArgb(g, b, r);
                brgHarmonicColours[i] = Color.FromArgb(b, r, g);
                bgrHarmonicColours[i] = Color.FromArgb(b, g, r);
            }
        }

        protected MandelbrotRendererBase(ColourScheme colourScheme)
        {
            // Binding the method once means the per-pixel call in Render needs no branch on the
            // scheme.
            switch (colourScheme)
            {
                case ColourScheme.BlackAndWhite:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_BlackAndWhite);
                    break;
                case ColourScheme.GrayScale:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_GrayScale);
                    break;
                case ColourScheme.Rainbow:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_Rainbow);
                    break;
                case ColourScheme.RGBHarmonic:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_RGBHarmonic);
                    break;
                case ColourScheme.RBGHarmonic:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_RBGHarmonic);
                    break;
                case ColourScheme.GRBHarmonic:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_GRBHarmonic);
                    break;
                case ColourScheme.GBRHarmonic:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_GBRHarmonic);
                    break;
                case ColourScheme.BRGHarmonic:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_BRGHarmonic);
                    break;
                case ColourScheme.BGRHarmonic:
                    colourSchemeDelegate = new ColourSchemeDelegate(this.SetPixel_BGRHarmonic);
                    break;
            }
        }

        protected void SetPixel_BlackAndWhite(Bitmap image, int x, int y, uint depth, uint i)
        {
            if (i == depth)
                image.SetPixel(x, y, Color.Black);
            else
                image.SetPixel(x, y, Color.White);
        }

        protected void SetPixel_GrayScale(Bitmap image, int x, int y, uint depth, uint i)
        {
            // Triangle wave of period 510: i = 0 gives 255 (white), i = 255 gives 0, i = 300 gives
            // |300 - 255| = 45, and i = 509 gives 254. Points that reach the limit get 0.
            int s = (i == depth) ? 0 : Math.Abs((int)(i % 510) - 255);
            image.SetPixel(x, y, Color.FromArgb(s, s, s));
        }

        protected void SetPixel_Rainbow(Bitmap image, int x, int y, uint depth, uint i)
        {
            // The modulo cycles the palette, so i = 1600 uses entry 70.
            image.SetPixel(x, y, (i == depth) ? Color.Black : rainbowColours[i % rainbowColoursSize]);
        }

        protected void SetPixel_RGBHarmonic(Bitmap image, int x, int y, uint depth, uint i)
        {
            // Counts repeat every 1024 iterations; for example i = 1030 reuses entry 6.
            image.SetPixel(x, y, (i == depth) ? Color.Black : rgbHarmonicColours[i % harmonicColoursSize]);
        }

        protected void SetPixel_RBGHarmonic(Bitmap image, int x, int y, uint depth, uint i)
        {
            image.SetPixel(x, y, (i == depth) ? Color.Black : rbgHarmonicColours[i % harmonicColoursSize]);
        }

        protected void SetPixel_GRBHarmonic(Bitmap image, int x, int y, uint depth, uint i)
        {
            image.SetPixel(x, y, (i == depth) ? Color.Black : grbHarmonicColours[i % harmonicColoursSize]);
        }

        protected void SetPixel_GBRHarmonic(Bitmap image, int x, int y, uint depth, uint i)
        {
            image.SetPixel(x, y, (i == depth) ? Color.Black : gbrHarmonicColours[i % harmonicColoursSize]);
        }

        protected void SetPixel_BRGHarmonic(Bitmap image, int x, int y, uint depth, uint i)
        {
            image.SetPixel(x, y, (i == depth) ? Color.Black : brgHarmonicColours[i % harmonicColoursSize]);
        }

        protected void SetPixel_BGRHarmonic(Bitmap image, int x, int y, uint depth, uint i)
        {
            image.SetPixel(x, y, (i == depth) ? Color.Black : bgrHarmonicColours[i % harmonicColoursSize]);
        }
    }
}
