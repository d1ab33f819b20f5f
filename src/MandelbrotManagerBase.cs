/*
 * Splits a Mandelbrot render into horizontal bands of image rows and renders each band on its own
 * background thread. Create picks a single- or double-precision manager from the plot section's
 * precision. Render starts a manager thread that builds the slices, asks the concrete subclass for
 * one renderer per slice, starts every worker, joins them all and then raises the finished
 * callback. Each worker renders its band, hands a draw delegate for it to the draw callback, and
 * then disposes its renderer.
 */
using System;
using System.Threading;
using System.Drawing;

namespace BranoTor.Mandelbrot
{
    public abstract class MandelbrotManagerBase
    {
        /// <summary>
        /// Receives a delegate that paints one finished band, plus the band's area in image pixels.
        /// It is called on a renderer thread, and the renderer is disposed as soon as it returns,
        /// so draw must be used before returning.
        /// </summary>
        public delegate void DrawCallback(DrawMandelbrotSection draw,
			int left, int top, int width, int height);
        public delegate void FinishedCallback();

        private Thread managerThread;

        public static MandelbrotManagerBase Create(int imageWidth, int imageHeight,
            MandelbrotRectangleBase plotSection,
            uint depth, int antialiasing,
            MandelbrotRendererBase.ColourScheme colourScheme,
            DrawCallback drawCallback, FinishedCallback finishedCallback)
        {
            MandelbrotManagerBase manager = null;
            // The cast below must match the precision that the plot section reports. A precision
            // other than Single or Double leaves manager null, and null is returned.
            switch (plotSection.Precision)
            {
                case MandelbrotRectangleBase.PrecisionType.Single:
                    manager = new MandelbrotManagerSinglePrecision(imageWidth, imageHeight,
                        (MandelbrotRectangleSinglePrecision) plotSection, 
                         depth, antialiasing, colourScheme, drawCallback,
                        finishedCallback);
                    break;
                case MandelbrotRectangleBase.PrecisionType.Double:
                    manager = new MandelbrotManagerDoublePrecision(imageWidth, imageHeight,
                        (MandelbrotRectangleDoublePrecision)plotSection,
                         depth, antialiasing, colourScheme, drawCallback,
                        finishedCallback);
                    break;
            }

            return manager;
        }

        public void Render()
        {
            // Runs ManagerThread off the caller's thread, so Render returns at once. As a
            // background thread it does not keep the process alive.
            this.managerThread = new Thread(ManagerThread);
            this.managerThread.Name = "Mandelbrot Manager Thread";
            this.managerThread.IsBackground = true;
            this.managerThread.Start();
        }

        protected abstract void ManagerThread();
    }

    public abstract class MandelbrotManagerGenericBase<T> : MandelbrotManagerBase
    {
        /// <summary>
        /// One band: rows from firstLine up to but not including terminalLine, with its renderer
        /// and its worker thread. As a struct it is boxed when passed to Thread.Start, so each
        /// worker unboxes its own copy.
        /// </summary>
        protected struct Slice
        {
            public Thread thread;
            public MandelbrotRendererGenericBase<T> renderer;
            public int firstLine, terminalLine;
        }

        protected int                               imageWidth;
        protected int                               imageHeight;
        protected MandelbrotRectangleGenericBase<T> plotSection;
        protected uint                              depth;
        protected int                               antialiasing;
        protected MandelbrotRendererBase.ColourScheme colourScheme; 
        private DrawCallback                        drawCallback;
        private FinishedCallback                    finishedCallback;
        private Slice[]                             slices;

        protected MandelbrotManagerGenericBase(int imageWidth, int imageHeight,
            MandelbrotRectangleGenericBase<T> plotSection,
            uint depth, int antialiasing,
            MandelbrotRendererBase.ColourScheme colourScheme,
            DrawCallback drawCallback, FinishedCallback finishedCallback)
	    {
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
            this.plotSection = plotSection;
		    this.depth = depth;
            this.antialiasing = antialiasing;
            this.colourScheme = colourScheme;
            this.drawCallback = drawCallback;
            this.finishedCallback = finishedCallback;
	    }

