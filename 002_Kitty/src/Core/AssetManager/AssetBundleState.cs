/*
 * String constants name the states an asset bundle can be in, and a small holder pairs a bundle id
 * with its current state.
 */
namespace Core.AssetManager
{
    public class AssetBundleState
    {
        public const string Unloaded = "unloaded";
        public const string QueuedToLoad = "queuedtoload";
        public const string Loading = "loading";
        public const string Loaded = "loaded";
    }

    public class AssetBundleStateInfo
    {
        /// <summary>
        /// A new holder starts as unloaded. State is a plain string, so values other than the four
        /// constants are accepted.
        /// </summary>
        public AssetBundleStateInfo(string bundleId, string state=AssetBundleState.Unloaded)
        {
            BundleId = bundleId;
            State = state;
        }
        
        public string BundleId { get; set; }
        public string State { get; set; }
    }

}
