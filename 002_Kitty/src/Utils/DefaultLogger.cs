namespace Kitty.Utils
{
	/// <summary>
	/// Names the game's general logger: used only as the type argument of LoggerFactory.GetLogger.
	/// </summary>
	public class DefaultLogger
	{
	}
}