        protected override void ManagerThread()
	    {
            // Four slices per processor. Rows are split evenly and the last slice takes the
            // remainder: with height 203 and 8 slices, sliceHeight is 25, the slices cover 0-25,
            // 25-50 up to 150-175, and the last covers 175-203. A height below the slice count
            // gives sliceHeight 0, and every slice but the last is empty.
            int numberOfSlices = Environment.ProcessorCount * 4;
            int sliceHeight = this.imageHeight / numberOfSlices;
            int firstLine = 0;
            this.slices = new Slice[numberOfSlices];
            for (int i = 0; i < numberOfSlices; i++)
            {
                Slice slice = new Slice();
                slice.thread = new Thread(RendererThread);
                slice.thread.Name = "Mandelbrot Renderer Thread";
                slice.thread.IsBackground = true;
                slice.firstLine = firstLine;
                // firstLine advances only in the non-last branch, after slice.firstLine has taken
                // the old value, so consecutive slices meet with no gap or overlap.
                slice.terminalLine = (i >= numberOfSlices - 1) ? this.imageHeight : (firstLine += sliceHeight);
                // CreateRenderer builds the renderer from the row range, so it must run after both
                // line fields are set.
                slice.renderer = this.CreateRenderer(slice);
                this.slices[i] = slice;
            }

            // start threads
            for (int i = 0; i < numberOfSlices; i++)
            {
                this.slices[i].thread.Start(this.slices[i]);
            }

            // wait for them all to finish
            for (int i = 0; i < numberOfSlices; i++)
            {
                // Joins in slice order, so the finished callback fires only after every worker has
                // returned from its draw callback.
                this.slices[i].thread.Join();
            }

            // notify that it's all done
            if (this.finishedCallback != null)
                this.finishedCallback();
	    }

        /// <summary>
        /// Draws the band at left 0 and top firstLine, sized by the renderer's SliceImageSize.
        /// Disposal follows the callback, so the callback must finish with draw synchronously.
        /// </summary>
        private void RendererThread(object obj)
        {
            Slice slice = (Slice)obj;

            slice.renderer.Render();
            DrawMandelbrotSection draw = new DrawMandelbrotSection(slice.renderer.Draw);
            this.drawCallback(draw, 0, slice.firstLine, slice.renderer.SliceImageSize.Width,
                slice.renderer.SliceImageSize.Height);
            slice.renderer.Dispose();
            slice.renderer = null;
        }

        /// <summary>
        /// Each precision overrides this to build its matching renderer from the slice's rows and
        /// the manager's shared settings.
        /// </summary>
        protected abstract MandelbrotRendererGenericBase<T> CreateRenderer(Slice slice);
    }

    public class MandelbrotManagerSinglePrecision : MandelbrotManagerGenericBase<float>
    {
        public MandelbrotManagerSinglePrecision(int imageWidth, int imageHeight, 
            MandelbrotRectangleSinglePrecision plotSection, 
            uint depth, int antialiasing, 
            MandelbrotRendererBase.ColourScheme colourScheme, 
            DrawCallback drawCallback, FinishedCallback finishedCallback)
            : base(imageWidth, imageHeight, plotSection, 
                depth, antialiasing, colourScheme, drawCallback, finishedCallback)
	    {
	    }

        protected override MandelbrotRendererGenericBase<float> CreateRenderer(MandelbrotManagerGenericBase<float>.Slice slice)
        {
            return new MandelbrotRendererSinglePrecision(imageWidth, imageHeight,
                slice.firstLine, slice.terminalLine, this.plotSection, this.depth, antialiasing,
                colourScheme);
        }
    }

    public class MandelbrotManagerDoublePrecision : MandelbrotManagerGenericBase<double>
    {
        public MandelbrotManagerDoublePrecision(int imageWidth, int imageHeight, 
            MandelbrotRectangleDoublePrecision plotSection,
            uint depth, int antialiasing, 
            MandelbrotRendererBase.ColourScheme colourScheme, 
            DrawCallback drawCallback, FinishedCallback finishedCallback)
            : base(imageWidth, imageHeight, plotSection, 
                depth, antialiasing, colourScheme, drawCallback, finishedCallback)
	    {
	    }

        protected override MandelbrotRendererGenericBase<double> CreateRenderer(MandelbrotManagerGenericBase<double>.Slice slice)
        {
            return new MandelbrotRendererDoublePrecision(imageWidth, imageHeight,
                slice.firstLine, slice.terminalLine, this.plotSection, this.depth, antialiasing,
                colourScheme);
        }
    }
}
