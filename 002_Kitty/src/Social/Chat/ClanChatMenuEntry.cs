/*
 * Renders one clan chat message as a list row. Init picks the row's look: system or player
 * message, even or odd shading, and a new or read badge. It fills the name, rank, body and
 * relative time from the message and its UserData dictionary, then starts a repeating refresh of
 * the time label through DelayedCallController. Dispose must be called when the row goes away,
 * because it drops the click listener and cancels that refresh. OnEntryClicked ignores the local
 * player's own messages and system messages, then plays the press animation and raises
 * ClickedEvent.
 */
using Core;
using gs;
using gs.chat;
using gs.data;
using gs.msg;
using gs.payload;
using gs.util;
using Kitty.Managers;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Kitty.Social.Chat
{
    public class ClanChatMenuEntry : MonoBehaviour
    {
        // ---
        // Consts
        // ---
        private const string UI_STATE_EVEN_ENTRY = "Dark";
        private const string UI_STATE_ODD_ENTRY = "Light";
        /// <summary>
        /// These names are passed to UIStateController.ChangeState. The system state replaces the
        /// even/odd shading, and the New/Read pairs pick the badge for player and system rows.
        /// </summary>
        private const string UI_STATE_SYSTEM_ENTRY = "System";
        private const string UI_STATE_NEW_PLAYER_MESSAGE = "New";
        private const string UI_STATE_NEW_SYSTEM_MESSAGE = "NewSystem";
        private const string UI_STATE_READ_PLAYER_MESSAGE = "Read";
        private const string UI_STATE_READ_SYSTEM_MESSAGE = "ReadSystem";

        private const string ANIM_CLICKED = "Chat_MessagePress";

        /// <summary>
        /// Messages 30 seconds old or newer show the "now" text, and older ones show the elapsed
        /// time.
        /// </summary>
        private const int MIN_TIMESTAMP_SECONDS_TO_DISPLAY = 30;
        /// <summary>
        /// Seconds between refreshes of the time label.
        /// </summary>
        private const int TIMESTAMP_UPDATE_FREQUENCY_SECONDS = 60;

        // ---
        // Attributes
        // ---

        [SerializeField]
        private TextMeshPro nameLabel;
        [SerializeField]
        private TextMeshPro rankLabel;

        [SerializeField]
        private TextMeshPro messageLabel;

        [SerializeField]
        private TextMeshPro timeLabel;

        [SerializeField]
        private UIStateController mainUIController;

        [SerializeField]
        private UIStateController nameAndBadgeUIController;

        [SerializeField]
        private UIWidget backingWidget;

        [SerializeField]
        private Animation animation;

        /// <summary>
        /// Looked up on this GameObject in Init, so it is null until Init runs.
        /// </summary>
        private UIWidget uiWidget;

        private ChatMessage message;
        /// <summary>
        /// Message time in whole seconds, from the millisecond Timestamp divided by 1000 with
        /// truncation (90,500 ms becomes 90 s).
        /// </summary>
        private long messageTimestamp;
        /// <summary>
        /// Null when UserData is not a Dictionary&lt;string, object&gt;. Then the display-name and
        /// rank lookups fall back, and the own-message checks on click are skipped.
        /// </summary>
        private Dictionary<string, object> messageMetaData;

        private bool isUnreadMessage;

        /// <summary>
        /// Invoked with this entry by OnEntryClicked and set to null by Dispose.
        /// </summary>
        public Action<ClanChatMenuEntry> ClickedEvent;

        // ---
        // Accessors
        // ---

        public ChatMessage Message
        {
            get
            {
                return message;
            }
        }

        public UIWidget BackingWidget
        {
            get
            {
                return backingWidget;
            }
        }

        public TextMeshPro NameLabel
        {
            get
            {
                return nameLabel;
            }
        }

        public bool IsUnreadMessage
        {
            get
            {
                return isUnreadMessage;
            }
        }

        public UIWidget UiWidget
        {
            get
            {
                return uiWidget;
            }
        }

        // ---
        // Interface
        // ---

        public void Init(ChatMessage message, bool evenEntry, bool canShowNewBadge)
        {
            this.message = message;

            this.uiWidget = gameObject.GetComponent<UIWidget>();

            // When canShowNewBadge is false the row is always treated as read, whatever the chat
            // manager reports.
            isUnreadMessage = canShowNewBadge && KittyChatManager.Instance.IsMessageUnread(message);

            // System messages take the system state and never use evenEntry.
            if (KittyChatManager.Instance.IsSystemMessage(message))
            {
                mainUIController.ChangeState(UI_STATE_SYSTEM_ENTRY);

                if (isUnreadMessage)
                {
                    nameAndBadgeUIController.ChangeState(UI_STATE_NEW_SYSTEM_MESSAGE);
                }
                else
                {
                    nameAndBadgeUIController.ChangeState(UI_STATE_READ_SYSTEM_MESSAGE);
                }
            }
            else
            {
                if (evenEntry)
                {
                    mainUIController.ChangeState(UI_STATE_EVEN_ENTRY);
                }
                else
                {
                    mainUIController.ChangeState(UI_STATE_ODD_ENTRY);
                }

                if (isUnreadMessage)
                {
                    nameAndBadgeUIController.ChangeState(UI_STATE_NEW_PLAYER_MESSAGE);
                }
                else
                {
                    nameAndBadgeUIController.ChangeState(UI_STATE_READ_PLAYER_MESSAGE);
                }
            }

            // The as cast yields null instead of throwing when UserData has another type.
            messageMetaData = (message.UserData as Dictionary<string, object>);
            if (messageMetaData != null && Data.Has<string>(messageMetaData, "display-name"))
            {
                // A display-name in the metadata takes priority over message.Name.
                nameLabel.text = Data.Get<string>(messageMetaData, "display-name");
            }
            else
            {
                nameLabel.text = message.Name;
            }
            
            if (messageMetaData != null && Data.Has<string>(messageMetaData, "clan-rank-id"))
            {
                rankLabel.text = Data.Get<string>(messageMetaData, "clan-rank-id");

                // Without a clan-rank-color key the label keeps whatever color it already had.
                if (Data.Has<string>(messageMetaData, "clan-rank-color"))
                {
                    rankLabel.color = ColorUtils.HexToColor(Data.Get<string>(messageMetaData, "clan-rank-color"));
                }
            } 
            else
            {
                // No rank in the metadata gives an empty rank label.
                rankLabel.text = string.Empty;
            }

            messageLabel.text = message.Body;

            messageTimestamp = message.Timestamp / 1000L;

            // Called once right away so the label is correct before the first delayed refresh
            // fires.
            UpdateTimestamp();
            DelayedCallController.DelayCall(TIMESTAMP_UPDATE_FREQUENCY_SECONDS, UpdateTimestamp, true);
        }

        public void Dispose()
        {
            ClickedEvent = null;
            DelayedCallController.CancelCall(UpdateTimestamp);
        }

        private void UpdateTimestamp()
        {
            // Elapsed time is server time minus message time. A message stamped in the future
            // gives a negative span and so shows the "now" text.
            TimeSpan timeSince = ServerTimestampManager.Now - DateUtils.FromTimestamp(messageTimestamp);
            // For example, 31 seconds gives the "time ago" text with the duration put in for
            // {TIME}, while exactly 30 gives "now".
            if (timeSince.TotalSeconds > MIN_TIMESTAMP_SECONDS_TO_DISPLAY)
            {
                string durationString = LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", timeSince);
                timeLabel.text = LocalizationUtils.Get("chat-time-ago", new Dictionary<string, string> { { "{TIME}", durationString } });
            }
            else
            {
                timeLabel.text = LocalizationUtils.Get("chat-time-now");
            }
            // The method schedules itself again on every run, so refreshes go on until Dispose
            // cancels them.
            DelayedCallController.DelayCall(TIMESTAMP_UPDATE_FREQUENCY_SECONDS, UpdateTimestamp, false);
        }

        public void OnEntryClicked()
        {
            string clientID = string.Empty;
            if (messageMetaData != null)
            {

                // Can't message yourself
                // myID could be empty (ie offline or guest play)
                clientID = Data.Opt<string>(messageMetaData, "client-id", null);
                if (!string.IsNullOrEmpty(clientID) &&
                    clientID == GS.Api.ClientId)
                {
                    return;
                }

                // A second own-message check reads social-id straight from message.UserData.
                string senderSocialId = Data.Opt<string>(message.UserData, "social-id", null);
                if (!string.IsNullOrEmpty(senderSocialId) &&
                    senderSocialId == GS.Api.SocialId)
                {
                    return;
                }
            }

            // System messages are checked after the ownership checks and never animate or raise
            // ClickedEvent.
            if (KittyChatManager.Instance.IsSystemMessage(message))
            {
                return;
            }
            
            // The animation reference is optional, and a missing one only skips the visual
            // feedback.
            if (animation != null)
            {
                animation.Play(ANIM_CLICKED);
            }

            if (ClickedEvent != null)
            {
                ClickedEvent(this);
            }
        }
    }
}
