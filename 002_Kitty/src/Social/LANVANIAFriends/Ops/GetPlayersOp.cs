using Kitty.AsyncTasks;

namespace Kitty.Social.LANVANIAFriends.Ops
{
	/// <summary>
	/// The player's friends: reply {"friends": {userId: any}}.
	/// </summary>
	public class GetPlayersOp : NamedAsyncOpTask
	{
		public GetPlayersOp() : base("GetPlayers", null)
		{
		}
	}
}
