// Stand-in for the Phalanger runtime's PHP.Library: PHP's string, ini, time and sleep functions,
// with only the members that src/ calls.
using System;
using System.IO;
using System.Text;
using System.Threading;
using PHP.Core;
using Convert = PHP.Core.Convert;

namespace PHP.Library
{
	public enum QuoteStyle { Compatible = 2, BothQuotes = 3, NoQuotes = 0 }

	public static class PhpStrings
	{
		/// <summary>stripslashes(): a backslash drops and keeps the next character, \0 is NUL.</summary>
		public static string StripSlashes(string str)
		{
			StringBuilder result = new StringBuilder(str.Length);
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] != '\\') result.Append(str[i]);
				else if (++i < str.Length) result.Append(str[i] == '0' ? '\0' : str[i]);
			}
			return result.ToString();
		}

		/// <summary>str_replace() on a string subject.</summary>
		public static object Replace(object search, object replace, object subject)
		{
			string s = Convert.ObjectToString(search);
			return s == "" ? Convert.ObjectToString(subject) : Convert.ObjectToString(subject).Replace(s, Convert.ObjectToString(replace));
		}

		public static string Trim(string str) { return str.Trim(' ', '\t', '\n', '\r', '\0', '\x0B'); }

		public static string HtmlSpecialCharsEncode(string str, QuoteStyle quoteStyle)
		{
			str = str.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
			if (quoteStyle != QuoteStyle.NoQuotes) str = str.Replace("\"", "&quot;");
			return quoteStyle == QuoteStyle.BothQuotes ? str.Replace("'", "&#039;") : str;
		}

		/// <summary>stripos(): the position of the needle, case-insensitive, or -1 where PHP gives false.</summary>
		public static int Stripos(string haystack, object needle)
		{
			return haystack.IndexOf(Convert.ObjectToString(needle), StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class Misc
	{
		public static int sleep(int seconds)
		{
			Thread.Sleep(seconds * 1000);
			return 0;
		}
	}

	public static class PhpDateTime
	{
		/// <summary>time(): seconds since the Unix epoch.</summary>
		public static long Time() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}

	public static class PhpIni
	{
		/// <summary>The magic_quotes_gpc setting: off unless turned on.</summary>
		public static bool MagicQuotesGpc;

		public static bool GetMagicQuotesGPC() { return MagicQuotesGpc; }

		/// <summary>parse_ini_file(): NAME=value lines (; and # begin comments), or false when the file can't be read.</summary>
		public static object ParseFile(string path)
		{
			if (!File.Exists(path))
			{
				PhpException.Throw("parse_ini_file(" + path + "): failed to open stream");
				return false;
			}
			PhpArray result = new PhpArray();
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.TrimStart().StartsWith(";") && !line.TrimStart().StartsWith("#"))
					result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Trim('"');
			}
			return result;
		}
	}
}
