using System.Collections.Generic;
using System.Collections;

namespace Core.AssetManager
{
    /// <summary>
    /// Contract for loaders that fetch manifests and bundles; each load returns a request that
    /// completes later.
    /// </summary>
    public abstract class BaseRemoteAssetLoader
    {
        /// <summary>
        /// The file url token
        /// </summary>
        protected const string FILE_PROTOCOL = "file://";


        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// The returned request can be yielded in a coroutine until it is done.
        /// </summary>
        public abstract RemoteAssetRequest LoadAssetFromAssetBundleAsync(AssetVO assetVO);

        public abstract RemoteAssetManifestRequest LoadAssetManifest(string filename);

        public abstract RemoteBundleRequest PreloadAssetBundlesAsync(List<string> bundleIds);

        public abstract bool IsBundleCached(string bundleId);

        public abstract bool AreBundlesCached(List<string> bundleIds);

        /// <summary>
        /// Finishes the asset request.
        /// </summary>
        protected abstract IEnumerator CompleteRemoteAssetRequest(RemoteAssetRequest assetRequest);

        /// <summary>
        /// Implementations must end by calling Complete or Fail, or the request never finishes.
        /// </summary>
        protected abstract IEnumerator CompleteRemoteBundleRequest(RemoteBundleRequest bundleRequest);

        /// <summary>
        /// Start this instance.
        /// </summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// Stop this instance.
        /// </summary>
        public virtual void Stop()
        {
        }

    }
}
