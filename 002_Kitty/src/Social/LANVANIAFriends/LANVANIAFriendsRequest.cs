/*
 * Fetches the player's friend list through a GetPlayersOp. On success it exposes the friends as
 * Contacts on the LANVANIA network and completes; on failure it keeps the APIError and signals an
 * error.
 */
using System.Collections.Generic;
using System.Linq;
using Core.AsyncTasks;
using gs;
using gs.data;
using Kitty.Social.Contacts;
using Kitty.Social.LANVANIAFriends.Ops;

namespace Kitty.Social.LANVANIAFriends
{
	public class LANVANIAFriendsRequest : AsyncTask, IFriendListRequest
	{
		public LANVANIAFriendsRequest() : base(null) { }

		public ICollection<Contact> Friends { get; private set; }

		public APIError ErrorResult { get; private set; }

		public override void StartTask()
		{
			GetPlayersOp getPlayersOp = new GetPlayersOp();
			getPlayersOp.OperationSucceeded += (IDictionary<string, object> result) =>
			{
				// Only the keys of the "friends" dictionary are used, each key becoming a
				// contact's user id; the values are ignored. ToArray stores a fixed snapshot.
				Friends = Data.Get<IDictionary<string, object>>(result, "friends")
					.Select(entry => new Contact(entry.Key, BackingNetwork.LANVANIA, false))
					.ToArray();
				Complete();
			};

			getPlayersOp.OperationFailed += (APIError error) =>
			{
				ErrorResult = error;
				Error();
			};

			getPlayersOp.StartTask();
		}

		private static Contact ContactFromJson(object json)
		{
			return new Contact(Data.Get<string>(json, "id"), BackingNetwork.LANVANIA, false);
		}
	}
}
