/*
 * Holds the game's asset catalogue keyed by id. Each entry says which bundle and variant holds an
 * asset, or marks it as a resource.
 */
using System.Collections.Generic;

namespace Core.AssetManager
{
    public class AssetMapVO
    {
        public Dictionary<string, AssetVO> Assets { get; set; }

        public void Dispose()
        {
            if (Assets != null)
            {
                foreach (var assetVO in Assets.Values)
                {
                    assetVO.Dispose();
                }
                Assets.Clear();
                Assets = null;
            }

        }
    }

    public class AssetVO
    {
        public const string RESOURCE_ID = "[RESOURCE]";
        public string Id { get; set; }
        public string GUID { get; set; }
        public string Path { get; set; }
        public string BundleId { get; set; }
        public string BundleVariant { get; set; }
        public string AssetName { get; set; }

        public void Dispose()
        {
        }

        public bool IsResource
        {
            // An asset is a resource only when its bundle id exactly equals the marker
            // "[RESOURCE]". Any other value, null included, means a bundle asset.
            get { return BundleId == RESOURCE_ID; }
        }
    }
}
