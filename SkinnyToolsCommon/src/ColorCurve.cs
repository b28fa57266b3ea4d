/*
 * A WinForms control that displays and edits a horizontal color gradient held in Gradient, a list
 * of stops with times from 0 to 1 in ascending order. Pressing the mouse selects a stop within 5
 * pixels, or inserts a new stop whose color is interpolated from its neighbours. Dragging moves an
 * inner stop between its neighbours, and dragging it above or below the control marks it in
 * HideStop so that releasing the button deletes it. Double-clicking opens a color picker for the
 * selected stop. The two index fields tie the mouse handlers to OnPaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Skinny.ToolsCommon
{
    public class ColorCurve : UserControl
    {
        /// <summary>
        /// Limits only stops added by clicking; the public Gradient list can be filled past it
        /// directly.
        /// </summary>
        public int MaxStops = 10;
        /// <summary>
        /// Must stay sorted by time with the first stop at 0 and the last at 1, because GDI+
        /// interpolation colors require end positions of 0 and 1, and the insertion search and drag
        /// clamping rely on that order.
        /// </summary>
        public List<GradientStop> Gradient = new List<GradientStop>();
        /// <summary>
        /// Index into Gradient of the stop under the mouse, set on press and cleared on release.
        /// </summary>
        int? SelectedStop = null;
        /// <summary>
        /// Index of the selected stop while the pointer is outside the control vertically; OnPaint
        /// leaves it out and MouseUp removes it.
        /// </summary>
        int? HideStop = null;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ColorCurve()
        {
            InitializeComponent();

            // Buffered painting done entirely in OnPaint avoids flicker, and ResizeRedraw repaints
            // on resize so the gradient stretches to the new width.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            Gradient.Add(new GradientStop(0.0, Color.White));
            Gradient.Add(new GradientStop(0.5, Color.Red));
            Gradient.Add(new GradientStop(1.0, Color.Black));
        }

        public class GradientStop
        {
            public double Time;
            public Color Color;

            public GradientStop() { }

            public GradientStop(double t, Color c)
            {
                Time = t;
                Color = c;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Works on a copy so the hidden stop can be left out of the drawing without changing
            // Gradient.
            List<GradientStop> stops = new List<GradientStop>();
            foreach (GradientStop gs in Gradient) {
                stops.Add(gs);
            }

            if (HideStop != null)
            {
                // E.g. with the default three stops and HideStop 1, only white at 0 and black at 1
                // are blended, previewing the deletion.
                stops.RemoveAt((int)HideStop);
            }

            ColorBlend blend = new ColorBlend();
            blend.Colors = new Color[stops.Count];
            blend.Positions = new float[stops.Count];
            int i = 0;
            foreach (GradientStop gs in stops)
            {
                blend.Colors[i] = gs.Color;
                blend.Positions[i] = (float)gs.Time;
                i++;
            }

            // The brush spans the full width horizontally, and its two colors are replaced by the
            // blend, so stop times map to x positions through Width.
            LinearGradientBrush b = new LinearGradientBrush(new Point(0, 0), new Point(Width, 0), Color.White, Color.White);
            b.InterpolationColors = blend;

            g.FillRectangle(b, ClientRectangle);
            b.Dispose();

            float px;
            SolidBrush gsb;
            Pen p;
            foreach (GradientStop gs in stops)
            {
                px = ToPixel(gs.Time);
                gsb = new SolidBrush(gs.Color);
                // Paints a 6-pixel strip centred on the stop.
                g.FillRectangle(gsb, px - 3, 0, 6, Height);

                // whatever - quickly hack in a visible marker
                if (gs.Color.GetBrightness() > 0.5)
                { 
                    p = new Pen(Color.Black); 
                }
                else 
                { 
                    p = new Pen(Color.White); 
                }
                
                // The outline reaches 5 pixels past the top and bottom so only its sides show, in
                // black or white to contrast with the stop color.
                g.DrawRectangle(p, px - 3, -5, 6, Height + 10);
                gsb.Dispose();
                p.Dispose();
            }

        }

        /// <summary>
        /// Maps a time to pixels linearly; e.g. with width 379, time 0.5 gives 189.5.
        /// </summary>
        float ToPixel(double time)
        {
            return (float)(time * Width);
        }

        double ToTime(float x)
        {
            return x / Width;
        }

        /// <summary>
        /// Linear mix of two channel values, truncated; e.g. 255 to 0 at t 0.25 gives 191.25, which
        /// becomes 191.
        /// </summary>
        int Blend(byte b1, byte b2, double t)
        {
            return (int)(b1 * (1.0 - t) + b2 * t);
        }

        /// <summary>
        /// Turns absolute time t into a fraction between the two stop times; e.g. red at 0.5 and
        /// black at 1.0 with t 0.75 gives s 0.5 and color (127,0,0). Equal times give s 0, which is
        /// the first color. The result is always opaque.
        /// </summary>
        Color Blend(GradientStop gs1, GradientStop gs2, double t)
        {
            double s = 0.0;
            if (gs1.Time != gs2.Time)
            {
                s = ((t - gs1.Time) / (gs2.Time - gs1.Time));
            }
            Color c1 = gs1.Color;
            Color c2 = gs2.Color;
            return Color.FromArgb(Blend(c1.R, c2.R, s), Blend(c1.G, c2.G, s), Blend(c1.B, c2.B, s));
        }

        private void Curve_MouseDown(object sender, MouseEventArgs e)
        {
            int i = 0;
            float px;
            float d;
            foreach (GradientStop gs in Gradient)
            {
                px = ToPixel(gs.Time);
                // Compares squared horizontal distance with 25, so a hit means within 5 pixels;
                // the vertical position is ignored, and if several stops are in range the last one
                // wins.
                d = (e.X - px) * (e.X - px);
                if (d < 5 * 5)
                {
                    SelectedStop = i;
                }
                i++;
            }

            if (SelectedStop == null && Gradient.Count < MaxStops)
            {
                // add a new stop here.
                double t = ToTime(e.X);
                int? i0 = null;
                // Starting from index 1, the new stop goes before the first stop later than t; a
                // click at or beyond the last stop's time finds no slot and adds nothing.
                for (int j = 1; j < Gradient.Count; j++)
                {
                    if (t < Gradient[j].Time)
                    {
                        i0 = j;
                        break;
                    }
                }
                if (i0 != null)
                {
                    // Find surrounding stops and interpolate a color.
                    GradientStop gs1 = Gradient[(int)i0 - 1];
                    GradientStop gs2 = Gradient[(int)i0];
                    Color c = Blend(gs1, gs2, t);

                    Gradient.Insert((int)i0, new GradientStop(t, c));

                    SelectedStop = i0;

                    // Insertion does not repaint by itself; the move handler clamps the new stop
                    // and invalidates.
                    Curve_MouseMove(sender, e);
                }

            }
        }

        private void Curve_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedStop == null) return;

            int i = (int)SelectedStop;

            // Can't move the first or last stop
            if (i == 0 || i == Gradient.Count - 1) return;

            double t = ToTime(e.X);

            // Keep within the bounds of the stops on either side
            if (t < Gradient[i - 1].Time) t = Gradient[i - 1].Time;
            if (t > Gradient[i + 1].Time) t = Gradient[i + 1].Time;

            Gradient[i].Time = t;

            // First and last stops returned earlier, so they can never be hidden or removed;
            // moving back inside the control cancels the hide.
            if (e.Y < 0 || e.Y > Height)
            {
                HideStop = SelectedStop;
            }
            else
            {
                HideStop = null;
            }

            Invalidate();
        }

        private void Curve_MouseUp(object sender, MouseEventArgs e)
        {
            SelectedStop = null;

            if (HideStop != null)
            {
                // HideStop equals the selected index here, so the dragged stop is the one deleted.
                Gradient.RemoveAt((int)HideStop);
                HideStop = null;
                Invalidate();
            }
        }

        private void Curve_DoubleClick(object sender, EventArgs e)
        {
            // Relies on the selection made by the mouse press just before the double-click.
            if (SelectedStop == null) return;
            int i = (int)SelectedStop;

            GradientStop gs = Gradient[i];

            ColorDialog dlog = new ColorDialog();
            dlog.Color = gs.Color;
            dlog.SolidColorOnly = true;
            dlog.FullOpen = true;
            dlog.ShowDialog();

            // The stop is changed in place, so Gradient needs no update.
            gs.Color = dlog.Color;
            dlog.Dispose();

            // Update the view
            Invalidate();
        }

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
            this.SuspendLayout();
            // 
            // ColorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorCurve";
            this.Size = new System.Drawing.Size(379, 59);
            this.DoubleClick += new System.EventHandler(this.Curve_DoubleClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Curve_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Curve_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Curve_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
