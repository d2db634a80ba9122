/*
 * Loads another player's world before showing it: OnLoad builds a chain that fetches the world
 * state, the contact's info and, when friends apply, the friend list, and only once it completes
 * runs the base load. OnEnter then sets the UI's contact and friend button and asks for the
 * visited player's help requests. Every asynchronous reply first checks that this state is still
 * current, since the player may have left while it ran. Friend changes go to the FriendManager and
 * update the button only on success.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.AsyncTasks;
using gs;
using gs.data;
using Kitty.Events;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Contacts;
using Kitty.Social.World.Ops;
using Kitty.Timing;

namespace Kitty.GameStates.Visit
{
	/// <summary>
	/// Another player's (or an NPC's) town. State data: "worldName", "userId", "extraData" (the
	/// "social-help-unlocked-{type}" flags) and "returnWorldName". The world, the contact's info and the friends
	/// list are fetched before the world registers; a failure goes back to the player's world.
	/// </summary>
	public class VisitState : WorldViewerState<VisitUI>
	{
		private static readonly gs.log.Logger visitLogger = LoggerFactory.GetLogger<VisitState>();

		private Contact contact;
		private IDictionary<string, object> state;
		private IFriendListRequest friendsRequest;

		public override IDictionary<string, object> State
		{
			get { return state; }
		}

		public override void OnLoad()
		{
			// The contact is looked up by the userId of the state data and used by every later
			// request.
			contact = ContactsManager.GetContactById(Data.Opt<string>(stateData, "userId"));
			GetWorldStateOp worldOp = new GetWorldStateOp(contact);
			// The fetched state is what the State property hands to the base class.
			worldOp.OperationSucceeded += reply => state = Data.Get<IDictionary<string, object>>(reply, "state");
			worldOp.OperationFailed += error => visitLogger.Error("{0} cannot be visited: {1} {2}", contact.UserId, error.GetType().Name, error.Message);
			AsyncTaskChain fetch = new AsyncTaskChain();
			fetch.AddTask(worldOp);
			fetch.AddTask(ContactsManager.CreateGetContactInfoRequest(new[] { contact }, false));
			// No friend list is fetched for Config-backed contacts or with friends off;
			// friendsRequest then stays null, which OnEnter reads as no friend button.
			if (SocialGate.FriendFeatureEnabled && contact.BackingNetwork != BackingNetwork.Config)
			{
				friendsRequest = ContactsManager.CreateFriendListRequest();
				fetch.AddTask(friendsRequest);
			}
			fetch.TaskCompleted += task =>
			{
				if (controller.CurrentState == this)
				{
					// The visit runs with a NullTimerProvider built with 0 until OnExit resets the
					// provider to null.
					WorldTimerManager.Provider = new NullTimerProvider(0);
					base.OnLoad();
				}
			};
			fetch.TaskError += task =>
			{
				if (controller.CurrentState == this)
				{
					// Any failed task sends the player back instead of showing a partial world.
					ReturnToWorld();
				}
			};
			fetch.StartTask();
		}

		public override void OnEnter()
		{
			base.OnEnter();
			Container.Contact = contact;
			// Unfriendable when the contact is already in the fetched friend list, Friendable
			// otherwise.
			Container.ContactFriendability = friendsRequest == null ? VisitUI.Friendability.None
				: friendsRequest.Friends.Any(friend => friend.UserId == contact.UserId) ? VisitUI.Friendability.Unfriendable : VisitUI.Friendability.Friendable;
			OfferHelp();
		}

		public override void OnExit()
		{
			WorldTimerManager.Provider = null;
			base.OnExit();
		}

		public override void OnStateMachineEvent(string e, PropertyContainer data)
		{
			base.OnStateMachineEvent(e, data);
			switch (e)
			{
				case VisitUI.EXIT_VISIT_EVENT:
					ReturnToWorld();
					// The exit event is dispatched after the state change has been requested.
					GlobalEventDispatcher.DispatchEvent(EventTypes.ON_VISIT_EXIT);
					break;

				case VisitUI.ADD_FRIEND_VISIT_EVENT:
					// The button flips only on success; a failure is logged and the button stays
					// as it was.
					GS.Api.FriendManager.update(Data.Obj(contact.UserId, true), reply => SetFriendability(VisitUI.Friendability.Unfriendable), OnFriendError);
					break;

				case VisitUI.REMOVE_FRIEND_VISIT_EVENT:
					GS.Api.FriendManager.remove(new List<object> { contact.UserId }, reply => SetFriendability(VisitUI.Friendability.Friendable), OnFriendError);
					break;
			}
		}

		private void ReturnToWorld()
		{
			controller.ChangeState("World", new PropertyContainer("worldName", Data.Opt<string>(stateData, "returnWorldName")));
		}

		private void SetFriendability(VisitUI.Friendability friendability)
		{
			if (controller.CurrentState == this)
			{
				Container.ContactFriendability = friendability;
			}
		}

		private void OnFriendError(APIError error)
		{
			visitLogger.Error("Friends of {0} cannot be changed: {1}", contact.UserId, error.Message);
		}

		/// <summary>
		/// Hands the visit's help menu the visited player's active requests of the types the extraData flags allow.
		/// </summary>
		private void OfferHelp()
		{
			if (!SocialGate.HelpingFeatureEnabled || contact.BackingNetwork == BackingNetwork.Config)
			{
				return;
			}
			IDictionary<string, object> extraData = Data.Opt<IDictionary<string, object>>(stateData, "extraData");
			Social.Help.Ops.GetUsersActiveHelpRequestsOp requestsOp = SocialHelpManager.GetUsersActiveHelpRequestsTask(contact.UserId);
			requestsOp.OperationSucceeded += reply =>
			{
				if (controller.CurrentState == this)
				{
					List<SocialHelpManager.SocialHelpRequestEntry> requests = SocialHelpManager.CreateRequestEntriesListFromData(reply) ?? new List<SocialHelpManager.SocialHelpRequestEntry>();
					// A request type with no flag in extraData counts as locked, and a null reply
					// list becomes empty.
					Container.GetComponent<VisitHelpMenu>().Show(requests.Where(request => Data.Opt(extraData, string.Format(SocialHelpManager.HELP_UNLOCKED_KEY, request.Type), false)).ToList());
				}
			};
			requestsOp.StartTask();
		}
	}
}
