using Kitty.Characters;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A kitten walking in the town (CharacterType.Kitten).
	/// </summary>
	public class Kitten : Character
	{
	}
}
