/*
 * Exercises the asset manager over a simulated remote loader: async loads whose callbacks run on a
 * later frame, a load unloaded before it completes, instantiation of loaded assets by id and type,
 * sync loads, the prefab instantiator component, and manifest parsing with bundle dependencies.
 * The engine tests start from Game.Reset so that asset state from another test doesn't carry over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.AssetManager;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class AssetTests
	{
		[Fact]
		public void AssetsLoadOnALaterFrameAndInstantiate()
		{
			Game.Reset();
			AssetManager assets = AssetManager.Create(new SimulatedRemoteAssetLoader());
			Assert.True(assets.IsReady);
			AssetLoadProxy loaded = null;
			AssetLoadProxy proxy = assets.LoadAssetsAsync(new List<string> { "Hud_Button", "config0" }, p => loaded = p);
			bool unloadedCalled = false;
			// Unloaded by its load id straight away, so its callback must never run; the flag is
			// checked after the extra frames.
			assets.UnloadAssets(assets.LoadAssetAsync("Dropped", p => unloadedCalled = true).LoadId);
			Assert.Null(loaded);
			// The load callback is awaited for at most 3 frames, then two more frames pass so that
			// a late or repeated callback would still be seen.
			Game.RunUntil(() => loaded != null, 3);
			EngineLoop.Run(2);
			Assert.Same(proxy, loaded);
			Assert.False(unloadedCalled);

			GameObject first = assets.Instantiate<GameObject>("Hud_Button");
			Assert.Equal("Hud_Button", first.name);
			// Each Instantiate makes a new object rather than handing back the same one.
			Assert.NotSame(first, assets.Instantiate<GameObject>("Hud_Button"));
			Assert.Contains("localization-enabled", assets.Instantiate<TextAsset>("config0").text);
			// Asking for an asset as the wrong type gives null rather than throwing.
			Assert.Null(assets.Instantiate<TextAsset>("Hud_Button"));

			Assert.True(assets.LoadAssetSync("Other").Success);
			SyncAssetLoadResult bad = assets.LoadAssetSync("");
			Assert.False(bad.Success);
			Assert.Equal("Invalid asset id", bad.AssetLoadError.Message);
		}

		[Fact]
		public void InstantiatorParentsItsPrefabAndRaisesTheEvent()
		{
			Game.Reset();
			AssetManager.Create(new SimulatedRemoteAssetLoader());
			GameObject holder = new GameObject("Holder");
			PrefabAssetInstantiator instantiator = holder.AddComponent<PrefabAssetInstantiator>();
			instantiator.AssetId = "Badge";
			int raised = 0;
			instantiator.PrefabInstantiated += (sender, e) => raised++;
			// One destroyed before its load finishes makes nothing.
			PrefabAssetInstantiator dropped = new GameObject("Dropped").AddComponent<PrefabAssetInstantiator>();
			dropped.AssetId = "Badge";
			int droppedRaised = 0;
			dropped.PrefabInstantiated += (sender, e) => droppedRaised++;
			// One frame starts both loads, so the second instantiator is destroyed while its load
			// is still pending.
			EngineLoop.Step();
			UnityEngine.Object.DestroyImmediate(dropped.gameObject);

			Game.RunUntil(() => instantiator.LoadedInstance != null, 5);
			EngineLoop.Run(2);
			Assert.Same(holder.transform, instantiator.LoadedInstance.transform.parent);
			Assert.Equal("Badge", instantiator.LoadedInstance.name);
			Assert.Equal(1, raised);
			Assert.Equal(0, droppedRaised);
			// Once the prefab is in, the asset id can no longer change, and a further
			// InstantiatePrefab raises the event again.
			Assert.Throws<InvalidOperationException>(() => instantiator.AssetId = "Other");
			instantiator.InstantiatePrefab();
			Assert.Equal(2, raised);
		}

		[Fact]
		public void ManifestRemoteBundlesOverrideEmbedded()
		{
			Assert.Null(EmbeddedManifestVO.Deserialize("{oops"));
			Assert.Null(RemoteManifestVO.Deserialize("{oops"));
			AssetManifestVO manifest = new AssetManifestVO
			{
				EmbeddedManifest = EmbeddedManifestVO.Deserialize(File.ReadAllText(Path.Combine(EngineLoop.ResourcesRoot, "Manifest", "AssetManifest.json"))),
				RemoteManifest = RemoteManifestVO.Deserialize("{\"DLC\": {\"Files\": [{\"Name\": \"data\", \"Dependencies\": [\"fonts\"]}]}}")
			};
			// Bundle queries need the map built first; the remote DLC entry then gives data its
			// dependency on fonts.
			manifest.UpdateBundleMap();
			Assert.Equal("data", manifest.EmbeddedManifest.Game.Assets["config0"].BundleId);
			Assert.Equal(new List<string> { "fonts" }, manifest.GetBundleDependencies("data"));
			Assert.Null(manifest.GetBundleDependencies("none"));
		}
	}
}
