/*
 * World error for the invalid-state code, carrying the server's message.
 */
using gs.data;

namespace Kitty.Social.World.Exceptions
{
	public class InvalidStateException : WorldException
	{
		public InvalidStateException(object errorData) : base(errorData)
		{
		}
	}
}
