/*
 * Shows a Contact in the UI: name, portrait, level, clan badge and, optionally, clan rank. Setting
 * Contact moves the clan-proxy subscription to the new contact's clan and requests the clan if it
 * is not loaded yet, then refreshes. Each later proxy update refreshes again. The portrait loads
 * asynchronously, and the default texture is shown until the image arrives.
 */
using System.Collections.Generic;
using Core.AssetManager;
using Core.AsyncTasks;
using Kitty.DataModel.Clans;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Social.Contacts;
using Kitty.Social.Requests;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Kitty.Social.UI
{
	public class ContactRenderer : MonoBehaviour
	{
		[Tooltip("Text that's changed to the player's name")]
		[SerializeField]
		private TextMeshPro playerNameText;

		[Tooltip("Text that's changed to the player's level")]
		[SerializeField]
		private TextMeshPro playerLevelText;

		[Tooltip("Localization key to use for the player's level")]
		[SerializeField]
		private string playerLevelLocKey = "player-lvl";

		[Tooltip("Texture that's changed to the player's display image")]
		[SerializeField]
		private UITexture playerPortrait;

		[Tooltip("Container for the clan badge icon")]
		[SerializeField]
		private GameObject clanBadgeContainer;

		[Tooltip("Clan Badge Renderer that's changed to the clan's badge, if applicable")]
		[SerializeField]
		private ClanBadgeRenderer clanBadgeRenderer;

		[Tooltip("Optional Label to render ClanMember rank")]
		[SerializeField]
		private TextMeshPro clanRankLabel;

		/// <summary>
		/// Captured in Awake from the portrait's starting texture, and put back at every refresh
		/// while a new image loads.
		/// </summary>
		private Texture defaultPlayerImage;
		private Contact contact;
		private ClanProxy contactClanProxy;
		/// <summary>
		/// Only the latest portrait request is listened to. Refresh unhooks the older request, so a
		/// slow earlier load cannot overwrite a newer contact's image.
		/// </summary>
		private IDisplayImageRequest currentPortraitRequest;
		private bool showClanRank;

		public Contact Contact
		{
			get { return contact; }
			set
			{
				contact = value;

				// Unhooks the previous clan first, so that clan's updates stop refreshing this
				// renderer.
				if (contactClanProxy != null)
				{
					contactClanProxy.OnUpdate -= OnProxyUpdate;
					contactClanProxy = null;
				}

				// A null contact or one without Info skips Refresh, which would otherwise read
				// contact.Info; the widgets keep what they showed before.
				if (contact != null && contact.Info != null)
				{
					string contactClanId = contact.Info.ClanId;

					if (!string.IsNullOrEmpty(contact.Info.ClanId))
					{
						contactClanProxy = ClientClanManager.GetClanProxy(contactClanId);
						contactClanProxy.OnUpdate += OnProxyUpdate;

						// If the clan is not loaded yet, an update is requested. Its OnUpdate
						// leads back to OnProxyUpdate and a second Refresh, and the badge stays
						// hidden until then.
						if (contactClanProxy.Clan == null)
						{
							ClientClanManager.UpdateClanProxy(contactClanProxy.ClanId);
						}
					}

					Refresh();
				}
			}
		}

		/// <summary>
		/// Only stores the flag unless a refresh is asked for and a contact is set; otherwise it
		/// takes effect at the next refresh.
		/// </summary>
		public void SetShowClanRank(bool showRank, bool shouldRefresh = false)
		{
			showClanRank = showRank;

			if (shouldRefresh && contact != null)
			{
				Refresh();
			}
		}

		private void Awake()
		{
			if (playerPortrait != null)
			{
				defaultPlayerImage = playerPortrait.mainTexture;
			}
		}

		private void Refresh()
		{
			if (contact.Info != null)
			{
				if (contact.Info.DisplayInfo != null)
				{
					if (playerNameText != null)
					{
						playerNameText.text = ContactsManager.ConstructPlayerName(contact);
					}

					if (playerPortrait != null)
					{
						playerPortrait.mainTexture = defaultPlayerImage;

						if (currentPortraitRequest != null)
						{
							currentPortraitRequest.TaskCompleted -= OnPortraitRequestSucceeded;
						}

						currentPortraitRequest = ContactsManager.CreateDisplayImageRequest(contact.Info.DisplayInfo.ImageUri,false);
						currentPortraitRequest.TaskCompleted += OnPortraitRequestSucceeded;
						currentPortraitRequest.StartTask();
					}
				}

				if (contact.Info.PlayerInfo != null && playerLevelText != null)
				{
					playerLevelText.text = LocalizationUtils.Get(playerLevelLocKey, new Dictionary<string, string>
					{
						{ "{LEVEL}", contact.Info.PlayerInfo.PlayerLevel.ToString() }
					});
				}

				if (clanBadgeContainer != null)
				{
					if (clanBadgeRenderer == null || contactClanProxy == null || contactClanProxy.Clan == null)
					{
						clanBadgeContainer.SetActive(false);
					}
					else
					{
						clanBadgeContainer.SetActive(true);
						clanBadgeRenderer.ClanProxy = contactClanProxy;
					}
				}

				if (clanRankLabel != null && showClanRank && contactClanProxy != null && contactClanProxy.Clan != null)
				{
					// The clan's player table may key a member by the raw user id or by the
					// sanitized one. The raw id is tried first.
					string roleKey = contactClanProxy.Clan.players.ContainsKey(contact.UserId) ? contact.UserId : contact.SanitizedUserId; 

					ClanRoleDef roleDef = ClanDataManager.GetClanRoleDef(contactClanProxy.Clan, roleKey);
					
					if (roleDef != null)
					{
						clanRankLabel.text = LocalizationUtils.Get(roleDef.DisplayId);
						clanRankLabel.color = roleDef.Color;
					}
				}
				else if (clanRankLabel != null)
				{
					// No rank to show: the label drops the previous contact's rank.
					clanRankLabel.text = string.Empty;
				}
			}
		}

		private void OnProxyUpdate()
		{
			// The proxy is dropped when the clan is missing or lists the contact under neither id,
			// for example after the contact leaves the clan. The Refresh that follows then hides
			// the badge and clears the rank.
			if (contactClanProxy.Clan == null || (!contactClanProxy.Clan.players.ContainsKey(contact.UserId) && !contactClanProxy.Clan.players.ContainsKey(contact.SanitizedUserId)))
			{
				contactClanProxy.OnUpdate -= OnProxyUpdate;
				contactClanProxy = null;
			}

			Refresh();
		}

		private void OnPortraitRequestSucceeded(IAsyncTask task)
		{
			// Unhooks before applying the texture, so the request finishes with this renderer.
			currentPortraitRequest.TaskCompleted -= OnPortraitRequestSucceeded;
			playerPortrait.mainTexture = currentPortraitRequest.RetrievedTexture;
			currentPortraitRequest = null;
		}
	}
}
