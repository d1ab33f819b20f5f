/*
 * Shows one keyframe as a bold index label (the control's Name), an editable title (the control's
 * Text) and a thumbnail image beneath them. The thumbnail is either scaled from a supplied bitmap
 * or rendered by a MandelbrotManagerBase, which hands drawing work back through DrawMandelbrot.
 * The syncThumbnail lock makes drawing into the bitmap and painting it onto the control wait for
 * each other. The owner wires in delegates, and the control reports double-clicks (with all the
 * render settings), title edits and delete requests through them, using Name as the keyframe id.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
    public class KeyframeView : Control, IKeyframe
    {
        /// <summary>
        /// Must be set before the control is created if no bitmap was supplied, because
        /// OnCreateControl and Precision read from it.
        /// </summary>
        private MandelbrotRectangleBase plotSection;
        private Size imageSize;
        /// <summary>
        /// Defaults used for rendering when the owner never sets them.
        /// </summary>
        private uint depth = 100;
        private int antialiasing = 1;
        private MandelbrotRendererBase.ColourScheme colourScheme;
        /// <summary>
        /// Null until the bitmap constructor or OnCreateControl creates it; it is replaced whenever
        /// its size no longer matches thumbnailSize.
        /// </summary>
        private Bitmap thumbnail;
        private Size thumbnailSize;
        /// <summary>
        /// Distance from the top of the control to the thumbnail, below the label and text box row;
        /// it stays zero until OnCreateControl sets it.
        /// </summary>
        private int thumbnailYPos;
        private object syncThumbnail = new object();

        /// <summary>
        /// Carries every setting of the keyframe so the owner can open or restore it.
        /// </summary>
        public delegate void KeyframeDoubleClickedDelegate(
                string id,
                string title,
                MandelbrotRectangleBase plotSection,
                Size imageSize,
                uint depth,
                int antialiasing,
                MandelbrotRendererBase.ColourScheme colourScheme);
        public delegate void KeyframeTitleChangedDelegate(string id, string title);
        public delegate void DeleteKeyframeDelegate(string id);
        private KeyframeDoubleClickedDelegate keyframeDoubleClicked;
        private KeyframeTitleChangedDelegate keyframeTitleChanged;
        private DeleteKeyframeDelegate deleteKeyframe;

        private System.ComponentModel.IContainer components;
        private Label indexLabel;
        private TextBox descriptionTextBox;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem deleteKeyframeMenuItem;

        public KeyframeView()
        {
            InitializeComponent();

            // The designer code creates the children but does not add them to the control, so they
            // are added here.
            this.Controls.Add(indexLabel);
            this.Controls.Add(descriptionTextBox);
        }

        public KeyframeView(MandelbrotRectangleBase plotSection, Bitmap bitmap, int thumbnailWidth)
            : this()
        {
            // Keeps the bitmap's aspect ratio: width 120 with an 800x600 bitmap gives 120 / 1.333
            // = 90 pixels high.
            this.thumbnailSize = new Size(
                thumbnailWidth,
                (int)Math.Round(thumbnailWidth / ((double)bitmap.Width / (double)bitmap.Height)));

            this.thumbnail = new Bitmap(thumbnailSize.Width, thumbnailSize.Height, PixelFormat.Format24bppRgb);
            // Sets plotSection as well, and since thumbnail is now non-null, OnCreateControl skips
            // rendering.
            this.UpdateThumbnailFromBitmap(bitmap, plotSection);
        }

        private void descriptionTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key value 13 is Enter; it is swallowed, and focus is asked to move off the text box
            // to the label.
            if (e.KeyValue == 13)
            {
                e.SuppressKeyPress = true;
                indexLabel.Focus();
            }
        }

        private void descriptionTextBox_Validated(object sender, EventArgs e)
        {
            // Stores the edited title as the control's Text before telling the owner.
            this.Text = descriptionTextBox.Text;

            if (keyframeTitleChanged != null)
                keyframeTitleChanged(this.Name, this.Text);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Renders only when no bitmap was supplied; the height comes from plotSection for the
            // current control width.
            if (thumbnail == null)
            {
                this.thumbnailSize = new Size(this.Size.Width, this.plotSection.GetThumbnailHeight(this.Size.Width));
                this.thumbnail = new Bitmap(thumbnailSize.Width, thumbnailSize.Height, PixelFormat.Format24bppRgb);
                MandelbrotManagerBase manager = MandelbrotManagerBase.Create(
                        thumbnailSize.Width,
                        thumbnailSize.Height,
                        this.plotSection,
                        this.depth,
                        this.antialiasing,
                        this.colourScheme,
                        new MandelbrotManagerBase.DrawCallback(this.DrawMandelbrot),
                        null);

                manager.Render();
            }

            indexLabel.Text = this.Name;
            // Places the text box right of the label and stretches it to the remaining width.
            descriptionTextBox.Location = new Point(indexLabel.Size.Width, 0);
            descriptionTextBox.Size = new Size(this.Size.Width - descriptionTextBox.Location.X, descriptionTextBox.Size.Height);
            descriptionTextBox.Text = this.Text;
            descriptionTextBox.KeyDown += new KeyEventHandler(descriptionTextBox_KeyDown);
            descriptionTextBox.Validated += new EventHandler(descriptionTextBox_Validated);

            // Uses the taller of the label and the text box plus a one-pixel gap; the designer
            // sizes 23 and 13 give 24.
            this.thumbnailYPos = (indexLabel.Size.Height > descriptionTextBox.Size.Height ?
                                  indexLabel.Size.Height : descriptionTextBox.Size.Height) + 1;

            // Sizes the control to the header row plus the thumbnail.
            this.Size = new Size(this.Size.Width, thumbnailSize.Height + thumbnailYPos);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!this.DesignMode)
            {
                // Waits at most 500 ms for a render to release the bitmap; if it is still busy,
                // the same area is invalidated so the paint is tried again instead of blocking.
                if (Monitor.TryEnter(this.syncThumbnail, 500))
                {
                    try
                    {
                        e.Graphics.DrawImageUnscaled(this.thumbnail, 0, this.thumbnailYPos);
                    }
                    finally
                    {
                        Monitor.Exit(this.syncThumbnail);
                    }
                }
                else
                    Invalidate(e.ClipRectangle);
            }
        }

        /// <summary>
        /// Render callback: the draw delegate paints one section into the thumbnail at left/top.
        /// The bitmap is recreated first if ImageSize changed its size. The repaint area is shifted
        /// down by thumbnailYPos because the thumbnail sits below the header, and it is invalidated
        /// after the lock is released.
        /// </summary>
        public void DrawMandelbrot(DrawMandelbrotSection draw, int left, int top, int width, int height)
        {
            lock (syncThumbnail)
            {
                Size size = thumbnail.Size;
                if (size.Width != thumbnailSize.Width || thumbnail.Size.Height != thumbnailSize.Height)
                {
                    thumbnail.Dispose();
                    this.thumbnail = new Bitmap(thumbnailSize.Width, thumbnailSize.Height, PixelFormat.Format24bppRgb);
                }

                using (Graphics g = Graphics.FromImage(thumbnail))
                    draw(g, left, top);
            }

            Invalidate(new Rectangle(left, top + this.thumbnailYPos, width, height));
        }

        /// <summary>
        /// Stretches the whole bitmap to the thumbnail size and adopts the given plot section.
        /// </summary>
        public void UpdateThumbnailFromBitmap(Bitmap bitmap, MandelbrotRectangleBase plotSection)
        {
            lock (syncThumbnail)
            {
                this.plotSection = plotSection;
                Size size = thumbnail.Size;
                if (size.Width != thumbnailSize.Width || thumbnail.Size.Height != thumbnailSize.Height)
                {
                    thumbnail.Dispose();
                    this.thumbnail = new Bitmap(thumbnailSize.Width, thumbnailSize.Height, PixelFormat.Format24bppRgb);
                }

                using (Graphics g = Graphics.FromImage(thumbnail))
                    g.DrawImage(bitmap, new Rectangle(0, 0, thumbnailSize.Width, thumbnailSize.Height));
            }
            Invalidate(new Rectangle(0, thumbnailYPos, thumbnailSize.Width, thumbnailSize.Height));
        }

        public void UpdateLabels()
        {
            indexLabel.Text = this.Name;
            descriptionTextBox.Text = this.Text;
        }

        /// <summary>
        /// Clears the thumbnail to black and repaints it so no old image shows, then renders again
        /// from the current settings.
        /// </summary>
        public void RefreshFractal()
        {
            lock (syncThumbnail)
            {
                Size size = thumbnail.Size;
                if (size.Width != thumbnailSize.Width || thumbnail.Size.Height != thumbnailSize.Height)
                {
                    thumbnail.Dispose();
                    this.thumbnail = new Bitmap(thumbnailSize.Width, thumbnailSize.Height, PixelFormat.Format24bppRgb);
                }

                using (Graphics g = Graphics.FromImage(thumbnail))
                    g.FillRectangle(Brushes.Black, 0, 0, thumbnail.Width, thumbnail.Height);
            }
            Invalidate(new Rectangle(0, thumbnailYPos, thumbnailSize.Width, thumbnailSize.Height));

            MandelbrotManagerBase manager = MandelbrotManagerBase.Create(
                    thumbnailSize.Width,
                    thumbnailSize.Height,
                    this.plotSection,
                    this.depth,
                    this.antialiasing,
                    this.colourScheme,
                    new MandelbrotManagerBase.DrawCallback(this.DrawMandelbrot),
                    null);

            manager.Render();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            if (keyframeDoubleClicked != null)
                keyframeDoubleClicked(
                        this.Name,
                        this.Text,
                        this.plotSection,
                        this.imageSize,
                        this.depth,
                        this.antialiasing,
                        this.colourScheme);
        }

        private void deleteKeyframeMenuItem_Click(object sender, EventArgs e)
        {
            if (deleteKeyframe != null)
                deleteKeyframe(this.Name);
        }

        public MandelbrotRectangleBase PlotSection
        {
            get { return this.plotSection; }
            set { this.plotSection = value; }
        }

        /// <summary>
        /// Read from the plot section; the setter ignores its value.
        /// </summary>
        public MandelbrotRectangleBase.PrecisionType Precision
        {
            get { return this.plotSection.Precision; }
            set { }
        }

        public Size ImageSize
        {
            get { return this.imageSize; }
            set
            {
                this.imageSize = value;
                // Keeps the thumbnail width and takes the height from the new aspect ratio: width
                // 120 with 1024x768 gives 90. The bitmap is replaced on the next draw, update or
                // refresh by the size check.
                this.thumbnailSize = new Size(
                    this.thumbnailSize.Width,
                    (int)Math.Round(this.thumbnailSize.Width / ((double)value.Width / (double)value.Height)));
                this.Size = new Size(this.Size.Width, this.thumbnailSize.Height + this.thumbnailYPos);
            }
        }
        public uint Depth
        {
            get { return this.depth; }
            set { this.depth = value; }
        }
        public int Antialiasing
        {
            get { return this.antialiasing; }
            set { this.antialiasing = value; }
        }

        public MandelbrotRendererBase.ColourScheme ColourScheme
        {
            get { return this.colourScheme; }
            set { this.colourScheme = value; }
        }

        /// <summary>
        /// Each delegate is write-only and holds one target, so a new assignment replaces the
        /// previous one.
        /// </summary>
        public KeyframeDoubleClickedDelegate KeyframeDoubleClicked
        {
            set { this.keyframeDoubleClicked = value; }
        }

        public KeyframeTitleChangedDelegate KeyframeTitleChanged
        {
            set { this.keyframeTitleChanged = value; }
        }

        public DeleteKeyframeDelegate DeleteKeyframe
        {
            set { this.deleteKeyframe = value; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The thumbnail is owned by this control, so it is freed here too.
            if (disposing && (thumbnail != null))
            {
                thumbnail.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.indexLabel = new System.Windows.Forms.Label();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteKeyframeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // indexLabel
            //
            this.indexLabel.AutoSize = true;
            this.indexLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.indexLabel.Location = new System.Drawing.Point(0, 0);
            this.indexLabel.Name = "indexLabel";
            this.indexLabel.Size = new System.Drawing.Size(100, 23);
            this.indexLabel.TabIndex = 0;
            this.indexLabel.UseMnemonic = false;
            //
            // descriptionTextBox
            //
            this.descriptionTextBox.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.descriptionTextBox.Location = new System.Drawing.Point(0, 0);
            this.descriptionTextBox.MaxLength = 32;
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size(100, 13);
            this.descriptionTextBox.TabIndex = 0;
            //
            // contextMenuStrip
            //
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteKeyframeMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(161, 26);
            //
            // deleteKeyframeMenuItem
            //
            this.deleteKeyframeMenuItem.Name = "deleteKeyframeMenuItem";
            this.deleteKeyframeMenuItem.Size = new System.Drawing.Size(160, 22);
            this.deleteKeyframeMenuItem.Text = "Delete Keyframe";
            this.deleteKeyframeMenuItem.Click += new System.EventHandler(this.deleteKeyframeMenuItem_Click);
            //
            // KeyframeView
            //
            this.ContextMenuStrip = this.contextMenuStrip;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
