/*
 * Request objects that a remote loader returns and later completes or fails. Each one is an
 * IEnumerator whose MoveNext stays true until isDone, so a Unity coroutine can yield on it and
 * resume when the loader finishes. The manifest request carries a filename in and text out. The
 * asset request carries an asset name and its bundles in and the loaded object out. The bundle
 * request only collects ids to preload.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.AssetManager
{
    using System;

    using gs.log;

    public class BaseRemoteRequest : System.Collections.IEnumerator
    {
        public BaseRemoteRequest()
        {
            
        }

        /// <summary>
        /// isDone becomes true only through Complete or Fail, and isError then tells which of the
        /// two happened.
        /// </summary>
        public bool isDone { get; private set; }

        public bool isError { get; private set; }

        public string error { get; private set; }

        public virtual void Complete()
        {
            // Clears any earlier error, so a request that failed and is then completed reports
            // success.
            error = null;
            isError = false;
            isDone = true;
        }

        public virtual void Dispose()
        {
            // Returns the flags to their starting values, so a coroutine still yielding on this
            // request would keep waiting.
            isDone = false;
            isError = false;
            error = null;
        }

        /// <summary>
        /// Fail also sets isDone, so a waiting coroutine resumes on failure too and has to check
        /// isError.
        /// </summary>
        public virtual void Fail(string error)
        {
            this.error = error;
            isError = true;
            isDone = true;
        }

        // ===============================================================
        // 	IEnumerator Interface implementation
        // ===============================================================
        #region IEnumerator interface implementation

        public bool MoveNext()
        {
            // The coroutine keeps waiting while this returns true. Current is always null, so
            // Unity waits one frame between checks.
            return !isDone;
        }

        public void Reset()
        {
        }

        public object Current
        {
            get { return null; }
        }

        #endregion
    }

    public class RemoteAssetManifestRequest : BaseRemoteRequest
    {
        public RemoteAssetManifestRequest(string filename) : base()
        {
            this.Filename = filename;
        }

        public string Filename { get; private set; }
        /// <summary>
        /// The loader fills Data before it calls Complete.
        /// </summary>
        public string Data { get; set; }
    }

    public sealed class RemoteAssetRequest : BaseRemoteRequest
    {
        // Static logger instance
        static Logger logger = gs.LoggerFactory.GetLogger<RemoteAssetRequest>();

        // backing fields
        String mainAssetBundleId = String.Empty;
        String assetName = String.Empty;
        /// <summary>
        /// A set, so the main bundle and each dependency appear only once.
        /// </summary>
        private HashSet<String> assetBundleIds = new HashSet<String>();

        public RemoteAssetRequest()
            : base()
        {
        }

        public UnityEngine.Object asset { get; set; }
    
        public override void Dispose()
        {
            base.Dispose();
            asset = null;
            // After Dispose the ids are null, not String.Empty as they are at construction.
            this.mainAssetBundleId = null;
            this.assetName = null;
            assetBundleIds.Clear();
        }

        /// <summary>
        /// Clears the set, adds the main bundle first, then adds each dependency not already
        /// present. For main "a" with dependencies ["b", "a"], the set ends as {a, b} and one
        /// warning is logged for "a".
        /// </summary>
        public void SetAssetToLoadFromBundle(String assetName, String mainAssetBundleId, List<String> dependencyBundleIds)
        {
            this.assetName = assetName;
            this.mainAssetBundleId = mainAssetBundleId;
            
            this.assetBundleIds.Clear();
            this.assetBundleIds.Add(mainAssetBundleId);

            if (dependencyBundleIds != null && dependencyBundleIds.Count > 0)
            {
                foreach (String bundleId in dependencyBundleIds)
                {
                    if (this.assetBundleIds.Contains(bundleId))
                    {
                        logger.Warn("Bundle Id '{0}' is already in AssetBundleIds map!", bundleId);
                    }
                    else
                    {
                        this.assetBundleIds.Add(bundleId);
                    }
                }
            }
        }

        public String MainAssetBundleId
        {
            get
            {
                return this.mainAssetBundleId;
            }
        }

        public String AssetName
        {
            get
            {
                return this.assetName;
            }
        }

        public HashSet<String> AssetBundleIds
        {
            get
            {
                return this.assetBundleIds;
            }
        }
    }

    public class RemoteBundleRequest : BaseRemoteRequest
    {
        // Static logger instance
        static Logger logger = gs.LoggerFactory.GetLogger<RemoteBundleRequest>();

        private HashSet<String> assetBundleIds = new HashSet<String>();
   
        public RemoteBundleRequest() : base()
        {
        }
     
        public override void Dispose()
        {
            base.Dispose();
            assetBundleIds.Clear();
        }

        public void RegisterAssetBundleToLoad(String bundleId)
        {
            // Null or empty ids are logged as errors and dropped. Repeated ids log a warning and
            // leave the set unchanged.
            if (String.IsNullOrEmpty(bundleId) == true)
            {
                logger.Error("bundleId is null or empty!");
                return;
            }
            if (this.assetBundleIds.Contains(bundleId))
            {
                logger.Warn("Bundle Id '{0}' is already in AssetBundleIds map!", bundleId);
            }
            else
            {
                this.assetBundleIds.Add(bundleId);
            }
        }
        
        public void RegisterAssetBundlesToLoad(List<String> bundleIds)
        {
            // A null or empty list logs one error. Otherwise each id goes through the single-id
            // checks, so bad entries are skipped one at a time.
            if (bundleIds == null || bundleIds.Count == 0)
            {
                logger.Error("bundleIds is null or empty!");
                return;
            }
     
            for (Int32 index = 0; index < bundleIds.Count; index++)
            {
                RegisterAssetBundleToLoad(bundleIds[index]);
            }
        }

        public HashSet<String> AssetBundleIds
        {
            get
            {
                // Returns the live set rather than a copy, so callers can change it directly.
                return this.assetBundleIds;
            }
        }
    }
}
