using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
    public partial class AttributesForm : Form
    {
        /// <summary>
        /// Each text box's Tag holds the last value that passed validation, and OK reads the Tags
        /// rather than the Text. The fields below keep the values last applied.
        /// </summary>
        private MainForm mainForm;
        private uint width = 300;
        private uint height = 200;
        private double aspectRatio = 3.0 / 2.0;
        private bool isAspectRatioLocked = false;
        private uint depth = 100;
        private MandelbrotRectangleBase.PrecisionType precision;
        private uint antialiasing = 1;
        MandelbrotRendererBase.ColourScheme colourScheme;

        public AttributesForm(MainForm mainForm)
        {
            InitializeComponent();
            this.mainForm = mainForm;
        }

        public uint ImageWidth
        {
            get { return width; }
            set { width = value; }
        }

        public uint ImageHeight
        {
            get { return height; }
            set { height = value; }
        }

        public double AspectRatio
        {
            get { return aspectRatio; }
            set { aspectRatio = value; }
        }

        public bool IsAspectRatioLocked
        {
            get { return isAspectRatioLocked; }
            set { isAspectRatioLocked = value; }
        }

        public uint Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public MandelbrotRectangleBase.PrecisionType Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        public uint Antialiasing
        {
            get { return antialiasing; }
            set { antialiasing = value; }
        }

        public MandelbrotRendererBase.ColourScheme ColourScheme
        {
            get { return colourScheme; }
            set { colourScheme = value; }
        }

        /// <summary>
        /// Hides Form.Show so the fields are only loaded into the controls when the dialog opens
        /// from hidden. Re-showing an open dialog keeps any edits in progress.
        /// </summary>
        public new void Show()
        {
            // The location is saved before base.Show and restored after it, so the dialog reopens
            // where it was left.
            Point p = this.Location;

            // If the form is not already visible, initialise it.
            if (!this.Visible)
            {
                widthTextBox.Text = this.ImageWidth.ToString();
                widthTextBox.Tag = this.ImageWidth;

                heightTextBox.Text = this.ImageHeight.ToString();
                heightTextBox.Tag = this.ImageHeight;

                aspectRatioTextBox.Text = this.AspectRatio.ToString();
                aspectRatioTextBox.Tag = this.AspectRatio;
                aspectRatioTextBox.Enabled = this.IsAspectRatioLocked;

                aspectRatioCheckBox.Checked = this.IsAspectRatioLocked;

                depthTextBox.Text = this.Depth.ToString();
                depthTextBox.Tag = this.Depth;

                // The combo items must stay in the same order as the PrecisionType values, because
                // the index is the enum value.
                precisionComboBox.SelectedIndex = (int)this.Precision;
                antialiasingTextBox.Text = this.Antialiasing.ToString();
                antialiasingTextBox.Tag = this.Antialiasing;
                UpdateSamplesLabel(this.Antialiasing);

                // The items must stay in the same order as the ColourScheme values, because the
                // index is the enum value.
                this.colourSchemeComboBox.SelectedIndex = (int)colourScheme;
            }

            base.Show();
            this.Location = p;
            this.BringToFront();
        }

        /// <summary>
        /// Applies the validated values to the keyframes and to every ordinary fractal view, then
        /// refreshes each view.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Ensure that all child controls loose focus.
            this.ValidateChildren(ValidationConstraints.Enabled);

            this.ImageWidth = (uint)widthTextBox.Tag;
            this.ImageHeight = (uint)heightTextBox.Tag;
            this.AspectRatio = (double)aspectRatioTextBox.Tag;
            this.IsAspectRatioLocked = (bool)aspectRatioCheckBox.Tag;
            this.Depth = (uint)depthTextBox.Tag;
            this.Precision = (MandelbrotRectangleBase.PrecisionType)precisionComboBox.Tag;
            this.Antialiasing = (uint)antialiasingTextBox.Tag;
            this.ColourScheme = (MandelbrotRendererBase.ColourScheme) colourSchemeComboBox.Tag;

            // Hide the form.
            this.Hide();

            // Update the keyframes' attributes.
            this.mainForm.KeyframesForm.UpdateKeyframes(
                new Size((int)this.ImageWidth, (int)this.ImageHeight),
                this.Depth,
                this.Precision,
                (int)this.Antialiasing,
                this.ColourScheme);

            // Update the fractal MDI forms.
            foreach (Form form in this.mainForm.MdiChildren)
            {
                // Watch out for designated keyframe MDI forms!
                if (form is FractalForm && !(form.Tag is string && ((string)form.Tag).StartsWith("#")))
                {
                    FractalForm fractalForm = (FractalForm)form;

                    fractalForm.ImageSize = new Size((int)this.ImageWidth, (int)this.ImageHeight);
                    fractalForm.Depth = this.Depth;
                    // ChangePrecision returns the section to assign back, so the view keeps its
                    // plotted area with the new precision.
                    fractalForm.PlotSection = fractalForm.PlotSection.ChangePrecision(this.Precision);
                    fractalForm.Antialiasing = (int)this.Antialiasing;
                    fractalForm.ColourScheme = this.ColourScheme;

                    fractalForm.RefreshFractal();
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Hide the form.
            this.Hide();
        }

        /// <summary>
        /// This is shown for every failed uint parse, including empty text. Typed characters are
        /// limited to digits, so too large a value is the usual cause.
        /// </summary>
        private static string errorMessage1 = "The value cannot be greater than " + UInt32.MaxValue + ".";

        private void widthTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The key code is cast to a char. Codes are not characters, so the navigation and
            // editing keys (PageUp to Help) and the keypad digits are let through by their codes,
            // and Shift, which turns a digit key into a symbol, blocks the key.
            char c = (char)e.KeyValue;

            // Any character that is not a digit or control is blocked.
            if ((!char.IsDigit(c) || e.Shift) && !char.IsControl(c) &&
                (e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help) &&
                (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
            {
                e.SuppressKeyPress = true;
            }

            // When the user presses Enter, it loans focus to another control.
            if (e.KeyValue == (int)Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.widthLabel.Focus();
            }
        }

        /// <summary>
        /// When the ratio is locked, the height follows the width. Otherwise the ratio follows the
        /// width. For example, width 300 at ratio 1.5 gives height 200. Width 450 with height 200
        /// unlocked gives ratio 2.25.
        /// </summary>
        private void widthTextBox_Validating(object sender, CancelEventArgs e)
        {
            uint result;

            // Attempt to convert the text.
            if (uint.TryParse(this.widthTextBox.Text, out result))
            {
                // Zero is rejected because an image needs at least one pixel each way.
                if (result == 0)
                {
                    e.Cancel = true;
                    this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                    this.errorProvider.SetError(sender as Control, "This value cannot be zero.");
                    return;
                }

                // Store the tag.
                widthTextBox.Tag = result;

                // Update the height or the aspect ratio accordingly.
                if (this.aspectRatioCheckBox.Checked)
                {
                    // Calculated the height to conform to the aspect ratio.
                    uint height = (uint)Math.Round((double)result / (double)aspectRatioTextBox.Tag);

                    // Set the label and tag.
                    heightTextBox.Text = height.ToString();
                    heightTextBox.Tag = height;
                }
                else
                {
                    // Update the aspect ratio.
                    double ar = (double)result / ((uint)heightTextBox.Tag);

                    // Set the label and tag.
                    aspectRatioTextBox.Text = ar.ToString();
                    aspectRatioTextBox.Tag = ar;
                }

                // Clear any error messages.
                this.errorProvider.SetError(sender as Control, "");
            }
            else
            {
                // Cancel the event.
                e.Cancel = true;

                // Highlight the control with the appropriate error message.
                this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                this.errorProvider.SetError(sender as Control, AttributesForm.errorMessage1);
            }
        }

        private void heightTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            char c = (char)e.KeyValue;

            // Any character that is not a digit or control is blocked.
            if ((!char.IsDigit(c) || e.Shift) && !char.IsControl(c) &&
                (e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help) &&
                (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
            {
                e.SuppressKeyPress = true;
            }

            // When the user presses Enter, it loans focus to another control.
            if (e.KeyValue == (int)Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.heightLabel.Focus();
            }
        }

        /// <summary>
        /// This mirrors the width handler. When the ratio is locked, the width follows the height,
        /// so height 200 at ratio 1.5 gives width 300. Otherwise the ratio becomes width / height.
        /// </summary>
        private void heightTextBox_Validating(object sender, CancelEventArgs e)
        {
            uint result;

            // Attempt to convert the text.
            if (uint.TryParse(this.heightTextBox.Text, out result))
            {
                // Zero is rejected because an image needs at least one pixel each way.
                if (result == 0)
                {
                    e.Cancel = true;
                    this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                    this.errorProvider.SetError(sender as Control, "This value cannot be zero.");
                    return;
                }

                // Store the tag.
                heightTextBox.Tag = result;

                // Update the width or the aspect ratio accordingly.
                if (this.aspectRatioCheckBox.Checked)
                {
                    // Calculate the width to conform to the aspect ratio.
                    uint width = (uint)Math.Round((double)result * (double)aspectRatioTextBox.Tag);

                    // Set the label and tag.
                    widthTextBox.Text = width.ToString();
                    widthTextBox.Tag = width;

                }
                else
                {
                    // Update the aspect ratio.
                    double ar = ((uint)widthTextBox.Tag) / (double)result;

                    // Set the label and tag.
                    aspectRatioTextBox.Text = ar.ToString();
                    aspectRatioTextBox.Tag = ar;
                }

                // Clear any error messages.
                this.errorProvider.SetError(sender as Control, "");
            }
            else
            {
                // Cancel the event.
                e.Cancel = true;

                // Highlight the control with the appropriate error message.
                this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                this.errorProvider.SetError(sender as Control, AttributesForm.errorMessage1);
            }
        }

        private void aspectRatioTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            char c = (char)e.KeyValue;

            // Any character that is not a digit or control is blocked.
            if (((!char.IsDigit(c) && e.KeyValue != 190) || e.Shift) && !char.IsControl(c) &&
                (e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help) &&
                (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
            {
                e.SuppressKeyPress = true;
            }

            // When the user presses Enter, it loans focus to another control.
            if (e.KeyValue == (int)Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.aspectRatioLabel.Focus();
            }
        }

        /// <summary>
        /// The box is only enabled while the ratio is locked, so a disabled box leaves its Tag
        /// unchanged.
        /// </summary>
        private void aspectRatioTextBox_Validating(object sender, CancelEventArgs e)
        {
            // If the Aspect ratio is locked.
            if (aspectRatioTextBox.Enabled)
            {
                double result;

                // Attempt to convert the text.
                // A ratio of zero or less gives no height, so it is not valid.
                if (Double.TryParse(this.aspectRatioTextBox.Text, out result) && result > 0)
                {
                    aspectRatioTextBox.Tag = result;

                    // A new ratio keeps the width and recomputes the height. For example, width
                    // 300 at ratio 2 gives height 150.
                    uint height = (uint)Math.Round(((uint)widthTextBox.Tag) / result);

                    // Update the height.
                    heightTextBox.Text = height.ToString();
                    heightTextBox.Tag = height;

                    // Clear any error messages.
                    this.errorProvider.SetError(sender as Control, "");
                }
                else
                {
                    // Cancel the event.
                    e.Cancel = true;

                    // Highlight the control with the appropriate error message.
                    this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                    this.errorProvider.SetError(sender as Control, "The number is not valid.");
                }
            }
        }

        /// <summary>
        /// Typing a ratio is only possible while it is locked. Otherwise the ratio is derived from
        /// the width and height.
        /// </summary>
        private void aspectRatioCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.aspectRatioTextBox.Enabled = aspectRatioCheckBox.Checked;
        }

        /// <summary>
        /// The checkbox state reaches OK only through this Tag.
        /// </summary>
        private void aspectRatioCheckBox_Validating(object sender, CancelEventArgs e)
        {
            aspectRatioCheckBox.Tag = aspectRatioCheckBox.Checked;
        }

        private void depthTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            char c = (char)e.KeyValue;

            // Any character that is not a digit or control is blocked.
            if ((!char.IsDigit(c) || e.Shift) && !char.IsControl(c) &&
                (e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help) &&
                (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
            {
                e.SuppressKeyPress = true;
            }

            // When the user presses Enter, it loans focus to another control.
            if (e.KeyValue == (int)Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.depthLabel.Focus();
            }
        }

        private void depthTextBox_Validating(object sender, CancelEventArgs e)
        {
            uint result;

            // Attempt to convert the text.
            if (uint.TryParse(this.depthTextBox.Text, out result))
            {
                // Store the tag.
                depthTextBox.Tag = result;

                // Clear any error messages.
                this.errorProvider.SetError(sender as Control, "");
            }
            else
            {
                // Cancel the event.
                e.Cancel = true;

                // Highlight the control with the appropriate error message.
                this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                this.errorProvider.SetError(sender as Control, AttributesForm.errorMessage1);
            }
        }

        private void precisionComboBox_Validating(object sender, CancelEventArgs e)
        {
            precisionComboBox.Tag = (MandelbrotRectangleBase.PrecisionType) precisionComboBox.SelectedIndex;
        }

        /// <summary>
        /// The antialiasing value is samples per side, so the count per pixel is its square: 3
        /// gives 9 samples.
        /// </summary>
        private void UpdateSamplesLabel(uint s)
        {
            if (s == 1)
            {
                this.samplesLabel.Text = "1 sample per pixel.";
            }
            else
            {
                this.samplesLabel.Text = (s * s).ToString() + " samples per pixel.";
            }
        }

        private void antialiasingTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            char c = (char)e.KeyValue;

            // Any character that is not a digit or control is blocked.
            if ((!char.IsDigit(c) || e.Shift) && !char.IsControl(c) &&
                (e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help) &&
                (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
            {
                e.SuppressKeyPress = true;
            }

            // When the user presses Enter, it loans focus to another control.
            if (e.KeyValue == (int)Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.antialiasingLabel.Focus();
            }
        }

        private void antialiasingTextBox_Validating(object sender, CancelEventArgs e)
        {
            uint result;

            // Attempt to convert the text.
            if (uint.TryParse(this.antialiasingTextBox.Text, out result))
            {
                // Zero is rejected because it would mean no samples per pixel.
                if (result == 0)
                {
                    // Cancel the event.
                    e.Cancel = true;

                    // Highlight the control with the appropriate error message.
                    this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                    this.errorProvider.SetError(sender as Control, "This value cannot be zero.");
                }
                else
                {
                    // Store the tag.
                    antialiasingTextBox.Tag = result;
                    
                    // Clear any error messages.
                    this.errorProvider.SetError(sender as Control, "");
                    
                    // Update the samples label.
                    this.UpdateSamplesLabel(result);
                }  
            }
            else
            {
                // Cancel the event.
                e.Cancel = true;

                // Highlight the control with the appropriate error message.
                this.errorProvider.SetIconAlignment(sender as Control, ErrorIconAlignment.MiddleRight);
                this.errorProvider.SetError(sender as Control, AttributesForm.errorMessage1);
            }
        }

        private void colourSchemeComboBox_Validating(object sender, CancelEventArgs e)
        {
            this.colourSchemeComboBox.Tag = (MandelbrotRendererBase.ColourScheme) this.colourSchemeComboBox.SelectedIndex;
        }
    }
}
