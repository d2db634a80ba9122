using Kitty.Managers;
using Kitty.UI;
using System;
using UnityEngine;

namespace Kitty.GameStates.World
{
    /// <summary>
    /// Represents a selectable entry for the language selector menu.
    /// </summary>
    public class LanguageSelectorEntry : MonoBehaviour
    {
        [SerializeField]
        private UIAsyncTexture iconAsyncTexture;

        private string languageCode;

        public Action LanguageChangedEvent;

        /// <summary>
        /// The language code that this entry represents.
        /// </summary>
        public string LanguageCode {
            get{ return languageCode; }
            set
            {
                languageCode = value;
                // Throws if LanuageIconAssetIds has no entry for the code, so only use codes from
                // that map.
                iconAsyncTexture.SetTextureAssetId(KittyLocalizationManager.LanuageIconAssetIds[languageCode]);
            }
        }

        /// <summary>
        /// Event handler for a click on 'Set Language' button.
        /// </summary>
        public void OnSetLanguageButtonClicked()
        {
            // Choosing the language that is already active does nothing and does not raise the
            // event.
            if (KittyLocalizationManager.Instance.CurrentLanguageCode == languageCode)
            {
                return;
            }

            KittyLocalizationManager.Instance.CurrentLanguageCode = languageCode;

            if (this.LanguageChangedEvent != null)
            {
                this.LanguageChangedEvent();
            }
        }
    }
}
