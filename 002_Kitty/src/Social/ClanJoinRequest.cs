/*
 * A popup panel where the player writes an optional message for a clan join request. Init stores
 * the ClanInfoContentController and deactivates the panel. Show activates it and registers its
 * UIPanel with PanelManager, and Hide undoes both. Every frame Update trims the input to the
 * configured character limit and refreshes an "n of m" counter. Sending passes the text to the
 * controller's SendJoinRequest.
 */
using BadWordFilter;
using gs;
using Kitty.Managers;
using Kitty.UI;
using Kitty.UI.Popup;
using Kitty.Utils;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    public class ClanJoinRequest : MonoBehaviour
    {
        public const string ASSET_ID = "RequestToJoinClanUI";

        [SerializeField]
        private TMP_InputFieldNGUI requestMessage;

        [SerializeField]
        private TextMeshPro characterLimitLabel;

        private ClanInfoContentController clanInfoController;

        public void Init(ClanInfoContentController clanInfoController)
        {
            this.clanInfoController = clanInfoController;

            gameObject.SetActive(false);
        }

        public void Dispose()
        {
            Hide();

            this.clanInfoController = null;
        }

        public void Show()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                // The panel is registered only when it goes from inactive to active, so repeated
                // Show calls do not register it twice.
                PanelManager.AddPanel(GetComponent<UIPanel>(), true, false);
            }
        }

        void Update()
        {
            int currentMessageLength = 0;
            // Placeholder text counts as zero characters.
            if (!requestMessage.IsDefaultText)
            {
                currentMessageLength = requestMessage.text.Length;
            }

            // Input at or over the limit is cut to the first limit characters. With a limit of
            // 100, 105 characters become 100, and the counter shows 100 of 100.
            if (currentMessageLength >= ClanDataManager.ClanSettings.JoinRequestCharacterLimit)
            {
                requestMessage.text = requestMessage.text.Substring(0, ClanDataManager.ClanSettings.JoinRequestCharacterLimit);
                currentMessageLength = ClanDataManager.ClanSettings.JoinRequestCharacterLimit;
            }

            characterLimitLabel.text = LocalizationUtils.Get("n-of-m", new Dictionary<string, string> { { "{NUMERATOR}", currentMessageLength.ToString() }, { "{DENOMINATOR}", ClanDataManager.ClanSettings.JoinRequestCharacterLimit.ToString() } });
        }

        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                // The panel is removed from PanelManager before it is deactivated, mirroring the
                // order in Show.
                PanelManager.RemovePanel(GetComponent<UIPanel>());
                gameObject.SetActive(false);
            }
        }

        public void OnClosePressed()
        {
            Hide();
        }

        public void OnSendPressed()
        {
            // Placeholder text is sent as an empty string. The panel stays open after sending.
            clanInfoController.SendJoinRequest(!requestMessage.IsDefaultText ? requestMessage.text : string.Empty);
        }

    }
}
