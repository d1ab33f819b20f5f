/*
 * Shows a dialog with text boxes for the left, right, bottom and top bounds of a plot rectangle
 * and an aspect ratio, and keeps a MandelbrotRectangleBase in step with them. The caller sets
 * PlotSection, and optionally ImageAspectRatio, before the form is shown, and OnCreateControl then
 * fills the boxes from it. On KeyDown, each box filters keystrokes. On Validating, each coordinate
 * box rebuilds the rectangle from all four texts, adjusts it to the ratio stored in the aspect
 * box's Tag when the lock is checked, and writes the result back to every box. The two check boxes
 * switch between a locked top edge, a free top edge and the image's own ratio, and the caller
 * reads PlotSection back afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
    /// <summary>
    /// A dialog for setting the section of the fractal to plot.
    /// </summary>
    public class FractalAttributesForm : Form
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Button cancelButton;
        private Label leftLabel;
        private Label rightLabel;
        private Label bottomLabel;
        private Label topLabel;
        private TextBox leftTextBox;
        private TextBox rightTextBox;
        private TextBox bottomTextBox;
        private TextBox topTextBox;
        private Label aspectRatioLabel;
        private TextBox aspectRatioTextBox;
        private CheckBox imageAspectRatioCheckBox;
        private CheckBox aspectRatioCheckBox;
        /// <summary>
        /// Shows the "not valid" message beside whichever box failed validation; setting an empty
        /// string clears it.
        /// </summary>
        private ErrorProvider errorProvider;

        /// <summary>
        /// The rectangle the dialog edits; it is reassigned on each successful validation or ratio
        /// change, so PlotSection returns the latest accepted rectangle.
        /// </summary>
        private MandelbrotRectangleBase plotSection;
        /// <summary>
        /// Ratio copied into the aspect box when the image aspect ratio box is checked; it is set
        /// only through the write-only ImageAspectRatio property.
        /// </summary>
        private double imageAspectRatio;
        #endregion

        #region Initialization
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components owns the error provider, which was created with it, so disposing the
            // container also disposes the provider.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.leftLabel = new System.Windows.Forms.Label();
            this.rightLabel = new System.Windows.Forms.Label();
            this.bottomLabel = new System.Windows.Forms.Label();
            this.topLabel = new System.Windows.Forms.Label();
            this.leftTextBox = new System.Windows.Forms.TextBox();
            this.rightTextBox = new System.Windows.Forms.TextBox();
            this.bottomTextBox = new System.Windows.Forms.TextBox();
            this.topTextBox = new System.Windows.Forms.TextBox();
            this.aspectRatioLabel = new System.Windows.Forms.Label();
            this.aspectRatioTextBox = new System.Windows.Forms.TextBox();
            this.imageAspectRatioCheckBox = new System.Windows.Forms.CheckBox();
            this.aspectRatioCheckBox = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point( 526, 238 );
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size( 75, 23 );
            this.okButton.TabIndex = 12;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point( 607, 238 );
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size( 75, 23 );
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // leftLabel
            // 
            this.leftLabel.AutoSize = true;
            this.leftLabel.Location = new System.Drawing.Point( 12, 9 );
            this.leftLabel.Name = "leftLabel";
            this.leftLabel.Size = new System.Drawing.Size( 82, 13 );
            this.leftLabel.TabIndex = 0;
            this.leftLabel.Text = "Left Co-ordinate";
            // 
            // rightLabel
            // 
            this.rightLabel.AutoSize = true;
            this.rightLabel.Location = new System.Drawing.Point( 12, 48 );
            this.rightLabel.Name = "rightLabel";
            this.rightLabel.Size = new System.Drawing.Size( 89, 13 );
            this.rightLabel.TabIndex = 2;
            this.rightLabel.Text = "Right Co-ordinate";
            // 
            // bottomLabel
            // 
            this.bottomLabel.AutoSize = true;
            this.bottomLabel.Location = new System.Drawing.Point( 12, 87 );
            this.bottomLabel.Name = "bottomLabel";
            this.bottomLabel.Size = new System.Drawing.Size( 97, 13 );
            this.bottomLabel.TabIndex = 4;
            this.bottomLabel.Text = "Bottom Co-ordinate";
            // 
            // topLabel
            // 
            this.topLabel.AutoSize = true;
            this.topLabel.Location = new System.Drawing.Point( 12, 126 );
            this.topLabel.Name = "topLabel";
            this.topLabel.Size = new System.Drawing.Size( 83, 13 );
            this.topLabel.TabIndex = 6;
            this.topLabel.Text = "Top Co-ordinate";
            // 
            // leftTextBox
            // 
            this.leftTextBox.Location = new System.Drawing.Point( 15, 25 );
            this.leftTextBox.Name = "leftTextBox";
            this.leftTextBox.Size = new System.Drawing.Size( 667, 20 );
            this.leftTextBox.TabIndex = 1;
            this.leftTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.leftTextBox_KeyDown );
            this.leftTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.leftTextBox_Validating );
            // 
            // rightTextBox
            // 
            this.rightTextBox.Location = new System.Drawing.Point( 15, 64 );
            this.rightTextBox.Name = "rightTextBox";
            this.rightTextBox.Size = new System.Drawing.Size( 667, 20 );
            this.rightTextBox.TabIndex = 3;
            this.rightTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.rightTextBox_KeyDown );
            this.rightTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.rightTextBox_Validating );
            // 
            // bottomTextBox
            // 
            this.bottomTextBox.Location = new System.Drawing.Point( 15, 103 );
            this.bottomTextBox.Name = "bottomTextBox";
            this.bottomTextBox.Size = new System.Drawing.Size( 667, 20 );
            this.bottomTextBox.TabIndex = 5;
            this.bottomTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.bottomTextBox_KeyDown );
            this.bottomTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.bottomTextBox_Validating );
            // 
            // topTextBox
            // 
            this.topTextBox.Enabled = false;
            this.topTextBox.Location = new System.Drawing.Point( 15, 142 );
            this.topTextBox.Name = "topTextBox";
            this.topTextBox.Size = new System.Drawing.Size( 667, 20 );
            this.topTextBox.TabIndex = 7;
            this.topTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.topTextBox_KeyDown );
            this.topTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.topTextBox_Validating );
            // 
            // aspectRatioLabel
            // 
            this.aspectRatioLabel.AutoSize = true;
            this.aspectRatioLabel.Location = new System.Drawing.Point( 12, 165 );
            this.aspectRatioLabel.Name = "aspectRatioLabel";
            this.aspectRatioLabel.Size = new System.Drawing.Size( 68, 13 );
            this.aspectRatioLabel.TabIndex = 8;
            this.aspectRatioLabel.Text = "Aspect Ratio";
            // 
            // aspectRatioTextBox
            // 
            this.aspectRatioTextBox.Location = new System.Drawing.Point( 15, 181 );
            this.aspectRatioTextBox.Name = "aspectRatioTextBox";
            this.aspectRatioTextBox.Size = new System.Drawing.Size( 300, 20 );
            this.aspectRatioTextBox.TabIndex = 9;
            this.aspectRatioTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.aspectRatioTextBox_KeyDown );
            this.aspectRatioTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.aspectRatioTextBox_Validating );
            // 
            // imageAspectRatioCheckBox
            // 
            this.imageAspectRatioCheckBox.AutoSize = true;
            this.imageAspectRatioCheckBox.Location = new System.Drawing.Point( 199, 207 );
            this.imageAspectRatioCheckBox.Name = "imageAspectRatioCheckBox";
            this.imageAspectRatioCheckBox.Size = new System.Drawing.Size( 137, 17 );
            this.imageAspectRatioCheckBox.TabIndex = 11;
            this.imageAspectRatioCheckBox.Text = "Use image aspect ratio.";
            this.imageAspectRatioCheckBox.UseVisualStyleBackColor = true;
            this.imageAspectRatioCheckBox.CheckedChanged += new System.EventHandler( this.imageAspectRatioCheckBox_CheckedChanged );
            // 
            // aspectRatioCheckBox
            // 
            this.aspectRatioCheckBox.AutoSize = true;
            this.aspectRatioCheckBox.Checked = true;
            this.aspectRatioCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.aspectRatioCheckBox.Location = new System.Drawing.Point( 15, 207 );
            this.aspectRatioCheckBox.Name = "aspectRatioCheckBox";
            this.aspectRatioCheckBox.Size = new System.Drawing.Size( 178, 17 );
            this.aspectRatioCheckBox.TabIndex = 10;
            this.aspectRatioCheckBox.Text = "Lock dimensions to aspect ratio.";
            this.aspectRatioCheckBox.UseVisualStyleBackColor = true;
            this.aspectRatioCheckBox.CheckedChanged += new System.EventHandler( this.aspectRatioCheckBox_CheckedChanged );
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // FractalAttributesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size( 694, 273 );
            this.ControlBox = false;
            this.Controls.Add( this.aspectRatioCheckBox );
            this.Controls.Add( this.imageAspectRatioCheckBox );
            this.Controls.Add( this.aspectRatioTextBox );
            this.Controls.Add( this.aspectRatioLabel );
            this.Controls.Add( this.topTextBox );
            this.Controls.Add( this.bottomTextBox );
            this.Controls.Add( this.rightTextBox );
            this.Controls.Add( this.leftTextBox );
            this.Controls.Add( this.topLabel );
            this.Controls.Add( this.bottomLabel );
            this.Controls.Add( this.rightLabel );
            this.Controls.Add( this.leftLabel );
            this.Controls.Add( this.cancelButton );
            this.Controls.Add( this.okButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FractalAttributesForm";
            this.ShowInTaskbar = false;
            this.Text = "Fractal Attributes";
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a new instance of the <see cref="FractalAttributesForm"/>
        /// type.
        /// </summary>
        public FractalAttributesForm()
        {
            // The lock box starts checked, so the designer leaves the top box disabled to match;
            // these two settings must change together.
            this.InitializeComponent();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Fills the boxes when the form's controls are first created, so PlotSection must already
        /// be non-null by then, because every line below reads it.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.leftTextBox.Text = this.plotSection.LeftString;
            this.rightTextBox.Text = this.plotSection.RightString;
            this.bottomTextBox.Text = this.plotSection.BottomString;
            this.topTextBox.Text = this.plotSection.TopString;
            double aspect = this.plotSection.GetAspectRatio();
            this.aspectRatioTextBox.Text = aspect.ToString();
            // Tag keeps the ratio as a boxed double; the handlers unbox it with (double), which
            // only succeeds if a double is stored, and they use it instead of reparsing the text.
            this.aspectRatioTextBox.Tag = aspect;
        }

        /// <summary>
        /// Blocks keys that cannot form a coordinate and turns Return into a focus change; the
        /// rightTextBox, bottomTextBox and topTextBox handlers are identical apart from the label
        /// they focus.
        /// </summary>
        private void leftTextBox_KeyDown(
            object sender,
            KeyEventArgs e )
        {
            char key = (char)e.KeyValue;
            // KeyValue is a key code, not a character, so this filter tests key codes. The
            // coordinate boxes allow two extra codes and the aspect box allows one. The navigation
            // and editing keys (PageUp to Help) and the keypad digits pass, and Shift, which turns
            // the digit, period and minus keys into symbols, blocks the key.
            if ( ( ( !char.IsDigit( key ) && e.KeyValue != 0xBE && e.KeyValue != 0xBD ) || e.Shift ) &&
                !char.IsControl( key ) &&
                ( e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help ) &&
                ( e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9 ) )
            {
                e.SuppressKeyPress = true;
            }
            // Return is swallowed so it does not reach the box, and Focus is called on the
            // matching label.
            if ( e.KeyValue == (char)Keys.Return )
            {
                e.SuppressKeyPress = true;
                this.leftLabel.Focus();
            }
        }
        /// <summary>
        /// Builds a candidate rectangle from all four boxes at the current precision and adopts it
        /// only if creation succeeds, so a bad entry leaves plotSection unchanged. The other three
        /// coordinate Validating handlers repeat this body.
        /// </summary>
        private void leftTextBox_Validating(
            object sender,
            CancelEventArgs e )
        {
            MandelbrotRectangleBase test = null;
            // Clears any earlier error first, so a corrected entry loses its icon.
            this.errorProvider.SetError( (Control)sender, "" );
            try
            {
                // Create takes left, top, right, bottom in that order, which differs from the
                // on-screen order left, right, bottom, top.
                test = MandelbrotRectangleBase.Create(
                    this.plotSection.Precision,
                    this.leftTextBox.Text,
                    this.topTextBox.Text,
                    this.rightTextBox.Text,
                    this.bottomTextBox.Text );
            }
            catch
            {
                // Any exception from Create counts as invalid input; cancelling keeps focus in the
                // box, and the Cancel button still works because it does not cause validation.
                e.Cancel = true;
                this.errorProvider.SetIconAlignment( (Control)sender, ErrorIconAlignment.MiddleRight );
                this.errorProvider.SetError( (Control)sender, "The number is not valid." );
                return;
            }
            this.plotSection = test;
            // With the lock on, the stored ratio wins and the rectangle is reshaped to it; with
            // the lock off, the ratio is instead recomputed from the new rectangle and shown.
            if ( this.aspectRatioCheckBox.Checked )
            {
                this.plotSection = this.plotSection.AdjustToAspectRatio(
                    (double)this.aspectRatioTextBox.Tag );
            }
            else
            {
                double aspect = this.plotSection.GetAspectRatio();
                this.aspectRatioTextBox.Text = aspect.ToString();
                this.aspectRatioTextBox.Tag = aspect;
            }
            // All four boxes are rewritten from the adopted rectangle, so its string forms replace
            // what the user typed.
            this.leftTextBox.Text = this.plotSection.LeftString;
            this.rightTextBox.Text = this.plotSection.RightString;
            this.bottomTextBox.Text = this.plotSection.BottomString;
            this.topTextBox.Text = this.plotSection.TopString;
        }

        /// <summary>
        /// Same filter and Return handling as leftTextBox_KeyDown, focusing rightLabel.
        /// </summary>
        private void rightTextBox_KeyDown(
            object sender,
            KeyEventArgs e )
        {
            char key = (char)e.KeyValue;
            if ( ( ( !char.IsDigit( key ) && e.KeyValue != 0xBE && e.KeyValue != 0xBD ) || e.Shift ) &&
                !char.IsControl( key ) &&
                ( e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help ) &&
                ( e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9 ) )
            {
                e.SuppressKeyPress = true;
            }
            if ( e.KeyValue == (char)Keys.Return )
            {
                e.SuppressKeyPress = true;
                this.rightLabel.Focus();
            }
        }
        /// <summary>
        /// Same validation as leftTextBox_Validating; the outcome does not depend on which box
        /// fired it, apart from where the error icon appears.
        /// </summary>
        private void rightTextBox_Validating(
            object sender,
            CancelEventArgs e )
        {
            MandelbrotRectangleBase test = null;
            this.errorProvider.SetError( (Control)sender, "" );
            try
            {
                test = MandelbrotRectangleBase.Create(
                    this.plotSection.Precision,
                    this.leftTextBox.Text,
                    this.topTextBox.Text,
                    this.rightTextBox.Text,
                    this.bottomTextBox.Text );
            }
            catch
            {
                e.Cancel = true;
                this.errorProvider.SetIconAlignment( (Control)sender, ErrorIconAlignment.MiddleRight );
                this.errorProvider.SetError( (Control)sender, "The number is not valid." );
                return;
            }
            this.plotSection = test;
            if ( this.aspectRatioCheckBox.Checked )
            {
                this.plotSection = this.plotSection.AdjustToAspectRatio(
                    (double)this.aspectRatioTextBox.Tag );
            }
            else
            {
                double aspect = this.plotSection.GetAspectRatio();
                this.aspectRatioTextBox.Text = aspect.ToString();
                this.aspectRatioTextBox.Tag = aspect;
            }
            this.leftTextBox.Text = this.plotSection.LeftString;
            this.rightTextBox.Text = this.plotSection.RightString;
            this.bottomTextBox.Text = this.plotSection.BottomString;
            this.topTextBox.Text = this.plotSection.TopString;
        }

        /// <summary>
        /// Same filter and Return handling as leftTextBox_KeyDown, focusing bottomLabel.
        /// </summary>
        private void bottomTextBox_KeyDown(
            object sender,
            KeyEventArgs e )
        {
            char key = (char)e.KeyValue;
            if ( ( ( !char.IsDigit( key ) && e.KeyValue != 0xBE && e.KeyValue != 0xBD ) || e.Shift ) &&
                !char.IsControl( key ) &&
                ( e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help ) &&
                ( e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9 ) )
            {
                e.SuppressKeyPress = true;
            }
            if ( e.KeyValue == (char)Keys.Return )
            {
                e.SuppressKeyPress = true;
                this.bottomLabel.Focus();
            }
        }
        /// <summary>
        /// Same validation as leftTextBox_Validating, with the error icon placed beside the bottom
        /// box.
        /// </summary>
        private void bottomTextBox_Validating(
            object sender,
            CancelEventArgs e )
        {
            MandelbrotRectangleBase test = null;
            this.errorProvider.SetError( (Control)sender, "" );
            try
            {
                test = MandelbrotRectangleBase.Create(
                    this.plotSection.Precision,
                    this.leftTextBox.Text,
                    this.topTextBox.Text,
                    this.rightTextBox.Text,
                    this.bottomTextBox.Text );
            }
            catch
            {
                e.Cancel = true;
                this.errorProvider.SetIconAlignment( (Control)sender, ErrorIconAlignment.MiddleRight );
                this.errorProvider.SetError( (Control)sender, "The number is not valid." );
                return;
            }
            this.plotSection = test;
            if ( this.aspectRatioCheckBox.Checked )
            {
                this.plotSection = this.plotSection.AdjustToAspectRatio(
                    (double)this.aspectRatioTextBox.Tag );
            }
            else
            {
                double aspect = this.plotSection.GetAspectRatio();
                this.aspectRatioTextBox.Text = aspect.ToString();
                this.aspectRatioTextBox.Tag = aspect;
            }
            this.leftTextBox.Text = this.plotSection.LeftString;
            this.rightTextBox.Text = this.plotSection.RightString;
            this.bottomTextBox.Text = this.plotSection.BottomString;
            this.topTextBox.Text = this.plotSection.TopString;
        }

        /// <summary>
        /// Same filter and Return handling as leftTextBox_KeyDown, focusing topLabel.
        /// </summary>
        private void topTextBox_KeyDown(
            object sender,
            KeyEventArgs e )
        {
            char key = (char)e.KeyValue;
            if ( ( ( !char.IsDigit( key ) && e.KeyValue != 0xBE && e.KeyValue != 0xBD ) || e.Shift ) &&
                !char.IsControl( key ) &&
                ( e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help ) &&
                ( e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9 ) )
            {
                e.SuppressKeyPress = true;
            }
            if ( e.KeyValue == (char)Keys.Return )
            {
                e.SuppressKeyPress = true;
                this.topLabel.Focus();
            }
        }
        /// <summary>
        /// Same validation as leftTextBox_Validating; the top box is enabled only while the lock is
        /// off, so here the else branch, which recomputes the ratio, is the usual path.
        /// </summary>
        private void topTextBox_Validating(
            object sender,
            CancelEventArgs e )
        {
            MandelbrotRectangleBase test = null;
            this.errorProvider.SetError( (Control)sender, "" );
            try
            {
                test = MandelbrotRectangleBase.Create(
                    this.plotSection.Precision,
                    this.leftTextBox.Text,
                    this.topTextBox.Text,
                    this.rightTextBox.Text,
                    this.bottomTextBox.Text );
            }
            catch
            {
                e.Cancel = true;
                this.errorProvider.SetIconAlignment( (Control)sender, ErrorIconAlignment.MiddleRight );
                this.errorProvider.SetError( (Control)sender, "The number is not valid." );
                return;
            }
            this.plotSection = test;
            if ( this.aspectRatioCheckBox.Checked )
            {
                this.plotSection = this.plotSection.AdjustToAspectRatio(
                    (double)this.aspectRatioTextBox.Tag );
            }
            else
            {
                double aspect = this.plotSection.GetAspectRatio();
                this.aspectRatioTextBox.Text = aspect.ToString();
                this.aspectRatioTextBox.Tag = aspect;
            }
            this.leftTextBox.Text = this.plotSection.LeftString;
            this.rightTextBox.Text = this.plotSection.RightString;
            this.bottomTextBox.Text = this.plotSection.BottomString;
            this.topTextBox.Text = this.plotSection.TopString;
        }

        /// <summary>
        /// Same filter as the coordinate boxes, but with one extra key code instead of two, so the
        /// ratio box accepts a narrower set of keys.
        /// </summary>
        private void aspectRatioTextBox_KeyDown(
            object sender,
            KeyEventArgs e )
        {
            char key = (char)e.KeyValue;
            if ( ( ( !char.IsDigit( key ) && e.KeyValue != 0xBE ) || e.Shift ) &&
                !char.IsControl( key ) &&
                ( e.KeyCode < Keys.PageUp || e.KeyCode > Keys.Help ) &&
                ( e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9 ) )
            {
                e.SuppressKeyPress = true;
            }
            if ( e.KeyValue == (char)Keys.Return )
            {
                e.SuppressKeyPress = true;
                this.aspectRatioLabel.Focus();
            }
        }
        /// <summary>
        /// Skipped while the box is disabled, which is when it mirrors the image ratio and holds no
        /// user input.
        /// </summary>
        private void aspectRatioTextBox_Validating(
            object sender,
            CancelEventArgs e )
        {
            if ( this.aspectRatioTextBox.Enabled )
            {
                double aspect;
                // TryParse and the ToString calls that fill this box both use the current culture,
                // so a value the dialog writes parses back.
                if ( double.TryParse( this.aspectRatioTextBox.Text,
                    out aspect ) )
                {
                    // Only the top edge text is refreshed after adjusting, unlike the coordinate
                    // handlers, which rewrite all four boxes.
                    this.aspectRatioTextBox.Tag = aspect;
                    this.plotSection = this.plotSection.AdjustToAspectRatio( aspect );
                    this.topTextBox.Text = this.plotSection.TopString;
                    this.errorProvider.SetError( (Control)sender, "" );
                }
                else
                {
                    // On bad text, the previous ratio stays in Tag and the rectangle is left as it
                    // was.
                    e.Cancel = true;
                    this.errorProvider.SetIconAlignment( (Control)sender, ErrorIconAlignment.MiddleRight );
                    this.errorProvider.SetError( (Control)sender, "The number is not valid." );
                }
            }
        }

        /// <summary>
        /// Locking disables the top box and immediately reshapes the rectangle to the stored ratio;
        /// unlocking only re-enables the top box and leaves the rectangle as it is.
        /// </summary>
        private void aspectRatioCheckBox_CheckedChanged(
            object sender,
            EventArgs e )
        {
            if ( this.aspectRatioCheckBox.Checked )
            {
                this.topTextBox.Enabled = false;
                this.plotSection = this.plotSection.AdjustToAspectRatio(
                    (double)this.aspectRatioTextBox.Tag );
                this.topTextBox.Text = this.plotSection.TopString;
            }
            else
                this.topTextBox.Enabled = true;
        }
        /// <summary>
        /// Checking forces the lock on and disables both the ratio box and the lock box, so the
        /// image ratio can be neither edited nor unlocked; unchecking re-enables both but keeps the
        /// current ratio and lock state.
        /// </summary>
        private void imageAspectRatioCheckBox_CheckedChanged(
            object sender,
            EventArgs e )
        {
            if ( this.imageAspectRatioCheckBox.Checked )
            {
                this.aspectRatioTextBox.Enabled = false;
                this.aspectRatioTextBox.Text = this.imageAspectRatio.ToString();
                // Stored as a double so that the unboxing in the lock handler succeeds.
                this.aspectRatioTextBox.Tag = this.imageAspectRatio;
                this.aspectRatioCheckBox.Enabled = false;
                this.aspectRatioCheckBox.Checked = true;
                // Setting Checked to the value it already has raises no CheckedChanged event, so
                // the handler is called directly to make sure the rectangle takes the new ratio;
                // if the box was unchecked, the handler runs twice with the same ratio.
                this.aspectRatioCheckBox_CheckedChanged( this.aspectRatioCheckBox, e );
            }
            else
            {
                this.aspectRatioTextBox.Enabled = true;
                this.aspectRatioCheckBox.Enabled = true;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the <see cref="MandelbrotRectangleBase"/> for this dialog.
        /// </summary>
        public MandelbrotRectangleBase PlotSection
        {
            get
            {
                return this.plotSection;
            }
            set
            {
                this.plotSection = value;
            }
        }

        /// <summary>
        /// Write-only; only imageAspectRatioCheckBox_CheckedChanged reads the value it stores, so
        /// it must be set before that box is checked to have any effect.
        /// </summary>
        public double ImageAspectRatio
        {
            set
            {
                this.imageAspectRatio = value;
            }
        }
        #endregion
    }
}
