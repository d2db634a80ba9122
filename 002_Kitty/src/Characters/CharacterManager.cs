/*
 * Keeps one shared list of the characters it makes, which lookups and both unload paths read and
 * empty. CreateCharacter adds a character at once, marked loading, then starts its asset load. The
 * load callback parents the instantiated asset under the character, clears IsLoading, and calls
 * onReady before LoadedCallback. LoadCharacters goes through the world state's "characters" and
 * makes either only kittens or only the others, placing each at its "x"/"z".
 */
using System;
using System.Collections.Generic;
using Core.AssetManager;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.Characters
{
	/// <summary>
	/// The world's characters: state "world.characters" holds one entry per character id, config
	/// "characters.&lt;id&gt;.assetid" its asset (default: the id). A character is ready once its asset
	/// has loaded, after the call that made it has returned.
	/// </summary>
	public static class CharacterManager
	{
		/// <summary>
		/// Entries stay here until UnloadView or UnloadCharacters removes them. A character
		/// destroyed elsewhere tests as null under Unity's equality, which UnloadView checks for.
		/// </summary>
		private static readonly List<Character> allCharacters = new List<Character>();

		public static List<Character> AllCharacters
		{
			get { return allCharacters; }
		}

		public static IEnumerable<string> GetPreloadCharacterAssets(IDictionary<string, object> charactersJson)
		{
			// Each key gives one asset id and the values are ignored, so two characters sharing an
			// asset list it twice.
			List<string> assetIds = new List<string>();
			foreach (string characterId in charactersJson.Keys)
			{
				assetIds.Add(AssetId(characterId));
			}
			return assetIds;
		}

		/// <summary>Makes the world's characters other than kittens (KittenManager makes those).</summary>
		public static void LoadView(World world)
		{
			LoadCharacters(world, false);
			AchievementEvaluationManager.EvaluateCatsUnlocked();
		}

		public static void UnloadView()
		{
			foreach (Character character in allCharacters)
			{
				if (character != null)
				{
					UnityEngine.Object.Destroy(character.gameObject);
				}
			}
			allCharacters.Clear();
		}

		/// <summary>Null when no such character is made.</summary>
		public static Character GetCharacter(string characterId)
		{
			return allCharacters.Find(c => c.CharacterModel.CharacterId == characterId);
		}

		/// <summary>A character is unlocked once the world state holds it.</summary>
		public static bool IsCharacterUnlocked(Character character)
		{
			return Data.Has(KittyDataManager.State, "world.characters." + character.CharacterModel.CharacterId);
		}

		public static Character CreateCharacter(string characterId, Action<Character> onReady)
		{
			CharacterDef def = new CharacterDef(characterId);
			// The def's type picks the component: Kitten for kitten characters, plain Character
			// for every other type.
			Character character = (Character)new GameObject(characterId).AddComponent(def.CharacterType == CharacterType.Kitten ? typeof(Kitten) : typeof(Character));
			character.CharacterModel = new CharacterModel(characterId);
			character.CharacterDef = def;
			character.IsLoading = true;
			// It is listed before its load starts, so GetCharacter finds it while IsLoading is
			// still true.
			allCharacters.Add(character);
			AssetManager.Instance.LoadAssetAsync(AssetId(characterId), proxy =>
			{
				// A character destroyed before its asset arrives tests as null here, and the
				// loaded asset is then not instantiated.
				if (character == null)
				{
					return;
				}
				// With false as the second argument, the asset keeps its local placement relative
				// to the character.
				AssetManager.Instance.Instantiate<GameObject>(AssetId(characterId)).transform.SetParent(character.transform, false);
				character.IsLoading = false;
				if (onReady != null)
				{
					onReady(character);
				}
				if (character.LoadedCallback != null)
				{
					character.LoadedCallback(characterId);
				}
			});
			return character;
		}

		/// <summary>onLoaded runs once the character's asset has loaded, after this returns.</summary>
		public static UICharacter CreateUICharacter(string characterId, Action onLoaded)
		{
			UICharacter uiCharacter = new GameObject("UICharacter_" + characterId).AddComponent<UICharacter>();
			AssetManager.Instance.LoadAssetAsync(AssetId(characterId), proxy =>
			{
				if (uiCharacter != null)
				{
					AssetManager.Instance.Instantiate<GameObject>(AssetId(characterId)).transform.SetParent(uiCharacter.transform, false);
					uiCharacter.Init(characterId, onLoaded);
				}
			});
			return uiCharacter;
		}

		/// <summary>Each character stands at its state's "x"/"z".</summary>
		internal static void LoadCharacters(World world, bool kittens)
		{
			// When the state has no "characters", the empty default means nothing is made.
			foreach (KeyValuePair<string, object> state in Data.Opt(world.Model.State, "characters", new Dictionary<string, object>()))
			{
				// Keeps only kittens when kittens is true and only the others when it is false.
				if ((new CharacterDef(state.Key).CharacterType == CharacterType.Kitten) == kittens)
				{
					Transform characterTransform = CreateCharacter(state.Key, null).transform;
					characterTransform.SetParent(world.transform, false);
					characterTransform.localPosition = new Vector3(Data.Opt(state.Value, "x", 0f), 0f, Data.Opt(state.Value, "z", 0f));
				}
			}
		}

		internal static void UnloadCharacters(bool kittens)
		{
			// FindAll copies the matches first, so removing from allCharacters inside the loop
			// never changes the list being enumerated.
			foreach (Character character in allCharacters.FindAll(c => (c.CharacterDef.CharacterType == CharacterType.Kitten) == kittens))
			{
				allCharacters.Remove(character);
				UnityEngine.Object.Destroy(character.gameObject);
			}
		}

		private static string AssetId(string characterId)
		{
			// For example, with no "assetid" set, character "cat1" loads asset "cat1".
			return Data.Opt(KittyDataManager.Config, "characters." + characterId + ".assetid", characterId);
		}
	}
}
