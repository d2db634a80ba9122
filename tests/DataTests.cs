/*
 * Checks the data loader and the preference helpers against the files under
 * EngineLoop.ResourcesRoot. A load must report success once, on a later frame. A missing or
 * unparsable config0 or state0 must give exactly one error and no success. Preferences must keep
 * JSON objects and a generated device id. LoadWith points ResourcesRoot at a temporary copy and
 * always restores it, so later tests read the real files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.AssetManager;
using gs.data;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class DataTests
	{
		[Fact]
		public void LoadGivesTheBundledDataOnALaterFrame()
		{
			Game.Reset();
			AssetManager.Create(new SimulatedRemoteAssetLoader());
			// The previous Config0 is kept to show that Load replaces it with a new object.
			Dictionary<string, object> old = KittyDataManager.Config0;
			int ok = 0;
			string error = null;
			KittyDataManager.Load(() => ok++, e => error = e);
			// The callback does not fire during the Load call itself.
			Assert.Equal(0, ok);
			Game.RunUntil(() => ok > 0, 5);
			// The extra frames show that success is reported only once.
			EngineLoop.Run(3);
			Assert.Equal(1, ok);
			Assert.Null(error);
			Assert.NotSame(old, KittyDataManager.Config0);
			Assert.True(Data.Get<bool>(KittyDataManager.Config0, "globals.localization-enabled"));
			Assert.Equal(0L, Data.Get<long>(KittyDataManager.State0, "account.xp"));
		}

		[Fact]
		public void LoadFailsOnceOnMissingOrBadData()
		{
			Assert.Equal("Config0 cannot be found", LoadWith("config0.json", null));
			Assert.Equal("Config0 cannot be parsed: {not json", LoadWith("config0.json", "{not json"));
			Assert.Equal("State0 cannot be found", LoadWith("state0.json", null));
			// A JSON array is not an object; config0 stays set when only state0 fails.
			Assert.Equal("State0 cannot be parsed: [1]", LoadWith("state0.json", "[1]", "{\"marker\": 1}"));
			// The replacement config0 is read back with its marker as the long 1.
			Assert.Equal(1L, KittyDataManager.Config0["marker"]);
		}

		// Loads from a copy of the Resources with one file replaced (null: removed).
		static string LoadWith(string file, string text, string config0 = null)
		{
			string root = EngineLoop.ResourcesRoot;
			// A fresh GUID in N format gives each call its own folder.
			string temp = Path.Combine(Path.GetTempPath(), "kitty-res-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(temp, "Manifest"));
			foreach (string name in new[] { "Manifest/AssetManifest.json", "config0.json", "state0.json" })
			{
				File.Copy(Path.Combine(root, name), Path.Combine(temp, name));
			}
			// The config0 override is written before the named file is replaced, so the file
			// argument wins when both name config0.json.
			if (config0 != null)
			{
				File.WriteAllText(Path.Combine(temp, "config0.json"), config0);
			}
			File.Delete(Path.Combine(temp, file));
			if (text != null)
			{
				File.WriteAllText(Path.Combine(temp, file), text);
			}
			try
			{
				EngineLoop.ResourcesRoot = temp;
				Game.Reset();
				AssetManager.Create(new SimulatedRemoteAssetLoader());
				int ok = 0;
				List<string> errors = new List<string>();
				KittyDataManager.Load(() => ok++, errors.Add);
				EngineLoop.Run(5);
				// After five frames there must be no success and exactly one error, whose message
				// is returned.
				Assert.Equal(0, ok);
				return Assert.Single(errors);
			}
			finally
			{
				// Runs even when an assertion throws, so the real root comes back and the copy is
				// deleted.
				EngineLoop.ResourcesRoot = root;
				Directory.Delete(temp, true);
			}
		}

		[Fact]
		public void PrefsKeepJsonBlobsAndTheDeviceId()
		{
			Game.Reset();
			PlayerPrefUtils.SetDataObj("save", Data.Obj("coins", 5, "town", Data.Obj("name", "Ada")));
			// Storing null keeps the earlier blob, which is still read back below.
			PlayerPrefUtils.SetDataObj("save", null);
			IDictionary<string, object> saved = PlayerPrefUtils.GetDataObj("save");
			Assert.Equal(5L, Data.Get<long>(saved, "coins"));
			Assert.Equal("Ada", Data.Get<string>(saved, "town.name"));
			// A missing key reads as an empty dictionary, not null.
			Assert.Empty(PlayerPrefUtils.GetDataObj("missing"));

			Assert.Equal("", GameUtils.GetDeviceIdentifier());
			// Scrambling stores a new GUID under deviceIdentifier, and later reads return that
			// same value.
			GameUtils.ScrambleDeviceIdentifier();
			string id = GameUtils.GetDeviceIdentifier();
			Assert.True(Guid.TryParse(id, out _));
			Assert.Equal(id, PlayerPrefs.GetString("deviceIdentifier"));
			Assert.Equal(id, GameUtils.GetDeviceIdentifier());
			GameUtils.ClearDeviceIdentifier();
			// Clearing removes the preference key itself.
			Assert.False(PlayerPrefs.HasKey("deviceIdentifier"));
		}
	}
}
