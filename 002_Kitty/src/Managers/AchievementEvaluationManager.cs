/*
 * Records a one-time achievement entry for each cat once the cat is unlocked and its associated
 * building is unlocked and usable. Each new entry also adds one to a running total of unlocked
 * cats.
 */
using System;
using Kitty.Characters;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Buildings;
using Kitty.Tracking;
using UnityEngine;

namespace Kitty.Managers
{
	public static class AchievementEvaluationManager
	{
		private const string CAT_UNLOCK_ACTION_TRACK_PATH = "cat.ul.{0}";

		public static void EvaluateCatsUnlocked()
		{
			CharacterManager.AllCharacters.ForEach(character => { EvaluateCatUnlocked(character.CharacterModel.CharacterId); });
		}

		public static void EvaluateCatUnlocked(string id)
		{
			// For id "tabby" the path is "cat.ul.tabby". If that path is already tracked, the cat
			// is not counted a second time in totalcatsunlocked.
			string actionTrackingPath = string.Format(CAT_UNLOCK_ACTION_TRACK_PATH, id);

			Character character = CharacterManager.GetCharacter(id);

			//not a cat
			if (character == null || character.CharacterDef.CharacterType != CharacterType.Cat)
			{
				return;
			}

			//not unlocked
			if (!CharacterManager.IsCharacterUnlocked(character))
			{
				return;
			}

			//already unlocked
			if (ActionTracker.HasTracking(actionTrackingPath))
			{
				return;
			}
			
			//check if the building is unlocked and useable
			if (!BuildingManager.IsBuildingUnlockedAndUseable(character.CharacterDef.AssociatedBuildingId))
			{
				return;
			}

			ActionTracker.Track(actionTrackingPath, 1, true);
			ActionTracker.Track("totalcatsunlocked", 1, true);
		}
	}
}
