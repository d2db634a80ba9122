/*
 * Serves loader requests with no network at all. The manifest is read from a text asset in
 * Resources and is completed at once, and every bundle reports as cached. Asset and bundle
 * requests are finished by coroutines run on MonoBehaviourProxy. The asset request's asset is
 * never set, so it completes with asset left null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.AssetManager
{
    public class SimulatedRemoteAssetLoader : BaseRemoteAssetLoader
    {
        /// <summary>
        /// At zero or below, the asset coroutine waits for the end of the frame. A positive value
        /// waits that many seconds instead.
        /// </summary>
        private float delaySeconds = 0;

        public SimulatedRemoteAssetLoader()
        {

        }

        public override void Dispose()
        {
        }

        public override RemoteAssetRequest LoadAssetFromAssetBundleAsync(AssetVO assetVO)
        {
            RemoteAssetRequest remoteAssetRequest = new RemoteAssetRequest();
            // StartCoroutine runs until the first wait, so this request is returned with isDone
            // still false.
            MonoBehaviourProxy.Instance.StartCoroutine(CompleteRemoteAssetRequest(remoteAssetRequest));
            return remoteAssetRequest;
        }

        public override RemoteAssetManifestRequest LoadAssetManifest(string filename)
        {
            RemoteAssetManifestRequest request = new RemoteAssetManifestRequest(filename);
            
            // Loads from the Resources path Manifest/AssetManifest synchronously. If that asset is
            // missing, Load returns null and reading .text throws.
            request.Data = Resources.Load<TextAsset>("Manifest/AssetManifest").text;

            request.Complete();
            return request;
        }

        public override RemoteBundleRequest PreloadAssetBundlesAsync(List<string> bundleIds)
        {
            RemoteBundleRequest remoteBundleRequest = new RemoteBundleRequest();
            // This coroutine completes before its first yield, inside StartCoroutine, so the
            // request is already done when it is returned.
            MonoBehaviourProxy.Instance.StartCoroutine(CompleteRemoteBundleRequest(remoteBundleRequest));
            return remoteBundleRequest;
        }

        public override bool IsBundleCached(string bundleId)
        {
            return true;
        }
        public override bool AreBundlesCached(List<string> bundleIds)
        {
            return true;
        }

        protected override IEnumerator CompleteRemoteAssetRequest(RemoteAssetRequest remoteAssetRequest)
        {
            // Always wait at least one frame before completing so that the same object
            // is not created twice in a single frame
            if (delaySeconds <= 0)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                yield return new WaitForSeconds(delaySeconds);
            }
            remoteAssetRequest.Complete();
        }

        protected override IEnumerator CompleteRemoteBundleRequest(RemoteBundleRequest bundleRequest)
        {
            bundleRequest.Complete();
            yield break;
        }
    }
}
