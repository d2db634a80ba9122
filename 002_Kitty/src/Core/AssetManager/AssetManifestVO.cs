/*
 * Merges the embedded and remote manifests into one map from bundle name to file record, and
 * answers dependency lookups from that map. Dispose tears down both manifests and the map.
 * UpdateBundleMap must run before GetBundleDependencies, because the lookup reads BundleMap
 * directly.
 */
using System.Collections.Generic;


namespace Core.AssetManager
{
    public class AssetManifestVO
    {
        // Properties

        public EmbeddedManifestVO EmbeddedManifest;

        public RemoteManifestVO RemoteManifest;

        public Dictionary<string, DLCFileVO> BundleMap { get; set; }

        // Methods

        public void UpdateBundleMap()
        {
            if (BundleMap == null)
            {
                BundleMap = new Dictionary<string, DLCFileVO>();
            }

            // Create the bundle map based on the embedded manifest and any remote manifests
            if (EmbeddedManifest != null && EmbeddedManifest.Embedded != null)
            {
                // Embedded records go in first, so a remote file with the same name replaces the
                // embedded one. The map is not cleared, so names added by earlier calls remain.
                foreach (var fileVO in EmbeddedManifest.Embedded.Values)
                {
                    BundleMap[fileVO.Name] = fileVO;
                }
            }

            if (RemoteManifest != null && RemoteManifest.DLC != null && RemoteManifest.DLC.Files != null)
            {
                for (int i = 0; i < RemoteManifest.DLC.Files.Count; i++)
                {
                    DLCFileVO dlcFileVO = RemoteManifest.DLC.Files[i];
                    BundleMap[dlcFileVO.Name] = dlcFileVO;
                }
            }
        }

        public List<string> GetBundleDependencies(string bundleId)
        {
            // An unknown id gives null rather than an empty list. A known id can also give null
            // when its record has no dependency list.
            if (BundleMap.ContainsKey(bundleId))
            {
                return BundleMap[bundleId].Dependencies;
            }

            return null;
        }

        public void Dispose()
        {
            if (EmbeddedManifest != null)
            {
                EmbeddedManifest.Dispose();
            }

            EmbeddedManifest = null;

            if (RemoteManifest != null)
            {
                RemoteManifest.Dispose();
            }
            RemoteManifest = null;

            if (BundleMap != null)
            {
                // Records shared with the manifests were already disposed above. DLCFileVO.Dispose
                // checks for null, so this second call does nothing further.
                foreach (var fileVO in BundleMap.Values)
                {
                    fileVO.Dispose();
                }
                BundleMap.Clear();
                BundleMap = null;
            }
        }
    }
}
