using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Skinny.ToolsCommon
{
	/// <summary>
	/// Reads and writes the engine's JSON messages. Objects are Hashtable, arrays ArrayList,
	/// numbers double, true and false bool, strings string and null null.
	/// </summary>
	public class JSON
	{
		/// <summary>
		/// Decodes one UTF-8 value; malformed text throws FormatException.
		/// </summary>
		public static object Decode(byte[] data)
		{
			Reader r = new Reader(Encoding.UTF8.GetString(data));
			object value = r.Value();
			r.End();
			return value;
		}

		/// <summary>
		/// Encodes the object as one line of JSON.
		/// </summary>
		public static string Encode(Hashtable h)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, h, null);
			return sb.ToString();
		}

		/// <summary>
		/// A null indent writes standard JSON on one line. Otherwise objects are written the SJSON
		/// way, one "key = value" a line, nested objects one tab deeper than indent.
		/// </summary>
		internal static void Write(StringBuilder sb, object o, string indent)
		{
			if (o == null)
				sb.Append("null");
			else if (o is string)
				WriteString(sb, (string)o);
			else if (o is bool)
				sb.Append((bool)o ? "true" : "false");
			else if (o is double)
				sb.Append(((double)o).ToString("R", CultureInfo.InvariantCulture));
			else if (o is Hashtable && indent != null)
			{
				sb.Append("{\n");
				WriteMembers(sb, (Hashtable)o, indent + "\t");
				sb.Append(indent + "}");
			}
			else if (o is Hashtable)
			{
				string separator = "";
				sb.Append('{');
				foreach (DictionaryEntry e in (Hashtable)o)
				{
					sb.Append(separator);
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value, null);
					separator = ",";
				}
				sb.Append('}');
			}
			else if (o is IList)
			{
				string separator = "";
				sb.Append('[');
				foreach (object item in (IList)o)
				{
					sb.Append(separator);
					Write(sb, item, indent);
					separator = indent == null ? "," : ", ";
				}
				sb.Append(']');
			}
			else
				sb.Append(Convert.ToString(o, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Writes the members of an SJSON object in key order, one a line; keys that are plain
		/// identifiers stay unquoted.
		/// </summary>
		internal static void WriteMembers(StringBuilder sb, Hashtable h, string indent)
		{
			ArrayList keys = new ArrayList(h.Keys);
			keys.Sort();
			foreach (object key in keys)
			{
				string k = key.ToString();
				sb.Append(indent);
				if (IsIdentifier(k))
					sb.Append(k);
				else
					WriteString(sb, k);
				sb.Append(" = ");
				Write(sb, h[key], indent);
				sb.Append('\n');
			}
		}

		static bool IsIdentifier(string s)
		{
			if (s.Length == 0 || Char.IsDigit(s[0]))
				return false;
			foreach (char c in s)
				if (!Char.IsLetterOrDigit(c) && c != '_')
					return false;
			return true;
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.AppendFormat("\\u{0:x4}", (int)c);
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		/// <summary>
		/// Reads standard JSON and the engine's SJSON alike: keys may be unquoted, '=' stands for
		/// ':', commas are optional, and // and /* */ comments are skipped.
		/// </summary>
		internal class Reader
		{
			string _text;
			int _pos;

			public Reader(string text)
			{
				_text = text;
			}

			FormatException Error(string what)
			{
				return new FormatException(string.Format("{0} at character {1}", what, _pos));
			}

			bool Eat(char c)
			{
				if (_pos < _text.Length && _text[_pos] == c)
				{
					_pos++;
					return true;
				}
				return false;
			}

			bool At(string s)
			{
				return string.CompareOrdinal(_text, _pos, s, 0, s.Length) == 0;
			}

			void SkipSpace()
			{
				while (_pos < _text.Length)
				{
					if (Char.IsWhiteSpace(_text[_pos]))
						_pos++;
					else if (At("//"))
					{
						while (_pos < _text.Length && _text[_pos] != '\n')
							_pos++;
					}
					else if (At("/*"))
					{
						int end = _text.IndexOf("*/", _pos + 2, StringComparison.Ordinal);
						if (end == -1)
							throw Error("Unterminated comment");
						_pos = end + 2;
					}
					else
						break;
				}
			}

			/// <summary>
			/// Throws unless only space and comments are left.
			/// </summary>
			public void End()
			{
				SkipSpace();
				if (_pos < _text.Length)
					throw Error("Unexpected text after the value");
			}

			public object Value()
			{
				SkipSpace();
				if (Eat('{'))
					return Members('}');
				if (Eat('['))
				{
					ArrayList list = new ArrayList();
					while (true)
					{
						SkipSpace();
						if (Eat(']'))
							return list;
						list.Add(Value());
						SkipSpace();
						Eat(',');
					}
				}
				if (_pos < _text.Length && _text[_pos] == '"')
					return String();

				string word = Word();
				if (word == "true")
					return true;
				if (word == "false")
					return false;
				if (word == "null")
					return null;
				double d;
				if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return d;
				throw Error("Unexpected '" + word + "'");
			}

			/// <summary>
			/// Reads members up to the close character, or to the end of the text when close is
			/// '\0', as for the root of an SJSON file.
			/// </summary>
			public Hashtable Members(char close)
			{
				Hashtable h = new Hashtable();
				while (true)
				{
					SkipSpace();
					if (close == '\0' ? _pos == _text.Length : Eat(close))
						return h;
					string key = _pos < _text.Length && _text[_pos] == '"' ? String() : Word();
					SkipSpace();
					if (!Eat('=') && !Eat(':'))
						throw Error("Expected '=' or ':' after " + key);
					h[key] = Value();
					SkipSpace();
					Eat(',');
				}
			}

			string Word()
			{
				int start = _pos;
				while (_pos < _text.Length && (Char.IsLetterOrDigit(_text[_pos]) || "_-+.".IndexOf(_text[_pos]) != -1))
					_pos++;
				if (_pos == start)
					throw Error(_pos == _text.Length ? "Unexpected end" : "Unexpected '" + _text[_pos] + "'");
				return _text.Substring(start, _pos - start);
			}

			string String()
			{
				StringBuilder sb = new StringBuilder();
				_pos++;
				while (true)
				{
					if (_pos >= _text.Length)
						throw Error("Unterminated string");
					char c = _text[_pos++];
					if (c == '"')
						return sb.ToString();
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					if (_pos >= _text.Length)
						throw Error("Unterminated string");
					c = _text[_pos++];
					switch (c)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							if (_pos + 4 > _text.Length)
								throw Error("Short \\u escape");
							sb.Append((char)int.Parse(_text.Substring(_pos, 4), NumberStyles.HexNumber));
							_pos += 4;
							break;
						default: sb.Append(c); break;
					}
				}
			}
		}
	}
}
