namespace launcher
{
	partial class Main
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			this.label1 = new System.Windows.Forms.Label();
			this._resolution = new System.Windows.Forms.ComboBox();
			this.run = new System.Windows.Forms.Button();
			this._window_mode = new System.Windows.Forms.CheckBox();
			this.button2 = new System.Windows.Forms.Button();
			this._aspect = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this._tessellation = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.telreNo = new System.Windows.Forms.PictureBox();
			this.jalbeTra = new System.Windows.Forms.PictureBox();
			this.stoneGiant = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.telreNo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.jalbeTra)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stoneGiant)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.label1.Location = new System.Drawing.Point(12, 225);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Resolution:";
			// 
			// _resolution
			// 
			this._resolution.BackColor = System.Drawing.Color.Black;
			this._resolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._resolution.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._resolution.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this._resolution.FormattingEnabled = true;
			this._resolution.Location = new System.Drawing.Point(78, 222);
			this._resolution.Name = "_resolution";
			this._resolution.Size = new System.Drawing.Size(225, 21);
			this._resolution.TabIndex = 1;
			this._resolution.SelectedIndexChanged += new System.EventHandler(this.resolution_Changed);
			// 
			// run
			// 
			this.run.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.run.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.run.Location = new System.Drawing.Point(162, 313);
			this.run.Name = "run";
			this.run.Size = new System.Drawing.Size(144, 23);
			this.run.TabIndex = 2;
			this.run.Text = "Run Stone Giant!";
			this.run.UseVisualStyleBackColor = true;
			this.run.Click += new System.EventHandler(this.run_Click);
			// 
			// _window_mode
			// 
			this._window_mode.AutoSize = true;
			this._window_mode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._window_mode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this._window_mode.Location = new System.Drawing.Point(211, 250);
			this._window_mode.Name = "_window_mode";
			this._window_mode.Size = new System.Drawing.Size(92, 17);
			this._window_mode.TabIndex = 5;
			this._window_mode.Text = "Window Mode";
			this._window_mode.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.button2.Location = new System.Drawing.Point(12, 313);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(144, 23);
			this.button2.TabIndex = 8;
			this.button2.Text = "Credits...";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// _aspect
			// 
			this._aspect.BackColor = System.Drawing.Color.Black;
			this._aspect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._aspect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._aspect.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this._aspect.FormattingEnabled = true;
			this._aspect.Location = new System.Drawing.Point(78, 249);
			this._aspect.Name = "_aspect";
			this._aspect.Size = new System.Drawing.Size(127, 21);
			this._aspect.TabIndex = 10;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.label2.Location = new System.Drawing.Point(12, 252);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(43, 13);
			this.label2.TabIndex = 9;
			this.label2.Text = "Aspect:";
			// 
			// _tessellation
			// 
			this._tessellation.BackColor = System.Drawing.Color.Black;
			this._tessellation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._tessellation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._tessellation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this._tessellation.FormattingEnabled = true;
			this._tessellation.Location = new System.Drawing.Point(78, 276);
			this._tessellation.Name = "_tessellation";
			this._tessellation.Size = new System.Drawing.Size(127, 21);
			this._tessellation.TabIndex = 12;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.label3.Location = new System.Drawing.Point(12, 279);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(66, 13);
			this.label3.TabIndex = 11;
			this.label3.Text = "Tessellation:";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::launcher.Properties.Resources.lng;
			this.pictureBox1.Location = new System.Drawing.Point(0, 355);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(315, 117);
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.lng_Click);
			// 
			// telreNo
			// 
			this.telreNo.Image = global::launcher.Properties.Resources.telreno;
			this.telreNo.Location = new System.Drawing.Point(228, 155);
			this.telreNo.Name = "telreNo";
			this.telreNo.Size = new System.Drawing.Size(87, 49);
			this.telreNo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.telreNo.TabIndex = 7;
			this.telreNo.TabStop = false;
			this.telreNo.Click += new System.EventHandler(this.telreNo_Click);
			// 
			// jalbeTra
			// 
			this.jalbeTra.Image = global::launcher.Properties.Resources.jalbetra;
			this.jalbeTra.Location = new System.Drawing.Point(0, 165);
			this.jalbeTra.Name = "jalbeTra";
			this.jalbeTra.Size = new System.Drawing.Size(106, 25);
			this.jalbeTra.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.jalbeTra.TabIndex = 6;
			this.jalbeTra.TabStop = false;
			this.jalbeTra.Click += new System.EventHandler(this.jalbeTra_Click);
			// 
			// stoneGiant
			// 
			this.stoneGiant.Image = global::launcher.Properties.Resources.stonegiant;
			this.stoneGiant.Location = new System.Drawing.Point(0, -1);
			this.stoneGiant.Name = "stoneGiant";
			this.stoneGiant.Size = new System.Drawing.Size(315, 160);
			this.stoneGiant.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.stoneGiant.TabIndex = 3;
			this.stoneGiant.TabStop = false;
			this.stoneGiant.Click += new System.EventHandler(this.stoneGiant_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.label4.Location = new System.Drawing.Point(94, 339);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(130, 13);
			this.label4.TabIndex = 14;
			this.label4.Text = "Also check out Telrenos:";
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(315, 470);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this._tessellation);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._aspect);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.telreNo);
			this.Controls.Add(this.jalbeTra);
			this.Controls.Add(this._window_mode);
			this.Controls.Add(this.stoneGiant);
			this.Controls.Add(this.run);
			this.Controls.Add(this._resolution);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Main";
			this.Text = "Stone Giant Launcher";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.telreNo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.jalbeTra)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stoneGiant)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox _resolution;
		private System.Windows.Forms.Button run;
		private System.Windows.Forms.PictureBox stoneGiant;
		private System.Windows.Forms.CheckBox _window_mode;
		private System.Windows.Forms.PictureBox jalbeTra;
		private System.Windows.Forms.PictureBox telreNo;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ComboBox _aspect;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox _tessellation;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label4;
	}
}
