/*
 * Holds a four-value Orientation enum and its default, NORTH. The class has no other behaviour.
 */
namespace Kitty.Utils
{
	public class PlaceableUtils
	{
		public enum Orientation
		{
			NORTH,
			EAST,
			SOUTH,
			WEST
		};
		
		public const Orientation DEFAULT_ORIENTATION = Orientation.NORTH;
		
		public PlaceableUtils()
		{
		}
	}
}
