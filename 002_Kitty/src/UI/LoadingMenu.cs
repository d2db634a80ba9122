namespace Kitty.UI
{
	/// <summary>
	/// The panel shown while something loads.
	/// </summary>
	public class LoadingMenu : BaseMenu
	{
	}
}
