using System.Collections;
using System.IO;
using System.Text;

namespace Skinny.ToolsCommon
{
	/// <summary>
	/// Reads and writes the engine's SJSON settings files: the root object has no braces and each
	/// member is "key = value". The values are those of JSON.
	/// </summary>
	public class SJSON
	{
		public static Hashtable Load(string path)
		{
			JSON.Reader r = new JSON.Reader(File.ReadAllText(path));
			return r.Members('\0');
		}

		public static void Save(Hashtable h, string path)
		{
			StringBuilder sb = new StringBuilder();
			JSON.WriteMembers(sb, h, "");
			File.WriteAllText(path, sb.ToString());
		}
	}
}
