/*
 * Hosts a MandelbrotView filling the form above a status strip, and exposes the view's plot
 * section, image size, depth, antialiasing, colour scheme and keyframe collection as its own
 * properties by passing each get and set straight to the view. The only logic it adds is resizing
 * the window when the image size changes.
 */
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
    public class FractalForm : System.Windows.Forms.Form
    {
        private StatusStrip fractalStatusStrip;
        private MandelbrotView mandelbrotView;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fractalStatusStrip = new System.Windows.Forms.StatusStrip();
            this.mandelbrotView = new MandelbrotView();
            ((System.ComponentModel.ISupportInitialize)(this.mandelbrotView)).BeginInit();
            this.SuspendLayout();
            // 
            // fractalStatusStrip
            // 
            this.fractalStatusStrip.Location = new System.Drawing.Point(0, 642);
            this.fractalStatusStrip.Name = "fractalStatusStrip";
            this.fractalStatusStrip.RenderMode = ToolStripRenderMode.Professional;
            this.fractalStatusStrip.Size = new System.Drawing.Size(684, 22);
            this.fractalStatusStrip.TabIndex = 0;
            this.fractalStatusStrip.Text = "fractalStatusStrip";
            // 
            // mandelbrotView
            // 
            this.mandelbrotView.AutoScroll = true;
            this.mandelbrotView.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.mandelbrotView.ColourScheme = MandelbrotRendererBase.ColourScheme.BlackAndWhite;
            this.mandelbrotView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.mandelbrotView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mandelbrotView.Location = new System.Drawing.Point(0, 0);
            this.mandelbrotView.Name = "mandelbrotView";
            this.mandelbrotView.PlotSection = null;
            this.mandelbrotView.Size = new System.Drawing.Size(684, 642);
            this.mandelbrotView.TabIndex = 1;
            this.mandelbrotView.Text = "mandelbrotView";
            // 
            // FractalForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(684, 664);
            this.Controls.Add(this.mandelbrotView);
            this.Controls.Add(this.fractalStatusStrip);
            this.Name = "FractalForm";
            this.ShowInTaskbar = false;
            this.Text = "Mandelbrot View";
            ((System.ComponentModel.ISupportInitialize)(this.mandelbrotView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;

        public FractalForm()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because mandelbrotView is null until that call
            // creates it; this gives the view a reference back to its form.
            mandelbrotView.FractalForm = this;
        }

        public void RefreshFractal()
        {
            this.mandelbrotView.RefreshFractal();
        }

        public MandelbrotRectangleBase PlotSection
        {
            get { return this.mandelbrotView.PlotSection; }
            set { this.mandelbrotView.PlotSection = value; }
        }

        public System.Drawing.Size ImageSize
        {
            get { return this.mandelbrotView.ImageSize; }
            set
            {
                this.mandelbrotView.ImageSize = value;
                // Adds the strip's height so the image area keeps the requested size; for example,
                // an image of 684x642 with a 22-pixel strip gives a client area of 684x664.
                this.ClientSize = new System.Drawing.Size(value.Width, value.Height + this.fractalStatusStrip.Height);
            }
        }

        public uint Depth
        {
            get { return this.mandelbrotView.Depth; }
            set { this.mandelbrotView.Depth = value; }
        }
        public int Antialiasing
        {
            get { return this.mandelbrotView.Antialiasing; }
            set { this.mandelbrotView.Antialiasing = value; }
        }

        public MandelbrotRendererBase.ColourScheme ColourScheme
        {
            get { return this.mandelbrotView.ColourScheme; }
            set { this.mandelbrotView.ColourScheme = value; }
        }

        public IKeyframeCollection KeyframeCollection
        {
            // Write-only: the collection goes to the view and is not kept here.
            set { this.mandelbrotView.KeyframeCollection = value; }
        }
    }
}
