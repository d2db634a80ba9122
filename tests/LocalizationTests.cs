/*
 * Checks LocalizationUtils and the language manager after a boot. It covers missing terms,
 * positional and named replacements, countdown formats built from a TimeSpan, plural choice by
 * count, and language switching that also changes cached time units. The language fact sets
 * English again in finally, so a failed assertion does not leave the other facts reading another
 * language.
 */
using System;
using System.Collections.Generic;
using gs.data;
using Kitty.Managers;
using Kitty.Utils;
using Xunit;

namespace Kitty.Tests
{
	public class LocalizationTests
	{
		static readonly TimeSpan OneDayFiveHours = new TimeSpan(1, 5, 0, 0);

		[Fact]
		public void TextIsLocalisedWithReplacementsAndCountdowns()
		{
			Game.Boot();
			// An unknown term is returned unchanged.
			Assert.Equal("no-such-term", LocalizationUtils.Get("no-such-term"));
			// Positional arguments fill the term's placeholders in order.
			Assert.Equal("3 of 5", LocalizationUtils.Get("n-of-m", "3", "5"));
			Assert.Equal("2 of 4", LocalizationUtils.Get("n-of-m", new[] { new KeyValuePair<string, object>("{NUMERATOR}", 2), new KeyValuePair<string, object>("{DENOMINATOR}", 4) }));
			Assert.True(LocalizationUtils.Has("english"));
			Assert.False(LocalizationUtils.Has("no-such-term"));

			// One day and five hours in the two-figure format shows only the two largest units.
			Assert.Equal("1d 5h", LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", OneDayFiveHours));
			// A token in parentheses is replaced inside the text around it. The full format keeps
			// zero minutes and seconds.
			Assert.Equal("in 1d 5h 0m 0s", LocalizationUtils.Get("in (countdown_timer_dynamic)", OneDayFiveHours));
			// The explicit format drops the zero minutes.
			Assert.Equal("1h 5s", LocalizationUtils.Get("(countdown_timer_dynamic_explicit)", new TimeSpan(1, 0, 5)));
			Assert.Equal("2d", LocalizationUtils.Get("(countdown_timer_dynamic_2fig_trim)", TimeSpan.FromDays(2)));

			// Plurals: "<prefix>-<singular|plural>", else "<prefix>-<default>".
			Dictionary<string, string> amount = new Dictionary<string, string> { { "{T_AMT}", "2" } };
			// The count picks the suffix: 1 takes the singular "days", 2 takes the plural "hours",
			// and 0 takes neither, so the default "seconds" is used and "weeks" is never read.
			// {T_AMT} supplies the 2.
			Assert.Equal("2d", LocalizationUtils.Get(1, "time-abbrev", "days", "hours", "seconds", amount));
			Assert.Equal("2h", LocalizationUtils.Get(2, "time-abbrev", "days", "hours", "seconds", amount));
			Assert.Equal("2s", LocalizationUtils.Get(0, "time-abbrev", "days", "weeks", "seconds", amount));
		}

		[Fact]
		public void LanguageChangesTheText()
		{
			Game.Boot();
			KittyLocalizationManager languages = KittyLocalizationManager.Instance;
			Assert.Equal(12, languages.GetSupportedLanguageCodes().Count);
			Assert.Equal("1d 5h", LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", OneDayFiveHours));
			try
			{
				languages.CurrentLanguageCode = "es";
				Assert.Equal("Spanish", languages.CurrentLanguageName);
				Assert.Equal("Inglés", LocalizationUtils.Get("english"));
				Assert.Equal("Francés", languages.GetLocalizedLanguageName("fr"));
				Assert.Equal("Alemán", languages.GetLocalizedLanguageName("de"));
				Assert.Equal("UI_Language_Spanish", languages.CurrentLanguageIconAssetId);
				// The cached time units follow the language.
				languages.CurrentLanguageCode = "fr";
				Assert.Equal("1j 5h", LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", OneDayFiveHours));

				// With localization disabled in the config, English is the only supported
				// language.
				Data.Set(KittyDataManager.Config, "globals.localization-enabled", false);
				Assert.Equal(new List<string> { "en" }, languages.GetSupportedLanguageCodes());
			}
			finally
			{
				languages.CurrentLanguageCode = "en";
			}
			Assert.Equal("English", languages.CurrentLanguageName);
			Assert.Equal("1d 5h", LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", OneDayFiveHours));
		}
	}
}
