/*
 * Fetches localized text through ScriptLocalization, falls back to the key itself when there is no
 * text, and fills placeholders by plain string replacement. Countdown strings are built in two
 * stages. First Get with a TimeSpan localizes the key and substitutes placeholders. Then it keeps
 * finding a countdown token in the result and passes it to the matching Replace function, which
 * formats the time with unit abbreviations. Those abbreviations are turned into format strings
 * once and stay cached until ClearCache runs. Pluralized lookups choose a key suffix by quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

namespace Kitty.Utils
{
	public static class LocalizationUtils
	{
		/// <summary>
		/// Maps each unit to the key of its abbreviation text, which should contain {T_AMT} where
		/// the number goes.
		/// </summary>
		private static readonly IDictionary<TimeUnit, string> TIME_ABBREVIATIONS_KEYS = new Dictionary<TimeUnit, string>
	    {
	        { TimeUnit.Days, "time-abbrev-days" },
	        { TimeUnit.Hours, "time-abbrev-hours" },
	        { TimeUnit.Minutes, "time-abbrev-minutes" },
	        { TimeUnit.Seconds, "time-abbrev-seconds" }
	    };

		/// <summary>
		/// TimeAbbreviations swaps this token for "{0:0}", which turns the abbreviation text into a
		/// string.Format pattern.
		/// </summary>
		private const string TIME_ABBREV_AMT_REPLACEMENT = "{T_AMT}";

		/// <summary>
		/// Pairs a TimeSpan with the unit format strings. Each property formats one component, not
		/// a total: for example, 1 day 2 h gives Hours from TimeSpan.Hours, which is 2, not 26.
		/// </summary>
		private class LocalizedTimeSpan
		{
			private readonly IDictionary<TimeUnit, string> abbreviations;

			public LocalizedTimeSpan(TimeSpan timespan, IDictionary<TimeUnit, string> abbreviations)
			{
				TimeSpan = timespan;
				this.abbreviations = abbreviations;
			}

			public TimeSpan TimeSpan
			{
				get;
				private set;
			}

			public string Days
			{
				get { return FormatUnit(TimeUnit.Days, TimeSpan.Days); }
			}

			public string Hours
			{
				get { return FormatUnit(TimeUnit.Hours, TimeSpan.Hours); }
			}

			public string Minutes
			{
				get { return FormatUnit(TimeUnit.Minutes, TimeSpan.Minutes); }
			}

			public string Seconds
			{
				get { return FormatUnit(TimeUnit.Seconds, TimeSpan.Seconds); }
			}

			/// <summary>
			/// The dictionary must hold an entry for every unit, or the indexer throws
			/// KeyNotFoundException.
			/// </summary>
			private string FormatUnit(TimeUnit unit, object amount)
			{
				return string.Format(abbreviations[unit], amount);
			}
		}

		private enum TimeUnit
		{
			Days,
			Hours,
			Minutes,
			Seconds
		}

		private static IDictionary<TimeUnit, string> cachedTimeAbbreviations = null;
		private static IDictionary<TimeUnit, string> TimeAbbreviations
		{
			get
			{

				// The ?? assignment builds the dictionary only while the cache is null. Example:
				// abbreviation text "{T_AMT}h" becomes "{0:0}h", so 5 hours formats as "5h". A
				// missing key falls back to the key text, which has no token, so the number would
				// not appear.
				return cachedTimeAbbreviations = cachedTimeAbbreviations
					?? TIME_ABBREVIATIONS_KEYS.ToDictionary(kvp => kvp.Key, kvp => Get(kvp.Value).Replace(TIME_ABBREV_AMT_REPLACEMENT, "{0:0}"));
			}
		}

		/// <summary>
		/// Gets the locale.
		/// </summary>
		/// <returns>The locale name.</returns>
		public static string GetLocale()
		{
			// Asks java.util.Locale.getDefault through Unity's Java bridge, so this depends on an
			// Android Java runtime. A value such as en_US comes back as en-US.
			AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject instanceObj = localeClass.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
			
			string localeName = instanceObj.Call<string>("toString", new object[0]);
			return localeName.Replace("_", "-");
		}

		/// <summary>
		/// Clears the cache of API related resources.
		/// </summary>
		public static void ClearCache()
		{
			// The next read of TimeAbbreviations rebuilds the formats from the current localized
			// text.
			cachedTimeAbbreviations = null;
		}

		/// <summary>
		/// Gets the localized string
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="replacements">(optional) A key-value pair of strings or object that will replace the corresponding key found in the localized string.</param>
		/// <returns>The localized string with corresponding replacements</returns>
		public static string Get(string key, Dictionary<string, string> replacements = null)
		{
			// Null or empty text counts as no entry, and the key is returned as is, so missing
			// text stays visible.
			string value = ScriptLocalization.Get(key);

			if (string.IsNullOrEmpty(value))
			{
				return key;
			}

			if (replacements != null)
			{
				// Each replacement works on the output of the one before, so a replacement value
				// that contains another key gets replaced again.
				foreach (string k in replacements.Keys)
				{
					value = value.Replace(k, replacements[k]);
				}
			}

			return value;
		}

		/// <summary>
		/// Gets the localized string
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="replacements">(optional) A key-value pair of strings or objects that will replace the corresponding key found in the localized string.</param>
		/// <returns>The localized string with corresponding replacements</returns>
		public static string Get(string key, IEnumerable<KeyValuePair<string, object>> replacements)
		{
			string value = ScriptLocalization.Get(key);

			if (string.IsNullOrEmpty(value))
			{
				return key;
			}

			if (replacements != null)
			{
				foreach (var kvPair in replacements)
				{
					// Every value is converted with ToString, so values must be non-null.
					value = value.Replace(kvPair.Key, kvPair.Value.ToString());
				}
			}

			return value;
		}

		/// <summary>
		/// Determines whether the specified key exist in a dictionary 
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns><c>true</c> if the specified key has L10n entry; otherwise, <c>false</c>.</returns>
		public static bool Has(string key)
		{
			return !string.IsNullOrEmpty(ScriptLocalization.Get(key));
		}

		public static string Get(string key, TimeSpan timeRemaining, Dictionary<string, string> replacements = null)
		{
			// key now holds the localized text, not the lookup key.
			key = Get(key, replacements);

			// Each pass replaces only the first occurrence of one token, so repeated tokens are
			// handled over several passes. The loop stops only when no token is left.
			while (COUNTDOWN_FUNCS.Any(funcKvp => key.Contains(funcKvp.Key)))
			{
				var key_ValueFunc = COUNTDOWN_FUNCS.First(funcKvp => key.Contains(funcKvp.Key));

				key = key_ValueFunc.Value(key, timeRemaining, key_ValueFunc.Key);
			}

			return key;
		}

		/// <summary>
		/// Gets the pluralized and localized key.
		/// </summary>
		/// <param name="quantity">The quantity.</param>
		/// <param name="keyPrefix">The key prefix.</param>
		/// <param name="singularPostfix">The singular postfix.</param>
		/// <param name="pluralPostfix">The plural postfix.</param>
		/// <param name="defaultPostfix">The default postfix.</param>
		/// <param name="replacements">The optional string replacements dictionary.</param>
		/// <returns>The localized string</returns>
		public static string Get(int quantity, string keyPrefix, string singularPostfix, string pluralPostfix, string defaultPostfix, Dictionary<string, string> replacements = null)
		{
			string localizationKey = string.Empty;

			// Only a quantity of exactly 1 is singular, so 0 and negative numbers take the plural
			// suffix.
			if (quantity == 1)
			{
				localizationKey = string.Format("{0}-{1}", keyPrefix, singularPostfix);
			}
			else
			{
				localizationKey = string.Format("{0}-{1}", keyPrefix, pluralPostfix);
			}

			// Example: Get(3, "item", "one", "many", "default") tries "item-many" and falls back
			// to "item-default" if that key has no text.
			if (!LocalizationUtils.Has(localizationKey))
			{
				localizationKey = string.Format("{0}-{1}", keyPrefix, defaultPostfix);
			}

			return LocalizationUtils.Get(localizationKey, replacements);
		}
		
		/// <summary>
		/// Each formatter takes the whole string, the span and the token, and returns the string
		/// with the first occurrence of the token replaced. The keys are compile-time constants, so
		/// using them above their declarations is fine.
		/// </summary>
		private static readonly System.Collections.Generic.IDictionary<string, Func<string, TimeSpan, string, string>> COUNTDOWN_FUNCS = new System.Collections.Generic.Dictionary<string, System.Func<string, TimeSpan, string, string>>
		{
			{ COUNTDOWN_DYNAMIC, ReplaceCountdownDynamic },
			{ COUNTDOWN_DYNAMIC_EXPLICIT, ReplaceCountdownDynamicExplicit },
			{ COUNTDOWN_DYNAMIC_2FIG, ReplaceCountdownDynamic2Fig },
			{ COUNTDOWN_DYNAMIC_2FIG_TRIM, ReplaceCountdownDynamic2FigTrim }
		};

		/// <summary>
		/// Every token ends with ")", so none is a substring of another. For example,
		/// "(countdown_timer_dynamic)" does not match inside the explicit token.
		/// </summary>
		public const string COUNTDOWN_DYNAMIC = "(countdown_timer_dynamic)";
		public const string COUNTDOWN_DYNAMIC_EXPLICIT = "(countdown_timer_dynamic_explicit)";
		public const string COUNTDOWN_DYNAMIC_2FIG = "(countdown_timer_dynamic_2fig)";
		public const string COUNTDOWN_DYNAMIC_2FIG_TRIM = "(countdown_timer_dynamic_2fig_trim)";

		/// <summary>
		/// Shows every unit from the largest non-zero one down, zeros included. Example: 1 day 0 h
		/// 5 min 3 s shows days, hours, minutes and seconds. A span under a minute, or a negative
		/// one, shows seconds only.
		/// </summary>
		public static string ReplaceCountdownDynamic(string value, TimeSpan timeSpan, string replacementString)
		{
			var localized = new LocalizedTimeSpan(timeSpan, TimeAbbreviations);

			if (timeSpan.Days > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format("{0} {1} {2} {3}", localized.Days, localized.Hours, localized.Minutes, localized.Seconds));
			}

			else if (timeSpan.Hours > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format("{0} {1} {2}", localized.Hours, localized.Minutes, localized.Seconds));
			}

			else if (timeSpan.Minutes > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format("{0} {1}", localized.Minutes, localized.Seconds));
			}

			else
			{
				return ReplaceFirst(value, replacementString, localized.Seconds);
			}
		}

		/// <summary>
		/// Only non-zero components appear, joined by spaces. Example: 1 day 0 h 5 min 0 s gives
		/// days and minutes. A zero span replaces the token with an empty string.
		/// </summary>
		public static string ReplaceCountdownDynamicExplicit(string value, TimeSpan timeSpan, string replacementString)
		{
			var localized = new LocalizedTimeSpan(timeSpan, TimeAbbreviations);

			var realizedTimeFragments = new System.Collections.Generic.List<string>(4);

			if (timeSpan.Days > 0)
			{
				realizedTimeFragments.Add(localized.Days);
			}

			if (timeSpan.Hours > 0)
			{
				realizedTimeFragments.Add(localized.Hours);
			}

			if (timeSpan.Minutes > 0)
			{
				realizedTimeFragments.Add(localized.Minutes);
			}

			if (timeSpan.Seconds > 0)
			{
				realizedTimeFragments.Add(localized.Seconds);
			}

			return ReplaceFirst(value, replacementString, string.Join(" ", realizedTimeFragments.ToArray()));
		}

		/// <summary>
		/// Shows the largest non-zero unit and the next smaller one, even when that one is zero.
		/// Example: 2 h 0 min 30 s gives hours and "0" minutes.
		/// </summary>
		public static string ReplaceCountdownDynamic2Fig(string value, TimeSpan timeSpan, string replacementString)
		{
			var localized = new LocalizedTimeSpan(timeSpan, TimeAbbreviations);

			if (timeSpan.Days > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format("{0} {1}", localized.Days, localized.Hours));
			}

			else if (timeSpan.Hours > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format("{0} {1}", localized.Hours, localized.Minutes));
			}

			else if (timeSpan.Minutes > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format("{0} {1}", localized.Minutes, localized.Seconds));
			}

			else
			{
				return ReplaceFirst(value, replacementString, localized.Seconds);
			}
		}

		/// <summary>
		/// Like the two-figure form, except that a zero second unit is dropped. Example: 2 h 0 min
		/// gives only hours. With the "{0}" format, string.Format ignores the extra argument.
		/// </summary>
		public static string ReplaceCountdownDynamic2FigTrim(string value, TimeSpan timeSpan, string replacementString)
		{
			var localized = new LocalizedTimeSpan(timeSpan, TimeAbbreviations);

			if (timeSpan.Days > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format(timeSpan.Hours > 0 ? "{0} {1}" : "{0}", localized.Days, localized.Hours));
			}

			else if (timeSpan.Hours > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format(timeSpan.Minutes > 0 ? "{0} {1}" : "{0}", localized.Hours, localized.Minutes));
			}

			else if (timeSpan.Minutes > 0)
			{
				return ReplaceFirst(value, replacementString, string.Format(timeSpan.Seconds > 0 ? "{0} {1}" : "{0}", localized.Minutes, localized.Seconds));
			}

			else
			{
				return ReplaceFirst(value, replacementString, localized.Seconds);
			}
		}
		
		/// <summary>
		/// Replaces only the first match, found by an invariant-culture comparison, and returns the
		/// text unchanged when search is absent.
		/// </summary>
		public static string ReplaceFirst(string text, string search, string replace)
		{
			int pos = text.IndexOf(search, StringComparison.InvariantCulture);
			if (pos < 0)
			{
				return text;
			}
			return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
		}

		public static string Get(string key, string numerator, string denominator)
		{
			// Fills the {NUMERATOR} and {DENOMINATOR} placeholders of the localized text.
			return Get(key, new Dictionary<string, string> { { "{NUMERATOR}", numerator }, { "{DENOMINATOR}", denominator } });
		}
	}
}
