using Core;

namespace Kitty.GameStates
{
	/// <summary>
	/// The Landing state's container; Landing shows nothing of its own.
	/// </summary>
	public class LandingUI : BaseGameStateContainer
	{
	}
}
