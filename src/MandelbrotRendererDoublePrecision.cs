/*
 * Renders one horizontal band of the Mandelbrot image in double precision. Render walks every
 * output pixel of rows firstLine to terminalLine - 1 and samples an antialiasing × antialiasing
 * grid inside it. It iterates z = z² + c for each sample, averages the counts and hands the result
 * to the colour delegate, which writes into the band's bitmap.
 */
namespace BranoTor.Mandelbrot
{
    public class MandelbrotRendererDoublePrecision : MandelbrotRendererGenericBase<double>
    {
        public MandelbrotRendererDoublePrecision(
            int imageWidth,
            int imageHeight,
            int firstLine,
            int terminalLine,
            MandelbrotRectangleGenericBase<double> plotSection,
            uint depth,
            int antialiasing,
            ColourScheme colourScheme
            ) : base(
                imageWidth,
                imageHeight,
                firstLine,
                terminalLine,
                plotSection,
                depth,
                antialiasing,
                colourScheme
                )
        {
        }

        public override void Render()
        {
            // Subtracting one maps the last subsample column exactly onto the right edge: with
            // width 100 and antialiasing 2, fwidth = 199, and aax = 199 gives left + Width.
            double fwidth = this.imageWidth * this.antialiasing - 1.0;
            double fheight = this.imageHeight * this.antialiasing - 1.0;
            for (int y = this.firstLine * this.antialiasing; y < this.terminalLine * this.antialiasing; y += this.antialiasing)
                for (int x = 0; x < this.imageWidth * this.antialiasing; x += this.antialiasing)
                {
                    uint t = 0;
                    // Anti-aliasing
                    for (int aay = y; aay < y + this.antialiasing; aay++)
                    {
                        // Imaginary part. Rows run downward from top, so aay = 0 maps to top and
                        // the last subsample row to top - Height.
                        double f = this.plotSection.top - this.plotSection.Height * (aay / fheight);
                        for (int aax = x; aax < x + this.antialiasing; aax++)
                        {
                            double d = aax / fwidth * this.plotSection.Width + this.plotSection.left;
                            double a = 0.0;
                            double b = 0.0;
                            uint i = 0;
                            double a2;
                            double b2;
                            // Stops when |z|² exceeds 4, meaning |z| > 2 and the point escapes, or
                            // when the limit is reached. The squares are kept for reuse in the
                            // next step.
                            while (i < this.depth && (a2 = a * a) + (b2 = b * b) <= 4.0)
                            {
                                double temp = a2 - b2 + d;
                                b = 2.0 * a * b + f;
                                a = temp;
                                i += 1;
                            }
                            t += i;
                        }
                    }
                    // Integer average. It equals depth only if every subsample hit the limit, so a
                    // partly escaping pixel is never painted as inside the set.
                    t /= (uint)(this.antialiasing * this.antialiasing);
                    // Subsample coordinates shrink back to pixels, and the row is shifted so that
                    // firstLine lands on row 0 of the band bitmap.
                    this.colourSchemeDelegate(this.sliceImage, x / this.antialiasing, y / this.antialiasing - this.firstLine, depth, t);
                }
        }
    }
}
