/*
 * Holds the geometry, iteration limit and colour binding shared by the precision-specific
 * renderers, and owns the bitmap for one band of the image. The band covers rows firstLine up to
 * but not including terminalLine of an imageWidth × imageHeight picture. Derived Render methods
 * fill the band, Draw copies it onto a Graphics, and Dispose releases it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace BranoTor.Mandelbrot
{
    public abstract class MandelbrotRendererGenericBase<T> : MandelbrotRendererBase, IDisposable
    {
        protected readonly int imageWidth;
        protected readonly int imageHeight;
        protected readonly int firstLine;
        protected readonly int terminalLine;
        protected readonly MandelbrotRectangleGenericBase<T> plotSection;
        protected readonly uint depth;
        protected readonly int antialiasing;
        protected Bitmap sliceImage;
        private bool isDisposed;

        protected MandelbrotRendererGenericBase(
            int imageWidth,
            int imageHeight,
            int firstLine,
            int terminalLine,
            MandelbrotRectangleGenericBase<T> plotSection,
            uint depth,
            int antialiasing,
            ColourScheme colourScheme
            ) : base(colourScheme)
        {
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
            this.firstLine = firstLine;
            this.terminalLine = terminalLine;
            this.plotSection = plotSection;
            this.depth = depth;
            this.antialiasing = antialiasing;
            // Holds one row per rendered line, so terminalLine must exceed firstLine for the
            // Bitmap to be created.
            this.sliceImage = new Bitmap(imageWidth, terminalLine - firstLine, PixelFormat.Format24bppRgb);
        }

        // Finalizer.
        ~MandelbrotRendererGenericBase()
        {
            // If any of the unmanaged resources exist, dispose them.
            Dispose(false);
        }

        public Size SliceImageSize
        {
            get
            {
                // After disposal the size reads as empty instead of touching the released bitmap.
                return this.isDisposed ? Size.Empty : this.sliceImage.Size;
            }
        }

        public MandelbrotRectangleGenericBase<T> PlotSection
        {
            get
            {
                // After disposal the section reads as null.
                return this.isDisposed ? null : this.plotSection;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless. When called from the finalizer
            // (disposing false), the bitmap is left alone because it may already have been
            // finalized.
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // Dispose any IDisposable member variables here.
                    this.sliceImage.Dispose();
                    this.sliceImage = null;
                }
            }

            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);

            // Since we've done the cleanup, tell GC that it doesn't need
            // to call the finalizer:
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Copies the band at its pixel size. Call it after Render and before Dispose, since
        /// Dispose nulls the bitmap.
        /// </summary>
        public void Draw(Graphics dc, int left, int top)
        {
            dc.DrawImageUnscaled(sliceImage, left, top);
        }

        public abstract void Render();
    }
}
