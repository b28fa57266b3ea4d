/*
 * Checks the relaxed SJSON reader and writer and the strict JSON encoder and decoder from
 * Skinny.ToolsCommon. SJSON text goes through a temporary file and JSON text through UTF-8 bytes.
 * The cases cover comments, unquoted keys, optional commas, nesting, escapes, a save-then-load
 * round trip and decoding errors.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Skinny.ToolsCommon;
using Xunit;

public class JsonTests
{
	/// <summary>
	/// SJSON.Load takes a path, so the text is written to a fresh temp file; the finally deletes
	/// that file even when parsing throws.
	/// </summary>
	static Hashtable Load(string text)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, text);
		try
		{
			return SJSON.Load(file);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void SjsonReadsCommentsUnquotedKeysOptionalCommasAndNesting()
	{
		Hashtable h = Load("// settings\nsize = [1280, 720] /* w, h */ name = \"a b\",\n\"quoted key\": -1.5e1\n"
			+ "nested = { on = true off = false, none = null deeper = { x = 2 } }\n");
		// Numbers always come back as doubles, so 1280 is compared as 1280.0.
		Assert.Equal(new ArrayList { 1280.0, 720.0 }, h["size"]);
		Assert.Equal("a b", h["name"]);
		Assert.Equal(-15.0, h["quoted key"]);
		Hashtable nested = (Hashtable)h["nested"];
		Assert.Equal(true, nested["on"]);
		Assert.Equal(false, nested["off"]);
		// A null value still leaves its key in the table, which ContainsKey tells apart from a
		// missing key.
		Assert.True(nested.ContainsKey("none") && nested["none"] == null);
		Assert.Equal(2.0, ((Hashtable)nested["deeper"])["x"]);
	}

	[Fact]
	public void SjsonSaveReadsBackTheSame()
	{
		Hashtable h = new Hashtable();
		h["resolution"] = new ArrayList { 1920, 1080 };
		h["ratio"] = 16.0 / 9.0;
		h["full"] = false;
		h["name with space"] = "quote \" and \\ and\nline";
		h["nested"] = Utils.H("detail", 0.25, "empty", new Hashtable(), "list", new ArrayList());
		string file = Path.GetTempFileName();
		SJSON.Save(h, file);
		Hashtable back = SJSON.Load(file);
		File.Delete(file);
		// The ints 1920 and 1080 that were saved are read back as doubles.
		Assert.Equal(new ArrayList { 1920.0, 1080.0 }, back["resolution"]);
		Assert.Equal(16.0 / 9.0, back["ratio"]);
		Assert.Equal(false, back["full"]);
		Assert.Equal(h["name with space"], back["name with space"]);
		Hashtable nested = (Hashtable)back["nested"];
		Assert.Equal(0.25, nested["detail"]);
		Assert.Empty((Hashtable)nested["empty"]);
		Assert.Empty((ArrayList)nested["list"]);
	}

	[Fact]
	public void JsonMessageWithArrayAndEscapesRoundTrips()
	{
		Hashtable msg = Utils.H("type", "command", "arg", Utils.A("a\"b", "tab\there", "\u00e9", 3));
		string line = JSON.Encode(msg);
		Assert.DoesNotContain("\n", line);
		Hashtable back = (Hashtable)JSON.Decode(Encoding.UTF8.GetBytes(line));
		Assert.Equal("command", back["type"]);
		Assert.Equal(new ArrayList { "a\"b", "tab\there", "\u00e9", 3.0 }, back["arg"]);
		Assert.Equal("A\n", ((ArrayList)JSON.Decode(Encoding.UTF8.GetBytes("[\"\\u0041\\n\"]")))[0]);
	}

	/// <summary>
	/// In order, these inputs have an unclosed object, a missing colon, an unclosed string, an
	/// unknown word, a second value after the first, and an unclosed block comment.
	/// </summary>
	[Theory]
	[InlineData("{\"a\": 1")]
	[InlineData("{\"a\" 1}")]
	[InlineData("{\"a\": \"open}")]
	[InlineData("{\"a\": nope}")]
	[InlineData("{} {}")]
	[InlineData("[1, 2] /* open")]
	public void MalformedJsonThrowsFormatException(string text)
	{
		Assert.Throws<FormatException>(() => JSON.Decode(Encoding.UTF8.GetBytes(text)));
	}
}
