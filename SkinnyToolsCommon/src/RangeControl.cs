/*
 * A control that edits a numeric range in two forms, min and max or centre plus/minus jitter,
 * using four text boxes kept in step. Only _min and _max are stored; centre is (min+max)/2 and
 * jitter is (max-min)/2. Typing in a box parses it, updates _min and _max, rewrites the other
 * boxes and raises PropertyChanged for Min and Max. Setting Min or Max from code refreshes every
 * box without raising the event. _is_updating keeps these programmatic text writes from
 * re-entering the TextChanged handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Skinny.ToolsCommon
{
    public class RangeControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// True while code writes box text, so the TextChanged handlers return at once instead of
        /// parsing those writes.
        /// </summary>
        bool _is_updating = false;

        double _min = 0.0;
        public double Min
        {
            get { return _min; }
            // Refreshes the boxes but raises no PropertyChanged; nothing checks that min stays at
            // or below max.
            set { _min = value; DataChanged(); }
        }

        double _max = 0.0;
        public double Max
        {
            get { return _max; }
            set { _max = value; DataChanged(); }
        }

        public RangeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// E.g. min 2 and max 6 show centre 4 and jitter 2.
        /// </summary>
        private void DataChanged() 
        {
            _is_updating = true;
            MinControl.Text = string.Format("{0}", _min);
            MaxControl.Text = string.Format("{0}", _max);
            CenterControl.Text = string.Format("{0}", (_min + _max) / 2.0);
            JitterControl.Text = string.Format("{0}", (_max - _min) / 2.0);
            _is_updating = false;
        }

        /// <summary>
        /// Leaves the box being edited untouched so the user's text stays as typed, then rewrites
        /// the rest from the stored range.
        /// </summary>
        private void ControlChanged(Control changed)
        {
            _is_updating = true;
            if (MinControl != changed)
            {
                MinControl.Text = string.Format("{0}", _min);
            }
            if (MaxControl != changed)
            {
                MaxControl.Text = string.Format("{0}", _max);
            }
            if (CenterControl != changed)
            {
                CenterControl.Text = string.Format("{0}", (_min + _max) / 2.0);
            }
            if (JitterControl != changed)
            {
                JitterControl.Text = string.Format("{0}", (_max - _min) / 2.0);
            }
            _is_updating = false;

            // Both are raised because edits to centre or jitter change both ends.
            NotifyPropertyChanged("Min");
            NotifyPropertyChanged("Max");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Text that fails to parse, such as an empty box, throws FormatException and is ignored,
        /// leaving the range and other boxes as they were; parsing follows the current culture.
        /// </summary>
        private void MinControl_TextChanged(object sender, EventArgs e)
        {
            if (_is_updating)
            {
                return;
            }

            try
            {
                _min = Double.Parse(MinControl.Text);
                ControlChanged(MinControl);
            }
            catch (FormatException)
            {

            }
        }

        private void MaxControl_TextChanged(object sender, EventArgs e)
        {
            if (_is_updating)
            {
                return;
            }

            try
            {
                // Accepted even below min; e.g. min 5 and max 3 give centre 4 and jitter -1.
                _max = Double.Parse(MaxControl.Text);
                ControlChanged(MaxControl);
            }
            catch (FormatException)
            {

            }
        }

        private void CenterControl_TextChanged(object sender, EventArgs e)
        {
            if (_is_updating)
            {
                return;
            }

            try
            {
                // Both boxes are reparsed because min and max depend on both; e.g. centre 10 and
                // jitter 2 give 8 to 12. Unparsable text in either box drops the edit.
                double c = Double.Parse(CenterControl.Text);
                double j = Double.Parse(JitterControl.Text);
                _min = c - j;
                _max = c + j;
                ControlChanged(CenterControl);
            }
            catch (FormatException)
            {

            }
        }

        private void JitterControl_TextChanged(object sender, EventArgs e)
        {
            if (_is_updating)
            {
                return;
            }

            try
            {
                // A negative jitter reverses the ends; e.g. centre 10 and jitter -2 give min 12
                // and max 8.
                double c = Double.Parse(CenterControl.Text);
                double j = Double.Parse(JitterControl.Text);
                _min = c - j;
                _max = c + j;
                ControlChanged(JitterControl);
            }
            catch (FormatException)
            {

            }
        }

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
            // Frees designer-created components only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.MinControl = new System.Windows.Forms.TextBox();
            this.MaxControl = new System.Windows.Forms.TextBox();
            this.CenterControl = new System.Windows.Forms.TextBox();
            this.JitterControl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MinControl
            // 
            this.MinControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MinControl.Location = new System.Drawing.Point(0, 0);
            this.MinControl.Margin = new System.Windows.Forms.Padding(0);
            this.MinControl.Name = "MinControl";
            this.MinControl.Size = new System.Drawing.Size(108, 20);
            this.MinControl.TabIndex = 0;
            this.MinControl.Text = "0";
            this.MinControl.TextChanged += new System.EventHandler(this.MinControl_TextChanged);
            // 
            // MaxControl
            // 
            this.MaxControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MaxControl.Location = new System.Drawing.Point(138, 0);
            this.MaxControl.Margin = new System.Windows.Forms.Padding(0);
            this.MaxControl.Name = "MaxControl";
            this.MaxControl.Size = new System.Drawing.Size(108, 20);
            this.MaxControl.TabIndex = 1;
            this.MaxControl.Text = "0";
            this.MaxControl.TextChanged += new System.EventHandler(this.MaxControl_TextChanged);
            // 
            // CenterControl
            // 
            this.CenterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CenterControl.Location = new System.Drawing.Point(306, 0);
            this.CenterControl.Margin = new System.Windows.Forms.Padding(0);
            this.CenterControl.Name = "CenterControl";
            this.CenterControl.Size = new System.Drawing.Size(108, 20);
            this.CenterControl.TabIndex = 2;
            this.CenterControl.Text = "0";
            this.CenterControl.TextChanged += new System.EventHandler(this.CenterControl_TextChanged);
            // 
            // JitterControl
            // 
            this.JitterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.JitterControl.Location = new System.Drawing.Point(444, 0);
            this.JitterControl.Margin = new System.Windows.Forms.Padding(0);
            this.JitterControl.Name = "JitterControl";
            this.JitterControl.Size = new System.Drawing.Size(108, 20);
            this.JitterControl.TabIndex = 3;
            this.JitterControl.Text = "0";
            this.JitterControl.TextChanged += new System.EventHandler(this.JitterControl_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(111, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 22);
            this.label1.TabIndex = 4;
            this.label1.Text = "to";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(417, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 22);
            this.label2.TabIndex = 5;
            this.label2.Text = "+/-";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.JitterControl, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.MinControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.MaxControl, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.CenterControl, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 3, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(552, 22);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(249, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 22);
            this.label3.TabIndex = 6;
            this.label3.Text = "or";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RangeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "RangeControl";
            this.Size = new System.Drawing.Size(552, 22);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// InitializeComponent creates these boxes, so the Min and Max setters work only after the
        /// constructor has run.
        /// </summary>
        private System.Windows.Forms.TextBox MinControl;
        private System.Windows.Forms.TextBox MaxControl;
        private System.Windows.Forms.TextBox CenterControl;
        private System.Windows.Forms.TextBox JitterControl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label3;
    }
}
