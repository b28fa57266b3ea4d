/*
 * Tests the shared controls without a message loop. Each test raises mouse and key input by
 * reflection through the controls' protected On... methods and reads private fields by name. Each
 * one then checks both the control's data and the events it raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Skinny.ToolsCommon;
using Xunit;

// The controls are Windows Forms controls: one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ControlTests
{
	/// <summary>
	/// Raises a control's mouse input through its protected On... methods, as Windows Forms does.
	/// </summary>
	static void Mouse(Control c, string what, int x, int y)
	{
		// The method is looked up on Control but invoked on the control, so the control's own
		// override runs. DoubleClick takes plain EventArgs, while every other event gets a single
		// left-button click at (x, y).
		MethodInfo m = typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance);
		m.Invoke(c, new object[] { what == "DoubleClick" ? EventArgs.Empty : new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
	}

	static T Field<T>(object o, string name)
	{
		// The field is looked up on the object's own runtime type, so it must be declared there
		// and not on a base class.
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	// A 462 x 150 Curve has its graph at (40, 10, 402, 110) over 0..1.05 both ways.
	static Point CurvePixel(float x, float y)
	{
		// Y grows downward on screen. For example, (0.5, 0.3) maps to x = 0.5 / 1.05 × 402 + 40 ≈
		// 231 and y = 0.75 / 1.05 × 110 + 10 ≈ 89.
		return new Point((int)Math.Round(x / 1.05 * 402 + 40), (int)Math.Round((1.05 - y) / 1.05 * 110 + 10));
	}

	[Fact]
	public void CurveAddsDragsWithinNeighboursAndRemovesAPoint()
	{
		Curve curve = new Curve();
		curve.Size = new Size(462, 150);
		Point p = CurvePixel(0.5f, 0.3f);
		Mouse(curve, "MouseDown", p.X, p.Y);
		// Pressing on an empty spot inserts a point between the default (0.1, 0.5) and (0.8, 0.5),
		// making it the third of five.
		Assert.Equal(5, curve.Points.Count);
		Assert.Equal(0.5f, curve.Points[2].X, 2);
		Assert.Equal(0.3f, curve.Points[2].Y, 2);

		Point far = CurvePixel(0.95f, 2f);
		Mouse(curve, "MouseMove", far.X, far.Y);
		Mouse(curve, "MouseUp", far.X, far.Y);
		// The drag toward (0.95, 2) stops at the next point's x of 0.8 and at the top value of
		// 1.0.
		Assert.Equal(new PointF(0.8f, 1.0f), curve.Points[2]);

		p = CurvePixel(0.8f, 1.0f);
		Mouse(curve, "MouseDown", p.X, p.Y);
		Mouse(curve, "DoubleClick", p.X, p.Y);
		// A double-click on a middle point removes it and leaves the four default points.
		Assert.Equal(new List<PointF> { new PointF(0, 0), new PointF(0.1f, 0.5f), new PointF(0.8f, 0.5f), new PointF(1, 0) }, curve.Points);
	}

	[Fact]
	public void CurveDoubleClickResetsAnEndAndInfiniteYMaxGrows()
	{
		Curve curve = new Curve();
		curve.Size = new Size(462, 150);
		curve.InifiniteYMax = true;
		Point p = CurvePixel(1.0f, 0.0f);
		Mouse(curve, "MouseDown", p.X, p.Y);
		Mouse(curve, "DoubleClick", p.X, p.Y);
		// An end point is not removed; a double-click on (1, 0) resets it to (1, 0.5).
		Assert.Equal(new PointF(1.0f, 0.5f), curve.Points[3]);

		p = CurvePixel(0.1f, 0.5f);
		Mouse(curve, "MouseDown", p.X, p.Y);
		Mouse(curve, "MouseMove", p.X, -200);
		Mouse(curve, "MouseUp", p.X, -200);
		// With InifiniteYMax set, dragging far above the graph raises YMax past 2, and the dragged
		// point takes the new top value.
		Assert.True(curve.YMax > 2.0f);
		Assert.Equal(curve.YMax, curve.Points[1].Y);
	}

	[Fact]
	public void CurveGridFollowsAnyXRange()
	{
		Curve curve = new Curve();
		curve.Size = new Size(462, 150);
		curve.XMin = 0.5f;
		curve.XMax = 1.5f;
		Bitmap painted = new Bitmap(462, 150);
		Graphics g = Graphics.FromImage(painted);
		MethodInfo paint = typeof(Curve).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance);
		// Row 46 maps back to about 0.71, so any non-white pixel there must belong to the vertical
		// gridline.
		paint.Invoke(curve, new object[] { new PaintEventArgs(g, curve.ClientRectangle) });
		// The gridline at 1.4 lies at x 384.6, between the Y gridlines at 0.6 and 0.8.
		Assert.NotEqual(Color.White.ToArgb(), painted.GetPixel(384, 46).ToArgb());

		// A span under a tenth still paints to the end.
		curve.XMax = 0.55f;
		// Painting runs on another task with a 20-second limit, so a paint that never returns
		// fails the test instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => paint.Invoke(curve, new object[] { new PaintEventArgs(g, curve.ClientRectangle) })).Wait(20000));
	}

	[Fact]
	public void ColorCurveAddsABlendedStopAndDeletesOneDraggedOut()
	{
		ColorCurve gradient = new ColorCurve();
		gradient.Size = new Size(400, 60);
		int x = 100;
		Mouse(gradient, "MouseDown", x, 10);
		Assert.Equal(4, gradient.Gradient.Count);
		// A click 100 pixels into the 400-pixel strip adds a stop whose colour is blended from its
		// neighbours.
		Assert.Equal(Color.FromArgb(255, 127, 127), gradient.Gradient[1].Color);

		Mouse(gradient, "MouseMove", gradient.Width, 10);
		// Dragging to the right edge still leaves the stop at time 0.5.
		Assert.Equal(0.5, gradient.Gradient[1].Time);
		Mouse(gradient, "MouseMove", x, -20);
		Assert.Equal(4, gradient.Gradient.Count);
		Mouse(gradient, "MouseUp", x, -20);
		// Dragging above the strip keeps the stop until MouseUp, and only then deletes it.
		Assert.Equal(3, gradient.Gradient.Count);
		Assert.Equal(Color.Red, gradient.Gradient[1].Color);
	}

	[Fact]
	public void TimeLineAddsASnappedStopMovesItAndReportsItsEdit()
	{
		TimeLine time_line = new TimeLine();
		time_line.Size = new Size(500, 40);
		List<string> events = new List<string>();
		time_line.NewTimeLineStop += (s, e) => events.Add("new " + e.Item.Time);
		time_line.TimeLineStopMoved += (s, e) => events.Add("moved " + e.Item.Time);
		time_line.EditTimeLineStop += (s, e) => events.Add("edit " + e.Item.Time);

		Mouse(time_line, "MouseDown", 137, 20);
		Mouse(time_line, "MouseMove", 138, 20);
		Mouse(time_line, "MouseMove", 200, 20);
		Mouse(time_line, "MouseUp", 200, 20);
		Mouse(time_line, "MouseMove", 300, 20);
		Mouse(time_line, "MouseDown", 201, 20);
		Mouse(time_line, "DoubleClick", 201, 20);
		// Exactly one move is reported, at 0.6, after the 137 to 200 drag. The MouseMove at 300
		// comes after MouseUp and moves nothing. The double-click on the stop reports an edit.
		Assert.Equal(new List<string> { "new 0.4", "moved 0.6", "edit 0.6" }, events);
		Assert.Single(time_line.Stops);
	}

	[Fact]
	public void RangeControlCentreAndSpreadSetMinAndMax()
	{
		RangeControl range = new RangeControl();
		List<string> changed = new List<string>();
		range.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
		Field<TextBox>(range, "JitterControl").Text = "2";
		Field<TextBox>(range, "CenterControl").Text = "4";
		Assert.Equal(2.0, range.Min);
		Assert.Equal(6.0, range.Max);
		Assert.Equal("2", Field<TextBox>(range, "MinControl").Text);
		// Centre 4 with spread 2 gives Min 4 − 2 and Max 4 + 2. Each text edit raises Min and then
		// Max.
		Assert.Equal(new List<string> { "Min", "Max", "Min", "Max" }, changed);

		Field<TextBox>(range, "MaxControl").Text = "-";
		// Text that doesn't parse leaves Max unchanged.
		Assert.Equal(6.0, range.Max);
		Field<TextBox>(range, "MaxControl").Text = "10";
		Assert.Equal("6", Field<TextBox>(range, "CenterControl").Text);
		// Max 10 with Min 2 sets the centre to (2 + 10) / 2 = 6 and the spread to (10 − 2) / 2 =
		// 4.
		Assert.Equal("4", Field<TextBox>(range, "JitterControl").Text);
	}

	[Fact]
	public void SliderEnterClampsToTheRangeAndCallsBack()
	{
		List<string> calls = new List<string>();
		Slider slider = new Slider(200, 0.5, 0, 1, 0.01, "s", 2, (id, index, v) => calls.Add(id + index + "=" + v));
		TextBox box = Field<TextBox>(slider, "_value");
		MethodInfo key_press = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);

		box.Text = "7";
		key_press.Invoke(box, new object[] { new KeyPressEventArgs('\r') });
		Assert.Equal("1", box.Text);
		box.Text = "x";
		key_press.Invoke(box, new object[] { new KeyPressEventArgs('\r') });
		slider.SetDefaultValue(true);
		slider.SetValue(0.25, false);
		// Entering 7 is clamped to the maximum of 1 and called back. Entering x makes no call.
		// SetDefaultValue(true) calls back with the default of 0.5, while SetValue(0.25, false)
		// makes no call.
		Assert.Equal(new List<string> { "s2=1", "s2=0.5" }, calls);
		// The scrollbar counts steps of 0.01, so 0.25 is position 25.
		Assert.Equal(25, Field<HScrollBar>(slider, "_hsb").Value);

		double[] one = { 1, 1 };
		Vector2Slider vector2 = new Vector2Slider("v", 400, one, new double[2], new double[] { 10, 10 }, one, "v", null);
		// The control must be tall enough to show its whole layout panel.
		Assert.True(vector2.Height >= Field<FlowLayoutPanel>(vector2, "_layout").Bottom);
	}

	class Node : IHasChildren
	{
		public string Name;
		public Pairs Children { get; set; }

		public Node(string name, params object[] children)
		{
			Name = name;
			// The children are given as alternating names and nodes.
			Children = new Pairs(children);
		}
	}

	[Fact]
	public void ObjectTreeKeepsExpandedAndSelectedObjectsAcrossUpdate()
	{
		Node leaf = new Node("leaf");
		Node branch = new Node("branch", "leaf", leaf);
		Node other = new Node("other");
		Node root = new Node("root", "branch", branch, "other", other);
		TreeView view = new TreeView();
		Form form = new Form();
		form.Controls.Add(view);
		// The form is shown so the TreeView is created as it is on screen, with real expand and
		// selection state.
		form.Show();
		ObjectTree tree = new ObjectTree(view, root);

		Assert.Null(tree.SelectedObject);
		Assert.Null(tree.ParentObject(branch));
		tree.NodeFor(branch).Expand();
		tree.SelectedObject = leaf;
		Assert.Same(branch, tree.ParentObject(leaf));
		Assert.Same(other, tree.ObjectFor(view.Nodes[1]));

		root.Children.Add("new", new Node("new"));
		// Update matches nodes by object, so branch stays expanded and leaf stays selected while
		// the new child is added as a third top-level node.
		tree.Update(root);
		Assert.Equal(3, view.Nodes.Count);
		Assert.True(tree.NodeFor(branch).IsExpanded);
		Assert.False(tree.NodeFor(other).IsExpanded);
		Assert.Same(leaf, tree.SelectedObject);
		form.Close();
	}
}
