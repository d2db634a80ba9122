using Kitty.UI;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The timed orders of the timed-order building; Init shows it.
	/// </summary>
	public class TimedOrdersWorldMenu : BaseMenu
	{
		public void Init()
		{
			base.Init(null);
			Show();
		}
	}
}
