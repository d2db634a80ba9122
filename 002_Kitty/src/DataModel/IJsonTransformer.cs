/*
 * Contract turning a source object into another, with an optional config defaulting to null.
 */
namespace Kitty.DataModel
{
    public interface IJsonTransformer
    {
        object TransformJson(object source, object config = null);
    }
}
