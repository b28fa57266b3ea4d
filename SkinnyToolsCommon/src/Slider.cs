/*
 * Builds numeric input controls that pair a horizontal scroll bar with a text box and report each
 * change through a ValueChanged callback carrying an id, a component index and the new value.
 * Slider maps whole scroll-bar positions onto a min..max range in fixed steps. Dragging the bar or
 * pressing Enter in the text box updates the other control and raises the callback; SetValue does
 * the same from code, with the callback optional. ScalarSlider wraps one Slider in a captioned
 * group box, and Vector2Slider and Vector3Slider stack two or three under one caption, sharing the
 * id and telling components apart by index.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Skinny.ToolsCommon
{
	public class Slider : FlowLayoutPanel
    {
    	private HScrollBar _hsb;
    	private TextBox _value;
    	
    	private double _min;
    	private double _max;
    	/// <summary>
    	/// Value covered by one bar position, which is the range divided by the truncated step
    	/// count; with range 1 and step 0.3 the count is 3, so this is 0.333 rather than 0.3.
    	/// </summary>
    	private double _scale;
    	
    	private double _default_value;
    	
    	public delegate void ValueChanged(string id, int index, double v);
        private ValueChanged _value_changed;
        
        private string _id;
        private int _index;
    
    	/// <summary>
    	/// No value is applied here: the text box stays empty and the bar stays at position 0 until
    	/// SetValue or SetDefaultValue is called. The text box takes a fifth of width and the bar
    	/// the rest.
    	/// </summary>
    	public Slider(int width, double default_value, double min, double max, double step, string id, int index, ValueChanged vc)
        {
        	_default_value = default_value;
        	
        	_id = id;
        	_index = index;
        	_value_changed = vc;
        
        	// textbox
        	_value = new TextBox();
        	_value.Size = new Size((int)(width*.2f), _value.Size.Height);
        	_value.KeyPress += KeyPressed;
        	
        	// slider
        	_hsb = new HScrollBar();
            _hsb.Size = new Size((int)(width*.8f), _value.Size.Height);
        	_hsb.Scroll += SliderMoved;
        	
        	Controls.Add(_hsb);
        	Controls.Add(_value);
        	
        	AutoSize = true;
        	Size = new Size(width, _value.Size.Height);
        	
        	_min = min;
        	_max = max;
        
        	_hsb.Minimum = 0;
        	// Bar positions count whole steps, truncated, so min 0, max 1 and step 0.01 give
        	// Maximum 100.
        	_hsb.Maximum = (int)((max - _min) / step);
        	_hsb.SmallChange = 1;
        	_hsb.LargeChange = _hsb.Maximum / 10;
        
        	_scale = (max - _min) / _hsb.Maximum;
        	
        	// A scroll bar can only be dragged to Maximum - LargeChange + 1, so widening Maximum
        	// by LargeChange - SmallChange keeps the last step reachable: Maximum 100 with
        	// LargeChange 10 becomes 109, and the user can still reach 100. _scale is computed
        	// before this line, so it uses the unpadded count.
        	_hsb.Maximum += _hsb.LargeChange - _hsb.SmallChange;
        }

        public void SetDefaultValue(bool run_callback)
        {
        	SetValue(_default_value, run_callback);
        }
        
        private void KeyPressed(object sender, KeyPressEventArgs e)
        {
        	// Only Enter (character 13) commits; other keys type normally. Text that does not
        	// parse is left as typed, and no callback is raised.
        	if(e.KeyChar != 13) return;
        	
        	e.Handled = true;
        	double value;
        	if(!double.TryParse(_value.Text, out value)) return;
        	// Clamping keeps the position passed to the bar inside its range.
        	value = value < _min ? _min : value > _max ? _max : value;
        	SetValue(value, true);
        }
        
        public void SetValue(double v, bool run_callback)
        {
        	_value.Text = v.ToString();
        	
        	// The position is truncated, so the bar can sit one step low while the text keeps the
        	// exact value: v 0.257 with scale 0.01 gives 25. v must lie within min..max, because
        	// the bar's Value setter rejects positions outside its range.
        	int pos = (int)((v - _min) / _scale);
        	// Setting Value from code does not raise Scroll, so SliderMoved does not run and the
        	// callback below is the only notification.
        	_hsb.Value = pos;
        	
        	if(run_callback==true && _value_changed != null)
        	{
        		_value_changed(_id, _index, v);
        	}
        }
        
        private void SliderMoved(object sender, ScrollEventArgs e)
        {
        	// Values coming from the bar are always min plus a whole number of steps. The bar
        	// takes its new position only after this event, so it is read from the event.
        	double v = _min + _scale * e.NewValue;
        	
            _value.Text = v.ToString();
            
        	if(_value_changed != null) {
        		_value_changed(_id, _index, v);
        	}
        }
    }
	
    public class ScalarSlider : GroupBox
    {
    	
    	private Slider _slider;
    	
        public ScalarSlider(string label, int width, double default_value, double min, double max, 
        					double step, string id, Slider.ValueChanged vc)
        {
        	
            // Narrower by 15 and placed at 5,15 so it sits inside the group box border, below the
            // caption. The index is fixed at 0.
            _slider = new Slider(width - 15, default_value, min, max, step, id, 0, vc);
            _slider.Location = new Point(5, 15);
            
            Size = new Size(width, _slider.Height + 25);
            Text = label;
            
            Controls.Add(_slider);
        }
        
        public void SetValue(double v, bool run_callback)
        {
        	_slider.SetValue(v, run_callback);
        }
        
        public void SetDefaultValue(bool run_callback)
        {
        	_slider.SetDefaultValue(run_callback);
        }
    }
    
    public class Vector2Slider : GroupBox
    {
    	private Slider[] _slider;
    	private FlowLayoutPanel _layout;
    	
    	public Vector2Slider(string label, int width, double[] default_value, double[] min, double[] max, 
    						double[] step, string id, Slider.ValueChanged vc)
       	{
        	_layout = new FlowLayoutPanel();
           	// Each array argument needs at least two entries. Element i configures the slider that
           	// reports index i.
           	_slider = new Slider[2];
        	
           	int size = width - 15;
           	_slider[0] = new Slider(size, default_value[0], min[0], max[0], step[0], id, 0, vc);
            _slider[1] = new Slider(size, default_value[1], min[1], max[1], step[1], id, 1, vc);
        
            _layout.AutoSize = true;
            _layout.Controls.Add(_slider[0]);
            // The flow break puts the second slider on its own row below the first.
            _layout.SetFlowBreak(_slider[0], true);
            _layout.Controls.Add(_slider[1]);
            _layout.Location = new Point(0, 15);
            
            Size = new Size(width, _layout.Height + 15);
            Text = label;
            
            Controls.Add(_layout);
        }
        
        /// <summary>
        /// Components are set in order, so with run_callback true the callback fires twice, once
        /// for each index.
        /// </summary>
        public void SetValue(double[] v, bool run_callback)
        {
        	_slider[0].SetValue(v[0], run_callback);
        	_slider[1].SetValue(v[1], run_callback);
        }
        
        public void SetDefaultValue(bool run_callback)
        {
        	_slider[0].SetDefaultValue(run_callback);
        	_slider[1].SetDefaultValue(run_callback);
        }
    }
    
    public class Vector3Slider : GroupBox
    {
    	private Slider[] _slider;
    	private FlowLayoutPanel _layout;
    	
    	public Vector3Slider(string label, int width, double[] default_value, double[] min, double[] max, 
    						double[] step, string id, Slider.ValueChanged vc)
       	{
        	_layout = new FlowLayoutPanel();
           	// Built the same way as Vector2Slider with a third row; each array argument needs at
           	// least three entries.
           	_slider = new Slider[3];
        	
           	int size = width - 15;
           	_slider[0] = new Slider(size, default_value[0], min[0], max[0], step[0], id, 0, vc);
            _slider[1] = new Slider(size, default_value[1], min[1], max[1], step[1], id, 1, vc);
        	_slider[2] = new Slider(size, default_value[2], min[2], max[2], step[2], id, 2, vc);
        
            _layout.AutoSize = true;
            _layout.Controls.Add(_slider[0]);
            _layout.SetFlowBreak(_slider[0], true);
            _layout.Controls.Add(_slider[1]);
            _layout.SetFlowBreak(_slider[1], true);
            _layout.Controls.Add(_slider[2]);
            _layout.Location = new Point(0, 15);
            
            Size = new Size(width, _layout.Height + 15);
            Text = label;
            
            Controls.Add(_layout);
        }
        
        /// <summary>
        /// With run_callback true the callback fires three times, in index order 0, 1, 2.
        /// </summary>
        public void SetValue(double[] v, bool run_callback)
        {
        	_slider[0].SetValue(v[0], run_callback);
        	_slider[1].SetValue(v[1], run_callback);
        	_slider[2].SetValue(v[2], run_callback);
        }
        
        public void SetDefaultValue(bool run_callback)
        {
        	_slider[0].SetDefaultValue(run_callback);
        	_slider[1].SetDefaultValue(run_callback);
        	_slider[2].SetDefaultValue(run_callback);
        }
    }
}
