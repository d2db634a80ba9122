/*
 * Loads one contact's world state. Config-network contacts get a locally built NPC town; all other
 * contacts use the "GetWorld" server op, keyed by user id. The server's invalid-user and
 * invalid-state codes become typed world exceptions.
 */
using System.Collections.Generic;
using Core.AssetManager;
using gs.data;
using Kitty.AsyncTasks;
using Kitty.Social.Contacts;
using Kitty.Social.Help;
using Kitty.Social.World.Exceptions;

namespace Kitty.Social.World.Ops
{
	public class GetWorldStateOp : NamedAsyncOpTask
	{
		private Contact contact;

		public GetWorldStateOp(Contact contact) : base("GetWorld", Data.Obj("id", contact.UserId))
		{
			this.contact = contact;
		}
		
		protected override gs.APIError MapErrorCode(object errorData)
		{
			switch ((WorldUserStateErrors) Data.Opt<int>(errorData, "error", (int) WorldUserStateErrors.NONE))
			{
				case WorldUserStateErrors.INVALID_USER:
					return new InvalidUserException(errorData);

				case WorldUserStateErrors.INVALID_STATE:
					return new InvalidStateException(errorData);

				default:
					return base.MapErrorCode(errorData);
			}
		}

		public override void StartTask()
		{
			// Config contacts never reach the server. The NPC town asset is loaded and
			// instantiated, order data from an NPCHelpGenerator seeded with the user id is
			// injected into it, and its world state is returned under "state".
			if (contact.BackingNetwork == BackingNetwork.Config)
			{
				AssetManager.Instance.LoadAssetAsync("npcTown",
					(assetProxy) =>
					{
						NPCVisit npcVisit = AssetManager.Instance.Instantiate<NPCVisit>("npcTown");
						var helpGenerator = new NPCHelpGenerator(contact.UserId);
						npcVisit.InjectOrderData(helpGenerator.OrderData);
						Succeed(new Dictionary<string, object>
						{
							{"state", npcVisit.WorldStateData}
						});
						// The loaded assets are released only after the state data has been handed
						// to Succeed.
						AssetManager.Instance.UnloadAssets(assetProxy.LoadId);
					});
			}
			else
			{
				base.StartTask();
			}
		}
	}
}
