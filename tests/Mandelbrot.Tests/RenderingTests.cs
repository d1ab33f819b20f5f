/*
 * Checks the plot-section arithmetic (sub-sections from fractions, parsing bounds, changing
 * precision, fitting an aspect ratio) in both precisions, and renders through
 * MandelbrotManagerBase.Create with callbacks that draw each strip into a bitmap and record which
 * rows it covered. Render waits for the finished callback, and the tests then check that the
 * strips tile the image, that each colour scheme paints known points and that antialiasing
 * averages samples. The assembly attribute turns off parallel runs for every test class in the
 * assembly, so these renders never overlap the window tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Xunit;
using PrecisionType = BranoTor.Mandelbrot.MandelbrotRectangleBase.PrecisionType;
using ColourScheme = BranoTor.Mandelbrot.MandelbrotRendererBase.ColourScheme;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BranoTor.Mandelbrot.Tests
{
    /// <summary>
    /// The plot sections and a render through MandelbrotManagerBase, as the views start one.
    /// </summary>
    public class RenderingTests
    {
        /// <summary>
        /// Shared by both callbacks, which lock it. Each strip is stored as its top row and height;
        /// StripsWhenFinished stays -1 until the finished callback records the strip count.
        /// </summary>
        private sealed class Result
        {
            public Bitmap Image;
            public List<int[]> Strips = new List<int[]>();
            public int StripsWhenFinished = -1;
        }

        private static MandelbrotRectangleBase Section(PrecisionType precision, double left, double top, double right, double bottom)
        {
            // Built in double precision and then converted; for Double the conversion returns the
            // same object.
            return new MandelbrotRectangleDoublePrecision(left, top, right, bottom).ChangePrecision(precision);
        }

        private static string[] Bounds(MandelbrotRectangleBase section)
        {
            return new[] { section.LeftString, section.TopString, section.RightString, section.BottomString };
        }

        private static Result Render(MandelbrotRectangleBase section, int width, int height, int antialiasing, ColourScheme colourScheme)
        {
            Result result = new Result { Image = new Bitmap(width, height) };
            ManualResetEvent finished = new ManualResetEvent(false);
            // The depth is always 100, the value the antialiasing test treats as inside the set.
            MandelbrotManagerBase.Create(width, height, section, 100, antialiasing, colourScheme,
                (draw, left, top, stripWidth, stripHeight) =>
                {
                    // Strip callbacks are serialised on result, so only one draws into the bitmap
                    // or adds to the list at a time.
                    lock (result)
                    {
                        using (Graphics graphics = Graphics.FromImage(result.Image))
                            draw(graphics, left, top);
                        result.Strips.Add(new[] { top, stripHeight });
                    }
                },
                () =>
                {
                    lock (result)
                        result.StripsWhenFinished = result.Strips.Count;
                    finished.Set();
                }).Render();
            // Waits at most 20 seconds for the finished callback and fails if it never comes.
            Assert.True(finished.WaitOne(20000), "the render did not finish");
            return result;
        }

        [Theory]
        [InlineData(PrecisionType.Single)]
        [InlineData(PrecisionType.Double)]
        public void CreateTakesASubSectionFromFractionsOfTheParent(PrecisionType precision)
        {
            // Parent 0..4 on both axes, fractions 0.25 across, 0.5 up and 0.5 of the size: left 1,
            // right 1 + 2 = 3, bottom 2, top 2 + 2 = 4. A null parent gives null.
            MandelbrotRectangleBase child = MandelbrotRectangleBase.Create(Section(precision, 0, 4, 4, 0), 0.25, 0.5, 0.5);

            Assert.Equal(precision, child.Precision);
            Assert.Equal(new[] { "1", "4", "3", "2" }, Bounds(child));
            Assert.Null(MandelbrotRectangleBase.Create(null, 0.25, 0.5, 0.5));
        }

        [Theory]
        [InlineData(PrecisionType.Single)]
        [InlineData(PrecisionType.Double)]
        public void CreateParsesFourBoundsAndThrowsOnOneThatDoesNotParse(PrecisionType precision)
        {
            MandelbrotRectangleBase section = MandelbrotRectangleBase.Create(precision, "-2", "1", "1", "-1");

            Assert.Equal(precision, section.Precision);
            Assert.Equal(new[] { "-2", "1", "1", "-1" }, Bounds(section));
            // Width 3 over height 2 gives 1.5; a bound such as "--1" must throw FormatException.
            Assert.Equal(1.5, section.GetAspectRatio());
            Assert.Throws<FormatException>(() => MandelbrotRectangleBase.Create(precision, "-2", "1", "--1", "-1"));
        }

        [Fact]
        public void ChangePrecisionConvertsOrKeepsTheSameSection()
        {
            MandelbrotRectangleBase section = new MandelbrotRectangleDoublePrecision(-2, 1, 1, -1);
            MandelbrotRectangleBase single = section.ChangePrecision(PrecisionType.Single);
            MandelbrotRectangleBase back = single.ChangePrecision(PrecisionType.Double);

            // Asking for the precision a section already has returns that same object; a real
            // change returns the other type with the same bounds as text.
            Assert.Same(section, section.ChangePrecision(PrecisionType.Double));
            Assert.Same(single, single.ChangePrecision(PrecisionType.Single));
            Assert.IsType<MandelbrotRectangleSinglePrecision>(single);
            Assert.IsType<MandelbrotRectangleDoublePrecision>(back);
            Assert.Equal(Bounds(section), Bounds(single));
            Assert.Equal(Bounds(section), Bounds(back));
        }

        [Theory]
        [InlineData(PrecisionType.Single)]
        [InlineData(PrecisionType.Double)]
        public void AdjustToAspectRatioMovesOnlyTheTopAndThumbnailsKeepTheRatio(PrecisionType precision)
        {
            // Only the top moves: width 3 at ratio 1.5 needs height 2, so the top goes from 5 to
            // -1 + 2 = 1. A 255-wide thumbnail is then 255 / 1.5 = 170 high.
            MandelbrotRectangleBase section = Section(precision, -2, 5, 1, -1).AdjustToAspectRatio(1.5);

            Assert.Equal(new[] { "-2", "1", "1", "-1" }, Bounds(section));
            Assert.Equal(170, section.GetThumbnailHeight(255));
        }

        [Theory]
        [InlineData(PrecisionType.Single)]
        [InlineData(PrecisionType.Double)]
        public void RenderDrawsEveryLineOnceAndThenFinishes(PrecisionType precision)
        {
            Result result = Render(Section(precision, -2, 1, 1, -1), 30, 100, 1, ColourScheme.BlackAndWhite);

            int nextLine = 0;
            // Sorted by top, each strip must start where the last one ended, so rows 0 to 99 are
            // covered with no gap or overlap. StripsWhenFinished equal to the count shows that no
            // strip came after the finished callback.
            foreach (int[] strip in result.Strips.OrderBy(s => s[0]))
            {
                Assert.Equal(nextLine, strip[0]);
                nextLine += strip[1];
            }
            Assert.Equal(100, nextLine);
            Assert.Equal(result.Strips.Count, result.StripsWhenFinished);
        }

        /// <summary>
        /// On a 4 by 201 image of -2..1 by -1..1, pixel (2, 100) is c = 0, inside the set, and
        /// pixel (3, 100) is c = 1, which escapes after 3 iterations.
        /// </summary>
        [Theory]
        [InlineData(PrecisionType.Single)]
        [InlineData(PrecisionType.Double)]
        public void EachSchemePaintsTheInsideBlackAndAnOutsidePointByItsIterations(PrecisionType precision)
        {
            // Indexed by each scheme's enum value, so this list's order must follow the enum's.
            Color[] outside =
            {
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(252, 252, 252),
                Color.FromArgb(255, 3, 0),
                Color.FromArgb(135, 23, 245),
                Color.FromArgb(135, 245, 23),
                Color.FromArgb(23, 135, 245),
                Color.FromArgb(23, 245, 135),
                Color.FromArgb(245, 135, 23),
                Color.FromArgb(245, 23, 135),
            };
            foreach (ColourScheme colourScheme in Enum.GetValues(typeof(ColourScheme)))
            {
                Bitmap image = Render(Section(precision, -2, 1, 1, -1), 4, 201, 1, colourScheme).Image;

                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(2, 100).ToArgb());
                Assert.Equal(outside[(int)colourScheme].ToArgb(), image.GetPixel(3, 100).ToArgb());
            }
        }

        /// <summary>
        /// Antialiasing 2 samples the same points as a render of twice the size without it. In
        /// gray scale an iteration count i below 255 shows as 255 - i and the inside as 0, so the
        /// counts read back from the large image give each small pixel's average.
        /// </summary>
        [Theory]
        [InlineData(PrecisionType.Single)]
        [InlineData(PrecisionType.Double)]
        public void Antialiasing2PaintsTheAverageOfFourSamples(PrecisionType precision)
        {
            MandelbrotRectangleBase section = Section(precision, -0.8, 0.15, -0.7, 0.05);
            Bitmap samples = Render(section, 40, 100, 1, ColourScheme.GrayScale).Image;
            Bitmap image = Render(section, 20, 50, 2, ColourScheme.GrayScale).Image;

            // A red value of 0 is read as the depth 100 (inside); otherwise the count is 255 minus
            // red.
            Func<int, int, uint> iterations = (x, y) => samples.GetPixel(x, y).R == 0 ? 100u : 255u - samples.GetPixel(x, y).R;
            for (int y = 0; y < 50; y++)
                for (int x = 0; x < 20; x++)
                {
                    // Integer average of the four samples: counts 3, 4, 5 and 6 give 18 / 4 = 4,
                    // so red 251; four inside samples give 100, which is painted black.
                    uint average = (iterations(2 * x, 2 * y) + iterations(2 * x + 1, 2 * y)
                        + iterations(2 * x, 2 * y + 1) + iterations(2 * x + 1, 2 * y + 1)) / 4;
                    Assert.Equal(average == 100 ? 0 : 255 - (int)average, image.GetPixel(x, y).R);
                }
        }
    }
}
