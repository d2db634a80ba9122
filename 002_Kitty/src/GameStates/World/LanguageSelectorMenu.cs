/*
 * Builds one selector entry per language key in the localization manager's icon table by cloning a
 * template into a layout group. Each entry's language change is relayed through this menu, which
 * hides itself and then raises its own LanguageChangedEvent. Dispose unhooks and destroys the
 * cloned entries and clears the relay, so subscribers attach after Init and are dropped on
 * disposal.
 */
using Core.AssetManager;
using Kitty.Managers;
using Kitty.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.GameStates.World
{
    public class LanguageSelectorMenu: BaseMenu, IDisposable
    {
        public static readonly string ASSET_ID = "SettingsUI_Language";
        
        [SerializeField] private LanguageSelectorEntry languageEntryTemplate;
        [SerializeField] private UILayout languageEntryLayoutGroup;

        public Action LanguageChangedEvent;

        private List<LanguageSelectorEntry> languageEntries = new List<LanguageSelectorEntry>();

        public override void Init(Action onClosedCallback)
        {
            base.Init(onClosedCallback);

            foreach (string languageCode in KittyLocalizationManager.LanuageIconAssetIds.Keys)
            {
                LanguageSelectorEntry newLanguageEntry = UnityEngine.GameObject.Instantiate(languageEntryTemplate);
                newLanguageEntry.transform.SetParent(languageEntryLayoutGroup.transform, false);
                newLanguageEntry.LanguageCode = languageCode;
                newLanguageEntry.LanguageChangedEvent += OnLanguageChanged;

                if (this.languageEntries != null)
                {
                    this.languageEntries.Add(newLanguageEntry);
                }
            }
            // The template is hidden only after cloning, so the clones keep the template's active
            // state and stay visible.
            languageEntryTemplate.gameObject.SetActive(false);

            // Lays out the newly parented entries.
            languageEntryLayoutGroup.Reposition();
        }

        public override void Dispose()
        {
            base.Dispose();

            if (this.languageEntries != null)
            {
                foreach (LanguageSelectorEntry languageEntry in this.languageEntries)
                {
                    languageEntry.LanguageChangedEvent -= OnLanguageChanged;
                    GameObject.Destroy(languageEntry.gameObject);
                }

                this.languageEntries = null;
            }

            this.LanguageChangedEvent = null;
        }

        private void OnLanguageChanged()
        {
            // Copied before Hide because Dispose clears this field; the copy still runs if hiding
            // leads to disposal.
            Action handler = this.LanguageChangedEvent;
            this.Hide(true);

            if (handler != null)
            {
                handler();
            }
        }
    }
}
