/*
 * Provides a single reusable popup that is set up by one of three Update methods: bucket fill,
 * reward details or league info. Each method calls Show, which activates and positions the popup
 * and records the selected UI object at that moment. Update then closes the popup when the
 * selection changes to something outside its own hierarchy. The callbacks stored by the setup
 * methods run from the button handlers and are cleared by Hide.
 */
using Core;
using Kitty.Social.Achievements;
using Kitty.Social.Competitions;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.Social
{
    public class CompetitionTooltip : MonoBehaviour
    {
        public const string ASSET_ID = "SocialCompetitionToolTip";
        private const string LEAGUE_DESC_LOC = "clan-comp-league-desc";
        private const string WITH_BUTTON = "WithButton";
        private const string WITHOUT_BUTTON = "WithoutButton";
        /// <summary>
        /// States for stateController: FILL_BUCKET, or WITH_BUTTON/WITHOUT_BUTTON depending on
        /// whether a choose action is offered.
        /// </summary>
        private const string FILL_BUCKET = "FillBucket";

        #region Inspector

        [SerializeField]
        private UIPanel panel;

        [SerializeField]
        private UIStateController stateController;

        [SerializeField]
        private TMPro.TextMeshPro headerLabel;
        [SerializeField]
        private TMPro.TextMeshPro bodyLabel;
        [SerializeField]
        private UIAsyncTexture icon;

        [SerializeField]
        private VelvoVikUIButton fillButton;
        [SerializeField]
        private VelvoVikUIButton helpButton;

        #endregion Inspector

        /// <summary>
        /// Set by the setup methods and reset to null by Hide; each handler skips a null callback.
        /// </summary>
        private Action onChosenPressed;
        private Action onLoadPressed;
        private Action onHelpPressed;

        /// <summary>
        /// The selection recorded at Show; Update compares it against UICamera.selectedObject every
        /// frame.
        /// </summary>
        private GameObject currentSelection = null;

        /// <summary>
        /// The selection is recorded after activation, so only a selection change after this call
        /// can close the popup.
        /// </summary>
        public void Show(Vector3 position)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            transform.position = position;
            currentSelection = UICamera.selectedObject;
        }

        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
            onChosenPressed = null;
            onLoadPressed = null;
            onHelpPressed = null;
        }

        /// <summary>
        /// Example: 5 of 5 enables fillButton, and 4 of 5 disables it. helpButton is enabled only
        /// when a help callback is passed.
        /// </summary>
        public void UpdateForBucketFill(string iconId, int numerator, int denominator, Vector3 position, Action onLoadPressed, Action onHelpPressed = null)
        {
            Show(position);
            this.onLoadPressed = onLoadPressed;
            this.onHelpPressed = onHelpPressed;

            stateController.ChangeState(FILL_BUCKET);
            icon.SetTextureAssetId(iconId);
            headerLabel.text = LocalizationUtils.Get("n-of-m", numerator.ToString(), denominator.ToString());
            fillButton.enabled = numerator >= denominator;
            helpButton.enabled = onHelpPressed != null;
        }

        /// <summary>
        /// `collectable` picks WITH_BUTTON; the header and body text come from the entry's
        /// localization ids.
        /// </summary>
        public void UpdateForRewards(RewardEntryVO entryVO, bool collectable, Vector3 position, Action onChosenPressed)
        {
            Show(position);
            this.onChosenPressed = onChosenPressed;

            stateController.ChangeState(collectable ? WITH_BUTTON : WITHOUT_BUTTON);
            headerLabel.text = LocalizationUtils.Get(entryVO.DisplayNameId);
            bodyLabel.text = LocalizationUtils.Get(entryVO.DescriptionId);
        }

        /// <summary>
        /// League info never offers a button; the body fills {X} with TaskCount and {Y} with
        /// CheckpointCount.
        /// </summary>
        public void UpdateForLeagueInfo(LeagueDef leagueDef, Vector3 position)
        {
            Show(position);

            stateController.ChangeState(WITHOUT_BUTTON);
            headerLabel.text = LocalizationUtils.Get(leagueDef.LeagueNameId);
            bodyLabel.text = LocalizationUtils.Get(LEAGUE_DESC_LOC, new Dictionary<string, string>() { { "{X}", leagueDef.TaskCount.ToString() }, { "{Y}", leagueDef.CheckpointCount.ToString() } });
        }

        /// <summary>
        /// If the new selection is null, or this transform is not its common ancestor with the
        /// popup, the selection lies outside the popup and it closes. Selecting one of its own
        /// buttons keeps it open.
        /// </summary>
        private void Update()
        {
            if (currentSelection != UICamera.selectedObject)
            {
                // Close unless the new selection is a child of this
                if (UICamera.selectedObject == null || this.transform != TransformUtils.FindCommonAncestor(UICamera.selectedObject.transform, this.transform))
                {
                    OnClosePressed();
                }
            }
        }

        /// <summary>
        /// Closing is the same as Hide, which also drops the stored callbacks.
        /// </summary>
        public void OnClosePressed()
        {
            Hide();
        }

        public void OnChooseButtonPressed()
        {
            if (onChosenPressed != null)
            {
                onChosenPressed.Invoke();
            }
        }

        public void OnLoadPressed()
        {
            if (onLoadPressed != null)
            {
                onLoadPressed.Invoke();
            }
        }

        public void OnHelpPressed()
        {
            if (onHelpPressed != null)
            {
                onHelpPressed.Invoke();
            }
        }
    }
}
