/*
 * Calls the server op "GetFilteredState" with lists of user ids and state paths. Its invalid-user
 * and invalid-state codes are turned into typed world exceptions.
 */
using gs.data;
using Kitty.AsyncTasks;
using Kitty.Social.World.Exceptions;

namespace Kitty.Social.World.Ops
{
	public class GetFilteredStateOp : NamedAsyncOpTask
	{
		public GetFilteredStateOp(string[] userIds, string[] paths) : base("GetFilteredState", Data.Obj(
			"ids", userIds,
			"paths", paths))
		{
		}

		protected override gs.APIError MapErrorCode(object errorData)
		{
			// Error data without an "error" field reads as NONE, which falls through to the base
			// mapping.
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
	}
}
