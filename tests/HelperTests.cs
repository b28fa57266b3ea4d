/*
 * Tests the non-visual helpers. Each test gets a fresh random directory under the temp folder,
 * created in the constructor and deleted recursively in Dispose, because xUnit builds a new
 * instance for each test. They cover the build runner, the folder checks, the TCP console over
 * loopback, COLLADA parsing, Utils, EvenValue, Pairs and the string extensions. The build test
 * writes and marks executable a shell script, so it needs /bin/sh and chmod.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Skinny.ToolsCommon;
using Xunit;

public class HelperTests : IDisposable
{
	string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public HelperTests()
	{
		Directory.CreateDirectory(_dir);
	}

	public void Dispose()
	{
		Directory.Delete(_dir, true);
	}

	string Write(string name, string text)
	{
		string file = Path.Combine(_dir, name);
		File.WriteAllText(file, text);
		return file;
	}

	/// <summary>
	/// Has the same property names as ExampleSettings but no change notification. ProjectSettings
	/// reads the values each time Compile runs, which is why later edits to data_path take effect.
	/// </summary>
	public class BuildSettings
	{
		public string source_path { get; set; }
		public string data_path { get; set; }
		public string exe_path { get; set; }
		public string ip { get; set; }
		public string port { get; set; }
	}

	[Fact]
	public void CompileRunsTheBuildExeWithQuotedArgumentsAndFailsOnStderr()
	{
		// The script prints each argument on its own line and always exits 0, so a failure shows
		// only as standard error output. $2 is the data folder, so setting it to fail or noisy
		// chooses what goes to standard error.
		string exe = Write("build", "#!/bin/sh\nprintf '%s\\n' \"$@\"\n[ \"$2\" = fail ] && echo broken >&2\n"
			+ "[ \"$2\" = noisy ] && head -c 100000 /dev/zero | tr '\\0' w >&2\nexit 0\n");
		Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
		BuildSettings settings = new BuildSettings { exe_path = exe, source_path = "src dir\\", data_path = "a\\\"b" };
		ProjectSettings dialog = new ProjectSettings(settings);
		string output;
		string error;
		Assert.True(dialog.Compile(out output, out error));
		// The trailing backslash and the embedded quote come back unchanged, so Compile must quote
		// each argument such that the child process parses back the exact string.
		Assert.Equal("-data-dir\na\\\"b\n-compile\n-source-dir\nsrc dir\\\n", output);
		Assert.Equal("", error);

		settings.data_path = "fail";
		Assert.False(dialog.Compile(out output, out error));
		// With exit code 0, only the text on standard error makes Compile return false.
		Assert.Equal("broken\n", error);

		// More on standard error than its pipe holds must not stall the build.
		settings.data_path = "noisy";
		// Compile runs on another task with a 20-second limit, so a stalled build fails the test
		// instead of hanging it.
		Task<bool> noisy = Task.Run(() => dialog.Compile(out output, out error));
		Assert.True(noisy.Wait(20000));
		Assert.Equal(100000, error.Length);
	}

	[Fact]
	public void SettingsTellSourceAndDataFoldersAndBuildExesApart()
	{
		string folder = _dir;
		Assert.False(Settings.ValidSourceFolder(folder));
		Write("settings.ini", "");
		// A folder counts as a source folder once it holds settings.ini.
		Assert.True(Settings.ValidSourceFolder(folder));
		Assert.False(Settings.ValidDataFolder(folder));
		Assert.Equal(folder, Settings.SourceFolder(folder));
		Write("compile_versions.sjson", "");
		// Adding compile_versions.sjson makes it a data folder and stops it from counting as a
		// source folder.
		Assert.False(Settings.ValidSourceFolder(folder));
		Assert.True(Settings.ValidDataFolder(folder));
		Assert.Equal(folder, Settings.DataFolder(folder));
		Assert.False(Settings.ValidDataFolder(Path.Combine(folder, "missing")));
		// A build exe is valid when the file exists, whatever its name.
		Assert.True(Settings.ValidBuildExe(Path.Combine(folder, "settings.ini")));
		Assert.False(Settings.ValidBuildExe(Path.Combine(folder, "missing.exe")));
	}

	static void PollUntil(ConsoleConnection connection, Func<bool> done)
	{
		// Polls at most 100 times, 20 ms apart, about 2 seconds, then returns without failing and
		// leaves the check to the caller's asserts.
		for (int i = 0; i < 100 && !done(); i++)
		{
			connection.Poll();
			Thread.Sleep(20);
		}
	}

	[Fact]
	public void ConsoleConnectionSendsAndSplitsMessagesAndNoticesAClosedPeer()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// Port 0 picks a free port. Closing the listener again makes the next connect to that port
		// be refused, so IsConnected is false straight after the constructor.
		listener.Stop();
		Assert.False(new ConsoleConnection("127.0.0.1", port, false).IsConnected);
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// The constructor connects before the test accepts, which works because the listener's
		// backlog completes the connection.
		ConsoleConnection connection = new ConsoleConnection("127.0.0.1", port, false);
		Assert.True(connection.IsConnected);
		TcpClient peer = listener.AcceptTcpClient();
		listener.Stop();

		connection.SendCommand("load level 1");
		StreamReader reader = new StreamReader(peer.GetStream());
		Hashtable sent = (Hashtable)JSON.Decode(Encoding.UTF8.GetBytes(reader.ReadLine()));
		Assert.Equal("command", sent["type"]);
		Assert.Equal("load", sent["command"]);
		// The text is split on spaces: the first word becomes command and the rest become the arg
		// list.
		Assert.Equal(new ArrayList { "level", "1" }, sent["arg"]);

		List<string> received = new List<string>();
		connection.Receive += (s, message) => received.Add(JSON.Encode(message));
		// Messages end at a newline, so the unfinished third one is held back until the rest
		// arrives.
		byte[] bytes = Encoding.UTF8.GetBytes("{\"a\":1}\n{\"b\":2}\n{\"c\"");
		peer.GetStream().Write(bytes, 0, bytes.Length);
		PollUntil(connection, () => received.Count == 2);
		Assert.Equal(new List<string> { "{\"a\":1}", "{\"b\":2}" }, received);
		bytes = Encoding.UTF8.GetBytes(":3}\n");
		peer.GetStream().Write(bytes, 0, bytes.Length);
		PollUntil(connection, () => received.Count == 3);
		Assert.Equal("{\"c\":3}", received[2]);

		peer.Close();
		// Closing the peer is noticed during a later Poll, which then clears IsConnected.
		PollUntil(connection, () => !connection.IsConnected);
		Assert.False(connection.IsConnected);
	}

	[Fact]
	public void ColladaListsNamedNodesAndTheirSceneHierarchy()
	{
		string file = Write("scene.dae", "<COLLADA xmlns=\"http://www.collada.org/2005/11/COLLADASchema\"><library_visual_scenes><visual_scene>"
			+ "<node name=\"root\"><node name=\"arm\"><node name=\"hand\"/></node><node/></node><node name=\"camera\"/>"
			+ "</visual_scene></library_visual_scenes></COLLADA>");
		Collada collada = new Collada(file);
		// Only nodes with a name are listed, in document order.
		Assert.Equal(new List<string> { "root", "arm", "hand", "camera" }, collada.NodeList());
		Hashtable tree = collada.NodeTree();
		Assert.Equal(2, tree.Count);
		Assert.Null(tree["camera"]);
		Hashtable arm = (Hashtable)((Hashtable)tree["root"])["arm"];
		// Nested names map to their children's tables, and a childless node maps to null.
		Assert.True(arm.ContainsKey("hand") && arm["hand"] == null);
	}

	class Item : ISaveable, IExportable
	{
		public Hashtable Save() { return Utils.H("saved", 1); }
		public Hashtable Export() { return Utils.H("exported", 2); }
	}

	[Fact]
	public void UtilsMapResourcesAndBuildSaveAndExportLists()
	{
		// The root and extension are stripped and backslashes become slashes; ToFileName joins the
		// other way, with backslashes.
		Assert.Equal("core/whatever/file", Utils.ToResourceName("C:/data/", "C:/data/core\\whatever\\file.lua", ".lua"));
		Assert.Equal("D:\\levels\\core\\whatever\\file.lua", Utils.ToFileName("D:\\levels", "core/whatever/file", ".lua"));
		// Arguments alternate key and value.
		Hashtable h = Utils.H("a", 1, "b", "c");
		Assert.Equal(2, h.Count);
		Assert.Equal("c", h["b"]);
		Assert.Equal(new ArrayList { 1, "x" }, Utils.A(1, "x"));
		List<Item> items = new List<Item> { new Item(), new Item() };
		// Save and Export keep the list order, one hashtable per item.
		Assert.Equal(1, ((Hashtable)Utils.Save(items)[1])["saved"]);
		Assert.Equal(2, ((Hashtable)Utils.Export(items)[0])["exported"]);
	}

	[Fact]
	public void LoadDdsScalesTheTextureToASquareAndIgnoresAlpha()
	{
		// An uncompressed 8 x 4 DDS: a header, then BGRA pixels, red on the left and half
		// transparent blue on the right.
		MemoryStream dds = new MemoryStream();
		BinaryWriter w = new BinaryWriter(dds);
		w.Write(Encoding.ASCII.GetBytes("DDS "));
		foreach (int v in new int[] { 124, 0x100F, 4, 8, 32, 0, 1 })
			w.Write(v);
		w.Write(new byte[44]);
		foreach (int v in new int[] { 32, 0x41, 0, 32, 0xFF0000, 0xFF00, 0xFF, unchecked((int)0xFF000000), 0x1000, 0, 0, 0, 0 })
			w.Write(v);
		for (int i = 0; i < 32; i++)
			w.Write(i % 8 < 4 ? new byte[] { 0, 0, 255, 255 } : new byte[] { 255, 0, 0, 128 });
		string file = Path.Combine(_dir, "texture.dds");
		File.WriteAllBytes(file, dds.ToArray());

		// The 8 × 4 texture is stretched to 16 × 16. Column 3 falls in the red half and column 12
		// in the blue half, whose half alpha comes back fully opaque.
		Bitmap b = Utils.LoadDds(file, 16);
		Assert.Equal(new Size(16, 16), b.Size);
		Assert.Equal(Color.FromArgb(255, 255, 0, 0), b.GetPixel(3, 8));
		Assert.Equal(Color.FromArgb(255, 0, 0, 255), b.GetPixel(12, 8));
		Assert.Null(Utils.LoadDds(Path.Combine(_dir, "missing.dds"), 4));
	}

	[Fact]
	public void EvenValueRoundsToTheNearestOneTwoFive()
	{
		// Values round to 1, 2 or 5 times a power of ten, split at the midpoint: 3.4 is below the
		// 3.5 between 2 and 5, while 800 is above the 750 between 500 and 1000.
		Assert.Equal(2, new EvenValue(3.4).Value, 9);
		Assert.Equal(5, new EvenValue(3.6).Value, 9);
		Assert.Equal(0.2, new EvenValue(0.3).Value, 9);
		Assert.Equal(1000, new EvenValue(800).Value, 9);
		Assert.Equal(2, new EvenValue(2).Value, 9);
	}

	[Fact]
	public void PairsHoldNamesAndValuesInOrder()
	{
		Pairs pairs = new Pairs("a", 1, 2, "b");
		pairs.Add("c", null);
		Assert.Equal(3, pairs.Count);
		Assert.Equal(new DictionaryEntry("a", 1), pairs[0]);
		// The pair whose name is the number 2 is expected to have a null key.
		Assert.Null(((DictionaryEntry)pairs[1]).Key);
		Assert.Equal("c", ((DictionaryEntry)pairs[2]).Key);
	}

	[Fact]
	public void StringExtensionsConvertCamelCase()
	{
		Assert.Equal("foo_bar_baz", "FooBarBaz".FromCamelCase());
		Assert.Equal("FooBarBaz", "foo_bar_baz".ToCamelCase());
	}
}
