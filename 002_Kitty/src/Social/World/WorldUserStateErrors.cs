namespace Kitty.Social.World
{
	/// <summary>
	/// The "error" codes of world-state replies, sent as these ints.
	/// </summary>
	public enum WorldUserStateErrors
	{
		NONE = 0,
		INVALID_USER = 1,
		INVALID_STATE = 2
	}
}
