/*
 * A demo window that stacks each shared tools control on one scrolling, top-down panel and logs
 * their events to a text box docked at the bottom. The settings object keeps its values in a
 * hashtable and raises PropertyChanged on each write, so ProjectSettings can edit it and Compile
 * and the folder buttons read the current values. The console connection is built from the ip and
 * port at construction. After that, a 100 ms timer polls it, logs each connect or disconnect, and
 * lets it deliver received messages, which are logged as JSON. An optional first command-line
 * argument names a COLLADA file whose node hierarchy fills the tree.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Skinny.ToolsCommon;

namespace example
{
	/// <summary>
	/// The settings that ProjectSettings binds by name and the console connects with.
	/// </summary>
	public class ExampleSettings : INotifyPropertyChanged
	{
		/// <summary>
		/// Starting values for each property; port is kept as a string and the form's constructor
		/// runs it through int.Parse, so it must hold digits by then or construction throws.
		/// </summary>
		Hashtable _values = Utils.H("source_path", "", "data_path", "", "exe_path", "", "ip", "127.0.0.1", "port", "14030");

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A name with no entry returns null rather than throwing, because a Hashtable indexer
		/// gives null for a missing key.
		/// </summary>
		string Get(string name)
		{
			return (string)_values[name];
		}

		/// <summary>
		/// The value is stored before the event is raised, so a handler that reads the property
		/// back sees the new value.
		/// </summary>
		void Set(string name, string value)
		{
			_values[name] = value;
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		public string source_path { get { return Get("source_path"); } set { Set("source_path", value); } }
		public string data_path { get { return Get("data_path"); } set { Set("data_path", value); } }
		public string exe_path { get { return Get("exe_path"); } set { Set("exe_path", value); } }
		public string ip { get { return Get("ip"); } set { Set("ip", value); } }
		public string port { get { return Get("port"); } set { Set("port", value); } }
	}

	/// <summary>
	/// A node of a COLLADA scene, shown in the tree through its Pairs of child names and nodes.
	/// </summary>
	public class ColladaNode : IHasChildren
	{
		string _name;
		Pairs _children = new Pairs();

		/// <summary>
		/// Each key of the tree is a child's name and its value is that child's own subtree, or
		/// null for a leaf. The constructor recurses until it reaches those leaves. Children are
		/// added in Hashtable enumeration order, which is not the file order.
		/// </summary>
		public ColladaNode(string name, Hashtable tree)
		{
			_name = name;
			if (tree != null)
				foreach (DictionaryEntry e in tree)
					_children.Add((string)e.Key, new ColladaNode((string)e.Key, (Hashtable)e.Value));
		}

		public Pairs Children
		{
			get { return _children; }
		}

		public override string ToString()
		{
			return _name;
		}
	}

	public class Example : Form
	{
		ExampleSettings _settings = new ExampleSettings();
		ProjectSettings _project;
		ConsoleConnection _console;
		bool _was_connected;
		ObjectTree _object_tree;
		TreeView _tree = new TreeView();
		TextBox _log = new TextBox();
		TextBox _command = new TextBox();
		CheckBox _script = new CheckBox();
		PictureBox _picture = new PictureBox();
		FlowLayoutPanel _panel = new FlowLayoutPanel();

		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.Run(new Example(args));
		}

		void Log(string format, params object[] args)
		{
			_log.AppendText(string.Format(format, args) + Environment.NewLine);
		}

		void Add(Control c)
		{
			_panel.Controls.Add(c);
		}

		void AddButton(string text, EventHandler click)
		{
			Button b = new Button();
			b.Text = text;
			b.AutoSize = true;
			b.Click += click;
			Add(b);
		}

		public Example(string[] args)
		{
			Text = "SkinnyToolsCommon example";
			ClientSize = new Size(1180, 760);
			_panel.Dock = DockStyle.Fill;
			_panel.FlowDirection = FlowDirection.TopDown;
			_panel.AutoScroll = true;
			_log.Multiline = true;
			_log.ScrollBars = ScrollBars.Vertical;
			_log.Dock = DockStyle.Bottom;
			_log.Height = 150;
			Controls.Add(_panel);
			Controls.Add(_log);

			Curve curve = new Curve();
			curve.Smooth = true;
			Add(curve);
			Add(new ColorCurve());

			TimeLine time_line = new TimeLine();
			time_line.NewTimeLineStop += (s, e) => Log("NewTimeLineStop {0}", e.Item.Time);
			time_line.TimeLineStopMoved += (s, e) => Log("TimeLineStopMoved {0}", e.Item.Time);
			time_line.EditTimeLineStop += (s, e) => Log("EditTimeLineStop {0}", e.Item.Time);
			Add(time_line);

			RangeControl range = new RangeControl();
			range.PropertyChanged += (s, e) => Log("{0}: Min {1} Max {2}", e.PropertyName, range.Min, range.Max);
			Add(range);

			Slider.ValueChanged changed = (id, index, v) => Log("{0}[{1}] = {2}", id, index, v);
			ScalarSlider scalar = new ScalarSlider("Scalar", 400, 0.5, 0, 1, 0.01, "scalar", changed);
			scalar.SetDefaultValue(false);
			Add(scalar);
			Vector2Slider vector2 = new Vector2Slider("Vector2", 400, new double[] { 0, 0 }, new double[] { -1, -1 }, new double[] { 1, 1 }, new double[] { 0.1, 0.1 }, "vector2", changed);
			vector2.SetDefaultValue(false);
			Add(vector2);
			Vector3Slider vector3 = new Vector3Slider("Vector3", 400, new double[] { 1, 2, 3 }, new double[] { 0, 0, 0 }, new double[] { 10, 10, 10 }, new double[] { 1, 1, 1 }, "vector3", changed);
			vector3.SetDefaultValue(false);
			Add(vector3);

			_tree.Size = new Size(300, 200);
			_tree.AfterSelect += TreeSelected;
			Add(_tree);
			// With no argument the TreeView stays empty and _object_tree stays null. Nothing can
			// then be selected, so TreeSelected never runs.
			if (args.Length > 0)
			{
				Collada collada = new Collada(args[0]);
				Log("NodeList: {0}", string.Join(", ", collada.NodeList()));
				// An unnamed root node wraps the scene's top-level nodes, so each of them shows as
				// a top-level tree entry.
				_object_tree = new ObjectTree(_tree, new ColladaNode("", collada.NodeTree()));
			}

			_project = new ProjectSettings(_settings);
			AddButton("Project settings...", (s, e) => _project.ShowDialog());
			AddButton("Compile", Compile);
			AddButton("Source folder", (s, e) => Log("SourceFolder: {0}", Settings.SourceFolder(_settings.source_path)));
			AddButton("Data folder", (s, e) => Log("DataFolder: {0}", Settings.DataFolder(_settings.data_path)));
			AddButton("Build exe", (s, e) => Log("BuildExe: {0}", Settings.BuildExe(_settings.exe_path)));

			_console = new ConsoleConnection(_settings.ip, int.Parse(_settings.port), true);
			// Poll raises Receive, and the timer below calls Poll, so this handler runs on the UI
			// thread and may append to the log directly.
			_console.Receive += (s, message) => Log("Receive: {0}", JSON.Encode(message));
			_command.Width = 300;
			_command.KeyPress += SendCommand;
			Add(_command);
			_script.Text = "Send as script";
			Add(_script);
			// This is the Windows Forms Timer, whose Tick runs on the UI thread alongside the
			// event handlers.
			Timer poll = new Timer();
			poll.Interval = 100;
			poll.Tick += Poll;
			poll.Start();

			AddButton("Load DDS...", LoadDds);
			_picture.Size = new Size(128, 128);
			Add(_picture);
		}

		void TreeSelected(object sender, TreeViewEventArgs e)
		{
			Log("SelectedObject {0}, ParentObject {1}", _object_tree.SelectedObject, _object_tree.ParentObject(_object_tree.SelectedObject));
		}

		void Compile(object sender, EventArgs e)
		{
			string output;
			string error;
			// Compile runs the build exe with the current settings. It returns false when the
			// build writes anything to standard error, as HelperTests checks.
			bool result = _project.Compile(out output, out error);
			Log("Compile: {0}{1}output: {2}{1}error: {3}", result, Environment.NewLine, output, error);
		}

		void SendCommand(object sender, KeyPressEventArgs e)
		{
			// Only Enter sends. Marking it handled keeps the single-line TextBox from acting on
			// the key, and clearing afterwards readies the box for the next command.
			if (e.KeyChar != '\r')
				return;
			e.Handled = true;
			if (_script.Checked)
				_console.SendScript(_command.Text);
			else
				_console.SendCommand(_command.Text);
			_command.Clear();
		}

		void Poll(object sender, EventArgs e)
		{
			// A message is logged only when the state differs from the last tick. _was_connected
			// starts false, so a connection made in the constructor is reported on the first tick.
			if (_console.IsConnected != _was_connected)
				Log(_console.IsConnected ? "Connected to {0}:{1}" : "Disconnected from {0}:{1}", _settings.ip, _settings.port);
			_was_connected = _console.IsConnected;
			// The state is checked before this Poll, so a disconnect that Poll detects is logged
			// on the next tick, 100 ms later.
			_console.Poll();
		}

		void LoadDds(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "DDS files|*.dds";
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			// The texture is scaled to a 128-pixel square to fit the picture box; a file that
			// can't be decoded gives null.
			Image image = Utils.LoadDds(dlg.FileName, 128);
			// libgdiplus paints no 24bpp Bitmap on screen, so show a 32bpp copy.
			_picture.Image = image == null ? null : new Bitmap(image);
			Log("LoadDds {0}: {1}", dlg.FileName, image == null ? "can't be loaded" : "loaded");
		}
	}
}
