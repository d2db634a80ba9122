/*
 * Base world API error whose message is the optional "msg" field of the error data.
 */
using gs;
using gs.data;

namespace Kitty.Social.World.Exceptions
{
	public class WorldException : APIError
	{
		public WorldException(object errorData) : base(Data.Opt<string>(errorData, "msg"))
		{
		}
	}
}
