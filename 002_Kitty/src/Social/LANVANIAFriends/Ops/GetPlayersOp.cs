using gs;
using Kitty.AsyncTasks;

namespace Kitty.Social.LANVANIAFriends.Ops
{
	/// <summary>
	/// The player's friends through gs.friend: reply {"friends": {userId: any}}.
	/// </summary>
	public class GetPlayersOp : NamedAsyncOpTask
	{
		public GetPlayersOp() : base("friend.getPlayers", null)
		{
		}

		public override void StartTask()
		{
			GS.Api.FriendManager.getPlayers(Succeed, Fail);
		}
	}
}
