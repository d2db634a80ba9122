/*
 * Singleton holding the localization source and font data produced by an async load task, plus the
 * tables that convert between language names, codes, icon asset ids and localization term ids.
 * Init subscribes to the quit event. The task from GetLoadLocalizationBundleTask must complete
 * before font and material queries can return localized results, and Dispose releases the loaded
 * source, assets and material cache and clears Loaded so a fresh load can follow.
 * GetLocalizedMaterial pairs each English TextMeshPro material with a localized one by matching
 * the suffix after the last underscore and caches the pair.
 */
namespace Kitty.Managers
{
	using System.Collections.Generic;
	using System.Linq;
	using Core;
	using Core.AssetManager;
	using Core.AsyncTasks;

	using DataModel;
	using I2.Loc;

	using TMPro;
	using UnityEngine;
	using Utils;

	using AsyncTasks;
	using Core.Profiling;

	public class KittyLocalizationManager
	{	
		public static string DEFAULT_LANGUAGE = "English";
		public static string DEFAULT_LANGUAGE_CODE = "en";
		public static string LOCALIZATION_ENABLED_KEY = "localization-enabled";

		private LanguageSource currentLanguageSource;
		private LocalizationFontData currentLanguageFontData;

		private AssetLoadProxy locLoadingAssetLoadProxy;

		private bool loaded;

		/// <summary>
		/// Several names share one code (pt-BR, zh-CN, zh-TW), so the reverse lookup in
		/// GetLanguageNameFromCode returns whichever of those names it meets first.
		/// </summary>
		public Dictionary<string, string> LanguageNamesToCodes = new Dictionary<string, string>
		{
			{ "English", "en" },
			{ "Spanish", "es" },
			{ "French", "fr" },
			{ "German", "de" },
			{ "Italian", "it" },
			{ "Brazilian Portuguese", "pt-BR" },
			{ "Portuguese (Brazil)", "pt-BR" },
			{ "Russian", "ru" },
			{ "Swedish", "sv" },
			{ "Japanese", "ja" },
			{ "Korean", "ko" },
			{ "Chinese (Simplified)", "zh-CN" },
			{ "Simplified Chinese", "zh-CN" },
			{ "Chinese (Traditional)", "zh-TW" },
			{ "Traditional Chinese", "zh-TW" }
		};

		/// <summary>
		/// Keyed by language code; CurrentLanguageIconAssetId falls back to the "en" entry.
		/// </summary>
		public static Dictionary<string, string> LanuageIconAssetIds = new Dictionary<string, string> 
		{
			{ "en", "UI_Language_English" },
			{ "es", "UI_Language_Spanish" },
			{ "fr", "UI_Language_French" },
			{ "de", "UI_Language_German" },
			{ "it", "UI_Language_Italian" },
			{ "pt-BR", "UI_Language_Portuguese" },
			{ "ru", "UI_Language_Russian" },
			{ "sv", "UI_Language_Swedish" },
			{ "ja", "UI_Language_Japanese" },
			{ "ko", "UI_Language_Korean" },
			{ "zh-CN", "UI_Language_SimplifiedChinese" },
			{ "zh-TW", "UI_Language_TraditionalChinese" }
		};

		/// <summary>
		/// Values are localization term keys passed to LocalizationUtils.Get, and the keys double
		/// as the full supported-language list.
		/// </summary>
		public static Dictionary<string, string> LanguageCodesToLocIds = new Dictionary<string, string>
		{
			{ "en", "english" },
			{ "es", "spanish" },
			{ "fr", "french" },
			{ "de", "german" },
			{ "it", "italian" },
			{ "pt-BR", "portuguese" },
			{ "ru", "russian" },
			{ "sv", "swedish" },
			{ "ja", "japanese" },
			{ "ko", "korean" },
			{ "zh-CN", "simplifiedchinese" },
			{ "zh-TW", "traditionalChinese" }
		};

		/// <summary>
		/// Cache of successful suffix matches from GetLocalizedMaterial; it is cleared in Dispose
		/// because its entries belong to the unloaded font data.
		/// </summary>
		private Dictionary<Material, Material> englishToLocalizedMaterialMap = new Dictionary<Material, Material>();

		private static KittyLocalizationManager instance;

		public KittyLocalizationManager()
		{
		}

		public void Init()
		{
			MonoBehaviourProxy.Instance.ApplicationQuitEvent += OnApplicationQuit;
		}

		/// <summary>
		/// Destroys the language source's GameObject and unloads the loaded assets by load id.
		/// </summary>
		public void Dispose()
		{
			currentLanguageFontData = null;
			if (currentLanguageSource != null)
			{
				GameObject.Destroy(currentLanguageSource.gameObject);
				currentLanguageSource = null;
			}

			if (locLoadingAssetLoadProxy != null)
			{
				AssetManager.Instance.UnloadAssets(locLoadingAssetLoadProxy.LoadId);
				locLoadingAssetLoadProxy = null;
			}

			englishToLocalizedMaterialMap.Clear();

			MonoBehaviourProxy.Instance.ApplicationQuitEvent -= OnApplicationQuit;
			loaded = false;
		}

		public void OnApplicationQuit()
		{
		}

