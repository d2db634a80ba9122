/*
 * Abstract remote loader that adds no members of its own to BaseRemoteAssetLoader.
 */
namespace Core.AssetManager
{
    public abstract class DLCRemoteAssetLoader : BaseRemoteAssetLoader
    {
        public DLCRemoteAssetLoader()
        {
        }
    }
}
