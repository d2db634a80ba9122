/*
 * Three selection outcomes for a chunk object: none, valid, invalid.
 */
namespace Kitty.GameStates.World.Fishing
{
	public enum ChunkObjectSelection
	{
		None,
		Valid,
		Invalid
	}
}
