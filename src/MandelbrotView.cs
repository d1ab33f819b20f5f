/*
 * Shows a rendered Mandelbrot image in a scrollable control and lets the user mark a zoom
 * rectangle with the mouse. The image is a bitmap shared between the UI thread and the renderer
 * threads. Code that draws into it or hands it on takes its lock, while OnPaint only tries the
 * lock for 500 ms before asking for another paint. RefreshFractal clears the bitmap and starts a
 * manager: its draw callback copies each finished band in and invalidates it, and its finished
 * callback can update a keyframe thumbnail. Mouse down, move and up create, resize or move a
 * rectangle kept at the bitmap's aspect ratio, and a right click inside it zooms the plot section
 * and re-renders.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

namespace BranoTor.Mandelbrot
{
    public class MandelbrotView : ScrollableControl, ISupportInitialize
    {
        // FIELDS
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem addKeyframeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showFractalAttributesMenuItem;
        /// <summary>
        /// The region to render; while it is null, RefreshFractal only clears the bitmap.
        /// </summary>
        private MandelbrotRectangleBase     plotSection = null;
        private MandelbrotRendererBase.ColourScheme colourScheme;
        /// <summary>
        /// A change takes effect at the next RefreshFractal, which reallocates the bitmap when its
        /// size differs.
        /// </summary>
        private Size                        imageSize = new Size(300, 200);
        private uint			            depth = 100;
        private int			                antialiasing = 1;
        /// <summary>
        /// Created in EndInit, reallocated by RefreshFractal, and written by renderer threads
        /// through DrawMandelbrot.
        /// </summary>
        private Bitmap                      viewport = null;
        /// <summary>
        /// Guards viewport between the UI thread and the renderer and manager threads.
        /// </summary>
        private object                      syncViewport = new object();
        private IKeyframeCollection          keyframeCollection = null;
        private FractalForm                 fractalForm = null;

        // mouse zooming
        private bool                        isMouseZooming = false;
        /// <summary>
        /// The part of the zoom rectangle under the pointer: Outside, the middle (moves it), or a
        /// 10-pixel corner or edge band (resizes it).
        /// </summary>
        private enum DragZone { Outside, Centre, BottomRight, TopLeft, TopRight, BottomLeft, Right, Bottom, Left, Top};
        /// <summary>
        /// Held in bitmap coordinates, independent of scrolling. A negative width or height marks
        /// it to be hidden on mouse up.
        /// </summary>
        private Rectangle                   zoomRectangle = new Rectangle();
        private bool                        showZoomRectangle = false;
        /// <summary>
        /// The zone being dragged; Outside becomes BottomRight once a new rectangle is started.
        /// </summary>
        private DragZone                    dragZone = DragZone.Outside;
        private Pen                         zoomPen = new Pen(Color.Red);
        /// <summary>
        /// A half-transparent red fill (alpha 127) drawn over the image inside the red outline.
        /// </summary>
        private Brush                       zoomBrush = new SolidBrush(Color.FromArgb(127, Color.Red));
        /// <summary>
        /// The offset from the rectangle's top-left corner to the grab point, so a Centre drag
        /// moves the rectangle without it jumping to the pointer.
        /// </summary>
        private Size                        dragOffset = new Size();
        /// <summary>
        /// The candidate built by UpdateSize; it replaces zoomRectangle only if it fits inside the
        /// bitmap.
        /// </summary>
        private Rectangle                   tempRectangle = new Rectangle();

        // PUBLIC INTERFACE
        public MandelbrotView()
        {
            InitializeComponent();
            // Double buffering reduces flicker while the zoom rectangle is redrawn on every mouse
            // move.
            this.DoubleBuffered = true;
        }

        [System.ComponentModel.DefaultValue(typeof(Size), "300, 200")]
        [Category("Data")]
        [Description("The size of the image in pixels.")]
        public Size ImageSize
        {
            get { return imageSize; }
            // AutoScrollMinSize brings up scroll bars when the control is smaller than the image;
            // the bitmap itself is not resized here.
            set { imageSize = value; AutoScrollMinSize = imageSize; }
        }

        public MandelbrotRectangleBase PlotSection
        {
            set { plotSection = value; }
            get { return plotSection; }
        }

        [System.ComponentModel.DefaultValue(typeof(uint), "100")]
        [Category("Data")]
        [Description("The maximum number of iterations per pixel.")]
        public uint Depth
        {
            set { depth = value; }
            get { return depth; }
        }

        public int Antialiasing
        {
            set { antialiasing = value; }
            get { return antialiasing; }
        }

        public MandelbrotRendererBase.ColourScheme ColourScheme
        {
            set { colourScheme = value; }
            get { return colourScheme; }
        }

        public IKeyframeCollection KeyframeCollection
        {
            set { keyframeCollection = value; }
        }

        public FractalForm FractalForm
        {
            set { fractalForm = value; }
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (viewport != null)
                    viewport.Dispose();
                if (components != null)
			        components.Dispose();
            }
		    base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addKeyframeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showFractalAttributesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showFractalAttributesMenuItem,
            this.addKeyframeMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(174, 48);
            // 
            // addKeyframeMenuItem
            // 
            this.addKeyframeMenuItem.Name = "addKeyframeMenuItem";
            this.addKeyframeMenuItem.Size = new System.Drawing.Size(149, 22);
            this.addKeyframeMenuItem.Text = "Add Keyframe";
            this.addKeyframeMenuItem.Click += new System.EventHandler(this.addKeyframeMenuItem_Click);
            // 
            // showFractalAttributesMenuItem
            // 
            this.showFractalAttributesMenuItem.Name = "showFractalAttributesMenuItem";
            this.showFractalAttributesMenuItem.Size = new System.Drawing.Size(173, 22);
            this.showFractalAttributesMenuItem.Text = "Fractal Attributes...";
            this.showFractalAttributesMenuItem.Click += new System.EventHandler(this.showFractalAttributesMenuItem_Click);
            // 
            // MandelbrotView
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.Cursor = System.Windows.Forms.Cursors.Cross;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected override void OnPaint(PaintEventArgs e)
	    {
            base.OnPaint (e);
            if (!this.DesignMode)
            {
                // Waits at most 500 ms for the lock, which a renderer thread holds while it draws
                // a band. If the lock can't be taken, the clip area is invalidated again, so the
                // paint is retried instead of blocking the UI.
                if (Monitor.TryEnter(syncViewport, 500))
                {
                    try
                    {
                        // AutoScrollPosition is zero or negative, so adding it shifts bitmap
                        // coordinates into client coordinates; the zoom rectangle gets the same
                        // offset.
                        e.Graphics.DrawImageUnscaled(viewport, AutoScrollPosition.X, AutoScrollPosition.Y);
                        if (showZoomRectangle)
                        {
                            Rectangle zoomRect = new Rectangle(zoomRectangle.Location, zoomRectangle.Size);
                            zoomRect.Offset(AutoScrollPosition);
                            e.Graphics.DrawRectangle(zoomPen, zoomRect);
                            // DrawRectangle covers Width+1 by Height+1 pixels. Shifting by one and
                            // shrinking by one fills only the pixels inside the outline.
                            zoomRect.Offset(1, 1);
                            zoomRect.Width -= 1;
                            zoomRect.Height -= 1;
                            e.Graphics.CompositingMode = CompositingMode.SourceOver;
                            e.Graphics.FillRectangle(zoomBrush, zoomRect);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(syncViewport);
                    }
                }
                else
                {
                    this.Invalidate(e.ClipRectangle);
                }
            }
	    }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                // A press counts only within the bitmap's width and height, compared here in
                // client coordinates.
                if (e.X < viewport.Size.Width && e.Y < viewport.Size.Height)
                {
                    // Undoes the scroll offset to get bitmap coordinates. With the view scrolled
                    // down 40 pixels, AutoScrollPosition.Y is -40, so a click at client y 10 is
                    // bitmap y 50.
                    int x = e.X - AutoScrollPosition.X;
                    int y = e.Y - AutoScrollPosition.Y;

                    isMouseZooming = true;
                    
                    // A press outside a shown rectangle starts a new one; a press inside picks the
                    // corner, edge or middle to drag.
                    dragZone = GetDragZone(x, y);

                    if (dragZone == DragZone.Centre)
                    {
                        dragOffset.Width = x - zoomRectangle.Left;
                        dragOffset.Height = y - zoomRectangle.Top;
                    }

                    showZoomRectangle = true;
                    // Applies the press at once, so a new rectangle is anchored at the press
                    // point.
                    UpdateSize(dragZone, x, y);
                }
            }
        }

        /// <summary>
        /// Corners and edges are bands 10 pixels wide inside the rectangle, and corners are tested
        /// first, so they win where bands overlap. For a 100 by 60 rectangle at (0,0), the point
        /// (95,3) has x &gt;= 90 and y &lt; 10, so it is TopRight. The outer test uses &gt; Right
        /// and &gt; Bottom, so points on those edges count as inside.
        /// </summary>
        private DragZone GetDragZone(int x, int y)
        {
            if (!showZoomRectangle || x < zoomRectangle.Left || x > zoomRectangle.Right || 
                y < zoomRectangle.Top || y > zoomRectangle.Bottom)
            {
                // x, y is outside zoom rectangle
                return DragZone.Outside;
            }
            x -= zoomRectangle.Left;
            y -= zoomRectangle.Top;
            if (x >= zoomRectangle.Width - 10 && y >= zoomRectangle.Height - 10)
                return DragZone.BottomRight;
            else if (x < 10 && y < 10)
                return DragZone.TopLeft;
            else if (x >= zoomRectangle.Width - 10 && y < 10)
                return DragZone.TopRight;
            else if (x < 10 && y >= zoomRectangle.Height - 10)
                return DragZone.BottomLeft;
            else if (x >= zoomRectangle.Width - 10)
                return DragZone.Right;
            else if (y >= zoomRectangle.Height - 10)
                return DragZone.Bottom;
            else if (x < 10)
                return DragZone.Left;
            else if (y < 10)
                return DragZone.Top;
            else
                return DragZone.Centre;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int x = e.X - AutoScrollPosition.X;
            int y = e.Y - AutoScrollPosition.Y;
            // While dragging, every move reshapes the rectangle; otherwise the cursor previews
            // what a drag from this point would do.
            if (isMouseZooming)
            {
                UpdateSize(dragZone, x, y);
            }
            else if (showZoomRectangle)
            {
                // set cursor
                UpdateDragCursor(GetDragZone(x, y));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && isMouseZooming)
            {
                UpdateSize(dragZone, e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
                // Dragging a corner past the opposite one leaves a negative width or height, which
                // the fit test in UpdateSize accepts. Releasing the button in that state hides the
                // rectangle.
                if (zoomRectangle.Width < 0 || zoomRectangle.Height < 0)
                {
                    // hide zoom rectangle
                    showZoomRectangle = false;
                    UpdateDragCursor(DragZone.Outside);
                }
                isMouseZooming = false;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Right)
            {
                int x = e.X - AutoScrollPosition.X;
                int y = e.Y - AutoScrollPosition.Y;
                // Uses the same inclusive bounds as GetDragZone. A right click inside the shown
                // rectangle zooms to it; anywhere else it opens the context menu.
                if (showZoomRectangle && x >= zoomRectangle.Left && x<= zoomRectangle.Right
                    && y >= zoomRectangle.Top && y <= zoomRectangle.Bottom)
                {
                    Zoom();
                }
                else
                {
                    this.contextMenuStrip.Show(this, e.Location);
                }
            }
        }

        private void UpdateDragCursor(DragZone zone)
        {
            // Opposite corners share a diagonal resize cursor, and opposite edges share a straight
            // one.
            switch (zone)
            {
                case DragZone.Outside:
                    this.Cursor = Cursors.Cross;
                    break;
                case DragZone.Centre:
                    this.Cursor = Cursors.SizeAll;
                    break;
                case DragZone.BottomRight:
                case DragZone.TopLeft:
                    this.Cursor = Cursors.SizeNWSE;
                    break;
                case DragZone.TopRight:
                case DragZone.BottomLeft:
                    this.Cursor = Cursors.SizeNESW;
                    break;
                case DragZone.Right:
                case DragZone.Left:
                    this.Cursor = Cursors.SizeWE;
                    break;
                case DragZone.Bottom:
                case DragZone.Top:
                    this.Cursor = Cursors.SizeNS;
                    break;
            }

        }

        /// <summary>
        /// Builds a candidate in tempRectangle from the drag zone and the bitmap point, then
        /// commits it only if it fits inside the bitmap. Corner and edge drags keep the rectangle
        /// at the bitmap's width-to-height ratio.
        /// </summary>
        private void UpdateSize(DragZone zone, int x, int y)
        {
            // Starts a zero-size rectangle at the point. Setting the field dragZone, not the local
            // zone, makes later moves drag its bottom-right corner.
            if (zone == DragZone.Outside)
            {
                tempRectangle.X = x;
                tempRectangle.Y = y;
                tempRectangle.Width = 0;
                tempRectangle.Height = 0;
                dragZone = DragZone.BottomRight;
            }
            else
            {
                tempRectangle.X = zoomRectangle.X;
                tempRectangle.Y = zoomRectangle.Y;
                tempRectangle.Width = zoomRectangle.Width;
                tempRectangle.Height = zoomRectangle.Height;

                // move the corner dragged to mouse position, the opposite corner remains stationary.
                // calculate the new location of the dragged corner lying on the true path (which might not be directly under the mouse)
                long w = viewport.Width;
                long h = viewport.Height;

                switch (zone)
                {
                    // x is the orthogonal projection of the pointer onto the line from the fixed
                    // top-left corner with slope h/w, and y is then taken on that line. For a 300
                    // by 200 bitmap, a corner at (0,0) and the pointer at (150,150): x =
                    // (90000*150 + 60000*150) / 130000 ≈ 173.1, so 173, and y = 200*173/300 ≈
                    // 115.3, so 115, giving a 173 by 115 rectangle.
                    case DragZone.BottomRight:
                        {
                            long left = tempRectangle.Left;
                            long top = tempRectangle.Top;
                            // Ax + By = C
                            // Rx + Qy = S
                            x = (int)Math.Round((double)(h * h * left + w * w * x - top * h * w + y * h * w) / (double)(h * h + w * w));
                            y = (int)Math.Round((double)(h * x - h * left + w * top) / (double)w);
                            break;
                        }
                    // The same projection, with the fixed corner at the bottom right.
                    case DragZone.TopLeft:
                        {
                            long right = tempRectangle.Right;
                            long bottom = tempRectangle.Bottom;
                            // Ax + By = C
                            // Rx + Qy = S
                            x = (int)Math.Round((double)(h * h * right + w * w * x - bottom * h * w + y * h * w) / (double)(h * h + w * w));
                            y = (int)Math.Round((double)(h * x - h * right + w * bottom) / (double)w);
                            break;
                        }
                    // The fixed corner is bottom-left and the line falls as x grows, so the signs
                    // of the cross terms flip.
                    case DragZone.TopRight:
                        {
                            long left = tempRectangle.Left;
                            long bottom = tempRectangle.Bottom;
                            // Ax + By = C
                            // Rx + Qy = S
                            x = (int)Math.Round((double)(h * h * left + w * w * x + bottom * h * w - y * h * w) / (double)(h * h + w * w));
                            y = (int)Math.Round((double)(h * left - h * x + w * bottom) / (double)w);
                            break;
                        }
                    case DragZone.BottomLeft:
                        {
                            long right = tempRectangle.Right;
                            long top = tempRectangle.Top;
                            // Ax + By = C
                            // Rx + Qy = S
                            x = (int)Math.Round((double)(h * h * right + w * w * x + top * h * w - y * h * w) / (double)(h * h + w * w));
                            y = (int)Math.Round((double)(h * right - h * x + w * top) / (double)w);
                            break;
                        }
                    // An edge drag keeps the pointer's coordinate across the edge, derives the
                    // other coordinate from the ratio, and is then sized as the matching corner.
                    // With left and top at 0 in a 300 by 200 bitmap, x 150 gives y 100.
                    case DragZone.Right:
                        y = (int)Math.Round((double)(h * x - h * tempRectangle.Left + w * tempRectangle.Top) / (double)w);
                        zone = DragZone.BottomRight;
                        break;
                    case DragZone.Bottom:
                        x = (int)Math.Round((double)(w * y + h * tempRectangle.Left - w * tempRectangle.Top) / (double)h);
                        zone = DragZone.BottomRight;
                        break;
                    // Left and Top edges are sized from the fixed bottom-right corner, in the same
                    // way as TopLeft.
                    case DragZone.Left:
                        y = (int)Math.Round((double)(h * x - h * tempRectangle.Right + w * tempRectangle.Bottom) / (double)w);
                        zone = DragZone.TopLeft;
                        break;
                    case DragZone.Top:
                        x = (int)Math.Round((double)(w * y + h * tempRectangle.Right - w * tempRectangle.Bottom) / (double)h);
                        zone = DragZone.TopLeft;
                        break;
                }

                // Only the coordinates of the dragged sides change, so the opposite corner stays
                // fixed. Centre keeps the size and puts the top-left at the pointer minus
                // dragOffset.
                switch (zone)
                {
                    case DragZone.BottomRight:
                        tempRectangle.Width = x - tempRectangle.Left;
                        tempRectangle.Height = y - tempRectangle.Top;
                        break;
                    case DragZone.TopLeft:
                        tempRectangle.Width = tempRectangle.Right - x;
                        tempRectangle.Height = tempRectangle.Bottom - y;
                        tempRectangle.X = x;
                        tempRectangle.Y = y;
                        break;
                    case DragZone.TopRight:
                        tempRectangle.Width = x - tempRectangle.Left;
                        tempRectangle.Height = tempRectangle.Bottom - y;
                        tempRectangle.Y = y;
                        break;
                    case DragZone.BottomLeft:
                        tempRectangle.Width = tempRectangle.Right - x;
                        tempRectangle.Height = y - tempRectangle.Top;
                        tempRectangle.X = x;
                        break;
                    case DragZone.Right:
                        tempRectangle.Width = x - tempRectangle.Left;
                        break;
                    case DragZone.Bottom:
                        tempRectangle.Height = y - tempRectangle.Top;
                        break;
                    case DragZone.Left:
                        tempRectangle.Width = tempRectangle.Right - x;
                        tempRectangle.X = x;
                        break;
                    case DragZone.Top:
                        tempRectangle.Height = tempRectangle.Bottom - y;
                        tempRectangle.Y = y;
                        break;
                    case DragZone.Centre:
                        tempRectangle.X = x - dragOffset.Width;
                        tempRectangle.Y = y - dragOffset.Height;
                        break;
                }

            }

            // we don't allow negative sizes of zoom rectangle - set it below 0 to hide it.
            // the zoom rectangle has to fit in the viewport
            if (tempRectangle.Left >= 0 && tempRectangle.Right < viewport.Width &&
                tempRectangle.Top >= 0 && tempRectangle.Bottom < viewport.Height)
            {
                // Repaints the union of the old and new rectangles, grown by one pixel for the
                // outline and shifted into client coordinates. A candidate that does not fit
                // leaves zoomRectangle unchanged, so the rectangle stops at the bitmap edges;
                // Right must stay below Width because the outline is drawn on the Right column.
                Rectangle invalidateRectangle = Rectangle.Union(zoomRectangle, tempRectangle);
                invalidateRectangle.Inflate(1, 1);
                invalidateRectangle.Offset(AutoScrollPosition);

                zoomRectangle.X = tempRectangle.X;
                zoomRectangle.Y = tempRectangle.Y;
                zoomRectangle.Width = tempRectangle.Width;
                zoomRectangle.Height = tempRectangle.Height;

                this.Invalidate(invalidateRectangle);
            }
        }

        private void showFractalAttributesMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives the bitmap's aspect ratio. The plot section is replaced and
            // re-rendered only on OK, and the form is disposed after it closes.
            FractalAttributesForm propertiesForm = new FractalAttributesForm();
            propertiesForm.PlotSection = this.PlotSection;
            propertiesForm.ImageAspectRatio = (double)this.viewport.Width / (double)this.viewport.Height;
            DialogResult result = propertiesForm.ShowDialog(this.fractalForm);
            if (result == DialogResult.OK)
            {
                this.PlotSection = propertiesForm.PlotSection;
                RefreshFractal();
            }
            propertiesForm.Dispose();
        }

        private void addKeyframeMenuItem_Click(object sender, EventArgs e)
        {
            // Holds the lock so renderer threads cannot draw into the bitmap while the keyframe is
            // given it.
            lock (syncViewport)
            {
                keyframeCollection.AddKeyframe(this.PlotSection, this.ImageSize, this.Depth, 
                    this.Antialiasing, this.ColourScheme, this.viewport);
            }
        }

        /// <summary>
        /// The manager's draw callback, run on a renderer thread. The band is painted into the
        /// bitmap under the lock, then its area, shifted by the scroll offset, is invalidated: with
        /// top 50 and the view scrolled down 30, the invalidated area starts at client y 20.
        /// </summary>
        public void DrawMandelbrot(DrawMandelbrotSection draw, int left, int top, int width, int height)
        {
            lock (syncViewport)
            {
                using (Graphics graphics = Graphics.FromImage(viewport))
                    draw(graphics, left, top);
            }
            this.Invalidate(new Rectangle(left + this.AutoScrollPosition.X, top + this.AutoScrollPosition.Y, width, height));
        }

        /// <summary>
        /// The finished callback, run on the manager thread after every band has been drawn. When
        /// the owning form's Tag holds a string, that string is used to look up a keyframe, whose
        /// thumbnail is refreshed from the finished bitmap under the lock.
        /// </summary>
        public void FinishedRendering()
        {
            if (keyframeCollection != null && fractalForm != null && 
                fractalForm.Tag != null && fractalForm.Tag is string)
            {
                IKeyframe keyframe = keyframeCollection.GetKeyframe((string) fractalForm.Tag);
                if (keyframe != null)
                {
                    lock (syncViewport)
                    {
                        keyframe.UpdateThumbnailFromBitmap(viewport, plotSection);
                    }
                }
            }
        }

        private void Zoom()
        {
            this.showZoomRectangle = false;
            UpdateDragCursor(DragZone.Outside);

            // Turns the rectangle into fractions of the bitmap span (size minus one pixel): the x
            // offset from the left, the y offset from the bottom edge, and the width share. For a
            // 300 by 200 bitmap and a 150 by 100 rectangle at (30,20), Bottom is 120, the x offset
            // is 30/299 ≈ 0.100, the y offset is 79/199 ≈ 0.397 and the portion is 150/299 ≈
            // 0.502. A one-pixel dimension gives 0 rather than dividing by zero.
            double imageOffsetX = (viewport.Width == 1) ? 0.0 : (double)zoomRectangle.Left / (double)(viewport.Width - 1);
            double imageOffsetY = (viewport.Height == 1) ? 0.0 : (double)(viewport.Height - zoomRectangle.Bottom - 1) / (double)(viewport.Height - 1);
            double imagePortion = (viewport.Width == 1) ? 0.0 : (double)zoomRectangle.Width / (double)(viewport.Width - 1);
            MandelbrotRectangleBase plotSectionNew = MandelbrotRectangleBase.Create(plotSection, imageOffsetX, imageOffsetY, imagePortion);
            PlotSection = plotSectionNew;

            RefreshFractal();
        }

        public void RefreshFractal()
        {
            // Nothing happens until EndInit has created the bitmap.
            if (viewport != null)
            {
                // refresh the viewport
                lock (syncViewport)
                {
                    // Reallocates the bitmap only when ImageSize has changed, then clears it to
                    // black so old bands don't show while new ones arrive.
                    if (viewport.Size.Width != imageSize.Width || viewport.Size.Height != imageSize.Height)
                    {
                        // create a new one
                        viewport.Dispose();
                        viewport = new Bitmap(imageSize.Width, imageSize.Height,
                            System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    }
                    using (Graphics graphics = Graphics.FromImage(viewport))
                        graphics.FillRectangle(Brushes.Black, 0, 0, viewport.Width, viewport.Height);
                }
                Invalidate();

                // regenerate the fractal
                if (plotSection != null)
                {
                    // Builds a new manager for each refresh. Render returns at once, and the bands
                    // arrive later on other threads through DrawMandelbrot and FinishedRendering.
                    MandelbrotManagerBase renderer = MandelbrotManagerBase.Create(
                        this.imageSize.Width, this.imageSize.Height,
                        plotSection, this.depth, this.antialiasing,
                        this.colourScheme,
                        new MandelbrotManagerBase.DrawCallback(DrawMandelbrot),
                        new MandelbrotManagerBase.FinishedCallback(FinishedRendering));
                    renderer.Render();
                }
            }
        }

        #region ISupportInitialize Members

        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// Creates the first bitmap once designer-set properties such as ImageSize are in place;
        /// painting, the mouse code and RefreshFractal use it from then on.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            viewport = new Bitmap(imageSize.Width, imageSize.Height, 
                            System.Drawing.Imaging.PixelFormat.Format32bppRgb);
        }

        #endregion
    }
}
