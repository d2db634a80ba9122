// Stand-in for the Crosstales Bad Word Filter manager: whole-word, case-insensitive check against small built-in lists.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Crosstales.BWF.Manager
{
	public static class BadWordManager
	{
		private static readonly string[] english = { "fuck", "shit", "bitch", "bastard", "asshole", "cunt", "dick", "cock", "pussy", "slut", "whore", "wanker", "twat", "piss" };

		// Source name -> whole words (plain plural/verb endings included); "global" uses the same words.
		private static readonly Dictionary<string, Regex> lists = new Dictionary<string, Regex>
		{
			{ "english", WordsPattern(english) },
			{ "global", WordsPattern(english) },
		};

		// No source named means every list.
		public static bool Contains(string text, params string[] sources)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			IEnumerable<string> names = sources == null || sources.Length == 0 ? lists.Keys : sources;
			foreach (string name in names)
			{
				Regex words;
				if (name != null && lists.TryGetValue(name, out words) && words.IsMatch(text))
				{
					return true;
				}
			}
			return false;
		}

		private static Regex WordsPattern(string[] words)
		{
			return new Regex(@"\b(?:" + string.Join("|", words) + @")(?:s|es|ed|ing|er|ers)?\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}
	}
}
