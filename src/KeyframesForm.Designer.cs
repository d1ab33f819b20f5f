namespace BranoTor.Mandelbrot
{
	partial class KeyframesForm
	{
		private global::System.ComponentModel.IContainer components = null;

		private global::System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.flowLayoutPanel = new global::System.Windows.Forms.FlowLayoutPanel();
			this.SuspendLayout();
			this.flowLayoutPanel.AutoScroll = true;
			this.flowLayoutPanel.AutoSize = true;
			this.flowLayoutPanel.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel.FlowDirection = global::System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel.Location = new global::System.Drawing.Point(0, 0);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.Size = new global::System.Drawing.Size(294, 276);
			this.flowLayoutPanel.TabIndex = 0;
			this.flowLayoutPanel.WrapContents = false;
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = global::System.Drawing.SystemColors.ControlDarkDark;
			this.ClientSize = new global::System.Drawing.Size(294, 276);
			this.ControlBox = false;
			this.Controls.Add(this.flowLayoutPanel);
			this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KeyframesForm";
			this.ShowInTaskbar = false;
			this.Text = "Keyframes";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
