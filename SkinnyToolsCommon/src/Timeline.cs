/*
 * Draws a time ruler with tick marks and labels, and lets the user place and drag coloured stops
 * along it with the mouse. Times map linearly onto the control's width through Length, and stops
 * that are created or moved snap to whole frames at Fps. MouseDown selects the stop under the
 * cursor or adds a new one, MouseMove drags the selection, MouseUp clears it, and a double-click
 * asks for an edit. Each change repaints and raises NewTimeLineStop, TimeLineStopMoved or
 * EditTimeLineStop. The public Stops list is the shared state read by painting and by hit tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Skinny.ToolsCommon
{
	public class TimeLine : UserControl
	{
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Time span drawn across the full width, in the same units as stop times; Fps divides it
		/// into frames.
		/// </summary>
		public double Length = 1.5;
		public Color BackgroundColor = Color.LightGray;
		public Color OutlineColor = Color.Black;
		public Color TickColor = Color.DarkGray;
		/// <summary>
		/// Stops are painted in list order, so later stops draw over earlier ones.
		/// </summary>
		public List<TimeLineStop> Stops = new List<TimeLineStop>();
		
		private int _outline_width = 1;
		private int _marker_size = 5;
		/// <summary>
		/// Width in pixels of the click window, centred on the cursor, that is used to pick a stop.
		/// </summary>
		private int _marker_selection_size = 10;
		private int _marker_indent = 3;
		
		/// <summary>
		/// Stop being dragged. It is set on MouseDown, cleared on MouseUp, and also drives the
		/// yellow time label.
		/// </summary>
		private TimeLineStop _marker_selection;
		private float _last_drag;
		
		public double Fps = 30.0;
		
		public TimeLine()
		{
			InitializeComponent();

			// Double buffering, with all painting done in WM_PAINT, avoids flicker on each
			// Invalidate while dragging. ResizeRedraw repaints when the width changes, since every
			// pixel position depends on it.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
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
			// TimeLine
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TimeLine";
			this.Size = new System.Drawing.Size(500, 40);
			this.DoubleClick += new System.EventHandler(this.TimeLine_DoubleClick);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TimeLine_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TimeLine_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TimeLine_MouseUp);
			this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Three separate delegate types share one signature, one per public event.
        /// </summary>
        public delegate void NewTimeLineStopEventHandler(Object sender, TimeLineStopEventArgs e);
        public delegate void TimeLineStopMovedEventHandler(Object sender, TimeLineStopEventArgs e);
        public delegate void EditTimeLineStopEventHandler(Object sender, TimeLineStopEventArgs e);

		
		
		/// <summary>
		/// Linear mapping: with Length 1.5 and Width 500, t 0.75 gives pixel 250. PixelToTime is
		/// the inverse.
		/// </summary>
		private double TimeToPixel(double t)
		{
			return t / Length * Width;
		}
		private double PixelToTime(double x)
		{
			return x / Width * Length;
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			SolidBrush solid_brush;
			
			// draw background
			solid_brush = new SolidBrush(BackgroundColor);
			g.FillRectangle(solid_brush, 0, 0, Width, Height);
			solid_brush.Dispose();
			
			// draw ticks
			Pen p = new Pen(TickColor, 1);
			int tick_height = Height / 4;
			Font tick_font = new Font("Arial", tick_height);
			SolidBrush tick_brush = new SolidBrush(TickColor);
			StringFormat tick_format = new StringFormat();
			tick_format.LineAlignment = StringAlignment.Center;
			tick_format.Alignment = StringAlignment.Center;
			
			EvenValue major_tick = new EvenValue(Length / 5);
			double tick_t = 0;
			float tick_x;
			// The strict less-than draws no major tick or label at exactly Length, while the minor
			// loop below uses <= and can draw one at the right edge.
			while(tick_t < Length)
			{
				tick_x = (float)TimeToPixel(tick_t);
				g.DrawLine(p, tick_x, 0, tick_x, Height / 2);
				g.DrawString(string.Format("{0}", tick_t), tick_font, tick_brush, tick_x, Height / 2 + Height / 4, tick_format);
				tick_t += major_tick.Value;
			}
			
			EvenValue minor_tick = new EvenValue(major_tick.Value / 5);
			tick_t = 0;
			while(tick_t <= Length)
			{
				tick_x = (float)TimeToPixel(tick_t);
				g.DrawLine(p, tick_x, 0, tick_x, Height / 4);
				tick_t += minor_tick.Value;
			}
			
			// draw outline
			Pen outline = new Pen(OutlineColor, _outline_width);
			g.DrawRectangle(outline, 0, 0, Width - _outline_width, Height - _outline_width);
			
			// draw stops
			float x;
			foreach(TimeLineStop tls in Stops) {
				x = (float)TimeToPixel(tls.Time);
				solid_brush = new SolidBrush(tls.Color);
				// The marker is centred on the stop's x and inset by _marker_indent at top and
				// bottom.
				g.FillRectangle(solid_brush, x - _marker_size / 2, _marker_indent, _marker_size, Height - _marker_indent * 2);
				g.DrawRectangle(outline, x - _marker_size / 2, _marker_indent, _marker_size, Height - _marker_indent * 2);
				solid_brush.Dispose();
			}
			outline.Dispose();
			p.Dispose();
			tick_brush.Dispose();
			tick_format.Dispose();
			
			// draw selected stop
			if(_marker_selection != null)
			{
				
				float x_indent = 10; // left or right of the stop
				float y_indent = 10; // above or below the stop
				float big_width = 80;
				double t = _marker_selection.Time;
				float label_x = (float)TimeToPixel(t);
				// Stops in the right half put the label to their left, so the 80-pixel box stays
				// inside the control.
				if(t > Length / 2) {
					label_x = label_x - x_indent - big_width;
				}else{
					label_x += x_indent;
				}
				solid_brush = new SolidBrush(Color.LightYellow);
				g.FillRectangle(solid_brush, label_x, y_indent, big_width, Height - y_indent * 2);
				
				SolidBrush solid_brush2 = new SolidBrush(Color.Black);
				StringFormat string_format = new StringFormat();
				string_format.LineAlignment = StringAlignment.Center;
              
              	// Frame number first, then time: t 0.5 at 30 fps reads "15 (0.500)".
              	g.DrawString(string.Format("{1:F0} ({0:F3})", t, t*Fps), 
                             tick_font, 
                             solid_brush2, 
                             label_x + 5,
                             Height / 2,
                             string_format);
				solid_brush.Dispose();
				solid_brush2.Dispose();
				string_format.Dispose();
			}
			tick_font.Dispose();
		}
		
		// detect a click and keep track of which
		// marker is selected for dragging
		private void TimeLine_MouseDown(object sender, MouseEventArgs e)
		{
			double x = e.X;
			
			// find which stop we're looking at
			double lo = PixelToTime(x - _marker_selection_size / 2);
			// The window is ±5 pixels with open bounds. If several stops fall inside it, the last
			// one in the list wins.
			double hi = PixelToTime(x + _marker_selection_size / 2);
			for(int i = 0; i < Stops.Count; i ++)
			{
				if(Stops[i].Time > lo && Stops[i].Time < hi) {
					_marker_selection = Stops[i];
				}
			}
			
			// if there isn't a marker, add one
			if(_marker_selection == null)
			{
				// This branch relies on MouseUp having cleared the selection, so null here means
				// no stop was hit.
				double t = PixelToTime(x);
				// Snaps to the nearest frame: x 100 with Width 500, Length 1.5 and Fps 30 gives
				// 0.3 s, which is frame 9.
				t = Math.Round(t * Fps) / Fps;
				Stops.Add(new TimeLineStop(t, Color.Red, null));
				_marker_selection = Stops.Last();
				Invalidate();
				// The new stop is already the selection, so the same press can drag it.
				// OnNewTimeLineStop reads Stops.Last(), so it must follow the Add.
				OnNewTimeLineStop();
			}
			
			_last_drag = e.X;
		}
		
		// drag existing marker
		private void TimeLine_MouseMove(object sender, MouseEventArgs e)
		{
			// MouseMove also fires with no button pressed; outside a press the selection is null,
			// so those moves do nothing.
			if (_marker_selection == null) return;
			
			double new_time = PixelToTime(e.X);
			// Uses the same frame snapping as MouseDown, so the moved event fires only when the
			// frame changes, not on every pixel.
			new_time = Math.Round(new_time * Fps) / Fps;
			if(new_time != _marker_selection.Time)
			{
				_marker_selection.Time = new_time;
				Invalidate();
				OnTimeLineStopMoved(_marker_selection);
			}
		}
		
		//deselect selected marker
		private void TimeLine_MouseUp(object sender, MouseEventArgs e)
		{
			_marker_selection = null;
			Invalidate();
			
		}
		
		public event NewTimeLineStopEventHandler NewTimeLineStop;
        private void OnNewTimeLineStop()
        {
            if (NewTimeLineStop != null)
            {
                NewTimeLineStop(this, new TimeLineStopEventArgs(Stops.Last()));
            }
        }
		
		public event TimeLineStopMovedEventHandler TimeLineStopMoved;
        private void OnTimeLineStopMoved(TimeLineStop item)
        {
            if (TimeLineStopMoved != null)
            {
                TimeLineStopMoved(this, new TimeLineStopEventArgs(item));
            }
        }
		
		private void TimeLine_DoubleClick(object sender, EventArgs e)
		{
			// DoubleClick is raised after the second MouseDown. The selection here is therefore
			// the stop under the cursor, including one that the first click just created on empty
			// space.
			if(_marker_selection == null) {
				return;
			}
			OnEditTimeLineStop(_marker_selection);
		}
		
		public event EditTimeLineStopEventHandler EditTimeLineStop;
        private void OnEditTimeLineStop(TimeLineStop item)
        {
            if (EditTimeLineStop != null)
            {
                EditTimeLineStop(this, new TimeLineStopEventArgs(item));
            }
        }
		
		
	}
	
}
