/*
 * Drives the launcher's settings window in separate processes. Each test writes
 * bundle\settings.ini beside the test exe, and Launch reruns this exe under mono with a command.
 * Main builds the window, applies the command and prints its state as key=value lines, which Value
 * reads back. The private controls and click handlers are reached by reflection through Field and
 * Invoke. Tests that run or save also load the rewritten settings.ini with SJSON to check what was
 * stored.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class LauncherTests
{
	/// <summary>
	/// This folder holds Tests.exe and the bundle folder that the launcher reads.
	/// </summary>
	static string Dir = AppDomain.CurrentDomain.BaseDirectory;

	/// <summary>
	/// The launcher finds bundle\settings.ini beside the running exe, which under the test host
	/// is the host's own. So each case starts this test exe, built beside launcher.exe and its
	/// bundle, in a process of its own: it opens the launcher's window, does what args say and
	/// prints the window's state.
	/// </summary>
	[STAThread]
	static void Main(string[] args)
	{
		launcher.Main form = new launcher.Main();
		ComboBox resolution = Field<ComboBox>(form, "_resolution");
		ComboBox aspect = Field<ComboBox>(form, "_aspect");
		ComboBox tessellation = Field<ComboBox>(form, "_tessellation");
		CheckBox window_mode = Field<CheckBox>(form, "_window_mode");
		if (args[0] == "run")
		{
			// The size arrives as one argument, such as 2560 x 1440, because Launch's caller wraps
			// it in quotes.
			resolution.SelectedItem = args[1];
			aspect.SelectedIndex = int.Parse(args[2]);
			window_mode.Checked = bool.Parse(args[3]);
			tessellation.SelectedIndex = int.Parse(args[4]);
			Invoke(form, "run_Click");
		}
		if (args[0] == "save")
			Invoke(form, "run_Click");
		if (args[0] == "pick")
			resolution.SelectedIndex = int.Parse(args[1]);
		if (args[0] == "credits")
			Invoke(form, "button2_Click");
		// Prints the size text, aspect index, window-mode check and tessellation index, in the
		// order the shown assertions expect.
		Console.WriteLine("shown={0}, {1}, {2}, {3}", resolution.Text, aspect.SelectedIndex, window_mode.Checked, tessellation.SelectedIndex);
		Console.Write("items=");
		foreach (object item in resolution.Items)
			Console.Write(item + "|");
		Console.WriteLine();
		Console.Write("forms=");
		foreach (Form f in Application.OpenForms)
			Console.Write(f.Text + "|");
		Console.WriteLine();
	}

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static void Invoke(object o, string name)
	{
		// Calls the handler the way an event would, with the form as sender and EventArgs.Empty.
		o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });
	}

	static string Launch(params string[] args)
	{
		// The arguments are joined with spaces, so a caller must quote any value that contains
		// spaces.
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "Tests.exe") + "\" " + string.Join(" ", args));
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		Process p = Process.Start(start);
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		// A failing child process puts its printed output into the assertion message.
		Assert.True(p.ExitCode == 0, output);
		return output;
	}

	static string Value(string output, string key)
	{
		// Multiline makes ^ and $ match at each line, and \r? drops a Windows line ending from the
		// captured value.
		return Regex.Match(output, "^" + key + "=(.*?)\r?$", RegexOptions.Multiline).Groups[1].Value;
	}

	static void Settings(string text)
	{
		Directory.CreateDirectory(Path.Combine(Dir, "bundle"));
		File.WriteAllText(Path.Combine(Dir, "bundle", "settings.ini"), text);
	}

	const string Saved = "screen_resolution = [1280, 1000]\nfullscreen = false\naspect_ratio = 1.6\n"
		+ "render_settings = { g_tessellation_detail = 0.01 g_tessellation_tri_size = 16 }\n"
		+ "win_caps = { tessellation_enabled = false }\n";

	[Fact]
	public void StartListsOutputsAndShowsSavedSettings()
	{
		Settings(Saved);
		string state = Launch("start");
		// Each output adds its title, an empty item and its sizes, and an empty item separates one
		// output from the next.
		Assert.Equal("Stand-in Display Adapter - Output 0||800 x 600|1024 x 768|1280 x 720|1280 x 1024|1920 x 1080||Stand-in Display Adapter - Output 1||1280 x 720|1920 x 1080|2560 x 1440|"
			+ "|Stand-in Display Adapter - Output 2||1280 x 720|1600 x 900|", Value(state, "items"));
		// The saved 1280 x 1000 shows as 1280 x 1024, fullscreen = false shows as a checked window
		// mode, and aspect 1.6 and detail 0.01 select indexes 1 and 2.
		Assert.Equal("1280 x 1024, 1, True, 2", Value(state, "shown"));

		// A saved output keeps its own nearest size, which Run saves with it.
		Settings(Saved.Replace("1280, 1000", "1920, 1080") + "adapter_index = 0\nfullscreen_output = 1\n");
		// Save clicks Run without changing anything, so settings.ini is rewritten from the choices
		// the window loaded.
		Launch("save");
		Hashtable saved = Skinny.ToolsCommon.SJSON.Load(Path.Combine(Dir, "bundle", "settings.ini"));
		Assert.Equal(1920.0, ((ArrayList)saved["screen_resolution"])[0]);
		Assert.Equal(1.0, saved["fullscreen_output"]);
	}

	[Fact]
	public void StartFallsBackToTheFirstItemForUnknownValues()
	{
		// Aspect 1.5 and detail 0.5 match no item, so both indexes drop to 0. Replacing false with
		// true also sets fullscreen, which clears window mode.
		Settings(Saved.Replace("1.6", "1.5").Replace("0.01", "0.5").Replace("false", "true"));
		Assert.Equal("1280 x 1024, 0, False, 0", Value(Launch("start"), "shown"));
	}

	[Fact]
	public void RunSavesTheChoicesThatTheNextStartShows()
	{
		Settings(Saved);
		// 2560 x 1440 is listed only under Output 1, so the saved adapter_index is 0 and
		// fullscreen_output is 1.
		string run = Launch("run", "\"2560 x 1440\"", "2", "False", "1");
		Assert.Contains("arguments: -bundle-dir bundle", run);
		Hashtable saved = Skinny.ToolsCommon.SJSON.Load(Path.Combine(Dir, "bundle", "settings.ini"));
		Assert.Equal(2560.0, ((ArrayList)saved["screen_resolution"])[0]);
		// Aspect index 2 is stored as 16/9, compared to 6 decimals.
		Assert.Equal(16.0 / 9.0, (double)saved["aspect_ratio"], 6);
		Assert.Equal(true, saved["fullscreen"]);
		// Tessellation index 1 stores detail 0.25 and turns tessellation on.
		Assert.Equal(0.25, ((Hashtable)saved["render_settings"])["g_tessellation_detail"]);
		Assert.Equal(true, ((Hashtable)saved["win_caps"])["tessellation_enabled"]);
		Assert.Equal(0.0, saved["adapter_index"]);
		Assert.Equal(1.0, saved["fullscreen_output"]);

		// A fresh start loads the file that Run just wrote and shows the same four choices.
		Assert.Equal("2560 x 1440, 2, False, 1", Value(Launch("start"), "shown"));
	}

	[Fact]
	public void PickingAHeaderSnapsBackToTheLastResolution()
	{
		Settings(Saved);
		Assert.StartsWith("1280 x 1024,", Value(Launch("pick", "0"), "shown"));
		// Index 0 is the first output's title and index 7 is the empty item before the second
		// output; in both cases the size stays at 1280 x 1024.
		Assert.StartsWith("1280 x 1024,", Value(Launch("pick", "7"), "shown"));
	}

	[Fact]
	public void CreditsOpensItsWindow()
	{
		Settings(Saved);
		// The leading bar lets the first form's title match the exact |Credits| form too.
		Assert.Contains("|Credits|", "|" + Value(Launch("credits"), "forms"));
	}
}
