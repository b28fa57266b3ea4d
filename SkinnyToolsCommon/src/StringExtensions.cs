/*
 * Converts between CamelCase and underscore_separated names, one character at a time.
 */
using System;

namespace Skinny.ToolsCommon
{
	public static class StringExtensions
	{
		public static string FromCamelCase(this string s)
		{
			string res = "";
			for (int ii = 0; ii < s.Length; ii++)
			{
				// Each uppercase letter becomes lowercase, with an underscore in front unless it
				// is first, so FooBar gives foo_bar.
				if (Char.IsUpper(s[ii]))
				{
					if (ii == 0)
						res += Char.ToLower(s[ii]);
					else
						res += "_" + Char.ToLower(s[ii]);
				}
				else
				{
					res += s[ii];
				}
			}

			return res;
		}

		public static string ToCamelCase(this string s)
		{
			string res = "";
			bool up = true;
			for (int ii = 0; ii < s.Length; ii++)
			{
				// The first character and each character after an underscore are uppercased and
				// the underscore is dropped, so foo_bar gives FooBar.
				if (up)
				{
					res += Char.ToUpper(s[ii]);
					up = false;
				}
				else
				{
					if (s[ii] == '_')
					{
						up = true;
					}
					else
					{
						res += s[ii];
					}
				}
			}

			return res;
		}
	}
}
