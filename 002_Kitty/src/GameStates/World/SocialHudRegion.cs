/*
 * A HUD region holding the social hub, clan and clan chat buttons with their notification badges,
 * plus a competition notification panel. Init subscribes to clan connect and disconnect, registers
 * for three notification types, seeds the chat count from unread messages and subscribes to the
 * player-left-clan global event. Dispose reverses each of these. Button visibility follows
 * SocialGate flags and clan membership, and is re-checked on Show and on clan connection changes.
 * Badge counts arrive through OnNotificationUpdate.
 */
using TMPro;
using UnityEngine;
using gs;
using Kitty.GameStates.World.Actions;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Clans;

namespace Kitty.GameStates.World
{
    public class SocialHudRegion : HudRegion, ISocialNotificationListener, Core.IEventHandler
    {
        [SerializeField]
        private GameObject socialHubButton = null;

        [SerializeField]
        private GameObject socialNotificationGO = null;

        [SerializeField]
        private TextMeshPro socialNotificationLabel = null;

        [SerializeField]
        private GameObject clanButton = null;

        [SerializeField]
        private GameObject clanNotificationGO = null;

        [SerializeField]
        private TextMeshPro clanNotificationLabel = null;

        [SerializeField]
        private GameObject chatButton = null;

        [SerializeField]
        private GameObject chatNotificationGO = null;

        [SerializeField]
        private TextMeshPro chatNotificationLabel = null;

        [SerializeField]
        private CompetitionNotificationUI compNotifUI = null;

        [SerializeField]
        private ClanBadgeRenderer clanBadgeRenderer = null;

        public override void Init()
        {
            // The base Init calls SetRegionActive(true), so the buttons are set from SocialGate
            // before the panel and badge setup below.
            base.Init();
            compNotifUI.Init();
            clanBadgeRenderer.ClanProxy = ClientClanManager.ClientClanProxy();
            GS.Api.ClanManager.OnConnect += OnClanConnectionChanged;
            GS.Api.ClanManager.OnDisconnect += OnClanConnectionChanged;
            SocialNotificationCenter.Instance.Register(SocialNotificationType.SocialHub, this, true);
            SocialNotificationCenter.Instance.Register(SocialNotificationType.ClanHub, this, true);
            SocialNotificationCenter.Instance.Register(SocialNotificationType.ClanChat, this, true);
            // Pushes the chat manager's unread count into the notification center, so the chat
            // count starts from messages already waiting.
            SocialNotificationCenter.Instance.SetNotificationCount(SocialNotificationType.ClanChat, KittyChatManager.Instance.UnreadMessageCount);
            Core.GlobalEventDispatcher.Subscribe("PLAYER_LEFT_CLAN", this, true);
        }

        /// <summary>
        /// Must mirror Init; any registration left out here keeps this object receiving callbacks
        /// after disposal.
        /// </summary>
        public override void Dispose()
        {
            compNotifUI.Dispose();
            GS.Api.ClanManager.OnConnect -= OnClanConnectionChanged;
            GS.Api.ClanManager.OnDisconnect -= OnClanConnectionChanged;

            SocialNotificationCenter.Instance.Deregister(SocialNotificationType.SocialHub, this);
            SocialNotificationCenter.Instance.Deregister(SocialNotificationType.ClanHub, this);
            SocialNotificationCenter.Instance.Deregister(SocialNotificationType.ClanChat, this);
            Core.GlobalEventDispatcher.Unsubscribe("PLAYER_LEFT_CLAN", this);
        }

        protected override bool Unlocked()
        {
            return true;
        }

        /// <summary>
        /// Buttons are re-evaluated before base.Show, so flag changes apply even when base.Show
        /// returns early because the region is already active.
        /// </summary>
        public override void Show(bool immediate = false)
        {
            SetRegionActive(true);
            base.Show(immediate);
        }

