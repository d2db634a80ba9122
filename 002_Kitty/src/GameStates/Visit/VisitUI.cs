/*
 * Drives the overlay shown while visiting another player's world. It fills the world viewer's
 * panel and reward-receiver slots and switches the player info and friend containers on or off.
 * Setting Contact or ContactFriendability reruns Refresh, and so does Begin, so the containers
 * always follow the latest values. The button handlers only raise string events through
 * DispatchEvent and change no state here.
 */
using UnityEngine;
using Kitty.Social.Contacts;
using Kitty.Social.UI;
using Core;
using Kitty.GameStates.World;
using Kitty.GameStates.WorldViewer.UI;


namespace Kitty.GameStates.Visit
{
	/// <summary>
	/// World visit overlay visit UI.
	/// </summary>
	public class VisitUI : WorldViewerUI
	{
		public const string EXIT_VISIT_EVENT 			= "exit_visit_event";
		public const string REPORT_VISIT_EVENT 			= "report_visit_event";
		public const string ADD_FRIEND_VISIT_EVENT 		= "add_friend_visit_event";
		public const string REMOVE_FRIEND_VISIT_EVENT 	= "remove_friend_visit_event";


		/// <summary>
		/// Chooses which friend button container is shown: None hides both, Friendable shows only
		/// the add container, and Unfriendable shows only the remove container.
		/// </summary>
		public enum Friendability
		{
			None,
			Friendable,
			Unfriendable
		}

		[Tooltip("Container that's enabled or disabled if the viewed player can be friended or not, respectively")]
		[SerializeField]
		private GameObject friendableContainer;

		[Tooltip("Container that's enabled or disabled if the viewed player can be unfriended or not, respectively")]
		[SerializeField]
		private GameObject unfriendableContainer;

		[Tooltip("Container that's enabled or disabled if the viewed player can be reported or not, respectively")]
		[SerializeField]
		private GameObject reportableContainer;

		[Tooltip("Container that owns all the visited player's displayed information")]
		[SerializeField]
		private GameObject playerInfoContainer;

		[Tooltip("Controller for the contact (player) info")]
		[SerializeField]
		private ContactRenderer contactRenderer;

		[Tooltip("Panel for foreground elements")]
		[SerializeField]
		private UIPanel foregroundPanel;

		[Tooltip("Veil panel")]
		[SerializeField]
		private UIPanel veilPanel;

		[Tooltip("Manager for invalid action popups")]
		[SerializeField]
		private InvalidActionManager invalidActionManager;

		[Tooltip("Placeholder receiver for all doobers")]
		[SerializeField]
		private PlaceholderDooberReceiver placeholderDooberReceiver;


		Contact contact;

		public Contact Contact
		{
			get 
			{
				return contact;
			}
			// The renderer gets the same value before Refresh runs, so contactRenderer must be
			// assigned before the first set. A null contact hides the whole player info container.
			set
			{
				contact = value;
				contactRenderer.Contact = value;
				Refresh();
			}
		}


		Friendability contactFriendability;

		public Friendability ContactFriendability
		{
			get 
			{
				return contactFriendability;
			}
			// Refresh runs at once, so assigning this before Begin still updates the containers.
			set
			{
				contactFriendability = value;
				Refresh();
			}
		}

		public override InvalidActionManager InvalidActionManager
		{
			get { return invalidActionManager; }
		}

		/// <summary>
		/// All five reward receivers return the same placeholder, so every reward type is sent to
		/// one target during a visit.
		/// </summary>
		public override IDooberReceiver XpDooberReceiver
		{
			get { return placeholderDooberReceiver; }
		}

		public override IDooberReceiver PremiumCurrencyDooberReceiver
		{
			get { return placeholderDooberReceiver; }
		}

		public override IDooberReceiver SoftCurrencyDooberReceiver
		{
			get { return placeholderDooberReceiver; }
		}

		public override IDooberReceiver GoodsStorageDooberReceiver
		{
			get { return placeholderDooberReceiver; }
		}

		public override IDooberReceiver BuildingMaterialsStorageDooberReceiver
		{
			get { return placeholderDooberReceiver; }
		}

		public override UIPanel BackgroundPanel
		{
			// Looks up the UIPanel on this GameObject on every access instead of caching it.
			get { return GetComponent<UIPanel>(); }
		}

		public override UIPanel ForegroundPanel
		{
			get { return foregroundPanel; }
		}

		public override UIPanel VeilPanel
		{
			get { return veilPanel; }
		}


		public override void Begin()
		{
			// Refresh runs after the base setup so that values assigned before Begin are applied
			// once the viewer has started.
			base.Begin();
			Refresh();
		}


		private void Refresh()
		{
			// The switch below has no default case, so a value outside the three declared members
			// leaves both friend containers in their previous state.
			playerInfoContainer.SetActive(contact != null);

			switch (ContactFriendability)
			{
			case Friendability.None:
				friendableContainer.SetActive(false);
				unfriendableContainer.SetActive(false);
				break;

			case Friendability.Friendable:
				friendableContainer.SetActive(true);
				unfriendableContainer.SetActive(false);
				break;

			case Friendability.Unfriendable:
				friendableContainer.SetActive(false);
				unfriendableContainer.SetActive(true);
				break;
			}

			reportableContainer.SetActive(false);
		}


		/// <summary>
		/// These overrides do nothing, so calls from the shared world-viewer code have no visible
		/// effect in this overlay.
		/// </summary>
		public override void ShowLoadingPanel()
		{
		}

		public override void HideLoadingPanel()
		{
		}

		public override void ShowBuildingMaterialsStorageIcon(bool showWarningFullAnim = false)
		{
		}

		public override void ShowGoodsStorageIcon(bool showWarningFullAnim = false)
		{
		}


		public void OnExitButtonClicked()
		{
			// Each click handler sends its event constant with no payload.
			DispatchEvent(EXIT_VISIT_EVENT, null);
		}

		public void OnReportButtonClicked()
		{
			DispatchEvent(REPORT_VISIT_EVENT, null);
		}

		public void OnAddFriendButtonClicked()
		{
			DispatchEvent(ADD_FRIEND_VISIT_EVENT, null);
		}

		public void OnRemoveFriendButtonClicked()
		{
			DispatchEvent(REMOVE_FRIEND_VISIT_EVENT, null);
		}
	}
}
