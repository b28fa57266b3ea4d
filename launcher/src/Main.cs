/*
 * Reads bundle\settings.ini and fills the form's drop-downs with the aspect and tessellation
 * choices and with every display size that each DXGI adapter output reports. It then preselects
 * the entries that are closest to the stored values. On run, it writes the choices back and starts
 * the executable. The constructor calls ReadSettings last, and ReadSettings calls
 * EnumerateResolutions, so the settings file must load before any resolution rows exist.
 * _adapter_output_lookup records where each output's rows begin, so WriteSettings can map the
 * selected row back to an adapter and output. _selected_index is shared with resolution_Changed,
 * which keeps header and blank rows from staying selected.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Skinny.ToolsCommon;
using SlimDX;
using SlimDX.DXGI;
using SlimDX.Direct3D11;
using DXGI_SWAP_CHAIN_DESC = SlimDX.DXGI.SwapChainDescription;
using DXGI_SWAP_EFFECT = SlimDX.DXGI.SwapEffect;

namespace launcher
{
	public partial class Main : Form
	{
		/// <summary>
		/// Ties a run of _resolution rows to one adapter and output. resolution_start is the row
		/// index of that output's first size, just past its header and blank row.
		/// </summary>
		struct AdapterOutputLookup
		{
			public int resolution_start;
			public int adapter;
			public int output;
		};

		/// <summary>
		/// Returns the first index whose value lies within e of v, or -1 if none does. For example,
		/// a stored 1.7778 matches 16.0/9.0 at index 2 with e = 0.0001.
		/// </summary>
		public int lookup_index(double[] a, double v, double e)
		{
			for (int i = 0; i != a.Length; ++i)
				if (Math.Abs(a[i] - v) < e) return i;
			return -1;
		}

		Hashtable _settings;
		Credits _credits;
		int _selected_index;
		/// <summary>
		/// These arrays are indexed by the SelectedIndex of the matching combo box, so their order
		/// must follow the items added in PopulateStaticSettings. Index 0, -1.0, goes with "Auto".
		/// </summary>
		double[] _aspect_ratios = new double[] { -1.0, 1.6, 16.0/9.0, 4.0/3.0 };
		double[] _tessellation_detail = new double[] { 1.0, 0.25, 0.01 };
		/// <summary>
		/// Gives the triangle size and tessellation flag that WriteSettings stores for High, Medium
		/// and Disabled.
		/// </summary>
		double[] _tessellation_tri_size = new double[] { 8.0, 16.0, 16.0 };
		bool[] _tessellation_enabled = new bool[] { true, true, false };
		List<AdapterOutputLookup> _adapter_output_lookup;

		public Main()
		{
			InitializeComponent();

			// Setting the working directory to the executable's folder lets relative paths, such
			// as the bundle argument given to the started process, resolve from there.
			Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(Application.ExecutablePath));

			foreach (var arg in Environment.GetCommandLineArgs())
			{
				if (arg == "-physx-path-fix")
				{
					// With -physx-path-fix, this process's Path becomes the machine Path, then
					// ";", then the user Path, and processes started later inherit it. A missing
					// value contributes an empty string.
					RegistryKey sys_key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment", RegistryKeyPermissionCheck.ReadSubTree);
					RegistryKey user_key = Registry.CurrentUser.CreateSubKey("Environment");

					string path = sys_key.GetValue("Path", "").ToString()
						+ ";"
						+ user_key.GetValue("Path", "").ToString();

					System.Environment.SetEnvironmentVariable("Path", path);
					sys_key.Close();
					user_key.Close();
				}
			}

			_adapter_output_lookup = new List<AdapterOutputLookup>();

			PopulateStaticSettings();
			ReadSettings();
		}

		private string Path(string file)
		{
			string this_bin_path = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
			return System.IO.Path.Combine(this_bin_path, file);
		}

		public void PopulateStaticSettings()
		{
			_aspect.Items.Add("Auto");
			_aspect.Items.Add("16:10");
			_aspect.Items.Add("16:9");
			_aspect.Items.Add("4:3");
			_aspect.SelectedIndex = 0;

			_tessellation.Items.Add("High");
			_tessellation.Items.Add("Medium");
			_tessellation.Items.Add("Disabled");
			_tessellation.SelectedIndex = 0;
		}

		/// <summary>
		/// For each output, adds a header row, blank spacer rows, and then its distinct "W x H"
		/// sizes. It selects the size with the smallest squared distance to the wanted size. For
		/// example, wanted 1280x720 against 1280x768 (d = 2304) and 1366x768 (d = 9700) picks
		/// 1280x768, and a tie keeps the earlier row.
		/// </summary>
		public void EnumerateResolutions(int wanted_width, int wanted_height, int wanted_adapter_index, int wanted_output)
		{
			var factory = new Factory();
			int adapter_count = factory.GetAdapterCount();

			double dist = double.MaxValue;

			for (int i = 0; i != adapter_count; ++i)
			{
				var adapter = factory.GetAdapter(i);
				int output_count = adapter.GetOutputCount();

				for (int j = 0; j != output_count; ++j)
				{
					var key = string.Format("{0} - Output {1}", adapter.Description.Description, j);

					// Space in between outputs
					if (j > 0)
						_resolution.Items.Add("");

					_resolution.Items.Add(key);
					_resolution.Items.Add("");

					// Added after the header and blank rows, so resolution_start is the index the
					// next size row will take.
					_adapter_output_lookup.Add(new AdapterOutputLookup
						{ resolution_start = _resolution.Items.Count, adapter = i, output = j }
						);

					// With a non-zero wanted adapter or output, the best distance resets at that
					// output and no later output takes the selection from it; earlier outputs
					// hold it only when that output is missing.
					bool wanted = (wanted_adapter_index > 0 || wanted_output > 0) && i == wanted_adapter_index && j == wanted_output;
					if (wanted)
						dist = double.MaxValue;

					var output = adapter.GetOutput(j);
					// Lists only R8G8B8A8_UNorm modes, with interlaced modes included.
					var modes = output.GetDisplayModeList(Format.R8G8B8A8_UNorm, DisplayModeEnumerationFlags.Interlaced);
					var listed = new List<string>();
					foreach (var mode in modes)
					{
						string value = string.Format("{0} x {1}", mode.Width, mode.Height);
						// A size the output reports more than once (other refresh rates, say) is
						// listed once; each output lists all of its sizes.
						if (!listed.Contains(value))
						{
							listed.Add(value);
							_resolution.Items.Add(value);

							var dw = mode.Width - wanted_width;
							var dh = mode.Height - wanted_height;
							var d = dw*dw + dh*dh;
							if (d < dist)
							{
								dist = d;
								_selected_index = _resolution.Items.Count - 1;
							}
						}
					}
					output.Dispose();
					if (wanted)
						dist = double.MinValue;
				}
				adapter.Dispose();
			}
			factory.Dispose();

			// Setting SelectedIndex also raises resolution_Changed, which finds a size row and
			// keeps it.
			_resolution.SelectedIndex = _selected_index;
		}

		public void ReadSettings()
		{
			_settings = SJSON.Load(Path(@"bundle\settings.ini"));

			// Numbers load as double, hence the double-then-int casts. screen_resolution needs at
			// least two entries.
			int width = (int)(double)((_settings["screen_resolution"] as ArrayList)[0]);
			int height = (int)(double)((_settings["screen_resolution"] as ArrayList)[1]);
			int wanted_adapter_index = _settings.Contains("adapter_index") ? (int)(double)_settings["adapter_index"] : 0;
			int wanted_fullscreen_output = _settings.Contains("fullscreen_output") ? (int)(double)_settings["fullscreen_output"] : 0; 
			EnumerateResolutions(width, height, wanted_adapter_index, wanted_fullscreen_output);

			// A missing fullscreen key reads as null here, which leaves the window-mode box
			// checked.
			bool fullscreen = _settings["fullscreen"] != null ? (bool)_settings["fullscreen"] : false;
			_window_mode.Checked = !fullscreen;

			int tessellation_detail = lookup_index(_tessellation_detail, (double)((Hashtable)_settings["render_settings"])["g_tessellation_detail"], 0.0001);
			// An unmatched tessellation detail or aspect ratio falls back to the first entry.
			_tessellation.SelectedIndex = (tessellation_detail != -1) ? tessellation_detail : 0;

			int aspect = lookup_index(_aspect_ratios, (double)_settings["aspect_ratio"], 0.0001);
			_aspect.SelectedIndex = (aspect != -1) ? aspect : 0;
		}

		public void WriteSettings()
		{
			// Splitting "1280 x 720" at 'x' leaves spaces around each part, and int.Parse accepts
			// them.
			string[] res = _resolution.Text.Split('x');
			int width = int.Parse(res[0]);
			int height = int.Parse(res[1]);

			(_settings["screen_resolution"] as ArrayList)[0] = width;
			(_settings["screen_resolution"] as ArrayList)[1] = height;
			_settings["aspect_ratio"] = _aspect_ratios[_aspect.SelectedIndex];

			bool fullscreen = !_window_mode.Checked;
			_settings["fullscreen"] = fullscreen;

			int tessellation = _tessellation.SelectedIndex;
			((Hashtable)_settings["render_settings"])["g_tessellation_detail"] = _tessellation_detail[tessellation];
			((Hashtable)_settings["render_settings"])["g_tessellation_tri_size"] = _tessellation_tri_size[tessellation];
			((Hashtable)_settings["win_caps"])["tessellation_enabled"] = _tessellation_enabled[tessellation];

			int selected_index = _resolution.SelectedIndex;
			int j = 0;
			// Finds the last output whose resolution_start is no greater than the selected row.
			// With starts {2, 9} and row 11, j ends at 2 and lookup[1] is used.
			while (j < _adapter_output_lookup.Count && selected_index >= _adapter_output_lookup[j].resolution_start)
				++j;

			AdapterOutputLookup lookup = _adapter_output_lookup[j - 1];
			_settings["adapter_index"] = lookup.adapter;
			_settings["fullscreen_output"] = lookup.output;

			SJSON.Save(_settings, Path(@"bundle\settings.ini"));
		}

		private void stoneGiant_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.demo.example/");
		}

		private void jalbeTra_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.engine.example/");
		}

		private void telreNo_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.studio.example/");
		}

		private void run_Click(object sender, EventArgs e)
		{
			// Saves first so the started executable reads the new settings.
			WriteSettings();
			Process.Start(Path(@"exe\stone_giant.exe"), "-bundle-dir bundle");
		}

		private void lng_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.game.example/");
		}

		private void button2_Click(object sender, EventArgs e)
		{
			// Each click opens a new credits window, and the field keeps only the latest one.
			_credits = new Credits();
			_credits.Show();
			_credits.BringToFront();
		}

		private void resolution_Changed(object sender, EventArgs e)
		{
			// A blank or header row does not start with a digit, so the selection reverts to the
			// last size row. Otherwise, that row becomes the remembered one.
			if (_resolution.Text.Length == 0 || !Char.IsDigit(_resolution.Text[0]))
				_resolution.SelectedIndex = _selected_index;
			else
				_selected_index = _resolution.SelectedIndex;
		}
	}
}
