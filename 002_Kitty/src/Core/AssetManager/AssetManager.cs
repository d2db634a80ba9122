/*
 * Loads, caches and releases game assets by id through a remote loader, and hands them out as
 * prefab instances, components or raw objects. Create builds the singleton and asks for the
 * manifest, which SetManifest stores before IsReady is set. Each LoadAssets call registers its ids
 * under a new load id, waits for the loader's requests, then resolves every id into the assets
 * cache. UnloadAssets drops ids from that cache only when no other registered load still lists
 * them. Get and Instantiate resolve ids on demand, so they also work for ids that were never
 * loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.AssetManager
{
    /// <summary>
    /// Handle of one load; pass LoadId to UnloadAssets when the assets are no longer needed.
    /// </summary>
    public class AssetLoadProxy
    {
        internal AssetLoadProxy(int loadId)
        {
            LoadId = loadId;
        }

        public int LoadId { get; private set; }
    }

    public class AssetLoadError
    {
        public AssetLoadError(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }

    public class SyncAssetLoadResult
    {
        public bool Success { get; internal set; }
        public AssetLoadProxy AssetLoadProxy { get; internal set; }
        public AssetLoadError AssetLoadError { get; internal set; }
    }

    /// <summary>
    /// Loads assets by id through a remote asset loader. An id whose data file is in Resources
    /// (the manifest entry's Path, else the id) is that TextAsset; any other id is a blank
    /// placeholder prefab named after it. Ids missing from the manifest load as well; only a
    /// null or empty id fails.
    /// </summary>
    public class AssetManager
    {
        private const string MANIFEST_FILE = "AssetManifest";

        private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<AssetManager>();

        private readonly BaseRemoteAssetLoader loader;
        private readonly AssetManifestVO manifest = new AssetManifestVO();
        /// <summary>
        /// Resolved objects by asset id, shared by every load; Resolve fills it and UnloadAssets
        /// empties it.
        /// </summary>
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>
        /// Objects that Resources gives per id and requested type, keyed as "id|type full name",
        /// for example "Cat|UnityEngine.Texture2D".
        /// </summary>
        private readonly Dictionary<string, Object> blankAssets = new Dictionary<string, Object>();
        /// <summary>
        /// Open loads by load id, each with its own copy of the requested ids; an id stays cached
        /// while any list here contains it.
        /// </summary>
        private readonly Dictionary<int, List<string>> loads = new Dictionary<int, List<string>>();
        private int nextLoadId = 1;

        private AssetManager(BaseRemoteAssetLoader loader)
        {
            this.loader = loader;
            // Runs on the still empty manifest too, before Create's request is answered;
            // SetManifest runs it again once the data is set.
            manifest.UpdateBundleMap();
        }

        public static AssetManager Instance { get; private set; }

        /// <summary>
        /// True once the manifest is in.
        /// </summary>
        public bool IsReady { get; private set; }

        /// <summary>
        /// Makes the instance and loads the manifest; onReady runs once it is in (at once when the
        /// loader answers synchronously, as SimulatedRemoteAssetLoader does).
        /// </summary>
        public static AssetManager Create(BaseRemoteAssetLoader loader, Action onReady = null)
        {
            AssetManager manager = new AssetManager(loader);
            // Instance is set before the manifest request, so it is reachable while the manifest
            // is still loading.
            Instance = manager;
            loader.Start();
            RemoteAssetManifestRequest request = loader.LoadAssetManifest(MANIFEST_FILE);
            Action done = () =>
            {
                manager.SetManifest(request);
                if (onReady != null)
                {
                    onReady();
                }
            };
            // A loader that answers at once gets done run before Create returns; otherwise a
            // coroutine polls the request from the next frame on.
            if (request.isDone)
            {
                done();
            }
            else
            {
                MonoBehaviourProxy.Instance.StartCoroutine(WaitFor(new List<BaseRemoteRequest> { request }, done));
            }
            return manager;
        }

        public AssetLoadProxy LoadAssetAsync(string assetId, Action<AssetLoadProxy> onComplete, Action<AssetLoadError> onError = null, bool synchronous = false)
        {
            return LoadAssetsAsync(new List<string> { assetId }, onComplete, onError, synchronous);
        }

        /// <summary>
        /// The callbacks run on a later frame, after this returns, unless synchronous is set. They
        /// do not run once the load has been unloaded.
        /// </summary>
        public AssetLoadProxy LoadAssetsAsync(List<string> assetIds, Action<AssetLoadProxy> onComplete, Action<AssetLoadError> onError = null, bool synchronous = false)
        {
            // Load ids start at 1 and grow by one per call.
            AssetLoadProxy proxy = new AssetLoadProxy(nextLoadId++);
            // Copied, so later changes to the caller's list do not change what this load holds.
            List<string> ids = new List<string>(assetIds);
            // Registered before any callback runs, so an UnloadAssets call in between removes the
            // entry and finish then stops early.
            loads[proxy.LoadId] = ids;

            List<BaseRemoteRequest> requests = new List<BaseRemoteRequest>();
            string error = null;
            foreach (string id in ids)
            {
                // A bad id does not stop the loop: the other ids still get requests, and the whole
                // load fails at finish.
                if (string.IsNullOrEmpty(id))
                {
                    error = "Invalid asset id";
                }
                else if (!synchronous)
                {
                    // In synchronous mode no request is made, so finish only checks ids and
                    // resolves them from Resources.
                    requests.Add(loader.LoadAssetFromAssetBundleAsync(GetAssetVO(id)));
                }
            }

            Action finish = () =>
            {
                // The load was unloaded while waiting, so neither callback runs.
                if (!loads.ContainsKey(proxy.LoadId))
                {
                    return;
                }
                foreach (BaseRemoteRequest request in requests)
                {
                    // Each failed request overwrites error, so the message of the last failing
                    // request in list order is reported.
                    if (request.isError)
                    {
                        error = request.error;
                    }
                }
                if (error != null)
                {
                    // A failed load holds nothing, so its ids do not keep earlier cached assets
                    // alive.
                    loads.Remove(proxy.LoadId);
                    logger.Error("Loading {0} failed: {1}", ids.Count == 1 ? "asset '" + ids[0] + "'" : ids.Count + " assets", error);
                    if (onError != null)
                    {
                        onError(new AssetLoadError(error));
                    }
                    return;
                }
                // Resolves and caches every id now, so later Get or Instantiate calls find the
                // objects in assets.
                foreach (string id in ids)
                {
                    Resolve(id);
                }
                if (onComplete != null)
                {
                    onComplete(proxy);
                }
            };

            // Synchronous loads finish before returning, with an empty request list.
            if (synchronous)
            {
                finish();
            }
            else
            {
                MonoBehaviourProxy.Instance.StartCoroutine(WaitFor(requests, finish));
            }
            return proxy;
        }

        public SyncAssetLoadResult LoadAssetSync(string assetId)
        {
            SyncAssetLoadResult result = new SyncAssetLoadResult();
            // Relies on synchronous being true: the callbacks fill result before it is returned,
            // so Success stays false and AssetLoadError is set when the id is null or empty.
            LoadAssetAsync(assetId, proxy =>
            {
                result.Success = true;
                result.AssetLoadProxy = proxy;
            }, error => result.AssetLoadError = error, true);
            return result;
        }

        public void UnloadAssets(int loadId)
        {
            List<string> ids;
            if (!loads.TryGetValue(loadId, out ids))
            {
                return;
            }
            // The entry is removed first, so IsHeld checks only the other loads. For example, with
            // loads 1 and 2 both holding "Cat", unloading 1 keeps "Cat" cached until 2 is unloaded
            // too.
            loads.Remove(loadId);
            foreach (string id in ids)
            {
                // Null ids are skipped here, and an empty id is never in the cache.
                if (id != null && !IsHeld(id))
                {
                    assets.Remove(id);
                }
            }
        }

        /// <summary>
        /// A new instance (GameObject, or the component T of a new instance), or the data file's
        /// TextAsset itself; null for a TextAsset of an id with no data file.
        /// </summary>
        public T Instantiate<T>(string assetId) where T : Object
        {
            Object asset = Resolve(assetId);
            GameObject prefab = asset as GameObject;
            if (prefab == null)
            {
                return asset as T;
            }
            // A prefab can only be handed out as a GameObject or a component, so any other T gives
            // null.
            if (typeof(T) != typeof(GameObject) && !typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return null;
            }
            GameObject instance = Object.Instantiate(prefab);
            // Replaces the name Unity gives a clone with the asset id.
            instance.name = assetId;
            return typeof(T) == typeof(GameObject) ? instance as T : instance.GetComponent<T>();
        }

        public bool TryInstantiate<T>(string assetId, out T instance) where T : Object
        {
            instance = Instantiate<T>(assetId);
            return instance != null;
        }

        /// <summary>
        /// The asset without instantiating: the prefab (or its component T), the TextAsset, or the
        /// asset of type T that Resources gives for the id (a blank texture, sprite, material...; a
        /// ScriptableObject with its data).
        /// </summary>
        public T Get<T>(string assetId) where T : Object
        {
            Object asset = Resolve(assetId);
            GameObject prefab = asset as GameObject;
            if (prefab == null || typeof(T) == typeof(GameObject) || typeof(T) == typeof(TextAsset))
            {
                return asset as T;
            }
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return prefab.GetComponent<T>();
            }
            // Types that are neither a component, a GameObject nor a TextAsset are looked up in
            // Resources under the id, once per id and type pair.
            string key = assetId + "|" + typeof(T).FullName;
            Object blank;
            if (!blankAssets.TryGetValue(key, out blank))
            {
                // A null result is cached too, so a missing resource is not looked up again.
                blank = Resources.Load<T>(assetId);
                blankAssets[key] = blank;
            }
            return (T)blank;
        }

        /// <summary>
        /// True when every bundle holding these assets (and their dependencies) is cached.
        /// </summary>
        public bool AreAssetsOnDevice(List<string> assetIds)
        {
            HashSet<string> bundleIds = new HashSet<string>();
            foreach (string id in assetIds)
            {
                AssetVO assetVO = GetAssetVO(id);
                // Assets resolved from Resources need no bundle, so they never make this false.
                if (assetVO.IsResource)
                {
                    continue;
                }
                bundleIds.Add(assetVO.BundleId);
                List<string> dependencies = manifest.GetBundleDependencies(assetVO.BundleId);
                if (dependencies != null)
                {
                    bundleIds.UnionWith(dependencies);
                }
            }
            return loader.AreBundlesCached(new List<string>(bundleIds));
        }

        internal void PreloadBundles()
        {
            List<string> bundleIds = new List<string>();
            foreach (string bundleId in manifest.BundleMap.Keys)
            {
                if (!loader.IsBundleCached(bundleId))
                {
                    bundleIds.Add(bundleId);
                }
            }
            // The loader is called only when at least one bundle of the map is not cached.
            if (bundleIds.Count > 0)
            {
                loader.PreloadAssetBundlesAsync(bundleIds);
            }
        }

        private void SetManifest(RemoteAssetManifestRequest request)
        {
            // On failure the manifest keeps what it had, and IsReady still becomes true below, so
            // IsReady means the attempt has ended.
            if (request.isError || request.Data == null)
            {
                logger.Error("Asset manifest could not be loaded: {0}", request.error);
            }
            else
            {
                manifest.EmbeddedManifest = EmbeddedManifestVO.Deserialize(request.Data);
                RemoteManifestVO remote = RemoteManifestVO.Deserialize(request.Data);
                // Both manifests are read from the same data; the remote one is kept only when it
                // has a DLC section.
                manifest.RemoteManifest = remote != null && remote.DLC != null ? remote : null;
            }
            // Rebuilt in both branches, after either manifest may have changed.
            manifest.UpdateBundleMap();
            IsReady = true;
        }

        private AssetVO GetAssetVO(string assetId)
        {
            AssetVO assetVO;
            EmbeddedManifestVO embedded = manifest.EmbeddedManifest;
            // Every step may be null until a manifest has been read, so any id then takes the
            // fallback below.
            if (embedded != null && embedded.Game != null && embedded.Game.Assets != null && embedded.Game.Assets.TryGetValue(assetId, out assetVO))
            {
                return assetVO;
            }
            // Ids the manifest does not list are given the resource bundle id, and Resolve then
            // looks them up in Resources by id.
            return new AssetVO { Id = assetId, AssetName = assetId, BundleId = AssetVO.RESOURCE_ID };
        }

        private bool IsHeld(string assetId)
        {
            // Scans every open load, so the cost grows with the number of loads and ids.
            foreach (List<string> ids in loads.Values)
            {
                if (ids.Contains(assetId))
                {
                    return true;
                }
            }
            return false;
        }

        private Object Resolve(string assetId)
        {
            if (string.IsNullOrEmpty(assetId))
            {
                return null;
            }
            Object asset;
            // An entry whose Unity object has been destroyed compares equal to null and is built
            // again.
            if (!assets.TryGetValue(assetId, out asset) || asset == null)
            {
                AssetVO assetVO = GetAssetVO(assetId);
                // A manifest Path wins over the id as the Resources path; without one, the id is
                // used, and a placeholder named after the id stands in when no TextAsset is found.
                TextAsset data = Resources.Load<TextAsset>(string.IsNullOrEmpty(assetVO.Path) ? assetId : assetVO.Path);
                asset = data != null ? (Object)data : UnityEngine.EngineLoop.CreatePlaceholder(assetId, true);
                assets[assetId] = asset;
            }
            return asset;
        }

        // Waits at least one frame, then until every request is done.
        private static IEnumerator WaitFor(List<BaseRemoteRequest> requests, Action done)
        {
            // A do-while, so even an empty or finished list waits one frame and callbacks never
            // run inside the call that started the wait.
            do
            {
                yield return null;
            }
            while (requests.Exists(r => !r.isDone));
            done();
        }
    }
}
