namespace Kitty.UI
{
	/// <summary>
	/// The game's button: an NGUI button.
	/// </summary>
	public class VelvoVikUIButton : UIButton
	{
	}
}
