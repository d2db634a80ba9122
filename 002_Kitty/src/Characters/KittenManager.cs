using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.Managers;

namespace Kitty.Characters
{
	/// <summary>
	/// The world's kittens: the characters of type Kitten.
	/// </summary>
	public static class KittenManager
	{
		public static void LoadView(World world)
		{
			CharacterManager.LoadCharacters(world, true);
		}

		public static void UnloadView()
		{
			CharacterManager.UnloadCharacters(true);
		}

		/// <summary>Null when the id is not a kitten of config "characters".</summary>
		public static CharacterDef GetCharacterDef(string characterId)
		{
			if (!gs.data.Data.Has(KittyDataManager.Config, "characters." + characterId))
			{
				return null;
			}
			CharacterDef def = new CharacterDef(characterId);
			return def.CharacterType == CharacterType.Kitten ? def : null;
		}
	}
}
