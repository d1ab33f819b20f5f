/*
 * Renders one horizontal band of the Mandelbrot image with float arithmetic, following the same
 * steps as the double version. Each pixel of rows firstLine to terminalLine - 1 is split into
 * antialiasing² samples, and each sample iterates z = z² + c until |z| > 2 or the limit is
 * reached. The mean count goes to the colour delegate. Float keeps about seven significant digits,
 * so deep zooms show blocky detail sooner than with double.
 */
namespace BranoTor.Mandelbrot
{
    public class MandelbrotRendererSinglePrecision : MandelbrotRendererGenericBase<float>
    {
        public MandelbrotRendererSinglePrecision(
            int imageWidth,
            int imageHeight,
            int firstLine,
            int terminalLine,
            MandelbrotRectangleGenericBase<float> plotSection,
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
            // Minus one so that sample index 0 maps to left or top and the last index to the
            // opposite edge.
            float fwidth = this.imageWidth * this.antialiasing - 1f;
            float fheight = this.imageHeight * this.antialiasing - 1f;
            for (int y = this.firstLine * this.antialiasing; y < this.terminalLine * this.antialiasing; y += this.antialiasing)
                for (int x = 0; x < this.imageWidth * this.antialiasing; x += this.antialiasing)
                {
                    uint t = 0;
                    // Anti-aliasing
                    for (int aay = y; aay < y + this.antialiasing; aay++)
                    {
                        // Imaginary part, falling from top as aay grows.
                        float f = this.plotSection.top - this.plotSection.Height * (aay / fheight);
                        for (int aax = x; aax < x + this.antialiasing; aax++)
                        {
                            float d = aax / fwidth * this.plotSection.Width + this.plotSection.left;
                            float a = 0f;
                            float b = 0.0f;
                            uint i = 0;
                            float a2;
                            float b2;
                            // a2 and b2 are assigned inside the condition and reused for the next
                            // real part, saving two multiplications per step.
                            while (i < this.depth && (a2 = a * a) + (b2 = b * b) <= 4f)
                            {
                                float temp = a2 - b2 + d;
                                // This line must use the old a, which is why the new real part is
                                // parked in temp first.
                                b = 2f * a * b + f;
                                a = temp;
                                i += 1;
                            }
                            t += i;
                        }
                    }
                    // Truncating division: with antialiasing 2 and counts 10, 10, 11 and 12, the
                    // sum 43 becomes 10.
                    t /= (uint)(this.antialiasing * this.antialiasing);
                    // x / antialiasing is the pixel column, and subtracting firstLine places the
                    // row inside the band bitmap.
                    this.colourSchemeDelegate(this.sliceImage, x / this.antialiasing, y / this.antialiasing - this.firstLine, depth, t);
                }
        }
    }
}
