/*
 * World error for the invalid-user code, carrying the server's message.
 */
using gs.data;

namespace Kitty.Social.World.Exceptions
{
	public class InvalidUserException : WorldException
	{
		public InvalidUserException(object errorData) : base(errorData)
		{
		}
	}
}
