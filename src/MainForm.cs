using System;
using System.Drawing;
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
    /// <summary>
    /// The MDI main window. It owns the Image Attributes and Keyframes windows and the fractal
    /// windows; a keyframe's fractal window carries the keyframe's id ("#n") in its Tag.
    /// </summary>
    public partial class MainForm : Form
    {
        private AttributesForm attributesForm;
        private KeyframesForm keyframesForm;

        public MainForm()
        {
            InitializeComponent();
            // Both tool windows are made once and stay hidden until their menu items show them.
            this.attributesForm = new AttributesForm(this);
            this.attributesForm.MdiParent = this;
            this.keyframesForm = new KeyframesForm(this);
            this.keyframesForm.MdiParent = this;
            // Hooked up only now, because laying out the menu resizes this window before the
            // Keyframes window exists.
            this.Shown += new EventHandler(this.MainForm_Resize);
            this.Resize += new EventHandler(this.MainForm_Resize);
        }

        public KeyframesForm KeyframesForm
        {
            get { return this.keyframesForm; }
        }

        #region Fractal windows
        /// <summary>
        /// Returns the open fractal window whose Tag is id, or null when there is none.
        /// </summary>
        public FractalForm GetDisplayedFractal(string id)
        {
            foreach (Form form in this.MdiChildren)
            {
                if (form is FractalForm && id.Equals(form.Tag))
                    return (FractalForm)form;
            }
            return null;
        }

        public void EnsureFractalDisplayed(IKeyframeCollection keyframeCollection, string id, string title, MandelbrotRectangleBase plotSection, Size imageSize, uint depth, int antialiasing, MandelbrotRendererBase.ColourScheme colourScheme)
        {
            FractalForm fractal = this.GetDisplayedFractal(id);
            if (fractal != null)
            {
                fractal.Activate();
                return;
            }

            fractal = new FractalForm();
            fractal.Tag = id;
            fractal.Text = title;
            this.ShowFractal(fractal, keyframeCollection, plotSection, imageSize, depth, antialiasing, colourScheme);
        }

        public void ChangeFractalTitle(string id, string title)
        {
            FractalForm fractal = this.GetDisplayedFractal(id);
            if (fractal != null)
                fractal.Text = title;
        }

        public void ChangeFractalId(string newId, string oldId)
        {
            FractalForm fractal = this.GetDisplayedFractal(oldId);
            if (fractal != null)
                fractal.Tag = newId;
        }

        public void EnsureFractalClosed(string id)
        {
            FractalForm fractal = this.GetDisplayedFractal(id);
            if (fractal != null)
                fractal.Close();
        }

        private void ShowFractal(FractalForm fractal, IKeyframeCollection keyframeCollection, MandelbrotRectangleBase plotSection, Size imageSize, uint depth, int antialiasing, MandelbrotRendererBase.ColourScheme colourScheme)
        {
            fractal.MdiParent = this;
            fractal.ImageSize = imageSize;
            fractal.Depth = depth;
            fractal.Antialiasing = antialiasing;
            fractal.ColourScheme = colourScheme;
            fractal.PlotSection = plotSection;
            fractal.KeyframeCollection = keyframeCollection;
            fractal.Show();
            fractal.RefreshFractal();
        }
        #endregion

        #region Event methods
        /// <summary>
        /// Opens the whole set, from -2 to 1 and from -1 to 1, with its top moved to fit the
        /// image's aspect ratio.
        /// </summary>
        private void newFractalMenuItem_Click(object sender, EventArgs e)
        {
            Size imageSize = new Size((int)this.attributesForm.ImageWidth, (int)this.attributesForm.ImageHeight);
            MandelbrotRectangleBase plotSection = new MandelbrotRectangleDoublePrecision(-2.0, 1.0, 1.0, -1.0)
                .ChangePrecision(this.attributesForm.Precision)
                .AdjustToAspectRatio((double)imageSize.Width / (double)imageSize.Height);
            this.ShowFractal(new FractalForm(), this.keyframesForm, plotSection, imageSize,
                this.attributesForm.Depth, (int)this.attributesForm.Antialiasing, this.attributesForm.ColourScheme);
        }

        private void imageAttributesMenuItem_Click(object sender, EventArgs e)
        {
            this.attributesForm.Show();
        }

        private void keyframesMenuItem_Click(object sender, EventArgs e)
        {
            this.keyframesForm.Show();
        }

        /// <summary>
        /// Keeps the Keyframes window within this window's height.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            this.keyframesForm.AdjustHeight(this.ClientSize.Height - this.menuStrip.Height);
        }
        #endregion
    }
}
