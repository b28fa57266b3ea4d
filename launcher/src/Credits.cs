/*
 * Shows a small black tool window holding one green text label.
 */
using System.Drawing;
using System.Windows.Forms;

namespace launcher
{
	public class Credits : Form
	{
		private Label label1;

		public Credits()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = Color.FromArgb(128, 255, 128);
			this.label1.Location = new Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Text = "Stone Giant\n\nwww.demo.example\nwww.engine.example\nwww.studio.example";
			// 
			// Credits
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Black;
			this.ClientSize = new Size(200, 100);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "Credits";
			this.Text = "Credits";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
