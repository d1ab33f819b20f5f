namespace BranoTor.Mandelbrot
{
    partial class MainForm
    {
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.newFractalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageAttributesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.keyframesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newFractalMenuItem,
            this.imageAttributesMenuItem,
            this.keyframesMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1016, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // newFractalMenuItem
            // 
            this.newFractalMenuItem.Name = "newFractalMenuItem";
            this.newFractalMenuItem.Size = new System.Drawing.Size(80, 20);
            this.newFractalMenuItem.Text = "New Fractal";
            this.newFractalMenuItem.Click += new System.EventHandler(this.newFractalMenuItem_Click);
            // 
            // imageAttributesMenuItem
            // 
            this.imageAttributesMenuItem.Name = "imageAttributesMenuItem";
            this.imageAttributesMenuItem.Size = new System.Drawing.Size(118, 20);
            this.imageAttributesMenuItem.Text = "Image Attributes...";
            this.imageAttributesMenuItem.Click += new System.EventHandler(this.imageAttributesMenuItem_Click);
            // 
            // keyframesMenuItem
            // 
            this.keyframesMenuItem.Name = "keyframesMenuItem";
            this.keyframesMenuItem.Size = new System.Drawing.Size(72, 20);
            this.keyframesMenuItem.Text = "Keyframes";
            this.keyframesMenuItem.Click += new System.EventHandler(this.keyframesMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Controls.Add(this.menuStrip);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "Mandelbrot";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem newFractalMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imageAttributesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem keyframesMenuItem;
    }
}
