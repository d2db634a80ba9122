using System.Collections.Generic;
using Core.AssetManager;
using Core.AsyncTasks;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Kitty.AsyncTasks
{
	/// <summary>
	/// Loads the language data asset into a new LanguageSource object and sets up the font data.
	/// The caller adds the source to the LocalizationManager when the task completes.
	/// </summary>
	public class LocalizationLoadAsyncTask : AsyncTask
	{
		private const string LANGUAGES_ASSET_ID = "I2Languages";

		public LocalizationLoadAsyncTask() : base(null)
		{
		}

		public AssetLoadProxy LocAssetsLoadProxy { get; private set; }

		public LanguageSource LocLanguageSource { get; private set; }

		public LocalizationFontData LocFontData { get; private set; }

		public override void StartTask()
		{
			LocAssetsLoadProxy = AssetManager.Instance.LoadAssetAsync(LANGUAGES_ASSET_ID, OnLoaded, OnLoadError);
		}

		private void OnLoaded(AssetLoadProxy proxy)
		{
			TextAsset textAsset = AssetManager.Instance.Instantiate<TextAsset>(LANGUAGES_ASSET_ID);
			if (textAsset == null)
			{
				Error();
				return;
			}

			LocLanguageSource = new GameObject(LANGUAGES_ASSET_ID).AddComponent<LanguageSource>();
			LocLanguageSource.Import_CSV("", textAsset.text);
			LocFontData = new LocalizationFontData
			{
				FontAsset = new TMP_FontAsset(),
				Materials = new List<Material>(),
				SupportsLineSpacing = true
			};
			Complete();
		}

		private void OnLoadError(AssetLoadError error)
		{
			Error();
		}
	}
}
