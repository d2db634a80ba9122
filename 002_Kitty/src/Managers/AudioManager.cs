using System.Collections.Generic;
using gs.data;

namespace Kitty.Managers
{
	/// <summary>
	/// Sounds and music. Nothing is heard here: a sound is logged and the music's id is kept. Sound
	/// groups to preload are config "audiogroups.&lt;group&gt;" (a list of asset ids).
	/// </summary>
	public static class AudioManager
	{
		public enum MusicTransition
		{
			CROSSFADE
		}

		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger("AudioManager");

		public static string CurrentMusic { get; private set; }

		public static void PlayAudio(string audioId)
		{
			logger.Debug("Play {0}", audioId);
		}

		public static void PlayMusic(string musicId, MusicTransition transition)
		{
			CurrentMusic = musicId;
		}

		public static void StopMusic()
		{
			CurrentMusic = null;
		}

		public static List<string> GetAssetsToLoad(string group)
		{
			List<string> assetIds = new List<string>();
			foreach (object assetId in Data.Opt(KittyDataManager.Config, "audiogroups." + group, new List<object>()))
			{
				assetIds.Add((string)assetId);
			}
			return assetIds;
		}
	}
}
