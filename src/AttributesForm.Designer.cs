namespace BranoTor.Mandelbrot
{
    partial class AttributesForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.depthLabel = new System.Windows.Forms.Label();
            this.depthTextBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.colourSchemeLabel = new System.Windows.Forms.Label();
            this.colourSchemeComboBox = new System.Windows.Forms.ComboBox();
            this.widthLabel = new System.Windows.Forms.Label();
            this.widthTextBox = new System.Windows.Forms.TextBox();
            this.heightLabel = new System.Windows.Forms.Label();
            this.heightTextBox = new System.Windows.Forms.TextBox();
            this.aspectRatioLabel = new System.Windows.Forms.Label();
            this.aspectRatioTextBox = new System.Windows.Forms.TextBox();
            this.aspectRatioCheckBox = new System.Windows.Forms.CheckBox();
            this.antialiasingLabel = new System.Windows.Forms.Label();
            this.antialiasingTextBox = new System.Windows.Forms.TextBox();
            this.samplesLabel = new System.Windows.Forms.Label();
            this.precisionLabel = new System.Windows.Forms.Label();
            this.precisionComboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(526, 170);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 16;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.CausesValidation = false;
            this.cancelButton.Location = new System.Drawing.Point(607, 170);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 17;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // depthLabel
            // 
            this.depthLabel.AutoSize = true;
            this.depthLabel.Location = new System.Drawing.Point(12, 65);
            this.depthLabel.Name = "depthLabel";
            this.depthLabel.Size = new System.Drawing.Size(36, 13);
            this.depthLabel.TabIndex = 7;
            this.depthLabel.Text = "Depth";
            // 
            // depthTextBox
            // 
            this.depthTextBox.Location = new System.Drawing.Point(54, 61);
            this.depthTextBox.Name = "depthTextBox";
            this.depthTextBox.Size = new System.Drawing.Size(200, 20);
            this.depthTextBox.TabIndex = 8;
            this.depthTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.depthTextBox_KeyDown);
            this.depthTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.depthTextBox_Validating);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // colourSchemeLabel
            // 
            this.colourSchemeLabel.AutoSize = true;
            this.colourSchemeLabel.Location = new System.Drawing.Point(12, 144);
            this.colourSchemeLabel.Name = "colourSchemeLabel";
            this.colourSchemeLabel.Size = new System.Drawing.Size(79, 13);
            this.colourSchemeLabel.TabIndex = 14;
            this.colourSchemeLabel.Text = "Colour Scheme";
            // 
            // colourSchemeComboBox
            // 
            this.colourSchemeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colourSchemeComboBox.FormattingEnabled = true;
            this.colourSchemeComboBox.Items.AddRange(new object[] {
            "Black and White",
            "Gray Scale",
            "Rainbow",
            "RGB Harmonic",
            "RBG Harmonic",
            "GRB Harmonic",
            "GBR Harmonic",
            "BRG Harmonic",
            "BGR Harmonic"});
            this.colourSchemeComboBox.Location = new System.Drawing.Point(97, 140);
            this.colourSchemeComboBox.Name = "colourSchemeComboBox";
            this.colourSchemeComboBox.Size = new System.Drawing.Size(121, 21);
            this.colourSchemeComboBox.TabIndex = 15;
            this.colourSchemeComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.colourSchemeComboBox_Validating);
            // 
            // widthLabel
            // 
            this.widthLabel.AutoSize = true;
            this.widthLabel.Location = new System.Drawing.Point(12, 16);
            this.widthLabel.Name = "widthLabel";
            this.widthLabel.Size = new System.Drawing.Size(35, 13);
            this.widthLabel.TabIndex = 0;
            this.widthLabel.Text = "Width";
            // 
            // widthTextBox
            // 
            this.widthTextBox.Location = new System.Drawing.Point(53, 12);
            this.widthTextBox.Name = "widthTextBox";
            this.widthTextBox.Size = new System.Drawing.Size(100, 20);
            this.widthTextBox.TabIndex = 1;
            this.widthTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.widthTextBox_KeyDown);
            this.widthTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.widthTextBox_Validating);
            // 
            // heightLabel
            // 
            this.heightLabel.AutoSize = true;
            this.heightLabel.Location = new System.Drawing.Point(159, 16);
            this.heightLabel.Name = "heightLabel";
            this.heightLabel.Size = new System.Drawing.Size(38, 13);
            this.heightLabel.TabIndex = 2;
            this.heightLabel.Text = "Height";
            // 
            // heightTextBox
            // 
            this.heightTextBox.Location = new System.Drawing.Point(203, 12);
            this.heightTextBox.Name = "heightTextBox";
            this.heightTextBox.Size = new System.Drawing.Size(100, 20);
            this.heightTextBox.TabIndex = 3;
            this.heightTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.heightTextBox_KeyDown);
            this.heightTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.heightTextBox_Validating);
            // 
            // aspectRatioLabel
            // 
            this.aspectRatioLabel.AutoSize = true;
            this.aspectRatioLabel.Location = new System.Drawing.Point(309, 16);
            this.aspectRatioLabel.Name = "aspectRatioLabel";
            this.aspectRatioLabel.Size = new System.Drawing.Size(68, 13);
            this.aspectRatioLabel.TabIndex = 4;
            this.aspectRatioLabel.Text = "Aspect Ratio";
            // 
            // aspectRatioTextBox
            // 
            this.aspectRatioTextBox.Location = new System.Drawing.Point(383, 12);
            this.aspectRatioTextBox.Name = "aspectRatioTextBox";
            this.aspectRatioTextBox.Size = new System.Drawing.Size(300, 20);
            this.aspectRatioTextBox.TabIndex = 5;
            this.aspectRatioTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.aspectRatioTextBox_KeyDown);
            this.aspectRatioTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.aspectRatioTextBox_Validating);
            // 
            // aspectRatioCheckBox
            // 
            this.aspectRatioCheckBox.AutoSize = true;
            this.aspectRatioCheckBox.Location = new System.Drawing.Point(12, 38);
            this.aspectRatioCheckBox.Name = "aspectRatioCheckBox";
            this.aspectRatioCheckBox.Size = new System.Drawing.Size(178, 17);
            this.aspectRatioCheckBox.TabIndex = 6;
            this.aspectRatioCheckBox.Text = "Lock dimensions to aspect ratio.";
            this.aspectRatioCheckBox.UseVisualStyleBackColor = true;
            this.aspectRatioCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.aspectRatioCheckBox_Validating);
            this.aspectRatioCheckBox.CheckedChanged += new System.EventHandler(this.aspectRatioCheckBox_CheckedChanged);
            // 
            // antialiasingLabel
            // 
            this.antialiasingLabel.AutoSize = true;
            this.antialiasingLabel.Location = new System.Drawing.Point(12, 118);
            this.antialiasingLabel.Name = "antialiasingLabel";
            this.antialiasingLabel.Size = new System.Drawing.Size(60, 13);
            this.antialiasingLabel.TabIndex = 11;
            this.antialiasingLabel.Text = "Antialiasing";
            // 
            // antialiasingTextBox
            // 
            this.antialiasingTextBox.Location = new System.Drawing.Point(78, 114);
            this.antialiasingTextBox.Name = "antialiasingTextBox";
            this.antialiasingTextBox.Size = new System.Drawing.Size(100, 20);
            this.antialiasingTextBox.TabIndex = 12;
            this.antialiasingTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.antialiasingTextBox_KeyDown);
            this.antialiasingTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.antialiasingTextBox_Validating);
            // 
            // samplesLabel
            // 
            this.samplesLabel.AutoSize = true;
            this.samplesLabel.Location = new System.Drawing.Point(184, 118);
            this.samplesLabel.Name = "samplesLabel";
            this.samplesLabel.Size = new System.Drawing.Size(90, 13);
            this.samplesLabel.TabIndex = 13;
            this.samplesLabel.Text = "samples per pixel.";
            // 
            // precisionLabel
            // 
            this.precisionLabel.AutoSize = true;
            this.precisionLabel.Location = new System.Drawing.Point(12, 91);
            this.precisionLabel.Name = "precisionLabel";
            this.precisionLabel.Size = new System.Drawing.Size(100, 13);
            this.precisionLabel.TabIndex = 9;
            this.precisionLabel.Text = "Numerical Precision";
            // 
            // precisionComboBox
            // 
            this.precisionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.precisionComboBox.FormattingEnabled = true;
            this.precisionComboBox.Items.AddRange(new object[] {
            "Single",
            "Double"});
            this.precisionComboBox.Location = new System.Drawing.Point(118, 87);
            this.precisionComboBox.Name = "precisionComboBox";
            this.precisionComboBox.Size = new System.Drawing.Size(121, 21);
            this.precisionComboBox.TabIndex = 10;
            this.precisionComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.precisionComboBox_Validating);
            // 
            // AttributesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(694, 205);
            this.ControlBox = false;
            this.Controls.Add(this.precisionComboBox);
            this.Controls.Add(this.precisionLabel);
            this.Controls.Add(this.samplesLabel);
            this.Controls.Add(this.antialiasingTextBox);
            this.Controls.Add(this.antialiasingLabel);
            this.Controls.Add(this.aspectRatioCheckBox);
            this.Controls.Add(this.aspectRatioTextBox);
            this.Controls.Add(this.aspectRatioLabel);
            this.Controls.Add(this.heightTextBox);
            this.Controls.Add(this.heightLabel);
            this.Controls.Add(this.widthTextBox);
            this.Controls.Add(this.widthLabel);
            this.Controls.Add(this.colourSchemeComboBox);
            this.Controls.Add(this.colourSchemeLabel);
            this.Controls.Add(this.depthTextBox);
            this.Controls.Add(this.depthLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttributesForm";
            this.ShowInTaskbar = false;
            this.Text = "Image Attributes";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label depthLabel;
        private System.Windows.Forms.TextBox depthTextBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ComboBox colourSchemeComboBox;
        private System.Windows.Forms.Label colourSchemeLabel;
        private System.Windows.Forms.Label widthLabel;
        private System.Windows.Forms.Label heightLabel;
        private System.Windows.Forms.TextBox widthTextBox;
        private System.Windows.Forms.TextBox heightTextBox;
        private System.Windows.Forms.TextBox aspectRatioTextBox;
        private System.Windows.Forms.Label aspectRatioLabel;
        private System.Windows.Forms.CheckBox aspectRatioCheckBox;
        private System.Windows.Forms.TextBox antialiasingTextBox;
        private System.Windows.Forms.Label antialiasingLabel;
        private System.Windows.Forms.Label samplesLabel;
        private System.Windows.Forms.Label precisionLabel;
        private System.Windows.Forms.ComboBox precisionComboBox;
    }
}
