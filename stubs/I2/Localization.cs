// Stand-in for I2 Localization: language sources filled from CSV, the manager and the Localize component.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public class LanguageSource : MonoBehaviour
	{
		internal List<string> languageNames = new List<string>();
		internal List<string> languageCodes = new List<string>();
		internal Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		// Header `Key,Type,Desc,Name [code],...`, then one term per line; category "" adds no prefix.
		public void Import_CSV(string category, string csv)
		{
			List<List<string>> rows = ParseCSV(csv);
			if (rows.Count == 0) return;
			int[] map = new int[rows[0].Count];
			for (int c = 3; c < rows[0].Count; c++)
			{
				string head = rows[0][c].Trim(), name = head, code = "";
				int open = head.LastIndexOf('['), close = head.LastIndexOf(']');
				if (open >= 0 && close > open) { name = head.Substring(0, open).Trim(); code = head.Substring(open + 1, close - open - 1).Trim(); }
				int index = languageNames.IndexOf(name);
				if (index < 0) { index = languageNames.Count; languageNames.Add(name); languageCodes.Add(code); }
				map[c] = index;
			}
			for (int r = 1; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
				string key = string.IsNullOrEmpty(category) ? row[0] : category + "/" + row[0];
				string[] values;
				if (!terms.TryGetValue(key, out values)) values = new string[0];
				if (values.Length < languageNames.Count) System.Array.Resize(ref values, languageNames.Count);
				for (int c = 3; c < row.Count && c < map.Length; c++) values[map[c]] = row[c];
				terms[key] = values;
			}
		}

		internal string GetTranslation(string term, string language, string code)
		{
			string[] values;
			if (term == null || !terms.TryGetValue(term, out values)) return null;
			int index = languageNames.IndexOf(language);
			if (index < 0) index = languageCodes.IndexOf(code);
			return index >= 0 && index < values.Length && !string.IsNullOrEmpty(values[index]) ? values[index] : null;
		}

		static List<List<string>> ParseCSV(string csv)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < csv.Length; i++)
			{
				char ch = csv[i];
				if (quoted)
				{
					if (ch != '"') cell.Append(ch);
					else if (i + 1 < csv.Length && csv[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else if (ch == '"') { quoted = true; any = true; }
				else if (ch == ',') { row.Add(cell.ToString()); cell.Clear(); any = true; }
				else if (ch == '\r') { }
				else if (ch == '\n')
				{
					if (any || cell.Length > 0) row.Add(cell.ToString());
					if (row.Count > 0) rows.Add(row);
					row = new List<string>(); cell.Clear(); any = false;
				}
				else cell.Append(ch);
			}
			if (any || cell.Length > 0) row.Add(cell.ToString());
			if (row.Count > 0) rows.Add(row);
			return rows;
		}
	}

	public static class LocalizationManager
	{
		public static List<LanguageSource> Sources = new List<LanguageSource>();

		static string language = "", languageCode = "";

		const string SavedLanguageKey = "I2 Language";

		// Setting the name or the code sets both when a source holds the language, and the choice is saved; a language
		// no source holds leaves the current one as it is.
		public static string CurrentLanguage
		{
			get { return language; }
			set { string code = Find(value, true); if (code == null) return; language = value; languageCode = code; PlayerPrefs.SetString(SavedLanguageKey, language); }
		}

		public static string CurrentLanguageCode
		{
			get { return languageCode; }
			set { string name = Find(value, false); if (name == null) return; languageCode = value; language = name; PlayerPrefs.SetString(SavedLanguageKey, language); }
		}

		public static void SetLanguageAndCode(string language, string code)
		{
			LocalizationManager.language = language;
			languageCode = code;
		}

		// A saved choice the source knows becomes current. A source whose languages do not include the current one
		// switches to the current code's language, or else to its first language.
		public static void AddSource(LanguageSource source)
		{
			if (!Sources.Contains(source)) Sources.Add(source);
			int saved = source.languageNames.IndexOf(PlayerPrefs.GetString(SavedLanguageKey));
			if (saved >= 0) SetLanguageAndCode(source.languageNames[saved], source.languageCodes[saved]);
			if (source.languageNames.Count == 0 || source.languageNames.Contains(language)) return;
			int index = source.languageCodes.IndexOf(languageCode);
			if (index < 0) index = 0;
			SetLanguageAndCode(source.languageNames[index], source.languageCodes[index]);
		}

		// The term's text in the current language, or null when no source has it.
		public static string GetTermTranslation(string term)
		{
			Sources.RemoveAll(s => s == null);
			foreach (LanguageSource source in Sources)
			{
				string value = source.GetTranslation(term, language, languageCode);
				if (value != null) return value;
			}
			return null;
		}

		static string Find(string value, bool byName)
		{
			Sources.RemoveAll(s => s == null);
			foreach (LanguageSource source in Sources)
			{
				int index = (byName ? source.languageNames : source.languageCodes).IndexOf(value);
				if (index >= 0) return byName ? source.languageCodes[index] : source.languageNames[index];
			}
			return null;
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.GetTermTranslation(term);
		}
	}

	// Puts the translation of Term into the TextMeshPro or UILabel on its object (on enable and on OnLocalize).
	public class Localize : MonoBehaviour
	{
		public string Term { get; set; }

		void OnEnable() { OnLocalize(false); }

		public void GetFinalTerms(out string primaryTerm, out string secondaryTerm)
		{
			primaryTerm = Term;
			secondaryTerm = "";
		}

		public void OnLocalize(bool force)
		{
			string term, secondary;
			GetFinalTerms(out term, out secondary);
			string value = string.IsNullOrEmpty(term) ? null : LocalizationManager.GetTermTranslation(term);
			if (value == null) return;
			TMPro.TextMeshPro tmp = GetComponent<TMPro.TextMeshPro>();
			if (tmp != null) tmp.text = value;
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = value;
		}
	}
}