		public AsyncTask GetLoadLocalizationBundleTask()
		{
			LocalizationLoadAsyncTask locLoadTask = new LocalizationLoadAsyncTask();
			// The fields are filled only when the task completes, and loaded becomes true even if
			// no language source came back.
			locLoadTask.TaskCompleted += (task) =>
			{
				locLoadingAssetLoadProxy = locLoadTask.LocAssetsLoadProxy;
				currentLanguageSource = locLoadTask.LocLanguageSource;
				currentLanguageFontData = locLoadTask.LocFontData;

				if (currentLanguageSource != null)
				{
					LocalizationManager.AddSource(currentLanguageSource);
					// Re-applying the current language and code after adding the source lets the
					// new source's terms take effect.
					LocalizationManager.SetLanguageAndCode(LocalizationManager.CurrentLanguage, LocalizationManager.CurrentLanguageCode);
				}
				loaded = true;
			};
			return locLoadTask;
		}

		public Material GetLocalizedMaterial(Material englishMatReference)
		{
			if (englishMatReference == null)
			{
				Debug.LogError("English material reference for a TMP object is null. Check the Preset Material reference in the containing prefab.");
				// Falls back to the localized font's default material, or null when no font data
				// is loaded.
				return currentLanguageFontData == null ? null : currentLanguageFontData.FontAsset.material;
			}

			if (currentLanguageFontData == null)
			{
				return null;
			}

			if (englishToLocalizedMaterialMap.ContainsKey(englishMatReference))
			{
				return englishToLocalizedMaterialMap[englishMatReference];
			}

			// Get the current Material type name 
			string materialPropertyName = englishMatReference.name;
			// Takes the text after the last underscore, so "Font_Outline" gives "Outline". A name
			// with no underscore gives LastIndexOf -1, +1 = 0, so the whole name is used.
			materialPropertyName = englishMatReference.name.Substring(englishMatReference.name.LastIndexOf("_") + 1);

			// Compare material types to find the corresponding Material
			foreach (var materialOption in currentLanguageFontData.Materials)
			{
				// The first localized material with the same suffix wins and is cached for later
				// calls.
				string materialOptionName = materialOption.name.Substring(materialOption.name.LastIndexOf("_") + 1);

				if (materialOptionName == materialPropertyName)
				{	
					englishToLocalizedMaterialMap.Add(englishMatReference, materialOption);
					return materialOption;
				}
			}

			// If we didn't have an equivalent map material in our localized materials, throw in default font material
			return currentLanguageFontData.FontAsset.material;
		}

		/// <summary>
		/// Precondition: font data must be loaded, since SupportsLineSpacing is read directly.
		/// Fonts without line-spacing support get 0.
		/// </summary>
		public float GetLineSpacing(float currentLineSpacing)
		{
			if (currentLanguageFontData.SupportsLineSpacing)
			{
				return currentLineSpacing;
			}
			else
			{
				return 0f;
			}
		}

		public List<string> GetSupportedLanguageCodes()
		{
			// With localization disabled only English is offered; otherwise all twelve codes from
			// LanguageCodesToLocIds are offered.
			if (!GlobalsManager.Get<bool>(LOCALIZATION_ENABLED_KEY))
			{ 
				return new List<string>() { DEFAULT_LANGUAGE_CODE };
			}

			return LanguageCodesToLocIds.Keys.ToList<string>();
		}

		/// <summary>
		/// Example: "de" gives "German" and the term "german". If the lookup returns "german"
		/// unchanged, it is treated as untranslated and "German" is returned; otherwise the
		/// translation is returned.
		/// </summary>
		public string GetLocalizedLanguageName(string code)
		{
			string langName = GetLanguageNameFromCode(code);

			string locId = null;
			if(!LanguageCodesToLocIds.TryGetValue(code, out locId))
            {
				return langName;
            }

			string translatedName = Utils.LocalizationUtils.Get(locId);

			return string.Equals(translatedName, locId) ? langName : translatedName;
		}

		public string GetLanguageNameFromCode(string code)
		{
			foreach (KeyValuePair<string, string> pair in LanguageNamesToCodes)
			{
				if (pair.Value == code)
				{
					return pair.Key;
				}
			}

			// Unknown codes yield an empty name.
			return string.Empty;
		}

		public string CurrentLanguageName
		{
			get
			{
				return LocalizationManager.CurrentLanguage;
			}

			set
			{
				LocalizationManager.CurrentLanguage = value;
			}
		}

		public string CurrentLanguageCode
		{
			get
			{
				return LocalizationManager.CurrentLanguageCode;
			}

			set
			{
				LocalizationManager.CurrentLanguageCode = value;
				// The utility cache is cleared so that strings cached under the previous code are
				// not reused.
				Utils.LocalizationUtils.ClearCache();
			}
		}

		/// <summary>
		/// Throws if font data has not been loaded.
		/// </summary>
		public TMP_FontAsset CurrentLanguageFontAsset
		{
			get
			{
				return currentLanguageFontData.FontAsset;
			}
		}

		public bool UseDefaultFontAndMaterials
		{
			get
			{
				// Compares against the language name "English", not the code.
				return CurrentLanguageName == DEFAULT_LANGUAGE;
			}
		}

		public bool Loaded
		{
			get
			{
				return loaded;
			}
		}

		public string CurrentLanguageIconAssetId
		{
			get
			{
				// An empty or unknown code falls back to the English icon.
				if (!string.IsNullOrEmpty(CurrentLanguageCode) && LanuageIconAssetIds.ContainsKey(CurrentLanguageCode))
				{
					return LanuageIconAssetIds[CurrentLanguageCode];
				}

				return LanuageIconAssetIds[DEFAULT_LANGUAGE_CODE];
			}
		}

		/// <summary>
		/// Created lazily on first access.
		/// </summary>
		public static KittyLocalizationManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new KittyLocalizationManager();
				}

				return instance;
			}
		}
	}
}