        /// <summary>
        /// When inactive, all three buttons and the panel are hidden. The badge objects are left as
        /// they are.
        /// </summary>
        protected override void SetRegionActive(bool active)
        {
            if (active)
            {
                socialHubButton.SetActive(SocialGate.SocialHubUnlocked);
                TryEnableClan();
                TryEnableChat();
                // This runs after TryEnableClan, which may have shown the panel, so the panel's
                // final state depends only on ClanCompFeatureEnabled.
                if (SocialGate.ClanCompFeatureEnabled)
                {
                    compNotifUI.Show();
                }
                else
                {
                    compNotifUI.Hide();
                }
            }
            else
            {
                socialHubButton.SetActive(false);
                clanButton.SetActive(false);
                chatButton.SetActive(false);
                compNotifUI.Hide();
            }
        }

        private void TryEnableClan()
        {
            if (SocialGate.ClanFeatureUnlocked)
            {
                // The badge's clan proxy is refreshed only when the button turns on, not on every
                // call.
                if (!clanButton.activeSelf)
                {
                    clanButton.SetActive(true);
                    clanBadgeRenderer.ClanProxy = ClientClanManager.ClientClanProxy();
                }
                compNotifUI.Show();
            }
            else
            {
                clanButton.SetActive(false);
            }
        }

        private void TryEnableChat()
        {
            // All four must hold: region active, clan feature unlocked, chat enabled and a current
            // clan.
            if (IsActive && SocialGate.ClanFeatureUnlocked && SocialGate.ClanChatFeaturedEnabled && GS.Api.ClanManager.currentClan != null)
            {
                chatButton.SetActive(true);
            }
            else
            {
                chatButton.SetActive(false);
            }
        }

        #region Social Hub UI

        /// <summary>
        /// A count of zero or less hides the badge; a positive count shows it with the number.
        /// </summary>
        public void OnNotificationUpdate(SocialNotificationType type, int value)
        {
            switch (type)
            {
                case SocialNotificationType.SocialHub:
                    if (value > 0)
                    {
                        socialNotificationGO.SetActive(true);
                        socialNotificationLabel.text = value.ToString();
                    }
                    else
                    {
                        socialNotificationGO.SetActive(false);
                    }
                    break;
                case SocialNotificationType.ClanHub:
                    if (value > 0)
                    {
                        clanNotificationGO.SetActive(true);
                        clanNotificationLabel.text = value.ToString();
                    }
                    else
                    {
                        clanNotificationGO.SetActive(false);
                    }
                    break;

                case SocialNotificationType.ClanChat:
                    if (value > 0)
                    {
                        // While the world state's current action is a ClanChatAction, a positive
                        // chat count returns early and leaves the badge unchanged.
                        WorldState worldState = KittyGameStateController.Instance.CurrentState as WorldState;
                        if (worldState != null && worldState.ActionStateMachine.CurrentState is ClanChatAction)
                        {
                            return;
                        }
                        chatNotificationGO.SetActive(true);
                        chatNotificationLabel.text = value.ToString();
                    }
                    else
                    {
                        chatNotificationGO.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only hides the badge object; the count held by the notification center is not changed.
        /// </summary>
        public void ClearChatNotification()
        {
            chatNotificationGO.SetActive(false);
        }

        /// <summary>
        /// Connect and disconnect both refresh the badge proxy and the chat button.
        /// </summary>
        private void OnClanConnectionChanged(object sender, gs.clan.ClanManagerEventArgs e)
        {
            clanBadgeRenderer.ClanProxy = ClientClanManager.ClientClanProxy();
            TryEnableChat();
        }

        public void HandleEvent(string eventType, object eventData)
        {
            switch (eventType)
            {
                // Leaving a clan hides chat and its badge at once, without waiting for a
                // connection change; the clan button stays.
                case "PLAYER_LEFT_CLAN":
                    chatButton.SetActive(false);
                    chatNotificationGO.SetActive(false);
                    break;
            }
        }
        #endregion

    }
}
