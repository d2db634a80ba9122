/*
 * Fills one form for both creating (null clan) and editing a clan, and exposes the entered values
 * as properties the save callback reads back from this object. Name, description and minimum level
 * are read live from their inputs; the badge is serialized on each read; permission and language
 * hold what Show or the buttons set. Show must run before saving, as it stores the callback.
 */
using System;
using gs.clan;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The create/edit form (asset "CreateEditClanUI"): name, description, badge, join permission, language
    /// and minimum level, filled from the clan when editing. Save hands the form to the hub's callback.
    /// </summary>
    public class ClanCreateEditUI : MonoBehaviour
    {
        public const string ASSET_ID = "CreateEditClanUI";

        [SerializeField]
        private TMP_InputFieldNGUI nameInput;

        [SerializeField]
        private TMP_InputFieldNGUI descriptionInput;

        [SerializeField]
        private TMP_InputFieldNGUI minLevelInput;

        [SerializeField]
        private ClanBadgeRenderer badgeRenderer;

        private Action<ClanCreateEditUI> onSave;

        public string ClanName { get { return nameInput.text; } }
        public string Description { get { return descriptionInput.text; } }
        /// <summary>
        /// Serialized each time it is read, so it reflects the badge currently shown.
        /// </summary>
        public string Badge { get { return badgeRenderer.SeralizeCurrentBadge(); } }
        public JoinPermission Permission { get; private set; }
        public string Language { get; set; }

        public int MinLevel
        {
            get
            {
                int level;
                // Empty or non-numeric text gives 0, the same value Show writes as an empty field.
                return int.TryParse(minLevelInput.text, out level) ? level : 0;
            }
        }

        public void Show(gs.clan.Clan clan, Action<ClanCreateEditUI> onSave)
        {
            this.onSave = onSave;
            gameObject.SetActive(true);
            nameInput.text = clan == null ? string.Empty : clan.displayName;
            descriptionInput.text = clan == null ? string.Empty : clan.description;
            int minLevel = 0;
            if (clan != null)
            {
                ClanDataManager.TryGetClanProperty(clan, "minLevel", out minLevel);
            }
            // 0 shows as an empty field, so a level of 0 and no level look the same and both read
            // back as 0.
            minLevelInput.text = minLevel == 0 ? string.Empty : minLevel.ToString();
            Permission = clan == null ? JoinPermission.Public : clan.joinPermission;
            // New clans default to the current interface language.
            Language = clan == null ? KittyLocalizationManager.Instance.CurrentLanguageCode : clan.language;
            if (clan == null)
            {
                // A new clan starts with a random badge; pressing the badge rerolls it.
                badgeRenderer.SetRandomBadge();
            }
            else
            {
                badgeRenderer.SetClanBadge(clan);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClosePressed()
        {
            Hide();
        }

        public void OnBadgePressed()
        {
            badgeRenderer.SetRandomBadge();
        }

        /// <summary>
        /// Public, Protected, Private, then Public again.
        /// </summary>
        public void OnPermissionPressed()
        {
            // The modulo by the value of None wraps the step from the last value back to the
            // first, so None itself is never reached from a lower value.
            Permission = (JoinPermission)(((int)Permission + 1) % (int)JoinPermission.None);
        }

        public void OnSavePressed()
        {
            onSave(this);
        }
    }
}
