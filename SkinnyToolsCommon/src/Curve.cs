/*
 * A WinForms control that draws an editable curve of points inside a graph area, with straight
 * segments or, when Smooth is set, a Hermite spline. Mouse down picks a point within 5 pixels or
 * inserts a new one in X order. Mouse move drags it through Clamp, and mouse up ends the drag and
 * may raise YMax. A yellow text box beside the point takes both values typed as percentages.
 * ToPixel and ToGraph share GraphRectangle and the padded ranges, so clicks map back exactly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Skinny.ToolsCommon
{
	public class Curve : UserControl
	{
		private System.ComponentModel.IContainer components;
		public	bool	Smooth;
		/// <summary>
		/// Only MouseDown checks this cap, when it inserts a new point.
		/// </summary>
		public	int		MaxPoints = 10;
		public	float	XMin;
		public	float	YMin;
		public	float	XMax = 1.0f;
		public	float	YMax = 1.0f;
		/// <summary>
		/// When set, Clamp stops limiting Y from above and UpdateYMax grows YMax to fit the points.
		/// </summary>
		public	bool	InifiniteYMax;
		/// <summary>
		/// Index into Points of the point being dragged; null when no drag is in progress.
		/// </summary>
		int?			SelectedPoint;
		
		public List<PointF>	Points = new List<PointF>();
		
		TextBox	EditKey;
		/// <summary>
		/// Captured in ShowEditKey, so typing still targets this point after mouse up clears
		/// SelectedPoint.
		/// </summary>
		int		EditKeyPoint;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "Curve";
			this.Size = new Size( 462, 150 );
			this.DoubleClick += new EventHandler( this.Curve_DoubleClick );
			this.MouseMove += new MouseEventHandler( this.Curve_MouseMove );
			this.Leave += new EventHandler( this.Curve_Leave );
			this.MouseDown += new MouseEventHandler( this.Curve_MouseDown );
			this.MouseUp += new MouseEventHandler( this.Curve_MouseUp );
			this.ResumeLayout( false );
		}

		public Curve()
		{
			InitializeComponent();
			// Every drag step invalidates the whole control, and the graph rectangle depends on
			// Width and Height, so the control repaints on resize.
			this.SetStyle( ControlStyles.DoubleBuffer, true );
			this.SetStyle( ControlStyles.ResizeRedraw, true );
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			// The default curve starts at X 0 and ends at X 1, matching the default XMin and XMax.
			Points.Add( new PointF( 0.0f, 0.0f ) );
			Points.Add( new PointF( 0.1f, 0.5f ) );
			Points.Add( new PointF( 0.8f, 0.5f ) );
			Points.Add( new PointF( 1.0f, 0.0f ) );
		}

		public void UpdateYMax()
		{
			if( !InifiniteYMax )
				return;
			// Starting at 1 keeps YMax from dropping below 1; for example, Y values 0, 0.5 and 1.4
			// give a YMax of 1.4.
			float	max = 1.0f;
			foreach( PointF p in Points )
				if( p.Y > max )
					max = p.Y;
			if( max != YMax )
			{
				YMax = max;
				Invalidate();
			}
		}
		
		float XRangeMin { get { return XMin; } }
		/// <summary>
		/// The 0.05 padding keeps points at XMax or YMax off the very edge of the graph area.
		/// </summary>
		float XRangeMax { get { return XMax + 0.05f; } }
		float YRangeMin { get { return YMin; } }
		float YRangeMax { get { return YMax + 0.05f; } }
		
		Rectangle GraphRectangle()
		{
			// Margins are 40 on the left for Y labels, 10 on top, 20 on the right and 30 at the
			// bottom for X labels; a 462x150 control gives (40,10,402,110).
			return new Rectangle( 40, 10, Width - 40 - 20, Height - 10 - 30 );
		}

		PointF	ToPixel( PointF graph )
		{
			Rectangle	r = GraphRectangle();
			// Y is inverted so that YRangeMax lands on r.Top; with default ranges, X 0.5 maps to
			// 0.5/1.05*402+40 ≈ 231.4.
			return new PointF(
				(graph.X - XRangeMin) / (XRangeMax - XRangeMin)*r.Width + r.Left,
				(YRangeMax - graph.Y) / (YRangeMax - YRangeMin)*r.Height + r.Top );
		}
		
		PointF	ToGraph( PointF pixel )
		{
			Rectangle	r = GraphRectangle();
			return new PointF(
				(pixel.X - r.Left)*(XRangeMax - XRangeMin)/r.Width + XRangeMin,
				YRangeMax - (pixel.Y - r.Top)*(YRangeMax - YRangeMin)/r.Height );
		}
		
		float	Hermite( float y0, float y1, float y2, float y3, float x1, float x2, float x )
		{
			// Tangents are half the difference of the neighbouring Y values, and X spacing is
			// ignored; t runs from 0 at x1 to 1 at x2.
			float	s1 = (y2-y0)/2;
			float	s2 = (y3-y1)/2;
			float	delta = x2 - x1;
			float	t = (x-x1) / delta;
			float	t2 = t*t;
			float	t3 = t2*t;
			// With these basis weights the result is y1 at t=0 and y2 at t=1, so the curve passes
			// through both points.
			float	h1 = 2.0f * t3 - 3.0f * t2 + 1.0f;
			float	h2 = t3 - 2.0f * t2 + t;
			float	h3 = t3 - t2;
			float	h4 = -2.0f * t3 + 3.0f * t2;
			return h1 * y1 + h2 * s1 + h3 * s2 + h4 * y2;
		}
		
		/// <summary>
		/// Assumes X is in XMin..XMax and Points sorted by X; outside that range it returns the end
		/// values.
		/// </summary>
		float	Hermite( float x )
		{
			if( x <= XMin )
				return Points[0].Y;
			if ( x >= XMax )
				return Points[Points.Count-1].Y;
			// The loop only checks segments up to Count-3, so an x in the final segment falls
			// through to this default.
			int	i = Points.Count-2;
			for( int i0 = 0; i0 < Points.Count-2; i0++ )
			{
				if ( x >= Points[i0].X && x <= Points[i0+1].X )
				{
					i = i0;
					break;
				}
			}
			float	x1 = Points[i].X;
			float	y1 = Points[i].Y;
			float	x2 = Points[i+1].X;
			float	y2 = Points[i+1].Y;
			// At the ends, a missing neighbour is replaced by the end point itself.
			float	y0 = Points[i > 0 ? i - 1 : 0].Y;
			float	y3 = Points[i+2 < Points.Count ? i + 2 : Points.Count-1].Y;
			return Hermite( y0, y1, y2, y3, x1, x2, x );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			Graphics	gfx = e.Graphics;
			gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			Rectangle	rect = GraphRectangle();
			// When the control is disabled, the white fill and the curve are skipped and only the
			// axes and labels are drawn.
			if ( Enabled )
			{		
				SolidBrush	bbrush = new SolidBrush( Color.White );
				gfx.FillRectangle( bbrush, 0, 0, Width, Height );
				bbrush.Dispose();
			}
			Pen 		pen = new Pen( Color.Black );
			Pen 		penGrey = new Pen( Color.LightGray );
			Font		font = new Font( "Arial", 9 );
			SolidBrush	brush = new SolidBrush( Color.Black );
			StringFormat	format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			// Gridlines every tenth of the X span, counted in hundredths; at least one hundredth.
			for ( int x = (int) (XMin*100); x <= (int) (XMax*100); x += Math.Max( 1, (int)((XMax-XMin)*10.0f) ) )
			{
				// Labels show the hundredths count, so they read as percent; the default range
				// steps by 10, labelling 0, 10, … 100.
				PointF	marker = ToPixel( new PointF( x/100.0f, YMin ) );
				gfx.DrawLine( pen, marker, new PointF( marker.X, marker.Y + 5 ) );
				gfx.DrawLine( penGrey, new PointF( marker.X, marker.Y - 1 ), new PointF( marker.X, rect.Top ) );
				gfx.DrawString( String.Format( "{0}", x ), font, brush, marker.X, marker.Y + 7, format );
			}
			gfx.DrawString( "%", font, brush, rect.Right + 10, rect.Bottom + 4, format );
			format.Alignment = StringAlignment.Far;
			format.LineAlignment = StringAlignment.Center;
			// Ticks fall on whole multiples of ym.Value that lie within YMin..YMax, and their
			// labels are scaled to percent.
			EvenValue	ym = new EvenValue( (YMax - YMin) / 5.0f );
			for ( int y = (int) Math.Ceiling( YMin / ym.Value ); y <= (int) Math.Floor( YMax / ym.Value ); y++ )
			{
				float	v = (float) (y * ym.Value * 100.0f);
				PointF	marker = ToPixel( new PointF( XMin, v / 100.0f ) );
				gfx.DrawLine( pen, marker, new PointF( marker.X - 5, marker.Y ) );
				gfx.DrawLine( penGrey, new PointF( marker.X + 1, marker.Y ), new PointF( rect.Right, marker.Y ) );
				gfx.DrawString( String.Format( "{0}", v ), font, brush, marker.X - 7, marker.Y, format );
			}
			Pen 		blackPen = new Pen( Color.Black );
			PointF	min = ToPixel( new PointF( XMin, YMin ) );
			// The axes run to the padded range ends, so they reach past the last gridline.
			PointF	tlim = ToPixel( new PointF( XMin, YRangeMax ) );
			PointF	hlim = ToPixel( new PointF( XRangeMax, YMin ) );
			gfx.DrawLine( blackPen, min.X, min.Y, min.X, tlim.Y );
			gfx.DrawLine( blackPen, min.X, min.Y, hlim.X, min.Y );
			blackPen.Dispose();
			pen.Dispose();
			penGrey.Dispose();
			font.Dispose();
			brush.Dispose();
			format.Dispose();
			if ( Enabled )
			{
				Pen 		graphPen = new Pen( Color.Red, 1.0f );
				SolidBrush	graphBrush = new SolidBrush( Color.Red );
				for( int i = 0; i < Points.Count; i++ )
				{
					PointF	pt = Points[i];
					PointF	pxl = ToPixel( pt );
					// In smooth mode only the dots are drawn here, and the spline is drawn below.
					if ( !Smooth && i+1 < Points.Count )
					{
						PointF	ptT = Points[i+1];
						PointF	pxlT = ToPixel( ptT );
						gfx.DrawLine( graphPen, pxl, pxlT );
					}
					gfx.FillEllipse( graphBrush, pxl.X-4.0f, pxl.Y-4.0f, 8.0f, 8.0f );
				}
				graphPen.Dispose();
				graphBrush.Dispose();
			}

			if ( Enabled && Smooth )
			{
				// The spline is sampled every 0.01 graph units, giving about 100 segments for a
				// span of 0..1; a sample past XMax returns the last Y.
				for( float x = XMin; x < XMax; x += 0.01f )
				{
					Pen 		graphPen = new Pen( Color.Red, 1.0f );
					PointF	pt = new PointF( x, Hermite( x ) );
					PointF	ptT = new PointF( x + 0.01f, Hermite( x + 0.01f ) );
					gfx.DrawLine( graphPen, ToPixel( pt ), ToPixel( ptT ) );
					graphPen.Dispose();
				}
			}
		}
		
		void Curve_MouseDown( object sender, MouseEventArgs e )
		{
			int		i = 0;
			foreach( PointF pt in Points )
			{
				PointF	pxl = ToPixel( pt );
				// The squared distance is compared with 25, which means within 5 pixels; if
				// several points are that close, the last one wins.
				float	fd = (e.X-pxl.X)*(e.X-pxl.X) + (e.Y-pxl.Y)*(e.Y-pxl.Y);
				if ( fd < 25 )
					SelectedPoint = i;
				i++;
			}
			if ( !SelectedPoint.HasValue && Points.Count < MaxPoints )
			{
				PointF	pos = ToGraph( new PointF( e.X, e.Y ) );
				int?	index = null;
				// The search starts at 1, so a new point never goes before the first one; a click
				// at or right of the last X inserts nothing.
				for( int i1 = 1; i1 < Points.Count; i1++ )
				{
					if( pos.X < Points[i1].X)
					{
						index = i1;
						break;
					}
				}
				if( index.HasValue )
				{
					Points.Insert( index.Value, pos );
					SelectedPoint = index.Value;
					// The handler is called at once, so the new point is clamped and the edit box
					// appears.
					Curve_MouseMove( sender, e );
				}
			}
		}
		
		/// <summary>
		/// Range limits are applied first, then the neighbour limits, which take precedence, and
		/// then the end pins; i must be the point's current index.
		/// </summary>
		PointF	Clamp( PointF pf, int i )
		{
			pf.X = Math.Max( XMin, pf.X );
			pf.X = Math.Min( XMax, pf.X );
			pf.Y = Math.Max( YMin, pf.Y );
			if ( !InifiniteYMax )
				pf.Y = Math.Min( YMax, pf.Y );
			if ( i == 0 )
				pf.X = XMin;
			else
				pf.X = Math.Max( pf.X, Points[i-1].X );
			if ( i == Points.Count-1 )
				pf.X = XMax;
			else
				pf.X = Math.Min( pf.X, Points[i+1].X );
			return pf;
		}
	
		void Curve_MouseMove( object sender, MouseEventArgs e )
		{
			if ( !SelectedPoint.HasValue )
				return;
			int		i = SelectedPoint.Value;
			PointF	pos = Clamp( ToGraph( new PointF( e.X, e.Y ) ), i );
			Points[i] = pos;
			ShowEditKey();
			Invalidate();
		}

		void Curve_MouseUp( object sender, MouseEventArgs e )
		{
			if ( !SelectedPoint.HasValue )
				return;
			UpdateYMax();
			ShowEditKey();
			SelectedPoint = null;
		}
		
		void Curve_DoubleClick( object sender, EventArgs e )
		{
			if ( !SelectedPoint.HasValue )
				return;
			int		i = SelectedPoint.Value;
			if ( i == 0 )
				Points[i] = new PointF( XMin, Points[1].Y );
			else if ( i == Points.Count-1 )
				Points[i] = new PointF( XMin, Points[i-1].Y );
			else
				Points.RemoveAt( i );
			SelectedPoint = null;
			if ( Points.Count == 0 )
				Points.Add( new PointF( XMin, YMax ) );
			Points[0] = new PointF( XMin, Points[0].Y );
			if ( Points.Count > 1 )
				Points[Points.Count-1] = new PointF( XMax, Points[Points.Count-1].Y );
			HideEditKey();
			Invalidate();
		}
		
		void ShowEditKey()
		{
			if ( EditKey == null )
			{
				EditKey = new TextBox();
				EditKey.Width = 80;
				EditKey.Height = 10;
				EditKey.BackColor = Color.LightYellow;
				EditKey.TextAlign = HorizontalAlignment.Center;
				EditKey.TextChanged += new EventHandler( EditKeyTextChanged );
				EditKey.KeyPress += new KeyPressEventHandler( EditKeyPress );
				Controls.Add( EditKey );
			}
			// The handler is unhooked while Text is set in code, so the rounded text is not parsed
			// back into the point.
			EditKey.TextChanged -= new EventHandler( EditKeyTextChanged );
			EditKeyPoint = SelectedPoint.Value;
			PointF	pf = Points[SelectedPoint.Value];
			PointF	p = ToPixel( pf );
			// The box is placed above a point in the lower half and below one in the upper half,
			// so it stays inside the control.
			if ( p.Y > Height / 2 )
				EditKey.Top = (int)p.Y - 5 - EditKey.Height;
			else
				EditKey.Top = (int)p.Y + 5;
			EditKey.Left = (int)p.X - 50;
			// Values are shown as percent with one decimal; (0.1, 0.5) shows "10.0 50.0".
			EditKey.Text = String.Format( "{0:F1} {1:F1}", pf.X * 100, pf.Y * 100 );
			EditKey.Focus();
			EditKey.SelectAll();
			EditKey.TextChanged += new EventHandler( EditKeyTextChanged );
		}
		
		void EditKeyTextChanged( object sender, EventArgs e )
		{
			if ( EditKey == null )
				return;
			try
			{
				// Incomplete input with fewer than two space-separated parts, or a number that
				// fails to parse, leaves the point unchanged while the user types.
				string[]	bits = EditKey.Text.Split( ' ' );
				if ( bits.Length < 2 )
					return;
				PointF		pf = new PointF();
				pf.X = float.Parse( bits[0] ) / 100;
				pf.Y = float.Parse( bits[1] ) / 100;
				Points[EditKeyPoint] = Clamp( pf, EditKeyPoint );
				// The unclamped Y is tested, so typing above YMax can grow it when InifiniteYMax
				// is set.
				if ( pf.Y > YMax )
					UpdateYMax();
				Invalidate();
			}
			catch ( FormatException )
			{
			}
		}
		
		void EditKeyPress( object sender, KeyPressEventArgs e )
		{
			// Enter and Escape (27) both close the box, and the typed value is kept either way.
			if ( e.KeyChar == '\r' || e.KeyChar == 27 )
			{
				HideEditKey();
				UpdateYMax();
			}
		}
		
		void HideEditKey()
		{
			if( EditKey != null )
			{
				Controls.Remove( EditKey );
				EditKey.Dispose();
				// Clearing the field makes the next ShowEditKey build a fresh box.
				EditKey = null;
			}
		}
		
		void Curve_Leave( object sender, EventArgs e )
		{
			HideEditKey();
		}
	}
}
