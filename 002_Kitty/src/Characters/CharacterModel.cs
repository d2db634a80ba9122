namespace Kitty.Characters
{
	/// <summary>
	/// One character's live data in the world.
	/// </summary>
	public class CharacterModel
	{
		public string CharacterId { get; private set; }

		public CharacterModel(string characterId)
		{
			CharacterId = characterId;
		}
	}
}
